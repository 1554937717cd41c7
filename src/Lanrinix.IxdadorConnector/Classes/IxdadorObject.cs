/*
 * Wraps one server object (IDBObject) together with its session and type info, giving COM clients
 * its Guid, caption and attribute values. The object can be found in three ways: by Guid with
 * known type info, by Guid alone with type info taken from the object's own type, or from a row of
 * a collection's data table through its version id. Every constructor ends in Init, which rejects
 * a missing object. Attribute values are read through the object's IDBAttributable interface. Blob
 * attributes are handed out as IBlobReader objects set to a value index, which IxdadorFile relies
 * on.
 */
using System;
using Lanrinix.IxdadorConnector.Interfaces;
using Ixdador.Interfaces;
using System.Runtime.InteropServices;

namespace Lanrinix.IxdadorConnector.Classes
{
    [ComVisible(false)]
    internal class IxdadorObject : IIxdadorObject
    {
        #region Protected constants
        protected const string cVersionIdFieldName = "Идентификатор версии объекта";
        #endregion Protected constants

        #region Private fields
        private IxdadorSession mSession;
        private IObjectMetaInfo mMetaInfo;
        private IDBObject mObject;
        #endregion Private fields

        #region Constructors
        public IxdadorObject(IxdadorSession aSession, IObjectMetaInfo aMetaInfo, Guid aGuid)
            : base()
        {
            Init(aSession, aMetaInfo, aSession.UserSession.GetObjectByID(aGuid, true));
        }

        public IxdadorObject(IxdadorSession aSession, Guid aGuid)
            : base()
        {
            IDBObject vObject = aSession.UserSession.GetObjectByID(aGuid, true);
            // Type info is derived from the loaded object's ObjectType, so GetObjectByID has to
            // return an object before Init is reached.
            Init(aSession, aSession.GetObjectMetaInfo(vObject.ObjectType), vObject);
        }

        public IxdadorObject(IxdadorCollection aCollection, Int32 anIndex)
            : base()
        {
            // The cell must hold a boxed Int64, and DBNull or any other type leads to the
            // exception below; a missing column or an out-of-range row index makes the DataTable
            // indexers throw first.
            Object vVersionId = aCollection.DataTable.Rows[anIndex][cVersionIdFieldName];
            if (vVersionId is Int64)
            {
                // The version id is resolved to object info, and its ID is then used to load the
                // object's base version.
                QuickObjectInfo vObjectInfo = aCollection.Session.UserSession.GetObjectInfo((Int64)vVersionId);
                IDBObject vObject = aCollection.Session.UserSession.GetObjectBaseVersionByID(vObjectInfo.ID, false);
                Init(aCollection.Session, aCollection.MetaInfo, vObject);
            }
            else
            {
                throw new Exception(String.Format("Invalid column \"{0}\"", cVersionIdFieldName));
            }
        }
        #endregion Constructors

        protected void Init(IxdadorSession aSession, IObjectMetaInfo aMetaInfo, IDBObject aObject)
        {
            if (aObject == null)
                throw new Exception("Invalid object");
            mSession = aSession;
            mMetaInfo = aMetaInfo;
            mObject = aObject;
        }

        protected IDBObject InternalObject
        {
            get
            {
                return mObject;
            }
        }

        #region IIxdadorObject
        public IIxdadorValues GetAttributeValues(IIxdadorAttribute anAttribute)
        {
            return new IxdadorValues(anAttribute, this);
        }

        public object[] GetAttributeValuesByGuid(Guid anGuid)
        {
            // InternalObject must implement IDBAttributable, or this cast throws
            // InvalidCastException.
            return ((IDBAttributable)InternalObject).GetValuesByGuid(anGuid, false);
        }

        public IBlobReader GetAttributeBlobReaderByGuid(Guid anGuid, Int32 valueIndex)
        {
            IDBAttribute vAttribute = ((IDBAttributable)InternalObject).GetAttributeByGuid(anGuid);
            // Index is set before the attribute is returned, selecting the value the reader will
            // work on; it is set even when the attribute turns out not to be a blob reader.
            if (vAttribute != null)
                vAttribute.Index = valueIndex;
            // The result is null when the attribute is missing or is not an IBlobReader.
            if (vAttribute is IBlobReader)
                return (IBlobReader)vAttribute;
            else
                return null;
        }

        public IObjectMetaInfo MetaInfo
        {
            get { return mMetaInfo; }
        }

        public Guid Guid
        {
            get
            {
                return InternalObject.GUID;
            }
        }

        public IxdadorSession Session
        {
            get
            {
                return mSession;
            }
        }

        public String Caption
        {
            get
            {
                return InternalObject.Caption;
            }
        }
        #endregion IIxdadorObject
    }
}
