using Xunit;

namespace PCVC.Tests
{
    public class LoginTests
    {
        [Fact]
        public void OnlineLoginOpensTheDownloadScreenFirst()
        {
            using var run = new AppRun();
            run.ToLogin();
            var screen = run.Login();
            Assert.Contains("== FragmentManager", screen);
            Assert.Contains("fragment RESTDemo", screen);
        }
    }
}
