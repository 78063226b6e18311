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

    #endregion -------- New Enum Declartion ----------------------------
}
