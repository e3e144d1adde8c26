// Test-only stand-in for WPF's keyboard key type (WindowsBase): t_shortcutkeyDto names it, and the object maps
// (AutoMapper reads every member of a class it maps) need the type to load under .NET 10. No key name is parsed here;
// the keys a test presses carry WPF's values.
namespace System.Windows.Input
{
    public enum Key
    {
        None = 0,
        Escape = 13,
        F9 = 98,
    }
}
