/*
 * Lists the quick-launch lists of one site as radio buttons, optionally adding those of all its
 * child sites, and passes the chosen list to a connected web part that shows its items in a grid.
 * ListProviderWebPart offers the selection through ISelectedList from its provider connection
 * point. ListConsumerWebPart receives that object and reads ListID and WebPath when it builds its
 * grid. ListProviderEditorPart loads the provider's shared properties into its controls in
 * SyncChanges and writes them back in ApplyChanges.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Web.UI;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.WebControls;
using Microsoft.SharePoint;
using Microsoft.SharePoint.WebControls;
using System.Xml.Serialization;
using Microsoft.SharePoint.Utilities;

namespace MivoTia.VelleLio.OFC431 {
    public class ListProviderWebPart : WebPart, ISelectedList
	{
        /// <summary>
        /// Created in CreateChildControls; until then ListID returns null.
        /// </summary>
        protected RadioButtonList m_webLists;
        /// <summary>
        /// Maps each radio item value (a list GUID string) to the server-relative URL of the web
        /// that holds that list. It is filled while the items are built.
        /// </summary>
        private Dictionary<string, string> m_listWebPaths = new Dictionary<string, string>();

        private bool m_includeSubWebs = false;
        /// <summary>
        /// Shared scope stores one value for all users of the page.
        /// </summary>
        [Personalizable(PersonalizationScope.Shared)]
        public bool IncludeSubWebs {
            get { return m_includeSubWebs; }
            set { 
                if (m_includeSubWebs == value) return;
                m_includeSubWebs = value;   
            }
        }

        private string m_webPath = string.Empty;
        [Personalizable(PersonalizationScope.Shared)]
        public string WebPath {
            get {
                // A null or empty stored path falls back to the current web, so a new part lists
                // the site it sits on.
                if (string.IsNullOrEmpty(m_webPath)) return SPContext.Current.Web.ServerRelativeUrl;
                else return m_webPath;
            }
            set {
                if (m_webPath == value) return;
                m_webPath = value;
            }
        }

        public string ListID {
            get {
                // After the controls exist, SelectedValue is an empty string when no item is
                // chosen.
                if (m_webLists == null) return null;
                else return m_webLists.SelectedValue;
            }
        }

        // the web that holds the selected list: WebPath or, with IncludeSubWebs, one of its child sites
        string ISelectedList.WebPath {
            // Only the IDs added during this request's CreateChildControls are keys.
            get { return m_listWebPaths[ListID]; }
        }

        protected override void CreateChildControls() {
            base.CreateChildControls();

            m_webLists = new RadioButtonList();
            // Posts the page as soon as a list is chosen, so the consumer rebuilds with the new
            // selection.
            m_webLists.AutoPostBack = true;

            // OpenWeb returns a new SPWeb owned here, so the using block disposes it after its
            // lists and child sites are read.
            using (SPWeb web = SPContext.Current.Site.OpenWeb(this.WebPath)) {
                AddWebsListsToRadioButtonList(web);
            }
            // Clearing removes any control added by the base call, leaving the radio list as the
            // only child.
            this.Controls.Clear();
            this.Controls.Add(m_webLists);
        }

        private void AddWebsListsToRadioButtonList(SPWeb web) {

            // For a list titled Tasks in /sites/a, the text is "/sites/a : Tasks" and the value is
            // the list's GUID.
            foreach (SPList list in web.Lists) {
                if (list.OnQuickLaunch) {
                    string itemDisplay = string.Format("{0} : {1}", web.ServerRelativeUrl, list.Title);
                    ListItem item = new ListItem(itemDisplay, list.ID.ToString());
                    m_webLists.Items.Add(item);
                    m_listWebPaths[item.Value] = web.ServerRelativeUrl;
                }
            }

            // The check repeats at every level, so with IncludeSubWebs on, every descendant site
            // is walked depth first. Each child SPWeb is disposed after its own subtree is done.
            if (web.Webs.Count > 0 && this.IncludeSubWebs) {
                foreach (SPWeb subWeb in web.Webs) {
                    AddWebsListsToRadioButtonList(subWeb);
                    subWeb.Dispose();
                }
            }
        }

        /// <summary>
        /// The framework calls this for the connection and hands the part itself, as ISelectedList,
        /// to the consumer.
        /// </summary>
        [ConnectionProvider("List Picker") ]
        public ISelectedList GetSelectedListID() {
            return this;
        }

        public override EditorPartCollection CreateEditorParts() {
            List<EditorPart> parts = new List<EditorPart>(1);
            EditorPart part = new ListProviderEditorPart();
            // Adding a suffix to the part's ID gives the editor part an ID unique to this web part
            // instance.
            part.ID = ID + "_EditorPart";
            parts.Add(part);
            return new EditorPartCollection(base.CreateEditorParts(), parts);
        }
    }

    /// <summary>
    /// Shows the ID and Title columns of the list chosen in a connected ListProviderWebPart; with
    /// no connection or no selection it renders nothing.
    /// </summary>
    public class ListConsumerWebPart : WebPart
    {
        private ISelectedList m_connectionProvider;

        [ConnectionConsumer("List Consumer")]
        public void SetListDetails (ISelectedList parm) {
            // Stays null when no connection is active.
            m_connectionProvider = parm;
        }

        protected override void CreateChildControls() {
            base.CreateChildControls();

            if (m_connectionProvider == null) return;
            // ListID is tested first, so short-circuiting stops WebPath, whose map lookup needs a
            // listed ID, from being read when nothing is selected.
            if (string.IsNullOrEmpty(m_connectionProvider.ListID) ||
                string.IsNullOrEmpty(m_connectionProvider.WebPath)) return;

            SPGridView listGridView = SetupGridView();

            using (SPWeb web = SPContext.Current.Site.OpenWeb(m_connectionProvider.WebPath)) {
                // The ID came from list.ID.ToString(), so it parses back to the same Guid.
                SPList list = web.Lists[new Guid(m_connectionProvider.ListID)];
                SPDataSource ds = new SPDataSource();
                ds.List = list;
                listGridView.DataSource = ds;
                listGridView.DataBind();
                this.Controls.Add(listGridView);
            }
        }

        private static SPGridView SetupGridView() {
            SPGridView listGridView = new SPGridView();
            // With automatic columns off, only the two bound fields below appear.
            listGridView.AutoGenerateColumns = false;
            
            BoundField idField = new BoundField();
            idField.DataField = "ID"; idField.HeaderText = "ID";
            listGridView.Columns.Add(idField);
            
            BoundField titleField = new BoundField();
            titleField.DataField = "Title"; titleField.HeaderText = "Title";
            listGridView.Columns.Add(titleField);
            
            return listGridView;
        }
    }

    public class ListProviderEditorPart : EditorPart
	{
		private DropDownList ddlSites;
		private CheckBox chkIncludeSubSites;

		protected override void CreateChildControls() {
			base.CreateChildControls();

			this.Controls.Add(new LiteralControl("Target Site:<br/>"));
			this.ddlSites = new DropDownList();
			this.ddlSites.Width = new Unit("100%");
			// Starts at the site collection's root web so any of its sites can be chosen.
			this.PopulateSitesDropDownList(SPContext.Current.Site.RootWeb);
			this.Controls.Add(ddlSites);

			this.Controls.Add(new LiteralControl("Include Child Sites:<br/>"));
			this.chkIncludeSubSites = new CheckBox();
			this.Controls.Add(chkIncludeSubSites);

		}

		/// <summary>
		/// Adds the web and then, depth first, each descendant. The server-relative URL serves as
		/// both text and value, so it can be stored in WebPath unchanged.
		/// </summary>
		private void PopulateSitesDropDownList(SPWeb web) {
			this.ddlSites.Items.Add(new ListItem(web.ServerRelativeUrl, web.ServerRelativeUrl));

			if (web.Webs.Count > 0) {
				foreach (SPWeb subWeb in web.Webs) {
					this.PopulateSitesDropDownList(subWeb);
					// Each child SPWeb is disposed after its subtree is added; the root web from
					// SPContext is not disposed here.
					subWeb.Dispose();
				}
			}
		}

		public override void SyncChanges() {
			// Ensures the dropdown and checkbox exist before they are set, since SyncChanges may
			// run before CreateChildControls.
			this.EnsureChildControls();

			ListProviderWebPart listProvider = this.WebPartToEdit as ListProviderWebPart;
			this.chkIncludeSubSites.Checked = listProvider.IncludeSubWebs;

			foreach (ListItem item in this.ddlSites.Items) {
				// If WebPath matches no item, nothing is marked and the dropdown shows its first
				// entry, the root web.
				if (item.Value == listProvider.WebPath) {
					item.Selected = true;
					break;
				}
			}
		}

		public override bool ApplyChanges() {
			this.EnsureChildControls();

			ListProviderWebPart listProvider = this.WebPartToEdit as ListProviderWebPart;
			// The setters ignore unchanged values; returning true reports that the changes were
			// applied.
			listProvider.WebPath = this.ddlSites.SelectedValue;
			listProvider.IncludeSubWebs = this.chkIncludeSubSites.Checked;
			return true;
		}
	}

    /// <summary>
    /// Links provider and consumer: ListID is a list GUID string, and WebPath is the
    /// server-relative URL of the web that holds that list.
    /// </summary>
    public interface ISelectedList
    {
        string ListID { get; }
        string WebPath { get; }
    }
}
