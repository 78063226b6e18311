using System.Globalization;
using System.Resources;
using SelriVel.UI.Framework;

namespace SysFramework.Widgets.BriroNex
{
    /// <summary>
    /// The preview controls' texts in the language ResourceMapper.SelectedLanguage names (Strings.resx; English by default).
    /// </summary>
    public static class ResourceFetcher
    {
        private static readonly ResourceManager m_objResources = new ResourceManager("SysFramework.Widgets.BriroNex.Strings", typeof(ResourceFetcher).Assembly);

        /// <summary>the text of a key; the key itself when there is none</summary>
        public static string GetString(string p_strKey)
        {
            // A new culture is built on every call, so a change to SelectedLanguage applies to the
            // next text. A name .NET does not know throws CultureNotFoundException.
            CultureInfo objCulture = string.IsNullOrEmpty(ResourceMapper.SelectedLanguage) ? CultureInfo.InvariantCulture : new CultureInfo(ResourceMapper.SelectedLanguage);
            // ResourceManager falls back through parent cultures to the neutral Strings.resx. Only
            // a key missing there as well returns the key.
            return m_objResources.GetString(p_strKey, objCulture) ?? p_strKey;
        }

        /// <summary>the headers of the attachment grid</summary>
        public static class AttachmentsGridColDispNames
        {
            /// <summary>
            /// Each header is read again every time, so it follows the current language.
            /// </summary>
            public static string SOURCE_FILE_NAME { get { return GetString("ATTACHMENTSGRID_SOURCE_FILE_NAME"); } }
            public static string ATTACHMENT_NAME { get { return GetString("ATTACHMENTSGRID_ATTACHMENT_NAME"); } }
            public static string MAIL_SUBJECT { get { return GetString("ATTACHMENTSGRID_MAIL_SUBJECT"); } }
            public static string ATTACHMENT_SIZE { get { return GetString("ATTACHMENTSGRID_ATTACHMENT_SIZE"); } }
        }
    }
}
