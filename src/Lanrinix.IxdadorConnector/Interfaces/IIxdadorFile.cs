/*
 * COM view of a stored file value; IxdadorFile implements it, taking the descriptive properties
 * from blob information and the content from AsBytes.
 */
using System;
using System.Runtime.InteropServices;

namespace Lanrinix.IxdadorConnector.Interfaces
{
    [System.Runtime.InteropServices.GuidAttribute("F263D288-3BB6-4b45-80AF-35E6CCE421A9")]
    public interface IIxdadorFile
    {
        [DispId(1)]
        String FileName { get; }

        [DispId(2)]
        Int64 FileSize { get; }

        [DispId(3)]
        byte[] AsBytes();

        [DispId(4)]
        DateTime ModifyDate { get; }

        [DispId(5)]
        String Note { get; }

        [DispId(6)]
        Int64 FileId { get; }
    }
}
