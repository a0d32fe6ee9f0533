<%@ WebService Language="C#" Class="WebService" %>
// Stand-in for the SimulatedDelay web service, which is not part of this project: SimulatedDelay() waits
// two seconds and answers with the wait that it measured, so that serial calls can be told from overlapping ones.
using System;
using System.Threading;
using System.Web.Services;

[WebService(Namespace = "http://tempuri.org/")]
public class WebService : System.Web.Services.WebService {
    [WebMethod]
    public string SimulatedDelay() {
        DateTime start = DateTime.Now;
        Thread.Sleep(2000);
        DateTime end = DateTime.Now;
        return string.Format("waited {0:0.000} s, from {1:HH:mm:ss.fff} to {2:HH:mm:ss.fff}", (end - start).TotalSeconds, start, end);
    }
}
