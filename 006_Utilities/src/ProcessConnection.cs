/*
 * Builds WMI connection options, then opens a management scope on a named machine using them.
 */
using System.Management;

namespace Utilities
{
    class ProcessConnection
    {
        public static ConnectionOptions ProcessConnectionOptions()
        {
            ConnectionOptions options = new ConnectionOptions();
            options.Impersonation = ImpersonationLevel.Impersonate;
            options.Authentication = AuthenticationLevel.Default;
            options.EnablePrivileges = true; //sets required privilege
            return options;
        }

        public static ManagementScope ConnectionScope(string machineName, ConnectionOptions options, string path)
        {
            ManagementScope connectScope = new ManagementScope();
            // Machine "host" with path "\root\cimv2" gives \\host\root\cimv2; Connect runs here,
            // so connection errors surface from this method.
            connectScope.Path = new ManagementPath("\\\\" + machineName + path);
            connectScope.Options = options;
            connectScope.Connect();
            return connectScope;
        }
    }
}
