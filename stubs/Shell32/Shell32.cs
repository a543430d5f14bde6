// Stand-in for the Shell32 COM interop types that Windows generates from shell32.dll's type library
// (Microsoft Shell Controls And Automation). It declares only the members the programs call:
// Folder.Items/CopyHere (003_FontManagerUpdater AR_Compression), Folder.ParseName, FolderItem.GetLink
// and the ShellLinkObject members (002_FontManagerClient AR_Shortcut, SYNODEX_ShortCut).
// The objects behind them come from the shell's "Shell.Application", which only Windows provides:
// under Mono Type.GetTypeFromProgID throws, so callers reach their own catch before any member is used.
namespace Shell32
{
    public interface Folder
    {
        FolderItems Items();
        void CopyHere(object vItem, object vOptions);
        FolderItem ParseName(string bName);
    }

    public interface FolderItems
    {
    }

    public interface FolderItem
    {
        object GetLink { get; }
    }

    public interface ShellLinkObject
    {
        string Path { get; set; }
        string Description { get; set; }
        string WorkingDirectory { get; set; }
        string Arguments { get; set; }
        int ShowCommand { get; set; }
        int SetIconLocation(string bs, int iIcon);
        void Save(object vWhere);
    }
}
