/*
 * Checks that CheckForNull turns null into an empty string, and that FillCaption and
 * FillAudioMaster name missing captions and audio files as comma-terminated lists. After reaching
 * the search screen, the test calls both on the UI thread through Phone.Invoke. It does so first
 * with everything present, then after deleting one MP3 file and two caption rows from the phone's
 * database.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using Android;
using Android.App;
using Bralerio.AppServices.Info;
using PCVCClientApp;
using SQLite;
using Xunit;

namespace PCVC.Tests
{
    /// <summary>Rules of the app's own classes: missing text shows empty, and missing language components are named.</summary>
    public class OwnClassesTests
    {
        [Fact]
        public void MissingTextIsEmptyAndMissingComponentsAreNamed()
        {
            Assert.Equal("", ((string)null).CheckForNull());
            Assert.Equal("Agree", "Agree".CheckForNull());
            using var run = new AppRun();
            run.ToSearch();
            var top = (Activity)typeof(Phone).GetProperty("Top", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            (string, string) Missing() => Phone.Invoke(() =>
                (new CommonFunctions().FillCaption(1, top), new CommonFunctions().FillAudioMaster(top, new AudioMasterInputInfo { langId = 1 })));
            Assert.Equal(("", ""), Missing());
            string mp3 = Directory.GetFiles(Path.Combine(DeviceState.DataDir, "files", "Mp3")).First();
            File.Delete(mp3);
            using (var db = new SQLiteConnection(Path.Combine(DeviceState.DataDir, "files", "PCVC.db3")))
                db.Execute("delete from CaptMast where CaptID in (14, 57)");
            // With those two rows gone, FillCaption lists two names and FillAudioMaster lists the
            // deleted file's name, each followed by a comma.
            Assert.Equal(("btnagree,PCVC,", Path.GetFileName(mp3) + ","), Missing());
            Assert.Equal("", CommonVariables.CaptionMasterResultInfo.PCVC.CheckForNull());
        }
    }
}
