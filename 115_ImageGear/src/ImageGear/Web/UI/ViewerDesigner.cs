/*
 * Gives the viewer web controls their design-time behaviour and edits the web application's
 * configuration from smart-tag actions. Initialize records a layout constant for the exact control
 * type, OnComponentChanged keeps the font fields and error template current, and Html() uses the
 * layout constant to add a version line to the base control markup. The configuration methods
 * reach the site through the host's IWebApplication service. They take one of two routes: the
 * System.Configuration API, for the HTTP handler section and for reading appSettings keys, or an
 * XmlDocument loaded from the physical path of web.config, with each change saved back to that
 * path. Each method that adds something searches for it first and adds only what is absent.
 * Failures are shown in MessageBox dialogs and are not rethrown, except in CheckHttpHandlerSection
 * and CheckSvcMdlConfig, which catch nothing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Web;
using System.Web.UI.Design;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Web.UI;
using System.Configuration;
using System.Web.Configuration;
using System.Xml;
using System.Reflection;
using System.IO;
using System.Text;
using Microsoft.Win32;
using System.Diagnostics;
using System.Collections;
using ImageGear.Web.UI;
using System.Globalization;
using System.ServiceModel.Configuration;
 

namespace ImageGear.Web.UI
{

    #region CWebControlDesigner class

    /// <summary>
    /// Hidden from code completion by EditorBrowsable(Never). In the standard ControlDesigner
    /// lifecycle the host calls Initialize before it requests design-time HTML, and Html() depends
    /// on that order because it reads the layout constant Initialize stores.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class ViewerDesigner : ControlDesigner
    {

        /// <summary>
        /// Rebuilt on every component change by formatting ErrorHtmlFontTemplate with the stored
        /// font name and size. It stays null until the first change arrives, because it has no
        /// initializer.
        /// </summary>
        private String m_errorTemplateHtml;
        /// <summary>
        /// Set once in Initialize by exact control type. Html() compares it with the same three
        /// constants to pick a bullet, so a type that matches none leaves it empty and no version
        /// line is added.
        /// </summary>
        private String m_layoutTemplateHtml = String.Empty;
        /// <summary>
        /// Holds the last font name received through OnComponentChanged. It stays empty until that
        /// property is edited in this designer session, so until then the error template is
        /// formatted with an empty name.
        /// </summary>
        private String m_fontName = String.Empty;
        /// <summary>
        /// Holds the last font size received through OnComponentChanged, and stays empty until that
        /// property is edited. It is formatted into the error template together with the stored
        /// name.
        /// </summary>
        private String m_fontSize = String.Empty;


        /// <summary>
        /// All per-component setup happens in Initialize, once the host has bound the designer to a
        /// control.
        /// </summary>
        public ViewerDesigner()
        {
        }

        // Exposed properties
        public override bool AllowResize
        {
            // Always true, so the design surface lets the user resize the control freely.
            get
            {
                return true;
            }
        }


        #region Smart Tag

        [EditorBrowsable(EditorBrowsableState.Never)]
        public override DesignerActionListCollection ActionLists
        {
            // Builds a new collection on every read. The inherited action lists are kept, and the
            // viewer's own action list, which holds a reference to this designer, is added after
            // them.
            get
            {
                DesignerActionListCollection actionLists = new DesignerActionListCollection();
                actionLists.AddRange(base.ActionLists);
                actionLists.Add(new ViewerControlActionList(this));
                return actionLists;
            }
        }

        #endregion

        #region HttpHandlerConfig

        /// <summary>
        /// Builds a new HttpHandlerAction from the shared path, type and verb constants on each
        /// access. AddHttpHandlerSection adds such an action and CheckHttpHandlerSection looks one
        /// up, so both work from identical values.
        /// </summary>
        private static HttpHandlerAction HttpHandlerAction
        {
            get
            {
                return new HttpHandlerAction(Strings.Values.Path, Strings.Values.Type, Strings.Values.Verb);
            }
        }

        #endregion

        [EditorBrowsable(EditorBrowsableState.Never)]
        public override string GetDesignTimeHtml()
        {
            // All rendering is left to Html(), which falls back to error markup or empty markup by
            // itself.
            string html = Html();
            return html;
        }

        /// <summary>
        /// A plain pass-through to the base class. OnComponentChanged calls it after each property
        /// change so the design surface is redrawn.
        /// </summary>
        public override void UpdateDesignTimeHtml()
        {
            base.UpdateDesignTimeHtml();
        }


        public override void OnComponentChanged(object sender, ComponentChangedEventArgs ce)
        {
            // Member names are lower-cased with the invariant culture before the comparison, so
            // this branch can only match when the FontNameProperty constant is itself all
            // lowercase. For example, a member named FontName compares as fontname. A null Member
            // skips both branches, but the error template below is still rebuilt.
            if (null != ce.Member && ce.Member.Name.ToLower(CultureInfo.InvariantCulture) == Strings.Values.FontNameProperty)
            {
                // ToString is called on NewValue directly, so a null new value throws here before
                // the base handling runs.
                m_fontName = ce.NewValue.ToString();
            }
            else if (null != ce.Member && ce.Member.Name.ToLower(CultureInfo.InvariantCulture) == Strings.Values.FontSizeProperty)
            {
                // Same handling for the size property. It is an else-if, so one change event
                // updates at most one of the two font fields.
                m_fontSize = ce.NewValue.ToString();
            }
            // Runs for every change, including unrelated properties, so the template always uses
            // the latest stored name and size. Before any font edit, both format arguments are the
            // empty initial values.
            m_errorTemplateHtml = String.Format(CultureInfo.InvariantCulture, Strings.Values.ErrorHtmlFontTemplate, m_fontName, m_fontSize );
            // The base handling runs before the surface is refreshed, so the redraw sees the
            // component state after the change.
            base.OnComponentChanged(sender, ce);
            UpdateDesignTimeHtml();
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void Initialize(IComponent component)
        {
            // The base initialization must come first so the designer is bound to the component
            // before its type is tested.
            base.Initialize(component);
            // The GetType() comparison is exact. A class derived from ThumbnailView or PageView
            // matches none of the three branches, keeps the empty template, and gets no version
            // line in Html().
            if (component.GetType() == typeof(ThumbnailView))
            {
                m_layoutTemplateHtml = Strings.Values.ThumbnailLayoutHtml;
                return;
            }
            else if (component.GetType() == typeof(PageView))
            {
                m_layoutTemplateHtml = Strings.Values.PageLayoutHtml;
                return;
            }
            else if (component.GetType() == typeof(ImGearThumbnailList))
            {
                m_layoutTemplateHtml = Strings.Values.ImageGearThumbnailListHtml;
                return;
            }

        }

        #region Configuration

        [EditorBrowsable(EditorBrowsableState.Never)]
        internal void AddHttpHandlerSection()
        {
            try
            {
                // The host's web application service is the only route to the site configuration
                // used here. When the service or the opened configuration is null, the method
                // returns without a dialog.
                IWebApplication iwa = (IWebApplication)GetService(typeof(IWebApplication));
                if (null != iwa)
                {
                    // Passing false asks for a writable configuration, which the Save call below
                    // needs.
                    Configuration config = iwa.OpenWebConfiguration(false);
                    if (null != config)
                    {
                        HttpHandlersSection httpHandlerSection = (HttpHandlersSection)config.GetSection(Strings.Values.HttpHandlerConfigPath);
                        // When the handlers section is absent, a new one is created and added to
                        // the system web section group. The group itself is created first if it is
                        // missing too.
                        if (null == httpHandlerSection)
                        {
                            httpHandlerSection = new HttpHandlersSection();
                            ConfigurationSectionGroup configSectionGroup = config.GetSectionGroup(Strings.Values.SystemWeb);
                            if (null == configSectionGroup)
                            {
                                configSectionGroup = new ConfigurationSectionGroup();
                                config.SectionGroups.Add(Strings.Values.SystemWeb, configSectionGroup);
                            }
                            configSectionGroup.Sections.Add(CommonStrings.HttpHandlersSectionName, httpHandlerSection);
                        }
                        // The action is added whether or not an equal one is already present;
                        // CheckHttpHandlerSection does that lookup on its own. What a duplicate
                        // entry does is up to the configuration collection.
                        httpHandlerSection.Handlers.Add(HttpHandlerAction);
                        // Minimal mode writes only the properties that differ from inherited
                        // values, so the new handler entry is written without copying settings
                        // inherited from higher-level configuration.
                        config.Save(ConfigurationSaveMode.Minimal);
                        // The success dialog appears only after Save returns. A save failure goes
                        // straight to the catch instead.
                        DialogResult dlgResult = MessageBox.Show(Strings.Values.HttpHandlerSuccessMsg, Strings.Values.HttpHandlerMgrSucccessCaption, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1, 0);
                    }
                }
            }
            catch (Exception e)
            {
                // The failure dialog appears only when there is no current HTTP request context,
                // as in a design-time session. Otherwise the exception is swallowed with no
                // feedback.
                if (HttpContext.Current == null)
                {
                    MessageBox.Show(Strings.Values.ErrorDescription, Strings.Values.HttpHandlerErrorCaption
                   + e.Message, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, 0);
                }

            }
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        internal bool CheckHttpHandlerSection()
        {
            // Exceptions from the service or from the configuration API are not caught here and
            // pass to the caller.
            IWebApplication iwa = (IWebApplication)GetService(typeof(IWebApplication));
            if (null != iwa)
            {
                // Opened read-only because the method only inspects the configuration. It returns
                // true only if the handlers section exists and holds an entry matching a newly
                // built HttpHandlerAction.
                Configuration config = iwa.OpenWebConfiguration(true);
                if (null != config)
                {
                    HttpHandlersSection httpHandlerSection = (HttpHandlersSection)config.GetSection(Strings.Values.HttpHandlerConfigPath);
                    if (null != httpHandlerSection)
                    {
                        if (httpHandlerSection.Handlers.IndexOf(HttpHandlerAction) >= 0)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        internal bool CheckImRetrieveImageSection()
        {
            // The configuration is read as raw XML from the project item's physical path rather
            // than through the configuration API. The method therefore sees the file exactly as
            // the XML-editing methods here save it.
            IWebApplication iwa = (IWebApplication)GetService(typeof(IWebApplication));
            if (null != iwa)
            {
                XmlDocument doc = new XmlDocument();
                try
                {
                    IProjectItem projectItem = iwa.GetProjectItemFromUrl(Strings.Values.WebConfigFilePath);
                    if (null != projectItem)
                    {
                        string s = projectItem.PhysicalPath;
                        doc.Load(s);
                        // The handlers container must exist and hold at least one node before its
                        // add entries are scanned. The scan returns true at the first add whose
                        // name attribute equals the handler name constant, using ordinal,
                        // case-sensitive equality.
                        XmlNodeList configurationNode = doc.SelectNodes(Strings.Values.XpathWebServerHandlers);
                        if (null != configurationNode)
                        {
                            if (configurationNode.Count > 0)
                            {
                                // The add entries are selected by their own XPath across the whole
                                // document, not relative to the container just found.
                                XmlNodeList servicesNode = doc.SelectNodes(Strings.Values.XpathWebServerHandlersAdd);
                                for (int i = 0; i < servicesNode.Count; i++)
                                {
                                    XmlAttribute xmlAttribute = servicesNode[i].Attributes[Strings.Values.Name];
                                    if (null != xmlAttribute)
                                    {
                                        //if the section was found
                                        if (xmlAttribute.Value.Equals(Strings.Values.ImRetrieveImageHandlerName))
                                        {
                                            return true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }                
                catch (Exception ex)
                {
                    // A load or XPath failure is reported with the exception message, and the
                    // method then returns false, the same result as a missing entry.
                    MessageBox.Show(Strings.Values.ImgRetrieveImageErrorCheckMsg + ex.Message, Strings.Values.ImRetrieveImageErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, 0);
                }
            }           
            return false;
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        internal void AddImRetrieveImageHandlerSection()
        {
            IWebApplication iwa = (IWebApplication)GetService(typeof(IWebApplication));
            if (null != iwa)
            {
                // The document is loaded again from disk on each call, so edits saved by earlier
                // calls are visible here.
                XmlDocument doc = new XmlDocument();
                try
                {
                    IProjectItem projectItem = iwa.GetProjectItemFromUrl(Strings.Values.WebConfigFilePath);
                    if (null != projectItem)
                    {
                        string s = projectItem.PhysicalPath;
                        doc.Load(s);
                        //check whether the handlers section exists, if not create it.
                        XmlNode handlersNode = doc.SelectSingleNode(Strings.Values.XpathWebServerHandlers);
                        if (null == handlersNode)
                        {
                            // If the web server node is also absent, webServerNode is null and
                            // AppendChild throws. The outer catch reports this as a load error,
                            // and nothing is saved.
                            XmlNode webServerNode = doc.SelectSingleNode(Strings.Values.XpathWebServer);
                            XmlNode child = doc.CreateNode(XmlNodeType.Element, Strings.Values.XmlHandlers, null);
                            webServerNode.AppendChild(child);
                        }
                        // Queried after the possible insert, so a newly created empty container
                        // yields an empty list rather than a failure.
                        XmlNodeList handlerNodes = doc.SelectNodes(Strings.Values.XpathWebServerHandlersAdd);
                        if (null != handlerNodes)
                        {
                            // The scan stops at the first add whose name attribute matches the
                            // handler name. An existing registration is therefore never
                            // duplicated, and a match leads to neither a save nor a dialog.
                            bool foundHandler = false;
                            for (int i = 0; i < handlerNodes.Count; i++)
                            {
                                XmlAttribute xmlAttribute = handlerNodes[i].Attributes[Strings.Values.Name];
                                if (null != xmlAttribute)
                                {
                                    //if the handler was found
                                    if (xmlAttribute.Value.Equals(Strings.Values.ImRetrieveImageHandlerName))
                                    {
                                        foundHandler = true;
                                        break;
                                    }
                                }
                            }
                            if (!foundHandler)
                            {
                                try
                                {
                                    // The container is selected again by XPath, so this works both
                                    // for an existing node and for one appended just above.
                                    XmlNode node = doc.SelectSingleNode(Strings.Values.XpathWebServerHandlers);
                                    XmlNode child = doc.CreateNode(XmlNodeType.Element, Strings.Values.XmlAdd, null);
                                    XmlAttribute nameAtt = doc.CreateAttribute(Strings.Values.Name);
                                    nameAtt.Value = Strings.Values.ImRetrieveImageHandlerName;
                                    XmlAttribute pathAtt = doc.CreateAttribute(Strings.Values.XmlPath);
                                    pathAtt.Value = Strings.Values.Path;
                                    XmlAttribute verbAtt = doc.CreateAttribute(Strings.Values.XmlVerb);
                                    verbAtt.Value = Strings.Values.Verb;
                                    XmlAttribute typeAtt = doc.CreateAttribute(Strings.Values.XmlType);
                                    typeAtt.Value = Strings.Values.Type;
                                    // The attributes are written in the order name, path, verb,
                                    // type. XML does not give attribute order any meaning, so
                                    // readers of the file do not depend on it.
                                    child.Attributes.Append(nameAtt);
                                    child.Attributes.Append(pathAtt);
                                    child.Attributes.Append(verbAtt);
                                    child.Attributes.Append(typeAtt);
                                    XmlNode parent = node.AppendChild(child);
                                    // One save writes both the new add element and any handlers
                                    // container created earlier in memory, so the two changes
                                    // reach the file together.
                                    doc.Save(projectItem.PhysicalPath);
                                    DialogResult dlgResult = MessageBox.Show(Strings.Values.ImRetrieveImageHandlerSuccessMsg, Strings.Values.HttpHandlerMgrSucccessCaption, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1, 0);
                                }
                                catch (Exception ex)
                                {
                                    // A failure while building or saving the entry gets its own
                                    // message. It is kept apart from the load errors reported by
                                    // the outer catch.
                                    MessageBox.Show(Strings.Values.ImRetrieveImageHandlerAddFailedMsg + ex.Message, Strings.Values.ImRetrieveImageErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, 0);
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(Strings.Values.ImRetrieveImageConfigLoadErrorMsg + ex.Message, Strings.Values.ImRetrieveImageErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, 0);
                }
            }
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        internal void AddImRetrieveImageSection()
        {
            IWebApplication iwa = (IWebApplication)GetService(typeof(IWebApplication));
            // A missing service shows a dialog, but a missing web.config project item ends the
            // method silently.
            if (null == iwa)
            {
                MessageBox.Show("Cannot get WebApplication service", Strings.Values.ImRetrieveImageRegisterCaption, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, 0);
                return;
            }
            XmlDocument doc = new XmlDocument();
            IProjectItem projectItem = iwa.GetProjectItemFromUrl(Strings.Values.WebConfigFilePath);
            if (null == projectItem)
            {
                return;
            }
            try
            {
                string s = projectItem.PhysicalPath;
                doc.Load(s);
                //check whether servicemodel section exists, if not create it.
                XmlNode node = doc.SelectSingleNode(Strings.Values.XpathServiceModelSection);
                // Only a completely absent service model section starts the full build below. If
                // the section exists, DetectInAppMethod adds whichever pieces are still missing.
                if (null == node)
                {
                    node = doc.SelectSingleNode(Strings.Values.XmlConfiguration);
                    XmlNode child = doc.CreateNode(XmlNodeType.Element, Strings.Values.XmlServiceModel, null);
                    node.AppendChild(child);
                    // Each stage is saved before the next XPath lookup. If a later stage throws,
                    // the file keeps every stage saved so far, and the catch reports the error.
                    doc.Save(projectItem.PhysicalPath);

                    // The new node is found again through its XPath rather than reused, so the
                    // next child attaches to whatever node that path resolves to.
                    node = doc.SelectSingleNode(Strings.Values.XpathServiceModelSection);
                    node = doc.SelectSingleNode(Strings.Values.XpathServiceModelSection);
                    child = doc.CreateNode(XmlNodeType.Element, Strings.Values.XmlServices, null);
                    node.AppendChild(child);
                    doc.Save(projectItem.PhysicalPath);

                    // The services node receives four XML comments from the ServicesComment
                    // constants, followed by one add element that carries the service name and
                    // value constants.
                    node = doc.SelectSingleNode(Strings.Values.XpathServices);
                    XmlNode comment = doc.CreateComment(Strings.Values.ServicesComment1);
                    node.AppendChild(comment);
                    comment = doc.CreateComment(Strings.Values.ServicesComment2);
                    node.AppendChild(comment);
                    comment = doc.CreateComment(Strings.Values.ServicesComment3);
                    node.AppendChild(comment);
                    comment = doc.CreateComment(Strings.Values.ServicesComment4);
                    node.AppendChild(comment);
                    child = doc.CreateNode(XmlNodeType.Element, Strings.Values.XmlAdd, null);
                    XmlAttribute a = doc.CreateAttribute(Strings.Values.Name);
                    a.Value = Strings.Values.ImRetrieveImageServiceName;
                    XmlAttribute b = doc.CreateAttribute(Strings.Values.XmlValue);
                    b.Value = Strings.Values.ImRetrieveImageServiceValue;
                    child.Attributes.Append(a);
                    child.Attributes.Append(b);
                    node.AppendChild(child);
                    doc.Save(projectItem.PhysicalPath);

                    // Next come the behaviors node and the named service behavior entry. The entry
                    // also gets an attribute named by the AspNetCompatibilityEnable constant.
                    node = doc.SelectSingleNode(Strings.Values.XpathServiceModelSection);
                    child = doc.CreateNode(XmlNodeType.Element, Strings.Values.XmlBehaviors, null);
                    node.AppendChild(child);
                    doc.Save(projectItem.PhysicalPath);

                    node = doc.SelectSingleNode(Strings.Values.XmlBehaviorsNode);
                    child = doc.CreateNode(XmlNodeType.Element, Strings.Values.XmlServiceBehaviors, null);
                    a = doc.CreateAttribute(Strings.Values.Name);
                    a.Value = Strings.Values.ImRetrieveImageBehavior;
                    b = doc.CreateAttribute(Strings.Values.AspNetCompatibilityEnable);
                    b.Value = Strings.Values.ImRetrieveImageServiceName;
                    child.Attributes.Append(a);
                    child.Attributes.Append(b);
                    node.AppendChild(child);
                    doc.Save(projectItem.PhysicalPath);

                    // The hosting environment element goes under the node that
                    // XpathServiceBehaviors resolves to. The endpoint lookup that follows uses
                    // XpathServiceHostingSection, and if that path finds nothing, AppendChild
                    // throws and the catch reports the failure.
                    node = doc.SelectSingleNode(Strings.Values.XpathServiceBehaviors);
                    child = doc.CreateNode(XmlNodeType.Element, Strings.Values.XmlServiceHostingEnvironment, null);
                    node.AppendChild(child);
                    doc.Save(projectItem.PhysicalPath);

                    node = doc.SelectSingleNode(Strings.Values.XpathServiceHostingSection);
                    // The endpoint add carries name, behavior configuration, type and cross-domain
                    // script access attributes. DetectInAppMethod writes the same set when it
                    // finds the endpoint missing.
                    child = doc.CreateNode(XmlNodeType.Element, Strings.Values.XmlAdd, null);
                    a = doc.CreateAttribute(Strings.Values.Name);
                    a.Value = Strings.Values.ImRetrieveImageSvcHttp;
                    child.Attributes.Append(a);
                    b = doc.CreateAttribute(Strings.Values.BehaviorConfiguration);
                    b.Value = Strings.Values.ImRetrieveImageWebBehavior;
                    child.Attributes.Append(b);
                    b = doc.CreateAttribute(Strings.Values.XmlType);
                    b.Value = Strings.Values.ImRetrieveImageSvcContract;
                    child.Attributes.Append(b);
                    XmlAttribute c = doc.CreateAttribute(Strings.Values.XmlCrossDomainScriptAccessEnabled);
                    c.Value = Strings.Values.CrossDomainScriptAccessValue;
                    child.Attributes.Append(c);
                    node.AppendChild(child);
                    doc.Save(projectItem.PhysicalPath);

                    // Shown only after the full build has been saved stage by stage.
                    MessageBox.Show(Strings.Values.ImRetrieveImageAddSelectionMsg, Strings.Values.ImRetrieveImageAddSelectionCaption, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1, 0);
                }
                else
                {
                    // The section already exists, so the checks and additions for each missing
                    // piece are handed to DetectInAppMethod.
                    DetectInAppMethod();
                }
            }
            catch (Exception ex)
            {
                // Any failure in the build or in the lookup that precedes it ends up here with the
                // exception message.
                DialogResult dlgResult = MessageBox.Show(Strings.Values.ImRetrieveImageAddStandardMsg + ex.Message, Strings.Values.ImRetrieveImageRegisterCaption, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, 0);
            }
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        internal void AddImRetrieveSection(string configSectionName, string serviceFullName)
        {
            IWebApplication iwa = (IWebApplication)GetService(typeof(IWebApplication));
            if (null == iwa)
            {
                DialogResult dlgResult = MessageBox.Show("Cannot get WebApplication service", "Error loading web config", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, 0);
                return;
            }
            // Only the two service constants are accepted, and any other name is rejected before
            // the file is loaded. The comparison is ordinal and case-sensitive, so a name that
            // differs only in case is rejected too.
            if (!(configSectionName.Equals(Strings.Values.ImRetrieveImageService) || configSectionName.Equals(Strings.Values.ImRetrieveService)))
            {
                DialogResult dlgResult = MessageBox.Show("The ConfigurationSectionName property does not match the supported values", "Error loading web config", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, 0);
                return;
            }
            XmlDocument doc = new XmlDocument();
            try
            {
                // Tracks whether a routing module entry with the expected name already exists.
                bool foundNode = false;
                IProjectItem projectItem = iwa.GetProjectItemFromUrl(Strings.Values.WebConfigFilePath);
                if (null != projectItem)
                {
                    string s = projectItem.PhysicalPath;
                    doc.Load(s);
                    // A missing modules node is inserted before the configuration root's first
                    // child and so becomes that child. If the root has no children, FirstChild is
                    // null and InsertBefore appends the node at the end. The insert is in memory
                    // only until a later Save.
                    XmlNode node = doc.SelectSingleNode(Strings.Values.XpathModulesSection);
                    if (null == node)
                    {
                        node = doc.SelectSingleNode(Strings.Values.XmlConfiguration);
                        XmlNode insertBeforeNode = node.FirstChild;
                        XmlNode child = doc.CreateNode(XmlNodeType.Element, Strings.Values.XmlModules, null);
                        node.InsertBefore(child, insertBeforeNode);
                        
                    }
                    // Looks for a module entry whose name attribute equals UrlRoutingModule45. The
                    // loop stops at the first match.
                    XmlNodeList extensionsNode = doc.SelectNodes(Strings.Values.XpathExtension);
                    if (null != extensionsNode)
                    {
                        if (extensionsNode.Count > 0)
                        {
                           
                            for (int i = 0; i < extensionsNode.Count; i++)
                            {
                                XmlAttribute xmlAttribute = extensionsNode[i].Attributes[Strings.Values.Name];
                                if (null != xmlAttribute)
                                {
                                    //if the section was found
                                    if (xmlAttribute.Value.Equals(Strings.Values.UrlRoutingModule45))
                                    {
                                        foundNode = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    // If no such entry exists, a module add element is appended and the file is
                    // saved. Its type is UrlRoutingModuleType immediately followed by
                    // serviceFullName. The same save also writes any modules node inserted above.
                    if (!foundNode)
                    {
                        try
                        {
                            node = doc.SelectSingleNode(Strings.Values.XpathModulesSection);
                            XmlNode child = doc.CreateNode(XmlNodeType.Element, Strings.Values.XmlModuleAdd, null);
                            XmlAttribute a = doc.CreateAttribute(Strings.Values.Name);
                            a.Value = Strings.Values.UrlRoutingModule45;
                            XmlAttribute b = doc.CreateAttribute(Strings.Values.XmlType);
                            b.Value = Strings.Values.UrlRoutingModuleType + serviceFullName;
                            child.Attributes.Append(a);
                            child.Attributes.Append(b);
                            XmlNode parent = node.AppendChild(child);
                            doc.Save(projectItem.PhysicalPath);
                        }
                        catch (Exception)
                        {
                            DialogResult dlgResult = MessageBox.Show(Strings.Values.ImRetrieveAddUrlRoutingFailed, Strings.Values.ImRetrieveAddUrlRoutingCaption, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, 0);
                        }

                    }
                    // Check for the existance of the configuration section for specific services
                    XmlNode configSection = doc.SelectSingleNode(Strings.Values.XpathApplicationSettings);

                    // The node at XpathApplicationSettings records the active service in its
                    // HttpContextItemNameConst attribute. Each branch below leaves the node it
                    // finds or creates carrying configSectionName in that attribute, and saves
                    // only when something changed.
                    bool foundConfigNode = false;
                    if (null != configSection)
                    {
                        XmlAttribute configSectionNameValue = configSection.Attributes[Strings.Values.HttpContextItemNameConst];
                        if (null != configSectionNameValue)
                        {
                            // Equal values need no write, so this case leaves the file as it was.
                            if (configSectionNameValue.Value.Equals(configSectionName))
                            {
                                //The specified value already exists
                                foundConfigNode = true;
                            }
                            else
                            {
                                // When the node names the other service, the selector attribute
                                // is overwritten with configSectionName and the file is saved. The
                                // node therefore records only one service at a time.
                                configSectionNameValue.Value = configSectionName;
                                doc.Save(projectItem.PhysicalPath);
                                foundConfigNode = true;
                            }
                        }
                       
                        // Reached only when the node exists but has no HttpContextItemNameConst
                        // attribute. The attribute is then added to that node.
                        if (!foundConfigNode)
                        {
                           //add the selector attribute to the configsection element
                            XmlAttribute nameAtt = doc.CreateAttribute(Strings.Values.HttpContextItemNameConst);
                            // Of the two values assigned, the later one, configSectionName, is
                            // what the attribute holds when it is appended.
                            nameAtt.Value = Strings.Values.UrlRoutingModule45;
                            nameAtt.Value = configSectionName;                           
                            XmlAttribute typeAtt = configSection.Attributes.Append(nameAtt);
                            doc.Save(projectItem.PhysicalPath);
                           
                        }
                    }
                    else
                    {
                        //create the configsection element                           
                        node = doc.SelectSingleNode(Strings.Values.XmlConfiguration);
                        // The new element is named by the UrlRoutingModule45 constant, carries the
                        // selector attribute, and is appended at the end of the configuration root
                        // before the save.
                        XmlNode child = doc.CreateNode(XmlNodeType.Element, Strings.Values.UrlRoutingModule45, null);
                        XmlAttribute nameAtt = doc.CreateAttribute(Strings.Values.HttpContextItemNameConst);
                        nameAtt.Value = configSectionName;
                        XmlAttribute typeAtt = child.Attributes.Append(nameAtt);
                        node.AppendChild(child);
                        doc.Save(projectItem.PhysicalPath);

                    }
                    // NODE THAT WILL CONTAIN THE CONFIGURATION FOR EACH SERVICE TYPE

                    XmlNode ImRetrieveImageConfigSection = doc.SelectSingleNode(Strings.Values.XpathImRetrieveImageConfigSection);
                    // A missing per-service container is created under the node that
                    // XpathApplicationSettings resolves to. If that lookup finds nothing,
                    // AppendChild throws and the outer catch reports the failure.
                    if (null == ImRetrieveImageConfigSection)
                    {
                        ImRetrieveImageConfigSection = doc.SelectSingleNode(Strings.Values.XpathApplicationSettings);
                        XmlNode child = doc.CreateNode(XmlNodeType.Element, Strings.Values.XmlImRetrieveImageConfig, null);
                        ImRetrieveImageConfigSection.AppendChild(child);
                        doc.Save(projectItem.PhysicalPath);
                    }

                    // Each entry under the container is matched by its name attribute against
                    // configSectionName. Only the first matching entry is validated, because the
                    // loop ends at the break that follows either service branch.
                    XmlNodeList ImRetrieveImgConfig = doc.SelectNodes(Strings.Values.XpathImRetrieveImgConfg);
                    bool foundImRetriveImagConfig = false;
                    if (null != ImRetrieveImgConfig)
                    {
                        // All three flags start true, and each validation path clears at most one
                        // before the loop ends, so only the first missing attribute is reported.
                        // For example, an entry lacking ImagesPerConsumer clears hasBaseAttributes
                        // and exits, and the port and page flags stay true even if those
                        // attributes are missing as well.
                        bool hasBaseAttributes = true;
                        bool hasPortAttributes = true;
                        bool hasPageAttributes = true;
                        for (int i = 0; i < ImRetrieveImgConfig.Count; i++)
                        {
                            XmlAttribute xmlAttribute = ImRetrieveImgConfig[i].Attributes[Strings.Values.Name];
                            if (null != xmlAttribute)
                            {
                                //if the section was found
                                if (xmlAttribute.Value.Equals(configSectionName))
                                {
                                    if (configSectionName.Equals(Strings.Values.ImRetrieveImageService))
                                    {
                                        foundImRetriveImagConfig = true;
                                        //Check for attribute to validate this is the config section for the service
                                        xmlAttribute = ImRetrieveImgConfig[i].Attributes[Strings.Values.ImageFolderPath];
                                        if (null == xmlAttribute)
                                        {
                                            hasBaseAttributes = false;
                                            break;
                                        }

                                        bool pageLimitFound = false;
                                        // The per-server page limit is looked up across the whole
                                        // document, not under the matched entry. It counts as
                                        // found only when a child has a name attribute equal to
                                        // ImRetrieveImageConfgImFldrPbl and a non-empty Key
                                        // attribute.
                                        XmlNode PerServerNumPagesNode = doc.SelectSingleNode(Strings.Values.XpathPerServerNumPages);
                                        if (null != PerServerNumPagesNode)
                                        {
                                            XmlNodeList PerSeverNuPagesList = doc.SelectNodes(Strings.Values.XpathPerServerNumPagesChildren);
                                            if (null != PerSeverNuPagesList)
                                            {
                                                for (int j = 0; j < PerSeverNuPagesList.Count; j++)
                                                {
                                                    XmlAttribute keyAttribute = PerSeverNuPagesList[j].Attributes[Strings.Values.Name];
                                                    if (null != keyAttribute)
                                                    {
                                                        if (keyAttribute.Value.Equals(Strings.Values.ImRetrieveImageConfgImFldrPbl))
                                                        {
                                                            XmlAttribute valueAttribute = PerSeverNuPagesList[j].Attributes[Strings.Values.Key];
                                                            if (null == valueAttribute || String.IsNullOrEmpty(valueAttribute.Value))
                                                            {
                                                                // An empty or missing Key shows one dialog and
                                                                // breaks with pageLimitFound still false. The
                                                                // missing-limit dialog below then appears as well,
                                                                // so that case produces two dialogs.
                                                                DialogResult dlgResult = MessageBox.Show(Strings.Values.PerServerNumPagesEmptyMsg, Strings.Values.ImRetrieveImageConfigCaption, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1, 0);
                                                                break;
                                                            }
                                                            pageLimitFound = true;
                                                            break;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        // Reached when the parent node, a matching child, or its
                                        // Key is absent. The dialog is informational only and
                                        // clears none of the three flags.
                                        if (!pageLimitFound)
                                        {
                                            DialogResult dlgResult = MessageBox.Show(Strings.Values.PerServerNumPagesMissingMsg, Strings.Values.ImRetrieveImageConfigCaption, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1, 0);
                                        }

                                        xmlAttribute = ImRetrieveImgConfig[i].Attributes[Strings.Values.ImagesPerConsumer];
                                        if (null == xmlAttribute)
                                        {
                                            hasBaseAttributes = false;
                                            break;
                                        }
                                        xmlAttribute = ImRetrieveImgConfig[i].Attributes[Strings.Values.XmlType];
                                        if (null == xmlAttribute)
                                        {
                                            hasBaseAttributes = false;
                                            break;
                                        }
                                        xmlAttribute = ImRetrieveImgConfig[i].Attributes[Strings.Values.ImagesPerProvider];
                                        if (null == xmlAttribute)
                                        {
                                            hasBaseAttributes = false;
                                            break;
                                        }
                                        xmlAttribute = ImRetrieveImgConfig[i].Attributes[Strings.Values.ApplicationLabel];
                                        if (null == xmlAttribute)
                                        {
                                            hasBaseAttributes = false;
                                            break;
                                        }
                                        xmlAttribute = ImRetrieveImgConfig[i].Attributes[Strings.Values.XmlMaximumSessions];
                                        if (null == xmlAttribute)
                                        {
                                            hasBaseAttributes = false;
                                            break;
                                        }
                                        xmlAttribute = ImRetrieveImgConfig[i].Attributes[Strings.Values.XmlMinimumSessions];
                                        if (null == xmlAttribute)
                                        {
                                            hasBaseAttributes = false;
                                            break;
                                        }
                                        // Port range end, expiration minutes and plugin path clear
                                        // the port flag. Page limit and pages per session clear
                                        // the page flag.
                                        xmlAttribute = ImRetrieveImgConfig[i].Attributes[Strings.Values.XmlPortRangeEnd];
                                        if (null == xmlAttribute)
                                        {
                                            hasPortAttributes = false;
                                            break;
                                        }
                                        xmlAttribute = ImRetrieveImgConfig[i].Attributes[Strings.Values.ExpirationMinutes];
                                        if (null == xmlAttribute)
                                        {
                                            hasPortAttributes = false;
                                            break;
                                        }
                                        xmlAttribute = ImRetrieveImgConfig[i].Attributes[Strings.Values.PluginPath];
                                        if (null == xmlAttribute)
                                        {
                                            hasPortAttributes = false;
                                            break;
                                        }
                                        xmlAttribute = ImRetrieveImgConfig[i].Attributes[Strings.Values.XmlPageLimit];
                                        if (null == xmlAttribute)
                                        {
                                            hasPageAttributes = false;
                                            break;
                                        }
                                        xmlAttribute = ImRetrieveImgConfig[i].Attributes[Strings.Values.XmlMaxPagesPerSession];
                                        if (null == xmlAttribute)
                                        {
                                            hasPageAttributes = false;
                                            break;
                                        }
                                        // A missing startup timeout clears the port flag without a
                                        // break of its own. The break after the branch ends the
                                        // loop anyway.
                                        xmlAttribute = ImRetrieveImgConfig[i].Attributes[Strings.Values.XmlStartupTimeout];
                                        if (null == xmlAttribute)
                                        {
                                            hasPortAttributes = false;
                                        }

                                    }
                                    else if (configSectionName.Equals(Strings.Values.ImRetrieveService))
                                    {
                                        // For the plain retrieve service, only the image folder
                                        // and type attributes are required. The per-server page
                                        // check is not made.
                                        foundImRetriveImagConfig = true;
                                        //Check for first attribute to validate this is the config section for the service
                                        xmlAttribute = ImRetrieveImgConfig[i].Attributes[Strings.Values.XmlImageFolder];
                                        if (null == xmlAttribute)
                                        {
                                            hasBaseAttributes = false;
                                            break;
                                        }

                                        //Check for second attribute to validate this is the config section for the service
                                        xmlAttribute = ImRetrieveImgConfig[i].Attributes[Strings.Values.XmlType];
                                        if (null == xmlAttribute)
                                        {
                                            hasBaseAttributes = false;
                                        }
                                    }

                                    // Ends the scan at the first entry whose name matches, whether
                                    // or not its validation failed.
                                    break;
                                }
                            }
                        }
                        // The summary dialogs appear only for a matched entry. At most one of the
                        // three missing-attribute dialogs can show, and the all-present dialog
                        // shows only when every flag stayed true.
                        if (!hasBaseAttributes && foundImRetriveImagConfig)
                        {
                            MessageBox.Show(Strings.Values.ImRetrieveImageMissingAttMsg1 + configSectionName + Strings.Values.ImRetrieveImageMissingAttMsg2, Strings.Values.ImRetrieveImageConfigSectionCaption + configSectionName + Strings.Values.ImRetrieveImageCheckConfigSectionCaption, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1, 0);
                        }
                        if (!hasPortAttributes && foundImRetriveImagConfig)
                        {
                            MessageBox.Show(Strings.Values.ImRetrieveImageMissingAttMsg1 + configSectionName + Strings.Values.ImRetrieveImageMissingPortAttMsg, Strings.Values.ImRetrieveImageConfigSectionCaption + configSectionName + Strings.Values.ImRetrieveImageCheckConfigSectionCaption, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1, 0);
                        }
                        if (!hasPageAttributes && foundImRetriveImagConfig)
                        {
                            MessageBox.Show(Strings.Values.ImRetrieveImageMissingAttMsg1 + configSectionName + Strings.Values.ImRetrieveImageMissingPageAttMsg, Strings.Values.ImRetrieveImageConfigSectionCaption + configSectionName + Strings.Values.ImRetrieveImageCheckConfigSectionCaption, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1, 0);
                        }
                        if (foundImRetriveImagConfig && hasBaseAttributes && hasPortAttributes && hasPageAttributes)
                        {
                            MessageBox.Show(Strings.Values.ImRetrieveImageConfigPresentMsg1 + configSectionName + Strings.Values.ImRetrieveImageConfigPresentMsg2, Strings.Values.ImRetrieveImageSingleLocationCaption, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1, 0);
                        }
                    }
                    // Adding runs whenever no entry with this name was matched. The block sits
                    // outside the null check on the node list, so it also runs when that list is
                    // null.
                    if (!foundImRetriveImagConfig)
                    {
                        try
                        {
                            // The container is looked up again. If it is still missing, the
                            // AppendChild near the end throws and the inner catch reports it, with
                            // nothing saved.
                            XmlNode ImRetrieveImgConfigSection = doc.SelectSingleNode(Strings.Values.XpathImRetrieveImageConfigSection);
                            XmlNode child = doc.CreateNode(XmlNodeType.Element, Strings.Values.XmlAdd, null);
                            XmlAttribute nameAtt = doc.CreateAttribute(Strings.Values.Name);
                            nameAtt.Value = configSectionName;
                            XmlAttribute typeAtt = doc.CreateAttribute(Strings.Values.XmlType);
                            // The type attribute is built from three parts: the prefix constant,
                            // then the service name, then the suffix constant.
                            typeAtt.Value = Strings.Values.ImRetrieveConfigTypePrefix + configSectionName + Strings.Values.ImRetrieveConfigTypeSuffix;
                            child.Attributes.Append(nameAtt);
                            child.Attributes.Append(typeAtt);
                            // The image service entry gets every attribute the validation above
                            // checks, plus target sessions, the two core license counts, target
                            // free ports, auto-manage and port range start. Several of these are
                            // filled with the VariableName constant.
                            if (configSectionName.Equals(Strings.Values.ImRetrieveImageService))
                            {
                                XmlAttribute imgPerSessionFolder = doc.CreateAttribute(Strings.Values.ImageFolderPath);
                                imgPerSessionFolder.Value = Strings.Values.ImRetrieveImageConfgImFldrPbl;
                                child.Attributes.Append(imgPerSessionFolder);
                                XmlAttribute imgPerConsumerCount = doc.CreateAttribute(Strings.Values.ImagesPerConsumer);
                                imgPerConsumerCount.Value = Strings.Values.ImRetrieveImageConfgImgsConsumer;
                                child.Attributes.Append(imgPerConsumerCount);
                                XmlAttribute imgPerProvider = doc.CreateAttribute(Strings.Values.ImagesPerProvider);
                                imgPerProvider.Value = Strings.Values.ImRetrieveImageConfImagesPerProvider;
                                child.Attributes.Append(imgPerProvider);
                                XmlAttribute appLabelAtt = doc.CreateAttribute(Strings.Values.ApplicationLabel);
                                appLabelAtt.Value = Strings.Values.ImRetriveImageConfigApplicationLabel;
                                child.Attributes.Append(appLabelAtt);
                                XmlAttribute maxSessions = doc.CreateAttribute(Strings.Values.XmlMaximumSessions);
                                maxSessions.Value = Strings.Values.RetriveImageMaxSessions;
                                child.Attributes.Append(maxSessions);
                                XmlAttribute minimunSessions = doc.CreateAttribute(Strings.Values.XmlMinimumSessions);
                                minimunSessions.Value = Strings.Values.RetriveImageMinSessions;
                                child.Attributes.Append(minimunSessions);
                                XmlAttribute targetSessions = doc.CreateAttribute(Strings.Values.XmlTargetSessions);
                                targetSessions.Value = Strings.Values.RetriveImageTargetSessions;
                                child.Attributes.Append(targetSessions);
                                XmlAttribute minIGCoreLicenses = doc.CreateAttribute(Strings.Values.XmlMinIGCoreLicenses);
                                minIGCoreLicenses.Value = Strings.Values.VariableName;
                                child.Attributes.Append(minIGCoreLicenses);
                                XmlAttribute maxIGCoreLicenses = doc.CreateAttribute(Strings.Values.XmlMaxIGCoreLicenses);
                                maxIGCoreLicenses.Value = Strings.Values.VariableName;
                                child.Attributes.Append(maxIGCoreLicenses);
                                maxIGCoreLicenses = doc.CreateAttribute(Strings.Values.XmlTargetFreePorts);
                                maxIGCoreLicenses.Value = Strings.Values.VariableName;
                                child.Attributes.Append(maxIGCoreLicenses);
                                maxIGCoreLicenses = doc.CreateAttribute(Strings.Values.XmlAutoManage);
                                maxIGCoreLicenses.Value = Strings.Values.ImRetrieveImageAutomanage;
                                child.Attributes.Append(maxIGCoreLicenses);
                                maxIGCoreLicenses = doc.CreateAttribute(Strings.Values.XmlPortRangeStart);
                                maxIGCoreLicenses.Value = Strings.Values.RetriveImagePortRangeStart;
                                child.Attributes.Append(maxIGCoreLicenses);
                                XmlAttribute portRangeEnd = doc.CreateAttribute(Strings.Values.XmlPortRangeEnd);
                                portRangeEnd.Value = Strings.Values.RetriveImagePortRangeEnd;
                                child.Attributes.Append(portRangeEnd);
                                XmlAttribute expirationMinutes = doc.CreateAttribute(Strings.Values.ExpirationMinutes);
                                expirationMinutes.Value = Strings.Values.ImRetrieveImageConfImagesPerProvider;
                                child.Attributes.Append(expirationMinutes);
                                XmlAttribute pluginPath = doc.CreateAttribute(Strings.Values.PluginPath);
                                pluginPath.Value = Strings.Values.RetrieveImagePluginPath;
                                child.Attributes.Append(pluginPath);
                                XmlAttribute maxPages = doc.CreateAttribute(Strings.Values.XmlPageLimit);
                                maxPages.Value = Strings.Values.RetriveImageMaxPages;
                                child.Attributes.Append(maxPages);
                                XmlAttribute maxPagesPerSession = doc.CreateAttribute(Strings.Values.XmlMaxPagesPerSession);
                                maxPagesPerSession.Value = Strings.Values.ImRetrieveImageConfImagesPerProvider;
                                child.Attributes.Append(maxPagesPerSession);
                                XmlAttribute startupTimeout = doc.CreateAttribute(Strings.Values.XmlStartupTimeout);
                                startupTimeout.Value = Strings.Values.RetriveImageStartupTimeout;
                                child.Attributes.Append(startupTimeout);
                                // This information dialog appears before the append and the save,
                                // so it shows even if either of them then fails.
                                DialogResult dlgResult = MessageBox.Show(Strings.Values.ImRetrieveImagePerServerPagesMsg, Strings.Values.ImRetrieveImageConfigCaption, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1, 0);
                            }
                            else
                            {
                                // The plain retrieve service entry gets the image folder virtual
                                // path, then auto-manage, port range start and a minimum core
                                // license attribute.
                                XmlAttribute imageFolder = doc.CreateAttribute(Strings.Values.XmlImageFolder);
                                imageFolder.Value = Strings.Values.ImRetrieveImageFolderVirtualPath;
                                child.Attributes.Append(imageFolder);

                                //check for the image folder and create it if it doesnt exist
                                string rootFolderPath = iwa.RootProjectItem.PhysicalPath;
                                rootFolderPath += Strings.Values.ImRetrieveImageFolderRelativePath;
                                // A failure to create the folder is reported, but the entry is
                                // still added and saved.
                                if (!Directory.Exists(rootFolderPath))
                                {
                                    try
                                    {
                                        DirectoryInfo di = Directory.CreateDirectory(rootFolderPath);
                                        MessageBox.Show(Strings.Values.ImRetrieveCreateWorkingImFolderSucccessMsg, Strings.Values.ImRetrieveImageSingleLocationCaption, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1, 0);
                                    }
                                    catch (Exception evv2)
                                    {
                                        MessageBox.Show(Strings.Values.ErrorCreatingWorkingFolder + rootFolderPath + Strings.Values.ErrorCreatingWorkingFolderAppend + evv2.Message, Strings.Values.ErrorCreatingWorkingFolderCaption, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, 0);
                                    }
                                }

                                XmlAttribute portAttribute = doc.CreateAttribute(Strings.Values.XmlAutoManage);
                                portAttribute.Value = Strings.Values.ImRetrieveImageAutomanage;
                                child.Attributes.Append(portAttribute);
                                portAttribute = doc.CreateAttribute(Strings.Values.XmlPortRangeStart);
                                portAttribute.Value = Strings.Values.RetriveImagePortRangeStart;
                                child.Attributes.Append(portAttribute);
                                portAttribute = doc.CreateAttribute(Strings.Values.XmlMinIGCoreLicenses);
                                portAttribute.Value = Strings.Values.VariableName;
                                child.Attributes.Append(portAttribute);
                            }
                            // One save writes the new entry together with any earlier changes
                            // still held only in memory. An example is a modules node inserted
                            // when the routing entry was already present.
                            ImRetrieveImgConfigSection.AppendChild(child);
                            doc.Save(projectItem.PhysicalPath);
                            DialogResult successResult = MessageBox.Show(Strings.Values.ImRetrieveImageAddThriftMsg1 + configSectionName + Strings.Values.ImRetrieveImageAddThriftMsg2, Strings.Values.ImRetrieveImageConfigSectionCaption + configSectionName + Strings.Values.ImRetrieveImageAddConfigSectionCaption, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1, 0);
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(Strings.Values.ImRetrieveImageAddThriftFailedMsg + ex.Message, "Error loading web config", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, 0);
                        }
                    }
                }
            }
                
            catch (Exception ex)
            {
                // Catches load and XPath failures and any exception not handled by an inner catch,
                // and reports each with its message.
                DialogResult dlgResult = MessageBox.Show(Strings.Values.ImRetrieveImageAddConfigSectionFailedMsg + ex.Message, "Error loading web config", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, 0);
            }
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        internal void AddImagePastePageSection()
        {
            IWebApplication iwa = (IWebApplication)GetService(typeof(IWebApplication));
            if (null != iwa)
            {
                try
                {
                    // The read-only configuration is used only to list the appSettings keys. Every
                    // change goes through direct XML edits of the same file.
                    Configuration config = iwa.OpenWebConfiguration(true);
                    if (null != config)
                    {
                        AppSettingsSection appSettingSection = (AppSettingsSection)config.GetSection(Strings.Values.XmlAppSettings);
                        if (null != appSettingSection)
                        {
                            // AllKeys is indexed with Settings.Count as the bound. Both come from
                            // the same collection, so their lengths agree.
                            string[] appKeys = appSettingSection.Settings.AllKeys;
                            bool foundImRetrieveImageSectionVal = false;
                            bool foundImPastePageSectionVal = false;
                            // Key matches are ordinal and case-sensitive, so a key that differs
                            // only in case counts as missing and is added again.
                            for (int i = 0; i < appSettingSection.Settings.Count; i++)
                            {
                                if (appKeys[i].Equals(Strings.Values.ImRetrieveImageAppSetting))
                                {
                                    foundImRetrieveImageSectionVal = true;
                                }
                                if (appKeys[i].Equals(Strings.Values.ImagePastePageAppSettingConst))
                                {
                                    foundImPastePageSectionVal = true;
                                }
                            }
                            // The XML pass runs when either key is missing. When both exist, only
                            // the already-present dialog appears.
                            if (!foundImPastePageSectionVal || !foundImRetrieveImageSectionVal)
                            {
                                XmlDocument doc = new XmlDocument();
                                IProjectItem projectItem = iwa.GetProjectItemFromUrl(Strings.Values.WebConfigFilePath);
                                if (null == projectItem)
                                {
                                    MessageBox.Show(Strings.Values.DocFreezingWebConfigLoadErrorMsg, Strings.Values.DocFreezingItemEditorSectionAddCaption, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, 0);
                                    return;
                                }
                                string s = projectItem.PhysicalPath;
                                doc.Load(s);
                                // A missing appSettings node is appended to the configuration root
                                // in memory and found again by path. It reaches the file with the
                                // first key saved below.
                                XmlNode ImRetrieveImageConfigSection = doc.SelectSingleNode(Strings.Values.XpathImRetrieveImageAppSettings);
                                if (null == ImRetrieveImageConfigSection)
                                {
                                    ImRetrieveImageConfigSection = doc.SelectSingleNode(Strings.Values.XmlConfiguration);
                                    XmlNode child = doc.CreateNode(XmlNodeType.Element, Strings.Values.XmlAppSettings, null);
                                    ImRetrieveImageConfigSection.AppendChild(child);
                                    ImRetrieveImageConfigSection = doc.SelectSingleNode(Strings.Values.XpathImRetrieveImageAppSettings);
                                }
                                // The paste-page key is preceded by three XML comments, set to
                                // XmlTrue, and saved at once.
                                if (!foundImPastePageSectionVal)
                                {
                                    XmlNode comment = doc.CreateComment(Strings.Values.ImRetrieveImagePastePageAppSettingsComment1);
                                    ImRetrieveImageConfigSection.AppendChild(comment);
                                    comment = doc.CreateComment(Strings.Values.ImRetrieveImagePastePageAppSettingsComment2);
                                    ImRetrieveImageConfigSection.AppendChild(comment);
                                    comment = doc.CreateComment(Strings.Values.ImRetrieveImagePastePageAppSettingsComment3);
                                    ImRetrieveImageConfigSection.AppendChild(comment);
                                    XmlNode child2 = doc.CreateNode(XmlNodeType.Element, Strings.Values.XmlAdd, null);
                                    XmlAttribute xmlAttNode = doc.CreateAttribute(Strings.Values.XmlKey);
                                    xmlAttNode.Value = Strings.Values.ImagePastePageAppSettingConst;
                                    child2.Attributes.Append(xmlAttNode);
                                    xmlAttNode = doc.CreateAttribute(Strings.Values.XmlValue);
                                    xmlAttNode.Value = Strings.Values.XmlTrue;
                                    XmlAttribute xmlAttFirst = child2.Attributes.Append(xmlAttNode);
                                    ImRetrieveImageConfigSection.AppendChild(child2);
                                    doc.Save(projectItem.PhysicalPath);
                                }
                                // The retrieve image key is added with its value constant and
                                // saved separately. A failure here keeps the paste-page key that
                                // was already written.
                                if (!foundImRetrieveImageSectionVal)
                                {
                                    XmlNode child2 = doc.CreateNode(XmlNodeType.Element, Strings.Values.XmlAdd, null);
                                    XmlAttribute xmlAttNode = doc.CreateAttribute(Strings.Values.XmlKey);
                                    xmlAttNode.Value = Strings.Values.ImRetrieveImageAppSetting;
                                    child2.Attributes.Append(xmlAttNode);
                                    xmlAttNode = doc.CreateAttribute(Strings.Values.XmlValue);
                                    xmlAttNode.Value = Strings.Values.ImRetrieveImageAppSettingValue;
                                    XmlAttribute xmlAttFirst = child2.Attributes.Append(xmlAttNode);
                                    ImRetrieveImageConfigSection.AppendChild(child2);
                                    doc.Save(projectItem.PhysicalPath);
                                }
                                // Shown whenever at least one key was missing and no exception
                                // reached the catch.
                                DialogResult dlgResult = MessageBox.Show(Strings.Values.XmlAppSettingsSuccess,
                                  Strings.Values.Registration, MessageBoxButtons.OK, MessageBoxIcon.Information,
                                              MessageBoxDefaultButton.Button1, 0);
                            }
                            else
                            {
                                MessageBox.Show(Strings.Values.ImagePastPageSettingsPresenMsg, Strings.Values.Registration, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1, 0);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Catches load and save failures, and also any exception raised while the
                    // configuration API reads the keys.
                    DialogResult dlgResult = MessageBox.Show(Strings.Values.DocFreezingWebConfigLoadErrorMsg + ex.Message, Strings.Values.DocFreezingItemEditorSectionAddCaption, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, 0);
                }
            }
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        internal void AddDocumentViewerDialogSection2()
        {
            IWebApplication iwa = (IWebApplication)GetService(typeof(IWebApplication));
            if (null != iwa)
            {
                try
                {
                    Configuration config = iwa.OpenWebConfiguration(true);
                    if (null != config)
                    {
                        //check in web config appSettings section for the key name and if the key is found update its value property and save
                        AppSettingsSection appSettingSection = (AppSettingsSection)config.GetSection(Strings.Values.XmlAppSettings);
                        if (null != appSettingSection)
                        {
                            string[] appKeys = appSettingSection.Settings.AllKeys;
                            bool foundImRetrievImageAppSettinsSection = false;
                            bool foundDocumentViewerDialogMode = false;
                            bool foundDocumentViewerDialogSection = false;
                            // Three keys are checked. If any is missing, the XML pass runs and
                            // adds only the missing ones.
                            for (int i = 0; i < appSettingSection.Settings.Count; i++)
                            {
                                if (appKeys[i].Equals(Strings.Values.ImRetrieveImageAppSetting))
                                {
                                    foundImRetrievImageAppSettinsSection = true;
                                }
                                if (appKeys[i].Equals(Strings.Values.DocViewDialogModeSetting))
                                {
                                    foundDocumentViewerDialogMode = true;
                                }
                                if (appKeys[i].Equals(Strings.Values.DocViewDialogModeAS))
                                {
                                    foundDocumentViewerDialogSection = true;
                                }
                            }
                            if (!foundDocumentViewerDialogMode || !foundImRetrievImageAppSettinsSection || !foundDocumentViewerDialogSection)
                            {
                                XmlDocument doc = new XmlDocument();
                                IProjectItem projectItem = iwa.GetProjectItemFromUrl(Strings.Values.WebConfigFilePath);
                                if (null == projectItem)
                                {
                                    MessageBox.Show(Strings.Values.WebConfigLoadErrorMsg, Strings.Values.DocViewModeSetting, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, 0);
                                    return;
                                }
                                string s = projectItem.PhysicalPath;
                                doc.Load(s);
                                // Same handling as in AddImagePastePageSection: a missing
                                // appSettings node is created in memory and saved with the first
                                // key written.
                                XmlNode ImRetrieveImageConfigSection = doc.SelectSingleNode(Strings.Values.XpathImRetrieveImageAppSettings);
                                if (null == ImRetrieveImageConfigSection)
                                {
                                    ImRetrieveImageConfigSection = doc.SelectSingleNode(Strings.Values.XmlConfiguration);
                                    XmlNode child = doc.CreateNode(XmlNodeType.Element, Strings.Values.XmlAppSettings, null);
                                    ImRetrieveImageConfigSection.AppendChild(child);
                                    ImRetrieveImageConfigSection = doc.SelectSingleNode(Strings.Values.XpathImRetrieveImageAppSettings);
                                }
                                //add the documentViewerDialog mode setting if not found
                                if (!foundDocumentViewerDialogMode)
                                {
                                    // The dialog mode key gets one XML comment before it. The
                                    // other two keys get none.
                                    XmlNode comment = doc.CreateComment(Strings.Values.DocViewDialogModeComment);
                                    ImRetrieveImageConfigSection.AppendChild(comment);
                                    XmlNode child2 = doc.CreateNode(XmlNodeType.Element, Strings.Values.XmlAdd, null);
                                    XmlAttribute xmlAttNode = doc.CreateAttribute(Strings.Values.XmlKey);
                                    xmlAttNode.Value = Strings.Values.DocViewDialogModeSetting;
                                    child2.Attributes.Append(xmlAttNode);
                                    xmlAttNode = doc.CreateAttribute(Strings.Values.XmlValue);
                                    xmlAttNode.Value = Strings.Values.DocViewDialogModeValue;
                                    child2.Attributes.Append(xmlAttNode);
                                    ImRetrieveImageConfigSection.AppendChild(child2);
                                    doc.Save(projectItem.PhysicalPath);
                                }
                                if (!foundDocumentViewerDialogSection)
                                {
                                    //Create the new child node to add to section
                                    XmlNode child2 = doc.CreateNode(XmlNodeType.Element, Strings.Values.XmlAdd, null);
                                    //Create the new key attribute value pair
                                    XmlAttribute xmlAttNode = doc.CreateAttribute(Strings.Values.XmlKey);
                                    // This key is given the same value constant as the retrieve
                                    // image key.
                                    xmlAttNode.Value = Strings.Values.DocViewDialogModeAS;
                                    child2.Attributes.Append(xmlAttNode);
                                    //Create the new value attribute value pair
                                    xmlAttNode = doc.CreateAttribute(Strings.Values.XmlValue);
                                    xmlAttNode.Value = Strings.Values.ImRetrieveImageAppSettingValue;
                                    XmlAttribute xmlAttSecond = child2.Attributes.Append(xmlAttNode);
                                    //Add the new child node
                                    ImRetrieveImageConfigSection.AppendChild(child2);
                                    // Each of the three additions is saved as soon as it is built,
                                    // so a later failure keeps the keys written before it.
                                    doc.Save(projectItem.PhysicalPath);
                                }
                                //Add the imageretrieveimageservice setting if its not there
                                if (!foundImRetrievImageAppSettinsSection)
                                {
                                    //Create the new child node to add to section
                                    XmlNode child2 = doc.CreateNode(XmlNodeType.Element, Strings.Values.XmlAdd, null);
                                    //Create the new key attribute value pair
                                    XmlAttribute xmlAttNode = doc.CreateAttribute(Strings.Values.XmlKey);
                                    xmlAttNode.Value = Strings.Values.ImRetrieveImageAppSetting;
                                    child2.Attributes.Append(xmlAttNode);
                                    //Create the new value attribute value pair
                                    xmlAttNode = doc.CreateAttribute(Strings.Values.XmlValue);
                                    xmlAttNode.Value = Strings.Values.ImRetrieveImageAppSettingValue;
                                    XmlAttribute xmlAttSecond = child2.Attributes.Append(xmlAttNode);
                                    //Add the new child node
                                    XmlNode childNode = ImRetrieveImageConfigSection.AppendChild(child2);
                                    doc.Save(projectItem.PhysicalPath);
                                }

                                // Shown after the additions. When all three keys already exist,
                                // the present-message dialog below appears instead.
                                MessageBox.Show(Strings.Values.DocViewDialogModeSuccessMsg,
                                   Strings.Values.DocViewerDialogModeSetting, MessageBoxButtons.OK, MessageBoxIcon.Information,
                                               MessageBoxDefaultButton.Button1, 0);
                            }
                            else
                            {
                                DialogResult dlgResult = MessageBox.Show(Strings.Values.DocViewDialogModePresentMsg, Strings.Values.DocViewerDialogModeSetting, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1, 0);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    DialogResult dlgResult = MessageBox.Show(Strings.Values.DocFreezingWebConfigLoadErrorMsg + ex.Message, Strings.Values.DocViewModeSetting, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, 0);
                }
            }
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        internal void AddDocumentViewerDialogSection()
        {
            IWebApplication iwa = (IWebApplication)GetService(typeof(IWebApplication));
            if (null != iwa)
            {
                try
                {
                    Configuration config = iwa.OpenWebConfiguration(true);
                    if (null != config)
                    {
                        //check in web config appSettings section for the key name and if the key is found update its value property and save
                        AppSettingsSection appSettingSection = (AppSettingsSection)config.GetSection(Strings.Values.XmlAppSettings);
                        if (null != appSettingSection)
                        {
                            string[] appKeys = appSettingSection.Settings.AllKeys;
                            bool foundImRetrievImageAppSettinsSection = false;
                            bool foundDocumentViewerDialogSection = false;
                            for (int i = 0; i < appSettingSection.Settings.Count; i++)
                            {
                                if (appKeys[i].Equals(Strings.Values.ImRetrieveImageAppSetting))
                                {
                                    foundImRetrievImageAppSettinsSection = true;
                                }
                                if (appKeys[i].Equals(Strings.Values.ImDocumentViewerDialogSettingConst))
                                {
                                    foundDocumentViewerDialogSection = true;
                                }
                            }
                            // Only a missing dialog key starts the edit. When that key exists,
                            // nothing is written and no dialog appears, even if the retrieve image
                            // key is missing.
                            if (!foundDocumentViewerDialogSection)
                            {
                                XmlDocument doc = new XmlDocument();
                                IProjectItem projectItem = iwa.GetProjectItemFromUrl(Strings.Values.WebConfigFilePath);
                                if (null == projectItem)
                                {
                                    DialogResult dlgResult = MessageBox.Show(Strings.Values.WebConfigLoadErrorMsg, Strings.Values.DocFreezingSettingsUpdateCaption, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, 0);
                                    return;
                                }
                                string s = projectItem.PhysicalPath;
                                doc.Load(s);
                                XmlNode ImRetrieveImageConfigSection = doc.SelectSingleNode(Strings.Values.XpathImRetrieveImageAppSettings);
                                if (null == ImRetrieveImageConfigSection)
                                {
                                    ImRetrieveImageConfigSection = doc.SelectSingleNode(Strings.Values.XmlConfiguration);
                                    XmlNode child = doc.CreateNode(XmlNodeType.Element, Strings.Values.XmlAppSettings, null);
                                    ImRetrieveImageConfigSection.AppendChild(child);
                                    ImRetrieveImageConfigSection = doc.SelectSingleNode(Strings.Values.XpathImRetrieveImageAppSettings);
                                }
                                // The comment and the dialog key are appended together. The
                                // retrieve image key follows only when it was absent.
                                XmlNode comment = doc.CreateComment(Strings.Values.ImDocViewerDialogAppSettingsComment);
                                ImRetrieveImageConfigSection.AppendChild(comment);
                                XmlNode child2 = doc.CreateNode(XmlNodeType.Element, Strings.Values.XmlAdd, null);
                                XmlAttribute xmlAttNode = doc.CreateAttribute(Strings.Values.XmlKey);
                                xmlAttNode.Value = Strings.Values.ImDocumentViewerDialogSettingConst;
                                XmlAttribute xmlAttFirst = child2.Attributes.Append(xmlAttNode);
                                xmlAttNode = doc.CreateAttribute(Strings.Values.XmlValue);
                                xmlAttNode.Value = Strings.Values.ImDocumentViewerDialogSettingValue;
                                XmlAttribute xmlAttSecond = child2.Attributes.Append(xmlAttNode);
                                XmlNode childNode = ImRetrieveImageConfigSection.AppendChild(child2);
                                //Add the imageretrieveimageservice setting if its not there
                                if (!foundImRetrievImageAppSettinsSection)
                                {
                                    //Create the new child node to add to section
                                    child2 = doc.CreateNode(XmlNodeType.Element, Strings.Values.XmlAdd, null);
                                    xmlAttNode = doc.CreateAttribute(Strings.Values.XmlKey);
                                    xmlAttNode.Value = Strings.Values.ImRetrieveImageAppSetting;
                                    xmlAttFirst = child2.Attributes.Append(xmlAttNode);
                                    xmlAttNode = doc.CreateAttribute(Strings.Values.XmlValue);
                                    xmlAttNode.Value = Strings.Values.ImRetrieveImageAppSettingValue;
                                    xmlAttSecond = child2.Attributes.Append(xmlAttNode);
                                   
                                    childNode = ImRetrieveImageConfigSection.AppendChild(child2);
                                }

                                // Unlike the other appSettings methods, all additions here are
                                // written by this single save, so an exception before it leaves
                                // the file untouched.
                                doc.Save(projectItem.PhysicalPath);
                                MessageBox.Show(Strings.Values.DocFreezingSettingsSuccessMsg,
                                Strings.Values.DocFreezingSettingsUpdateCaption, MessageBoxButtons.OK, MessageBoxIcon.Information,
                                MessageBoxDefaultButton.Button1, 0);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    DialogResult dlgResult = MessageBox.Show(Strings.Values.DocFreezingSettingsErrorMsg + ex.Message, Strings.Values.DocFreezingSettingsUpdateCaption, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, 0);
                }
            }
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        internal bool CheckSvcMdlConfig()
        {
            IWebApplication iwa = (IWebApplication)GetService(typeof(IWebApplication));
            if (null != iwa)
            {
                Configuration config = iwa.OpenWebConfiguration(true);
                if (null != config)
                {
                    // Reads through the configuration API, so the result is the effective
                    // AspNetCompatibilityEnabled value of the service hosting environment,
                    // including its default when the element is not written. A missing group,
                    // configuration or service yields false. Exceptions are not caught.
                    ServiceModelSectionGroup serviceModelGroup = (ServiceModelSectionGroup) config.GetSectionGroup(Strings.Values.XmlServiceModelsGroup);
                    if (null != serviceModelGroup)
                    {
                        return serviceModelGroup.ServiceHostingEnvironment.AspNetCompatibilityEnabled;
                    }
                }
            }
            return false;
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        internal void AddAspnetCompCibilityAtt()
        {
            // Writes nothing itself. It opens web.config in an external editor process so the
            // attribute can be added by hand, and uses the AddASPNetCompatibility constant as the
            // caption of every dialog.
            String method = Strings.Values.AddASPNetCompatibility;           
            IWebApplication iwa = (IWebApplication)GetService(typeof(IWebApplication));
            if (null == iwa)
            {
                MessageBox.Show(Strings.Values.CannotGetWebAppMsg, method, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, 0);
                return;
            }
            try
            {
                
                IProjectItem projectItem = iwa.GetProjectItemFromUrl(Strings.Values.WebConfigFilePath);
                if (null == projectItem)
                {
                    DialogResult dlgResult = MessageBox.Show(Strings.Values.ErrorLoadingWebConfig, method, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, 0);
                    return;
                }
                // ConfigFileQuote is placed on both sides of the physical path before the path is
                // passed as the process argument.
                string webConfigPath = Strings.Values.ConfigFileQuote + projectItem.PhysicalPath + Strings.Values.ConfigFileQuote;
                string startProcess = String.Empty;
                // NotepadProc is the executable used when the registry key cannot be opened.
                string sProcess = Strings.Values.NotepadProc;
           
                //try to find notepad in ig21 installed
                RegistryKey netKey = Registry.LocalMachine.OpenSubKey(Strings.Values.ImageGearKey);
                if (null != netKey)
                {
                    sProcess = (string)netKey.GetValue(Strings.Values.InstallDirRegKey, startProcess) + Strings.Values.NotepadBinFileName;
                    netKey.Close();
                }
                Process newProcess = new Process();
                newProcess.StartInfo.FileName = sProcess;
                newProcess.StartInfo.Arguments = webConfigPath;

                // Start throws when the executable cannot be launched. The catch formats the
                // exception message into ErrorOpeningWebConfigMsg and shows it.
                Boolean processStart = newProcess.Start();
            }
            catch (Exception e)
            {
                String errMsg = String.Format(Strings.Values.ErrorOpeningWebConfigMsg, e.Message);
                MessageBox.Show(errMsg, method, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, 0);
            }
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        internal void AddImRetrieveGenericHandlerSection()
        {
            IWebApplication iwa = (IWebApplication)GetService(typeof(IWebApplication));
            if (null == iwa)
            {
                DialogResult dlgResult = MessageBox.Show(Strings.Values.CannotGetWebApp, Strings.Values.ImRetrieveImageRegisterCaption, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, 0);
                return;
            }
            XmlDocument doc = new XmlDocument();
            IProjectItem projectItem = iwa.GetProjectItemFromUrl(Strings.Values.WebConfigFilePath);
            if (null == projectItem)
            {
                DialogResult dlgResult = MessageBox.Show(Strings.Values.ErrorLoadingWebConfig, Strings.Values.AspNetCompatibilityCaption, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, 0);
                return;
            }
            try
            {
                String s = projectItem.PhysicalPath;
                doc.Load(s);
                // Builds the service model chain from the top down, creating only the levels that
                // are missing and saving after each one. Every level is located by its XPath after
                // the previous save, so the next child attaches to the node just ensured.
                XmlNode xmlRoot = doc.SelectSingleNode(Strings.Values.XpathSystemServiceModel);
                if (null == xmlRoot)
                {
                    xmlRoot = doc.SelectSingleNode(Strings.Values.XmlConfiguration);
                    XmlNode child = doc.CreateNode(XmlNodeType.Element, Strings.Values.XmlServiceModelsGroup, null);
                    XmlNode parent = xmlRoot.AppendChild(child);
                    doc.Save(projectItem.PhysicalPath);
                }

                xmlRoot = doc.SelectSingleNode(Strings.Values.XpathSvcMdlBehaviors);
                if (null == xmlRoot)
                {
                    xmlRoot = doc.SelectSingleNode(Strings.Values.XpathSystemServiceModel);
                    XmlNode child = doc.CreateNode(XmlNodeType.Element, Strings.Values.XmlSvcMdlBehaviors, null);
                    xmlRoot.AppendChild(child);
                    doc.Save(projectItem.PhysicalPath);
                }

                xmlRoot = doc.SelectSingleNode(Strings.Values.XpathSvcMdlServiceBehaviors);
                if (null == xmlRoot)
                {
                    xmlRoot = doc.SelectSingleNode(Strings.Values.XpathSvcMdlBehaviors);
                    XmlNode child = doc.CreateNode(XmlNodeType.Element, Strings.Values.XmlSvcMdlServiceBehaviors, null);
                    xmlRoot.AppendChild(child);
                    doc.Save(projectItem.PhysicalPath);
                }

                xmlRoot = doc.SelectSingleNode(Strings.Values.XpathSvcMdlBehavior);
                if (null == xmlRoot)
                {
                    xmlRoot = doc.SelectSingleNode(Strings.Values.XpathSvcMdlServiceBehaviors);
                    XmlNode child = doc.CreateNode(XmlNodeType.Element, Strings.Values.XmlSvcMdlBehavior, null);
                    XmlNode parent = xmlRoot.AppendChild(child);
                    doc.Save(projectItem.PhysicalPath);
                }

                // The hosting environment element is created with the compatibility attribute set
                // to TrueValue only when the element is missing. An existing element keeps its
                // attributes unchanged, and the success dialog still appears.
                xmlRoot = doc.SelectSingleNode(Strings.Values.XpathSvcMdlHostingEnvironment);
                if (null == xmlRoot)
                {
                    xmlRoot = doc.SelectSingleNode(Strings.Values.XpathSystemServiceModel);
                    XmlNode child = doc.CreateNode(XmlNodeType.Element, Strings.Values.XmlSvcMdlHostingEnvironment, null);
                    XmlAttribute xmlAtt = doc.CreateAttribute(Strings.Values.XmlAspNetCompatibilityEnabled);
                    xmlAtt.Value = Strings.Values.TrueValue;
                    child.Attributes.Append(xmlAtt);
                    XmlNode parent = xmlRoot.AppendChild(child);
                    doc.Save(projectItem.PhysicalPath);
                }
                // Reached whenever no step threw, including the case where every level already
                // existed and nothing was written.
                DialogResult dlgResult = MessageBox.Show(Strings.Values.AspNetCompatibilitySuccessMsg, Strings.Values.AspNetCompatibilitySuccessCaption, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1, 0);
            }
            catch (Exception ex)
            {
                // Catches load, XPath and save failures. Stages saved before the failure stay in
                // the file.
                DialogResult dlgResult = MessageBox.Show(Strings.Values.AspNetCompatibilityErrorMsg + ex.Message, Strings.Values.ErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, 0);
            }
        }
        internal bool CheckIfRetrieveImageAshxExist()
        {
            IWebApplication iwa = (IWebApplication)GetService(typeof(IWebApplication));
            if (null == iwa)
            {
                return false;
            }
            XmlDocument doc = new XmlDocument();
            // Existence is judged by whether the host knows a project item at that URL, not by
            // checking the disk.
            IProjectItem projectItem = iwa.GetProjectItemFromUrl(Strings.Values.ImRetrieveImageHandlerPath);
            if (null == projectItem)
            {
                return false;
            }
            return true;
        }
      

        internal void AddRetrieveImageAshxFile()
        {
           
            try
            {
                // When GetService returns null, the member access below throws and the catch shows
                // the creation error.
                IWebApplication iwa = (IWebApplication)GetService(typeof(IWebApplication));
                XmlDocument doc = new XmlDocument();
                IProjectItem projectItem = iwa.GetProjectItemFromUrl(Strings.Values.ImRetrieveImageHandlerPath);
                // A known project item counts as an existing file, so nothing is written and no
                // dialog appears.
                if (null != projectItem)
                {
                    return;
                }
                string rootFolderPath = iwa.RootProjectItem.PhysicalPath;
                // The handler path constant is appended directly to the root physical path, with
                // no separator added between them.
                rootFolderPath += Strings.Values.ImRetrieveImageHandlerPath;
                string s = Strings.Values.ImRetrieveImageTemplate;
                // CreateNew throws if a file already exists at that path, even when the host lists
                // no project item for it. The catch then reports the error.
                FileStream fs = new FileStream(rootFolderPath, FileMode.CreateNew);
                // GetBytes returns only the encoded text. The true flag affects GetPreamble, which
                // is never written, so the file has no byte-order mark.
                byte[] info = new UTF8Encoding(true).GetBytes(s);
                // Add some information to the file.
                fs.Write(info, 0, info.Length);
                fs.Flush();
                fs.Close();
                // Shown after the stream is flushed and closed, so the file is complete on disk
                // when the user sees it.
                MessageBox.Show(Strings.Values.ImRetrieveImageAppendGenericHandlerAshxMsg, Strings.Values.ServicesDescriptionFormatCaptionText, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1, 0);
            }
            catch (Exception ex)
            {
                MessageBox.Show(Strings.Values.ErrorCreatingRootAshxFile + ex.Message, Strings.Values.ErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, 0);
            }
        }
        

        #endregion

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override void PreFilterProperties(System.Collections.IDictionary properties)
        {
            // Base filtering runs first, then Align and Orientation are removed from the property
            // grid. Removing a key that is not present leaves the dictionary unchanged.
            base.PreFilterProperties(properties);
            properties.Remove(Strings.Values.Align);
            properties.Remove(Strings.Values.Orientation);
        }

        #region Retrieve Image Methods
        [EditorBrowsable(EditorBrowsableState.Never)]
        private void DetectInAppMethod()
        {
            IWebApplication iwa = (IWebApplication)GetService(typeof(IWebApplication));
            if (null == iwa)
            {
                MessageBox.Show(Strings.Values.CannotGetWebApp, Strings.Values.ImRetrieveImageRegisterCaption, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, 0);
                return;
            }
            XmlDocument doc = new XmlDocument();
            IProjectItem projectItem = iwa.GetProjectItemFromUrl(Strings.Values.WebConfigFilePath);
            if (null == projectItem)
            {
                DialogResult dlgResult = MessageBox.Show(Strings.Values.ErrorLoadingWebConfig, Strings.Values.ImRetrieveImageRegisterCaption, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, 0);
                return;
            }
            try
            {
                string s = projectItem.PhysicalPath;
                doc.Load(s);
                // Returns silently when the service model section is missing.
                // AddImRetrieveImageSection calls this only after finding that section and handles
                // the missing case itself.
                XmlNode node = doc.SelectSingleNode(Strings.Values.XpathServiceModelSection);
                if (null == node)
                {
                    return;
                }

                //check whether the services section exists, if not create it.
                node = doc.SelectSingleNode(Strings.Values.XpathServices);
                if (null == node)
                {
                    node = doc.SelectSingleNode(Strings.Values.XpathServiceModelSection);
                    XmlNode child = doc.CreateNode(XmlNodeType.Element, Strings.Values.XmlServices, null);
                    XmlNode parent = node.AppendChild(child);
                    doc.Save(projectItem.PhysicalPath);
                }

                // The services scan compares name attributes with the service name and stops at
                // the first match. A missing entry is added with the same name and value
                // attributes that the full build uses.
                XmlNodeList servicesNodes = doc.SelectNodes(Strings.Values.XpathServicesChildren);
                bool foundService = false;
                if (null != servicesNodes)
                {
                    if (servicesNodes.Count > 0)
                    {
                        for (int i = 0; i < servicesNodes.Count; i++)
                        {
                            XmlAttribute xmlAttribute = servicesNodes[i].Attributes[Strings.Values.Name];
                            if (null != xmlAttribute)
                            {
                                if (xmlAttribute.Value.Equals(Strings.Values.ImRetrieveImageServiceName))
                                {
                                    foundService = true;
                                    break;
                                }
                            }
                        }
                    }
                }
                if (!foundService)
                {
                    node = doc.SelectSingleNode(Strings.Values.XpathServices);
                    XmlNode child = doc.CreateNode(XmlNodeType.Element, Strings.Values.XmlAdd, null);
                    XmlAttribute a = doc.CreateAttribute(Strings.Values.Name);
                    a.Value = Strings.Values.ImRetrieveImageServiceName;
                    XmlAttribute b = doc.CreateAttribute(Strings.Values.XmlValue);
                    b.Value = Strings.Values.ImRetrieveImageServiceValue;
                    child.Attributes.Append(a);
                    child.Attributes.Append(b);
                    node.AppendChild(child);
                    doc.Save(projectItem.PhysicalPath);
                }

                //check whether the behaviors section exists, if not create it.
                bool foundBehavior = false;
                // When the behaviors node is missing, it is created together with the named
                // service behavior entry. foundBehavior is then set true, so that entry is not
                // added a second time below.
                node = doc.SelectSingleNode(Strings.Values.XmlBehaviorsNode);
                if (null == node)
                {
                    node = doc.SelectSingleNode(Strings.Values.XpathServiceModelSection);
                    XmlNode child = doc.CreateNode(XmlNodeType.Element, Strings.Values.XmlBehaviors, null);
                    node.AppendChild(child);
                    doc.Save(projectItem.PhysicalPath);
                    node = doc.SelectSingleNode(Strings.Values.XmlBehaviorsNode);
                    child = doc.CreateNode(XmlNodeType.Element, Strings.Values.XmlServiceBehaviors, null);
                    XmlAttribute a = doc.CreateAttribute(Strings.Values.Name);
                    a.Value = Strings.Values.ImRetrieveImageBehavior;
                    XmlAttribute b = doc.CreateAttribute(Strings.Values.AspNetCompatibilityEnable);
                    b.Value = Strings.Values.ImRetrieveImageServiceName;
                    child.Attributes.Append(a);
                    child.Attributes.Append(b);
                    node.AppendChild(child);
                    doc.Save(projectItem.PhysicalPath);
                    foundBehavior = true;
                }

                XmlNodeList behaviorNodes = doc.SelectNodes(Strings.Values.XpathServiceBehaviors);
                // All the remaining work, including the final dialog, runs when
                // XpathServiceBehaviors returns a node list, even an empty one.
                if (null != behaviorNodes)
                {
                    for (int i = 0; i < behaviorNodes.Count; i++)
                    {
                        // A child counts as a match only when its element name equals
                        // XmlServiceBehaviors and its name attribute equals the behavior constant.
                        if (behaviorNodes[i].Name.Equals(Strings.Values.XmlServiceBehaviors))
                        {
                            XmlAttribute xmlAttribute = behaviorNodes[i].Attributes[Strings.Values.Name];
                            if (null != xmlAttribute)
                            {
                                if (xmlAttribute.Value.Equals(Strings.Values.ImRetrieveImageBehavior))
                                {
                                    foundBehavior = true;
                                    break;
                                }
                            }
                        }
                    }

                    bool foundEndpoint = false;
                    // The endpoint is looked up only once the behavior is known to exist.
                    // Otherwise foundEndpoint stays false, and the endpoint is always added below.
                    if (foundBehavior)
                    {
                        node = doc.SelectSingleNode(Strings.Values.XpathServiceHostingSection);
                        if (null == node)
                        {
                            node = doc.SelectSingleNode(Strings.Values.XpathServiceBehaviors);
                            XmlNode child = doc.CreateNode(XmlNodeType.Element, Strings.Values.XmlServiceHostingEnvironment, null);
                            // This hosting node is created in memory only and reaches the file
                            // with the next Save.
                            node.AppendChild(child);
                        }
                        XmlNodeList endpointNodes = doc.SelectNodes(Strings.Values.XpathServiceHostingChildren);
                        if (null != endpointNodes)
                        {
                            if (endpointNodes.Count > 0)
                            {
                                for (int i = 0; i < endpointNodes.Count; i++)
                                {
                                    if (endpointNodes[i].Name.Equals(Strings.Values.XmlAdd))
                                    {
                                        XmlAttribute xmlAttribute = endpointNodes[i].Attributes[Strings.Values.Name];
                                        if (null != xmlAttribute)
                                        {
                                            if (xmlAttribute.Value.Equals(Strings.Values.ImRetrieveImageSvcHttp))
                                            {
                                                foundEndpoint = true;
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    if (!foundBehavior)
                    {
                        node = doc.SelectSingleNode(Strings.Values.XmlBehaviorsNode);
                        XmlNode child = doc.CreateNode(XmlNodeType.Element, Strings.Values.XmlServiceBehaviors, null);
                        XmlAttribute a = doc.CreateAttribute(Strings.Values.Name);
                        a.Value = Strings.Values.ImRetrieveImageBehavior;
                        XmlAttribute b = doc.CreateAttribute(Strings.Values.AspNetCompatibilityEnable);
                        b.Value = Strings.Values.ImRetrieveImageServiceName;
                        child.Attributes.Append(a);
                        child.Attributes.Append(b);
                        node.AppendChild(child);
                        doc.Save(projectItem.PhysicalPath);
                    }
                    // If the hosting node is still missing, it is created under the service
                    // behaviors node and found again by XPath. The endpoint add then gets the same
                    // four attributes as in the full build, followed by a save and the success
                    // dialog.
                    if (!foundEndpoint)
                    {
                        node = doc.SelectSingleNode(Strings.Values.XpathServiceHostingSection);
                        if (null == node)
                        {
                            node = doc.SelectSingleNode(Strings.Values.XpathServiceBehaviors);
                            node.AppendChild(doc.CreateNode(XmlNodeType.Element, Strings.Values.XmlServiceHostingEnvironment, null));
                            node = doc.SelectSingleNode(Strings.Values.XpathServiceHostingSection);
                        }
                        XmlNode child = doc.CreateNode(XmlNodeType.Element, Strings.Values.XmlAdd, null);
                        XmlAttribute a = doc.CreateAttribute(Strings.Values.Name);
                        a.Value = Strings.Values.ImRetrieveImageSvcHttp;
                        child.Attributes.Append(a);
                        XmlAttribute b = doc.CreateAttribute(Strings.Values.BehaviorConfiguration);
                        b.Value = Strings.Values.ImRetrieveImageWebBehavior;
                        child.Attributes.Append(b);
                        b = doc.CreateAttribute(Strings.Values.XmlType);
                        b.Value = Strings.Values.ImRetrieveImageSvcContract;
                        child.Attributes.Append(b);
                        XmlAttribute c = doc.CreateAttribute(Strings.Values.XmlCrossDomainScriptAccessEnabled);
                        c.Value = Strings.Values.CrossDomainScriptAccessValue;
                        child.Attributes.Append(c);
                        node.AppendChild(child);
                        doc.Save(projectItem.PhysicalPath);
                        DialogResult dlgResult = MessageBox.Show(Strings.Values.ImRetrieveImageAddSelectionMsg, Strings.Values.ImRetrieveImageAddSelectionCaption, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1, 0);
                    }
                    else
                    {
                        // Shown when the endpoint already exists. Service or behavior entries
                        // added earlier in this call have already been saved.
                        DialogResult dlgResult = MessageBox.Show(Strings.Values.ImRetrieveImageSectionPresentMsg, Strings.Values.ImRetrieveImageAddSelectionCaption, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1, 0);
                    }
                }
            }
            catch (Exception ex)
            {
                // Catches load, XPath and save failures and shows the exception message. Stages
                // saved before the failure stay in the file.
                DialogResult dlgResult = MessageBox.Show(Strings.Values.ImRetrieveImageUpdateErrorMsg + ex.Message, Strings.Values.ImRetrieveImageUpdateCaption, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, 0);
            }
        }
        #endregion

        private String Html()
        {
            // The StringWriter object holding the control's generated HTML
            StringWriter sw = new StringWriter( CultureInfo.InvariantCulture );

            // The HtmlTextWriter that will be used to extract the markup from the control
            HtmlTextWriter writer = new HtmlTextWriter( sw );

            // If controlHtml ends up null or empty, GetEmptyDesignTimeHtml supplies the markup
            // instead.
            string controlHtml = null;
            bool restorePreview = false;
            bool saveVisibleState = true;
            System.Web.UI.Control viewControl = null;
            try
            {
               // A null ViewControl throws here. The catch turns that into error markup, and the
               // finally block skips the restore because restorePreview is still false.
               viewControl = ViewControl;
               saveVisibleState = viewControl.Visible;

               // A hidden control is made visible so the base class renders real markup.
               // Visibility is restored afterwards only when UsePreviewControl is false, that is,
               // when the designer is working on the live control rather than on a preview copy.
               if (!saveVisibleState)
               {
                 viewControl.Visible = true;
                 restorePreview = !UsePreviewControl;
               }

               // let the base class do its rendering into the HtmlTextWriter
               StringBuilder bHtml = new StringBuilder();
               // The base class renders the view control's own markup, which forms the start of
               // the string.
               StringBuilder bc = bHtml.Append(base.GetDesignTimeHtml());
               // The last 12 characters of the base markup are removed before anything is
               // appended. Markup shorter than 12 characters makes Remove throw
               // ArgumentOutOfRangeException, which the catch turns into error markup.
               StringBuilder rbHtml = bHtml.Remove(bHtml.Length - 12, 12);
               // The executing assembly's version, in its dotted Version.ToString form, is written
               // into the line added below.
               String appVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
               StringBuilder fb = bHtml.Append(Strings.Values.HtmlBreak);
               // The layout constant chosen in Initialize decides which bullet follows VbTarget
               // and the version. If none matches, nothing is added between the break and the
               // dotted element.
               if (this.m_layoutTemplateHtml.Equals(Strings.Values.PageLayoutHtml))
               {
                   StringBuilder rfb = bHtml.Append(Strings.Values.VbTarget + appVersion + Strings.Values.PageLayoutIgBullet);
               }
               else if (this.m_layoutTemplateHtml.Equals(Strings.Values.ThumbnailLayoutHtml))
               {
                   StringBuilder rfbb = bHtml.Append(Strings.Values.VbTarget + appVersion + Strings.Values.ThumbnailLayoutIgBullet);
               }
               else if (this.m_layoutTemplateHtml.Equals(Strings.Values.ImageGearThumbnailListHtml))
               {
                   bHtml.Append(Strings.Values.VbTarget + appVersion + Strings.Values.ImageGearThumbnailListIgBullet);
               }
               StringBuilder htmlDT = bHtml.Append(Strings.Values.DottedPageElement);
               StringBuilder cB = bHtml.Append(Strings.Values.CloseTable);
               // The assembled string passes through the HtmlTextWriter into the StringWriter and
               // is read back as controlHtml.
               writer.Write( bHtml.ToString() );

               controlHtml = sw.ToString();
            }
            catch ( Exception ex )
            {
               // use this design-time HTML of the control's error in this case
               controlHtml = GetErrorDesignTimeHtml( ex );
            }
            finally
            {
               // Runs on both paths, so a control made visible for rendering is hidden again even
               // when rendering throws.
               if (restorePreview)
               {
                 viewControl.Visible = saveVisibleState;
               }
            }
            if ( null != controlHtml && controlHtml.Length > 0 )
            {
               return controlHtml;
            }

            return GetEmptyDesignTimeHtml();
        }
    }
            #endregion

}
