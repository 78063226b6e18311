/*
 * Holds three lists, each created empty, that other code in the same assembly can reach directly:
 * one of long identifiers, one of SysFolder items and a second list of long identifiers.
 */
using System.Collections.Generic;
using TORTEZA.FileSystemItems;

namespace TORTEZA.DDReader
{
    internal class ReaderCollection
    {
        internal List<long> m_lstRaisedIds;
        internal List<SysFolder> m_lstWaiting;
        internal List<long> m_lstWaitingIds;

        /// <summary>
        /// Creating every list here means callers never find these fields null.
        /// </summary>
        internal ReaderCollection()
        {
            m_lstRaisedIds = new List<long>();
            m_lstWaiting = new List<SysFolder>();
            m_lstWaitingIds = new List<long>();
        }
    }
}
