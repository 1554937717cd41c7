/*
 * COM contract that IxdadorSession implements: connecting and disconnecting, lookups of type info
 * and objects, and the connection's URL, login, password and role. In that implementation, Connect
 * returns the session id or -1. Because the interface extends IDisposable, disposing ends the
 * session. The DispIds fix late-bound dispatch numbers, so existing ones must keep their values.
 */
using System;
using System.Runtime.InteropServices;

namespace Lanrinix.IxdadorConnector.Interfaces
{
    [System.Runtime.InteropServices.GuidAttribute("C049C992-C341-4c37-AE5C-2AF871ACE35A")]
    public interface IIxdadorSession : IDisposable
    {
        [DispId(1)]
        Guid ObjectTypeGuidDocument { get; }

        [DispId(2)]
        Int64 Connect(String serverURL, String login, String password, Int64 roleId);

        [DispId(3)]
        void Disconnect();

        [DispId(4)]
        bool IsConnected();

        [DispId(5)]
        IObjectMetaInfo GetObjectMetaInfo(Guid aTypeGuid);

        [DispId(6)]
        IIxdadorObject GetObjectByGuid(Guid guid);

        [DispId(7)]
        IIxdadorCollection GetObjectsByTypeGuid(Guid typeGuid);

        [DispId(8)]
        IIxdadorCollection GetObjectsByType(IObjectMetaInfo aMetaInfo);

        [DispId(9)]
        String ServerURL { get; }

        [DispId(10)]
        String Login { get; }

        [DispId(11)]
        String Password { get; }

        [DispId(12)]
        Int64 RoleId { get; }

        [DispId(13)]
        String RoleName { get; }
    }
}
