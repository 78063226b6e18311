using TORTEZA.DalvoNix;
using System;

namespace SysFramework.Widgets.BriroNex.TabPages.Presenter
{
    /// <summary>
    /// GpsLocationPresenter
    /// </summary>
    class GpsLocationPresenter : ViewPresenter
    {
        #region Methods

        /// <summary>
        /// Returns the object to view as passed.
        /// </summary>
        override internal Object InitViewDetails(Object p_objectToView)
        {
            // The item is shown as it is; null or any other type passes through unchanged.
            return p_objectToView;
        }
        #endregion
    }
}
