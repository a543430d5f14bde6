namespace FontManagerClient.App_Code.Lib
{
    /// <summary>
    /// Windows API constants shared by the AR_Lib* declarations and their callers.
    /// </summary>
    class AR_Lib
    {
        // Window messages
        public const int HWND_BROADCAST = 0xffff;
        public const int WM_FONTCHANGE = 0x001D;
        public const int WM_MOUSEWHEEL = 0x020A;

        // LOGFONT lfOutPrecision, lfClipPrecision, lfQuality, lfPitchAndFamily
        public const byte OUT_OUTLINE_PRECIS = 8;
        public const byte CLIP_EMBEDDED = 128;
        public const byte ANTIALIASED_QUALITY = 4;
        public const byte VARIABLE_PITCH = 2;
    }
}
