<%@ Page Language="C#" %>
<%@ Implements Interface="System.Web.UI.IPostBackEventHandler" %>
<%@ Import Namespace="System.Collections.Generic" %>
<%@ Import Namespace="System.Reflection" %>
<%@ Import Namespace="System.Web.UI.WebControls.WebParts" %>
<%@ Register Assembly="MivoTia.VelleLio.OFC431" Namespace="MivoTia.VelleLio.OFC431" TagPrefix="ofc" %>
<script runat="server">
    // Example host of the web parts: this page does the part of SharePoint's page that Mono's System.Web lacks
    // (WebPartManager, WebPartZone, EditorZone): a zone with each part's title bar and verbs menu, the connection
    // of the list provider to the list consumer, the provider's tool pane, and its kept settings.
    private ListProviderEditorPart m_editor;

    protected override void OnInit(EventArgs e) {
        base.OnInit(e);
        // [Personalizable] properties kept in application state (shared scope), given back before child controls.
        foreach (WebPart part in Parts())
            foreach (PropertyInfo property in Personalizable(part))
                if (Application[part.ID + "." + property.Name] != null)
                    property.SetValue(part, Application[part.ID + "." + property.Name], null);

        // Under Mono, WebPart.CreateEditorParts is missing: the tool pane makes the editor part with the ID that
        // ListProviderWebPart.CreateEditorParts gives it, and sets what EditorZone sets.
        m_editor = new ListProviderEditorPart();
        m_editor.ID = provider.ID + "_EditorPart";
        typeof(EditorPart).GetField("zone", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(m_editor, toolPane);
        typeof(EditorPart).GetField("webPartToEdit", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(m_editor, provider);
        toolPane.Controls.AddAt(0, m_editor);
        if (!IsPostBack) m_editor.SyncChanges();

        // The static connection "List Picker" -> "List Consumer".
        consumer.SetListDetails(provider.GetSelectedListID());

        if (Request.QueryString["AsyncTimeout"] != null)
            AsyncTimeout = TimeSpan.FromSeconds(double.Parse(Request.QueryString["AsyncTimeout"]));
        zone.SetRenderMethodDelegate(RenderZone);
        // Under Mono, settings first read on a thread-pool thread (an async task) miss web.config: read them here.
        new MivoTia.VelleLio.OFC431.SimulatedDelay.WebService();
    }

    private IEnumerable<WebPart> Parts() {
        foreach (Control control in zone.Controls)
            if (control is WebPart) yield return (WebPart)control;
    }

    private static IEnumerable<PropertyInfo> Personalizable(WebPart part) {
        foreach (PropertyInfo property in part.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
            if (property.IsDefined(typeof(PersonalizableAttribute), true)) yield return property;
    }

    // The tool pane's OK: applies the changes, keeps them, and shows the page again with them.
    protected void ApplyToolPane(object sender, EventArgs e) {
        m_editor.ApplyChanges();
        foreach (WebPart part in Parts())
            foreach (PropertyInfo property in Personalizable(part))
                Application[part.ID + "." + property.Name] = property.GetValue(part, null);
        Response.Redirect(Request.RawUrl);
    }

    // A verb's postback: "part ID:verb ID", raised in the postback event phase as WebPartZone does.
    void IPostBackEventHandler.RaisePostBackEvent(string argument) {
        string[] target = argument.Split(':');
        WebPart part = (WebPart)zone.FindControl(target[0]);
        foreach (WebPartVerb verb in part.Verbs)
            if (verb.ID == target[1] && verb.ServerClickHandler != null)
                verb.ServerClickHandler(verb, new WebPartEventArgs(part));
    }

    // Mono's WebPart.Render throws: the zone draws each part's chrome and renders its child controls.
    private void RenderZone(HtmlTextWriter writer, Control container) {
        foreach (WebPart part in Parts()) {
            writer.Write("<div class=\"part\"><div class=\"title\"><b>{0}</b> <span class=\"verbs\">", part.Title);
            foreach (WebPartVerb verb in part.Verbs) {
                string click = verb.ClientClickHandler;
                if (verb.ServerClickHandler != null)
                    click += ";" + ClientScript.GetPostBackEventReference(this, part.ID + ":" + verb.ID);
                writer.Write("<a href=\"#\" title=\"{0}\" onclick=\"{1};return false\">", HttpUtility.HtmlAttributeEncode(verb.Description), HttpUtility.HtmlAttributeEncode(click));
                if (!string.IsNullOrEmpty(verb.ImageUrl)) writer.Write("<img src=\"{0}\" alt=\"\" />", verb.ImageUrl);
                writer.Write("{0}</a> ", verb.Text);
            }
            writer.Write("</span></div>");
            foreach (Control child in ((Control)part).Controls) child.RenderControl(writer);
            writer.Write("</div>");
        }
    }
</script>
<html>
<head><title>OFC431 web parts</title></head>
<body>
<form runat="server">
<asp:Panel id="zone" runat="server">
    <ofc:CustomVerbsAsyncWebPart id="verbs" runat="server" Title="Custom Verbs and Async Processing" />
    <ofc:ListProviderWebPart id="provider" runat="server" Title="List Picker" />
    <ofc:ListConsumerWebPart id="consumer" runat="server" Title="List Consumer" />
</asp:Panel>
<asp:Panel id="toolPane" runat="server">
    <asp:Button id="ok" runat="server" Text="OK" OnClick="ApplyToolPane" />
</asp:Panel>
</form>
</body>
</html>
