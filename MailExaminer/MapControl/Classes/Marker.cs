/*
 * Describes one map point and the tooltip style: a Marker holds its coordinates, an optional
 * bitmap path, a tag and its kind, while MarkerTooltip holds the display mode, text, colors and
 * font.
 */
using System;
using System.Drawing;

namespace MapControl.Classes
{
    public class Marker
    {
        #region --- All Local Variable and Properties Declaration  ---

        /// <summary>
        /// There is no default instance, so this stays null until it is assigned.
        /// </summary>
        public Points MarkerPoint;
        public Boolean bUseBitMap = false;
        public String BitMapImagePath = String.Empty;
        public object Tag;
        public SysMarkerType markerType;

        #endregion
    }

    public class MarkerTooltip
    {
        #region --- All Local Variable and Properties Declaration  ---

        public SysMarkerTooltipMode MarkerTooitipMode = SysMarkerTooltipMode.Always;
        public String ToolTipText = String.Empty;
        public Color ToolTipBackColor = Color.White;
        public Color ToolTipForeColor = Color.Black;
        public Font font = new Font("Tahoma", 9, FontStyle.Regular);

        #endregion
    }
}
