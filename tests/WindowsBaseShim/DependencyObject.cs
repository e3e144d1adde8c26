// Test-only stand-in for WPF types (WPF is not on this machine): it lets the net48 types that name them load under .NET 10,
// and the dispatcher runs what it is handed on the calling thread (the tests have no UI thread).
namespace System.Windows
{
    public class DependencyObject : Threading.DispatcherObject
    {
        /// <summary>Nothing reads a value back here.</summary>
        public void SetValue(DependencyProperty dp, object value)
        {
        }
    }

    public sealed class DependencyProperty
    {
    }
}

namespace System.Windows.Threading
{
    public abstract class DispatcherObject
    {
        public Dispatcher Dispatcher { get; } = Dispatcher.CurrentDispatcher;
    }

    public sealed class Dispatcher
    {
        public static Dispatcher CurrentDispatcher { get; } = new Dispatcher();

        public bool CheckAccess() => true;

        public void Invoke(Action callback) => callback();

        public TResult Invoke<TResult>(Func<TResult> callback) => callback();

        public DispatcherOperation BeginInvoke(Delegate method, params object[] args)
        {
            method.DynamicInvoke(args);
            return new DispatcherOperation();
        }
    }

    /// <summary>The work handed to BeginInvoke, already run.</summary>
    public class DispatcherOperation
    {
    }

    public enum DispatcherPriority
    {
        ContextIdle = 3,
        Normal = 9,
    }

    /// <summary>Never ticks here: the windows that start one are not shown.</summary>
    public class DispatcherTimer
    {
        public DispatcherTimer()
        {
        }

        public DispatcherTimer(DispatcherPriority priority, Dispatcher dispatcher)
        {
        }

        public TimeSpan Interval { get; set; }

        public event EventHandler Tick { add { } remove { } }

        public void Start()
        {
        }

        public void Stop()
        {
        }
    }
}
