// Stand-in for the Ixdador application server: objects, their attribute values and files (see Program.cs).
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using Ixdador.Interfaces;

namespace IxdadorServer
{
    /// <summary>
    /// One object of the database. Values are stored as text in AttributeValues and returned typed
    /// by the attribute's field type; a file's value is its BlobID.
    /// </summary>
    public class DBObject : MarshalByRefObject, IDBObject, IDBAttributable
    {
        private DataSet mData;
        private DataRow mRow;

        public DBObject(DataSet aData, DataRow aRow)
        {
            mData = aData;
            mRow = aRow;
        }

        public Int32 ObjectType { get { return (Int32)mRow["ObjectTypeID"]; } }

        public Guid GUID { get { return (Guid)mRow["Guid"]; } }

        public String Caption { get { return (String)mRow["Caption"]; } }

        /// <summary>
        /// Null when the object has no value of this attribute.
        /// </summary>
        public Object[] GetValuesByGuid(Guid attributeGuid, bool throwIfNotFound)
        {
            DataRow vAttribute = UserSession.FindRow(mData, "AttributeTypes", "Guid", attributeGuid);
            if (vAttribute == null)
            {
                if (throwIfNotFound)
                    throw new ArgumentException(String.Format("Атрибут {0} не найден.", attributeGuid));
                return null;
            }

            DataRow[] vRows = mData.Tables["AttributeValues"].Select(String.Format("VersionID = {0} AND AttributeID = {1}", mRow["VersionID"], vAttribute["AttributeID"]));
            if (vRows.Length == 0)
                return null;

            Object[] vValues = new Object[vRows.Length];
            for (Int32 i = 0; i < vRows.Length; i++)
                vValues[i] = ToValue((FieldTypes)vAttribute["FieldType"], (String)vRows[i]["Value"]);
            return vValues;
        }

        public IDBAttribute GetAttributeByGuid(Guid attributeGuid)
        {
            return UserSession.FindRow(mData, "AttributeTypes", "Guid", attributeGuid) == null ? null : new DBAttribute(mData, this, attributeGuid);
        }

        private static Object ToValue(FieldTypes aFieldType, String aText)
        {
            switch (aFieldType)
            {
                case FieldTypes.ftiLong:
                case FieldTypes.ftiFile:
                case FieldTypes.ftiBlob:
                    return Int64.Parse(aText, CultureInfo.InvariantCulture);
                case FieldTypes.ftiDouble:
                case FieldTypes.ftiReal:
                    return Double.Parse(aText, CultureInfo.InvariantCulture);
                case FieldTypes.ftiDate:
                case FieldTypes.ftiTime:
                    return DateTime.Parse(aText, CultureInfo.InvariantCulture);
                case FieldTypes.ftiBoolean:
                    return Boolean.Parse(aText);
                default:
                    return aText;
            }
        }
    }

    /// <summary>
    /// An attribute of one object; as a blob reader it reads the file of the value at Index.
    /// Files marked Packed are sent zlib-packed.
    /// </summary>
    public class DBAttribute : MarshalByRefObject, IDBAttribute, IBlobReader
    {
        private DataSet mData;
        private DBObject mObject;
        private Guid mAttributeGuid;
        private byte[] mBlob;
        private Int32 mPosition;
        private Int32 mBlockSize;

        public DBAttribute(DataSet aData, DBObject anObject, Guid anAttributeGuid)
        {
            mData = aData;
            mObject = anObject;
            mAttributeGuid = anAttributeGuid;
        }

        public Int32 Index { get; set; }

        public BlobInformation OpenBlob(Int32 blockSize)
        {
            Int64 vBlobID = (Int64)mObject.GetValuesByGuid(mAttributeGuid, true)[Index];
            DataRow vFile = UserSession.FindRow(mData, "Files", "BlobID", vBlobID);
            byte[] vContent = (byte[])vFile["Content"];
            bool vPacked = (bool)vFile["Packed"];

            mBlob = vPacked ? Pack(vContent) : vContent;
            mPosition = 0;
            mBlockSize = blockSize == 0 ? mBlob.Length : blockSize;

            BlobInformation vInfo = new BlobInformation();
            vInfo.FileName = (String)vFile["FileName"];
            vInfo.RealFileSize = vContent.Length;
            vInfo.ModifyDate = (DateTime)vFile["ModifyDate"];
            vInfo.Note = vFile["Note"] as String;
            vInfo.BlobID = vBlobID;
            vInfo.ArcMethod = vPacked ? ArcMethods.amZLIB : ArcMethods.amNone;
            return vInfo;
        }

        /// <summary>
        /// The next block of the opened file; an empty array after the last one.
        /// </summary>
        public byte[] ReadDataBlock()
        {
            Int32 vLength = Math.Min(mBlockSize, mBlob.Length - mPosition);
            byte[] vBlock = new byte[vLength];
            Array.Copy(mBlob, mPosition, vBlock, 0, vLength);
            mPosition += vLength;
            return vBlock;
        }

        public void CloseBlob()
        {
            mBlob = null;
        }

        /// <summary>
        /// zlib format: the two-byte header, the deflate data, then the Adler-32 of the content.
        /// </summary>
        private static byte[] Pack(byte[] aContent)
        {
            MemoryStream vResult = new MemoryStream();
            vResult.WriteByte(0x78);
            vResult.WriteByte(0x9C);
            using (DeflateStream vDeflate = new DeflateStream(vResult, CompressionMode.Compress, true))
                vDeflate.Write(aContent, 0, aContent.Length);

            UInt32 a = 1, b = 0;
            foreach (byte vByte in aContent)
            {
                a = (a + vByte) % 65521;
                b = (b + a) % 65521;
            }
            UInt32 vAdler = (b << 16) | a;
            for (Int32 vShift = 24; vShift >= 0; vShift -= 8)
                vResult.WriteByte((byte)(vAdler >> vShift));
            return vResult.ToArray();
        }
    }
}
