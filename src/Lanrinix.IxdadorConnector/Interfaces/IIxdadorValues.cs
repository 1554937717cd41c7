/*
 * COM view of the values one attribute has on one object. The values are read by index through
 * typed accessors such as AsString or AsFile, with null checks per index and for all values.
 * IxdadorObject.GetAttributeValues returns an IxdadorValues for it.
 */
using System;
using System.Runtime.InteropServices;

namespace Lanrinix.IxdadorConnector.Interfaces
{
    [System.Runtime.InteropServices.GuidAttribute("45B9613A-C33A-4fe4-AA3A-38388A74C629")]
    public interface IIxdadorValues
    {
        [DispId(1)]
        IIxdadorAttribute Attribute { get; }

        [DispId(2)]
        IIxdadorObject OwnerObject { get; }

        [DispId(3)]
        String AsString(Int32 valueIndex);

        [DispId(4)]
        Int64 AsLong(Int32 valueIndex);

        [DispId(5)]
        Double AsDouble(Int32 valueIndex);

        [DispId(6)]
        DateTime AsDateTime(Int32 valueIndex);

        [DispId(7)]
        IIxdadorFile AsFile(Int32 valueIndex);

        [DispId(8)]
        bool AsBoolean(Int32 valueIndex);

        [DispId(9)]
        bool IsNull(Int32 valueIndex);

        [DispId(10)]
        Int32 Count { get; }

        [DispId(11)]
        bool AllIsNull();
    }
}
