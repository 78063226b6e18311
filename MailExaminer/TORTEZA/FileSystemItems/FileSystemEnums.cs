namespace TORTEZA.FileSystemItems
{
    /// <summary>
    /// Kind of a folder. The readers name an ordinary folder NONE, eNORMAL or Normal: one value.
    /// </summary>
    public enum SysFolderType
    {
        /// <summary>
        /// Aliases share one value, so a switch may list only one of them; two aliases as case
        /// labels do not compile.
        /// </summary>
        NONE = 0,
        eNORMAL = NONE,
        Normal = NONE,
        Root = 1,
        SDevice = 2,
        UserFolder = 3
    }

    /// <summary>
    /// What a scan does besides reporting. The readers name "save each file while scanning"
    /// SCAN_GET_PROPERTIES_STREAM, DUMP, RECOVER or IMAGE: one value.
    /// </summary>
    public enum SCAN_MODE
    {
        NORMAL = 0,
        SCAN_GET_PROPERTIES_STREAM = 1,
        DUMP = SCAN_GET_PROPERTIES_STREAM,
        RECOVER = SCAN_GET_PROPERTIES_STREAM,
        IMAGE = SCAN_GET_PROPERTIES_STREAM
    }

    /// <summary>
    /// How deep a scan goes: 0 a plain scan; ADVANCE (FileCarving) also carves.
    /// </summary>
    public enum ScanType
    {
        NORMAL = 0,
        ADVANCE = 1,
        FileCarving = ADVANCE
    }

    /// <summary>
    /// Where a saved file goes: the temporary folder itself (NONE, eFormatted, Mail)
    /// or a subfolder named after the reader (FOLDER, eFormatted_CustomFolderPath, PstBackup).
    /// </summary>
    public enum FileType
    {
        /// <summary>
        /// Enum.ToString on an aliased value may return any of its names, so compare values, never
        /// name text.
        /// </summary>
        NONE = 0,
        eFormatted = NONE,
        Mail = NONE,
        FOLDER = 1,
        eFormatted_CustomFolderPath = FOLDER,
        PstBackup = FOLDER
    }

    /// <summary>
    /// File system of a partition, valued as the MBR partition type; the readers' spellings are aliases.
    /// </summary>
    public enum FileSystemType
    {
        /// <summary>
        /// Values are MBR partition type bytes, so a raw type byte casts straight to this enum.
        /// Bytes not listed give unnamed values.
        /// </summary>
        FAT_12 = 0x01,
        FAT12 = FAT_12,
        FAT_16 = 0x04,
        FAT16_1 = FAT_16,
        Extended = 0x05,
        EXTENDED = Extended,
        NTFS = 0x07,
        eNTFS = NTFS,
        FAT_32 = 0x0B,
        FAT32 = FAT_32,
        FAT_32_LBA = 0x0C,
        FAT32X = FAT_32_LBA,
        Extended_Win95 = 0x0F,
        WIN95_EXT = Extended_Win95,
        Compaq_Diagnostics = 0x12,
        LDM = 0x42,
        Apple_DRV = 0xAF,
        /// <summary>exFAT shares type 0x07 with NTFS in an MBR; its own value keeps the two apart</summary>
        EXFAT = 0xF7
    }

    /// <summary>
    /// Which date a search filters on.
    /// </summary>
    public enum SearchFilterType
    {
        /// <summary>
        /// None is 0, the default of an unset field.
        /// </summary>
        None,
        Created,
        Modified,
        LastAccess
    }
}
