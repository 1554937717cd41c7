/*
 * COM view of an object type as a tree, navigated by Parent, SubItems and SubItemsCount. It
 * exposes the type's Guid, name, note, abstract flag and icon bytes, plus its attributes by index
 * or by Guid. IxdadorSession builds ObjectMetaInfo instances of it from a type Guid or a numeric
 * type id.
 */
using System;
using System.Runtime.InteropServices;

namespace Lanrinix.IxdadorConnector.Interfaces
{
    [System.Runtime.InteropServices.GuidAttribute("66B30846-3E02-4a57-A294-081B83E0C246")]
    public interface IObjectMetaInfo
    {
        [DispId(1)]
        IObjectMetaInfo SubItems(Int32 anIndex);

        [DispId(2)]
        int SubItemsCount { get; }

        [DispId(3)]
        Guid TypeGuid{ get; }
    
        [DispId(4)]
        IObjectMetaInfo Parent{ get; }
        
        [DispId(5)]
        String Name{ get; }
        
        [DispId(6)]
        String Note{ get; }

        [DispId(7)]
        bool SameAs(IObjectMetaInfo value);

        [DispId(8)]
        bool IsAbstract{ get; }

        [DispId(9)]
        IIxdadorAttribute GetAttibute(Int32 anIndex);

        [DispId(10)]
        IIxdadorAttribute GetAttibuteByGuid(Guid guid);

        [DispId(11)]
        int AttributesCount { get; }
    
        [DispId(12)]
        byte[] Icon { get; }

    }
}
