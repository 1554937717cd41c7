/*
 * COM contract over the objects of one type, offering cursor members (SetFirst, Next, Current,
 * Eof, Position) alongside indexed access through GetObjectByIndex and Count; DispIds fix the
 * late-bound dispatch numbers.
 */
using System;
using System.Runtime.InteropServices;

namespace Lanrinix.IxdadorConnector.Interfaces
{
    [System.Runtime.InteropServices.GuidAttribute("92C69240-9F10-410d-A829-55230C543497")]
    public interface IIxdadorCollection
    {
        [DispId(1)]
        bool Next();

        [DispId(2)]
        IIxdadorObject GetObjectByIndex(Int32 anIndex);

        [DispId(3)]
        void SetFirst();

        [DispId(4)]
        IObjectMetaInfo MetaInfo { get; }

        [DispId(5)]
        IIxdadorObject Current { get; }

        [DispId(6)]
        bool Eof { get; }

        [DispId(7)]
        Int32 Position { get; }

        [DispId(8)]
        Int32 Count { get; }
    }
}
