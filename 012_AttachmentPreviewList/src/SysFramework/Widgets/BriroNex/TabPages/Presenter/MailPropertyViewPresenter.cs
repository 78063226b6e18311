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
            CustomPropertyGridClass l_objCustomGridClass = null;
            try
            {
                Mail l_objMail = p_objectToView as Mail;
                if (l_objMail != null)
                {
                    l_objCustomGridClass = new CustomPropertyGridClass();
                    AddProperty(l_objCustomGridClass, "SUBJECT", l_objMail.Subject);
                    AddProperty(l_objCustomGridClass, "FROM", string.IsNullOrEmpty(l_objMail.SenderEmailAddress) ? l_objMail.SenderName : l_objMail.SenderName + " <" + l_objMail.SenderEmailAddress + ">");
                    AddProperty(l_objCustomGridClass, "TO", l_objMail.To);
                    AddProperty(l_objCustomGridClass, "CC", l_objMail.CC);
                    AddProperty(l_objCustomGridClass, "BCC", l_objMail.BCC);
                    AddProperty(l_objCustomGridClass, "RECEIVED", Convert.ToString(l_objMail.ReceivedDateTime));
                    AddProperty(l_objCustomGridClass, "SENT", Convert.ToString(l_objMail.SentOn));
                    AddProperty(l_objCustomGridClass, "ATTACHMENTS", l_objMail.Attachments == null ? 0 : l_objMail.Attachments.Count);
                    AddProperty(l_objCustomGridClass, "FOLDER", l_objMail.m_strFolderPath);
                    AddProperty(l_objCustomGridClass, "EMLFILE", l_objMail.m_strEMLFilePath);
                }
            }
            catch (Exception exp)
            {
                MainUserControl.LogError(CLASS_NAME, "InitViewDetails", exp);
            }
            return l_objCustomGridClass;
        }

        private static void AddProperty(CustomPropertyGridClass p_objGrid, string p_strField, object p_objValue)
        {
            p_objGrid.Add(new CustomProperty(ResourceFetcher.GetString("MAILPROPERTYDETAILS_DISPNAME_" + p_strField), p_objValue, true, true,
                ResourceFetcher.GetString("MAILPROPERTYDETAILS_CATEGORY_" + p_strField), ResourceFetcher.GetString("MAILPROPERTYDETAILS_DESCRIP_" + p_strField)));
        }
    }
}
