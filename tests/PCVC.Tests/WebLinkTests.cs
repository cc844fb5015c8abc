/*
 * Drives the app through scripted taps, menu picks, typing and dialog buttons via AppRun, and
 * checks the screen text each step returns. One test covers the Web Link screen: sending a link,
 * fetching the stored links, copying one, and an application with no link. The other confirms the
 * FAQ prompt and checks the view intent it starts.
 */
using Xunit;

namespace PCVC.Tests
{
    public class WebLinkTests
    {
        [Fact]
        public void WebLinkSendsGetsAndCopiesLinks()
        {
            using var run = new AppRun();
            run.ToSearch();
            Assert.Contains("fragment WebLink", run.Do("tap showpopup", "menu Web Link", "button Ok"));
            // With the application field still empty, Get Link stops at a prompt instead of
            // looking anything up.
            Assert.Contains("\"Please enter application no.\"", run.Do("tap btnGetLink"));
            run.Do("button Close", "type txtagentcode E100000003");
            Assert.Contains("\"Link has been sent to the customer's mobile number 9876500003\"", run.Do("tap btnSendLink"));
            // After a send, Get Link for the same application shows two links that share one
            // token; the read-only link adds "/ro".
            var screen = run.Do("button Close", "tap btnGetLink");
            Assert.Contains("txtNormalLink TextView \"http://127.0.0.1:5080/web/3f9c2a71b0de\"", screen);
            Assert.Contains("txtRoLink TextView \"http://127.0.0.1:5080/web/ro/3f9c2a71b0de\"", screen);
            screen = run.Do("tap imgRoLink");
            Assert.Contains("clipboard: http://127.0.0.1:5080/web/ro/3f9c2a71b0de", screen);
            Assert.Contains("-- dialog AlertDialog \"Ro Link\"\n  \"Link copied successfully.\"", screen);
            // E100000001 has no sent link, so a message replaces the link and its copy icon is not
            // shown.
            screen = run.Do("button Close", "type txtagentcode E100000001", "tap btnGetLink");
            Assert.Contains("txtNormalLink TextView \"No link has been sent for this application\"", screen);
            Assert.DoesNotContain("imgNormalLink", screen);
        }

        [Fact]
        public void FaqOpensTheShippedDocument()
        {
            using var run = new AppRun();
            run.ToLogin();
            run.Login();
            Assert.Contains("\"Are you sure to read FAQ?\"", run.Do("tap showpopup", "menu FAQ"));
            // The pattern accepts any folder before "/Download/faq.html".
            Assert.Matches("started: Intent \\{ act=android.intent.action.VIEW dat=file://\\S+/Download/faq.html \\}", run.Do("button Ok"));
        }
    }
}
