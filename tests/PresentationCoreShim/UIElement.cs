// Test-only stand-in for WPF types (WPF is not on this machine): it lets the net48 types that name them load under .NET 10.
namespace System.Windows.Media
{
    public abstract class Visual : DependencyObject
    {
    }
}

namespace System.Windows
{
    public class UIElement : Media.Visual
    {
        public bool IsFocused { get; set; }
    }

    public class RoutedEventArgs : EventArgs
    {
        public bool Handled { get; set; }
    }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);
}

namespace System.Windows.Input
{
    /// <summary>A key pressed in a box: the tests hand it to a view's key handler.</summary>
    public class KeyEventArgs : RoutedEventArgs
    {
        public KeyEventArgs(Key key) => Key = key;

        public Key Key { get; }
    }

    /// <summary>Text typed into a box: the tests hand it to a view's text-input handler.</summary>
    public class TextCompositionEventArgs : RoutedEventArgs
    {
        public TextCompositionEventArgs(string text) => Text = text;

        public string Text { get; }
    }
}
