// Stand-in for SharePoint's object model (Microsoft.SharePoint): only the members that the web parts call,
// over one site collection read from the XML file that the hosting application's appSettings key
// "SharePointSiteFile" names (relative to the application's folder). See site.xml for its form.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml.Linq;

namespace Microsoft.SharePoint {
    /// <summary>
    /// Each use of SPContext.Current reads the site file again and wraps its XML: SPSite finds webs
    /// by URL, SPWeb yields its child lists and webs, and SPList turns its item elements into an ID
    /// and Title table that SPDataSource hands to bound grids.
    /// </summary>
    public class SPContext {
        private readonly SPSite m_site;

        private SPContext(SPSite site) {
            m_site = site;
        }

        public static SPContext Current {
            // This builds a new context from the file on every call, unlike SharePoint, which
            // gives the one context of the current request.
            get {
                string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationManager.AppSettings["SharePointSiteFile"]);
                return new SPContext(new SPSite(XDocument.Load(file).Root));
            }
        }

        public SPSite Site { get { return m_site; } }
        public SPWeb Web { get { return m_site.WebOf(HttpContext.Current.Request.Path); } }
    }

    public class SPSite {
        private readonly XElement m_rootWeb;

        internal SPSite(XElement rootWeb) {
            m_rootWeb = rootWeb;
        }

        public SPWeb RootWeb { get { return new SPWeb(m_rootWeb); } }

        // The deepest web whose URL the request's path lies under, as SharePoint finds the web of a page.
        internal SPWeb WebOf(string path) {
            return new SPWeb(m_rootWeb.DescendantsAndSelf("web").Last(w => path.StartsWith(((string)w.Attribute("url")).TrimEnd('/') + "/")));
        }

        public SPWeb OpenWeb(string serverRelativeUrl) {
            if (string.IsNullOrEmpty(serverRelativeUrl)) return RootWeb;
            XElement web = m_rootWeb.DescendantsAndSelf("web").FirstOrDefault(w => (string)w.Attribute("url") == serverRelativeUrl);
            if (web == null) throw new FileNotFoundException("There is no Web named \"" + serverRelativeUrl + "\".");
            return new SPWeb(web);
        }
    }

    public class SPWeb : IDisposable {
        private readonly XElement m_web;

        internal SPWeb(XElement web) {
            m_web = web;
        }

        public string ServerRelativeUrl { get { return (string)m_web.Attribute("url"); } }
        public SPListCollection Lists { get { return new SPListCollection(m_web.Elements("list").Select(l => new SPList(l)).ToList()); } }
        public SPWebCollection Webs { get { return new SPWebCollection(m_web.Elements("web").Select(w => new SPWeb(w)).ToList()); } }

        /// <summary>
        /// Disposing does nothing in this stub, unlike SharePoint, where Dispose releases the web's
        /// resources.
        /// </summary>
        public void Dispose() {
        }
    }

    public class SPWebCollection : IEnumerable {
        private readonly List<SPWeb> m_webs;

        internal SPWebCollection(List<SPWeb> webs) {
            m_webs = webs;
        }

        public int Count { get { return m_webs.Count; } }

        public IEnumerator GetEnumerator() {
            return m_webs.GetEnumerator();
        }
    }

    public class SPListCollection : IEnumerable {
        private readonly List<SPList> m_lists;

        internal SPListCollection(List<SPList> lists) {
            m_lists = lists;
        }

        public SPList this[Guid id] {
            get {
                SPList list = m_lists.FirstOrDefault(l => l.ID == id);
                if (list == null) throw new ArgumentException("The list " + id + " does not exist in this Web.");
                return list;
            }
        }

        public IEnumerator GetEnumerator() {
            return m_lists.GetEnumerator();
        }
    }

    public class SPList {
        private readonly XElement m_list;

        internal SPList(XElement list) {
            m_list = list;
        }

        public Guid ID { get { return new Guid((string)m_list.Attribute("id")); } }
        public string Title { get { return (string)m_list.Attribute("title"); } }
        public bool OnQuickLaunch { get { return (bool)m_list.Attribute("onQuickLaunch"); } }

        internal DataTable GetItems() {
            DataTable items = new DataTable();
            items.Columns.Add("ID", typeof(int));
            items.Columns.Add("Title");
            foreach (XElement item in m_list.Elements("item")) {
                items.Rows.Add((int)item.Attribute("id"), (string)item.Attribute("title"));
            }
            return items;
        }
    }
}

namespace Microsoft.SharePoint.WebControls {
    public class SPGridView : GridView {
    }

    public class SPDataSource : DataSourceControl {
        public SPList List { get; set; }

        protected override DataSourceView GetView(string viewName) {
            return new ListItemsView(this, viewName);
        }

        private class ListItemsView : DataSourceView {
            private readonly SPDataSource m_owner;

            public ListItemsView(SPDataSource owner, string viewName) : base(owner, viewName) {
                m_owner = owner;
            }

            protected override IEnumerable ExecuteSelect(DataSourceSelectArguments arguments) {
                return m_owner.List.GetItems().DefaultView;
            }
        }
    }
}

namespace Microsoft.SharePoint.Utilities {
    // Only named by a using of the web parts: this class keeps the namespace.
    public static class SPUtility {
    }
}
