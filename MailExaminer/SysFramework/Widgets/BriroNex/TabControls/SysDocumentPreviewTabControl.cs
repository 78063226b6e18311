/*
 * Document preview tab control. It builds its pages, attaches document-specific presenters, and
 * decides which tabs are visible. Visibility is keyed by each view's Name string and passed to the
 * base class's visibility helpers. On Load, the control applies the TabsVisibilityDetails it was
 * given, or a default set if none was given. Every step logs exceptions instead of rethrowing
 * them, so a failure leaves the control partly set up rather than breaking the caller.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

using Logger;
using SysFramework.Tools.SysMVPCommon;
using TORTEZA.DalvoNix;

using SysFramework.Widgets.BriroNex.TabPages.Presenter;
using SysFramework.Widgets.BriroNex.TabControls.Presenter;
using SysFramework.Widgets.BriroNex.TabPages.View;

namespace SysFramework.Widgets.BriroNex.TabControls
{
    public partial class SysDocumentPreviewTabControl : SysPreviewTabControl
    {
        private string CLASS_NAME = "SysDocumentPreviewTabControl";
        /// <summary>
        /// Read only when the control loads. A null value makes ShowTabs use its default tab set.
        /// </summary>
        private TabsVisibilityDetails m_TabsVisibility = null;
        public TabsVisibilityDetails TabsVisibility
        {
            get { return m_TabsVisibility; }
            set { m_TabsVisibility = value; }
        }
        /// <summary>
        /// The tab is identified by the view's designer Name, "m_documentPropertiesView". Renaming
        /// that view changes which entry this property reads and writes.
        /// </summary>
        [Category("DocumentPropertiesView"),
           Description("Select true if you want to show the Properties View")
        ]
        public bool ShowAttachmentPropertiesView
        {
            get
            {
                string l_Value = Convert.ToString(m_documentPropertiesView.Name);

                return GetTabVisiblity(l_Value);
            }
            set
            {
                string l_Value = Convert.ToString(m_documentPropertiesView.Name);

                SetTabVisiblity(l_Value, value);
            }
        }
        /// <summary>
        /// Read-only property. The text comes from the base lookup keyed by the same view name.
        /// </summary>
        [Category("DocumentPropertiesView"),
           Description("Display can be changed from resource file")
        ]
        public string AttachmentPropertiesView_DisplayName
        {
            get
            {
                string l_Value = Convert.ToString(m_documentPropertiesView.Name);

                return GetTabDisplayName(l_Value);
            }
        }
        [Category("NormalDocumentView"),
            Description("Select true if you want to show the Properties View")
        ]
        public bool ShowNormalAttachmentView
        {
            get
            {
                string l_Value = Convert.ToString(m_normalDocumentView.Name);
                return GetTabVisiblity(l_Value);
            }
            set
            {
                string l_Value = Convert.ToString(m_normalDocumentView.Name);

                SetTabVisiblity(l_Value, value);
            }
        }
        [Category("NormalDocumentView"),
           Description("Display can be changed from resource file")
        ]
        public string NormalDocumentView_DisplayName
        {
            get
            {
                string l_Value = Convert.ToString(m_normalDocumentView.Name);

                return GetTabDisplayName(l_Value);
            }
        }
        /// <summary>
        /// Clears every tab, then shows the document, properties, hex and comments tabs and hides
        /// both mail tabs.
        /// </summary>
        private void ShowAllMailTabsWithComments()
        {
            ClearAllPreviewTabs();

            SetTabVisiblity(m_normalDocumentView.Name, true);
            SetTabVisiblity(m_documentPropertiesView.Name, true);

            SetTabVisiblity(m_hexView.Name, true);
            SetTabVisiblity(m_normalMailView.Name, false);
            SetTabVisiblity(m_mailPropertiesView.Name, false);

            SetTabVisiblity(m_commentsView.Name, true);
        }
        /// <summary>
        /// Same as the method above, except that the comments tab keeps whatever state ClearAllTabs
        /// left.
        /// </summary>
        private void ShowAllMailTabsWithoutComments()
        {
            ClearAllPreviewTabs();

            SetTabVisiblity(m_normalDocumentView.Name, true);
            SetTabVisiblity(m_documentPropertiesView.Name, true);

            SetTabVisiblity(m_hexView.Name, true);
            SetTabVisiblity(m_normalMailView.Name, false);
            SetTabVisiblity(m_mailPropertiesView.Name, false);
        }
        /// <summary>
        /// Clearing first means any tab not named below keeps its cleared state. A null argument
        /// falls back to a default set. That set shows both document views, hex, hierarchical and
        /// GPS, and hides the mail and comments tabs.
        /// </summary>
        public void ShowTabs(TabsVisibilityDetails p_TabsVisibility)
        {
            try
            {
                ClearAllTabs();

                if (p_TabsVisibility != null)
                {
                    SetTabVisiblity(m_documentPropertiesView.Name, p_TabsVisibility.AttachmentPropertiesView);
                    SetTabVisiblity(m_normalDocumentView.Name, p_TabsVisibility.AttachmentView);
                    SetTabVisiblity(m_hexView.Name, p_TabsVisibility.HexView);
                    SetTabVisiblity(m_normalMailView.Name, false);
                    SetTabVisiblity(m_mailPropertiesView.Name, false);
                    SetTabVisiblity(m_commentsView.Name, p_TabsVisibility.CommentsView);
                    SetTabVisiblity(m_hierarchicalView.Name, p_TabsVisibility.HierarchicalView);
                    SetTabVisiblity(m_GpsLocation.Name, p_TabsVisibility.GPSLocationView);
                }
                else
                {
                    SetTabVisiblity(m_documentPropertiesView.Name, true);
                    SetTabVisiblity(m_normalDocumentView.Name, true);
                    SetTabVisiblity(m_hexView.Name, true);
                    SetTabVisiblity(m_normalMailView.Name, false);
                    SetTabVisiblity(m_mailPropertiesView.Name, false);
                    SetTabVisiblity(m_commentsView.Name, false);
                    SetTabVisiblity(m_hierarchicalView.Name, true);
                    SetTabVisiblity(m_GpsLocation.Name, true);
                }
            }
            catch (Exception l_ex)
            {
                MainUserControl.LogError(CLASS_NAME, "ShowTabs", l_ex);
            }
        }
        public SysDocumentPreviewTabControl()
        {
            CLASS_NAME = "SysDocumentPreviewTabControl";

            try
            {
                Init();
            }
            catch (Exception l_ex)
            {
                MainUserControl.LogError(CLASS_NAME, "Constructor", l_ex);
            }
        }
        /// <summary>
        /// Passes the two folder paths to the base. Init then runs the same setup as the
        /// parameterless constructor.
        /// </summary>
        public SysDocumentPreviewTabControl(string p_AppDestinationPath, string p_PreviewFolderPath)
            : base(p_AppDestinationPath, p_PreviewFolderPath)
        {
            CLASS_NAME = "SysDocumentPreviewTabControl";

            try
            {
                Init();
            }
            catch (Exception l_ex)
            {
                MainUserControl.LogError(CLASS_NAME, "Constructor", l_ex);
            }
        }
        /// <summary>
        /// InitializeComponent must run first, because m_documentPropertiesView does not exist
        /// until it does. initTabPages comes last, after both views have their presenters.
        /// </summary>
        private void Init()
        {
            try
            {
                InitializeComponent();

                ObjTabControlPresenter = new SysDocumentPreviewTabControlPresenter();

                m_documentPropertiesView.ObjViewPresenter = new DocumentPropertyViewPresenter();
                m_hexView.ObjViewPresenter = new DocumentHexViewPresenter();

                initTabPages();
            }
            catch (Exception l_ex)
            {
                MainUserControl.LogError(CLASS_NAME, "Init", l_ex);
            }
        }
        /// <summary>
        /// Public entry point for resetting all tabs, used by both Show methods above.
        /// </summary>
        public void ClearAllPreviewTabs()
        {
            ClearAllTabs();
        }
        protected override void OnPaint(PaintEventArgs pe)
        {
            base.OnPaint(pe);
        }
        /// <summary>
        /// The tab control stays hidden while pages are shown and hidden. ShowTabs catches its own
        /// errors, so the control is made visible again even when applying visibility fails.
        /// </summary>
        private void SysAttachmentPreviewTabControl_Load(object sender, EventArgs e)
        {
            try
            {
                m_tabControl.Visible = false;

                ShowTabs(m_TabsVisibility);

                m_tabControl.Visible = true;
            }
            catch (Exception l_ex)
            {
                MainUserControl.LogError(CLASS_NAME, "SysAttachmentPreviewTabControl_Load", l_ex);
            }
        }
        /// <summary>
        /// The properties view is set to null right after its first Dispose, so the second check
        /// further down skips it. The other views are disposed but keep their references. The
        /// presenter reference is only dropped.
        /// </summary>
        protected void DisposeMembers()
        {
            try
            {
                if (ObjTabControlPresenter != null)
                {
                }

                if (m_TabsVisibility != null)
                {
                    m_TabsVisibility = null;
                }
                if (m_documentPropertiesView != null)
                {
                    m_documentPropertiesView.Dispose();
                    m_documentPropertiesView = null;
                }
                if (m_hexView != null)
                {
                    m_hexView.Dispose();
                }

                if (ObjTabControlPresenter != null)
                {
                    ObjTabControlPresenter = null;
                }
                if (m_documentPropertiesView != null)
                {
                    m_documentPropertiesView.Dispose();
                }
                if (m_normalDocumentView != null)
                {
                    m_normalDocumentView.Dispose();
                }
                if (m_hierarchicalView != null)
                {
                    m_hierarchicalView.Dispose();
                }
                if(m_GpsLocation != null)
                {
                    m_GpsLocation.Dispose();
                }
            }
            catch (Exception l_ex)
            {
                MainUserControl.LogError(CLASS_NAME, "  DisposeMembers", l_ex);
            }
        }
        /// <summary>
        /// The designer container goes first, then the view members, the tabs and all child
        /// controls. Base disposal runs last.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            DisposeMembers();
            DisposeTabs();
            DisposeAll(Controls);

            base.Dispose(disposing);
        }
    }
}
