// Test-only stand-in for a Windows Forms type (Windows Forms is not on this machine). No dialog is drawn: it picks the file
// a test names in NextFileName (and answers OK), or, with none named, is cancelled.
namespace System.Windows.Forms
{
    public enum DialogResult
    {
        None = 0,
        OK = 1,
        Cancel = 2,
    }

    /// <summary>ShowDialog lives here, as in Windows Forms; the dialog itself answers through RunDialog.</summary>
    public abstract class CommonDialog
    {
        public DialogResult ShowDialog() => RunDialog(IntPtr.Zero) ? DialogResult.OK : DialogResult.Cancel;

        protected abstract bool RunDialog(IntPtr hwndOwner);
    }

    public abstract class FileDialog : CommonDialog
    {
        public string Title { get; set; }

        public string Filter { get; set; }

        public string FileName { get; set; }
    }

    public sealed class OpenFileDialog : FileDialog
    {
        public static string NextFileName { get; set; }

        public bool Multiselect { get; set; }

        protected override bool RunDialog(IntPtr hwndOwner)
        {
            FileName = NextFileName;
            NextFileName = null;
            return FileName != null;
        }
    }
}
