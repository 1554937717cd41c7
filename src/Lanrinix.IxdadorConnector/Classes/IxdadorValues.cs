/*
 * Reads the values of one attribute on one object by index, fetching the object's value array by
 * the attribute's GUID on each access. Each typed accessor checks IsNull first and returns a fixed
 * fallback instead of converting. Values that are not null go through Convert, so a stored value
 * of an unsuitable type throws from the conversion.
 */
using System;
using Ixdador.Interfaces;
using Ixdador.Kernel.Search;
using System.Runtime.InteropServices;

using Lanrinix.IxdadorConnector.Interfaces;

namespace Lanrinix.IxdadorConnector.Classes
{
  [ComVisible(false)]
  class IxdadorValues : IIxdadorValues
  {
    private IIxdadorAttribute mAttribute;
    private IxdadorObject mObject;
    public IxdadorValues(IIxdadorAttribute anAttribute, IxdadorObject anObject)
    {
      mAttribute = anAttribute;
      mObject = anObject;
    }

    #region IIxdadorValues Members

    public IIxdadorAttribute Attribute
    {
      get
      {
        return mAttribute;
      }
    }

    public IIxdadorObject OwnerObject
    {
      get
      {
        return mObject;
      }
    }

    public Boolean IsNull(Int32 valueIndex)
    {
      // A missing attribute or object makes every index count as null.
      return mAttribute == null || mObject == null || GetValue(valueIndex) == null;
    }

    protected Object GetValue(Int32 valueIndex)
    {
      if (mAttribute != null && mObject != null)
      {
        // The array is fetched again on every call, so IsNull followed by a conversion reads it
        // twice. An index past the array's end throws instead of counting as null.
        Object[] aValues = mObject.GetAttributeValuesByGuid(mAttribute.AttributeGuid);
        if (aValues != null)
          return aValues[valueIndex];
      }

      return null;
    }

    public String AsString(Int32 valueIndex)
    {
      if (IsNull(valueIndex))
        return "";
      else
        return Convert.ToString(GetValue(valueIndex));
    }

    public Int64 AsLong(Int32 valueIndex)
    {
      // The fallback Int64.MinValue cannot be told apart from a stored value of the same number.
      if (IsNull(valueIndex))
        return Int64.MinValue;
      else
        return Convert.ToInt64(GetValue(valueIndex));
    }

    public Double AsDouble(Int32 valueIndex)
    {
      if (IsNull(valueIndex))
        return Double.NaN;
      else
        return Convert.ToDouble(GetValue(valueIndex));
    }

    public DateTime AsDateTime(Int32 valueIndex)
    {
      if (IsNull(valueIndex))
        return DateTime.MinValue;
      else
        return Convert.ToDateTime(GetValue(valueIndex));
    }

    public IIxdadorFile AsFile(Int32 valueIndex)
    {
      // The file wrapper gets the attribute, object and index, not the value itself.
      if (!IsNull(valueIndex))
        return new IxdadorFile(this.Attribute, mObject, valueIndex);

      return null;
    }

    public Boolean AsBoolean(Int32 valueIndex)
    {
      if (IsNull(valueIndex))
        return false;
      else
        return Convert.ToBoolean(GetValue(valueIndex));
    }

    public Int32 Count
    {
      get
      {
        // The length of the stored array, null entries included; no array gives 0.
        if (mAttribute != null)
        {
          Object[] aValues = mObject.GetAttributeValuesByGuid(mAttribute.AttributeGuid);
          if (aValues != null)
            return aValues.Length;
        }
        return 0;
      }
    }

    public Boolean AllIsNull()
    {
      // Also true when there are no values at all, since the loop does not run for Count 0.
      for (Int32 i = 0; i < this.Count; i++)
        if (!IsNull(i))
          return false;
      return true;
    }

    #endregion
  }
}
