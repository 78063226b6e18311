/*
 * Tag types that hold an arbitrary object; the marker variant adds a SysPlacemark of address
 * fields, and the route variant adds nothing.
 */
using System;

namespace MapControl.Classes
{
    public class GMapTag
    {
        #region --- All Local Variable Declaration  ---

        public Object Tag;

        #endregion
    }

    public class GMapMarkerTag : GMapTag
    {
        #region --- All Local Variable Declaration  ---

        public SysPlacemark Placemark;

        #endregion
    }

    public class GMapRouteTag : GMapTag
    {

    }
}
