/*
 * Wraps one attribute of an object type, pairing the raw attribute record with the session and the
 * owning type's metadata. Caption and GUID are looked up through MetaDataHelper by the attribute's
 * ID on each read. The field type is mapped to the connector's coarser AttributeTypes. Value
 * retrieval is handed back to the object, guarded by a type match.
 */
using System;
using System.Runtime.InteropServices;

using Lanrinix.IxdadorConnector.Interfaces;
using Ixdador.Interfaces;

namespace Lanrinix.IxdadorConnector.Classes
{
  [ComVisible(false)]
  class IxdadorAttribute : IIxdadorAttribute
  {
    private IxdadorSession mSession;
    private IObjectMetaInfo mMetaInfo;
    private IMSAttribute4ObjectType mAttribute;

    public IxdadorAttribute(IxdadorSession aSession, IObjectMetaInfo aMetaInfo, IMSAttribute4ObjectType anAttribute)
    {
      mSession = aSession;
      mMetaInfo = aMetaInfo;
      mAttribute = anAttribute;
    }

    #region IIxdadorAttribute Members

    public IObjectMetaInfo MetaInfo
    {
      get
      {
        return mMetaInfo;
      }
    }

    public IxdadorSession Session
    {
      get
      {
        return mSession;
      }
    }

    public string Caption
    {
      get
      {
        return MetaDataHelper.GetAttributeTypeName(mAttribute.AttributeID);
      }
    }

    public AttributeTypes AttributeType
    {
      get
      {
        // Several field types collapse here: ftiBlob and ftiReal both become atBlob. Any unlisted
        // type, for example ftiString or ftiTime, falls through to atString.
        switch (mAttribute.FieldType)
        {
          case FieldTypes.ftiLong:
            return AttributeTypes.atLong;
          case FieldTypes.ftiDouble:
            return AttributeTypes.atDouble;
          case FieldTypes.ftiDate:
            return AttributeTypes.atDateTime;
          case FieldTypes.ftiBoolean:
            return AttributeTypes.atBoolean;
          case FieldTypes.ftiFile:
            return AttributeTypes.atFile;
          case FieldTypes.ftiBlob:
          case FieldTypes.ftiReal:
            return AttributeTypes.atBlob;
          default:
            return AttributeTypes.atString;
        }
      }
    }

    public Guid AttributeGuid
    {
      get
      {
        return MetaDataHelper.GetAttributeTypeGuid(mAttribute.AttributeID);
      }
    }

    public IIxdadorValues GetValues(IIxdadorObject anObject)
    {
      // Values are returned only for an object whose type matches this attribute's type by GUID.
      // An object of another type yields null instead of an exception.
      if (!this.MetaInfo.SameAs(anObject.MetaInfo))
        return null;

      return anObject.GetAttributeValues(this);
    }

    public bool IsMultipleValued
    {
      get
      {
        // Queried from the user session on every read, not cached. An unknown GUID gives null and
        // so false. Values kept per language also count as multi-valued.
        IDBAttributeType aDBAttributeType = this.Session.UserSession.GetAttributeType(this.AttributeGuid);
        return aDBAttributeType != null &&
          (aDBAttributeType.MultipleValued == MultiValueModes.mvmMultipleValues ||
          aDBAttributeType.MultipleValued == MultiValueModes.mvmMultipleLangs);
      }
    }

    #endregion
  }
}
