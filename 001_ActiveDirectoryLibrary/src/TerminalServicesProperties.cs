/*
 * Exposes a user's Terminal Services settings as typed properties, each reading and writing a
 * named attribute through the wrapped user's Get and Set. String getters pass null through as
 * null, while AllowLogon reads null as false and writes true or false as 1 or 0.
 */
using System;

namespace ActiveDirectoryLibrary
{
    /// <summary>
    /// Terminal Services Properties from user object in Active Directory
    /// </summary>
    public class TerminalServicesProperties
    {
        /// <summary>
        /// Every property goes through this one user, so writes land on the same object the caller
        /// passed in.
        /// </summary>
        ActiveDirectoryUser User;

        /// <summary>
        /// The user is not checked for null here, so a null one only fails at the first property
        /// access.
        /// </summary>
        public TerminalServicesProperties(ActiveDirectoryUser User)
        {
            this.User = User;
        }

        /// <summary>
        /// TerminalServicesProfilePath
        /// </summary>
        public string ProfilePath
        {
            get
            {
                // A value that is not null goes through Convert.ToString, so a non-string value
                // comes back in its string form.
                object r = User.Get("TerminalServicesProfilePath");
                if (r != null)
                    return Convert.ToString(r);
                return null;
            }
            set
            {
                User.Set("TerminalServicesProfilePath", value);
            }
        }

        /// <summary>
        /// TerminalServicesHomeDirectory
        /// </summary>
        public string HomeDirectory
        {
            get
            {
                object r = User.Get("TerminalServicesHomeDirectory");
                if (r != null)
                    return Convert.ToString(r);
                return null;
            }
            set
            {
                User.Set("TerminalServicesHomeDirectory", value);
            }
        }

        /// <summary>
        /// TerminalServicesHomeDrive
        /// </summary>
        public string HomeDrive
        {
            get
            {
                object r = User.Get("TerminalServicesHomeDrive");
                if (r != null)
                    return Convert.ToString(r);
                return null;
            }
            set
            {
                User.Set("TerminalServicesHomeDrive", value);
            }
        }

        /// <summary>
        /// AllowLogon
        /// </summary>
        public bool AllowLogon
        {
            get
            {
                // A missing value reads as false, the same as an explicit 0.
                object r = User.Get("AllowLogon");
                if (r != null)
                    return Convert.ToBoolean(r);
                return false;
            }
            set
            {
                // Stored as an integer, so true becomes 1, which Convert.ToBoolean in the getter
                // reads back as true.
                User.Set("AllowLogon", value ? 1 : 0);
            }
        }

    }
}
