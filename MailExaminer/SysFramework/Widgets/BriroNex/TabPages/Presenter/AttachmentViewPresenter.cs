/*
 * Builds, for a message item, a read-only grid with one row per attachment and a hidden column
 * holding each attachment's id. It also finds an attachment by id, first among the item's own
 * attachments and then through the host via m_RequestItem. InitViewDetails stores the item in
 * m_objItem, which GetItems searches, so GetItems can find the item's own attachments only after
 * InitViewDetails has run for that item.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using SysFramework.Tools.SysDataGridView;
using TORTEZA.DalvoNix;

namespace SysFramework.Widgets.BriroNex.TabPages.Presenter
{
    /// <summary>
    /// The presenter of the attachment tab: a grid of the item's attachments, and each attachment by its id.
    /// </summary>
    internal class AttachmentViewPresenter : ViewPresenter
    {
        private const string CLASS_NAME = "AttachmentViewPresenter";
        /// <summary>
        /// The last item given to InitViewDetails. It is null when that object was not a
        /// GenericMessageItem.
        /// </summary>
        private GenericMessageItem m_objItem;

        /// <summary>one row per attachment; null when the item has none</summary>
        internal override object InitViewDetails(object p_objectToView)
        {
            SysDataGridView l_objGrid = null;
            try
            {
                m_objItem = p_objectToView as GenericMessageItem;
                // Returns null for anything that is not a message item, and for an item with no
                // attachments.
                if (m_objItem == null || m_objItem.Attachments == null || m_objItem.Attachments.Count == 0)
                    return null;

                // No new-row line, no editing and no row headers.
                l_objGrid = new SysDataGridView { AllowUserToAddRows = false, ReadOnly = true, RowHeadersVisible = false };
                l_objGrid.Columns.Add(new DataGridViewImageColumn { Name = MessageClass.constants.AttachmentsDTCols.ATTACHMENT_ICON, HeaderText = string.Empty });
                AddTextColumn(l_objGrid, MessageClass.constants.AttachmentsDTCols.ATTACHMENT_NAME, ResourceFetcher.AttachmentsGridColDispNames.ATTACHMENT_NAME);
                AddTextColumn(l_objGrid, MessageClass.constants.AttachmentsDTCols.SOURCE_FILE_NAME, ResourceFetcher.AttachmentsGridColDispNames.SOURCE_FILE_NAME);
                AddTextColumn(l_objGrid, MessageClass.constants.AttachmentsDTCols.MAIL_SUBJECT, ResourceFetcher.AttachmentsGridColDispNames.MAIL_SUBJECT);
                AddTextColumn(l_objGrid, MessageClass.constants.AttachmentsDTCols.ATTACHMENT_SIZE, ResourceFetcher.AttachmentsGridColDispNames.ATTACHMENT_SIZE);
                // Hidden and typed as object, so the cell holds the AttachmentID itself rather
                // than its text.
                l_objGrid.Columns.Add(new DataGridViewTextBoxColumn { Name = MessageClass.constants.AttachmentsDTCols.ATTACHMENT_ID_CLASS_OBJECT, Visible = false, ValueType = typeof(object) });

                Mail l_objMail = m_objItem as Mail;
                foreach (Attachment l_objAttachment in m_objItem.Attachments)
                {
                    // Values go in column order. A blank 1×1 bitmap fills the icon cell, the name
                    // falls back to FileName when DisplayName is null, and the source file name is
                    // filled only for a Mail.
                    l_objGrid.Rows.Add(new Bitmap(1, 1), l_objAttachment.DisplayName ?? l_objAttachment.FileName,
                        l_objMail == null ? null : System.IO.Path.GetFileName(l_objMail.m_strEMLFilePath), m_objItem.Subject,
                        l_objAttachment.FileSize, l_objAttachment.Attachment_ID);
                }
            }
            catch (Exception exp)
            {
                // After a failure, whatever grid was built so far is returned, or null if the
                // failure came before the grid existed.
                MainUserControl.LogError(CLASS_NAME, "InitViewDetails", exp);
            }
            return l_objGrid;
        }

        private static void AddTextColumn(SysDataGridView p_objGrid, string p_strName, string p_strHeader)
        {
            p_objGrid.Columns.Add(new DataGridViewTextBoxColumn { Name = p_strName, HeaderText = p_strHeader });
        }

        /// <summary>the attachment of an id: one of the item's own, else the host's</summary>
        internal object GetItems(AttachmentID p_objAttachmentID)
        {
            // An attachment matches when it holds the same id object, or an id with the same
            // unique id text.
            if (m_objItem != null && m_objItem.Attachments != null)
                foreach (Attachment l_objAttachment in m_objItem.Attachments)
                    if (l_objAttachment.Attachment_ID == p_objAttachmentID ||
                        (l_objAttachment.Attachment_ID != null && l_objAttachment.Attachment_ID.GetUniqueID() == p_objAttachmentID.GetUniqueID()))
                        return l_objAttachment;
            // When nothing matches, the host's OnRequestItem handler is asked. The result is null
            // when no handler is attached.
            return m_RequestItem(p_objAttachmentID);
        }
    }
}
