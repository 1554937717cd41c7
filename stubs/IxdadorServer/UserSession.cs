// Stand-in for the Ixdador application server: a user's session (see Program.cs).
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using Ixdador.Interfaces;

namespace IxdadorServer
{
    /// <summary>
    /// A session of one user under one role; SessionID is 0 until Login succeeds and after Logout.
    /// </summary>
    public class UserSession : MarshalByRefObject, IUserSession, IServerCache
    {
        private static readonly String[] cCacheTableNames = { "ObjectTypes", "AttributeTypes", "Attribute4ObjectType" };
        private static Int64 mLastSessionID = 0;

        private DataSet mData;
        private Int64 mSessionID;
        private Int64 mUserID;
        private Int64 mRoleID;

        public UserSession(DataSet aData)
        {
            mData = aData;
        }

        /// <summary>
        /// Checks the password, and the role among the user's roles (0: the user's first role).
        /// </summary>
        public Int64 Login(String login, String password, String machineName, TimeSpan utcOffset, Int64 roleId)
        {
            foreach (DataRow vUser in mData.Tables["Users"].Rows)
            {
                if (vUser["Login"].Equals(login) && vUser["Password"].Equals(password))
                {
                    foreach (RoleProperties vRole in GetRolesList((Int64)vUser["UserID"]))
                    {
                        if (roleId == 0 || roleId == vRole.RoleID)
                        {
                            mUserID = (Int64)vUser["UserID"];
                            mRoleID = vRole.RoleID;
                            mSessionID = Interlocked.Increment(ref mLastSessionID);
                            return mSessionID;
                        }
                    }
                }
            }
            return -1;
        }

        public void Logout()
        {
            mSessionID = 0;
        }

        public Int64 SessionID { get { return mSessionID; } }

        public Int64 UserID { get { return mUserID; } }

        public Int64 RoleID { get { return mRoleID; } }

        public IServerCache ServerCache { get { return this; } }

        public String[] GetTableNames()
        {
            return cCacheTableNames;
        }

        public DataTable[] GetCacheTables(String[] tableNames)
        {
            return Array.ConvertAll(tableNames, delegate(String aName) { return mData.Tables[aName].Copy(); });
        }

        public RoleProperties[] GetRolesList(Int64 userId)
        {
            List<RoleProperties> vRoles = new List<RoleProperties>();
            foreach (DataRow vUserRole in mData.Tables["UserRoles"].Select("UserID = " + userId))
            {
                DataRow vRole = FindRow(mData, "Roles", "RoleID", vUserRole["RoleID"]);
                vRoles.Add(new RoleProperties { RoleID = (Int64)vRole["RoleID"], RoleName = (String)vRole["RoleName"] });
            }
            return vRoles.ToArray();
        }

        public IDBAttributeType GetAttributeType(Guid attributeGuid)
        {
            DataRow vRow = FindRow(mData, "AttributeTypes", "Guid", attributeGuid);
            return vRow == null ? null : new DBAttributeType((MultiValueModes)vRow["MultipleValued"]);
        }

        public IDBObjectCollection GetObjectCollection(Guid typeGuid)
        {
            return new DBObjectCollection(mData, MetaDataHelper.GetObjectType(typeGuid).ObjectTypeID);
        }

        public IDBObject GetObjectByID(Guid objectGuid, bool throwIfNotFound)
        {
            DataRow vRow = FindRow(mData, "Objects", "Guid", objectGuid);
            if (vRow == null && throwIfNotFound)
                throw new ArgumentException(String.Format("Объект {0} не найден.", objectGuid));
            return vRow == null ? null : new DBObject(mData, vRow);
        }

        /// <summary>
        /// The stand-in keeps one version of each object, so that version is the base one.
        /// </summary>
        public IDBObject GetObjectBaseVersionByID(Guid objectGuid, bool throwIfNotFound)
        {
            return GetObjectByID(objectGuid, throwIfNotFound);
        }

        public QuickObjectInfo GetObjectInfo(Int64 versionId)
        {
            return new QuickObjectInfo { ID = (Guid)FindRow(mData, "Objects", "VersionID", versionId)["Guid"] };
        }

        public IMSObjectType GetObjectType(Int32 typeId)
        {
            return MetaDataHelper.GetObjectType(typeId);
        }

        /// <summary>
        /// The first row of the table whose column holds the value, or null.
        /// </summary>
        internal static DataRow FindRow(DataSet aData, String aTableName, String aColumn, Object aValue)
        {
            foreach (DataRow vRow in aData.Tables[aTableName].Rows)
                if (vRow[aColumn].Equals(aValue))
                    return vRow;
            return null;
        }
    }

    /// <summary>
    /// How many values an attribute type holds.
    /// </summary>
    public class DBAttributeType : MarshalByRefObject, IDBAttributeType
    {
        private MultiValueModes mMultipleValued;

        public DBAttributeType(MultiValueModes aMultipleValued)
        {
            mMultipleValued = aMultipleValued;
        }

        public MultiValueModes MultipleValued { get { return mMultipleValued; } }
    }
}
