/*
 * Holds the criteria for one search: the text, a From-To date range, the filter type and the
 * folders to search.
 */
using System;
using System.Collections.Generic;

namespace TORTEZA.FileSystemItems
{
    public class SearchReaderParams
    {
        /// <summary>
        /// Unset dates stay at DateTime.MinValue, and nothing here checks that From is not after
        /// To.
        /// </summary>
        private DateTime m_dtFrom;
        private DateTime m_dtTo;
        private string m_strTextToSearch;
        private SearchFilterType m_enmFilterType;
        /// <summary>
        /// Typed as object, so any folder representation fits; it is null until assigned.
        /// </summary>
        private List<object> m_objFoldersToSearch;

        public string TextToSearch
        {
            get { return m_strTextToSearch; }
            set { m_strTextToSearch = value; }
        }
        public DateTime From
        {
            get { return m_dtFrom; }
            set { m_dtFrom = value; }
        }
        public DateTime To
        {
            get { return m_dtTo; }
            set { m_dtTo = value; }
        }
        public SearchFilterType FilterType
        {
            get { return m_enmFilterType; }
            set { m_enmFilterType = value; }
        }
        public List<object> FoldersToSearch
        {
            get { return m_objFoldersToSearch; }
            set { m_objFoldersToSearch = value; }
        }
    }
}
