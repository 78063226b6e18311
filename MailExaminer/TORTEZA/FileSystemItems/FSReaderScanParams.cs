/*
 * Carries the settings for one file system reader scan: filter, mode, scan type, temporary storage
 * path, the reader list and a list of filter strings. Only the filter list is created by the
 * constructor. The other members stay at their defaults until a caller sets them, so ReaderDetails
 * is null on a fresh instance.
 */
using System.Collections.Generic;

namespace TORTEZA.FileSystemItems
{
    public class FSReaderScanParams
    {
        private SCAN_FILTER m_stScanFilter;
        private ScanType m_enmScanType;
        private string m_strTmpStoragePath;
        private SCAN_MODE m_enmMode;
        private List<ReaderDetails> m_lstReaderDetails;
        private List<string> m_ScanFilterList;

        public SCAN_FILTER ScanFilter
        {
            get { return m_stScanFilter; }
            set { m_stScanFilter = value; }
        }
        public SCAN_MODE ScanMode
        {
            get { return m_enmMode; }
            set { m_enmMode = value; }
        }
        public string TmpStoragePath
        {
            get { return m_strTmpStoragePath; }
            set { m_strTmpStoragePath = value; }
        }
        public ScanType ScanType
        {
            get { return m_enmScanType; }
            set { m_enmScanType = value; }
        }
        public List<ReaderDetails> ReaderDetails
        {
            get { return m_lstReaderDetails; }
            set { m_lstReaderDetails = value; }
        }

        public List<string> SCAN_FILTER_LIST
        {
            set { m_ScanFilterList = value; }
            get { return m_ScanFilterList; }
        }

        public FSReaderScanParams()
        {
            // Starts empty so callers can add filter strings without a null check; assigning null
            // through the setter undoes this.
            m_ScanFilterList = new List<string>();
        }
    }
}
