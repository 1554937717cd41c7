// Stand-in for the Ixdador application server: the objects of one type (see Program.cs).
using System;
using System.Data;
using Ixdador.Interfaces;
using Ixdador.Kernel.Search;

namespace IxdadorServer
{
    /// <summary>
    /// The objects of one type; Select gives one row per object with its version id.
    /// </summary>
    public class DBObjectCollection : MarshalByRefObject, IDBObjectCollection, IDBRecords
    {
        private DataSet mData;
        private Int32 mTypeID;

        public DBObjectCollection(DataSet aData, Int32 aTypeID)
        {
            mData = aData;
            mTypeID = aTypeID;
        }

        public DataTable Select(DBRecordSetParams parameters)
        {
            DataTable vResult = new DataTable("Objects");
            vResult.Columns.Add("Идентификатор версии объекта", typeof(Int64));
            foreach (DataRow vRow in mData.Tables["Objects"].Select("ObjectTypeID = " + mTypeID, "VersionID"))
                vResult.Rows.Add(vRow["VersionID"]);
            return vResult;
        }
    }
}
