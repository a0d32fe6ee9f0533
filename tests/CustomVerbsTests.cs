/*
 * This test builds the web part on its own, with no page, and checks its Verbs collection. It
 * checks the three IDs and texts in menu order, that the About verb only runs a client-side alert,
 * and that both demo verbs have server handlers.
 */
using System.Linq;
using System.Web.UI.WebControls.WebParts;
using Xunit;

namespace MivoTia.VelleLio.OFC431.Tests {
    public class CustomVerbsTests {
        [Fact]
        public void VerbsMenuHoldsTheSessionAlertAndTheTwoServerDemos() {
            WebPartVerb[] verbs = new CustomVerbsAsyncWebPart().Verbs.Cast<WebPartVerb>().ToArray();

            Assert.Equal(new[] { "OFC431_AboutThisSession", "OFC431_SyncCall", "OFC431_AsyncCall" }, verbs.Select(v => v.ID));
            Assert.Equal(new[] { "About this session...", "Execute synchronous processing demo", "Execute asynchronous processing demo" }, verbs.Select(v => v.Text));
            Assert.StartsWith("javascript:alert('OFC431 - Building Advanced Web Parts with ASP.NET 2.0", verbs[0].ClientClickHandler);
            Assert.Contains("Speaker: Jordan Blake", verbs[0].ClientClickHandler);
            Assert.Null(verbs[0].ServerClickHandler);
            Assert.NotNull(verbs[1].ServerClickHandler);
            Assert.NotNull(verbs[2].ServerClickHandler);
        }
    }
}
