#region Using StateMents
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using TORTEZA.DalvoNix;
using SelriVel.UI.Framework;
using SelriVel.UI.MailPreview;
using SysFramework.Tools.SysMVPCommon;
using SysFramework.Tools.SysStatusStrip.FlatTabControls;
using SysFramework.Widgets.BriroNex.TabControls.Presenter;
using SysFramework.Widgets.BriroNex.TabPages.Presenter;
using SysFramework.Widgets.BriroNex.TabPages.View;
using log4net.Config;
#endregion

namespace SysFramework.Widgets.BriroNex.TabControls
{
    /// <summary>
    /// The view implementation for the tab control
    /// </summary>
    public class SysPreviewTabControl : MVPUserControlView
    {
        #region Class variables
        /// <summary>
        /// CLASS_NAME, Used for logging
        /// </summary>
        string CLASS_NAME;
        #endregion

        #region Member variables

        /// <summary>
        /// The view last passed to OnTabChanged. SetObjectToView reloads this view for each new
        /// object. Null until the first tab change, in which case the first page is used.
        /// </summary>
        internal ViewUserControl m_previouslySelectedTab;

        /// <summary>
        /// m_objTabControlPresenter, Holds the reference of SysPreviewTabControlPresenter class
        /// </summary>
        SysPreviewTabControlPresenter m_objTabControlPresenter;

        /// <summary>
        /// isBusy, Flag set to true, when busy else false
        /// </summary>
        bool isBusy;

        /// <summary>
        /// m_visiblityOfBCC, Flag set to show or hide the BCC option.
        /// </summary>
        bool m_visiblityOfBCC = true;
        #endregion

        #region Events

        

        /// <summary>
        /// Delegate for gets the highlightion tokens
        /// </summary>
        /// <returns>It returns the Dictionary of string and HighlightTokens array.</returns>
        public delegate Dictionary<string, HighlightTokens[]> delegate_OnGetHighlightTokens();

        /// <summary>
        /// Event occured when gets the highlightion tokens
        /// </summary>
        public event delegate_OnGetHighlightTokens OnGetHighlightTokens;

        /// <summary>
        /// Delegate for gets the highlightion tokens
        /// </summary>
        /// <returns>It returns the array of HighlightTokens.</returns>
        public delegate HighlightTokens[] delegate_OnGetHighlightTokensArray(string P_FieldValue);

        /// <summary>
        /// Event occured when gets the highlightion tokens
        /// </summary>
        public event delegate_OnGetHighlightTokensArray OnGetHighlightTokensArray;

        /// <summary>
        /// Delegate which occurs when processing is shown
        /// </summary>
        /// <param name="p_itemType">item type</param>
        public delegate void ShowProcessing(string p_itemType);

        /// <summary>
        /// Event which is occured when processing is shown
        /// </summary>
        public event ShowProcessing OnShowProcessing;

        /// <summary>
        /// Delegate which occurs when processing is hidden
        /// </summary>
        /// <param name="p_itemType">item type</param>
        public delegate void HideProcessing(string p_itemType);

        /// <summary>
        /// Event which is occured when processing is hidden
        /// </summary>
        public event HideProcessing OnHideProcessing;

        /// <summary>
        /// Delegate which occurs when some item is requested
        /// </summary>
        /// <param name="p_itemID">item id</param>
        /// <returns>item</returns>
        public delegate object RequestItem(object p_itemID);

        /// <summary>
        /// Event which is occured when some item is requested
        /// </summary>
        public event RequestItem OnRequestItem;

        /// <summary>
        /// Delegate which occurs when tag description is requested
        /// </summary>
        /// <param name="TagName">tag name</param>
        /// <param name="p_itemID">item id</param>
        /// <returns>sourcetag and outputtag</returns>
        public delegate Dictionary<string, string> RequestTagDescription(string TagName, object p_itemID);

        /// <summary>
        /// Event which is occured when tag description is requested
        /// </summary>
        public event RequestTagDescription OnRequestTagDescription;

        /// <summary>
        /// Delegate which occurs when comments are submitted
        /// </summary>
        /// <param name="p_strComment">comment text</param>
        public delegate void SubmitComments(string p_strComment);
        
        /// <summary>
        /// Event which is occured when comments are submitted
        /// </summary>
        public event SubmitComments OnSubmitComments;

        /// <summary>
        /// Delegate which occurs when comments are requested
        /// </summary>
        /// <returns>comment</returns>
        public delegate string GetComments();

        /// <summary>
        /// Event which is occured when comments are requested
        /// </summary>
        public event GetComments OnGetComments;

        /// <summary>
        /// Delegate which occurs when get email hop view
        /// </summary>
        /// <param name="p_IP">Ip</param>
        /// <returns>IPDetails</returns>
        public delegate IPDetails GetIPDetails(string p_IP);

        /// <summary>
        /// Event which is occured when get email hop view called
        /// </summary>
        public event GetIPDetails OnGetIPDetails;

        /// <summary>
        /// Delegate which occurs when token properties are requested
        /// </summary>
        /// <param name="p_tokenName">token name</param>
        /// <returns>Array of HighlightTokens</returns>
        public delegate HighlightTokens[] GetTokenArray(string p_tokenName);

        /// <summary>
        /// Event which is occured when token properties are requested
        /// </summary>
        public event GetTokenArray OnGetTokenArray;

        /// <summary>
        /// Delegate which occurs when highlighted html body is requested
        /// </summary>
        /// <param name="p_HtmlBody">HTML body</param>
        /// <returns>HTML body</returns>
        public delegate string GetHighlightedHtmlBody(string p_HtmlBody);

        /// <summary>
        /// Event which is occured when highlighted html body is requested
        /// </summary>
        public event GetHighlightedHtmlBody OnGetHighlightedHtmlBody;

        /// <summary>
        /// Delegate which occurs when get mail importance from the MailID
        /// </summary>
        /// <param name="p_MailID">Mail ID</param>
        /// <returns>DataTable</returns>
        public delegate DataTable GetMailImportanceDT(object p_MailID);

        /// <summary>
        /// Event which is occured when get mail importance from the MailID
        /// </summary>
        public event GetMailImportanceDT onGetMailImportanceDT;


        /// <summary>
        /// Raised when a view reports a body that is not HTML. The body is forwarded unchanged to
        /// the host.
        /// </summary>
        public delegate void NonHtmlBodyFound(string p_body);
        public event NonHtmlBodyFound onNonHtmlBodyFound;


        /// <summary>
        /// Delegate which occurs when Highlighting Tokes For a Field are requested
        /// </summary>
        /// <param name="FieldName">Field name</param>
        /// <param name="FieldValue">field value</param>
        /// <returns>Array of HighlightTokens</returns>
        public delegate HighlightTokens[] GetHighlightingTokesForField(string FieldName, string FieldValue);

        /// <summary>
        /// Event which is occured when when Highlighting Tokes For a Field are requested
        /// </summary>
        public event GetHighlightingTokesForField onGetHighlightingTokesForField;

        /// <summary>
        /// Delegate used to enable/disable the tab control on the UI thread
        /// </summary>
        /// <param name="p_enable">enable</param>
        internal delegate void delegate_EnableTabControl(bool p_enable);

        /// <summary>
        /// Delegate used to change the language on the UI thread
        /// </summary>
        /// <param name="p_language">language</param>
        internal delegate void delegate_LanguageChanged(string p_language);

        /// <summary>
        /// Delegate used to load a view
        /// </summary>
        /// <param name="p_viewDetails">view details</param>
        /// <returns>true if loaded</returns>
        internal delegate bool delegate_LoadView(object p_viewDetails);

        /// <summary>
        /// Delegate used to set the tab visibility on the UI thread
        /// </summary>
        /// <param name="p_tabName">tab name</param>
        /// <param name="p_visible">visibility</param>
        internal delegate void delegate_SetTabVisiblity(string p_tabName, bool p_visible);

        /// <summary>
        /// Delegate used for UI changes on the UI thread
        /// </summary>
        internal delegate void delegate_UIChanges();

        #endregion

        #region Class contructor/destructor

        /// <summary>
        /// Constructor which initailizes everything.
        /// </summary>
        public SysPreviewTabControl()
        {
            // init catches and logs its own failures, so construction never throws from here.
            CLASS_NAME = "SysPreviewTabControl";

            try
            {
                init();
            }
            catch (Exception exp)
            {
                MainUserControl.LogError(CLASS_NAME, "Constructor", exp);
            }
        }

        /// <summary>
        /// Constructor which initailizes everything.
        /// </summary>
        public SysPreviewTabControl(string p_AppDestinationPath, string p_PreviewFolderPath)
        {
            CLASS_NAME = "SysPreviewTabControl";

            try
            {
                init();

                // The paths are static and go to MessageClass, so the last control constructed
                // with paths sets them for every instance. They are assigned after init, so init
                // runs with the earlier values.
                AppDestinationPath = p_AppDestinationPath;
                PreviewFolderPath = p_PreviewFolderPath;
            }
            catch (Exception exp)
            {
                MainUserControl.LogError(CLASS_NAME, "Constructor", exp);
            }
        }

        /// <summary>
        /// Destructor which releases everything.
        /// </summary>
        protected void DisposeTabs()
        {

            try
            {
                // Invoke runs the method on the UI thread and waits for it. The return keeps the
                // calling thread from repeating the work.
                if (InvokeRequired)
                {
                    Invoke(new delegate_UIChanges(DisposeTabs));
                    return;
                }

                if (m_tabControl.TabPages == null)
                {
                    return;
                }

                // Each shown page's view is unhooked before it is disposed, so the disposed view
                // keeps no delegate to this control. A failure on one page is logged and the loop
                // goes on.
                foreach (TabPage tabPage in m_tabControl.TabPages)
                {
                    TabPageInfo tabPageInfo = null;

                    try
                    {
                        tabPageInfo = m_objTabPagesInfo.GetInfo(tabPage.Name);
                        if (tabPageInfo != null)
                        {
                            UnregisterEvents_ViewUserControl(tabPageInfo.m_tabPageContents);
                            tabPageInfo.DisposeContents();
                        }
                    }
                    catch (Exception exp)
                    {
                        MainUserControl.LogInfo(CLASS_NAME, "DisposeTabs", exp.Message);
                    }
                    finally
                    {
                        tabPageInfo = null;
                    }
                }

                // Clear is skipped once the tab control itself is disposed.
                if (!m_tabControl.IsDisposed)
                {
                    m_tabControl.TabPages.Clear();
                }

                if (m_objTabControlPresenter != null)
                {
                    m_objTabControlPresenter.ObjectToView = null;
                    m_objTabControlPresenter = null;
                }

                // The loop above only reaches views whose pages are shown. The last selected view
                // is disposed here as well, even when its page was hidden.
                if (m_previouslySelectedTab != null)
                {
                    m_previouslySelectedTab.Dispose();
                }

                // Image_HomePage is static, so clearing it here clears it for every preview
                // control.
                if (Image_HomePage != null)
                {
                    Image_HomePage = null;
                }

                if (m_objTabPagesInfo != null)
                {
                    m_objTabPagesInfo.Dispose();
                    m_objTabPagesInfo = null;
                }
            }
            catch (Exception exp)
            {
                MainUserControl.LogError(CLASS_NAME, "DisposeTabs", exp);
            }
        }

        /// <summary>
        /// Method to dispose the control
        /// </summary>
        /// <param name="ctrls"></param>
        protected void DisposeAll(System.Windows.Forms.Control.ControlCollection ctrls)
        {
            try
            {
                // The collection is copied because each disposed control leaves its parent's
                // collection.
                if (ctrls != null)
                {
                    //A copy, as each disposed control leaves the collection
                    foreach (Control ctrl in new System.Collections.ArrayList(ctrls))
                    {
                        // Children are disposed before their parent, depth first.
                        if (ctrl.Controls != null && ctrl.Controls.Count > 0)
                        {
                            DisposeAll(ctrl.Controls);
                        }
                        ctrl.Dispose();
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion
                
        #region Initialization Methods



        #region Initialize the control

        /// <summary>
        /// Method that initializes the tab control and tab pages with all the contents
        /// </summary>
        private void init()
        {            
            try
            {   
                // The runtime type name is used, so a derived control logs under its own name even
                // during base construction.
                CLASS_NAME = Convert.ToString(this.GetType().Name);

                //initialize logging
                XmlConfigurator.Configure();

                InitializeComponent();

                Dock = DockStyle.Fill;
                
                // Assigning through the property hooks the presenter's OnRequestItem event.
                ObjTabControlPresenter = new SysPreviewTabControlPresenter();

                m_mailPropertiesView.ObjViewPresenter = new MailPropertyViewPresenter();

                //Initialize the view usercontrols in the tab control
                initTabPages();

                // ResetTabPages walks the dictionary built by initTabPages. Run before it, the
                // call fails and only logs.
                ResetTabPages();
            }
            catch (Exception exp)
            {
                MainUserControl.LogError(CLASS_NAME, "init", exp);
            }
        }

        #endregion

        /// <summary>
        /// Load event handler
        /// </summary>
        /// <param name="sender">form loaded</param>
        /// <param name="e">empty</param>
        private void SysPreviewTabControl_Load(object sender, EventArgs e)
        {
        }





        #region Register for presenter events

        /// <summary>
        /// Register the events occured on presenter class    
        /// </summary>
        /// <param name="p_register">True to register False to unregister</param>
        protected virtual void RegisterEvents_Presenter(bool p_register)
        {
            try
            {
                // Called by the ObjTabControlPresenter setter. Removing with a new delegate
                // instance works because delegates compare by target and method.
                if (ObjTabControlPresenter != null)
                {
                    if (p_register)
                    {
                        //Registering events raised in the Presenter
                        ObjTabControlPresenter.OnRequestItem += new SysPreviewTabControlPresenter.RequestItem(SysPreviewTabControl_OnRequestItem);
                    }
                    else
                    {
                        ObjTabControlPresenter.OnRequestItem -= new SysPreviewTabControlPresenter.RequestItem(SysPreviewTabControl_OnRequestItem);
                    }
                }
            }
            catch (Exception exp)
            {
                MainUserControl.LogError(CLASS_NAME, "RegisterEvents_Presenter", exp);
            }
        }

        #endregion

        #region Register for view events
        /// <summary>
        /// Method to unregister the events
        /// </summary>
        /// <param name="p_control">UserControl</param>
        protected void UnregisterEvents_ViewUserControl(ViewUserControl p_control)
        {
            // Mirrors RegisterEvents_ViewUserControl. DisposeTabs calls this before disposing a
            // view so the view drops its references to this control.
            p_control.OnGetHighlightedHtmlBody -= new ViewUserControl.GetHighlightedHtmlBody(View_OnGetHighlightedHtmlBody);
            p_control.OnGetHighlightTokens -= new ViewUserControl.delegate_OnGetHighlightTokens(View_OnGetHighlightTokens);
            p_control.OnFileCreated -= new ViewUserControl.FileCreated(ObjTabControlPresenter_OnFileCreated);
            p_control.OnShowProcessing -= new ViewUserControl.ShowProcessing(View_OnShowProcessing);
            p_control.OnHideProcessing -= new ViewUserControl.HideProcessing(View_OnHideProcessing);
            p_control.OnRequestItem -= new ViewUserControl.RequestItem(SysPreviewTabControl_OnRequestItem);
            p_control.onNonHtmlBodyFound -= new ViewUserControl.NonHtmlBodyFound(p_control_NonHtmlBodyFound);
            p_control.onGetHighlightingTokesForField -= new ViewUserControl.GetHighlightingTokesForField(p_control_onGetHighlightingTokesForField);
            p_control.OnGetHighlightTokensArray -= new ViewUserControl.delegate_OnGetHighlightTokensArray(View_OnGetHighlightTokensArray);
        }
        #region Register Events

        /// <summary>
        /// Register the events on view usercontrol.
        /// Once all the contents are set and it gets refreshes, hide the processing image
        /// </summary>
        /// <param name="p_control">User control</param>
        protected virtual void RegisterEvents_ViewUserControl(ViewUserControl p_control)
        {
            try
            {
                //Unregister the event first so that in no case it gets registered twice.
                p_control.OnGetHighlightedHtmlBody -= new ViewUserControl.GetHighlightedHtmlBody(View_OnGetHighlightedHtmlBody);
                // Removing first keeps exactly one subscription per event. A derived control runs
                // initTabPages after the base constructor has, so each base view passes through
                // here twice. Without the removal every handler would run twice per event.
                p_control.OnGetHighlightTokens     -= new ViewUserControl.delegate_OnGetHighlightTokens(View_OnGetHighlightTokens);
                p_control.OnFileCreated            -= new ViewUserControl.FileCreated(ObjTabControlPresenter_OnFileCreated);
                p_control.OnShowProcessing         -= new ViewUserControl.ShowProcessing(View_OnShowProcessing);
                p_control.OnHideProcessing         -= new ViewUserControl.HideProcessing(View_OnHideProcessing);
                p_control.OnRequestItem            -= new ViewUserControl.RequestItem(SysPreviewTabControl_OnRequestItem);
                p_control.onNonHtmlBodyFound       -= new ViewUserControl.NonHtmlBodyFound(p_control_NonHtmlBodyFound);
                p_control.onGetHighlightingTokesForField -= new ViewUserControl.GetHighlightingTokesForField(p_control_onGetHighlightingTokesForField);
                p_control.OnGetHighlightTokensArray -= new ViewUserControl.delegate_OnGetHighlightTokensArray(View_OnGetHighlightTokensArray);

                p_control.OnGetHighlightedHtmlBody += new ViewUserControl.GetHighlightedHtmlBody(View_OnGetHighlightedHtmlBody);
                p_control.OnGetHighlightTokens     += new ViewUserControl.delegate_OnGetHighlightTokens(View_OnGetHighlightTokens);
                p_control.OnGetHighlightTokensArray += new ViewUserControl.delegate_OnGetHighlightTokensArray(View_OnGetHighlightTokensArray);
                
                p_control.OnFileCreated            += new ViewUserControl.FileCreated(ObjTabControlPresenter_OnFileCreated);
                p_control.OnShowProcessing         += new ViewUserControl.ShowProcessing(View_OnShowProcessing);
                p_control.OnHideProcessing         += new ViewUserControl.HideProcessing(View_OnHideProcessing);
                p_control.OnRequestItem            += new ViewUserControl.RequestItem(SysPreviewTabControl_OnRequestItem);
                p_control.onNonHtmlBodyFound       += new ViewUserControl.NonHtmlBodyFound(p_control_NonHtmlBodyFound);
                p_control.onGetHighlightingTokesForField += new ViewUserControl.GetHighlightingTokesForField(p_control_onGetHighlightingTokesForField);
               
            }
            catch (Exception exp)
            {
                MainUserControl.LogError(CLASS_NAME, "RegisterEvents_ViewUserControl", exp);
            }
            finally
            {
                p_control = null;
            }
        }
        #endregion
        #region Field events
        /// <summary>
        /// Event to occur when gets the highlighting tokens
        /// </summary>
        /// <returns></returns>
        private HighlightTokens[] p_control_onGetHighlightingTokesForField(string FieldName, string FieldValue)
        {

            // Null when no subscriber is attached. A failure in the host's handler is not caught
            // here and reaches the calling view.
            if (onGetHighlightingTokesForField != null)
            {
                return onGetHighlightingTokesForField(FieldName, FieldValue);
            }
            return null;
        }

        /// <summary>
        /// Event to occur when non html body found
        /// </summary>
        /// <param name="Body"></param>
        private void p_control_NonHtmlBodyFound(string Body)
        {
            if (onNonHtmlBodyFound != null)
            {
                onNonHtmlBodyFound(Body);
            }
        }
        #endregion

        /// <summary>
        /// Register the events on CommentsView user control.
        /// </summary>
        /// <param name="p_control">CommentsView</param>
        protected virtual void RegisterEvents_CommentsView(CommentsView p_control)
        {
            try
            {
                //Unregister the event first so that in no case it gets registered twice.
                p_control.OnGetComments -= new CommentsView.GetComments(CommentsView_OnGetComments);
                // Removal before adding keeps one subscription when initTabPages runs again for
                // the same view.
                p_control.OnSubmitComments -= new CommentsView.SubmitComments(CommentsView_OnSubmitComments);
                p_control.OnGetComments += new CommentsView.GetComments(CommentsView_OnGetComments);
                p_control.OnSubmitComments += new CommentsView.SubmitComments(CommentsView_OnSubmitComments);
            }
            catch (Exception exp)
            {
                MainUserControl.LogError(CLASS_NAME, "RegisterEvents_CommentsView", exp);
            }
            finally
            {
                p_control = null;
            }

        }

        /// <summary>
        /// Register the events on EmailHopView user control.
        /// </summary>
        /// <param name="p_control">EmailHopView</param>
        protected virtual void RegisterEvents_HopView(EmailHopView p_control)
        {
            try
            {
                //Unregister the event first so that in no case it gets registered twice.
                p_control.OnGetIPDetails -= new EmailHopView.GetIPDetails(EmailHopView_OnGetIPDetails);
                // Same single-subscription rule as the other registration methods.
                p_control.OnGetIPDetails += new EmailHopView.GetIPDetails(EmailHopView_OnGetIPDetails);
            }

            catch (Exception exp)
            {
                MainUserControl.LogError(CLASS_NAME, "RegisterEvents_CommentsView", exp);
            }
            finally
            {
                p_control = null;
            }

        }

        /// <summary>
        /// Register the events on GetMailImportanceView user control.
        /// </summary>
        /// <param name="p_control">MailImportanceView</param>
        protected virtual void RegisterEvents_MailImportanceView(MailImportanceView p_control)
        {
            try
            {
                //Unregister the event first so that in no case it gets registered twice.
                p_control.GetMailImportanceDTEvent -= new MailImportanceView.GetMailImportanceDTDelegate(p_control_GetMailImportanceDTEvent);
                // Same single-subscription rule as the other registration methods.
                p_control.GetMailImportanceDTEvent += new MailImportanceView.GetMailImportanceDTDelegate(p_control_GetMailImportanceDTEvent);
            }

            catch (Exception exp)
            {
                MainUserControl.LogError(CLASS_NAME, "RegisterEvents_MailImportanceView", exp);
            }
            finally
            {
                p_control = null;
            }

        }

        /// <summary>
        /// GetMailImportance event
        /// </summary>
        /// <param name="p_MailID">MailId</param>
        /// <returns>datatable</returns>
        private DataTable p_control_GetMailImportanceDTEvent(object p_MailID)
        {
            try
            {
                // Returns null when no host is attached or the host's handler fails.
                if (onGetMailImportanceDT != null)
                {
                    return onGetMailImportanceDT(p_MailID);
                }
            }

            catch (Exception exp)
            {
                MainUserControl.LogError(CLASS_NAME, "p_control_GetMailImportanceDTEvent", exp);
            }
            return null;
        }

        /// <summary>
        /// Event when file is created of tab control.
        /// </summary>
        /// <param name="p_filePath">File Path</param>
        protected void ObjTabControlPresenter_OnFileCreated(string p_filePath)
        {
            try
            {
                // Null once DisposeTabs has released the presenter, so a late file notification is
                // dropped.
                if (ObjTabControlPresenter != null)
                {
                    ObjTabControlPresenter.OnFileCreated(p_filePath);
                }
            }
            catch (Exception exp)
            {
                MainUserControl.LogError(CLASS_NAME, "ObjTabControlPresenter_OnFileCreated", exp);
            }
            finally
            {
                p_filePath = null;
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// Called on every repaint
        /// </summary>
        /// <param name="pe">usercontrol</param>
        protected override void OnPaint(PaintEventArgs pe)
        {
            base.OnPaint(pe);
        }



        #region Event Handlers

        #region Event API Methods

        #region Tab page change

        /// <summary>
        /// Event handler to fires when tab gets change. It loads the respective views
        /// </summary>
        /// <param name="sender">tabControl</param>
        /// <param name="e">empty</param>
        protected void m_tabControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Called both by the tab control and directly with null arguments after a rebuild.
            // Only the first control on the selected page is considered.
            string methodName = "m_tabControl_SelectedIndexChanged";
            ViewUserControl objViewUserControl = null;

            try
            {
                //Check for tab page count because of the selectedindex method fires 
                //with no index on hide processing
                if (m_tabControl.SelectedTab != null && m_tabControl.SelectedTab.Controls.Count > 0)
                {
                    // A first control that is not a ViewUserControl gives null here. OnTabChanged
                    // then fails and logs.
                    objViewUserControl = m_tabControl.SelectedTab.Controls[0] as ViewUserControl;

                    OnTabChanged(objViewUserControl);
                }
            }
            catch (Exception exp)
            {
                MainUserControl.LogError(CLASS_NAME, methodName, exp);
            }
            finally
            {
                objViewUserControl = null;
                methodName = null;
            }
        }

        /// <summary>
        /// Method that fires when tab gets changed
        /// </summary>
        /// <param name="p_ViewUserControl">view user control</param>
        private void OnTabChanged(ViewUserControl p_ViewUserControl)
        {
            string methodName = "OnTabChanged";
            try
            {
                // A view loads at most once per object. SetObjectToView clears the flags so each
                // view loads again for a new object.
                if (!p_ViewUserControl.IsViewAlreadyLoaded)
                {
                    ObjTabControlPresenter.OnTabSelected(p_ViewUserControl);

                    p_ViewUserControl.SetNoPreviewImage();

                    // The flag is set only when the presenter has an object type. A view selected
                    // before any object is set loads again on its next selection.
                    if (null != ObjTabControlPresenter.m_objectToViewType)
                    {
                        p_ViewUserControl.IsViewAlreadyLoaded = true;
                    }
                }

                // Updated even when the view was already loaded, so SetObjectToView reloads the
                // tab the user is looking at.
                m_previouslySelectedTab = p_ViewUserControl;
            }
            catch (Exception exp)
            {
                MainUserControl.LogError(CLASS_NAME, methodName, exp);
            }
            finally
            {
                p_ViewUserControl = null;
            }
        }

        #endregion

        /// <summary>
        /// Creates a sample mail object from an EML file
        /// </summary>
        /// <returns>mail object</returns>
        protected TORTEZA.DalvoNix.Mail testingMethod_createMailObject()
        {
            TORTEZA.DalvoNix.Mail objMail = new TORTEZA.DalvoNix.Mail();

            Chilkat.Email objEmail = null;

            objEmail = new Chilkat.Email();

            objEmail.LoadEml(@"C:\Temp\09810a2b-f95d-425e-a362-4764d075b680_2685.eml");

            objMail.Subject = objEmail.Subject;

            objMail.Body = objEmail.Body;

            objMail.ReceivedDateTime = objEmail.EmailDate;

            objMail.m_strEMLFilePath = "tempFile.eml";

            TORTEZA.DalvoNix.Attachment objAttachment = new TORTEZA.DalvoNix.Attachment();

            // Only the first attachment is copied, however many the message holds.
            if (objEmail.NumAttachments > 0)
            {

                objMail.Attachments = new ArrayList();

                objAttachment.FileName = objEmail.GetAttachmentFilename(0);

                objAttachment.DisplayName = objEmail.GetAttachmentFilename(0);

                objAttachment.AsArray = objEmail.GetAttachmentData(0);

                objAttachment.FileSize = objEmail.GetAttachmentSize(0);

                objAttachment.Extension = Path.GetExtension(objEmail.GetAttachmentFilename(0));

                objMail.Attachments.Add(objAttachment);

            }

            return objMail;
        }

        /// <summary>
        /// Creates a sample attachment object from a file
        /// </summary>
        /// <returns>attachment object</returns>
        protected object testingMethod_createAttachmentObject()
        {
            FileInfo objFileInfo = new FileInfo(@"C:\Users\sampleuser\Desktop\1 - Copy (2).pdf");

            byte[] zippedFileAsArry = File.ReadAllBytes(@"C:\Users\sampleuser\Desktop\1 - Copy (2).pdf");

            Attachment objAttachment = new Attachment();


            objAttachment.AsArray = zippedFileAsArry;

            objAttachment.FileName = objFileInfo.FullName;

            objAttachment.Extension = objFileInfo.Extension;

            objAttachment.IsEmbeded = false;

            objAttachment.Attachment_ID = new AttachmentID("", "", "", "", "");

            return objAttachment;
        }

        /// <summary>
        /// Load the view on selection of mail header.
        /// The object that needs to be loaded on the view is passed through this method
        /// </summary>
        /// <param name="p_objObjectToView">object to view</param>
        public void SetObjectToView(object p_objObjectToView)
        {
            string methodName = "SetObjectToView";
            try
            {
                // With no presenter, which is the case after DisposeTabs, the call does nothing.
                if (ObjTabControlPresenter != null)
                {
                    //Set the object to view in the presenter class
                    //False is returned when ther is no object to load and if the record is locked.
                    if (!ObjTabControlPresenter.SetObjectToView(p_objObjectToView))
                    {
                        
                        // Processing is hidden on every early return so the tab control is enabled
                        // again.
                        View_OnHideProcessing();
                        return;
                    }

                    if (p_objObjectToView == null)
                    {
                        //When there is nothing selected
                        ResetTabPages();

                        View_OnHideProcessing();
                        
                        return;
                    }
                

                    //In some cases we need to reset the contents on tabIndexChanged
                    //Flags are reset which are checked in the event handler while loading
                    //the object in the view.
                    if (m_previouslySelectedTab == null)
                    {
                        try
                        {
                            ViewUserControl objViewUserControl = null;

                            // Uses the first page shown. With no pages shown this throws and the
                            // inner catch logs it.
                            objViewUserControl = m_tabControl.TabPages[0].Controls[0] as ViewUserControl;

                            //Set the selected tab
                            m_previouslySelectedTab = objViewUserControl;

                            // All flags are cleared, so every other tab loads the new object when
                            // it is next selected. Only the current tab loads now.
                            ResetAlreadyLoadedProperties();

                            //Set selected tab to the User Control
                            OnTabChanged(objViewUserControl);
                        }
                        catch (Exception exp)
                        {
                        MainUserControl.LogError(CLASS_NAME, methodName, exp);
                        }
                    }
                    else
                    {
                        ResetAlreadyLoadedProperties();

                        //Set selected tab to the User Control
                        OnTabChanged(m_previouslySelectedTab);
                    }


                }
            }
            catch (Exception exp)
            {
                MainUserControl.LogError(CLASS_NAME, methodName, exp);
            }
            finally
            {
                p_objObjectToView = null;
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Clear all the tabs
        /// </summary>
        protected void ClearAllTabs()
        {
            try
            {
                if (InvokeRequired)
                {
                    Invoke(new delegate_UIChanges(ClearAllTabs));
                    return;
                }

                //Unregsiter selected index change.
                m_tabControl.SelectedIndexChanged -= new System.EventHandler(this.m_tabControl_SelectedIndexChanged);

                if (m_tabControl.TabPages == null)
                {
                    return;
                }

                foreach (TabPage tabPage in m_tabControl.TabPages)
                {
                    TabPageInfo tabPageInfo = null;

                    try
                    {
                        // Every shown page is marked hidden. The views stay in the dictionary for
                        // SetTabVisiblity to show again.
                        tabPageInfo = m_objTabPagesInfo.GetInfo(tabPage.Name);
                        if (tabPageInfo != null)
                        {
                                tabPageInfo.IsVisible = false;
                        }
                    }
                    catch (Exception exp)
                    {
                        MainUserControl.LogInfo(CLASS_NAME, "ClearAllTabs", exp.Message);
                    }
                    finally
                    {
                        tabPageInfo = null;
                    }
                }

                if (m_tabControl.InvokeRequired)
                {
                    m_tabControl.Invoke(new delegate_UIChanges(ClearAllTabs));
                }
                else
                {
                    // Clear only removes the pages. Their views are moved onto new pages when
                    // SetTabVisiblity shows them again.
                    m_tabControl.TabPages.Clear();

                    //Register selected index change.
                    m_tabControl.SelectedIndexChanged += new System.EventHandler(this.m_tabControl_SelectedIndexChanged);
                }
            }
            catch (Exception exp)
            {
                MainUserControl.LogError(CLASS_NAME, "ClearAllTabs", exp);
            }
        }

        /// <summary>
        /// Set the visiblity state of the tab.
        /// </summary>
        /// <param name="p_tabName">tab name</param>
        /// <param name="p_visible">visibility true</param>
        protected void SetTabVisiblity(string p_tabName, bool p_visible)
        {
            // The name is the view control's Name. An unknown name, or a call before initTabPages,
            // does nothing. A shown page is appended at the end, so callers set the tab order by
            // the order of their calls.
            string methodName = "SetTabVisiblity";

            TabPageInfo tabPageInfo = null;

            try
            {
                if (InvokeRequired)
                {
                    // Runs on the UI thread and waits for it to finish, so callers on other
                    // threads see the result on return.
                    Invoke(new delegate_SetTabVisiblity(SetTabVisiblity), p_tabName, p_visible);
                    return;
                }

                if (m_objTabPagesInfo == null)
                {
                    return;
                }

                tabPageInfo = m_objTabPagesInfo.GetInfo(p_tabName);

                if (tabPageInfo != null)
                {
                    if (p_visible)
                    {
                        tabPageInfo.IsVisible = true;

                        // A tab that is already shown is not added twice.
                        if (!m_tabControl.TabPages.ContainsKey(tabPageInfo.TabPageKey))
                        {
                            // The new page is named by the key, which later TabPages[key] lookups
                            // rely on.
                            m_tabControl.TabPages.Add(tabPageInfo.TabPageKey, tabPageInfo.DisplayName);
                            // Adding the view moves it off any page it sat on, since a control has
                            // a single parent.
                            m_tabControl.TabPages[tabPageInfo.TabPageKey].Controls.Add((Control)tabPageInfo.TabPageContents);

                            //Used to show the no preview image on the first tab.
                            if (m_tabControl.TabPages.Count == 1)
                            {
                                tabPageInfo.TabPageContents.SetNoPreviewImage();
                            }
                        }
                    }
                    else
                    {
                        // Hiding also clears the flag for a tab whose page is not present, so
                        // GetTabVisiblity reports false.
                        if (tabPageInfo.IsVisible)
                        {
                            tabPageInfo.IsVisible = false;
                        }
                        if (m_tabControl.TabPages.ContainsKey(tabPageInfo.TabPageKey))
                        {
                            TabPage objTabPage = m_tabControl.TabPages[tabPageInfo.TabPageKey];
                            m_tabControl.TabPages.Remove(objTabPage);
                            objTabPage.Controls.Clear(); //the view stays, to be shown again on a new page
                            objTabPage.Dispose();
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                MainUserControl.LogError(CLASS_NAME, methodName, exp);
            }
            finally
            {
                tabPageInfo = null;
                methodName = null;
            }
        }

        /// <summary>
        /// Get the tab visiblity details
        /// </summary>
        /// <param name="p_tabName"></param>
        /// <returns></returns>
        protected bool GetTabVisiblity(string p_tabName)
        {
           // True before any tab info exists, so designer-time reads show every tab. False for a
           // name that was never registered.
           return (m_objTabPagesInfo == null) ? true : m_objTabPagesInfo.VisibleState(p_tabName);
        }

        /// <summary>
        /// Change the tab Index.
        /// </summary>
        /// <param name="p_tabName">tab name</param>
        /// <param name="p_index">index</param>
        private void ChangeTabIndex(string p_tabName, int p_index)
        {
            string methodName = "ChangeTabIndex";

            try
            {
                

            }
            finally
            {
                methodName = null;
            }
        }

        /// <summary>
        /// Get the tab index
        /// </summary>
        /// <param name="p_tabName">tab name</param>
        /// <returns>index</returns>
        private int GetTabIndex(string p_tabName)
        {
            TabPageInfo tabPageInfo = null;

            try
            {
                if (m_objTabPagesInfo != null)
                {
                    tabPageInfo = m_objTabPagesInfo.GetInfo(p_tabName);

                    if (tabPageInfo != null)
                    {
                        // The index is the position at registration in initTabPages. It is not the
                        // page's current position after tabs have been hidden or reordered.
                        return tabPageInfo.TabIndex;
                    }
                }
            }
            finally
            {
                tabPageInfo = null;
            }

            return -1;
        }

        /// <summary>
        /// Gets the tab display name
        /// </summary>
        /// <param name="p_tabName">tab page name</param>
        /// <returns>display name</returns>
        protected string GetTabDisplayName(string p_tabName)
        {
            TabPageInfo tabPageInfo = null;

            try
            {
                if (m_objTabPagesInfo != null)
                {
                    tabPageInfo = m_objTabPagesInfo.GetInfo(p_tabName);

                    if (tabPageInfo != null)
                    {
                        // Read from the resource file on each call, so it reflects the current
                        // language. Empty for an unknown name.
                        return tabPageInfo.DisplayName;
                    }
                }
            }
            finally
            {
                tabPageInfo = null;
            }

            return string.Empty;
        }

        /// <summary>
        /// Select the comments tab - for selecting comments in mail preview and highlighting comments url
        /// </summary>
        public void SelectCommentsView()
        {
            try
            {
                // initTabPages renamed every page after its view, so the comments page is found by
                // the view's Name. It can be selected only while the comments tab is shown.
                m_tabControl.SelectedTab = m_tabControl.TabPages[m_commentsView.Name];
            }
            catch (Exception exp)
            {
                MainUserControl.LogError(CLASS_NAME, "SelectCommentsView", exp);
            }
        }

        /// <summary>
        /// Method that initializes the tab pages with their respective info.
        /// </summary>
        protected void initTabPages()
        {
            TabControl.TabPageCollection tabPages = null;

            try
            {
                // Each call builds a new dictionary and drops the earlier one. Only pages
                // currently in the tab control are registered, so views whose tabs are hidden at
                // that moment lose their entries.
                if (m_tabControl.TabPages == null)
                {
                    return;
                }

                tabPages = m_tabControl.TabPages;

                m_objTabPagesInfo = new TabPagesInformation();

                int index = 0;

                foreach (TabPage tabPage in tabPages)
                {
                    ViewUserControl objViewUserControl = null;
                    TabPageInfo objTabPageInfo = null;

                    try
                    {
                        // Pages whose first control is not a ViewUserControl are skipped. They
                        // keep their designer name and get no index.
                        if (0 < tabPage.Controls.Count && tabPage.Controls[0] is ViewUserControl)
                        {
                            objViewUserControl = tabPage.Controls[0] as ViewUserControl;

                            //Add tab page info for future use in the dictionary
                            objTabPageInfo = m_objTabPagesInfo.AddTabPageInfo(objViewUserControl);

                            tabPage.BackColor = MessageClass.m_tabPageBackColor;

                            // The page takes the view's Name, so designer pages and pages created
                            // later by SetTabVisiblity are found by the same key.
                            tabPage.Name = objTabPageInfo.TabPageKey;

                            tabPage.Text = objTabPageInfo.DisplayName;

                            // Counts only registered pages. For pages [view, plain, view] the two
                            // views get 0 and 1.
                            objTabPageInfo.TabIndex = index;

                            index = index + 1;

                            //Register comments view
                            if (objTabPageInfo.TabPageContents is CommentsView)
                            {
                                RegisterEvents_CommentsView(objTabPageInfo.TabPageContents as CommentsView);
                            }
                            else if (objTabPageInfo.TabPageContents is MailImportanceView)
                            {
                                RegisterEvents_MailImportanceView(objTabPageInfo.TabPageContents as MailImportanceView);
                            }
                            else if (objTabPageInfo.TabPageContents is EmailHopView)
                            {
                                RegisterEvents_HopView(objTabPageInfo.TabPageContents as EmailHopView);
                            }
                         

                            RegisterEvents_ViewUserControl(objTabPageInfo.TabPageContents);

                            // Each view starts empty until an object is set.
                            objTabPageInfo.TabPageContents.ResetControl();
                        }
                    }
                    catch (Exception exp)
                    {
                        MainUserControl.LogError(CLASS_NAME, "initTabPages, foreach loop: m_tabControl.TabPages", exp);
                    }
                    finally
                    {
                        objViewUserControl = null;
                        objTabPageInfo = null;
                    }
                }
            }
            catch (Exception exp)
            {
                MainUserControl.LogError(CLASS_NAME, "initTabPages", exp);
            }
            finally
            {
                tabPages = null;
            }
        }

        /// <summary>
        /// Resets the tab pages to their default state
        /// </summary>
        private void ResetTabPages()
        {
            string methodName = "ResetTabPages";

            try
            {
                if (InvokeRequired)
                {
                    Invoke(new delegate_UIChanges(ResetTabPages));
                    return;
                }

                // Every registered view is reset, including views of hidden tabs. A failure in one
                // view is logged and the rest are still reset.
                foreach (TabPageInfo objTabPageInfo in m_objTabPagesInfo.TabPageInformationDictionary.Values)
                {
                    try
                    {
                        objTabPageInfo.TabPageContents.ResetControl();
                    }
                    catch (Exception exp)
                    {
                        MainUserControl.LogError(CLASS_NAME, methodName, exp);
                    }
                }
            }
            catch (Exception exp)
            {
                MainUserControl.LogError(CLASS_NAME, methodName, exp);
            }
        }

        /// <summary>
        /// This method resets all the tabpages if there is a need to load them again
        /// </summary>
        private void ResetAlreadyLoadedProperties()
        {
            string methodName = "ResetAlreadyLoadedProperties";

            try
            {
                // Clears the flag on every registered view, shown or hidden, so each reloads the
                // next time it is selected.
                foreach (TabPageInfo objTabPageInfo in m_objTabPagesInfo.TabPageInformationDictionary.Values)
                {
                    try
                    {
                        objTabPageInfo.TabPageContents.IsViewAlreadyLoaded = false;
                    }
                    catch (Exception exp)
                    {
                        MainUserControl.LogError(CLASS_NAME, methodName, exp);
                    }
                }
            }
            catch (Exception exp)
            {
                MainUserControl.LogError(CLASS_NAME, methodName, exp);
            }
        }

        #endregion
        #region Private Methods
        /// <summary>
        /// Enable/disable tab control
        /// </summary>
        /// <param name="p_enable">to enable or disable tab control</param>
        protected virtual void EnableTabControl(bool p_enable)
        {
            try
            {
                if (InvokeRequired)
                {
                    // Runs on the UI thread and waits for it to finish.
                    Invoke(new delegate_EnableTabControl(EnableTabControl), p_enable);
                    return;
                }

                m_tabControl.Enabled = p_enable;
            }
            catch (Exception exp)
            {
                MainUserControl.LogError(CLASS_NAME, "EnableTabControl", exp);
            }
        }

       
        #endregion
        #region View events

        /// <summary>
        /// Get the highlighted html body
        /// </summary>
        /// <param name="p_HtmlBody">htmlbody</param>
        /// <returns>highlighted html body</returns>
        protected string View_OnGetHighlightedHtmlBody(string p_HtmlBody)
        {
            string strResult = p_HtmlBody; //the body as it is when the highlighting fails

            try
            {
                // When no host is attached, the body is returned unchanged.
                if (OnGetHighlightedHtmlBody != null)
                {
                    return OnGetHighlightedHtmlBody(p_HtmlBody);
                }
                else
                {
                    strResult = p_HtmlBody;
                }
            }
            catch (Exception exp)
            {
                MainUserControl.LogError(CLASS_NAME, "View_OnGetHighlightedHtmlBody", exp);
            }
            finally
            {
                p_HtmlBody = null;
            }

            return strResult;
        }


        /// <summary>
        /// Resturn of non-html body
        /// </summary>
        /// <param name="Body"></param>
        protected void View_NonHtmlBodyFound(string Body)
        {
            if (onNonHtmlBodyFound != null)
            {
                onNonHtmlBodyFound(Body);
            }
        }
        


        /// <summary>
        /// Get the dictionary of highlight tokens
        /// </summary>
        /// <returns>dictionary of highlight tokens</returns>
        protected Dictionary<string, HighlightTokens[]> View_OnGetHighlightTokens()
        {
            try
            {
                // Null when no host is attached or the host's handler fails.
                if (OnGetHighlightTokens != null)
                {
                    return OnGetHighlightTokens();
                }
            }
            catch (Exception exp)
            {
                MainUserControl.LogError(CLASS_NAME, "OnGetHighlightTokens", exp);
            }

            return null;
        }

        /// <summary>
        /// Get the array of highlight tokens
        /// </summary>
        /// <returns>array of highlight tokens</returns>
        protected HighlightTokens[] View_OnGetHighlightTokensArray(string p_FieldValue)
        {
            try
            {
                // Null when no host is attached or the host's handler fails.
                if (OnGetHighlightTokensArray != null)
                {
                    return OnGetHighlightTokensArray(p_FieldValue);
                }
            }
            catch (Exception exp)
            {
                MainUserControl.LogError(CLASS_NAME, "OnGetHighlightTokens", exp);
            }

            return null;
        }
        /// <summary>
        /// Event handler that fires when the processing needs to be hide in tab control
        /// </summary>
        protected void View_OnHideProcessing()
        {
            try
            {
                // Acts only when the host subscribes. Without a subscriber, IsBusy and the enabled
                // state stay as they were.
                if (OnHideProcessing != null)
                {
                    IsBusy = false;

                    // The host receives the name of the presenter's object type. Without a type
                    // the host is not told, but the tab control is still enabled.
                    if (ObjTabControlPresenter != null && null != ObjTabControlPresenter.m_objectToViewType)
                    {
                        OnHideProcessing(ObjTabControlPresenter.m_objectToViewType.Name);
                    }

                    EnableTabControl(true);
                }
            }
            catch (Exception exp)
            {
                MainUserControl.LogError(CLASS_NAME, "View_OnHideProcessing", exp);
            }
            finally
            {
                // Focus returns to this control on every path, including failures above.
                SetFocusOnThisControl();
            }
        }

        /// <summary>
        /// Set focus on this control
        /// </summary>
        private void SetFocusOnThisControl()
        {
            
            try
            {
                if (InvokeRequired)
                {
                    // Invoke waits until the focus has been set on the UI thread.
                    Invoke(new delegate_UIChanges(SetFocusOnThisControl));
                }
                else
                {
                    this.Select();
                    this.Focus();
                }
            }
            catch (Exception exp)
            {
                MainUserControl.LogError(CLASS_NAME, " SetFocusOnThisControl", exp);
            }
        }

        /// <summary>
        /// Event handler that fires when the processing needs to be shown in tab control
        /// </summary>
        protected void View_OnShowProcessing()
        {
            try
            {
                // The tab control is disabled only when the host subscribes, so tabs cannot be
                // switched while a view loads. View_OnHideProcessing enables it again.
                if (OnShowProcessing != null)
                {
                    IsBusy = true;

                    if (ObjTabControlPresenter != null && null != ObjTabControlPresenter.m_objectToViewType)
                    {
                        OnShowProcessing(ObjTabControlPresenter.m_objectToViewType.Name);
                    }

                    EnableTabControl(false);
                }
            }
            catch (Exception exp)
            {
                MainUserControl.LogError(CLASS_NAME, "View_OnShowProcessing", exp);
            }
        }

        

        #region CommentsView events

        /// <summary>
        /// get the comment
        /// </summary>
        /// <returns>comment</returns>
        protected virtual string CommentsView_OnGetComments()
        {
            try
            {
                // Null when no host is attached or the host's handler fails.
                if (OnGetComments != null)
                {
                    return OnGetComments();
                }
            }
            catch (Exception exp)
            {
                MainUserControl.LogError(CLASS_NAME, "CommentsView_OnGetComments", exp);
            }

            return null;
        }

        /// <summary>
        /// submit the comment.
        /// </summary>
        /// <param name="p_commentText">comment</param>
        protected virtual void CommentsView_OnSubmitComments(string p_commentText)
        {
            try
            {
                // The comment is dropped when no host is attached. Host failures are logged, not
                // rethrown.
                if (OnSubmitComments != null)
                {
                    OnSubmitComments(p_commentText);
                }
            }
            catch (Exception exp)
            {
                MainUserControl.LogError(CLASS_NAME, "CommentsView_OnSubmitComments", exp);
            }
            finally
            {
                p_commentText = null;
            }
        }
        #endregion

        #region EmailHopView

        /// <summary>
        /// gets the details of the IP.
        /// </summary>
        /// <param name="p_IP">IP</param>
        /// <returns>IP details</returns>
        protected virtual IPDetails EmailHopView_OnGetIPDetails(string p_IP)
        {
            IPDetails strIpDetails = null;

            try
            {
                // Null when no host is attached or the lookup fails.
                if (OnGetIPDetails != null)
                {
                    strIpDetails = OnGetIPDetails(p_IP);
                }
            }
            catch (Exception exp)
            {
                MainUserControl.LogError(CLASS_NAME, " EmailHopView_OnGetIPDetails ", exp);
            }

            return strIpDetails;
        }

        #endregion

        /// <summary>
        /// This method handles the request item event fired by the ViewUserControl or by its subsequent views
        /// </summary>
        /// <param name="p_ItemId">An attachment of mail id</param>
        /// <returns>An object</returns>
        protected object SysPreviewTabControl_OnRequestItem(object p_ItemId)
        {
            try
            {
                // The same handler is hooked to the presenter and to every view, so item requests
                // from either reach the host's OnRequestItem. Null when no host is attached.
                if (OnRequestItem != null)
                {
                    return OnRequestItem(p_ItemId);
                }
            }
             catch (Exception exp)
            {
                MainUserControl.LogError(CLASS_NAME, "SysPreviewTabControl_OnRequestItem", exp);
            }
            finally
            {
                p_ItemId = null;
            }

            return null;
        }

        /// <summary>
        /// This method handles the request tag description event fired by the ViewUserControl or by its subsequent views
        /// </summary>
        /// <param name="TagName"></param>
        /// <param name="p_ItemId">An attachment of mail id</param>
        /// <returns>An object</returns>
        protected Dictionary<string, string> SysPreviewTabControl_OnRequestTagDescription(string TagName, object p_ItemId)
        {
            try
            {
                // Null when no host is attached or the host's handler fails.
                if (OnRequestTagDescription != null)
                {
                    return OnRequestTagDescription(TagName, p_ItemId);
                }
            }
            catch (Exception exp)
            {
                MainUserControl.LogError(CLASS_NAME, "SysPreviewTabControl_OnRequestTagDescription", exp);
            }
            finally
            {
                p_ItemId = null;
            }

            return null;
        }
        #endregion
        #endregion

        #region Language Handling


        /// <summary>
        /// Method to invoke while changing the language
        /// </summary>
        /// <param name="p_language"></param>
        public void OnLanguageChanged(string p_language)
        {
            try
            {
                if (InvokeRequired)
                {
                    // Runs on the UI thread and waits for the language change to finish.
                    Invoke(new delegate_LanguageChanged(OnLanguageChanged), p_language);
                    return;
                }

                TabControl.TabPageCollection tabPages = null;

                try
                {
                    // Disables the tab control while the pages are refreshed. The finally below
                    // enables it again, even on the early return.
                    View_OnShowProcessing();

                    // Set before the pages are visited, so their refresh runs under the new
                    // language. The setting is static and applies to every control.
                    ResourceMapper.SelectedLanguage = p_language;
                   
                    if (m_tabControl.TabPages == null)
                    {
                        return;
                    }

                    tabPages = m_tabControl.TabPages;

                    // Only pages currently shown are visited. A hidden view is not told of the
                    // change, though its tab text reads the current language when the tab is shown
                    // again.
                    foreach (TabPage tabPage in tabPages)
                    {
                        ViewUserControl objViewUserControl = null;
                        TabPageInfo objTabPageInfo = null;

                        try
                        {
                            if (0 < tabPage.Controls.Count && tabPage.Controls[0] is ViewUserControl)
                            {
                                objViewUserControl = tabPage.Controls[0] as ViewUserControl;

                                objTabPageInfo = m_objTabPagesInfo.GetInfo(objViewUserControl.Name);

                                if (objTabPageInfo != null)
                                {
                                    // A properties view is reloaded instead of receiving
                                    // OnLanguageChanged, and only if it was already loaded. An
                                    // unloaded one picks up the language on its first load.
                                    if (objViewUserControl is PropertiesView)
                                    {
                                        //Due to display of column names have to do.
                                        if (objViewUserControl.IsViewAlreadyLoaded)
                                        {
                                            //Reloading it keeps the selected tab the one remembered
                                            ViewUserControl objSelectedView = m_previouslySelectedTab;
                                            objViewUserControl.IsViewAlreadyLoaded = false;
                                            OnTabChanged(objViewUserControl);
                                            // OnTabChanged overwrote the remembered tab with this
                                            // view, so the user's selection is put back.
                                            m_previouslySelectedTab = objSelectedView;
                                        }
                                    }
                                    else
                                    {
                                        objTabPageInfo.TabPageContents.OnLanguageChanged();
                                    } 

                                    // DisplayName reads the resource again, so the tab text
                                    // follows the new language.
                                    tabPage.Text = objTabPageInfo.DisplayName;
                                }
                            }
                        }
                        catch (Exception exp)
                        {
                            MainUserControl.LogError(CLASS_NAME, "OnLanguageChanged, foreach loop: m_tabControl.TabPages", exp);
                        }
                        finally
                        {
                            objViewUserControl = null;
                            objTabPageInfo = null;
                        }
                    }
                }
                catch (Exception exp)
                {
                    MainUserControl.LogError(CLASS_NAME, "OnLanguageChanged", exp);
                }
                finally
                {
                    tabPages = null;
                    // In the finally, so the tab control is enabled again even when refreshing a
                    // page fails.
                    View_OnHideProcessing();
                }
            }
            catch (Exception exp)
            {
                MainUserControl.LogError(CLASS_NAME, "OnLanguageChanged", exp);
            }
        }



        #endregion

        #region UI Related


        /// <summary>
        /// Refreshes the control
        /// </summary>
        public void RefreshControl()
        {
            if (InvokeRequired)
            {
                // Runs on the UI thread and waits for the refresh.
                Invoke(new delegate_UIChanges(RefreshControl));
                return;
            }

            if (m_tabControl.TabPages != null)
            {
                foreach (TabPage objTabPage in m_tabControl.TabPages)
                {
                    objTabPage.Refresh();
                }

                m_tabControl.Refresh();
            }
        }
        #endregion

        #region IDisposable Members
        /// <summary>
        /// Called internally or by the derived class indicates that the object is disposed
        /// or in the process of getting disposed
        /// </summary>
        /// <param name="disposing">true if called explicitly by the developer
        /// false if called by the destructor implementation</param>

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            try
            {
                // A derived Dispose may already have run DisposeTabs. This pass then finds the
                // pages cleared and the dictionary released.
                DisposeTabs();
            }
            catch (Exception exp)
            {
                MainUserControl.LogError(CLASS_NAME, " Dispose", exp);
            }
            base.Dispose(disposing);
        }

        #endregion
        #region Component Designer Variables

        /// <summary>
        /// m_objTabPagesInfo, Holds the information of all the tab pages
        /// </summary>
        private TabPagesInformation m_objTabPagesInfo;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.TabPage tabPageNormalMailView;
        private System.Windows.Forms.TabPage tabPageMailPropertiesView;
        private System.Windows.Forms.TabPage tabPageHexView;
        internal NormalMailView m_normalMailView;
        internal HexView m_hexView;
        /// <summary>
        /// Visible to derived controls so they can add their own pages before initTabPages
        /// registers them.
        /// </summary>
        protected internal FlatTabControl m_tabControl;
        private System.Windows.Forms.TabPage tabPageCommentsView;
        internal CommentsView m_commentsView;
        internal PropertiesView m_mailPropertiesView;

        #endregion
        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support 
        /// - do not modify the contents of this method
        /// with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_tabControl = new FlatTabControl();
            this.tabPageNormalMailView = new System.Windows.Forms.TabPage();
            this.m_normalMailView = new NormalMailView();
            this.tabPageHexView = new System.Windows.Forms.TabPage();
            this.m_hexView = new HexView();
            this.tabPageMailPropertiesView = new System.Windows.Forms.TabPage();
            this.m_mailPropertiesView = new PropertiesView();
            this.tabPageCommentsView = new System.Windows.Forms.TabPage();
            this.m_commentsView = new CommentsView();
            this.m_tabControl.SuspendLayout();
            this.tabPageNormalMailView.SuspendLayout();
            this.tabPageHexView.SuspendLayout();
            this.tabPageMailPropertiesView.SuspendLayout();
            this.tabPageCommentsView.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_tabControl
            // 
            this.m_tabControl.Controls.Add(this.tabPageNormalMailView);
            this.m_tabControl.Controls.Add(this.tabPageHexView);
            this.m_tabControl.Controls.Add(this.tabPageMailPropertiesView);
            this.m_tabControl.Controls.Add(this.tabPageCommentsView);
            this.m_tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_tabControl.ItemSize = new System.Drawing.Size(70, 30);
            this.m_tabControl.Location = new System.Drawing.Point(0, 0);
            this.m_tabControl.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
            this.m_tabControl.Name = "m_tabControl";
            this.m_tabControl.Padding = new System.Drawing.Point(0, 0);
            this.m_tabControl.SelectedIndex = 0;
            this.m_tabControl.Size = new System.Drawing.Size(532, 328);
            this.m_tabControl.TabIndex = 0;
            this.m_tabControl.TabPagesStyle = SysFramework.Tools.SysStatusStrip.FlatTabControls.TabPageStyle.Image;
            this.m_tabControl.SelectedIndexChanged += new System.EventHandler(this.m_tabControl_SelectedIndexChanged);
            // 
            // tabPageNormalMailView
            // 
            this.tabPageNormalMailView.BackColor = System.Drawing.Color.Transparent;
            this.tabPageNormalMailView.Controls.Add(this.m_normalMailView);
            this.tabPageNormalMailView.Location = new System.Drawing.Point(4, 34);
            this.tabPageNormalMailView.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
            this.tabPageNormalMailView.Name = "tabPageNormalMailView";
            this.tabPageNormalMailView.Size = new System.Drawing.Size(524, 290);
            this.tabPageNormalMailView.TabIndex = 0;
            this.tabPageNormalMailView.Text = "NormalMailView";
            this.tabPageNormalMailView.UseVisualStyleBackColor = true;
            // 
            // m_normalMailView
            // 
            this.m_normalMailView.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(190)))), ((int)(((byte)(218)))), ((int)(((byte)(255)))));
            this.m_normalMailView.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.m_normalMailView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_normalMailView.IsViewAlreadyLoaded = false;
            this.m_normalMailView.Location = new System.Drawing.Point(0, 0);
            this.m_normalMailView.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
            this.m_normalMailView.Name = "m_normalMailView";
            this.m_normalMailView.Size = new System.Drawing.Size(524, 290);
            this.m_normalMailView.TabIndex = 0;
            this.m_normalMailView.ViewContainer = null;
            this.m_normalMailView.ViewParent = null;
            // 
            // tabPageHexView
            // 
            this.tabPageHexView.BackColor = System.Drawing.Color.Transparent;
            this.tabPageHexView.Controls.Add(this.m_hexView);
            this.tabPageHexView.Location = new System.Drawing.Point(4, 34);
            this.tabPageHexView.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
            this.tabPageHexView.Name = "tabPageHexView";
            this.tabPageHexView.Size = new System.Drawing.Size(524, 290);
            this.tabPageHexView.TabIndex = 2;
            this.tabPageHexView.Text = "HexView";
            this.tabPageHexView.UseVisualStyleBackColor = true;
            // 
            // m_hexView
            // 
            this.m_hexView.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(190)))), ((int)(((byte)(218)))), ((int)(((byte)(255)))));
            this.m_hexView.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.m_hexView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_hexView.IsViewAlreadyLoaded = false;
            this.m_hexView.Location = new System.Drawing.Point(0, 0);
            this.m_hexView.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
            this.m_hexView.Name = "m_hexView";
            this.m_hexView.Size = new System.Drawing.Size(524, 290);
            this.m_hexView.TabIndex = 0;
            this.m_hexView.ViewContainer = null;
            this.m_hexView.ViewParent = null;
            // 
            // tabPageMailPropertiesView
            // 
            this.tabPageMailPropertiesView.BackColor = System.Drawing.Color.Transparent;
            this.tabPageMailPropertiesView.Controls.Add(this.m_mailPropertiesView);
            this.tabPageMailPropertiesView.Location = new System.Drawing.Point(4, 34);
            this.tabPageMailPropertiesView.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
            this.tabPageMailPropertiesView.Name = "tabPageMailPropertiesView";
            this.tabPageMailPropertiesView.Size = new System.Drawing.Size(524, 290);
            this.tabPageMailPropertiesView.TabIndex = 1;
            this.tabPageMailPropertiesView.Text = "MailPropertiesView";
            this.tabPageMailPropertiesView.UseVisualStyleBackColor = true;
            // 
            // m_mailPropertiesView
            // 
            this.m_mailPropertiesView.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(190)))), ((int)(((byte)(218)))), ((int)(((byte)(255)))));
            this.m_mailPropertiesView.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.m_mailPropertiesView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_mailPropertiesView.IsViewAlreadyLoaded = false;
            this.m_mailPropertiesView.Location = new System.Drawing.Point(0, 0);
            this.m_mailPropertiesView.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
            this.m_mailPropertiesView.Name = "m_mailPropertiesView";
            this.m_mailPropertiesView.Size = new System.Drawing.Size(524, 290);
            this.m_mailPropertiesView.TabIndex = 0;
            this.m_mailPropertiesView.ViewContainer = null;
            this.m_mailPropertiesView.ViewParent = null;
            // 
            // tabPageCommentsView
            // 
            this.tabPageCommentsView.BackColor = System.Drawing.Color.Transparent;
            this.tabPageCommentsView.Controls.Add(this.m_commentsView);
            this.tabPageCommentsView.Location = new System.Drawing.Point(4, 34);
            this.tabPageCommentsView.Margin = new System.Windows.Forms.Padding(0);
            this.tabPageCommentsView.Name = "tabPageCommentsView";
            this.tabPageCommentsView.Size = new System.Drawing.Size(524, 290);
            this.tabPageCommentsView.TabIndex = 3;
            this.tabPageCommentsView.Text = "tabPageCommentsView";
            this.tabPageCommentsView.UseVisualStyleBackColor = true;
            // 
            // m_commentsView
            // 
            this.m_commentsView.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(190)))), ((int)(((byte)(218)))), ((int)(((byte)(255)))));
            this.m_commentsView.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.m_commentsView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_commentsView.IsViewAlreadyLoaded = false;
            this.m_commentsView.Location = new System.Drawing.Point(0, 0);
            this.m_commentsView.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
            this.m_commentsView.Name = "m_commentsView";
            this.m_commentsView.Size = new System.Drawing.Size(524, 290);
            this.m_commentsView.TabIndex = 0;
            this.m_commentsView.ViewContainer = null;
            this.m_commentsView.ViewParent = null;
            // 
            // SysPreviewTabControl
            // 
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.m_tabControl);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "SysPreviewTabControl";
            this.Size = new System.Drawing.Size(532, 328);
            this.Load += new System.EventHandler(this.SysPreviewTabControl_Load);
            this.m_tabControl.ResumeLayout(false);
            this.tabPageNormalMailView.ResumeLayout(false);
            this.tabPageHexView.ResumeLayout(false);
            this.tabPageMailPropertiesView.ResumeLayout(false);
            this.tabPageCommentsView.ResumeLayout(false);
            this.ResumeLayout(false);

        }
#endregion

#region Properties

        #region Public Properties

        /// <summary>
        /// Property to set CompanyName to the User Control
        /// </summary>
        public string CompanyName
        {
            // Backed by static MessageClass state, as are the properties below. A value set
            // through one control is seen by every control.
            get
            {
                return MessageClass.CompanyName;
            }
            set
            {
                MessageClass.CompanyName = value;
            }
        }

        /// <summary>
        /// Property to set ProductName to the User Control
        /// </summary>
        public string ProductName
        {
            get
            {
                return MessageClass.ProductName;
            }
            set
            {
                MessageClass.ProductName = value;
            }
        }

        /// <summary>
        /// Property to set ProductVersion to the User Control
        /// </summary>
        public string ProductVersion
        {
            get
            {
                return MessageClass.ProductVersion;
            }
            set
            {
                MessageClass.ProductVersion = value;
            }
        }

        /// <summary>
        /// Property to set Previewimage file path to the User Control
        /// </summary>
        public static string Image_NoPreviewAvailableFilePath
        {
            get
            {
                return MessageClass.str_Image_NoPreviewAvailableFilePath;
            }
            set
            {
                MessageClass.str_Image_NoPreviewAvailableFilePath = value;
            }
        }

        /// <summary>
        /// Property to set Home page image file path to the User Control
        /// </summary>
        public static string Image_HomePageFilePath
        {
            get
            {
                return MessageClass.str_Image_HomePageFilePath;
            }
            set
            {
                MessageClass.str_Image_HomePageFilePath = value;
            }
        }

        /// <summary>
        /// Property to set Home page image to the User Control
        /// </summary>
        public static Bitmap Image_HomePage
        {
            get
            {
                return MessageClass.bit_Image_HomePage;
            }
            set
            {
                MessageClass.bit_Image_HomePage = value;
            }
        }

        /// <summary>
        /// Property to set IsFirstImage to the User Control
        /// </summary>
        public static Boolean IsFirstImage
        {
            get
            {
                return MessageClass.IsSatrtImage;
            }
            set
            {
                MessageClass.IsSatrtImage = value;
            }
        }

        /// <summary>
        /// Property to set ShowTagList to the User Control
        /// </summary>
        public static Boolean ShowTagList
        {
            get
            {
                return MessageClass.ShowTagListInContrl;
            }
            set
            {
                MessageClass.ShowTagListInContrl = value;
            }
        }

        /// <summary>
        /// Property to set ShowMAP to the User Control
        /// </summary>
        public static Boolean ShowMAPControl
        {
            get
            {
                return MessageClass.ShowMAPContrl;
            }
            set
            {
                MessageClass.ShowMAPContrl = value;
            }
        }

        public static String DSOFramerDllPath
        {
            get
            {
                return MessageClass.str_DSOFramerDllPath;
            }
            set
            {
                MessageClass.str_DSOFramerDllPath = value;
            }
        }

        /// <summary>
        /// Property to set the path of the preview folder.
        /// </summary>
        public static string PreviewFolderPath
        {
            get
            {
                // The two-argument constructor also writes this, so a later control constructed
                // with other paths replaces the value for all controls.
                return MessageClass.str_AppFilePreviewPath;
            }
            set
            {
                MessageClass.str_AppFilePreviewPath = value;
            }
        }

        /// <summary>
        /// Property to set the application destination path
        /// </summary>
        public static string AppDestinationPath
        {
            get
            {
                return MessageClass.str_AppDestinationPath;
            }
            set
            {
                MessageClass.str_AppDestinationPath = value;
            }
        }
       

        #endregion

        #region Private Properties

        /// <summary>
        /// Property to get the SysPreviewTabControlPresenter object
        /// </summary>
        internal SysPreviewTabControlPresenter ObjTabControlPresenter
        {
            get
            {
                return m_objTabControlPresenter;
            }
            set
            {
                // The old presenter's events are unhooked before it is replaced. Assigning null
                // leaves nothing hooked, since the registration skips a null presenter.
                if (m_objTabControlPresenter != null)
                {
                    RegisterEvents_Presenter(false);


                    m_objTabControlPresenter = null;
                }

                m_objTabControlPresenter = value;

                RegisterEvents_Presenter(true);

                
            }
        }

        /// <summary>
        /// Property to get/set whether the control is busy
        /// </summary>
        public bool IsBusy
        {
            get
            {
                return isBusy;
            }
            set
            {
                isBusy = value;
            }
        }

        /// <summary>
        /// Property to show or hide the BCC field in the mail header
        /// </summary>
        public bool Visiblity_MailHeaderBCC
        {
            // Write-only. The value is forwarded to the mail view and not kept here.
            set
            {
                if (m_normalMailView != null)
                {
                    m_normalMailView.Visiblity_MailHeaderBCC = value;
                }
            }
        }

        #endregion
#endregion

        #region TabsVisibility variables

        
        /// <summary>
        /// Used to store the visiblity of each tabs
        /// </summary>
        public class TabsVisibilityDetails
        {
            public bool NormalMailView;
            public bool HexView;
            public bool MailPropertiesView;
            public bool CommentsView;
            public bool ContactView;
            public bool AttachmentPropertiesView;
            public bool MIMEView;
            public bool HTMLView;
            public bool RTFView;
            public bool EmailHopView;
            public bool AttachmentView;
            public bool MessageHeaderView;
            public bool ContactPropertyView;
            public bool HierarchicalView;
            public bool ImportanceView;
            public bool CalendarView;
            public bool CalendarPropertiesView;
            public bool GPSLocationView;

            /// <summary>
            /// Constructor
            /// </summary>
            public TabsVisibilityDetails()
            {
                // Every flag starts true except ImportanceView, which this constructor does not
                // set and so stays false.
                NormalMailView = true;
                HexView = true;
                MailPropertiesView = true;
                CommentsView = true;
                ContactView = true;
                AttachmentPropertiesView = true;
                MIMEView = true;
                HTMLView = true;
                RTFView = true;
                EmailHopView = true;
                AttachmentView = true;
                MessageHeaderView = true;
                ContactPropertyView = true;
                HierarchicalView = true;
                CalendarView = true;
                CalendarPropertiesView = true;
                GPSLocationView = true;
            }
        }
        #endregion

        #region TabPages information

        /// <summary>
        /// Holds the information of a single tab page
        /// </summary>
        private class TabPageInfo
        {
            /// <summary>
            /// CLASS_NAME, Used for logging
            /// </summary>
            string CLASS_NAME = "TabPageInfo";

            /// <summary>
            /// A tab counts as visible until ClearAllTabs or SetTabVisiblity hides it.
            /// </summary>
            bool m_isVisible = true;

            string m_tabPageKey = string.Empty;

            string m_displayName = string.Empty;

            int m_tabIndex;

            internal ViewUserControl m_tabPageContents;

            /// <summary>
            /// Constructor which initializes the tab page info from the view
            /// </summary>
            /// <param name="p_viewUserControl">view user control</param>
            /// <param name="p_isVisible">visibility</param>
            public TabPageInfo(ViewUserControl p_viewUserControl, bool p_isVisible)
            {
                try
                {
                    // With a null view nothing is set, and visibility keeps its initial true.
                    if (p_viewUserControl != null)
                    {
                        TabPageContents = p_viewUserControl;
                        TabPageKey = p_viewUserControl.Name;
                        IsVisible = p_isVisible;
                    }
                }
                catch (Exception exp)
                {
                    MainUserControl.LogError(CLASS_NAME, "Constructor", exp);
                }
                finally
                {
                    p_viewUserControl = null;
                }
            }

            /// <summary>
            /// Property to get/set the tab index
            /// </summary>
            public int TabIndex
            {
                get
                {
                    return m_tabIndex;
                }
                set
                {
                    m_tabIndex = value;
                }
            }

            /// <summary>
            /// Property to get the display name from the resource file
            /// </summary>
            public string DisplayName
            {
                get
                {
                    // Looked up on every read rather than taken from m_displayName, so it follows
                    // a language change. For example, key "m_hexView" reads resource
                    // "TABPAGE_M_HEXVIEW".
                    return ResourceFetcher.GetString("TABPAGE_" + TabPageKey.ToUpper());
                }
            }

            /// <summary>
            /// Property to get/set the contents of the tab page
            /// </summary>
            public ViewUserControl TabPageContents
            {
                get
                {
                    return m_tabPageContents;
                }
                set
                {
                    m_tabPageContents = value;
                }
            }

            /// <summary>
            /// Property to get/set the visibility of the tab page
            /// </summary>
            internal bool IsVisible
            {
                get
                {
                    return m_isVisible;
                }
                set
                {
                    m_isVisible = value;
                }
            }

            /// <summary>
            /// Property to get/set the key of the tab page
            /// </summary>
            internal string TabPageKey
            {
                get
                {
                    return m_tabPageKey;
                }
                set
                {
                    m_tabPageKey = value;
                    m_displayName = ResourceFetcher.GetString("TABPAGE_" + m_tabPageKey.ToUpper());
                }
            }

            /// <summary>
            /// Dispose the contents of the tab page
            /// </summary>
            public void DisposeContents()
            {
                try
                {
                    // The reference is dropped even when Dispose fails.
                    if (m_tabPageContents != null)
                    {
                        m_tabPageContents.Dispose();
                    }
                }
                catch (Exception exp)
                {
                    MainUserControl.LogError(CLASS_NAME, "Constructor", exp);
                }
                finally
                {
                    m_tabPageContents = null;
                }
            }
        }

        /// <summary>
        /// Holds the information of all the tab pages
        /// </summary>
        private class TabPagesInformation : IDisposable
        {
            /// <summary>
            /// CLASS_NAME, Used for logging
            /// </summary>
            string CLASS_NAME = "TabPagesInformation";

            Dictionary<string, TabPageInfo> m_tabPageInformationDictionary;

            /// <summary>
            /// Property to get the dictionary of tab page information
            /// </summary>
            public Dictionary<string, TabPageInfo> TabPageInformationDictionary
            {
                get
                {
                    return m_tabPageInformationDictionary;
                }
            }

            /// <summary>
            /// Add the tab page info of a visible view
            /// </summary>
            /// <param name="p_viewUserControl">view user control</param>
            /// <returns>tab page info</returns>
            internal TabPageInfo AddTabPageInfo(ViewUserControl p_viewUserControl)
            {
                // Every tab registered by initTabPages starts visible.
                return AddTabPageInfo(p_viewUserControl, true);
            }

            /// <summary>
            /// Add the tab page info of a view
            /// </summary>
            /// <param name="p_viewUserControl">view user control</param>
            /// <param name="p_isVisible">visibility</param>
            /// <returns>tab page info</returns>
            internal TabPageInfo AddTabPageInfo(ViewUserControl p_viewUserControl, bool p_isVisible)
            {
                TabPageInfo objTabPageInfo = null;

                try
                {
                    objTabPageInfo = new TabPageInfo(p_viewUserControl, p_isVisible);
                    AddTabPageInfo(objTabPageInfo);
                }
                catch (Exception exp)
                {
                    MainUserControl.LogError(CLASS_NAME, "AddTabPageInfo", exp);
                }

                return objTabPageInfo;
            }

            /// <summary>
            /// Add the tab page info in the dictionary
            /// </summary>
            /// <param name="p_tabPageInfo">tab page info</param>
            internal void AddTabPageInfo(TabPageInfo p_tabPageInfo)
            {
                try
                {
                    if (m_tabPageInformationDictionary == null)
                    {
                        m_tabPageInformationDictionary = new Dictionary<string, TabPageInfo>();
                    }

                    // A later view with the same Name replaces the earlier entry, so two views
                    // with one Name share a single tab entry.
                    if (m_tabPageInformationDictionary.ContainsKey(p_tabPageInfo.TabPageKey))
                    {
                        m_tabPageInformationDictionary.Remove(p_tabPageInfo.TabPageKey);
                    }

                    m_tabPageInformationDictionary.Add(p_tabPageInfo.TabPageKey, p_tabPageInfo);
                }
                catch (Exception exp)
                {
                    MainUserControl.LogError(CLASS_NAME, "AddTabPageInfo", exp);
                }
                finally
                {
                    p_tabPageInfo = null;
                }
            }

            /// <summary>
            /// Get the tab page info
            /// </summary>
            /// <param name="p_tabPageKey">tab page key</param>
            /// <returns>tab page info</returns>
            internal TabPageInfo GetInfo(string p_tabPageKey)
            {
                try
                {
                    // Before the first add the dictionary is null. The failure is logged and null
                    // returned, as for an unknown key.
                    if (m_tabPageInformationDictionary.ContainsKey(p_tabPageKey))
                    {
                        return m_tabPageInformationDictionary[p_tabPageKey];
                    }
                }
                catch (Exception exp)
                {
                    MainUserControl.LogError(CLASS_NAME, "GetInfo", exp);
                }

                return null;
            }

            /// <summary>
            /// Get the visibility of the tab page
            /// </summary>
            /// <param name="p_tabPageKey">tab page key</param>
            /// <returns>true if visible</returns>
            internal bool VisibleState(string p_tabPageKey)
            {
                try
                {
                    // False for an unknown key or before any tab was added.
                    if (m_tabPageInformationDictionary.ContainsKey(p_tabPageKey))
                    {
                        return m_tabPageInformationDictionary[p_tabPageKey].IsVisible;
                    }
                }
                catch (Exception exp)
                {
                    MainUserControl.LogError(CLASS_NAME, "VisibleState", exp);
                }

                return false;
            }

            /// <summary>
            /// Clears the tab page information
            /// </summary>
            public void Dispose()
            {
                // Only the entries are cleared. The views they pointed to are not disposed here.
                if (m_tabPageInformationDictionary != null)
                {
                    m_tabPageInformationDictionary.Clear();
                }

                if (TabPageInformationDictionary != null)
                {
                    TabPageInformationDictionary.Clear();
                }
            }
        }

        #endregion

        #region TabPages Visibility properties

        /// <summary>
        /// Property to show/hide the Normal mail View
        /// </summary>
        [Category("NormalMailView")]
        [Description("Select true if you want to show the Normal Mail View")]
        public bool ShowNormalMailView
        {
            set
            {
                // Takes effect at once. In SysMailPreviewTabControl the Load handler later
                // rebuilds the tabs from TabsVisibility, replacing a value set before loading.
                String strTagName = Convert.ToString(m_normalMailView.Name);

                SetTabVisiblity(strTagName, value);
            }

            get
            {
                // True before init has registered the tabs.
                String strTagName = Convert.ToString(m_normalMailView.Name);

                return GetTabVisiblity(strTagName);
            }
        }

        [Description("Display can be changed from resource file")]
        [PropertyTab("TabPagesInfo")]
        [Category("NormalMailView")]
        public string NormalMailView_DisplayName
        {
            get
            {
                string strTagName = Convert.ToString(m_normalMailView.Name);

                return GetTabDisplayName(strTagName);
            }
        }

        /// <summary>
        /// Property to show/hide the Hex View
        /// </summary>
        [PropertyTab("TabPagesInfo")]
        [Category("HexView")]
        [Description("Select true if you want to show the Hex Mail View")]
        public bool ShowHexView
        {
            set
            {
                String strTagName = Convert.ToString(m_hexView.Name);

                SetTabVisiblity(strTagName, value);
            }

            get
            {
                String strTagName = Convert.ToString(m_hexView.Name);

                return GetTabVisiblity(strTagName);
            }
        }

        [Category("HexView")]
        [PropertyTab("TabPagesInfo")]
        [Description("Display can be changed from resource file")]
        public string HexView_DisplayName
        {
            get
            {
                string strTagName = Convert.ToString(m_hexView.Name);

                return GetTabDisplayName(strTagName);
            }
        }

        /// <summary>
        /// Property to show/hide the Properties View
        /// </summary>
        [Category("MailPropertiesView")]
        [Description("Select true if you want to show the Properties View")]
        public bool ShowMailPropertiesView
        {
            set
            {
                String strTagName = Convert.ToString(m_mailPropertiesView.Name);

                SetTabVisiblity(strTagName, value);
            }
            get
            {
                String strTagName = Convert.ToString(m_mailPropertiesView.Name);

                return GetTabVisiblity(strTagName);
            }
        }

        [Category("MailPropertiesView")]
        [Description("Display can be changed from resource file")]
        public string MailPropertiesView_DisplayName
        {
            get
            {
                string strTagName = Convert.ToString(m_mailPropertiesView.Name);

                return GetTabDisplayName(strTagName);
            }
        }


        #region CommentsView

        /// <summary>
        /// Property to show/hide the Comments View
        /// </summary>
        [Description("Select true if you want to show the Properties View")]
        [Category("CommentsView")]
        public bool ShowCommentsView
        {
            set
            {
                String strTagName = Convert.ToString(m_commentsView.Name);

                SetTabVisiblity(strTagName, value);
            }
            get
            {
                String strTagName = Convert.ToString(m_commentsView.Name);

                return GetTabVisiblity(strTagName);
            }
        }

        [Category("CommentsView")]
        [Description("Display can be changed from resource file")]
        public string CommentsView_DisplayName
        {
            get
            {
                string strTagName = Convert.ToString(m_commentsView.Name);

                return GetTabDisplayName(strTagName);
            }
        }       
        #endregion
        #endregion
    }
}
