// Test-only stand-in for WPF types (WPF is not on this machine). No window is drawn: ShowDialog notes the window in Shown
// (the tests read what a message box was to say) and returns the answer of User, the test playing the user (unset: closed
// straight away); a window that runs work of its own (a BackgroundWorker: the wait window) stays open until it closes itself.
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace System.Windows
{
    public class Application : Threading.DispatcherObject
    {
        /// <summary>The running program: the tests run as inside it.</summary>
        public static Application Current { get; } = new Application();

        public WindowCollection Windows { get; } = new WindowCollection();

        public static void LoadComponent(object component, Uri resourceLocator)
        {
        }
    }

    public sealed class WindowCollection : System.Collections.ICollection
    {
        private readonly List<Window> windows = new List<Window>();

        public int Count => windows.Count;

        public bool IsSynchronized => false;

        public object SyncRoot => windows;

        public void CopyTo(Array array, int index) => ((System.Collections.ICollection)windows).CopyTo(array, index);

        public System.Collections.IEnumerator GetEnumerator() => windows.GetEnumerator();
    }

    public class FrameworkElement : UIElement
    {
        public object DataContext { get; set; }

        public string Name { get; set; }

        public bool IsLoaded => false;

        /// <summary>Never raised: no window is loaded here.</summary>
        public event RoutedEventHandler Loaded { add { } remove { } }
    }

    public class Control : FrameworkElement
    {
    }

    public class ContentControl : Control
    {
    }

    public class Window : ContentControl
    {
        private readonly ManualResetEventSlim closed = new ManualResetEventSlim();

        /// <summary>Every window shown since the tests started, latest last.</summary>
        public static List<Window> Shown { get; } = new List<Window>();

        public Window Owner { get; set; }

        public bool IsActive => false;

        public bool Topmost { get; set; }

        public bool? DialogResult { get; set; }

        /// <summary>The user, as a test plays them: answers each dialog shown (it may set the window's fields first).
        /// Unset, a dialog is closed straight away, and ShowDialog gives false as WPF does.</summary>
        public static Func<Window, bool> User { get; set; }

        public bool? ShowDialog()
        {
            lock (Shown)
                Shown.Add(this);
            if (GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Any(IsWorker))
            {
                closed.Wait(TimeSpan.FromSeconds(60));   // the wait window: it closes itself when its work is done
                return DialogResult;
            }
            DialogResult = User != null && User(this);
            return DialogResult;
        }

        public void Close() => closed.Set();

        private static bool IsWorker(FieldInfo field)
        {
            try
            {
                return field.FieldType == typeof(BackgroundWorker);
            }
            catch (TypeLoadException)
            {
                return false;   // a control of the window's XAML, which these shims don't have
            }
        }
    }
}

namespace System.Windows
{
    /// <summary>The tests run with no screen: they see one of 1080 pixels high.</summary>
    public static class SystemParameters
    {
        public static double PrimaryScreenHeight => 1080;
    }
}

namespace System.Windows
{
    public enum HorizontalAlignment
    {
        Left = 0,
        Center = 1,
        Right = 2,
        Stretch = 3,
    }
}

namespace System.Windows
{
    public enum MessageBoxButton
    {
        OK = 0,
        OKCancel = 1,
        YesNoCancel = 3,
        YesNo = 4,
    }

    public enum MessageBoxResult
    {
        None = 0,
        OK = 1,
    }

    /// <summary>Nothing is shown: the text is kept in Texts, latest last, and the box answers OK.</summary>
    public static class MessageBox
    {
        public static List<string> Texts { get; } = new List<string>();

        public static MessageBoxResult Show(string messageBoxText)
        {
            lock (Texts)
                Texts.Add(messageBoxText);
            return MessageBoxResult.OK;
        }
    }
}
