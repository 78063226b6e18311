/*
 * Decides whether two objects shown in the mail preview tab stand for the same mail. The
 * constructor records the runtime type name, which is used when logging errors. CompareObjects
 * casts both arguments to Mail and treats them as equal when both are null or when their unique
 * IDs match. When MessageClass.ShowTagListInContrl is set, a match also needs equal tag lists. Any
 * exception is logged rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;


namespace SysFramework.Widgets.BriroNex.TabControls.Presenter
{
    class SysMailPreviewTabControlPresenter : SysPreviewTabControlPresenter
    {
        /// <summary>
        /// Starting value used in the log if reading the type name fails; otherwise it is replaced
        /// in the constructor.
        /// </summary>
        private string CLASS_NAME = "SysMailPreviewTabControlPresenter";

        public SysMailPreviewTabControlPresenter()
        {
            try
            {
                // GetType().Name yields the most-derived class name, so a subclass logs under its
                // own name.
                CLASS_NAME = Convert.ToString(this.GetType().Name);
            }
            catch (System.Exception ex)
            {
                MainUserControl.LogError(CLASS_NAME, "Constructor", ex);
            }
        } // constructor

        protected override bool CompareObjects(Object p_currentObject, Object p_newObject) // checks if we need to refresh the current event bindings
        {
            string METHOD_NAME = "CompareObjects";
            // Stays false unless a matching case below sets it.
            bool retVal = false;
            TORTEZA.DalvoNix.Mail nCastingCurrentMail = null;
            TORTEZA.DalvoNix.Mail nCastingNewMail = null;
            string strCurrentMailID = null;
            string strNewMailID = null;

            try
            {
                // -----------
                // Incoming Casting
                // -----------
                nCastingCurrentMail = (TORTEZA.DalvoNix.Mail)p_currentObject;
                // Null arguments cast to null without error, but a non-Mail object throws
                // InvalidCastException, which is logged below, and the method then returns false.
                nCastingNewMail = (TORTEZA.DalvoNix.Mail)p_newObject;
                // -----------

                if ((nCastingCurrentMail == null) && (nCastingNewMail == null))
                {
                    // Two null mails count as the same, and the tag check below leaves this true
                    // because it needs both mails non-null.
                    retVal = true;
                }

                // If only one mail is null, or either ID is null, this block is skipped and a
                // single null mail or null ID yields false.
                if ((nCastingCurrentMail != null) && (nCastingNewMail != null) &&
                    (nCastingCurrentMail.m_objMail_ID != null) && (nCastingNewMail.m_objMail_ID != null))
                {
                    strCurrentMailID = nCastingCurrentMail.m_objMail_ID.GetUniqueID();
                    strNewMailID = nCastingNewMail.m_objMail_ID.GetUniqueID();
                    // Compare is case-sensitive, so IDs "A1" and "A1" give 0 and a match, while
                    // "A1" and "a1" do not.
                    if (String.Compare(strCurrentMailID, strNewMailID) == 0)
                    {
                        retVal = true;
                    }
                }

                /// ------------------
                /// Label with string (SysGrid: Tag List)
                /// ------------------
                if (MessageClass.ShowTagListInContrl == true)
                {
                    // The tag check can only turn a match into a mismatch; it never makes unequal
                    // IDs equal.
                    if ((retVal == true) &&
                        (nCastingCurrentMail != null) && (nCastingNewMail != null))
                    {
                        if ((nCastingNewMail.m_TagList == null) || (nCastingCurrentMail.m_TagList == null))
                        {
                            // Both lists null counts as equal; exactly one null list is a
                            // mismatch.
                            if ((nCastingNewMail.m_TagList == null) && (nCastingCurrentMail.m_TagList == null))
                            {
                                retVal = true;
                            }
                            else
                            {
                                retVal = false;
                            }
                        }
                        else
                        {
                            // Needs equal counts and each current tag found in the new list, so
                            // order is ignored. For example, [x, y] and [y, x] match, and two
                            // empty lists skip the loop and stay true. Duplicates are not counted
                            // separately, so [a, a] and [a, b] also pass.
                            if (nCastingNewMail.m_TagList.Count == nCastingCurrentMail.m_TagList.Count)
                            {
                                foreach (string strTag in nCastingCurrentMail.m_TagList)
                                {
                                    if (nCastingNewMail.m_TagList.Contains(strTag))
                                    {
                                        retVal = true;
                                    }
                                    else
                                    {
                                        retVal = false;
                                        break;
                                    }
                                } // foreach (string strTag in nCastingCurrentMail.m_TagList)
                            }
                            else // if (nCastingNewMail.m_TagList.Count == nCastingCurrentMail.m_TagList.Count)
                            {
                                retVal = false;
                            }
                        }

                    } // if ((retVal == true) &&
                } // if (MessageClass.ShowTagListInContrl == true)

            }
            catch (Exception ex)
            {
                // The method returns whatever retVal held when the exception was raised.
                MainUserControl.LogError(CLASS_NAME, METHOD_NAME, ex);
            }
            finally
            {
                p_currentObject = null;
                p_newObject = null;
                nCastingCurrentMail = null;
                nCastingNewMail = null;
                strCurrentMailID = null;
                strNewMailID = null;
            } // finally

            return retVal;
        } // protected override bool CompareObjects(Object p_currentObject, Object p_newObject)
    } // class SysMailPreviewTabControlPresenter : SysPreviewTabControlPresenter
} // namespace SysFramework.Widgets.BriroNex.TabControls.Presenter
