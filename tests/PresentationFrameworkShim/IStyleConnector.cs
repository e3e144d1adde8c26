// Test-only stand-in for a WPF type (WPF is not on this machine): it lets the net48 types that name it load under .NET 10; nothing runs it.
namespace System.Windows.Markup
{
    public interface IStyleConnector
    {
        void Connect(int connectionId, object target);
    }
}
