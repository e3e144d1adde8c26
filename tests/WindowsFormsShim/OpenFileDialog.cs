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

    public class OpenFileDialog
    {
        public static string NextFileName { get; set; }

        public bool Multiselect { get; set; }

        public string Title { get; set; }

        public string Filter { get; set; }

        public string FileName { get; set; }

        public DialogResult ShowDialog()
        {
            FileName = NextFileName;
            NextFileName = null;
            return FileName == null ? DialogResult.Cancel : DialogResult.OK;
        }
    }
}
