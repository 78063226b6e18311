/*
 * Gives each named section type a fixed integer code, from 0 to 13.
 */
namespace QUABEVIK.Libewfcs
{
    enum SectionTypeValue : int
    {
        /// <summary>
        /// Zero is the enum's default value, so an unassigned field reads as NotValid.
        /// </summary>
        NotValid = 0,
        Header = 1,
        Volume = 2,
        Table = 3,
        Next = 4,
        Done = 5,
        Header2 = 6,
        Disk = 7,
        Data = 8,
        Sectors = 9,
        Table2 = 10,
        LTree = 11,
        Digest = 12,
        Hash = 13
    }
}
