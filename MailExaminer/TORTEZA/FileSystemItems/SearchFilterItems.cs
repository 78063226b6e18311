/*
 * Display names for search date filters; the LastAccess value contains a space, unlike its
 * constant name.
 */
namespace TORTEZA.FileSystemItems
{
    public class SearchFilterItems
    {
        public const string None        = "None";
        public const string Created     = "Created";
        public const string Modified    = "Modified";
        public const string LastAccess  = "Last Access";
    }
}
