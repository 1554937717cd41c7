/*
 * COM-creatable session to a remote server reached through .NET Remoting; it has a ProgId and no
 * class interface, so COM clients use it through IIxdadorSession. A static constructor applies the
 * remoting configuration file next to the assembly once, before the class is first used. Connect
 * builds a proxy for the server URL, logs in and synchronizes metadata into MetaDataHelper, and
 * only then stores the URL, login and password. Every server call goes through the UserSession
 * property, which probes the session id; if the probe fails, it drops the session and throws a
 * connection error. IsConnected, the lookups and the descriptive properties all depend on that
 * property, and Dispose ends the session.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Runtime.Remoting;
using Ixdador.Interfaces;
using Lanrinix.IxdadorConnector.Interfaces;
using System.Data;
using System.Runtime.InteropServices;
using Lanrinix.IxdadorConnector.Properties;

namespace Lanrinix.IxdadorConnector.Classes
{
    [ComVisible(true)]
	[ProgId("IxdadorSession"), ClassInterface(ClassInterfaceType.None), Guid("68DA8338-2381-4132-BCA4-001F991D18E6")]
	public class IxdadorSession : IIxdadorSession, IDisposable
    {
        #region Private fields
        private IUserSession mSession = null;
        private String mPassword = "";
        private String mServerURL = "";
        private String mLogin = "";
        #endregion Private fields

        #region Static constructors
        /// <summary>
        /// Runs once per application domain before first use. A missing config file is skipped, and
        /// a failing configuration shows an error box instead of throwing, so the type still loads.
        /// </summary>
        static IxdadorSession()
        {
            String vPath = "";
            try
            {
                vPath = GetConfigureFilePath();
                if (File.Exists(vPath))
                {
                    RemotingConfiguration.Configure(vPath, false);
                }
            }
            catch (Exception exc)
            {
                MessageBox.Show(
                    String.Format(
                        Resources.ConfigReadError,
                        vPath,
                        exc.Message
                    ),
                    Resources.ConnectionError
                    , MessageBoxButtons.OK, MessageBoxIcon.Error
                );
            }
        }
        #endregion Static constructors

        #region Public static methods
        [ComVisible(false)]
        public static String GetConfigureFilePath()
        {
            // For example "C:\x\IxdadorConnector.dll" gives
            // "C:\x\IxdadorConnector.dll.config".
            return Assembly.GetExecutingAssembly().Location + ".config";
        }
        #endregion Public static methods

        public Guid ObjectTypeGuidDocument
        {
            get
            {
                // A new Guid is built from the same constant on each read.
                return new Guid("cad00070-306c-11d8-b4e9-00304f19f545");
            }
        }

        #region Protected static methods
        [ComVisible(false)]
        public static IMServer GetRemoteServer(String aServerURL)
        {
            // Activator.GetObject creates a client proxy for the well-known object at the URL; the
            // method returns null when the result is not an IMServer.
            Object obj = Activator.GetObject(typeof(IMServer), aServerURL);
            if ((obj != null) && (obj is IMServer))
                return (IMServer)obj;
            else
                return null;
        }

        [ComVisible(false)]
        public static IUserSession InitSession(IMServer aServer, String login, String password, Int64 roleId)
        {
            if (aServer != null)
            {
                IUserSession vSess = aServer.Session;
                if (vSess != null)
                {
                    DateTime dtNow = DateTime.Now;
                    // The local offset from UTC is sent with the login, for example 03:00 when
                    // local time is three hours ahead.
                    TimeSpan utcOffset = dtNow - dtNow.ToUniversalTime();
                    // A Login result of zero or more counts as success; every other path,
                    // including a null server or session, yields null.
                    if (vSess.Login(login, password, System.Environment.MachineName, utcOffset, roleId) >= 0)
                    {
                        return vSess;
                    }
                }
            }
            return null;
        } 
        #endregion Protected static methods

        #region IIxdadorSession

        public Int64 Connect(String serverURL, String login, String password, Int64 roleId)
        {
            // Stored credentials are cleared and any current session is ended first, so a failed
            // Connect keeps no values from an earlier connection.
            mPassword = "";
            mServerURL = "";
            mLogin = "";
            Disconnect();
            mSession = InitSession(GetRemoteServer(serverURL), login, password, roleId);
            // Counts as connected only if the new session has a positive id.
            if (IsConnected())
            {
                try
                {
                    // Credentials are stored only after the metadata sync succeeds; if it throws,
                    // they are cleared again and the exception is rethrown, while mSession keeps
                    // the logged-in session.
                    InitMetaDataHelper();
                    mPassword = password;
                    mServerURL = serverURL;
                    mLogin = login;
                    return UserSession.SessionID;
                }
                catch (Exception exc)
                {
                    mPassword = "";
                    mServerURL = "";
                    mLogin = "";
                    throw exc;
                }
            }
            else
            {
                // -1 means the login failed or no IMServer was obtained for the URL.
                return -1;
            }
        }

        protected void InitMetaDataHelper()
        {
            // Copies every cache table the server names into one new DataSet and hands it to
            // MetaDataHelper.SyncMetadata. DataSet.Tables.Add throws if a table already belongs to
            // another DataSet or its name repeats, and that exception surfaces from Connect.
            String[] vTableNames = UserSession.ServerCache.GetTableNames();

            DataTable[] vTables = UserSession.GetCacheTables(vTableNames);
            DataSet vCache = new DataSet();

            foreach (DataTable vTable in vTables)
            {
                vCache.Tables.Add(vTable);
            }
            MetaDataHelper.SyncMetadata(vCache);
        }

        public bool IsConnected()
        {
            // Reading UserSession can throw a connection error here instead of returning false.
            return ((UserSession != null) && (UserSession.SessionID > 0));
        }

        public void Disconnect()
        {
            // Errors from the connection check or from Logout are ignored, and mSession is cleared
            // in every case; stored credentials are left as they are.
            try
            {
                if (IsConnected())
                {
                    UserSession.Logout();
                }
            }
            catch
            {
            }
            finally
            {
                mSession = null;
            }
        }

        /// <summary>
        /// Builds a new ObjectMetaInfo on each call, without checking the connection.
        /// </summary>
        public IObjectMetaInfo GetObjectMetaInfo(Guid aTypeGuid)
        {
            return new ObjectMetaInfo(this, aTypeGuid);
        }

        [ComVisible(false)]
        public IObjectMetaInfo GetObjectMetaInfo(Int32 aTypeId)
        {
            return new ObjectMetaInfo(this, aTypeId);
        }

        /// <summary>
        /// Returns null when not connected instead of throwing.
        /// </summary>
        public IIxdadorObject GetObjectByGuid(Guid guid)
        {
            if (IsConnected())
                return new IxdadorObject(this, guid);
            else
                return null;
        }

        public IIxdadorCollection GetObjectsByTypeGuid(Guid typeGuid)
        {
            if (IsConnected())
                return new IxdadorCollection(this, typeGuid);
            else
                return null;
        }

        public IIxdadorCollection GetObjectsByType(IObjectMetaInfo aMetaInfo)
        {
            return GetObjectsByTypeGuid(aMetaInfo.TypeGuid);
        }

        public String ServerURL
        {
            get
            {
                if (IsConnected())
                    return mServerURL;
                else
                    return "";
            }
        }

        public String Login
        {
            get
            {
                if (IsConnected())
                    return mLogin;
                else
                    return "";
            }
        }

        public String Password
        {
            // Unlike ServerURL and Login, this returns the stored value even when not connected,
            // and Disconnect does not clear it.
            get
            {
                return mPassword;
            }
        }

        public Int64 RoleId
        {
            get
            {
                if (IsConnected())
                    return UserSession.RoleID;
                else
                    return 0;
            }
        }

        public String RoleName
        {
            get
            {
                if (IsConnected())
                {
                    // Returns the name of the first role of the current user whose id equals
                    // RoleId; each comparison reads RoleId, which checks the connection again. The
                    // result is empty when not connected or when no role matches.
                    foreach (RoleProperties rol in UserSession.GetRolesList(UserSession.UserID))
                    {
                        if (rol.RoleID == RoleId)
                        {
                            return rol.RoleName;
                        }
                    }
                }
                return "";
            }
        }

        [ComVisible(false)]
        public IUserSession UserSession
        {
            get
            {
                try
                {
                    // Reading SessionID acts as a probe: if the remote call fails, the session is
                    // dropped and a connection error is thrown, so later calls see the session as
                    // disconnected.
                    if (mSession != null)
                    {
                        long sessionId = mSession.SessionID;
                    }
                }
                catch
                {
                    mSession = null;
                    throw new Exception(Resources.ConnectionError);
                }
                return mSession;
            }
        }
        #endregion IIxdadorSession

        #region IDisposable
        public void Dispose()
        {
            // Only disconnects, with no disposed flag, so Connect can still be called on the
            // instance afterwards.
            Disconnect();
        }
        #endregion IDisposable
    }
}
