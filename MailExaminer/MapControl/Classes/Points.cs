/*
 * Holds a latitude and longitude pair, set together by the only constructor, so no Points can be
 * built without both values.
 */
using System;

namespace MapControl.Classes
{
    public class Points
    {
        #region --- All Local Variable and Properties Declaration  ---

        public Points(Double pLatitude, Double pLongitude)
        {
            this.Latitude = pLatitude;
            this.Longitude = pLongitude;
        }

        public Double Latitude;
        public Double Longitude; 

        #endregion
    }
}
