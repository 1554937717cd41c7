/*
 * COM contract for one attribute of an object type: its owning type info, caption, value kind,
 * Guid and multiplicity, plus access to its values on a given object.
 */
using System;
using System.Runtime.InteropServices;

namespace Lanrinix.IxdadorConnector.Interfaces
{
    [System.Runtime.InteropServices.GuidAttribute("E9D894F8-02FF-4b7d-BEC1-DE36C079EB5E")]
    public interface IIxdadorAttribute
    {
        [DispId(1)]
        IObjectMetaInfo MetaInfo { get; }

        [DispId(2)]
        String Caption { get; }

        [DispId(3)]
        AttributeTypes AttributeType { get; }

        [DispId(4)]
        Guid AttributeGuid { get; }

        [DispId(5)]
        IIxdadorValues GetValues(IIxdadorObject anObject);

        [DispId(6)]
        bool IsMultipleValued { get; }
    }
}
