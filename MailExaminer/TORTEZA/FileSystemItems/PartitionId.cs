/*
 * Identifies a partition by a reader id and a numeric partition id or offset, and converts it to
 * and from text of the form ReaderId_Number. GetUniquePartitionId writes that text and
 * GetPartitionObject parses it back.
 */
using System;
using System.Linq;
using System.Text;

namespace TORTEZA.FileSystemItems
{
    [Serializable]
    public class PartitionId
    {
        #region Members
        private long m_lngPartitionIdOrOffset;
        private string m_strReaderId;
        #endregion

        public long PartitionIdOrOffset
        {
            get { return m_lngPartitionIdOrOffset; }
            set { m_lngPartitionIdOrOffset = value; }
        }

        public string ReaderId
        {
            get { return m_strReaderId; }
            set { m_strReaderId = value; }
        }

        public PartitionId()
        { }

        public PartitionId(string pReaderId, string pPartitionId)
        {
            m_strReaderId = pReaderId;
            // Throws FormatException when the second part is not a whole number, as in "R1_abc".
            m_lngPartitionIdOrOffset = long.Parse(pPartitionId);
        }

        public static PartitionId GetPartitionObject(string p_strPartitionId)
        {
            PartitionId objPartitionId = null;
            char chKey = '_'; //Partition Id is combination of ReaderID_PartitionId
            string strId = string.Empty;

            // A null argument throws at Contains, and text without '_' returns null.
            if (p_strPartitionId.Contains(chKey.ToString()))
            {
                string[] strPartIds = p_strPartitionId.Split(chKey);
                // Exactly one underscore is accepted. "R1_2048" gives reader "R1" and 2048, while
                // "R_1_2048" splits into three parts and returns null.
                if (strPartIds.Length == 2)
                {
                    objPartitionId = new PartitionId(strPartIds[0], strPartIds[1]);
                }
            }

            return objPartitionId;
        }

        public string GetUniquePartitionId()
        {
            StringBuilder sb = new StringBuilder(m_strReaderId);
            sb.Append('_');
            sb.Append(m_lngPartitionIdOrOffset);

            return sb.ToString();
        }
    }
}
