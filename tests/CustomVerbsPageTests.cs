/*
 * These tests drive the example page over HTTP to check the custom verbs web part. They check the
 * hint and the About verb's alert link. They click each demo verb and check that the synchronous
 * demo's three service calls run one after another while the asynchronous demo's calls overlap.
 * With AsyncTimeout=1 each asynchronous call must report a timeout instead. Call times come from
 * the service's own answer lines, which Results reads back out of the rendered page.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace MivoTia.VelleLio.OFC431.Tests {
    public class CustomVerbsPageTests {
        [Fact]
        public void PageShowsTheHintAndAMenuWhoseAboutVerbAlertsTheSession() {
            string page = ExamplePage.Get();

            Assert.Contains("<em>Use the Web Part's verbs menu to trigger the synchronous or asynchronous test.</em>", page);
            Assert.Matches("title=\"Get information about this session.\" onclick=\"javascript:alert\\(&#39;OFC431 - Building Advanced Web Parts[^\"]*Speaker: Jordan Blake[^\"]*\"><img src=\"/_layouts/images/CNSINF16.GIF\" alt=\"\" />About this session...</a>", page);
        }

        [Fact]
        public void SyncDemoMakesThreeServiceCallsOneAfterTheOther() {
            Tuple<DateTime, DateTime>[] calls = Results(ExamplePage.ClickVerb(ExamplePage.Get(), "Execute synchronous processing demo"), "Sync");

            // Each call must end no later than the next one starts. For example, call 1 ending at
            // 10:00:02.1 and call 2 starting at 10:00:02.1 passes.
            Assert.True(calls[0].Item2 <= calls[1].Item1 && calls[1].Item2 <= calls[2].Item1);
        }

        [Fact]
        public void AsyncDemoMakesThreeOverlappingServiceCalls() {
            Tuple<DateTime, DateTime>[] calls = Results(ExamplePage.ClickVerb(ExamplePage.Get(), "Execute asynchronous processing demo"), "Async");

            // The calls overlap when the latest start comes before the earliest end, so all three
            // were running at one moment.
            Assert.True(calls.Max(c => c.Item1) < calls.Min(c => c.Item2));
        }

        [Fact]
        public void AsyncCallsThatOutlastThePageTimeoutShowTheTimeoutMessage() {
            // Only the post back carries AsyncTimeout=1. The page itself is first fetched from the
            // plain URL.
            string url = ExamplePage.Url + "?AsyncTimeout=1";
            string page = ExamplePage.ClickVerb(ExamplePage.Get(), "Execute asynchronous processing demo", url);

            for (int call = 1; call <= 3; call++) {
                Assert.Contains("Async call " + call + " results: &raquo; Async task timed out.<br />", page);
            }
        }

        // The start and end of each "<kind> call N results: ..." line, from the service's own answer.
        private static Tuple<DateTime, DateTime>[] Results(string page, string kind) {
            return Enumerable.Range(1, 3).Select(call => {
                // Times are parsed with DateTime.Parse, so they fall on the date of the run. A
                // missing line fails the Assert below, with the kind and call number as its
                // message.
                Match result = Regex.Match(page, kind + " call " + call + @" results: waited [\d.]+ s, from ([\d:.]+) to ([\d:.]+)<br />");
                Assert.True(result.Success, kind + " call " + call);
                return Tuple.Create(DateTime.Parse(result.Groups[1].Value), DateTime.Parse(result.Groups[2].Value));
            }).ToArray();
        }
    }
}
