namespace PrinoVex.Reader.ForensicImage.LEF
{
    using System;
    using PrinoVex.Reader.ForensicImage.LEF.Models;
    using TORTEZA.FileSystemItems;
    using TORTEZA.Storage;

    /// <summary>
    /// Makes the reader of a logical evidence set from its first segment's header: Reader_LEF_TYPE1 for L01, Reader_LEF_TYPE2 for Lx01.
    /// </summary>
    internal class LEFReaderFactory : IStorageFactory
    {
        /// <summary>
        /// Null when the params or the drive path are missing, or when the first segment has
        /// neither signature.
        /// </summary>
        public override IStorageReader CreateInstance(StorageParams p_objStorageParams)
        {
            IStorageReader2 reader = null;
            if (((p_objStorageParams != null) && (p_objStorageParams.FileSystemReaderParams != null)) && !string.IsNullOrEmpty(p_objStorageParams.FileSystemReaderParams.DriveFilePath))
            {
                FileSystemReaderParams objParams = p_objStorageParams.FileSystemReaderParams;
                // This opens the file to read its header, so a path that does not exist throws
                // here.
                switch (Helper.GetLefType(objParams.DriveFilePath))
                {
                    case LEF_TYPE.LEF_TYPE1:
                        reader = new Reader_LEF_TYPE1();
                        break;
                    case LEF_TYPE.LEF_TYPE2:
                        reader = new Reader_LEF_TYPE2();
                        break;
                }
                if (reader != null)
                {
                    reader.FilePath = objParams.DriveFilePath;
                    // Each reader gets a new id, written back into the params so the caller can
                    // tie later calls to it. Scan puts the id into the partition, so it has to be
                    // set before Scan.
                    reader.ReaderID = Guid.NewGuid().ToString();
                    objParams.ReaderID = reader.ReaderID;
                }
            }
            return reader;
        }
    }
}
