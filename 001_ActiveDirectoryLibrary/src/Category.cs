using System;

namespace ActiveDirectoryLibrary
{
    /// <summary>
    /// Identifies objects stored in Active Directory
    /// </summary>
    public enum Category
    {
        /// <summary>
        /// Not Known
        /// </summary>
        Unknown,

        /// <summary>
        /// Object is of type ADUser
        /// </summary>
        User,

        /// <summary>
        /// Object is of type ADGroup
        /// </summary>
        Group,

        /// <summary>
        /// Object is of type ADContainer (Organizational Unit, Domain, etc.)
        /// </summary>
        OU,

        /// <summary>
        /// Object is of type ADComputer
        /// </summary>
        Computer
    }
}
