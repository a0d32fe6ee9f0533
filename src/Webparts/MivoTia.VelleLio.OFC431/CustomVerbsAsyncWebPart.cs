/*
 * Adds three entries to the web part's verbs menu and shows the result of the chosen demo in a
 * label. The about entry only runs an alert in the browser. The two demo entries post back to
 * server handlers that call the delay web service three times, either one call after another or as
 * three page async tasks. Each handler stores an HTML string in m_callResults, and
 * CreateChildControls copies it into the label on postback. LongRunningJob turns one blocking
 * service call into the begin, end and timeout callbacks that PageAsyncTask expects.
 */
using System;
using System.Runtime.InteropServices;
using System.Web.UI;
using System.Web.UI.WebControls.WebParts;

using System.Web.UI.WebControls;
using System.Web;
using MivoTia.VelleLio.OFC431.SimulatedDelay;

namespace MivoTia.VelleLio.OFC431
{
    public class CustomVerbsAsyncWebPart : WebPart
    {
        
        /// <summary>
        /// Holds the HTML built by a demo handler for the current request only. It is not saved
        /// between requests, so it stays empty unless a verb handler has run before the label is
        /// built.
        /// </summary>
        private string m_callResults = string.Empty;
        private Label m_label;
        public override WebPartVerbCollection Verbs
        {
            get
            {
                // Because the string is verbatim, each \n stays as a backslash and an n in C#, and
                // the browser's JavaScript turns it into a line break inside the alert.
                string jscriptAboutMessage = 
                    @"javascript:alert('{0}\n\n{1}\n\n{2}\n\n{3}\n\n{4}');";
                string aboutMessage = 
                    string.Format(jscriptAboutMessage, 
                              "OFC431 - Building Advanced Web Parts with ASP.NET 2.0", 
                              "When: Wednesday, June 6, 2007 @ 2:00p - 3:15p", 
                              "Where: S230 E",
                              "Speaker: Jordan Blake, MVP Office SharePoint Server",
                              "In this session, see what is involved with building an ASP.NET 2.0 Web Part for use in a SharePoint site, as well as the development process using SharePoint solutions. Then, take a look at some advanced topics in building Web Parts such as customizing the verbs menu, constructing connected Web Parts, and leveraging asynchronous programming techniques in Web Parts.");

                //"About this session..." verb raises a local javascript alert with information about this session
                WebPartVerb aboutSessionVerb = 
                    new WebPartVerb("OFC431_AboutThisSession", aboutMessage);
                // The verb is built with only a client script, so choosing it runs the alert in
                // the browser and causes no postback.
                aboutSessionVerb.Text = "About this session...";
                aboutSessionVerb.Description = "Get information about this session.";
                aboutSessionVerb.ImageUrl = "/_layouts/images/CNSINF16.GIF";

                //"Execute synchronous processing demo" verb raises a server event which executes the operations that will
                //block/lock on the caller until the server raising the call responds with the response
                WebPartVerb executeSynchronousOperations =
                    new WebPartVerb("OFC431_SyncCall",
                                    new WebPartEventHandler(this.OnSyncCommandClicked), 
                                    "javascript:alert('This may take a moment... one moment please.');");
                // This verb has both a server handler and a client script: the alert is shown
                // first, then the postback raises OnSyncCommandClicked.
                executeSynchronousOperations.Text = "Execute synchronous processing demo";

                //"Execute asynchronous processing demo" verb raises a server event which executes the calls in an 
                //asynchronous manner leveraging the asynchronous programming features built into ASP.NET.
                WebPartVerb executeAsynchronousOperations =
                    new WebPartVerb("OFC431_AsyncCall",
                                    new WebPartEventHandler(this.OnAsyncCommandClicked), 
                                    "javascript:alert('This may take a moment... one moment please.');");
                // Same pattern, but the postback raises OnAsyncCommandClicked.
                executeAsynchronousOperations.Text = "Execute asynchronous processing demo";

                //combine all verbs into a web part verb collection to return
                WebPartVerb[] customVerbs = 
                    new WebPartVerb[] {
                        aboutSessionVerb,
                        executeSynchronousOperations,
                        executeAsynchronousOperations
                    };
                // A new collection is built on each read, and the base verbs are kept so the
                // standard menu entries still appear.
                return new WebPartVerbCollection(base.Verbs, customVerbs);
            }
        }

        protected void OnSyncCommandClicked(object sender, EventArgs e)
        {
            // Blocks the request for the full time of all three service calls, then stores the
            // combined HTML.
            m_callResults = this.ExecuteSynchronousCalls();
        }

        protected void OnAsyncCommandClicked(object sender, EventArgs e)
        {
            // Returns only after every registered task has finished or timed out.
            m_callResults = this.ExecuteAsynchronousCalls();
        }

        //Performs 3 serial calls to simulatedelay web service 
        private string ExecuteSynchronousCalls()
        {
            string result = string.Empty;
            // Each SimulatedDelay call blocks until the service replies, so the total wait is the
            // sum of the three delays: three two-second delays hold the request for about six
            // seconds.
            WebService ws = new WebService();
            // Each line ends in <br /> so the label renders the results on separate lines.
            result += string.Format("Sync call 1 results: {0}<br />", 
                                     ws.SimulatedDelay());
            result += string.Format("Sync call 2 results: {0}<br />", 
                                     ws.SimulatedDelay());
            result += string.Format("Sync call 3 results: {0}<br />", 
                                     ws.SimulatedDelay());
            ws = null;
            return result;
        }

        //Performs 3 calls to simulatedelay web service in an asynchronous manner
        private string ExecuteAsynchronousCalls()
        {
            string result = string.Empty;
            
            //setup the process job class instances and instantiate the async task job
            LongRunningJob job1 = new LongRunningJob();
            // Each task needs its own job, because a job keeps in its own fields the delegate it
            // started and the result of its call.
            LongRunningJob job2 = new LongRunningJob();
            LongRunningJob job3 = new LongRunningJob();

            //setup the page async task object
            PageAsyncTask task1 = new PageAsyncTask(new BeginEventHandler(job1.OnBegin), new EndEventHandler(job1.OnEnd), new EndEventHandler(job1.OnTimeout), "Task1", true);
            PageAsyncTask task2 = new PageAsyncTask(new BeginEventHandler(job2.OnBegin), new EndEventHandler(job2.OnEnd), new EndEventHandler(job2.OnTimeout), "Task2", true);
            PageAsyncTask task3 = new PageAsyncTask(new BeginEventHandler(job3.OnBegin), new EndEventHandler(job3.OnEnd), new EndEventHandler(job3.OnTimeout), "Task3", true);

            // Registering starts nothing. Each task was built with executeInParallel set to true,
            // so ExecuteRegisteredAsyncTasks begins all three together and the wait is about that
            // of the slowest call: delays of two, three and four seconds take about four seconds
            // instead of nine.
            this.Page.RegisterAsyncTask(task1);
            this.Page.RegisterAsyncTask(task2); 
            this.Page.RegisterAsyncTask(task3);
            
            //execute all registered async tasks
            this.Page.ExecuteRegisteredAsyncTasks();


            // The tasks have ended by this point, so each result is final here; a timed-out job
            // adds its timeout marker.
            result += string.Format("Async call 1 results: {0}<br />",
                                     job1.AsyncTaskProcessResult);
            result += string.Format("Async call 2 results: {0}<br />",
                                     job2.AsyncTaskProcessResult);
            result += string.Format("Async call 3 results: {0}<br />",
                                     job3.AsyncTaskProcessResult);
            return result;
        }

        /// <summary>
        /// On first load the label shows instructions; on postback it shows m_callResults, which is
        /// empty if no demo handler ran first.
        /// </summary>
        protected override void CreateChildControls()
        {
            base.CreateChildControls();

            m_label = new Label();
            if (Page.IsPostBack)
                m_label.Text = m_callResults;
            else
                m_label.Text = "<em>Use the Web Part's verbs menu to trigger the synchronous or asynchronous test.</em>";
            Controls.Add(m_label);
        }
    }

    /// <summary>
    /// Runs one blocking delay-service call as a PageAsyncTask: OnBegin starts Execute through a
    /// delegate, OnEnd completes it, and OnTimeout marks the result.
    /// </summary>
    class LongRunningJob
    {
        protected delegate void LongRunningJobDelegate();
        /// <summary>
        /// Kept so OnEnd can call EndInvoke on the same delegate instance that BeginInvoke used.
        /// </summary>
        private LongRunningJobDelegate m_job;
        private string m_taskProcess = string.Empty;

        private void Execute()
        {
            WebService ws = new WebService();
            // Runs on a thread-pool thread started by BeginInvoke, not on the request thread.
            m_taskProcess = ws.SimulatedDelay();
        }

        public IAsyncResult OnBegin(object sender, EventArgs e, AsyncCallback callback, object data)
        {
            m_job = new LongRunningJobDelegate(Execute);
            // Passing ASP.NET's callback and state through lets the page learn when Execute
            // finishes; OnEnd or OnTimeout later receives the returned IAsyncResult.
            return m_job.BeginInvoke(callback, data);
        }

        public void OnEnd(IAsyncResult result)
        {
            // EndInvoke completes the delegate call and rethrows any exception raised inside
            // Execute.
            m_job.EndInvoke(result);
        }

        public void OnTimeout (IAsyncResult result)
        {
            // Appends an HTML-encoded marker to whatever text is already held.
            m_taskProcess += "&raquo; Async task timed out.";
        }

        internal string AsyncTaskProcessResult
        {
            get { return m_taskProcess; }
        }
    }
}
