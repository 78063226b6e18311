/*
 * Shows a contact item as preview tabs on top of SysPreviewTabControl, adding contact, properties
 * and attachment pages to the inherited m_tabControl. The constructor runs InitializeComponent and
 * then init, which attaches presenters and calls initTabPages. On Load, ShowTabs applies the
 * stored TabsVisibility; when that is null, ShowAllContactTabs shows the three contact tabs
 * instead. Both ShowTabs methods start with ClearAllTabs, so any tab they do not switch on stays
 * hidden.
 */
using System;
using System.Windows.Forms;
using SysFramework.Tools.SysMVPCommon;
using SysFramework.Widgets.BriroNex.TabPages.View;
using System.Reflection;
using Logger;
using SysFramework.Widgets.BriroNex.TabControls.Presenter;
using SysFramework.Widgets.BriroNex.TabPages.Presenter;
using System.Drawing;

namespace SysFramework.Widgets.BriroNex.TabControls
{
    /// <summary>
    /// <para>Module: BriroNex : TabControls</para>
    /// 
    /// <para>Description: SysContactPreviewTabControl </para>
    /// </summary>
    public class SysContactPreviewTabControl : SysPreviewTabControl
    {
        #region

        /// <summary>
        /// Logging name, first a literal and then replaced in init with the runtime type name.
        /// </summary>
        string CLASS_NAME;

        /// <summary>
        /// Passed to ShowTabs at Load; null there means the three contact tabs are shown.
        /// </summary>
        TabsVisibilityDetails m_TabsVisibility;

        /// <summary>
        /// Property Added: To Save Tab visiblity Detail
        /// </summary>
        public TabsVisibilityDetails TabsVisibility
        {
            get { return m_TabsVisibility; }
            set { m_TabsVisibility = value; }
        }

        /// <summary>
        /// Disposed in Dispose only when it is non-null.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private TabPage tabPage1;
        private TabPage tabPage2;
        private TabPage tabPage3;
        private AttachmentView m_ObjAttachmentView;
        private PropertiesView m_ContactPropertyView;
        private NormalContactView normalContactView1;

        #endregion

        /// <summary>
        /// SysContactPreviewTabControl
        /// </summary>
        public SysContactPreviewTabControl()
        {
            CLASS_NAME = "SysContactPreviewTabControl";
            // This call is not inside a try, so an exception here reaches the caller. It must come
            // before init, which assigns a presenter to m_ContactPropertyView, created here.
            InitializeComponent();
            init();
        }

        private void init()
        {
            try
            {
                CLASS_NAME = Convert.ToString(this.GetType().Name);

                ObjTabControlPresenter = new SysContactPreviewTabControlPresenter();
                m_ContactPropertyView.ObjViewPresenter = new ContactPropertyViewPresenter();

                // Runs after the pages exist and the presenters are set.
                initTabPages();
            }
            catch (Exception ex)
            {
                MainUserControl.LogError(CLASS_NAME, "init", ex);
            }
        }

      
        #region Public functions
        public void ShowAllContactTabs()
        {
            // The tabs are cleared first, so hex, comments and the mail tabs stay hidden and only
            // the three contact tabs appear.
            ClearAllTabs();
            SetTabVisiblity(normalContactView1.Name,true);
            SetTabVisiblity(m_ContactPropertyView.Name,true);
            SetTabVisiblity(m_ObjAttachmentView.Name,true);
        }
        /// <summary>
        /// to show all tabs with Comments viw
        /// </summary>
        public void ShowAllContactTabsWithComments()
        {
            ClearAllTabs();
            SetTabVisiblity(normalContactView1.Name,true);
            SetTabVisiblity(m_ContactPropertyView.Name,true);
            SetTabVisiblity(m_ObjAttachmentView.Name,true);
            // Same set as ShowAllContactTabs with the comments tab added.
            SetTabVisiblity(m_commentsView.Name, true);
        }

        #endregion

        /// <summary>
        /// 
        /// </summary>
        /// <param name="p_TabsVisibility"></param>
        public void ShowTabs(TabsVisibilityDetails p_TabsVisibility)
        {
            try
            {
                ClearAllTabs();
                // A null argument defers to ShowAllContactTabs, which clears again itself; the
                // return skips the per-flag calls that would dereference null.
                if (p_TabsVisibility == null)
                {
                    ShowAllContactTabs();
                    return;
                }

                // The keys include the inherited mail views next to the contact views; each flag
                // switches the tab whose view carries that Name.
                SetTabVisiblity(m_normalMailView.Name, p_TabsVisibility.NormalMailView);
                SetTabVisiblity(m_hexView.Name, p_TabsVisibility.HexView);
                SetTabVisiblity(m_mailPropertiesView.Name, p_TabsVisibility.MailPropertiesView);
                SetTabVisiblity(m_ObjAttachmentView.Name, p_TabsVisibility.AttachmentView);
                SetTabVisiblity(m_commentsView.Name, p_TabsVisibility.CommentsView);
                SetTabVisiblity(normalContactView1.Name, p_TabsVisibility.ContactView);
                SetTabVisiblity(m_ContactPropertyView.Name, p_TabsVisibility.ContactPropertyView);
            }
            catch (Exception e)
            {
                MainUserControl.LogError(CLASS_NAME, "ShowTabs", e);
            }
        }

        /// <summary>
        /// Shows the configured tabs when the control loads
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void SysContactPreviewTabControl_Load(object sender, EventArgs e)
        {
            string l_currentMethod = "SysContactPreviewTabControl_Load";
            try
            {
                // Unlike the calendar control, this control's ShowTabs has no fallback to the
                // property; the field is passed as is, and null shows all contact tabs.
                ShowTabs(m_TabsVisibility);
            }
            catch (Exception ex)
            {
                MainUserControl.LogError(CLASS_NAME, l_currentMethod, ex);
            }
        }

        #region InitComponent

        protected override void Dispose(bool disposing)
        {
            // DisposeTabs runs only on an explicit Dispose. The container and then the base
            // control are disposed after it.
            if (disposing) //not from the finalizer's thread
                this.DisposeTabs();

            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }




        private void InitializeComponent()
        {
            tabPage1 = new System.Windows.Forms.TabPage();
            normalContactView1 = new NormalContactView();
            tabPage2 = new System.Windows.Forms.TabPage();
            m_ContactPropertyView = new PropertiesView();
            tabPage3 = new System.Windows.Forms.TabPage();
            m_ObjAttachmentView = new AttachmentView();
            m_tabControl.SuspendLayout();
            tabPage1.SuspendLayout();
            tabPage2.SuspendLayout();
            tabPage3.SuspendLayout();
            this.SuspendLayout();
            //
            // m_tabControl
            //
            m_tabControl.Controls.Add(this.tabPage1);
            m_tabControl.Controls.Add(this.tabPage2);
            m_tabControl.Controls.Add(this.tabPage3);
            m_tabControl.Size = new System.Drawing.Size(1590, 530);
            m_tabControl.Controls.SetChildIndex(this.tabPage3, 0);
            m_tabControl.Controls.SetChildIndex(this.tabPage2, 0);
            m_tabControl.Controls.SetChildIndex(this.tabPage1, 0);
            //
            // tabPage1
            //
            tabPage1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(190)))), ((int)(((byte)(218)))), ((int)(((byte)(255)))));
            tabPage1.Controls.Add(this.normalContactView1);
            tabPage1.Location = new System.Drawing.Point(4, 34);
            tabPage1.Name = "tabPage1";
            tabPage1.Padding = new System.Windows.Forms.Padding(3);
            tabPage1.Size = new System.Drawing.Size(0, 0);
            tabPage1.TabIndex = 4;
            tabPage1.Text = "tabPage1";
            //
            // normalContactView1
            //
            normalContactView1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(227)))), ((int)(((byte)(239)))), ((int)(((byte)(255)))));
            normalContactView1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            normalContactView1.Dock = System.Windows.Forms.DockStyle.Fill;
            normalContactView1.IsDisplayed = false;
            normalContactView1.IsViewAlreadyLoaded = true;
            normalContactView1.Location = new System.Drawing.Point(3, 3);
            normalContactView1.Margin = new System.Windows.Forms.Padding(0);
            normalContactView1.Name = "normalContactView1";
            normalContactView1.Size = new System.Drawing.Size(0, 0);
            normalContactView1.TabIndex = 2;
            normalContactView1.ViewContainer = null;
            normalContactView1.ViewParent = null;
            //
            // tabPage2
            //
            tabPage2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(190)))), ((int)(((byte)(218)))), ((int)(((byte)(255)))));
            tabPage2.Controls.Add(this.m_ContactPropertyView);
            tabPage2.Location = new System.Drawing.Point(4, 34);
            tabPage2.Name = "tabPage2";
            tabPage2.Padding = new System.Windows.Forms.Padding(3);
            tabPage2.Size = new System.Drawing.Size(0, 0);
            tabPage2.TabIndex = 5;
            tabPage2.Text = "tabPage2";
            //
            // m_ContactPropertyView
            //
            m_ContactPropertyView.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(190)))), ((int)(((byte)(218)))), ((int)(((byte)(255)))));
            m_ContactPropertyView.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            m_ContactPropertyView.Dock = System.Windows.Forms.DockStyle.Fill;
            m_ContactPropertyView.IsDisplayed = false;
            m_ContactPropertyView.IsViewAlreadyLoaded = true;
            m_ContactPropertyView.Location = new System.Drawing.Point(3, 3);
            m_ContactPropertyView.Margin = new System.Windows.Forms.Padding(0);
            m_ContactPropertyView.Name = "m_ContactPropertyView";
            m_ContactPropertyView.Size = new System.Drawing.Size(0, 0);
            m_ContactPropertyView.TabIndex = 0;
            m_ContactPropertyView.ViewContainer = null;
            m_ContactPropertyView.ViewParent = null;
            //
            // tabPage3
            //
            tabPage3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(190)))), ((int)(((byte)(218)))), ((int)(((byte)(255)))));
            tabPage3.Controls.Add(this.m_ObjAttachmentView);
            tabPage3.Location = new System.Drawing.Point(4, 34);
            tabPage3.Name = "tabPage3";
            tabPage3.Padding = new System.Windows.Forms.Padding(3);
            tabPage3.Size = new System.Drawing.Size(0, 0);
            tabPage3.TabIndex = 6;
            tabPage3.Text = "tabPage3";
            //
            // m_ObjAttachmentView
            //
            m_ObjAttachmentView.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(190)))), ((int)(((byte)(218)))), ((int)(((byte)(255)))));
            m_ObjAttachmentView.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            m_ObjAttachmentView.Dock = System.Windows.Forms.DockStyle.Fill;
            m_ObjAttachmentView.IsDisplayed = false;
            m_ObjAttachmentView.IsViewAlreadyLoaded = true;
            m_ObjAttachmentView.Location = new System.Drawing.Point(3, 3);
            m_ObjAttachmentView.Margin = new System.Windows.Forms.Padding(0);
            m_ObjAttachmentView.Name = "m_ObjAttachmentView";
            m_ObjAttachmentView.Size = new System.Drawing.Size(0, 0);
            m_ObjAttachmentView.TabIndex = 0;
            m_ObjAttachmentView.ViewContainer = null;
            m_ObjAttachmentView.ViewParent = null;
            //
            // SysContactPreviewTabControl
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "SysContactPreviewTabControl";
            this.Size = new System.Drawing.Size(1590, 530);
            this.Load += new System.EventHandler(this.SysContactPreviewTabControl_Load);
            m_tabControl.ResumeLayout(false);
            tabPage1.ResumeLayout(false);
            tabPage2.ResumeLayout(false);
            tabPage3.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

    }
}
