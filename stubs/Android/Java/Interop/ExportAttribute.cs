// Stand-in of Mono.Android's Java.Interop.ExportAttribute: marks a method exported to Java under a name
// (the WebView stand-in finds JavaScript interface methods by this name as well as by their own).
using System;

namespace Java.Interop
{
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor)]
    public sealed class ExportAttribute : Attribute
    {
        public ExportAttribute(string name) { Name = name; }
        public string Name { get; }
    }
}
