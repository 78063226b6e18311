using System.Collections.Generic;
using TORTEZA.FileSystemItems;

namespace TORTEZA.E01Reader
{
	//**********************************************************************
	/// <summary> Manages associations between readers and folders
	///
	/// Used to prevent simultaneous duplicate readers on a single item.
	/// IE. If two readers try to open the same file at the same time,
	/// they will both open, but the second will then wait for the first
	/// to complete before proceeding.
	/// </summary>
	internal class ReaderCollection
	{
		/// <summary>Folders that are being read.
		/// </summary>
		internal List<long> m_lstRaisedIds;

		/// <summary> Pending files to read. </summary>
		internal List<SysFolder> m_lstWaiting;

		/// <summary> Matching file Ids. </summary>
		internal List<long> m_lstWaitingIds;

		//************************************************************************************
		/// <summary> Null constructor
		/// 
		/// </summary>
		internal ReaderCollection()
		{
			// All three lists start empty rather than null, so callers can add to or search them
			// straight after construction.
			m_lstRaisedIds = new List<long>();
			// Waiting folders and their ids sit in separate lists; any add or remove must touch
			// both at the same index to keep them matched.
			m_lstWaiting = new List<SysFolder>();
			m_lstWaitingIds = new List<long>();
		}
	}
}
