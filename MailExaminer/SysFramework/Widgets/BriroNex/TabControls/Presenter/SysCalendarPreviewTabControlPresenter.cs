/*
 * Provides the calendar version of the preview tab presenter. Its comparison treats two objects as
 * the same appointment when both are null, or when both have an appointment ID with equal unique
 * ID strings. When the tag-list display flag is on, the two items must also carry matching tag
 * lists. A constructor error is logged and does not stop construction.
 */
using System;

using TORTEZA.DalvoNix;
using Logger;

namespace SysFramework.Widgets.BriroNex.TabControls.Presenter
{
    class SysCalendarPreviewTabControlPresenter : SysPreviewTabControlPresenter
    {
        private string CLASS_NAME = "SysCalendarPreviewTabControlPresenter";

        public SysCalendarPreviewTabControlPresenter()
        {
            CLASS_NAME = "SysCalendarPreviewTabControlPresenter";
            try
            {
                // Takes the runtime type name, so a derived class logs under its own name. The
                // literal above stays in place if this lookup throws.
                CLASS_NAME = Convert.ToString(this.GetType().Name);
            }
            catch (Exception l_ex)
            {
                MainUserControl.LogError(CLASS_NAME, "Constructor", l_ex);
            }
        }

        /// <summary>
        /// Objects that are not AppointmentItem make the cast throw. That exception is logged and
        /// the method returns false. A pair of one null and one non-null item also stays false.
        /// </summary>
        protected override bool CompareObjects(Object p_currentObject, Object p_newObject)
        {
            string l_Method = "CompareObjects";
            bool l_Compared = false;
            AppointmentItem l_CurrentItem = null, l_NewItem = null;
            string l_CurrentId = null, l_NewId = null;

            try{
                
                l_CurrentItem = (AppointmentItem)p_currentObject;

                l_NewItem = (AppointmentItem)p_newObject;

                if (l_CurrentItem == null && l_NewItem == null) //Emplty items
                    l_Compared = true;

                if (l_CurrentItem != null && l_NewItem != null && l_CurrentItem.Appointment_ID != null && l_NewItem.Appointment_ID != null) //valid items
                {
                    l_CurrentId = l_CurrentItem.Appointment_ID.GetUniqueID();
                    l_NewId = l_NewItem.Appointment_ID.GetUniqueID();

                    // Two null unique IDs also compare as equal here, because string.Compare(null,
                    // null) returns 0.
                    if (string.Compare(l_CurrentId, l_NewId) == 0) //both ids are euqal
                        l_Compared = true;
                }

                if (MessageClass.ShowTagListInContrl == true)
                {
                    // Tags are checked only for a pair already judged equal. Two null lists keep
                    // the match. One null list, or different counts, ends it. With equal counts,
                    // every current tag must be found in the new list, so {"a","b"} against
                    // {"b","a"} matches, while {"a","b"} against {"a","c"} fails at "b". Two empty
                    // lists skip the loop and stay true.
                    if (l_Compared == true && l_CurrentItem != null && l_NewItem != null)
                    {
                        if (l_NewItem.m_TagList == null || l_CurrentItem.m_TagList == null)
                            l_Compared = l_NewItem.m_TagList == null && l_CurrentItem.m_TagList == null;
                        else if (l_NewItem.m_TagList.Count == l_CurrentItem.m_TagList.Count)
                        {
                            foreach (string op_Current in l_CurrentItem.m_TagList)
                            {
                                if (l_NewItem.m_TagList.Contains(op_Current))
                                    l_Compared = true;
                                else
                                {
                                    l_Compared = false;
                                    break;
                                }
                            }
                        }
                        else
                            l_Compared = false;
                    }
                }
            }
            catch (Exception l_ex)
            {
                MainUserControl.LogError(CLASS_NAME, l_Method, l_ex);
            }
            finally
            {
                p_currentObject = null;
                p_newObject = null;
                l_CurrentItem = null;
                l_NewItem = null;
                l_CurrentId = null;
                l_NewId = null;
            }
            return l_Compared;
        }
    }
}
