using System;
using System.Windows.Forms;

namespace SysFramework.Tools
{
    /// <summary>
    /// buttons of an alert, as the message box names them
    /// </summary>
    public enum Choice
    {
        /// <summary>
        /// Each value is the MessageBoxButtons value itself, so ShowAlert casts straight back; a
        /// new member must keep that match.
        /// </summary>
        OK = MessageBoxButtons.OK,
        YesNo = MessageBoxButtons.YesNo
    }

    /// <summary>
    /// icon of an alert, as the message box names it
    /// </summary>
    public enum IconType
    {
        Warning = MessageBoxIcon.Warning,
        Asterisk = MessageBoxIcon.Asterisk
    }

    public static class SysUtil
    {
        /// <summary>
        /// to show a modal alert and return the button the user chose
        /// </summary>
        public static DialogResult ShowAlert(string p_strTitle, string p_strMessage, Choice p_enmChoice, IconType p_enmIcon)
        {
            // MessageBox.Show takes the message before the caption, the reverse of this method's
            // parameters.
            return MessageBox.Show(p_strMessage, p_strTitle, (MessageBoxButtons)p_enmChoice, (MessageBoxIcon)p_enmIcon);
        }
    }
}
