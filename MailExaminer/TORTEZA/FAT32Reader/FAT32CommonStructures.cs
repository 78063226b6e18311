using System;
using System.Runtime.InteropServices;
using TORTEZA.FileSystemItems;

namespace TORTEZA.FAT32Reader
{
	/// <summary>
	/// <para>
	/// This class contains all the FAT32 file system specific information related data 
	/// structures.
	/// </para>
	/// </summary>
	internal class FAT32CommonStructures
    {
		/// <summary>
		/// Holds one directory entry found while reading a FAT32 folder. Its strings start empty
		/// rather than null, and its numbers start at zero, so a partly filled entry can still be
		/// read without null checks.
		/// </summary>
		internal class DirectoryEntry
		{
			/// <summary>
			/// Entry Name
			/// </summary>
			public string m_strName = "";
			/// <summary>
			/// Entry's serial number
			/// </summary>
			public string m_strSeqNo = "";
			/// <summary>
			/// Entry's parent serial number
			/// </summary>
			public string m_strParentSeqNo = "";
			/// <summary>
			/// The folder's source cluster number
			/// </summary>
			public long m_lRootDIROffset = 0;
			/// <summary>
			/// The entry's raw sector number
			/// </summary>
			public uint m_uiRawSectorNo = 0;
			/// <summary>
			/// The entry's cluster number
			/// </summary>
			public uint m_uiClusterNo = 0;
			/// <summary>
			/// The first byte offset of the folder or file.
			/// </summary>
			public long m_lStartOffsetInBytes = 0;
			/// <summary>
			/// States if the entry has been deleted
			/// </summary>
			public bool m_bisDeleted = false;

			/// <summary>
			/// Constructor - Initializes the structure variables with default values.
			/// </summary>
			public DirectoryEntry()
			{
				// Field initializers run before this body, so these lines assign the same defaults
				// a second time. Changing a default means editing both the declaration and this
				// line.
				m_strName = "";
				m_strSeqNo = "";
				m_strParentSeqNo = "";
				m_lRootDIROffset = 0;
				m_uiRawSectorNo = 0;
				m_uiClusterNo = 0;
				m_lStartOffsetInBytes = 0;
				// An entry counts as live until m_bisDeleted is set to true.
				m_bisDeleted = false;
			}
		}

		/// <summary>
		/// FAT32FolderID is marked [Serializable] so it can go through binary serialization. That
		/// only works because the base class FolderID is serializable too.
		/// </summary>
		[Serializable]
        internal class FAT32FolderID : FolderID
        {
            // local variable for the property ClusterNo
            private int m_intClusterNo;

            /// <summary>
            /// Get/Set the ClusterNo property
            /// </summary>
            public int ClusterNo
            {
                // ClusterNo is a signed int, while DirectoryEntry keeps cluster numbers as uint.
                // An unchecked cast of a cluster number of 2^31 or more gives a negative
                // ClusterNo.
                get
                {
                    return m_intClusterNo;
                }
                // The setter has no range check, so zero and negative values are stored as given.
                set
                {
                    m_intClusterNo = value;
                }
            }
        }
        /// <summary>
		/// <para>
		/// This structure represents the Boot Sector for a FAT32 file system.
		/// </para>
		/// </summary>
        [Serializable]
		public struct FAT32_BOOT_SECTOR
        {
			/// <summary>
			/// Jump instruction to code
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
			public byte[] JumpInstruction;
			/// <summary>
			/// OEM name of the formatting system
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
			public byte[] Signature;
			/// <summary>
			/// Size of a sector in bytes
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
			public byte[] BytesPerSector;
			/// <summary>
			/// Number of sectors per cluster
			/// </summary>
			public byte SectorsPerCluster;
			/// <summary>
			/// Number of sectors before the first FAT.
			/// </summary>
			public UInt16 ReservedSectorCount;
			/// <summary>
			/// Number of FAT tables. Usually 2
			/// </summary>
			public byte NumberOfFATS;
			/// <summary>
			/// Unused
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 15)]
			public byte[] Unused1;
			/// <summary>
			/// Total number of sectors
			/// </summary>
			public UInt32 TotalSectors;
			/// <summary>
			/// Number of sectors per FAT
			/// </summary>
			public UInt32 SectorsPerFAT;
			/// <summary>
			/// Flags
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
			public byte[] Flags;
			/// <summary>
			/// Version of FAT32
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
			public byte[] Version;
			/// <summary>
			/// Root directory first cluster number
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
			public byte[] RootDirectoryCluster;
			/// <summary>
			/// File system information sector
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
			public byte[] FileSystemInfoSector;
			/// <summary>
			/// Backup boot sector
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
			public byte[] MirrorBootSector;
			/// <summary>
			/// Reserved
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
			public byte[] ReservedSector;
			/// <summary>
			/// BIOS drive number
			/// </summary>
			public byte BIOSDrive;
			/// <summary>
			/// Unused
			/// </summary>
			public byte Unused2;
			/// <summary>
			/// Extended boot signature
			/// </summary>
			public byte ExtBootSignature;
			/// <summary>
			/// Volume serial number
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
			public byte[] VolumeSerial;
			/// <summary>
			/// Volume Name of eleven characters
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 11)]
			public byte[] VolumeLable;
			/// <summary>
			/// File system format in the form of “FAT32”
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
			public byte[] VolumeFileSystem;
        }

		/// <summary>
		/// This structure contains the long filename entries for the files and folder in
		/// a fat 32 file system.
		/// </summary>
		public struct FATLongEntry
		{
			/// <summary>
			/// Sets ths Sequence number
			/// </summary>
			public byte SequenceNumber;
			/// <summary>
			/// Filename first part of 10 characters
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
			public byte[] FileNameFirstPart;
			/// <summary>
			/// Stores the attributes
			/// </summary>
			public byte Attribute;
			/// <summary>
			/// Unused
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
			public byte[] Unused1;
			/// <summary>
			/// Filename second part of 12 characters
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
			public byte[] FileNameSecondPart;
			/// <summary>
			/// Unused
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
			public byte[] Unused2;
			/// <summary>
			/// Filename third part of 4 characters
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
			public byte[] FileNameThirdPart;
			/// <summary>
			/// Stores the long file name checksum
			/// </summary>
			public byte SNFChecksum;
		}

		/// <summary>
		/// <para>
		/// This structure represents the Short Standard file entry.
		/// </para>
		/// </summary>
		public struct FATShortEntry
		{
			/// <summary>
			/// Short file name proper
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
			public byte[] FileName;
			/// <summary>
			/// Short file extension
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
			public byte[] FileExtension;
			/// <summary>
			/// File/Folder attributes
			/// </summary>
			public byte FileAttributes;
			/// <summary>
			/// Reserved
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
			public byte[] Reserved;
			/// <summary>
			/// Last Created time
			/// </summary>
			public UInt16 CreateTime;
			/// <summary>
			/// Last created date
			/// </summary>
			public UInt16 CreateDate;
			/// <summary>
			/// Last accessed date
			/// </summary>
			public UInt16 LastAccessDate;
			/// <summary>
			/// The high bits of the starting cluster
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
			public byte[] HighBit;
			/// <summary>
			/// Last Modified time
			/// </summary>
			public UInt16 ModifyTime;
			/// <summary>
			/// Last Modified date
			/// </summary>
			public UInt16 ModifyDate;
			/// <summary>
			/// The entry's low bits
			/// </summary>
			public UInt16 Location;
			/// <summary>
			/// The size of the entry in bytes.
			/// </summary>
			public UInt32 SizeOfFile;
		}

    }
}
