/*
 * Adds extension methods that tag Redemption appointments with the add-in category and link an
 * appointment to the mail it came from through a text user property. SetSourceMail stores the
 * mail's entry ID and store ID as one comma-joined value, and GetSourceMail later splits that
 * value to reopen the message.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using RenmeRa.ComMarshalling;
using RenmeRa.Properties;
using Redemption;

namespace RenmeRa.Extensions
{
    public static class AppointmentItemExtensions
    {
        public const string CynevanAppointmentPropertySourceMail = "norviRioSourceMail";

        public static void AddCaltadexCategory(this RDOAppointmentItem appointmentItem)
        {
            string itemCategories = appointmentItem.Categories ?? string.Empty;
            // Categories are split on the current culture's list separator and empty entries are
            // dropped. With ";" the value "Work;;Home" gives Work and Home, and these are rejoined
            // with the short name appended as "Work;Home;" followed by that name.
            List<string> categories = new List<string>(itemCategories.Split(new[] { CultureInfo.CurrentCulture.TextInfo.ListSeparator }, StringSplitOptions.RemoveEmptyEntries));
            if (!categories.Contains(Resources.ADDIN_SHORTNAME))
            {
                categories.Add(Resources.ADDIN_SHORTNAME);
                appointmentItem.Categories = string.Join(CultureInfo.CurrentCulture.TextInfo.ListSeparator, categories);
                // The item is saved only when the category was missing, so a second call changes
                // nothing.
                appointmentItem.Save();
            }
        }

        public static void SetSourceMail(this RDOAppointmentItem appointmentItem, RDOMail sourceMail)
        {
            // The existing property is reused whenever Find returns one, so repeated calls
            // overwrite the same value instead of adding another property.
            using (var userPropertiesWrapper = new ComWrapper<RDOUserProperties>(appointmentItem.UserProperties))
            using (var userPropertyWrapper = new ComWrapper<RDOUserProperty>(userPropertiesWrapper.ComObject.Find(CynevanAppointmentPropertySourceMail) ??
                                                userPropertiesWrapper.ComObject.Add(CynevanAppointmentPropertySourceMail, rdoUserPropertyType.olText)))
            {
                userPropertyWrapper.ComObject.Value = string.Format("{0},{1}", sourceMail.EntryID, sourceMail.GetStoreId());
                appointmentItem.Save();
            }
        }

        public static RDOMail GetSourceMail(this RDOAppointmentItem appointmentItem, RDOSession rdoSession)
        {
            RDOMail sourceMail = null;
            using (var userPropertiesWrapper = new ComWrapper<RDOUserProperties>(appointmentItem.UserProperties))
            using (var userPropertyWrapper = new ComWrapper<RDOUserProperty>(userPropertiesWrapper.ComObject.Find(CynevanAppointmentPropertySourceMail)))
            {
                if (userPropertyWrapper.ComObject != null)
                {
                    string entryIdAndStoreId = userPropertyWrapper.ComObject.Value;
                    if (entryIdAndStoreId != null)
                    {
                        string[] ids = entryIdAndStoreId.Split(',');
                        // Any value that does not split into exactly two comma-separated parts
                        // leaves the result null. The returned message is not wrapped, so
                        // releasing it falls to the caller.
                        if (ids.Length == 2)
                            sourceMail = rdoSession.GetMessageFromID(ids[0], ids[1]);
                    }
                }
            }
            return sourceMail;
        }
    }
}
