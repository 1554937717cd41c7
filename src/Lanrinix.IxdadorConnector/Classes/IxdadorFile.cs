/*
 * Represents one file value stored in a blob attribute of an object, identified by the attribute,
 * the owning IxdadorObject and a value index. Metadata (name, size, date, note, id) comes from
 * blob information that is fetched once on first use by opening and closing a blob reader, then
 * cached for the life of the instance. AsBytes opens its own reader, reads the data block and
 * passes it through UnpackIfNecessary. That method inflates the block with zlib when the cached
 * information marks it as zlib-compressed, and otherwise returns it unchanged. All server access
 * goes through IxdadorObject.GetAttributeBlobReaderByGuid.
 */
using System;
using System.IO;
using Lanrinix.IxdadorConnector.Interfaces;
using Ixdador;
using Ixdador.Interfaces;
using zlib;

namespace Lanrinix.IxdadorConnector.Classes
{
    [System.Runtime.InteropServices.ComVisible(false)]
    internal class IxdadorFile : IIxdadorFile
    {
        /// <summary>
        /// Block size passed to OpenBlob when only the blob information is wanted; AsBytes passes 0
        /// instead.
        /// </summary>
        private const Int32 cBlobBlockSize = 1;

        private Int32 mValueIndex;
        private IIxdadorAttribute mAttribute;
        private IxdadorObject mObject;
        private BlobInformation mBlobInfo;
        /// <summary>
        /// Tells whether mBlobInfo has been fetched, so even a null result from OpenBlob is not
        /// fetched again.
        /// </summary>
        private bool mBlobInfoReaded;

        #region Constructors
        /// <summary>
        /// Stores the references only; nothing is read from the server until a property or AsBytes
        /// is used.
        /// </summary>
        public IxdadorFile(IIxdadorAttribute anAttribute, IxdadorObject anObject, Int32 aValueIndex)
            : base()
        {
            mBlobInfoReaded = false;
            mAttribute = anAttribute;
            mObject = anObject;
            mValueIndex = aValueIndex;
        }
        #endregion Constructors

        protected BlobInformation BlobInfo
        {
            get
            {
                // The first access fetches the information with a short-lived reader and later
                // accesses reuse it, so server changes made after that are not seen by this
                // instance.
                if (!mBlobInfoReaded)
                {
                    // The attribute must exist on the object and be a blob reader, since the
                    // reader is used without a null check.
                    IBlobReader vBlobReader = mObject.GetAttributeBlobReaderByGuid(mAttribute.AttributeGuid, mValueIndex);
                    mBlobInfo = vBlobReader.OpenBlob(cBlobBlockSize);
                    vBlobReader.CloseBlob();
                    mBlobInfoReaded = true;
                }
                return mBlobInfo;
            }
        }

        protected byte[] UnpackIfNecessary(byte[] source)
        {
            // Reading BlobInfo here may trigger its first fetch, which opens and closes a separate
            // reader.
            if (this.BlobInfo.ArcMethod == ArcMethods.amZLIB)
            {
                int lendOfStream = -1;

                Stream zlibMemoryStream = new MemoryStream(source);
                try
                {
                    using (ZInputStream zlibInputStream = new ZInputStream(zlibMemoryStream))
                    {
                        Stream memoryStream = new MemoryStream();
                        try
                        {
                            int lbyteCount = 0;
                            int lbyteRead = 0;
                            // Reads one inflated byte at a time until Read returns -1 at end of
                            // stream, counting bytes so the exact output length is known.
                            while (lendOfStream != (lbyteRead = zlibInputStream.Read()))
                            {
                                memoryStream.WriteByte((byte)lbyteRead);
                                lbyteCount += 1;
                            }

                            // Rewinds so the collected bytes are read back from the start; for
                            // example 5 inflated bytes give lbyteCount 5 and a 5-byte array.
                            memoryStream.Position = 0;

                            using (BinaryReader reader = new BinaryReader(memoryStream))
                            {
                                return reader.ReadBytes(lbyteCount);
                            }
                        }
                        finally 
                        {
                            memoryStream.Close();
                        }
                    }
                }
                finally 
                {
                    zlibMemoryStream.Close();
                }
            }
            else
            {
                // Blocks that are not zlib-compressed come back as the same array instance that
                // was passed in.
                return source;
            }
        }

        #region IIxdadorFile
        public byte[] AsBytes()
        {
            IBlobReader vBlobReader = mObject.GetAttributeBlobReaderByGuid(mAttribute.AttributeGuid, mValueIndex);
            // The result of OpenBlob is not kept, because the archive method is taken from the
            // cached BlobInfo.
            vBlobReader.OpenBlob(0);
            try
            {
                return UnpackIfNecessary(vBlobReader.ReadDataBlock());
            }
            finally 
            {
                   // Runs even when reading or inflating throws, so the reader is always closed.
                   vBlobReader.CloseBlob();
            }
        }

        public String FileName
        {
            get
            {
                return BlobInfo.FileName;
            }
        }

        public Int64 FileSize
        {
            get
            {
                // Comes from blob information, so no content is read to get the size.
                return BlobInfo.RealFileSize;
            }
        }

        public DateTime ModifyDate { get { return BlobInfo.ModifyDate; } }

        public String Note { get { return BlobInfo.Note; } }

        public Int64 FileId { get { return BlobInfo.BlobID; } }
        #endregion IIxdadorFile
    }
}
