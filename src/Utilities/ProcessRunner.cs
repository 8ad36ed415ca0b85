using System;

namespace Utilities
{
    public static class ProcessRunner
    {
        /// <summary>
        /// True when the name is a valid DNS host name
        /// </summary>
        public static bool VerifyHostName(string hostName)
        {
            return Uri.CheckHostName(hostName) == UriHostNameType.Dns;
        }
    }
}
