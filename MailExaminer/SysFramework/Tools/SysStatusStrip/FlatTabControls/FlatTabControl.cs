using System.Drawing;
using System.Windows.Forms;

namespace SysFramework.Tools.SysStatusStrip.FlatTabControls
{
    /// <summary>how a flat tab control draws its tabs</summary>
    public enum TabPageStyle
    {
        Text,
        Image
    }

    /// <summary>
    /// A tab control with flat tabs: in the Image style each tab is drawn as a flat, filled box.
    /// </summary>
    public class FlatTabControl : TabControl
    {
        private TabPageStyle m_enmTabPagesStyle = TabPageStyle.Text;

        public TabPageStyle TabPagesStyle
        {
            get { return m_enmTabPagesStyle; }
            set
            {
                m_enmTabPagesStyle = value;
                // OnDrawItem is only raised in an owner-draw mode, so the Text style goes back to
                // the system's own tab drawing.
                DrawMode = value == TabPageStyle.Image ? TabDrawMode.OwnerDrawFixed : TabDrawMode.Normal;
                Invalidate();
            }
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            base.OnDrawItem(e);
            // A draw request can carry an index outside the tab list; such calls draw nothing.
            if (e.Index < 0 || e.Index >= TabPages.Count)
                return;
            bool blnSelected = e.Index == SelectedIndex;
            // The selected tab takes the window colour so it stands apart from the others.
            using (Brush objBack = new SolidBrush(blnSelected ? SystemColors.Window : SystemColors.Control))
                e.Graphics.FillRectangle(objBack, e.Bounds);
            TextRenderer.DrawText(e.Graphics, TabPages[e.Index].Text, Font, e.Bounds, SystemColors.ControlText,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
        }
    }
}
