/*
 * Builds the data for a property grid from a mail, for PropertiesView to show. InitViewDetails
 * makes one row per field, all in the "MAILPROPERTYDETAILS" group: subject, sender, recipients,
 * dates, attachment count, folder and .eml path. It returns null when the input is not a Mail.
 */
using System;
using TORTEZA.DalvoNix;

namespace SysFramework.Widgets.BriroNex.TabPages.Presenter
{
    /// <summary>
    /// The presenter of a mail's properties: one property-grid row per field, named in the selected language.
    /// </summary>
    internal class MailPropertyViewPresenter : ViewPresenter
    {
        private const string CLASS_NAME = "MailPropertyViewPresenter";

        internal override object InitViewDetails(object p_objectToView)
        {
            // This stays null unless the input is a Mail, so any other input returns null.
            CustomPropertyGridClass l_objCustomGridClass = null;
            try
            {
                Mail l_objMail = p_objectToView as Mail;
                if (l_objMail != null)
                {
                    l_objCustomGridClass = new CustomPropertyGridClass();
                    l_objCustomGridClass.Add("MAILPROPERTYDETAILS", "SUBJECT", l_objMail.Subject);
                    l_objCustomGridClass.Add("MAILPROPERTYDETAILS", "FROM", string.IsNullOrEmpty(l_objMail.SenderEmailAddress) ? l_objMail.SenderName : l_objMail.SenderName + " <" + l_objMail.SenderEmailAddress + ">");
                    l_objCustomGridClass.Add("MAILPROPERTYDETAILS", "TO", l_objMail.To);
                    l_objCustomGridClass.Add("MAILPROPERTYDETAILS", "CC", l_objMail.CC);
                    l_objCustomGridClass.Add("MAILPROPERTYDETAILS", "BCC", l_objMail.BCC);
                    // Convert.ToString formats these dates in the current culture. The same
                    // happens for SentOn below.
                    l_objCustomGridClass.Add("MAILPROPERTYDETAILS", "RECEIVED", Convert.ToString(l_objMail.ReceivedDateTime));
                    l_objCustomGridClass.Add("MAILPROPERTYDETAILS", "SENT", Convert.ToString(l_objMail.SentOn));
                    // A null attachment list counts as 0. This row passes an int where the others
                    // pass strings.
                    l_objCustomGridClass.Add("MAILPROPERTYDETAILS", "ATTACHMENTS", l_objMail.Attachments == null ? 0 : l_objMail.Attachments.Count);
                    l_objCustomGridClass.Add("MAILPROPERTYDETAILS", "FOLDER", l_objMail.m_strFolderPath);
                    l_objCustomGridClass.Add("MAILPROPERTYDETAILS", "EMLFILE", l_objMail.m_strEMLFilePath);
                }
            }
            catch (Exception exp)
            {
                // A failure is logged and not rethrown. The rows added before it stay in the grid
                // that is returned.
                MainUserControl.LogError(CLASS_NAME, "InitViewDetails", exp);
            }
            return l_objCustomGridClass;
        }
    }
}
