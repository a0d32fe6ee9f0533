/*
 * These helpers give the tests a browser-like client. Get fetches the page. PostBack replays its
 * hidden fields plus chosen fields as a form post. ClickVerb finds a menu link by its text and
 * posts the target and argument of its __doPostBack. The assembly attribute makes xUnit run the
 * test classes one at a time, since they share the one running page and its stored tool pane
 * settings.
 */
using System.Collections.Specialized;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MivoTia.VelleLio.OFC431.Tests {
    // The running example page (example/serve), driven as a browser drives it: GET, then post back the form
    // with the page's hidden fields.
    internal static class ExamplePage {
        public const string Url = "http://localhost/default.aspx";

        public static string Get(string url = Url) {
            using (WebClient client = new WebClient()) {
                return client.DownloadString(url);
            }
        }

        public static string PostBack(string page, NameValueCollection fields, string url = Url) {
            NameValueCollection form = new NameValueCollection();
            foreach (Match hidden in Regex.Matches(page, "<input type=\"hidden\" name=\"([^\"]*)\" id=\"[^\"]*\" value=\"([^\"]*)\"")) {
                // Hidden values such as view state appear HTML-encoded in the page, so they are
                // decoded before being posted back.
                form[hidden.Groups[1].Value] = HttpUtility.HtmlDecode(hidden.Groups[2].Value);
            }
            foreach (string name in fields) {
                // A given field replaces a hidden field of the same name, as __EVENTTARGET and
                // __EVENTARGUMENT do.
                form[name] = fields[name];
            }
            using (WebClient client = new WebClient()) {
                return Encoding.UTF8.GetString(client.UploadValues(url, form));
            }
        }

        // Clicks a verb of the menu: its link's __doPostBack(target, argument).
        public static string ClickVerb(string page, string text, string url = Url) {
            Match link = Regex.Match(page, "onclick=\"([^\"]*)\">(?:<img[^>]*>)?" + Regex.Escape(text) + "</a>");
            // The onclick text is decoded first, since the page writes the quotes around the
            // arguments as &#39;.
            Match postBack = Regex.Match(HttpUtility.HtmlDecode(link.Groups[1].Value), @"__doPostBack\('([^']*)','([^']*)'\)");
            Assert.True(postBack.Success, text + " posts back");
            return PostBack(page, new NameValueCollection { { "__EVENTTARGET", postBack.Groups[1].Value }, { "__EVENTARGUMENT", postBack.Groups[2].Value } }, url);
        }
    }
}
