/*
 * Turns one appointment object into a CustomPropertyGridClass with one CustomProperty per field,
 * so a property grid can show the appointment's details grouped by category. InitViewDetails, the
 * override of the ViewPresenter entry point, casts the incoming object. For each field it fetches
 * a display name, a category and a description by resource key, then appends a property carrying
 * the field's value. Before display, some recipient strings have a marker word removed, and
 * numeric busy-status and importance codes are turned into words by GetBusyStatus and
 * GetImportanceString. Failures are logged under the name held in CLASS_NAME and are not thrown to
 * the caller.
 */
using System;
using System.Data;
using TORTEZA.DalvoNix;
using TORTEZA.DalvoNix.Contact;

namespace SysFramework.Widgets.BriroNex.TabPages.Presenter
{
    /// <summary>
    /// Class used to populate the property grid for Calendar items.
    /// </summary>
    internal class CalendarPropertiesPresenter : ViewPresenter
    {
        /// <summary>
        /// Class name passed to MainUserControl.LogError, so errors logged from InitViewDetails and
        /// GetImportanceString can be traced to this presenter. It is assigned only in the
        /// constructor and never changed afterwards.
        /// </summary>
        private String CLASS_NAME;

        /// <summary>
        /// Constructor for the CalendarPropertiesPresenter Class.
        /// </summary>
        public CalendarPropertiesPresenter()
        {
            // Both catch blocks read this field, so it has to be set here before any method can
            // log an error.
            this.CLASS_NAME = "CalendarPropertiesPresenter";
        }

        /// <overloads>Function InitViewDetails</overloads>
        /// <summary>
        /// Method used to initialize the data in the View with respective data from the appointment
        /// </summary>
        /// <param name="p_objectToView">AppointmentItem object with data</param>
		/// <returns>Object of type CustomPropertyGridClass</returns>
        internal override Object InitViewDetails(Object p_objectToView)
        {
            // The cast item and the result start as null; if the method leaves early or fails
            // before the grid is created, null is what gets returned.
            AppointmentItem l_objAppointmentItem = null;
            CustomPropertyGridClass l_objCustomGridClass = null;

            // These three strings and the property variable are reused by every field block below.
            // Each block overwrites all three strings before building its property, so a block
            // that dropped one lookup would silently reuse the previous field's text.
            String l_strpropertyName = "";
            String l_strcategory = "";
            String l_strdescription = "";
            CustomProperty l_objCustomProperty = null;

            // Everything, including the cast, runs inside this try. On any failure the method logs
            // it and returns whatever l_objCustomGridClass holds at that moment: null if the
            // failure came before the grid was created, otherwise a grid holding only the
            // properties added before the failing step.
            try
            {
                // A plain cast: an object of another type throws InvalidCastException, which the
                // catch logs, and the method then returns null. A null argument casts to null
                // without throwing and is handled by the check that follows.
                l_objAppointmentItem = (AppointmentItem)p_objectToView;


                // With a null item no grid is built and the method returns null, so callers must
                // allow for a null result.
                if (l_objAppointmentItem != null)
                {
                    // Properties are appended in the order of the blocks below, so moving a block
                    // changes that property's position in the collection.
                    l_objCustomGridClass = new CustomPropertyGridClass();

                    // Each block follows the same pattern: three resource lookups keyed by field
                    // (display name, category, description), then a new CustomProperty holding the
                    // item's value, added to the grid. The two true arguments are passed the same
                    // way for every field in this method.
                    l_strpropertyName = ResourceFetcher.GetString("CALENDARPROPERTYDETAILS_DISPNAME_SUBJECT");
                    l_strcategory = ResourceFetcher.GetString("CALENDARPROPERTYDETAILS_CATEGORY_SUBJECT");
                    l_strdescription = ResourceFetcher.GetString("CALENDARPROPERTYDETAILS_DESCRIP_SUBJECT");
                    l_objCustomProperty = new CustomProperty(l_strpropertyName, l_objAppointmentItem.Subject, true, true, l_strcategory, l_strdescription);
                    l_objCustomGridClass.Add(l_objCustomProperty);

                    l_strpropertyName = ResourceFetcher.GetString("CALENDARPROPERTYDETAILS_DISPNAME_LOCATION");
                    l_strcategory = ResourceFetcher.GetString("CALENDARPROPERTYDETAILS_CATEGORY_LOCATION");
                    l_strdescription = ResourceFetcher.GetString("CALENDARPROPERTYDETAILS_DESCRIP_LOCATION");
                    l_objCustomProperty = new CustomProperty(l_strpropertyName, l_objAppointmentItem.Location, true, true, l_strcategory, l_strdescription);
                    l_objCustomGridClass.Add(l_objCustomProperty);


                    l_strpropertyName = ResourceFetcher.GetString("CALENDARPROPERTYDETAILS_DISPNAME_SENDER");
                    l_strcategory = ResourceFetcher.GetString("CALENDARPROPERTYDETAILS_CATEGORY_SENDER");
                    l_strdescription = ResourceFetcher.GetString("CALENDARPROPERTYDETAILS_DESCRIP_SENDER");
                    l_objCustomProperty = new CustomProperty(l_strpropertyName, l_objAppointmentItem.SenderName, true, true, l_strcategory, l_strdescription);
                    l_objCustomGridClass.Add(l_objCustomProperty);

                    l_strpropertyName = ResourceFetcher.GetString("CALENDARPROPERTYDETAILS_DISPNAME_TO");
                    l_strcategory = ResourceFetcher.GetString("CALENDARPROPERTYDETAILS_CATEGORY_RECIPIENTS");
                    l_strdescription = ResourceFetcher.GetString("CALENDARPROPERTYDETAILS_DESCRIP_TO");
                    // Every occurrence of the exact, case-sensitive word "Required" is removed
                    // from the To list; for "abc Required" the shown value is "abc ", with the
                    // space kept. The null test runs first so Contains is never called on a null
                    // string, and a null To is passed through as null.
                    l_objCustomProperty = new CustomProperty
                        (l_strpropertyName, 
                        (l_objAppointmentItem.To != null && l_objAppointmentItem.To.Contains("Required")) ? l_objAppointmentItem.To.Replace("Required", "") : l_objAppointmentItem.To, 
                        true, 
                        true, 
                        l_strcategory, 
                        l_strdescription);
                    l_objCustomGridClass.Add(l_objCustomProperty);

                    l_strpropertyName = ResourceFetcher.GetString("CALENDARPROPERTYDETAILS_DISPNAME_CC");
                    l_strcategory = ResourceFetcher.GetString("CALENDARPROPERTYDETAILS_CATEGORY_RECIPIENTS");
                    l_strdescription = ResourceFetcher.GetString("CALENDARPROPERTYDETAILS_DESCRIP_CC");
                    // The same cleaning applied to CC, but the marker is lowercase "optional". A
                    // capitalised "Optional" is matched by neither Contains nor Replace and stays
                    // in the shown text.
                    l_objCustomProperty = new CustomProperty
                        (l_strpropertyName,
                        (l_objAppointmentItem.CC != null && l_objAppointmentItem.CC.Contains("optional"))? l_objAppointmentItem.CC.Replace("optional", "") : l_objAppointmentItem.CC, 
                        true, 
                        true, 
                        l_strcategory, 
                        l_strdescription);
                    l_objCustomGridClass.Add(l_objCustomProperty);

                    l_strpropertyName = ResourceFetcher.GetString("CALENDARPROPERTYDETAILS_DISPNAME_BCC");
                    l_strcategory = ResourceFetcher.GetString("CALENDARPROPERTYDETAILS_CATEGORY_RECIPIENTS");
                    l_strdescription = ResourceFetcher.GetString("CALENDARPROPERTYDETAILS_DESCRIP_BCC");
                    // For BCC the removed word is "resource". Replace removes every occurrence,
                    // including one inside a longer word, so "resources" would be shown as "s".
                    l_objCustomProperty = new CustomProperty
                        (l_strpropertyName,
                        (l_objAppointmentItem.BCC != null && l_objAppointmentItem.BCC.Contains("resource")) ? l_objAppointmentItem.BCC.Replace("resource", "") : l_objAppointmentItem.BCC,
                        true,
                        true,
                        l_strcategory,
                        l_strdescription);
                    l_objCustomGridClass.Add(l_objCustomProperty);

                    l_strpropertyName = ResourceFetcher.GetString("CALENDARPROPERTYDETAILS_DISPNAME_OPTIONALATTENDEES");
                    l_strcategory = ResourceFetcher.GetString("CALENDARPROPERTYDETAILS_CATEGORY_RECIPIENTS");
                    l_strdescription = ResourceFetcher.GetString("CALENDARPROPERTYDETAILS_DESCRIP_OPTIONALATTENDEES");
                    // Optional attendees are cleaned of "resource", not of "optional"; the null
                    // guard again keeps a missing list as null rather than failing.
                    l_objCustomProperty = new CustomProperty
                        (l_strpropertyName,
                        (l_objAppointmentItem.OptionalAttendees != null && l_objAppointmentItem.OptionalAttendees.Contains("resource")) ? l_objAppointmentItem.OptionalAttendees.Replace("resource", "") : l_objAppointmentItem.OptionalAttendees,
                        true,
                        true,
                        l_strcategory,
                        l_strdescription);
                    l_objCustomGridClass.Add(l_objCustomProperty);

                    l_strpropertyName = ResourceFetcher.GetString("CALENDARPROPERTYDETAILS_DISPNAME_ATTENDEES");
                    l_strcategory = ResourceFetcher.GetString("CALENDARPROPERTYDETAILS_CATEGORY_RECIPIENTS");
                    l_strdescription = ResourceFetcher.GetString("CALENDARPROPERTYDETAILS_DESCRIP_ATTENDEES");
                    // Required attendees are also cleaned of "resource" only, so any "Required" in
                    // this string is left as it is. This block reads the ATTENDEES resource keys.
                    l_objCustomProperty = new CustomProperty
                        (l_strpropertyName,
                        (l_objAppointmentItem.RequiredAttendees != null && l_objAppointmentItem.RequiredAttendees.Contains("resource")) ? l_objAppointmentItem.RequiredAttendees.Replace("resource", "") : l_objAppointmentItem.RequiredAttendees,
                        true,
                        true,
                        l_strcategory,
                        l_strdescription);
                    l_objCustomGridClass.Add(l_objCustomProperty);

                    l_strpropertyName = ResourceFetcher.GetString("CALENDARPROPERTYDETAILS_DISPNAME_DURATION");
                    l_strcategory = ResourceFetcher.GetString("CALENDARPROPERTYDETAILS_CATEGORY_DURATION");
                    l_strdescription = ResourceFetcher.GetString("CALENDARPROPERTYDETAILS_DESCRIP_DURATION");
                    // Duration is passed through unchanged, in whatever type the item exposes,
                    // with no formatting here.
                    l_objCustomProperty = new CustomProperty(l_strpropertyName, l_objAppointmentItem.Duration, true, true, l_strcategory, l_strdescription);
                    l_objCustomGridClass.Add(l_objCustomProperty);


                    l_strpropertyName = ResourceFetcher.GetString("CALENDARPROPERTYDETAILS_DISPNAME_BODY");
                    l_strcategory = ResourceFetcher.GetString("CALENDARPROPERTYDETAILS_CATEGORY_BODY");
                    l_strdescription = ResourceFetcher.GetString("CALENDARPROPERTYDETAILS_DESCRIP_BODY");
                    // The plain, HTML and RTF forms of the body become three separate properties
                    // that share the BODY category.
                    l_objCustomProperty = new CustomProperty(l_strpropertyName, l_objAppointmentItem.Body, true, true, l_strcategory, l_strdescription);
                    l_objCustomGridClass.Add(l_objCustomProperty);

                    l_strpropertyName = ResourceFetcher.GetString("CALENDARPROPERTYDETAILS_DISPNAME_HTMLBODY");
                    l_strcategory = ResourceFetcher.GetString("CALENDARPROPERTYDETAILS_CATEGORY_BODY");
                    l_strdescription = ResourceFetcher.GetString("CALENDARPROPERTYDETAILS_DESCRIP_HTMLBODY");
                    l_objCustomProperty = new CustomProperty(l_strpropertyName, l_objAppointmentItem.HTMLBody, true, true, l_strcategory, l_strdescription);
                    l_objCustomGridClass.Add(l_objCustomProperty);


                    l_strpropertyName = ResourceFetcher.GetString("CALENDARPROPERTYDETAILS_DISPNAME_RTFBODY");
                    l_strcategory = ResourceFetcher.GetString("CALENDARPROPERTYDETAILS_CATEGORY_BODY");
                    l_strdescription = ResourceFetcher.GetString("CALENDARPROPERTYDETAILS_DESCRIP_RTFBODY");
                    l_objCustomProperty = new CustomProperty(l_strpropertyName, l_objAppointmentItem.RTFBody, true, true, l_strcategory, l_strdescription);
                    l_objCustomGridClass.Add(l_objCustomProperty);


                    l_strpropertyName = ResourceFetcher.GetString("CALENDARPROPERTYDETAILS_DISPNAME_ISRECURRING");
                    l_strcategory = ResourceFetcher.GetString("CALENDARPROPERTYDETAILS_CATEGORY_MESSAGEFLAGS");
                    l_strdescription = ResourceFetcher.GetString("CALENDARPROPERTYDETAILS_DESCRIP_ISRECURRING");
                    // IsRecurring and AllDayEvent are passed as the item's own values, without
                    // conversion to text.
                    l_objCustomProperty = new CustomProperty(l_strpropertyName, l_objAppointmentItem.IsRecurring, true, true, l_strcategory, l_strdescription);
                    l_objCustomGridClass.Add(l_objCustomProperty);

                    l_strpropertyName = ResourceFetcher.GetString("CALENDARPROPERTYDETAILS_DISPNAME_ALLDAYEVENT");
                    l_strcategory = ResourceFetcher.GetString("CALENDARPROPERTYDETAILS_CATEGORY_MESSAGEFLAGS");
                    l_strdescription = ResourceFetcher.GetString("CALENDARPROPERTYDETAILS_DESCRIP_ALLDAYEVENT");
                    l_objCustomProperty = new CustomProperty(l_strpropertyName, l_objAppointmentItem.AllDayEvent, true, true, l_strcategory, l_strdescription);
                    l_objCustomGridClass.Add(l_objCustomProperty);

                    l_strpropertyName = ResourceFetcher.GetString("CALENDARPROPERTYDETAILS_DISPNAME_HASATTACHMENTS");
                    l_strcategory = ResourceFetcher.GetString("CALENDARPROPERTYDETAILS_CATEGORY_MESSAGEFLAGS");
                    l_strdescription = ResourceFetcher.GetString("CALENDARPROPERTYDETAILS_DESCRIP_HASATTACHMENT");
                    // Attachments is read through a cast to GenericMessageItem. The shown value is
                    // the literal text "Yes" when the collection exists and has at least one
                    // entry, and "No" when it is null or empty. These two words are written here
                    // and are not fetched from resources.
                    l_objCustomProperty = new CustomProperty(l_strpropertyName,
                        ((GenericMessageItem)l_objAppointmentItem).Attachments != null && ((GenericMessageItem)l_objAppointmentItem).Attachments.Count > 0 ? "Yes" : "No", true, true, l_strcategory, l_strdescription);
                    l_objCustomGridClass.Add(l_objCustomProperty);

                    l_strpropertyName = ResourceFetcher.GetString("CALENDARPROPERTYDETAILS_DISPNAME_SENT");
                    l_strcategory = ResourceFetcher.GetString("CALENDARPROPERTYDETAILS_CATEGORY_MESSAGEFLAGS");
                    l_strdescription = ResourceFetcher.GetString("CALENDARPROPERTYDETAILS_DESCRIP_SENT");
                    // Sent is passed as the item's own value, like the other flags in the
                    // MESSAGEFLAGS category.
                    l_objCustomProperty = new CustomProperty(l_strpropertyName,
                        l_objAppointmentItem.Sent, true, true, l_strcategory, l_strdescription);
                    l_objCustomGridClass.Add(l_objCustomProperty);


                    l_strpropertyName = ResourceFetcher.GetString("CALENDARPROPERTYDETAILS_DISPNAME_MESSAGECLASS");
                    l_strcategory = ResourceFetcher.GetString("CALENDARPROPERTYDETAILS_CATEGORY_ADDITIONALINFO");
                    l_strdescription = ResourceFetcher.GetString("CALENDARPROPERTYDETAILS_DESCRIP_MESSAGECLASS");
                    // The message class and the MD5 and SHA1 values that follow are shown as the
                    // item supplies them; nothing in this method computes or checks them.
                    l_objCustomProperty = new CustomProperty(l_strpropertyName, l_objAppointmentItem.MessageClass, true, true, l_strcategory, l_strdescription);
                    l_objCustomGridClass.Add(l_objCustomProperty);

                    l_strpropertyName = ResourceFetcher.GetString("CALENDARPROPERTYDETAILS_DISPNAME_MD5");
                    l_strcategory = ResourceFetcher.GetString("CALENDARPROPERTYDETAILS_CATEGORY_ADDITIONALINFO");
                    l_strdescription = ResourceFetcher.GetString("CALENDARPROPERTYDETAILS_DESCRIP_MD5");
                    l_objCustomProperty = new CustomProperty(l_strpropertyName, l_objAppointmentItem.MD5, true, true, l_strcategory, l_strdescription);
                    l_objCustomGridClass.Add(l_objCustomProperty);

                    l_strpropertyName = ResourceFetcher.GetString("CALENDARPROPERTYDETAILS_DISPNAME_SHA1");
                    l_strcategory = ResourceFetcher.GetString("CALENDARPROPERTYDETAILS_CATEGORY_ADDITIONALINFO");
                    l_strdescription = ResourceFetcher.GetString("CALENDARPROPERTYDETAILS_DESCRIP_SHA1");
                    l_objCustomProperty = new CustomProperty(l_strpropertyName, l_objAppointmentItem.SHA1, true, true, l_strcategory, l_strdescription);
                    l_objCustomGridClass.Add(l_objCustomProperty);


                    l_strpropertyName = ResourceFetcher.GetString("CALENDARPROPERTYDETAILS_DISPNAME_IMPORTANCE");
                    l_strcategory = ResourceFetcher.GetString("CALENDARPROPERTYDETAILS_CATEGORY_ADDITIONALINFO");
                    l_strdescription = ResourceFetcher.GetString("CALENDARPROPERTYDETAILS_DESCRIP_IMPORTANCE");
                    // Importance goes through GetImportanceString, so codes 0, 1 and 2 become Low,
                    // Normal and High, and any other code is shown as an empty string.
                    l_objCustomProperty = new CustomProperty(l_strpropertyName, GetImportanceString(l_objAppointmentItem.Importance), true, true, l_strcategory, l_strdescription);
                    l_objCustomGridClass.Add(l_objCustomProperty);


                    l_strpropertyName = ResourceFetcher.GetString("CALENDARPROPERTYDETAILS_DISPNAME_RECURRENCE");
                    l_strcategory = ResourceFetcher.GetString("CALENDARPROPERTYDETAILS_CATEGORY_ADDITIONALINFO");
                    l_strdescription = ResourceFetcher.GetString("CALENDARPROPERTYDETAILS_DESCRIP_RECURRENCE");
                    l_objCustomProperty = new CustomProperty(l_strpropertyName, l_objAppointmentItem.RecurrenceString, true, true, l_strcategory, l_strdescription);
                    l_objCustomGridClass.Add(l_objCustomProperty);

                    // The busy-status text is worked out before this block's lookups. Any code
                    // other than Tentative, Busy or OutOfOffice is shown as "Free".
                    var l_strBusyStatus = GetBusyStatus(l_objAppointmentItem.BusyStatus);
                    l_strpropertyName = ResourceFetcher.GetString("CALENDARPROPERTYDETAILS_DISPNAME_SHOWAS");
                    l_strcategory = ResourceFetcher.GetString("CALENDARPROPERTYDETAILS_CATEGORY_ADDITIONALINFO");
                    l_strdescription = ResourceFetcher.GetString("CALENDARPROPERTYDETAILS_DESCRIP_SHOWAS");
                    l_objCustomProperty = new CustomProperty(l_strpropertyName, l_strBusyStatus, true, true, l_strcategory, l_strdescription);
                    l_objCustomGridClass.Add(l_objCustomProperty);

                    l_strpropertyName = ResourceFetcher.GetString("CALENDARPROPERTYDETAILS_DISPNAME_CATEGORIES");
                    l_strcategory = ResourceFetcher.GetString("CALENDARPROPERTYDETAILS_CATEGORY_ADDITIONALINFO");
                    l_strdescription = ResourceFetcher.GetString("CALENDARPROPERTYDETAILS_DESCRIP_CATEGORIES");
                    // Categories is passed as the item supplies it, with no splitting or joining
                    // here.
                    l_objCustomProperty = new CustomProperty(l_strpropertyName, l_objAppointmentItem.Categories, true, true, l_strcategory, l_strdescription);
                    l_objCustomGridClass.Add(l_objCustomProperty);

                    l_strpropertyName = ResourceFetcher.GetString("CALENDARPROPERTYDETAILS_DISPNAME_REMINDER");
                    l_strcategory = ResourceFetcher.GetString("CALENDARPROPERTYDETAILS_CATEGORY_ADDITIONALINFO");
                    l_strdescription = ResourceFetcher.GetString("CALENDARPROPERTYDETAILS_DESCRIP_REMINDER");
                    // The reminder time and the dates below go through Convert.ToString, so the
                    // grid receives text formatted by the Convert rules for the value's type, not
                    // the value itself.
                    l_objCustomProperty = new CustomProperty(l_strpropertyName, Convert.ToString(l_objAppointmentItem.ReminderTime), true, true, l_strcategory, l_strdescription);
                    l_objCustomGridClass.Add(l_objCustomProperty);

                    // The display name here comes from a CONTACTPROPERTYDETAILS key, while the
                    // category and description use CALENDARPROPERTYDETAILS keys; renaming
                    // resources has to keep both sets in place.
                    l_strpropertyName = ResourceFetcher.GetString("CONTACTPROPERTYDETAILS_DISPNAME_CREATIONDATE");
                    l_strcategory = ResourceFetcher.GetString("CALENDARPROPERTYDETAILS_CATEGORY_DATES");
                    l_strdescription = ResourceFetcher.GetString("CALENDARPROPERTYDETAILS_DESCRIP_CREATIONDATE");
                    l_objCustomProperty = new CustomProperty(l_strpropertyName, Convert.ToString(l_objAppointmentItem.CreationTime), true, true, l_strcategory, l_strdescription);
                    l_objCustomGridClass.Add(l_objCustomProperty);

                    l_strpropertyName = ResourceFetcher.GetString("CALENDARPROPERTYDETAILS_DISPNAME_START");
                    l_strcategory = ResourceFetcher.GetString("CALENDARPROPERTYDETAILS_CATEGORY_DATES");
                    l_strdescription = ResourceFetcher.GetString("CALENDARPROPERTYDETAILS_DESCRIP_START");
                    l_objCustomProperty = new CustomProperty(l_strpropertyName, Convert.ToString(l_objAppointmentItem.Start), true, true, l_strcategory, l_strdescription);
                    l_objCustomGridClass.Add(l_objCustomProperty);

                    l_strpropertyName = ResourceFetcher.GetString("CALENDARPROPERTYDETAILS_DISPNAME_END");
                    l_strcategory = ResourceFetcher.GetString("CALENDARPROPERTYDETAILS_CATEGORY_DATES");
                    l_strdescription = ResourceFetcher.GetString("CALENDARPROPERTYDETAILS_DESCRIP_END");
                    l_objCustomProperty = new CustomProperty(l_strpropertyName, Convert.ToString(l_objAppointmentItem.End), true, true, l_strcategory, l_strdescription);
                    l_objCustomGridClass.Add(l_objCustomProperty);

                    // The display-name key is spelled SENDON and the description key SENTON; both
                    // have to exist in the resources for this block to find its text.
                    l_strpropertyName = ResourceFetcher.GetString("CALENDARPROPERTYDETAILS_DISPNAME_SENDON");
                    l_strcategory = ResourceFetcher.GetString("CALENDARPROPERTYDETAILS_CATEGORY_DATES");
                    l_strdescription = ResourceFetcher.GetString("CALENDARPROPERTYDETAILS_DESCRIP_SENTON");
                    l_objCustomProperty = new CustomProperty(l_strpropertyName, Convert.ToString(l_objAppointmentItem.SentOn), true, true, l_strcategory, l_strdescription);
                    l_objCustomGridClass.Add(l_objCustomProperty);

                    // ClipStart and ClipEnd are the last two properties added, both under the
                    // DATES category.
                    l_strpropertyName = ResourceFetcher.GetString("CALENDARPROPERTYDETAILS_DISPNAME_CLIPSTART");
                    l_strcategory = ResourceFetcher.GetString("CALENDARPROPERTYDETAILS_CATEGORY_DATES");
                    l_strdescription = ResourceFetcher.GetString("CALENDARPROPERTYDETAILS_DESCRIP_CLIPSTART");
                    l_objCustomProperty = new CustomProperty(l_strpropertyName, Convert.ToString(l_objAppointmentItem.ClipStart), true, true, l_strcategory, l_strdescription);
                    l_objCustomGridClass.Add(l_objCustomProperty);

                    l_strpropertyName = ResourceFetcher.GetString("CALENDARPROPERTYDETAILS_DISPNAME_CLIPEND");
                    l_strcategory = ResourceFetcher.GetString("CALENDARPROPERTYDETAILS_CATEGORY_DATES");
                    l_strdescription = ResourceFetcher.GetString("CALENDARPROPERTYDETAILS_DESCRIP_CLIPEND");
                    l_objCustomProperty = new CustomProperty(l_strpropertyName, Convert.ToString(l_objAppointmentItem.ClipEnd), true, true, l_strcategory, l_strdescription);
                    l_objCustomGridClass.Add(l_objCustomProperty);
                }
            }
            catch (Exception e)
            {
                // The exception is logged with this method's name and then swallowed; execution
                // continues to the return below with a null, partial or complete grid.
                MainUserControl.LogError(this.CLASS_NAME, "InitViewDetails", e);
            }
            // The only exit point, reached both after a normal run and after a logged exception.
            return l_objCustomGridClass;
        }

        /// <summary>
        /// Method to return the Busystatus based on the Enum Value.
        /// </summary>
        /// <param name="p_BusyStatus">Busy status in Int</param>
        /// <returns>Busy status in String</returns>
        private String GetBusyStatus(Int32 p_BusyStatus)
        {
            // Every branch of the switch below assigns a value, so this initial empty string is
            // never returned.
            String l_strBusyStatus = "";

            // The integer is cast straight to the BusyStatus enum. The cast accepts any integer,
            // even one with no named member, and such values reach the default branch.
            switch ((BusyStatus)p_BusyStatus)
            {
                case BusyStatus.Tentative:
                    l_strBusyStatus = "Tentative";
                    break;

                case BusyStatus.Busy:
                    l_strBusyStatus = "Busy";
                    break;

                case BusyStatus.OutOfOffice:
                    l_strBusyStatus = "OutOfOffice";
                    break;

                // Free shares the default branch, so Free and every unrecognised code both return
                // "Free"; a caller cannot tell them apart from the result.
                case BusyStatus.Free:
                default:
                    l_strBusyStatus = "Free";
                    break;
            }

            return l_strBusyStatus;
        }

        /// <summary>
        /// Method to return the Importance String based on the Int Value
        /// </summary>
        /// <param name="p_Importance">Importance in Int</param>
        /// <returns>Importance in String</returns>
        internal String GetImportanceString(Int32 p_Importance)
        {
			// Starts as String.Empty so that codes outside 0 to 2 return an empty string rather
			// than null.
			String l_strImpotrance = String.Empty;

			try
			{
				// The code is matched on its decimal text. For example, 2 becomes "2" and returns
				// "High", while 5 becomes "5", hits the default branch and leaves the result
				// empty.
				switch (p_Importance.ToString())
				{
					case "0":
						l_strImpotrance = "Low";
						break;

					case "1":
						l_strImpotrance = "Normal";
						break;

					case "2":
						l_strImpotrance = "High";
						break;

					default:
						break;
				}
			}
			catch (Exception ex)
			{
				// The exception is logged under this method's name and swallowed; the method then
				// returns whatever value had been assigned so far.
				MainUserControl.LogError(this.CLASS_NAME, "GetImportanceString", ex);
			}

			// The returned text is used directly as the Importance property value in
			// InitViewDetails.
			return l_strImpotrance;
        }
    }
}
