/*
 * This test calls the SimulatedDelay client through its event-based pattern. It checks the default
 * Url and that the Completed event delivers the service's answer line.
 */
using System.Threading;
using MivoTia.VelleLio.OFC431.SimulatedDelay;
using Xunit;

namespace MivoTia.VelleLio.OFC431.Tests {
    // Needs the SimulatedDelay stand-in, which example/serve serves at the URL of the settings.
    public class SimulatedDelayClientTests {
        [Fact]
        public void EventBasedCallRaisesCompletedWithTheServiceAnswerAtTheSettingsUrl() {
            WebService ws = new WebService();
            Assert.Equal("http://localhost/simulateddelay/webservice.asmx", ws.Url);

            SimulatedDelayCompletedEventArgs completed = null;
            ManualResetEvent done = new ManualResetEvent(false);
            ws.SimulatedDelayCompleted += delegate(object sender, SimulatedDelayCompletedEventArgs e) { completed = e; done.Set(); };
            ws.SimulatedDelayAsync();

            // If WaitOne returns false, Completed never fired within 30 seconds and completed is
            // still null.
            Assert.True(done.WaitOne(30000));
            Assert.Matches(@"^waited 2\.\d{3} s, from [\d:.]+ to [\d:.]+$", completed.Result);
        }
    }
}
