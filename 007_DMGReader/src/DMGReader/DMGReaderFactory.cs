namespace DMGReader
{
    using TORTEZA.FileSystemItems;
    using TORTEZA.Storage;
    using System.Runtime.CompilerServices;

    internal class DMGReaderFactory : IStorageFactory
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override IStorageReader CreateInstance(StorageParams p_objStorageParams)
        {
            IStorageReader reader = null;
            DMGReader reader2 = null;
            if (((p_objStorageParams != null) && (p_objStorageParams.FileSystemReaderParams != null)) && !string.IsNullOrEmpty(p_objStorageParams.FileSystemReaderParams.DriveFilePath))
            {
                reader2 = this.GenerateInstance(p_objStorageParams);
            }
            reader = reader2;
            return reader;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private DMGReader GenerateInstance(StorageParams p_objStorageParams)
        {
            DMGReader reader = null;
            reader = new DMGReader(p_objStorageParams.FileSystemReaderParams);
            return reader;
        }
    }
}
