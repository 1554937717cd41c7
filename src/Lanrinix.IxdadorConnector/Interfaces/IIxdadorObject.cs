/*
 * COM view of a stored object: its Guid, type info and caption, and its values for a given
 * attribute; IxdadorObject implements it.
 */
using System;
using System.Runtime.InteropServices;

namespace Lanrinix.IxdadorConnector.Interfaces
{
    [System.Runtime.InteropServices.GuidAttribute("CADC4952-B5FC-46d7-8307-233423107C06")]
    public interface IIxdadorObject
    {
        [DispId(1)]
        Guid Guid { get; }

        [DispId(2)]
        IObjectMetaInfo MetaInfo { get; }

        [DispId(3)]
        String Caption { get; }

        [DispId(4)]
        IIxdadorValues GetAttributeValues(IIxdadorAttribute anAttribute);
    }
}
