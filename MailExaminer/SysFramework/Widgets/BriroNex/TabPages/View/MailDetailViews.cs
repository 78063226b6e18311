/*
 * Three detail tabs for a selected item, each filled from the host or its presenter. EmailHopView
 * parses the item's header through EmailHopViewPresenter into hops. It adds a grid row per hop and
 * asks the host, through OnGetIPDetails, for the host name, country and city of each source IP.
 * MailImportanceView asks the host for a DataTable by mail id and copies its columns and rows into
 * the grid. HierarchicalView shows its input as a folder path. Each LoadViewDetails returns
 * whether something is shown.
 */
using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;
using SelriVel.UI.Framework;
using SysFramework.Tools.SysDataGridView;
using SysFramework.Widgets.BriroNex.TabPages.Presenter;
using TORTEZA.DalvoNix;

namespace SysFramework.Widgets.BriroNex.TabPages.View
{
    /// <summary>
    /// The route of a mail: one row per hop of its Received headers, oldest first, with what the host knows of each IP.
    /// </summary>
    public class EmailHopView : ViewUserControl
    {
        /// <summary>
        /// The host answers with an IPDetails, or null when it knows nothing of the IP.
        /// </summary>
        public delegate IPDetails GetIPDetails(string p_IP);

        public event GetIPDetails OnGetIPDetails;

        private readonly DataGridView m_objHopGrid = new DataGridView
        {
            Name = "m_objHopGrid", Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, RowHeadersVisible = false,
            AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill
        };

        public EmailHopView()
        {
            // Each column's name is also its header text. The order must match the values in
            // Rows.Add below.
            foreach (string strColumn in new[] { "Source", "Destination", "Time", "Host", "Country", "City" })
                m_objHopGrid.Columns.Add(strColumn, strColumn);
            Controls.Add(m_objHopGrid);
            ResetControl();
        }

        protected override void createPresenter()
        {
            ObjViewPresenter = new EmailHopViewPresenter();
        }

        internal override bool LoadViewDetails(object p_viewDetails)
        {
            // Resetting first means every early return leaves an empty, hidden grid.
            ResetControl();
            GenericMessageItem objItem = p_viewDetails as GenericMessageItem;
            EmailHopViewPresenter objPresenter = ObjViewPresenter as EmailHopViewPresenter;
            // A missing header or a missing hop presenter ends the load before any parsing.
            if (objItem == null || string.IsNullOrEmpty(objItem.Header) || objPresenter == null)
                return false;

            string strDestination;
            ArrayList lstHops;
            // GetIP reads the header and gives out the destination; both go into GetData, which
            // gives the hop list.
            objPresenter.GetData(objPresenter.GetIP(objItem.Header, out strDestination), strDestination, out lstHops);
            if (lstHops == null || lstHops.Count == 0)
                return false;
            // The list is passed by ref, so the rows below come from whatever GetOriginatingEntry
            // leaves in it.
            objPresenter.GetOriginatingEntry(objItem.Header, ref lstHops);
            // Each list element must be an EmailHopDetails, or the cast in the loop throws.
            foreach (EmailHopViewPresenter.EmailHopDetails objHop in lstHops)
            {
                // The host is asked only when it handles the event and the hop has a source IP.
                // Otherwise the last three cells stay empty.
                IPDetails objDetails = OnGetIPDetails != null && !string.IsNullOrEmpty(objHop.SourceIP) ? OnGetIPDetails(objHop.SourceIP) : null;
                m_objHopGrid.Rows.Add(objHop.SourceIP, objHop.DestinationIP, objHop.Time,
                    objDetails == null ? null : objDetails.HostName, objDetails == null ? null : objDetails.Country, objDetails == null ? null : objDetails.City);
            }
            m_objHopGrid.Visible = true;
            return true;
        }

        internal override void ResetControl()
        {
            base.ResetControl();
            m_objHopGrid.Rows.Clear();
            m_objHopGrid.Visible = false;
        }
    }

    /// <summary>
    /// How important a mail is, as the host's table says.
    /// </summary>
    public class MailImportanceView : ViewUserControl
    {
        public delegate DataTable GetMailImportanceDTDelegate(object p_MailID);

        public event GetMailImportanceDTDelegate GetMailImportanceDTEvent;

        /// <summary>
        /// This field is not readonly because it is passed by ref to AddColumnsToDataGridView.
        /// </summary>
        private SysDataGridView m_objImportanceGrid = new SysDataGridView
        {
            Name = "m_objImportanceGrid", Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, RowHeadersVisible = false,
            AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill
        };

        public MailImportanceView()
        {
            Controls.Add(m_objImportanceGrid);
            ResetControl();
        }

        protected override void createPresenter()
        {
            ObjViewPresenter = new MailImportancePresenter();
        }

        internal override bool LoadViewDetails(object p_viewDetails)
        {
            ResetControl();
            Mail objMail = p_viewDetails as Mail;
            // Without a Mail or a handler there is no table, and the view stays empty.
            DataTable objTable = objMail != null && GetMailImportanceDTEvent != null ? GetMailImportanceDTEvent(objMail.m_objMail_ID) : null;
            MailImportancePresenter objPresenter = ObjViewPresenter as MailImportancePresenter;
            if (objTable == null || objPresenter == null)
                return false;
            // The grid's columns are rebuilt from the table's columns, using each column's name
            // and caption.
            foreach (DataColumn objColumn in objTable.Columns)
                objPresenter.AddColumnsToDataGridView(objColumn.ColumnName, objColumn.Caption, true, MailImportancePresenter.ColumnType.TextBox, ref m_objImportanceGrid);
            // ItemArray follows the table's column order, which is the order of the columns just
            // added.
            foreach (DataRow objRow in objTable.Rows)
                m_objImportanceGrid.Rows.Add(objRow.ItemArray);
            m_objImportanceGrid.Visible = true;
            return true;
        }

        internal override void ResetControl()
        {
            base.ResetControl();
            m_objImportanceGrid.Rows.Clear();
            // The columns come from each loaded table, so they are cleared with the rows.
            m_objImportanceGrid.Columns.Clear();
            m_objImportanceGrid.Visible = false;
        }
    }

    /// <summary>
    /// Where in its mail store a mail was found: its folder path.
    /// </summary>
    public class HierarchicalView : ViewUserControl
    {
        private readonly TextBox m_txtFolderPath = new TextBox { Name = "m_txtFolderPath", Dock = DockStyle.Top, ReadOnly = true };

        public HierarchicalView()
        {
            Controls.Add(m_txtFolderPath);
            ResetControl();
        }

        protected override void createPresenter()
        {
            ObjViewPresenter = new HierarchicalViewPresenter();
        }

        internal override bool LoadViewDetails(object p_viewDetails)
        {
            // Convert.ToString turns null into "". The box is shown even then, and the return
            // value reports false.
            m_txtFolderPath.Text = Convert.ToString(p_viewDetails);
            m_txtFolderPath.Visible = true;
            return !string.IsNullOrEmpty(m_txtFolderPath.Text);
        }

        internal override void ResetControl()
        {
            base.ResetControl();
            m_txtFolderPath.Text = string.Empty;
            m_txtFolderPath.Visible = false;
        }
    }
}
