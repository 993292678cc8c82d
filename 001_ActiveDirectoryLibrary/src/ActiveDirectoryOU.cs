using System;
using System.Collections.Generic;
using System.Text;
using System.DirectoryServices;

namespace ActiveDirectoryLibrary
{
	/// <summary>
	/// Wraps a directory container that can hold child objects; constructing one on any other kind
	/// of entry throws.
	/// </summary>
	public class ActiveDirectoryOU : ActiveDirectoryObject
	{
		/// <summary>
		/// Constructor, Initializes AD Object from passed LDAP path
		/// </summary>
		public ActiveDirectoryOU(string Path)
			: base(Path)
		{
			// Verify the entry is a container straight after binding, so a wrong path fails here
			// rather than on a later child operation.
			CheckIsOU();
		}

		/// <summary>
		/// Constructor, Initializes AD Object from passed LDAP path, and Logon Credentials
		/// </summary>
		public ActiveDirectoryOU(string Path, string Username, string Password, AuthenticationTypes AuthType)
			: base(Path, Username, Password, AuthType)
		{
			CheckIsOU();
		}

		/// <summary>
		/// Chains to the credential constructor, which already runs CheckIsOU, so this constructor
		/// checks the object class a second time.
		/// </summary>
		public ActiveDirectoryOU(string Path, ActiveDirectoryCredentials LogonCredentials)
			: this(Path, LogonCredentials.UserName, LogonCredentials.Password, LogonCredentials.AuthenticationType)
		{
			CheckIsOU();
		}

		/// <summary>
		/// Check if the object is an OU
		/// </summary>
		public void CheckIsOU()
		{
			// objectClass is multi-valued and lists the whole class chain, so membership is tested
			// instead of comparing a single value.
			object[] objectClasses = this.GetProperties("objectClass");
			// Domains, the builtin domain and plain containers (such as CN=Users) are accepted
			// along with OUs, because all of them can hold children. IndexOf on object[] uses
			// Equals, so matching is case-sensitive.
			if ((Array.IndexOf(objectClasses, "organizationalUnit") == -1) &&
				(Array.IndexOf(objectClasses, "domain") == -1) &&
				(Array.IndexOf(objectClasses, "builtinDomain") == -1) &&
				(Array.IndexOf(objectClasses, "container") == -1))
				throw new Exception("Object (" + Path + ") is not an OU");
		}

		/// <summary>
		/// Creates a new OU in a subOU
		/// </summary>
		/// <param name="Parent">Parents Fully Distinguished Name (subOUs)</param>
		/// <param name="Name">Name of new OU</param>
		/// <param name="LogonUsername">Username to log into Domain/Server</param>
		/// <param name="LogonPassword">Password for above username</param>
		/// <param name="LogonAuthType">Type of Authentication to use, recomends using Server</param>
		/// <returns>Returns reference to ADOU or NULL if it already existed</returns>
		public static ActiveDirectoryOU Create(string Parent, string Name, string Username,
			string LogonUsername, string LogonPassword, AuthenticationTypes LogonAuthType)
		{
			DirectoryEntry deOU = new DirectoryEntry(Parent, LogonUsername, LogonPassword, LogonAuthType);
			// The name is trimmed so stray spaces do not become part of the RDN. Add only stages
			// the entry, and nothing reaches the server until CommitChanges.
			DirectoryEntry deNewOU = deOU.Children.Add("OU=" + Name.Trim(), "organizationalUnit");
			// Commit before wrapping, because the constructor reads objectClass and a new entry
			// has nothing to read until it is stored.
			deNewOU.CommitChanges();

			return new ActiveDirectoryOU(deNewOU.Path, LogonUsername, LogonPassword, LogonAuthType);
		}

		/// <summary>
		/// Checks if an Organizational Unit Exists
		/// </summary>
		/// <param name="OU">Name of OU</param>
		/// <param name="RootOU">Server or Domain to check</param>
		/// <returns>True or False</returns>
		public static bool Exists(string OU, string RootOU)
		{
			return Exists(OU, RootOU, string.Empty, string.Empty, AuthenticationTypes.None);
		}

		/// <summary>
		/// Checks if an Organizational Unit Exists
		/// </summary>
		/// <param name="OU">Name of OU</param>
		/// <param name="ParentOU">Root OU or OU, if you want to search a subOU</param>
		/// <param name="LogonUsername">Username to log into Domain/Server</param>
		/// <param name="LogonPassword">Password for above username</param>
		/// <param name="LogonAuthType">Type of Authentication to use, recomends using Server</param>
		/// <returns>True or False</returns>
		public static bool Exists(string OU, string ParentOU, string LogonUsername,
			string LogonPassword, AuthenticationTypes LogonAuthType)
		{
			if (string.IsNullOrEmpty(OU) || string.IsNullOrEmpty(ParentOU))
				return false;

			// Accepts the name with or without an "OU=" prefix, so "OU=Sales" and "Sales" search
			// for the same value.
			if (OU.StartsWith("OU=", StringComparison.OrdinalIgnoreCase))
				OU = OU.Remove(0, 3);

            // A multi-level name such as "Sales,OU=East" is split into the leaf "Sales" and its
            // parent path "OU=East". The search root is narrowed to that parent.
            int indexOfParentOfOU = OU.ToUpper().IndexOf(",OU=");
            if( indexOfParentOfOU != -1 )
            {
                string parentPath = OU.Substring(indexOfParentOfOU + 1);
                OU = OU.Substring(0, indexOfParentOfOU);

                 ParentOU = ParentOU.Insert(ParentOU.LastIndexOf('/') + 1, parentPath + ",");
            }

			using (DirectoryEntry searchRoot = new DirectoryEntry(ParentOU, LogonUsername, LogonPassword, LogonAuthType))
			{
				using (DirectorySearcher s = new DirectorySearcher(searchRoot))
				{
					// Referrals are followed so OUs held in other partitions or domains are also
					// found.
					s.ReferralChasing = ReferralChasingOption.All;
					s.SearchScope = SearchScope.Subtree;
					// The name is escaped so characters such as '*' or '(' are matched literally
					// and cannot change the filter.
					s.Filter = "(&(objectClass=organizationalUnit)(ou=" + EscapeFilterValue(OU) + "))";
					
					using (SearchResultCollection results = s.FindAll())
					{
						// A subtree search counts a match at any depth below the root, not only direct
						// children.
						return (results.Count > 0);
					}
				}
			}
		}

		/// <summary>
		/// Escapes a value so it can be placed inside an LDAP search filter
		/// </summary>
		private static string EscapeFilterValue(string value)
		{
			// A null value becomes an empty string, which produces the filter "(ou=)".
			if (value == null)
				return string.Empty;

			StringBuilder sb = new StringBuilder();
			foreach (char c in value)
			{
				switch (c)
				{
					// Each filter metacharacter is replaced by a backslash and its two-digit hex
					// code, which is how LDAP filters escape values.
					case '\\': sb.Append("\\5c"); break;
					case '*': sb.Append("\\2a"); break;
					case '(': sb.Append("\\28"); break;
					case ')': sb.Append("\\29"); break;
					case '\0': sb.Append("\\00"); break;
					default: sb.Append(c); break;
				}
			}
			return sb.ToString();
		}

		public static List<string> GetPathsOfChildren(ActiveDirectoryOU OU)
		{
			List<string> children = new List<string>();
			try
			{
				foreach (DirectoryEntry d in OU.DirectoryEntry.Children)
				{
					children.Add(d.Path.Substring(d.Path.LastIndexOf("/") + 1));
					d.Dispose();
				}
			}
			catch (Exception) { }

			return children;
		}

		public List<string> GetPathsOfChildren()
		{
			return GetPathsOfChildren(this);
		}

		/// <summary>
		/// Each child is wrapped in the most specific type its category allows and reuses this
		/// object's logon credentials. A typed constructor that rejects an entry throws out of the
		/// whole getter.
		/// </summary>
		public List<ActiveDirectoryObject> Children
		{
			get
			{
				List<ActiveDirectoryObject> children = new List<ActiveDirectoryObject>();
				foreach (DirectoryEntry d in DirectoryEntry.Children)
				{
					switch (GetCategory(d))
					{
						case Category.User: children.Add(new ActiveDirectoryUser(d.Path, _LogonCredentials.UserName, _LogonCredentials.Password, _LogonCredentials.AuthenticationType)); break;
						case Category.Group: children.Add(new ActiveDirectoryGroup(d.Path, _LogonCredentials.UserName, _LogonCredentials.Password, _LogonCredentials.AuthenticationType)); break;
						case Category.OU: children.Add(new ActiveDirectoryOU(d.Path, _LogonCredentials.UserName, _LogonCredentials.Password, _LogonCredentials.AuthenticationType)); break;
						default: children.Add(new ActiveDirectoryObject(d.Path, _LogonCredentials.UserName, _LogonCredentials.Password, _LogonCredentials.AuthenticationType)); break;
					}
				}
				return children;
			}
		}

		/// <summary>
		/// DeleteTree removes the OU together with everything below it. Any failure is reported as
		/// false.
		/// </summary>
		public static bool Delete(ActiveDirectoryOU OU)
		{
			try
			{
				OU.DirectoryEntry.DeleteTree();
				return true;
			}
			catch (Exception) { return false; }
		}

		public bool Delete()
		{
			return Delete(this);
		}

		/// <summary>
		/// Remove a child based on its Local Path (OU=....)
		/// </summary>
		/// <param name="Item">Child SubOU or Leaf object to remove</param>
		public void RemoveChild(string Item)
		{
			RemoveChild(Path, Item, LogonCredentials.UserName, LogonCredentials.Password, LogonCredentials.AuthenticationType);
		}

		/// <summary>
		/// Remove a child based on its Local Path (OU=....)
		/// </summary>
		/// <param name="OU">ADOU or Unit to remove from</param>
		/// <param name="Child">Child to remove</param>
		/// <param name="Username">Domain, Server or Cred Object</param>
		/// <param name="Password">Password for Username</param>
		/// <param name="AuthType">Type of Authentication</param>
		public static void RemoveChild(string OU, string Child, string Username, string Password, AuthenticationTypes AuthType)
		{
			// Child is bound as a path of its own, so it must be a full LDAP path that can be
			// bound, not only a relative RDN.
			DirectoryEntry deOU = new DirectoryEntry(OU, Username, Password, AuthType);
			DirectoryEntry deChild = new DirectoryEntry(Child, Username, Password, AuthType);
			deOU.Children.Remove(deChild);
			deOU.CommitChanges();
			deOU.Close();
		}

		/// <summary>
		/// Find a Child ADOU, null if not found
		/// </summary>
		/// <param name="Name">CN name of item to find</param>
		/// <returns>ADOU of the OU</returns>
		public ActiveDirectoryOU FindChildOU(string Name)
		{
			ActiveDirectoryOU Child = Find(Name);
			if (Child != null)
			{
				// Find only ever returns OU wrappers, so this category check can only turn the
				// result into null.
				if ((Child.Category != Category.OU))
					Child = null;
			}

			return Child;
		}

		/// <summary>
		/// Find child OU
		/// </summary>
		/// <param name="Name">CN name of Item to Find</param>
		/// <returns>ADOU or null</returns>
		public ActiveDirectoryOU Find(string Name)
		{
			// Finds direct children only, never deeper descendants. Children.Find throws rather
			// than returning null when no entry matches, which gives null here.
			DirectoryEntry de = null;
			try
			{
				de = this.DirectoryEntry.Children.Find("OU=" + Name);
			}
			catch (DirectoryServicesCOMException) { }
			if (de != null) return new ActiveDirectoryOU(de.Path, LogonCredentials);
			return null;
		}

		/// <summary>
		/// Adds a new suborganizational unit to the current OU and returns the results
		/// </summary>
		/// <param name="Name">Name of the OU to create</param>
		/// <returns>Reference to the ADOU of the new OU</returns>
		public ActiveDirectoryOU AddChildOU(string Name)
		{
			// The name is not trimmed here, unlike in Create.
			DirectoryEntry de = DirectoryEntry.Children.Add("OU=" + Name, "organizationalUnit");
			de.CommitChanges();
			if (de != null) return new ActiveDirectoryOU(de.Path, LogonCredentials);
			return null;
		}

		/// <summary>
		/// Builds the parent from this object's server and the DN with its first RDN removed. The
		/// constructor throws if that parent is not a container.
		/// </summary>
		public ActiveDirectoryOU Parent
		{
			get
			{
				return new ActiveDirectoryOU("LDAP://" + Server + "/" + GetOU(Path), LogonCredentials);
			}
		}

		public override bool Rename(string NewName)
		{
			try
			{
				// Renaming is done as a move to the same parent with a new RDN.
				DirectoryEntry.MoveTo(Parent.DirectoryEntry, "OU=" + NewName);
				DirectoryEntry.CommitChanges();
				_Name = GetName(Path);
				return true;
			}
			catch (Exception) { return false; }
		}
	}
}
