/*
 * Describes one object type: its identity, name, note, abstractness, icon, attributes and place in
 * the type hierarchy. The constructors resolve the underlying type record through MetaDataHelper
 * by GUID, by ID or as given. Init then builds the attribute list once. Parent and sub-types are
 * created lazily as new ObjectMetaInfo instances, so separate navigations can yield separate
 * instances for one type. Compare types with SameAs, which matches by GUID.
 */
using System;
using System.Collections.Generic;
using Ixdador.Interfaces;
using Ixdador.Kernel.Search;
using System.Runtime.InteropServices;

using Lanrinix.IxdadorConnector.Interfaces;

namespace Lanrinix.IxdadorConnector.Classes
{
  [ComVisible(false)]
  class ObjectMetaInfo : IObjectMetaInfo
  {
    private IObjectMetaInfo mParent;
    private List<IObjectMetaInfo> mSubItems;
    private IxdadorSession mSession;
    private IMSObjectType mInternalType;
    /// <summary>
    /// Initialized at declaration so Init can append to it. It is not changed after construction.
    /// </summary>
    private List<IIxdadorAttribute> mAttributes = new List<IIxdadorAttribute>();

    public ObjectMetaInfo(IxdadorSession aSession, Guid aTypeGuid)
    {
      Init(aSession, MetaDataHelper.GetObjectType(aTypeGuid));
    }

    public ObjectMetaInfo(IxdadorSession aSession, Int32 aTypeId)
    {
      Init(aSession, MetaDataHelper.GetObjectType(aTypeId));
    }

    public ObjectMetaInfo(IxdadorSession aSession, IMSObjectType anObjectType)
    {
      Init(aSession, anObjectType);
    }

    protected void Init(IxdadorSession aSession, IMSObjectType aType)
    {
      mSession = aSession;
      mInternalType = aType;

      // TypeId reads mInternalType, so the assignment above must come first. Only attributes with
      // a supported field type and IsGridable set are kept. Indexes given to GetAttibute refer to
      // this filtered list, not to the type's full attribute list.
      foreach (IMSAttribute4ObjectType aAttr in MetaDataHelper.GetAttribute4ObjectTypeList(TypeId))
        if (IsTypePossible(aAttr.FieldType) && aAttr.IsGridable)
          mAttributes.Add(new IxdadorAttribute(Session, this, aAttr));
    }

    /// <summary>
    /// Field types not listed here never become IxdadorAttribute instances and so are invisible
    /// to callers.
    /// </summary>
    protected Boolean IsTypePossible(FieldTypes aType)
    {
      // ftiTime is accepted here although IxdadorAttribute.AttributeType reports it as atString.
      switch (aType)
      {
        case FieldTypes.ftiBoolean:
        case FieldTypes.ftiDate:
        case FieldTypes.ftiDouble:
        case FieldTypes.ftiFile:
        case FieldTypes.ftiLong:
        case FieldTypes.ftiReal:
        case FieldTypes.ftiString:
        case FieldTypes.ftiBlob:
        case FieldTypes.ftiTime:
          return true;
        default:
          return false;
      }
    }

    protected IMSObjectType InternalType
    {
      get
      {
        return mInternalType;
      }
    }

    protected void NeedParent()
    {
      // A negative parent ID means the type has no parent. Parent then stays null, and the lookup
      // runs again on every access.
      if (mParent == null && MetaDataHelper.GetObjectTypeParentID(TypeId) >= 0)
        mParent = new ObjectMetaInfo(this.Session, MetaDataHelper.GetObjectTypeParentID(TypeId));
    }

    protected void NeedSubItems()
    {
      if (mSubItems == null)
      {
        mSubItems = new List<IObjectMetaInfo>();
        List<Int32> aIdList = MetaDataHelper.GetObjectTypeChildrenID(TypeId);
        // Keeps only the IDs whose parent ID equals this type's ID, dropping any other entries
        // returned by the children lookup.
        foreach (Int32 i in aIdList)
          if (MetaDataHelper.GetObjectTypeParentID(i) == TypeId)
            mSubItems.Add(new ObjectMetaInfo(Session, i));
      }
    }

    #region IObjectMetaInfo Members

    public IObjectMetaInfo SubItems(Int32 anIndex)
    {
      NeedSubItems();
      // An index outside 0..SubItemsCount-1 throws from the list indexer.
      return mSubItems[anIndex];
    }

    public Int32 SubItemsCount
    {
      get
      {
        NeedSubItems();
        return mSubItems.Count;
      }
    }

    public bool SameAs(IObjectMetaInfo value)
    {
      // A null argument gives false. Two different instances describing the same type compare
      // equal.
      if (value != null)
        return (value.TypeGuid).Equals(TypeGuid);

      return false;
    }

    public Guid TypeGuid
    {
      get
      {
        return InternalType.Guid;
      }
    }

    public Int32 TypeId
    {
      get
      {
        return InternalType.ObjectTypeID;
      }
    }

    public IObjectMetaInfo Parent
    {
      get
      {
        NeedParent();
        return mParent;
      }
    }

    public String Name
    {
      get
      {
        return InternalType.ObjectTypeName;
      }
    }

    public String Note
    {
      get
      {
        return InternalType.Note;
      }
    }

    public IxdadorSession Session
    {
      get
      {
        return mSession;
      }
    }

    public bool IsAbstract
    {
      get
      {
        // Abstractness comes from the versions mode, not from a separate flag.
        return InternalType.VersionsMode == ObjectVersionModes.vmdAbstractObject;
      }
    }

    public IIxdadorAttribute GetAttibute(int anIndex)
    {
      return mAttributes[anIndex];
    }

    public IIxdadorAttribute GetAttibuteByGuid(Guid guid)
    {
      // Returns the first match in the filtered list, or null when no kept attribute has this
      // GUID.
      return mAttributes.Find(delegate(IIxdadorAttribute attribute) { return attribute.AttributeGuid.Equals(guid); });
    }

    public int AttributesCount
    {
      get
      {
        return mAttributes.Count;
      }
    }

    public Byte[] Icon
    {
      get
      {
        // Read from the user session's type record on each access, not from InternalType.
        return Session.UserSession.GetObjectType(TypeId).Icon;
      }
    }
    #endregion
  }
  }
