using System;
using System.Drawing;
using System.Windows.Forms;

namespace SysFramework.Tools.SysPanel
{
    /// <summary>
    /// panel with a border colour and optional double buffering
    /// </summary>
    public class SysPanel : Panel
    {
        public enum MyEnum
        {
            None,
            Black
        }

        private MyEnum m_enmPanelBorderColor = MyEnum.None;

        public bool DoubleBuffer
        {
            get { return DoubleBuffered; }
            set { DoubleBuffered = value; }
        }

        public bool IsCurledEdge { get; set; }

        public bool Movable { get; set; }

        public MyEnum PanelBorderColor
        {
            get { return m_enmPanelBorderColor; }
            // Invalidate so the border appears or disappears at once, not on the next unrelated
            // repaint.
            set { m_enmPanelBorderColor = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // Width - 1 and Height - 1 keep the right and bottom edges inside the client area. A
            // 100 by 50 panel gets a rectangle from (0,0) to (99,49).
            if (m_enmPanelBorderColor == MyEnum.Black)
                e.Graphics.DrawRectangle(Pens.Black, 0, 0, Width - 1, Height - 1);
        }
    }
}

namespace SysFramework.Tools
{
    /// <summary>
    /// split container that paints double-buffered, so that its panels do not flicker while they are resized
    /// </summary>
    public class NonFlickerSplitContainer : SplitContainer
    {
        public NonFlickerSplitContainer()
        {
            // AllPaintingInWmPaint skips the separate background erase, and OptimizedDoubleBuffer
            // draws each paint off screen before showing it.
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
        }
    }
}

namespace SysFramework.Tools.SysTableLayout
{
    public class SysTableLayoutPanel : TableLayoutPanel
    {
    }
}

namespace SysFramework.Tools.SysLabel
{
    public class SysLabel : Label
    {
        public bool Movable { get; set; }
    }
}

namespace SysFramework.Tools.SysButton
{
    public class SysButton : Button
    {
    }
}

namespace SysFramework.Tools.SysDataGridView
{
    /// <summary>
    /// grid whose header-click sorting can be turned off
    /// </summary>
    public class SysDataGridView : DataGridView
    {
        private bool m_blnAllowSort = true;

        public bool AllowSort
        {
            get { return m_blnAllowSort; }
            set
            {
                m_blnAllowSort = value;
                // Only columns already in the grid are changed here; columns added later are
                // handled in OnColumnAdded.
                foreach (DataGridViewColumn l_objColumn in Columns)
                    l_objColumn.SortMode = value ? DataGridViewColumnSortMode.Automatic : DataGridViewColumnSortMode.NotSortable;
            }
        }

        /// <summary>rows per page; 0 shows every row</summary>
        public int PagingSize { get; set; }

        protected override void OnColumnAdded(DataGridViewColumnEventArgs e)
        {
            base.OnColumnAdded(e);
            // A column added after sorting was turned off is made not sortable. While sorting is
            // allowed, a new column keeps its own SortMode.
            if (!m_blnAllowSort)
                e.Column.SortMode = DataGridViewColumnSortMode.NotSortable;
        }
    }
}
