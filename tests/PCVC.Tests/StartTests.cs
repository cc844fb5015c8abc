using Xunit;

namespace PCVC.Tests
{
    public class StartTests
    {
        [Fact]
        public void LaunchAsksEachPermissionThenOpensLogin()
        {
            using var run = new AppRun();
            Assert.Contains("permission prompt: android.permission.CAMERA", run.Start());
            Assert.Contains("RECORD_AUDIO", run.Do("grant"));
            Assert.Contains("ACCESS_FINE_LOCATION", run.Do("grant"));
            Assert.Contains("READ_EXTERNAL_STORAGE", run.Do("grant"));
            Assert.Contains("READ_PHONE_STATE", run.Do("grant"));
            var screen = run.Do("grant", "wait 2");
            Assert.Contains("== LoginActivity", screen);
            Assert.Contains("btnLogin Button \"Login\"", screen);
        }
    }
}
