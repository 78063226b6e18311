using System.Data;
using SelriVel.UI.Framework;

namespace SysFramework.Widgets.BriroNex.TabPages.View
{
    /// <summary>
    /// The route of a mail: one row per hop of its Received headers, with what the host knows of each IP.
    /// </summary>
    public class EmailHopView : ViewUserControl
    {
        public delegate IPDetails GetIPDetails(string p_IP);

        public event GetIPDetails OnGetIPDetails;
    }

    /// <summary>
    /// How important a mail is, as the host's table says.
    /// </summary>
    public class MailImportanceView : ViewUserControl
    {
        public delegate DataTable GetMailImportanceDTDelegate(object p_MailID);

        public event GetMailImportanceDTDelegate GetMailImportanceDTEvent;
    }
}
