/*
 * Builds the document preview's four tab pages. Each page hosts one view docked to fill it, and
 * the Load handler that applies tab visibility is attached here.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using SysFramework.Widgets.BriroNex.TabPages.View;
using SysFramework.Widgets.BriroNex.TabPages.Presenter;

namespace SysFramework.Widgets.BriroNex.TabControls
{
    partial class SysDocumentPreviewTabControl
    {
        private IContainer components = null;

        private TabPage tabPageDocumentPropertiesView;
        private PropertiesView m_documentPropertiesView;

        private TabPage tabPageNormalDocumentView;
        private NormalAttachmentView m_normalDocumentView;

        private TabPage tabPageHierarchicalView;
        private HierarchicalView m_hierarchicalView;

        private TabPage tabPageGpsLocation;
        private GPSLocation m_GpsLocation;

        /// <summary>
        /// The SetChildIndex(…, 0) calls run in reverse. They leave these four pages at the front
        /// of the tab control's collection, in the order normal, properties, hierarchical, GPS.
        /// </summary>
        private void InitializeComponent()
        {
            this.tabPageDocumentPropertiesView = new System.Windows.Forms.TabPage();
            this.m_documentPropertiesView = new PropertiesView();

            this.tabPageNormalDocumentView = new System.Windows.Forms.TabPage();
            this.m_normalDocumentView = new NormalAttachmentView();

            this.tabPageHierarchicalView = new System.Windows.Forms.TabPage();
            this.m_hierarchicalView = new HierarchicalView();

            this.tabPageGpsLocation = new System.Windows.Forms.TabPage();
            this.m_GpsLocation = new GPSLocation();
            this.m_tabControl.SuspendLayout();
            this.tabPageDocumentPropertiesView.SuspendLayout();
            this.tabPageNormalDocumentView.SuspendLayout();
            this.tabPageHierarchicalView.SuspendLayout();
            this.tabPageGpsLocation.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_tabControl
            // 
            this.m_tabControl.Controls.Add(tabPageNormalDocumentView);
            this.m_tabControl.Controls.Add(this.tabPageDocumentPropertiesView);         
            this.m_tabControl.Controls.Add(tabPageHierarchicalView);
            this.m_tabControl.Controls.Add(tabPageGpsLocation);

            this.m_tabControl.Size = new System.Drawing.Size(1046, 555);
            this.m_tabControl.Controls.SetChildIndex(this.tabPageGpsLocation, 0);
            this.m_tabControl.Controls.SetChildIndex(this.tabPageHierarchicalView, 0);
            this.m_tabControl.Controls.SetChildIndex(this.tabPageDocumentPropertiesView, 0);
            this.m_tabControl.Controls.SetChildIndex(this.tabPageNormalDocumentView, 0);

            // 
            // tabPageDocumentPropertiesView
            // 
            this.tabPageDocumentPropertiesView.Controls.Add(this.m_documentPropertiesView);
            this.tabPageDocumentPropertiesView.Location = new System.Drawing.Point(4, 34);
            this.tabPageDocumentPropertiesView.Margin = new System.Windows.Forms.Padding(0);
            this.tabPageDocumentPropertiesView.Name = "tabPageDocumentPropertiesView";
            this.tabPageDocumentPropertiesView.Size = new System.Drawing.Size(0, 0);
            this.tabPageDocumentPropertiesView.TabIndex = 3;
            this.tabPageDocumentPropertiesView.Text = "tabPageAttachmentPropertiesView";
            this.tabPageDocumentPropertiesView.UseVisualStyleBackColor = true;
            // 
            // m_documentPropertiesView
            // 
            this.m_documentPropertiesView.BackColor = System.Drawing.Color.FromArgb(190, 218, 255);
            this.m_documentPropertiesView.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.m_documentPropertiesView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_documentPropertiesView.IsDisplayed = false;
            this.m_documentPropertiesView.IsViewAlreadyLoaded = true;
            this.m_documentPropertiesView.Location = new System.Drawing.Point(0, 0);
            this.m_documentPropertiesView.Margin = new System.Windows.Forms.Padding(0);
            this.m_documentPropertiesView.Name = "m_documentPropertiesView";
            this.m_documentPropertiesView.Size = new System.Drawing.Size(0, 0);
            this.m_documentPropertiesView.TabIndex = 0;
            this.m_documentPropertiesView.ViewContainer = null;
            this.m_documentPropertiesView.ViewParent = null;
            // 
            // tabPageNormalDocumentView
            // 
            this.tabPageNormalDocumentView.Controls.Add(this.m_normalDocumentView);
            this.tabPageNormalDocumentView.Location = new System.Drawing.Point(4, 34);
            this.tabPageNormalDocumentView.Margin = new System.Windows.Forms.Padding(0);
            this.tabPageNormalDocumentView.Name = "tabPageNormalDocumentView";
            this.tabPageNormalDocumentView.Size = new System.Drawing.Size(0, 0);
            this.tabPageNormalDocumentView.TabIndex = 4;
            this.tabPageNormalDocumentView.Text = "tabPageNormalAttachmentView";
            this.tabPageNormalDocumentView.UseVisualStyleBackColor = true;
            // 
            // m_normalDocumentView
            // 
            this.m_normalDocumentView.BackColor = System.Drawing.Color.FromArgb(190, 218, 255);
            this.m_normalDocumentView.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.m_normalDocumentView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_normalDocumentView.IsDisplayed = false;
            this.m_normalDocumentView.IsViewAlreadyLoaded = true;
            this.m_normalDocumentView.Location = new System.Drawing.Point(0, 0);
            this.m_normalDocumentView.Margin = new System.Windows.Forms.Padding(0);
            this.m_normalDocumentView.Name = "m_normalDocumentView";
            this.m_normalDocumentView.Size = new System.Drawing.Size(0, 0);
            this.m_normalDocumentView.TabIndex = 0;
            this.m_normalDocumentView.ViewContainer = null;
            this.m_normalDocumentView.ViewParent = null;

            // 
            // tabPageHierarchicalView
            // 
            this.tabPageHierarchicalView.Controls.Add(this.m_hierarchicalView);
            this.tabPageHierarchicalView.Location = new System.Drawing.Point(4, 34);
            this.tabPageHierarchicalView.Name = "tabPageHierarchicalView";
            this.tabPageHierarchicalView.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageHierarchicalView.Size = new System.Drawing.Size(0, 0);
            this.tabPageHierarchicalView.TabIndex = 7;
            this.tabPageHierarchicalView.Text = "tabPageHierarchicalView";
            this.tabPageHierarchicalView.UseVisualStyleBackColor = true;
            // 
            // m_hierarchicalView
            // 
            this.m_hierarchicalView.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.m_hierarchicalView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_hierarchicalView.IsDisplayed = false;
            this.m_hierarchicalView.IsViewAlreadyLoaded = false;
            this.m_hierarchicalView.Location = new System.Drawing.Point(3, 3);
            this.m_hierarchicalView.Margin = new System.Windows.Forms.Padding(0);
            this.m_hierarchicalView.Name = "m_hierarchicalView";
            this.m_hierarchicalView.Size = new System.Drawing.Size(0, 0);
            this.m_hierarchicalView.TabIndex = 0;
            this.m_hierarchicalView.ViewContainer = null;
            this.m_hierarchicalView.ViewParent = null;
            // 
            // tabPageGpsLocation
            // 
            this.tabPageGpsLocation.Controls.Add(this.m_GpsLocation);
            this.tabPageGpsLocation.Location = new System.Drawing.Point(4, 34);
            this.tabPageGpsLocation.Margin = new System.Windows.Forms.Padding(0);
            this.tabPageGpsLocation.Name = "tabPageGpsLocation";
            this.tabPageGpsLocation.Size = new System.Drawing.Size(1038, 517);
            this.tabPageGpsLocation.TabIndex = 8;
            this.tabPageGpsLocation.Text = "GPSLocation";
            this.tabPageGpsLocation.UseVisualStyleBackColor = true;
            // 
            // m_GpsLocation
            // 
            this.m_GpsLocation.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.m_GpsLocation.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_GpsLocation.IsDisplayed = false;
            this.m_GpsLocation.IsViewAlreadyLoaded = false;
            this.m_GpsLocation.Location = new System.Drawing.Point(0, 0);
            this.m_GpsLocation.Margin = new System.Windows.Forms.Padding(0);
            this.m_GpsLocation.Name = "m_GpsLocation";
            this.m_GpsLocation.Size = new System.Drawing.Size(1038, 517);
            this.m_GpsLocation.TabIndex = 0;
            this.m_GpsLocation.ViewContainer = null;
            this.m_GpsLocation.ViewParent = null;
            // 
            // SysDocumentPreviewTabControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "SysDocumentPreviewTabControl";
            this.Size = new System.Drawing.Size(1046, 555);

            this.Load += SysAttachmentPreviewTabControl_Load;
            this.m_tabControl.ResumeLayout(false);
            this.tabPageDocumentPropertiesView.ResumeLayout(false);
            this.tabPageNormalDocumentView.ResumeLayout(false);
            this.tabPageHierarchicalView.ResumeLayout(false);
            this.tabPageGpsLocation.ResumeLayout(false);
            this.ResumeLayout(false);
        }   
    }
}
