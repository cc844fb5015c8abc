// Stands in for Plugin.Clipboard (CrossClipboard): the phone's clipboard, held in memory so that the
// device (stubs/Device) and the tests can read what the app copied.
namespace Plugin.Clipboard.Abstractions
{
    public interface IClipboard
    {
        void SetText(string text, string label = null);
        string GetText();
    }
}

namespace Plugin.Clipboard
{
    public static class CrossClipboard
    {
        public static Abstractions.IClipboard Current { get; } = new MemoryClipboard();

        class MemoryClipboard : Abstractions.IClipboard
        {
            string text;

            public void SetText(string text, string label = null) { this.text = text; }

            public string GetText() => text;
        }
    }
}
