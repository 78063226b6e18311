/*
 * Supplies a view with the folder path of a Mail object: InitViewDetails returns that path as a
 * string, or an empty string for anything else or on error. The class name used in error logs is
 * read from the runtime type in the constructor.
 */
using System;
using TORTEZA.DalvoNix;

namespace SysFramework.Widgets.BriroNex.TabPages.Presenter
{
    /// <summary>
    /// HierarchicalViewPresenter
    /// </summary>
    class HierarchicalViewPresenter : ViewPresenter
    {
        #region Class Attribute
        /// <summary>
        /// Variable to hold the class name.
        /// </summary>
        private String CLASS_NAME;
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor of the HierarchicalViewPresenter
        /// </summary>
        public HierarchicalViewPresenter()
        {
            // The literal gives logging a name before the lookup below runs. GetType().Name
            // returns the runtime type, so a derived class would log under its own name.
            this.CLASS_NAME = "HierarchicalViewPresenter";
            try
            {
                this.CLASS_NAME = Convert.ToString(this.GetType().Name);
            }
            catch (Exception excep)
            {
                MainUserControl.LogError(this.CLASS_NAME, "Constructor", excep);
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Returns the folder path of the mail, or an empty string.
        /// </summary>
        override internal object InitViewDetails(object p_objectToView)
        {
            string p_strFolderPath = string.Empty;
            try
            {
                // This is an exact type test, so subclasses of Mail get an empty string. A null
                // argument throws here; the error is logged and the empty string returned.
                if (p_objectToView.GetType() == typeof(Mail))
                {
                    Mail l_objAttachment = (Mail)p_objectToView;
                    if (!string.IsNullOrEmpty(l_objAttachment.m_strFolderPath))
                    {
                        p_strFolderPath = l_objAttachment.m_strFolderPath;
                    }
                    else
                    {
                        p_strFolderPath = string.Empty;
                    }
                }
                
            }
            catch (Exception exp)
            {
                MainUserControl.LogError(this.CLASS_NAME, "InitViewDetails", exp);
            }
            return p_strFolderPath;
        }
        #endregion
    }
}
