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
            CustomPropertyGridClass l_objCustomGridClass = null;
            try
            {
                ContactItem l_objContact = p_objectToView as ContactItem;
                if (l_objContact != null)
                {
                    l_objCustomGridClass = new CustomPropertyGridClass();
                    Add(l_objCustomGridClass, "CONTACTPROPERTYDETAILS", "FULLNAME", l_objContact.FullName);
                    Add(l_objCustomGridClass, "CONTACTPROPERTYDETAILS", "COMPANY", l_objContact.CompanyName);
                    Add(l_objCustomGridClass, "CONTACTPROPERTYDETAILS", "JOBTITLE", l_objContact.JobTitle);
                    Add(l_objCustomGridClass, "CONTACTPROPERTYDETAILS", "EMAIL1", l_objContact.Email1Address);
                    Add(l_objCustomGridClass, "CONTACTPROPERTYDETAILS", "EMAIL2", l_objContact.Email2Address);
                    Add(l_objCustomGridClass, "CONTACTPROPERTYDETAILS", "BUSINESSPHONE", l_objContact.BusinessTelephoneNumber);
                    Add(l_objCustomGridClass, "CONTACTPROPERTYDETAILS", "MOBILEPHONE", l_objContact.MobileTelephoneNumber);
                    Add(l_objCustomGridClass, "CONTACTPROPERTYDETAILS", "HOMEPHONE", l_objContact.HomeTelephoneNumber);
                    Add(l_objCustomGridClass, "CONTACTPROPERTYDETAILS", "BUSINESSADDRESS", l_objContact.BusinessAddress);
                    Add(l_objCustomGridClass, "CONTACTPROPERTYDETAILS", "HOMEADDRESS", l_objContact.HomeAddress);
                    Add(l_objCustomGridClass, "CONTACTPROPERTYDETAILS", "BIRTHDAY", Convert.ToString(l_objContact.Birthday));
                    Add(l_objCustomGridClass, "CONTACTPROPERTYDETAILS", "CREATIONDATE", Convert.ToString(l_objContact.CreationTime));
                }
            }
            catch (Exception exp)
            {
                MainUserControl.LogError(CLASS_NAME, "InitViewDetails", exp);
            }
            return l_objCustomGridClass;
        }

        /// <summary>a row whose name, category and description come from the keys PREFIX_DISPNAME_, _CATEGORY_ and _DESCRIP_ of a field</summary>
        internal static void Add(CustomPropertyGridClass p_objGrid, string p_strPrefix, string p_strField, object p_objValue)
        {
            p_objGrid.Add(new CustomProperty(ResourceFetcher.GetString(p_strPrefix + "_DISPNAME_" + p_strField), p_objValue, true, true,
                ResourceFetcher.GetString(p_strPrefix + "_CATEGORY_" + p_strField), ResourceFetcher.GetString(p_strPrefix + "_DESCRIP_" + p_strField)));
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
                    byte[] l_arrContent = l_objDocument.AsArray ?? new byte[0];
                    l_objCustomGridClass = new CustomPropertyGridClass();
                    ContactPropertyViewPresenter.Add(l_objCustomGridClass, "DOCUMENTPROPERTYDETAILS", "NAME", l_objDocument.DisplayName ?? l_objDocument.FileName);
                    ContactPropertyViewPresenter.Add(l_objCustomGridClass, "DOCUMENTPROPERTYDETAILS", "SIZE", l_objDocument.FileSize);
                    ContactPropertyViewPresenter.Add(l_objCustomGridClass, "DOCUMENTPROPERTYDETAILS", "EXTENSION", l_objDocument.Extension);
                    ContactPropertyViewPresenter.Add(l_objCustomGridClass, "DOCUMENTPROPERTYDETAILS", "CREATED", Convert.ToString(l_objDocument.CreationTime));
                    ContactPropertyViewPresenter.Add(l_objCustomGridClass, "DOCUMENTPROPERTYDETAILS", "MODIFIED", Convert.ToString(l_objDocument.LastModificationTime));
                    using (MD5 l_objMD5 = MD5.Create())
                        ContactPropertyViewPresenter.Add(l_objCustomGridClass, "DOCUMENTPROPERTYDETAILS", "MD5", Hex(l_objMD5.ComputeHash(l_arrContent)));
                    using (SHA1 l_objSHA1 = SHA1.Create())
                        ContactPropertyViewPresenter.Add(l_objCustomGridClass, "DOCUMENTPROPERTYDETAILS", "SHA1", Hex(l_objSHA1.ComputeHash(l_arrContent)));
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
            return l_objDocument == null ? null : l_objDocument.AsArray;
        }
    }
}
