using Android.Content;

namespace PCVCClientApp
{
    /// <summary>
    /// Keeps CommonVariables.headphones in step with the headset: the narrated screens stop
    /// playing and refuse replay while headphones are plugged in. LoginActivity registers it for
    /// the HEADSET_PLUG broadcast; its own explicit broadcast carries no state and changes nothing.
    /// </summary>
    public class Receiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            if (intent.Action == Constants.HeadsetPlugAction)
            {
                CommonVariables.headphones = intent.GetIntExtra(Constants.HeadsetPlugState, 0) == 1;
            }
        }
    }
}
