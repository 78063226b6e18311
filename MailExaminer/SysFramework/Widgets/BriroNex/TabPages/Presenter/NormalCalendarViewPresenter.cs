using TORTEZA.DalvoNix;
using System;
using System.Windows.Forms;
namespace SysFramework.Widgets.BriroNex.TabPages.Presenter
{
    /// <summary>
    /// Class/Instance to handle the Presenter logic for the NormalCalendarView
    /// </summary>
    class NormalCalendarViewPresenter : ViewPresenter
    {
        #region Class Attributes
        private const String CLASS_NAME = "NormalCalendarViewPresenter";
        #endregion

        /// <summary>
        /// Method to perform necessary initializations on view object.
        /// </summary>
        /// <param name="p_objectToView">
        /// an object, could be an AppointmentItem that needs to be initialized.
        /// </param>
        /// <returns>
        /// p_objectToView as passed, with necessary updates if any.
        /// </returns>
        override internal Object InitViewDetails(Object p_objectToView)
        {
            // Only AppointmentItem instances are changed; anything else, including null, is
            // returned untouched.
            if (p_objectToView is AppointmentItem)
            {               
                // The item is changed in place, so the caller's object carries the processed body
                // afterwards.
                AppointmentItem l_objMsgToView = p_objectToView as AppointmentItem;
                // Processing runs only when HTMLBody is non-empty. In that case GetHtmlBody
                // returns HTMLBody itself, so its RTF and plain-text fallbacks are not reached
                // from here.
                if (!String.IsNullOrEmpty(l_objMsgToView.HTMLBody))
                {
                    String l_sProcessedBody = this.ProcessHTMLBody(l_objMsgToView);
                    // An empty result, whether from a failure logged in ProcessHTMLBody or from a
                    // highlighter returning empty, keeps the original body.
                    if (!String.IsNullOrEmpty(l_sProcessedBody))
                        l_objMsgToView.HTMLBody = l_sProcessedBody;
                }
            }            
            return p_objectToView;
        }

        /// <summary>
        /// Returns a formatted HTML body for display.
        /// </summary>
        /// <param name="p_objAppointmentItem">
        /// AppointmentItem whose HTMLBody needs to be formatted.
        /// </param>
        /// <returns>
        /// HTMLBody containing the necessary details, which are to be displayed along with the HTMLBody.
        /// </returns>
        protected String ProcessHTMLBody(TORTEZA.DalvoNix.AppointmentItem p_objAppointmentItem)
        {
            String l_sHTMLText = String.Empty;
            String l_sProcessedBody = String.Empty;
            try
            {
                bool l_bHTML;
                l_sHTMLText = GetHtmlBody(p_objAppointmentItem, out l_bHTML);
                // The host's handler marks the hits. With no handler the body comes back
                // unchanged.
                l_sProcessedBody = this.m_GetHighlightedHtmlBody(l_sHTMLText);
            }
            catch (Exception excep)
            {
                MainUserControl.LogError(CLASS_NAME, "ProcessHTMLBody", excep);
            }
            finally
            {
                p_objAppointmentItem = null;
            }
            // Empty string when reading or highlighting throws; the error is logged.
            return l_sProcessedBody;
        }

        /// <summary>
        /// Retrieves encoding based on html content type.
        /// </summary>
        /// <param name="str">
        /// html content.
        /// </param>
        /// <returns>
        /// encoding based on html content type.
        /// </returns>
        private System.Text.Encoding getEncodingFromHtmlStr(TORTEZA.DalvoNix.AppointmentItem objAppointmentItem,String str)
        {
            System.Text.Encoding l_objEncoding = null;
            String l_charSet = getCharSet(str);

            if (objAppointmentItem.InternetCodepage > 0 && objAppointmentItem.InternetCodepage <= 65535)
            {               
                l_objEncoding = System.Text.Encoding.GetEncoding(objAppointmentItem.InternetCodepage);
            }
            else if (l_charSet.Contains("unicode") || l_charSet.Trim() == "")
            {
                 l_objEncoding = System.Text.Encoding.GetEncoding("utf-8");
            }
            else
            {
                l_objEncoding = System.Text.Encoding.GetEncoding(l_charSet);
            }
            return l_objEncoding;
        }

        /// <summary>
        /// Gets the plain text from Rich-Text content.
        /// </summary>
        /// <param name="RtfScript">
        /// Rich-text content.
        /// </param>
        /// <returns>
        /// Plain text content.
        /// </returns>
        internal String GetPlainTextFromRtfScript(String RtfScript)
        {
            String l_sPlainText = null;
            try
            {
                // Null or empty input gives null, not an empty string.
                if (!String.IsNullOrEmpty(RtfScript))
                {
                    // We cannot edit rich text in an ordinary text box, therefore,
                    // we must use the Windows RichTextBox to do the conversion.
                    // Slightly indirect, but it works!
                    using (RichTextBox rtc = new RichTextBox())
                    {
                        // Assigning Rtf parses the text. Invalid RTF throws, which is logged and
                        // yields null.
                        rtc.Rtf = RtfScript;
                        l_sPlainText = rtc.Text;
                    }
                }
            }
            catch (Exception excep)
            {
                MainUserControl.LogError(CLASS_NAME, "GetPlainTextFromRtfScript", excep);
            }
            finally
            {
                RtfScript = null;
            }
            return l_sPlainText;
        }

        /// <summary>
        /// Retrieves, and set flag for HTML body content.
        /// </summary>
        /// <param name="p_objAppointmentItem">
        /// AppointmentItem object.
        /// </param>
        /// <param name="HtmlBodyType">
        /// TRUE for HTMLBody
        /// </param>
        /// <returns>
        /// HTML body content as string.
        /// </returns>
        private String GetHtmlBody(TORTEZA.DalvoNix.AppointmentItem p_objAppointmentItem, out bool HtmlBodyType)
        {
            // The flag is true only when the HTML body is used. It stays false for the RTF and
            // plain-text fallbacks and when the item is null.
            HtmlBodyType = false;
            String l_sHTMLText = null;
            try
            {
                if (p_objAppointmentItem != null)
                {
                    l_sHTMLText = null;
                    if (String.IsNullOrEmpty(l_sHTMLText))
                    {
                        l_sHTMLText = p_objAppointmentItem.HTMLBody;
                        if (!String.IsNullOrEmpty(p_objAppointmentItem.HTMLBody))
                        {
                            HtmlBodyType = true;
                        }
                    }
                    // Fallback order is HTML body, then RTF converted to plain text, then the
                    // plain Body. Each step runs only while the text so far is null or empty.
                    if (String.IsNullOrEmpty(l_sHTMLText))
                    {
                        l_sHTMLText = GetPlainTextFromRtfScript(p_objAppointmentItem.RTFBody);
                    }
                    if (String.IsNullOrEmpty(l_sHTMLText))
                    {
                        l_sHTMLText = p_objAppointmentItem.Body;
                    }
                }
            }
            catch(Exception excep)
            {
                MainUserControl.LogError(CLASS_NAME, "GetHtmlBody", excep);
            }
            // Null when the item is null or when all three bodies are empty.
            return l_sHTMLText;
        }
    }
}
