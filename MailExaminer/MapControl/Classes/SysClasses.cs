/*
 * Holds the parts of a postal address as separate strings; GMapMarkerTag.Placemark carries an
 * instance of it.
 */
using System;

namespace MapControl.Classes
{
    public class SysPlacemark
    {
        #region --- All Local Variable and Properties Declaration  ---

        /// <summary>
        /// Unlike the strings in MapKey and Statestics, these fields have no String.Empty default,
        /// so each starts null.
        /// </summary>
        public String Address;
        public String AdministrativeAreaName;
        public String CountryName;
        public String CountryNameCode;
        public String DistrictName;
        public String HouseNo;
        public String LocalityName;
        public String Neighborhood;
        public String PostalCodeNumber;
        public String StreetNumber;
        public String SubAdministrativeAreaName;
        public String ThoroughfareName;

        #endregion
    }
}
