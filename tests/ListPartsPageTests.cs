/*
 * These tests set the list provider's tool pane and click list radio buttons on the example page,
 * checking results against the webs and lists of the site file. They cover which Quick Launch
 * lists the provider offers for a target site, with or without child sites. The consumer grid must
 * appear only after a list is chosen. A page under /projects must offer its own web's list. Tool
 * pane settings must still hold on the next plain GET. Because each ApplyToolPane stores settings,
 * every test sets the tool pane again before relying on it.
 */
using System.Collections.Specialized;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace MivoTia.VelleLio.OFC431.Tests {
    // The list provider, its consumer and its tool pane on the example page, over stubs/SharePoint/site.xml.
    public class ListPartsPageTests {
        /// <summary>
        /// The groups are: 1 the id, posted as event target; 2 the name and 3 the value, posted as
        /// the choice; 4 the remaining attributes, where any post back script sits; 5 the label,
        /// shown as "web : list".
        /// </summary>
        private const string Radio = "<input id=\"([^\"]*)\" type=\"radio\" name=\"([^\"]*)\" value=\"([^\"]*)\"([^>]*)/><label for=\"[^\"]*\">([^<]*)</label>";
        private const string ItemsGrid = "<th scope=\"col\">ID</th><th scope=\"col\">Title</th>";

        [Fact]
        public void ProviderOffersTheQuickLaunchListsOfItsWebAndOfChildWebsOnlyWhenAsked() {
            string page = ApplyToolPane("/", false);
            Assert.Equal(new[] { "/ : Announcements", "/ : Tasks" }, Lists(page));
            // Every radio button must post back by itself when clicked, which ChooseList relies
            // on.
            Assert.All(Regex.Matches(page, Radio).Cast<Match>(), radio => Assert.Contains("__doPostBack", radio.Groups[4].Value));

            Assert.Equal(new[] { "/ : Announcements", "/ : Tasks", "/projects : Project Documents", "/projects/archive : Old Contacts" },
                         Lists(ApplyToolPane("/", true)));
        }

        [Fact]
        public void ConsumerShowsTheChosenListsItemsAndNothingBeforeAChoice() {
            string page = ApplyToolPane("/", false);
            // Before any choice, the consumer renders no grid header at all.
            Assert.DoesNotContain(ItemsGrid, page);

            Assert.Matches(ItemsGrid + @"\s*</tr><tr>\s*<td>1</td><td>Build the list picker</td>\s*</tr><tr>\s*<td>2</td><td>Connect the list consumer</td>\s*</tr><tr>\s*<td>3</td><td>Write the tool pane</td>\s*</tr>\s*</table>",
                           ChooseList(page, "/ : Tasks"));
            Assert.Contains("<td>7</td><td>Ana Ruiz</td>", ChooseList(ApplyToolPane("/", true), "/projects/archive : Old Contacts"));
        }

        [Fact]
        public void ProviderWithNoTargetSiteOffersTheListsOfThePagesSite() {
            const string ProjectsPage = "http://localhost/projects/default.aspx";
            string page = ExamplePage.Get(ProjectsPage);
            Assert.Equal(new[] { "/projects : Project Documents" }, Lists(page));
            // The post back goes to the same page URL, so the form is handled by the /projects
            // page and not the root page.
            Assert.Contains("<td>2</td><td>Demo script</td>", ChooseList(page, "/projects : Project Documents", ProjectsPage));
        }

        [Fact]
        public void ToolPaneSettingsChangeTheProviderAndAreKeptForTheNextVisit() {
            string[] projectLists = { "/projects : Project Documents", "/projects/archive : Old Contacts" };
            Assert.Equal(projectLists, Lists(ApplyToolPane("/projects", true)));

            // A plain GET, with no post back, must still show what the tool pane's OK stored.
            string page = ExamplePage.Get();
            Assert.Equal(projectLists, Lists(page));
            // The site drop-down offers every web of the site file, root first.
            Assert.Equal(new[] { "/", "/projects", "/projects/archive" }, Regex.Matches(page, "<option[^>]* value=\"([^\"]*)\"").Cast<Match>().Select(m => m.Groups[1].Value));
            Assert.Contains("<option selected=\"selected\" value=\"/projects\">", page);
            Assert.Contains("name=\"provider_EditorPart$ctl01\" checked=\"checked\"", page);
            Assert.Contains("<td>2</td><td>Demo script</td>", ChooseList(page, "/projects : Project Documents"));
        }

        // Sets the provider in its tool pane and presses OK.
        private static string ApplyToolPane(string site, bool includeChildSites) {
            // ctl00 is the target site drop-down and ctl01 the child-sites check box. Leaving
            // ctl01 out posts it unchecked, as a browser does.
            NameValueCollection fields = new NameValueCollection { { "provider_EditorPart$ctl00", site }, { "ok", "OK" } };
            if (includeChildSites) fields.Add("provider_EditorPart$ctl01", "on");
            return ExamplePage.PostBack(ExamplePage.Get(), fields);
        }

        private static string[] Lists(string page) {
            return Regex.Matches(page, Radio).Cast<Match>().Select(m => m.Groups[5].Value).ToArray();
        }

        // Clicks the list's radio button, which posts back.
        private static string ChooseList(string page, string list, string url = ExamplePage.Url) {
            // Single fails the test if the list is not offered at all or is offered twice.
            Match radio = Regex.Matches(page, Radio).Cast<Match>().Single(m => m.Groups[5].Value == list);
            return ExamplePage.PostBack(page, new NameValueCollection { { radio.Groups[2].Value, radio.Groups[3].Value }, { "__EVENTTARGET", radio.Groups[1].Value } }, url);
        }
    }
}
