/*
 * Plain data classes for map settings: GMapParams holds the provider, access mode, zoom and its
 * limits, tooltip style, and lists of entries, statistics and keys. Each MapEntry links one source
 * Marker to destination Markers, and each destination is mapped to its own Route.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace MapControl.Classes
{
    public class GMapParams
    {

        #region --- All Local Variable and Properties Declaration  ---
        
        public SysMapProvider mapProvider;
        public SysAccessMode accessMode = SysAccessMode.CacheOnly;
        public double Zoom;
        public Int32 MaxZoom; 
        public Int32 MinZoom;
        public List<MapEntry> MapEntries = new List<MapEntry>();
        public List<Statestics> StatesticsList = new List<Statestics>();
        public List<MapKey> map_KeyList = new List<MapKey>();
        public MarkerTooltip markerTooltip = new MarkerTooltip();

        #endregion
    }

    public class MapEntry
    {
        public Marker SourceNode = new Marker();
        /// <summary>
        /// Marker does not override equality, so keys match by instance, not by coordinates.
        /// </summary>
        public Dictionary<Marker, Route> DestinationNodes = new Dictionary<Marker, Route>();
    }

    public class MapKey
    {
        public String KeyName = String.Empty;
        public KeyType keyType;
        public Color KeyColor;
        public Image KeyImage;
    }

    public class Statestics
    {
        public String PropertyName = String.Empty;
        public String PropertyValue = String.Empty;
        public Image PropertyImage;
    }

}
