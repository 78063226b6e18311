using System.Windows.Forms;

namespace SysFramework.Widgets.BriroNex.Contacts
{
    /// <summary>
    /// Keeps the system renderer's look for everything except the strip border.
    /// </summary>
    public class MySR : ToolStripSystemRenderer
    {
        public MySR()
        {
            
        }

        // Override OnRenderToolStripBorder method to avoid tool strip border drawing
        protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
        {
        }
    }
}
