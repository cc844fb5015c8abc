// Stand-in of Google.Android.Material's TextInputEditText: a text field like EditText.
using Android.Content;

namespace Google.Android.Material.TextField
{
    public class TextInputEditText : global::Android.Widget.EditText
    {
        public TextInputEditText(Context context) : base(context) { }
    }
}
