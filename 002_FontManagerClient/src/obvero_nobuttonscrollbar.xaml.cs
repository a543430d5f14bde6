/*
 * The handler marks each mouse-move event it receives as handled, so the event stops bubbling
 * further up the element tree.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace FontManagerClient
{
    public partial class OBVERO_NoButtonScrollBar : ResourceDictionary
    {
        private void EV_NoButtonScrollBar_Root_MouseMove(object sender, MouseEventArgs e)
        {
            e.Handled = true;
        }
    }//类结束
}//namespace结束
