/*
 * Creates a DMG storage reader, but only when the file-system reader parameters carry a non-empty
 * drive file path; otherwise no reader is built.
 */
namespace DMGReader
{
    using TORTEZA.FileSystemItems;
    using TORTEZA.Storage;

    internal class DMGReaderFactory : IStorageFactory
    {
        public override IStorageReader CreateInstance(StorageParams p_objStorageParams)
        {
            IStorageReader reader = null;
            // A null result means the parameters or path were missing, so callers must check it.
            if (((p_objStorageParams != null) && (p_objStorageParams.FileSystemReaderParams != null)) && !string.IsNullOrEmpty(p_objStorageParams.FileSystemReaderParams.DriveFilePath))
            {
                reader = this.GenerateInstance(p_objStorageParams);
            }
            return reader;
        }

        private DMGReader GenerateInstance(StorageParams p_objStorageParams)
        {
            return new DMGReader(p_objStorageParams.FileSystemReaderParams);
        }
    }
}
