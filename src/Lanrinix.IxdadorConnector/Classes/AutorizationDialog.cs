/*
 * Exposes the authorization dialog to COM clients as a thin wrapper. Each public method passes its
 * arguments unchanged to the single AutorizationDialogInternal instance created in the constructor
 * and returns that instance's result.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using Lanrinix.IxdadorConnector.Interfaces;
using Lanrinix.IxdadorConnector.Classes;

namespace Lanrinix.IxdadorConnector.Classes
{
  /// <summary>
  /// With ClassInterfaceType.None, COM clients reach the class only through IAutorizationDialog and
  /// IDisposable, not through a generated class interface.
  /// </summary>
  [ClassInterface(ClassInterfaceType.None)]  
  [Guid("9B53D6D6-48C3-4d03-8C67-E8E34981403E")]
  [ProgId("AutorizationDialog")]
  [ComVisible(true)]
  public class AutorizationDialog : IAutorizationDialog, IDisposable
  {
    #region IAutorizationDialog Members
    /// <summary>
    /// Created once per wrapper and shared by every call, so URLs added through AddPossibleUrl stay
    /// on the same instance that ShowDialog uses.
    /// </summary>
    private AutorizationDialogInternal mAutorizationDialogInternal;

    public AutorizationDialog()
    {
    mAutorizationDialogInternal = new AutorizationDialogInternal();
    }

    public IIxdadorSession ShowDialog(string serverURL, string login, string password, long roleId)
    {
      return mAutorizationDialogInternal.ShowDialog(serverURL, login, password, roleId);
    }

    public IIxdadorSession ShowDialogOnFailure(string serverURL, string login, string password, long roleId)
    {
      return mAutorizationDialogInternal.ShowDialogOnFailure(serverURL, login, password, roleId);
    }

    public void AddPossibleUrl(string anServerUrl)
    {
      mAutorizationDialogInternal.AddPossibleUrl(anServerUrl);
    }

    #endregion

    public void Dispose() { }
  }
}
