// Stand-in of Mono.Android's Android.Runtime: the unhandled-exception hook (raised by the UI thread of the
// stand-in when a handler throws) and the attribute the binding generator puts on enum parameters.
using System;

namespace Android.Runtime
{
    public class RaiseThrowableEventArgs : EventArgs
    {
        public RaiseThrowableEventArgs(Exception exception) { Exception = exception; }
        public Exception Exception { get; }
        public bool Handled { get; set; }
    }

    public static class AndroidEnvironment
    {
        public static event EventHandler<RaiseThrowableEventArgs> UnhandledExceptionRaiser;

        internal static void Raise(Exception e) => UnhandledExceptionRaiser?.Invoke(null, new RaiseThrowableEventArgs(e));

        /// <summary>A new run of the app is a new process: no handler of a previous run is hooked.</summary>
        internal static void Reset() => UnhandledExceptionRaiser = null;
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute { }
}
