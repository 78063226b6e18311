namespace SysFramework.Widgets.BriroNex.TabPages.Presenter
{
    /// <summary>
    /// The presenter of a tab-page view: turns the item on show into what the view shows.
    /// </summary>
    public abstract class ViewPresenter
    {
        public delegate void FileCreated(string p_filePath);
        public delegate object RequestItem(object p_itemID);
        public delegate string GetHighlightedHtmlBody(string p_HtmlBody);

        /// <summary>a file the presenter wrote (an attachment to preview)</summary>
        public event FileCreated OnFileCreated;
        /// <summary>asks the host for an item by its id</summary>
        public event RequestItem OnRequestItem;
        /// <summary>asks the host to mark its search hits in an HTML body</summary>
        public event GetHighlightedHtmlBody OnGetHighlightedHtmlBody;

        /// <summary>what the view shows for the item, or null when there is nothing</summary>
        internal abstract object InitViewDetails(object p_objectToView);

        /// <summary>the body with the host's search hits marked; the body itself when nobody marks them</summary>
        protected string m_GetHighlightedHtmlBody(string p_strHtmlBody)
        {
            // With no subscriber the body passes through unchanged. With several subscribers, only
            // the last handler's return value is used.
            return OnGetHighlightedHtmlBody != null ? OnGetHighlightedHtmlBody(p_strHtmlBody) : p_strHtmlBody;
        }

        /// <summary>the lower-case charset an HTML text names (meta charset or content-type), or ""</summary>
        protected string getCharSet(string p_strHtmlText)
        {
            // A null text is matched as empty and gives "". Quotes around the value are optional.
            System.Text.RegularExpressions.Match objMatch = System.Text.RegularExpressions.Regex.Match(p_strHtmlText ?? string.Empty,
                "charset\\s*=\\s*[\"']?([A-Za-z0-9_\\-:.]+)", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            // Example: a meta tag with charset="UTF-8" yields "utf-8". The value stops at the
            // first character that is not a letter, digit, underscore, hyphen, colon or dot.
            return objMatch.Success ? objMatch.Groups[1].Value.ToLowerInvariant() : string.Empty;
        }

        protected object m_RequestItem(object p_objItemID)
        {
            // Null when no host handles the request.
            return OnRequestItem != null ? OnRequestItem(p_objItemID) : null;
        }

        protected void m_FileCreated(string p_strFilePath)
        {
            // Nothing is raised when there are no subscribers.
            if (OnFileCreated != null)
                OnFileCreated(p_strFilePath);
        }
    }
}
