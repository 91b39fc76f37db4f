using System;
using System.Security.Principal;

namespace lannevik.Sys
{
    /// <summary>
    /// The user the program runs for.
    /// </summary>
    public static class WindowsUser
    {
        /// <summary>
        /// Security identifier of the current user (on Unix the user id Mono reports); the user
        /// name when there is none.
        /// </summary>
        public static string UID
        {
            get
            {
                try
                {
                    using (var identity = WindowsIdentity.GetCurrent())
                    {
                        if (identity.User != null)
                            return identity.User.Value;
                    }
                }
                catch (Exception)
                {
                }
                return Environment.UserName;
            }
        }
    }
}
