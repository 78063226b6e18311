/*
 * Turns an item into what a view loads. Contacts and documents become a CustomPropertyGridClass,
 * and a document's hex tab gets its raw bytes. The property presenters add read-only rows in a
 * fixed order, and each row's texts come from a resource prefix plus the field name. An object of
 * the wrong type gives null. For the property presenters, a failure is logged and the rows added
 * so far are returned.
 */
using System;
using System.Security.Cryptography;
using TORTEZA.DalvoNix;
using TORTEZA.DalvoNix.Contact;

namespace SysFramework.Widgets.BriroNex.TabPages.Presenter
{
    /// <summary>
    /// The presenter of a contact's properties: one property-grid row per field, named in the selected language.
    /// </summary>
    internal class ContactPropertyViewPresenter : ViewPresenter
    {
        private const string CLASS_NAME = "ContactPropertyViewPresenter";

        internal override object InitViewDetails(object p_objectToView)
        {
            // Stays null when the object is not a ContactItem.
            CustomPropertyGridClass l_objCustomGridClass = null;
            try
            {
                ContactItem l_objContact = p_objectToView as ContactItem;
                if (l_objContact != null)
                {
                    l_objCustomGridClass = new CustomPropertyGridClass();
                    l_objCustomGridClass.Add("CONTACTPROPERTYDETAILS", "FULLNAME", l_objContact.FullName);
                    l_objCustomGridClass.Add("CONTACTPROPERTYDETAILS", "COMPANY", l_objContact.CompanyName);
                    l_objCustomGridClass.Add("CONTACTPROPERTYDETAILS", "JOBTITLE", l_objContact.JobTitle);
                    l_objCustomGridClass.Add("CONTACTPROPERTYDETAILS", "EMAIL1", l_objContact.Email1Address);
                    l_objCustomGridClass.Add("CONTACTPROPERTYDETAILS", "EMAIL2", l_objContact.Email2Address);
                    l_objCustomGridClass.Add("CONTACTPROPERTYDETAILS", "BUSINESSPHONE", l_objContact.BusinessTelephoneNumber);
                    l_objCustomGridClass.Add("CONTACTPROPERTYDETAILS", "MOBILEPHONE", l_objContact.MobileTelephoneNumber);
                    l_objCustomGridClass.Add("CONTACTPROPERTYDETAILS", "HOMEPHONE", l_objContact.HomeTelephoneNumber);
                    l_objCustomGridClass.Add("CONTACTPROPERTYDETAILS", "BUSINESSADDRESS", l_objContact.BusinessAddress);
                    l_objCustomGridClass.Add("CONTACTPROPERTYDETAILS", "HOMEADDRESS", l_objContact.HomeAddress);
                    // The dates go into the grid as text, converted with the current culture.
                    l_objCustomGridClass.Add("CONTACTPROPERTYDETAILS", "BIRTHDAY", Convert.ToString(l_objContact.Birthday));
                    l_objCustomGridClass.Add("CONTACTPROPERTYDETAILS", "CREATIONDATE", Convert.ToString(l_objContact.CreationTime));
                }
            }
            catch (Exception exp)
            {
                // On failure, the rows added before the error are still returned.
                MainUserControl.LogError(CLASS_NAME, "InitViewDetails", exp);
            }
            return l_objCustomGridClass;
        }
    }

    /// <summary>
    /// The presenter of a document's properties: name, size, extension, dates and hashes of the attachment.
    /// </summary>
    internal class DocumentPropertyViewPresenter : ViewPresenter
    {
        private const string CLASS_NAME = "DocumentPropertyViewPresenter";

        internal override object InitViewDetails(object p_objectToView)
        {
            CustomPropertyGridClass l_objCustomGridClass = null;
            try
            {
                Attachment l_objDocument = p_objectToView as Attachment;
                if (l_objDocument != null)
                {
                    // Null content is hashed as zero bytes, so the hash rows still appear.
                    byte[] l_arrContent = l_objDocument.AsArray ?? new byte[0];
                    l_objCustomGridClass = new CustomPropertyGridClass();
                    l_objCustomGridClass.Add("DOCUMENTPROPERTYDETAILS", "NAME", l_objDocument.DisplayName ?? l_objDocument.FileName);
                    l_objCustomGridClass.Add("DOCUMENTPROPERTYDETAILS", "SIZE", l_objDocument.FileSize);
                    l_objCustomGridClass.Add("DOCUMENTPROPERTYDETAILS", "EXTENSION", l_objDocument.Extension);
                    l_objCustomGridClass.Add("DOCUMENTPROPERTYDETAILS", "CREATED", Convert.ToString(l_objDocument.CreationTime));
                    l_objCustomGridClass.Add("DOCUMENTPROPERTYDETAILS", "MODIFIED", Convert.ToString(l_objDocument.LastModificationTime));
                    // Each hash is computed in one pass over the whole content.
                    using (MD5 l_objMD5 = MD5.Create())
                        l_objCustomGridClass.Add("DOCUMENTPROPERTYDETAILS", "MD5", Hex(l_objMD5.ComputeHash(l_arrContent)));
                    using (SHA1 l_objSHA1 = SHA1.Create())
                        l_objCustomGridClass.Add("DOCUMENTPROPERTYDETAILS", "SHA1", Hex(l_objSHA1.ComputeHash(l_arrContent)));
                }
            }
            catch (Exception exp)
            {
                MainUserControl.LogError(CLASS_NAME, "InitViewDetails", exp);
            }
            return l_objCustomGridClass;
        }

        private static string Hex(byte[] p_arrHash)
        {
            // The hash becomes lowercase hex with no separators: bytes 0x0A and 0xFF give "0A-FF"
            // from BitConverter, and then "0aff".
            return BitConverter.ToString(p_arrHash).Replace("-", string.Empty).ToLowerInvariant();
        }
    }

    /// <summary>
    /// The presenter of a document's hex tab: the attachment's bytes.
    /// </summary>
    internal class DocumentHexViewPresenter : ViewPresenter
    {
        internal override object InitViewDetails(object p_objectToView)
        {
            Attachment l_objDocument = p_objectToView as Attachment;
            // Null when the object is not an Attachment, or when it has no bytes.
            return l_objDocument == null ? null : l_objDocument.AsArray;
        }
    }
}
