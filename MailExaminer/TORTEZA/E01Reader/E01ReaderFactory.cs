/*
 * Builds the reader for an E01 image from the storage parameters the host passes, or returns null
 * when the image path is missing.
 */
namespace TORTEZA.E01Reader
{
    using TORTEZA.FileSystemItems;
    using TORTEZA.Storage;

    internal class E01ReaderFactory : IStorageFactory
    {
        public override IStorageReader CreateInstance(StorageParams p_objStorageParams)
        {
            IStorageReader reader = null;
            // Without parameters, a file system part or a non-empty image path, no reader is made
            // and null is returned.
            if (((p_objStorageParams != null) && (p_objStorageParams.FileSystemReaderParams != null)) && !string.IsNullOrEmpty(p_objStorageParams.FileSystemReaderParams.DriveFilePath))
            {
                reader = new E01Reader(p_objStorageParams.FileSystemReaderParams);
            }
            return reader;
        }
    }
}
