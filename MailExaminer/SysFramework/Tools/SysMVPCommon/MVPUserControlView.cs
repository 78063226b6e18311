using System.Windows.Forms;

namespace SysFramework.Tools.SysMVPCommon
{
    /// <summary>
    /// The user control a view of the model-view-presenter controls derives from.
    /// </summary>
    public class MVPUserControlView : UserControl
    {
    }
}
