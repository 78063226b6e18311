/*
 * Drawing settings for a route line, defaulting to width 2 in gold, plus a free tag.
 */
using System;
using System.Drawing;

namespace MapControl.Classes
{
    public class Route
    {
        #region --- All Local Variable Declaration  ---

        public Object Tag = null;
        public float RouteWidth = 2;
        public Color RouteColor = Color.Gold; 

        #endregion
    }
}
