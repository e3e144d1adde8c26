// Test-only: the controls a window's named fields are typed with, so the window type loads (its XAML is not loaded here).
namespace System.Windows.Controls
{
    public class TextBox : Control
    {
        public string Text { get; set; }
    }

    public class UserControl : ContentControl
    {
    }

    public class ListBox : Control
    {
    }

    public class ComboBox : Control
    {
    }

    public class DataGrid : Control
    {
    }

    public abstract class Panel : FrameworkElement
    {
    }

    public class WrapPanel : Panel
    {
    }
}
