/*
 * Defines constants for reading LEF images: section names, compression methods, image kinds,
 * numbered section types and data flags.
 */
namespace PrinoVex.Reader.ForensicImage.LEF.Models
{
    /// <summary>
    /// Members take implicit values 0 (UNKNOWN) through 7 (NEXT), which differ from the
    /// SECTION_TYPE numbers.
    /// </summary>
    enum SECTION_NAMES
    {
        UNKNOWN,
        VOLUME,
        TABLE,
        TABLE2,
        LTREE_HEADER_SECTION,
        LTREE,
        DONE,
        NEXT
    }
    enum COMPRESSION_METHOD
    {
        COMPRESSION_NONE = 0,
        COMPRESSION_LZ = 1,
        COMPRESSION_BZIP2 = 2
    }
    enum LEF_TYPE
    {
        LEF_UNKNOWN = 0,
        LEF_TYPE1 = 1,
        LEF_TYPE2 = 2
    }

    /// <summary>
    /// Casting a number that is not listed, such as 20, yields an unnamed value, not UNKNOWN.
    /// </summary>
    enum SECTION_TYPE
    {
        DEVICE_INFORMATION=1,
        CASE_DATA=2 ,
        SECTOR_DATA=3 ,
        SECTOR_TABLE=4 ,
        ERROR_TABLE=5 ,
        SESSION_TABLE=6 ,
        INCREMENT_DATA=7 ,
        MD5_HASH=8 ,
        SHA1_HASH=9 ,
        RESTART_DATA=10 ,
        ENCRYPTION_KEYS=11 ,
        MEMORY_EXTENTS_TABLE=12 ,
        NEXT=13 ,
        FINAL_INFORMATION=14 ,
        DONE=15 ,
        ANALYTICAL_DATA=16 ,
        LTREE=32 ,
        TABLE_21=33 ,
        TABLE_22=34 ,
        TABLE_23=35 ,
        UNKNOWN = 0xFFFF
    }

    /// <summary>
    /// UNKNOWN (3) has the same bits as MD5_HASHED combined with ENCRYPTED.
    /// </summary>
    enum DataFlags
    {
        NONE=0,
        MD5_HASHED=1,
        ENCRYPTED=2,
        UNKNOWN=3
    }



}
