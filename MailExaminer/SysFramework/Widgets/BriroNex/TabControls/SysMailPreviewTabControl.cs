/*
 * Extends the base preview tab control with attachment, e-mail hop, importance and hierarchical
 * tabs, and gives it a mail presenter. Both constructors run init, which builds the four extra
 * pages, sets the presenter and then calls initTabPages. On Load, and on each ShowTabs call, all
 * tabs are cleared and re-added according to the visibility flags. The selection handler then
 * loads the item on show into the selected tab. Errors in the constructors, init, ShowTabs and
 * Load are logged rather than thrown.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using SysFramework.Widgets.BriroNex.TabControls.Presenter;
using SysFramework.Widgets.BriroNex.TabPages.View;

namespace SysFramework.Widgets.BriroNex.TabControls
{
    /// <summary>
    /// <para>Module: BriroNex : TabPage</para>
    /// 
    /// <para>Description: the mail preview: the mail, hex, properties and comments tabs, with the attachments, e-mail hop,
    /// importance and folder tabs</para>
    /// </summary>
    public class SysMailPreviewTabControl : SysPreviewTabControl
    {
        #region Class Members
        /// <summary>
        /// The constructors set this before init, so errors logged there carry a name. init then
        /// replaces it with the runtime type name.
        /// </summary>
        string CLASS_NAME;

        /// <summary>
        /// Null until set. ShowTabs uses it when given no details, and falls back to defaults after
        /// it.
        /// </summary>
        private TabsVisibilityDetails m_TabsVisibility = null;

        private TabPage tabPageAttachment;
        private AttachmentView m_mailAttachmentView;
        private TabPage tabPageEmailHop;
        private EmailHopView m_emailHopView;
        private TabPage tabPageImportance;
        private MailImportanceView m_mailImportanceView;
        private TabPage tpHierarchicalView;
        private HierarchicalView m_hierarchicalView;
        #endregion

        #region Properties

        /// <summary>
        /// Property Added: To Save Tab visiblity Detail
        /// </summary>
        public TabsVisibilityDetails TabsVisibility
        {
            get { return m_TabsVisibility; }
            set { m_TabsVisibility = value; }
        }

        [Category("AttachmentView")]
        [Description("Determines if splitter is vertical or horizontal.")]
        public System.Windows.Forms.Orientation SplitterOrientation
        {
            // Reads and writes the attachment view's split container directly, so
            // InitializeComponent must already have built that view.
            get { return m_mailAttachmentView.m_nonFlickerSplitContainer.Orientation; }
            set { m_mailAttachmentView.m_nonFlickerSplitContainer.Orientation = value; }
        }

        #endregion

        /// <summary>
        ///  SysMailPreviewTabControl
        /// </summary>
        public SysMailPreviewTabControl()
        {
            CLASS_NAME = "SysMailPreviewTabControl";
            try
            {
                // init logs its own errors, so this catch only sees failures outside init's own
                // try block.
                init();
            }
            catch (Exception ex)
            {
                MainUserControl.LogError(CLASS_NAME, "Constructor", ex);
            }
        }

        /// <summary>
        /// Both paths are handed to the base class before the tabs are built.
        /// </summary>
        public SysMailPreviewTabControl(string p_AppDestinationPath, string p_PreviewFolderPath)
            : base(p_AppDestinationPath, p_PreviewFolderPath)
        {
            CLASS_NAME = "SysMailPreviewTabControl";
            try
            {
                init();
            }
            catch (Exception ex)
            {
                MainUserControl.LogError(CLASS_NAME, "Constructor", ex);
            }
        }

        private void init()
        {
            try
            {
                // Uses the runtime type name, so a subclass logs under its own name.
                CLASS_NAME = Convert.ToString(this.GetType().Name);
                // The pages are created here before the presenter is set and before initTabPages
                // runs.
                InitializeComponent();
                ObjTabControlPresenter = new SysMailPreviewTabControlPresenter();

                initTabPages();
            }
            catch (Exception ex)
            {
                MainUserControl.LogError(CLASS_NAME, "init", ex);
            }
        }

        /// <summary>
        /// Shows the mail tabs according to the given visibility details
        /// </summary>
        public void ShowTabs(TabsVisibilityDetails p_TabsVisibility)
        {
            try
            {
                // Clearing first means only the tabs flagged below end up shown.
                ClearAllTabs();

                // A null argument falls back to the stored TabsVisibility, and then to a new
                // default TabsVisibilityDetails.
                if (p_TabsVisibility == null)
                    p_TabsVisibility = TabsVisibility ?? new TabsVisibilityDetails();

                // Each view is named by its Name, the name AddTabPage gave it.
                SetTabVisiblity(m_normalMailView.Name, p_TabsVisibility.NormalMailView);
                SetTabVisiblity(m_hexView.Name, p_TabsVisibility.HexView);
                SetTabVisiblity(m_mailPropertiesView.Name, p_TabsVisibility.MailPropertiesView);
                SetTabVisiblity(m_mailAttachmentView.Name, p_TabsVisibility.AttachmentView);
                SetTabVisiblity(m_emailHopView.Name, p_TabsVisibility.EmailHopView);
                SetTabVisiblity(m_mailImportanceView.Name, p_TabsVisibility.ImportanceView);
                SetTabVisiblity(m_hierarchicalView.Name, p_TabsVisibility.HierarchicalView);
                SetTabVisiblity(m_commentsView.Name, p_TabsVisibility.CommentsView);

                // Runs the selection handler with null arguments so the item on show is loaded
                // into whichever tab is now selected.
                m_tabControl_SelectedIndexChanged(null, null);
            }
            catch (Exception e)
            {
                MainUserControl.LogError(CLASS_NAME, "ShowTabs", e);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) //not from the finalizer's thread
            {
                // The tabs are disposed first, then every child control, then the base class.
                DisposeTabs();
                DisposeAll(this.Controls);
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Init Forms
        /// </summary>
        private void InitializeComponent()
        {
            tabPageAttachment = new TabPage();
            m_mailAttachmentView = new AttachmentView();
            tabPageEmailHop = new TabPage();
            m_emailHopView = new EmailHopView();
            tabPageImportance = new TabPage();
            m_mailImportanceView = new MailImportanceView();
            tpHierarchicalView = new TabPage();
            m_hierarchicalView = new HierarchicalView();
            m_tabControl.SuspendLayout();
            this.SuspendLayout();
            AddTabPage(tabPageAttachment, "tabPageAttachment", m_mailAttachmentView, "m_mailAttachmentView");
            AddTabPage(tabPageEmailHop, "tabPageEmailHop", m_emailHopView, "m_emailHopView");
            AddTabPage(tabPageImportance, "tabPageImportance", m_mailImportanceView, "m_mailImportanceView");
            AddTabPage(tpHierarchicalView, "tpHierarchicalView", m_hierarchicalView, "m_hierarchicalView");
            Name = "SysMailPreviewTabControl";
            this.Load += new EventHandler(SysMailPreviewTabControl_Load);
            m_tabControl.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Docks the view to fill the page, marks it as not loaded, clears its container and
        /// parent, and adds the page to m_tabControl. The order of the calls in InitializeComponent
        /// is the order the pages are added.
        /// </summary>
        private void AddTabPage(TabPage p_objPage, string p_strPageName, ViewUserControl p_objView, string p_strViewName)
        {
            p_objView.BackgroundImageLayout = ImageLayout.Stretch;
            p_objView.Dock = DockStyle.Fill;
            p_objView.IsViewAlreadyLoaded = false;
            p_objView.Margin = new Padding(0);
            p_objView.Name = p_strViewName;
            p_objView.ViewContainer = null;
            p_objView.ViewParent = null;
            p_objPage.Controls.Add(p_objView);
            p_objPage.Name = p_strPageName;
            p_objPage.Padding = new Padding(3);
            p_objPage.UseVisualStyleBackColor = true;
            m_tabControl.Controls.Add(p_objPage);
        }

        /// <summary>
        /// Shows the configured tabs when the control loads
        /// </summary>
        void SysMailPreviewTabControl_Load(object sender, EventArgs e)
        {
            try
            {
                // The tab strip is hidden while ShowTabs clears and re-adds the tabs, so that
                // rebuild is not seen. ShowTabs catches its own errors, so the strip is shown
                // again afterwards.
                this.m_tabControl.Visible = false;
                ShowTabs(m_TabsVisibility);
                this.m_tabControl.Visible = true;
            }
            catch (Exception ex)
            {
                MainUserControl.LogError(CLASS_NAME, "SysMailPreviewTabControl_Load", ex);
            }
        }
    }
}
