/*
 * Declares the enumerations that the map data classes use to choose a provider, tile access mode,
 * tooltip mode, marker and key kind, and operation status; the Enums class itself has no members.
 */
using System;

namespace MapControl.Classes
{
    class Enums
    {
    }

    #region -------- New Enum Declartion ----------------------------

    public enum OperationStatus
    {
        Start,
        OK,
        Complete,
        Error
    }

    public enum ModeTypes
    {
        Image,
        Router,
        KeyPath,
        Native
    }

    public enum SysMarkerType
    {
        Enrollers,
        Event
    }

    public enum KeyType
    {
        Route,
        ImagePlacemark
    }

    public enum SysMapProvider
    {
        OpenStreetMap,
        GoogleMap,
        BingMap
    }

    /// <summary>
    /// GMapParams.accessMode defaults to CacheOnly.
    /// </summary>
    public enum SysAccessMode
    {
        ServerOnly,
        ServerAndCache,
        CacheOnly
    }

    public enum SysMarkerTooltipMode
    {
        OnMouseOver,
        Never,
        Always
    }

    #endregion -------- New Enum Declartion ----------------------------
}
