// Stands in for the DevExpress WinForms suite (XtraEditors), built on System.Windows.Forms.
using System.Windows.Forms;
using DevExpress.LookAndFeel;

namespace DevExpress.XtraEditors
{
    public class XtraForm : Form
    {
        readonly UserLookAndFeel _lookAndFeel = new UserLookAndFeel();

        public UserLookAndFeel LookAndFeel
        {
            get { return _lookAndFeel; }
        }
    }

    /// <summary>
    /// Every overload shows the plain WinForms MessageBox, not the skinned dialog that DevExpress
    /// draws.
    /// </summary>
    public static class XtraMessageBox
    {
        public static DialogResult Show(string text)
        {
            return MessageBox.Show(text);
        }

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return MessageBox.Show(text, caption, buttons, icon);
        }

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            return MessageBox.Show(text, caption, buttons, icon, defaultButton);
        }
    }

    public class SimpleButton : Button
    {
        readonly System.Windows.Forms.ToolTip _toolTip = new System.Windows.Forms.ToolTip();

        public string ToolTip
        {
            get { return _toolTip.GetToolTip(this); }
            set { _toolTip.SetToolTip(this, value); }
        }
    }

    public enum SplitFixedPanel { None, Panel1, Panel2 }

    /// <summary>
    /// Two panels; Horizontal puts them side by side, SplitterPosition is the size of the fixed panel.
    /// </summary>
    public class SplitContainerControl : SplitContainer
    {
        int _splitterPosition;

        public new SplitFixedPanel FixedPanel
        {
            get { return (SplitFixedPanel)base.FixedPanel; }
            set { base.FixedPanel = (FixedPanel)value; }
        }

        public bool Horizontal
        {
            get { return Orientation == Orientation.Vertical; }
            set { Orientation = value ? Orientation.Vertical : Orientation.Horizontal; }
        }

        public int SplitterPosition
        {
            // Gives back the last value set, even after the user drags the splitter, while the
            // DevExpress property follows where the splitter currently is.
            get { return _splitterPosition; }
            set
            {
                _splitterPosition = value;
                int length = Horizontal ? Width : Height;
                SplitterDistance = FixedPanel == SplitFixedPanel.Panel2 ? length - value - SplitterWidth : value;
            }
        }
    }
}
