/*
 * COM interface for a dialog that yields an IIxdadorSession from a server URL, login, password and
 * role id, with a variant for failure and a way to add candidate URLs.
 */
using System;
using System.Runtime.InteropServices;

namespace Lanrinix.IxdadorConnector.Interfaces
{
    [System.Runtime.InteropServices.GuidAttribute("78EDFC86-0CC7-45c9-A63F-84E1F8FBB041")]
    public interface IAutorizationDialog : IDisposable
    {
        [DispId(1)]
        IIxdadorSession ShowDialog(String serverURL, String login, String password, Int64 roleId);

        [DispId(2)]
        IIxdadorSession ShowDialogOnFailure(String serverURL, String login, String password, Int64 roleId);

        [DispId(3)]
        void AddPossibleUrl(String anServerUrl);
    }
}
