// Stand-in of Mono.Android's Java.Lang: the base object of every platform class, Java strings as char
// sequences, and the few Java exceptions and runtime helpers the app names.
using System;

namespace Java.Lang
{
    public class Object : IDisposable
    {
        public void Dispose() { GC.SuppressFinalize(this); }

        public static implicit operator Object(string value) => value == null ? null : new String(value);
        public static explicit operator string(Object value) => value?.ToString();
    }

    public interface ICharSequence
    {
        string ToString();
    }

    public sealed class String : Object, ICharSequence
    {
        readonly string value;
        public String(string value) { this.value = value ?? ""; }
        public override string ToString() => value;
    }

    public interface IRunnable
    {
        void Run();
    }

    public class Exception : System.Exception
    {
        public Exception() { }
        public Exception(string message) : base(message) { }
    }

    public class IllegalStateException : Exception
    {
        public IllegalStateException(string message) : base(message) { }
    }

    public class IndexOutOfBoundsException : Exception
    {
        public IndexOutOfBoundsException(string message) : base(message) { }
    }

    public class Process : Object { }

    /// <summary>Commands run only on a rooted phone (su and friends are there); otherwise they fail to start.</summary>
    public class Runtime : Object
    {
        static readonly Runtime runtime = new Runtime();
        public static Runtime GetRuntime() => runtime;
        public Process Exec(string command)
        {
            if (!Android.DeviceState.Rooted) throw new Exception("Cannot run program \"" + command + "\": error=2, No such file or directory");
            return new Process();
        }
    }

    public sealed class StringBuffer : Object
    {
        readonly System.Text.StringBuilder text = new System.Text.StringBuilder();
        public StringBuffer Append(string value) { text.Append(value); return this; }
        public override string ToString() => text.ToString();
    }
}
