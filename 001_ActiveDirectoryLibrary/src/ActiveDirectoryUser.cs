using System;
using System.Collections.Generic;
using System.Text;
using System.DirectoryServices;
using System.Security.AccessControl;
using System.Security.Principal;

namespace ActiveDirectoryLibrary
{
	/// <summary>
	/// Wraps a person object and gives access to its account flags, password, group membership and
	/// profile attributes.
	/// </summary>
	public class ActiveDirectoryUser : ActiveDirectoryObject
	{
		private TerminalServicesProperties terminalServices;

		/// <summary>
		/// Constructor, Passes params to base constructor and checks type
		/// </summary>
		public ActiveDirectoryUser(string Path)
			: base(Path)
		{
			// Compares only the first 9 characters of objectCategory, ignoring case, so any DN
			// that begins "CN=Person" passes.
			if (string.Compare(GetProperty("objectCategory").ToString(), 0, "CN=Person", 0, 9, true) != 0)
				throw new Exception("Object is not a user");
			terminalServices = new TerminalServicesProperties(this);
		}

		public ActiveDirectoryUser(string Path, string Username, string Password, AuthenticationTypes AuthType)
			: base(Path, Username, Password, AuthType)
		{
			if (string.Compare(GetProperty("objectCategory").ToString(), 0, "CN=Person", 0, 9, true) != 0)
				throw new Exception("Object is not a user");

			terminalServices = new TerminalServicesProperties(this);
		}

		/// <summary>
		/// Set the password for a user.
		/// </summary>
		/// <param name="Path">LDAP path of account to change</param>
		/// <param name="Username">Username for acount with authority</param>
		/// <param name="Password">Password for acount with authority</param>
		/// <param name="AuthType">Logon Auth Type</param>
		/// <param name="NewPassword">New Password</param>
		/// <returns>True or False</returns>
		public static bool SetPassword(string Path, string Username, string Password, AuthenticationTypes AuthType, string NewPassword)
		{
			return SetPassword(new ActiveDirectoryUser(Path, Username, Password, AuthType), NewPassword);
		}

		/// <summary>
		/// Set the password for a user.
		/// </summary>
		/// <param name="User">User Reference</param>
		/// <param name="Password">New Password</param>
		/// <returns>True or False</returns>
		public static bool SetPassword(ActiveDirectoryUser User, string Password)
		{
			try
			{
				User.Invoke("SetPassword", new object[] { Password });
				return true;
			}
			catch (Exception) { return false; }
		}

		/// <summary>
		/// Set the password for the User
		/// </summary>
		/// <param name="Password">New Password</param>
		/// <returns>True or False</returns>
		public bool SetPassword(string Password)
		{
			return SetPassword(this, Password);
		}

		/// <summary>
		/// Set a flag to make user change password, or not to make user change password on next logon
		/// </summary>
		/// <param name="User">ADSI DirectoryEntry of User</param>
		/// <returns>True or False</returns>
		public static bool SetChangePasswordAtNextLogon(DirectoryEntry User)
		{
			try
			{
				// A pwdLastSet of 0 is what makes the user change password at next logon.
				User.Properties["pwdLastSet"].Value = 0; // unset any previous value
				// remove the ADS_UF_DONT_EXPIRE_PASSWD flag if set and mark the password as expired
				int uac = (int)User.Properties["userAccountControl"].Value & ~0x10000;
				User.Properties["userAccountControl"].Value = uac | 0x800000;
				User.CommitChanges();
				return true;
			}
			catch (Exception) { return false; }
		}

		/// <summary>
		/// Set a flag to make user change password at next log on
		/// </summary>
		/// <returns>True or False</returns>
		public bool SetChangePasswordAtNextLogon()
		{
			return SetChangePasswordAtNextLogon(DirectoryEntry);
		}

		/// <summary>
		/// User must change password the next time they log on, will clear when User logged on, SysAdmin set property or SetChangePasswordAtNextLogon Called.
		/// </summary>
		public bool ChangePasswordAtNextLogon
		{
			get
			{
				// pwdLastSet is a large integer, so it is read as a long; 0 means the password
				// must be changed at next logon.
				return (GetProperty(DirectoryEntry, "pwdLastSet").ToInt64() == 0);
			}
		}

		/// <summary>
		/// Enable or Disable user's account
		/// </summary>
		/// <param name="User">ADSI DirectoryEntry of the account</param>
		/// <param name="Enable">True to Enable, False to Disable</param>
		/// <returns>True or False</returns>
		public static bool Enable(DirectoryEntry User, bool Enable)
		{
			try
			{
				int Ctrl = (int)User.Properties["userAccountControl"].Value;
				// 0x0002 is the account-disabled bit. Enabling clears it and disabling sets it,
				// and every other flag is left unchanged.
				User.Properties["userAccountControl"].Value = Enable ? Ctrl & ~0x0002 : Ctrl | 0x0002;
				User.CommitChanges();
				return true;
			}
			catch (Exception) { return false; }
		}

		/// <summary>
		/// Enable or Disable an accout
		/// </summary>
		/// <param name="User">ADUser representing the User Account</param>
		/// <param name="Enable">True to Enable, False to Disable</param>
		/// <returns>True or False</returns>
		public static bool Enable(ActiveDirectoryUser User, bool Enable)
		{
			return ActiveDirectoryUser.Enable(User.DirectoryEntry, Enable);
		}

		/// <summary>
		/// Enable or Disable an User Account
		/// </summary>
		/// <param name="UserPath">Path (LDAP) to account to Enable/Disable</param>
		/// <param name="Enable">True to Enable, False to Disable</param>
		/// <returns>True or False</returns>
		public static bool Enable(string UserPath, bool Enable)
		{
			return ActiveDirectoryUser.Enable(new ActiveDirectoryUser(UserPath), Enable);
		}

		public static bool Enable(string UserPath,
			string LogonUsername, string LogonPassword,
			AuthenticationTypes LogonAuthType, bool Enable)
		{
			return ActiveDirectoryUser.Enable(new ActiveDirectoryUser(UserPath, LogonUsername, LogonPassword, LogonAuthType), Enable);
		}

		/// <summary>
		/// Creates a new User in a server or domain and returns the results
		/// </summary>
		/// <param name="OU">Root of code (DC=somedomain,DC=com or SERVER/Computers).</param>
		/// <param name="DisplayName">Mapped from CommonName (CN=...)</param>
		/// <param name="Username">Username to give new Account (Mapped from sAMAccountName).</param>
		/// <param name="LogonUsername">Username for Domain/OU context.</param>
		/// <param name="LogonPassword">Password for Domain/OU context.</param>
		/// <param name="LogonAuthType">Authentication Type for Context.</param>
		/// <returns>A reference to the new user or Null if failed</returns>
		public static ActiveDirectoryUser Create(string OU, string DisplayName, string Username,
			string LogonUsername, string LogonPassword, AuthenticationTypes LogonAuthType)
		{
			DirectoryEntry deOU = new DirectoryEntry(OU, LogonUsername, LogonPassword, LogonAuthType);
			DirectoryEntry deUser = deOU.Children.Add("CN=" + DisplayName.Trim(), "user");

			// Usernames longer than 20 characters once trimmed are cut down to 20, the length limit
			// of sAMAccountName. Shorter names are only trimmed later, in SetUsername.
			if (Username.Trim().Length > 20)
				Username = Username.Trim().Remove(20);

			// The entry is committed before the account name is set, so a failure in SetUsername
			// leaves the user in place without that name.
			deUser.CommitChanges();

			ActiveDirectoryUser ADUser = new ActiveDirectoryUser(deUser.Path, LogonUsername,
				LogonPassword, LogonAuthType);

			ADUser.SetUsername(Username);

			return ADUser;
		}

		/// <summary>
		/// Sets the sAMAccountName Property, trimmed.
		/// </summary>
		/// <param name="Username">The new username.</param>
		public void SetUsername(string Username)
		{
			SetProperty("sAMAccountName", Username.Trim());
		}

		/// <summary>
		/// Checks if an User Account Name Exists
		/// </summary>
		/// <param name="Username">Username to check</param>
		/// <param name="RootOU">Server or Domain to check</param>
		/// <returns>True or False</returns>
		public static bool Exists(string Username, string RootOU)
		{
			return Exists(Username, RootOU, string.Empty, string.Empty, AuthenticationTypes.None);
		}

		/// <summary>
		/// Checks if an User Account Name Exists
		/// </summary>
		/// <param name="Username">Username to check</param>
		/// <param name="RootOU">Server or Domain to check</param>
		/// <param name="LogonUsername">Username to log into Domain/Server</param>
		/// <param name="LogonPassword">Password for above username</param>
		/// <param name="LogonAuthType">Type of Authentication to use, recomends using Server</param>
		/// <returns>True or False</returns>
		public static bool Exists(string Username, string RootOU, string LogonUsername, string LogonPassword, AuthenticationTypes LogonAuthType)
		{
			using (DirectoryEntry searchRoot = new DirectoryEntry(RootOU, LogonUsername, LogonPassword, LogonAuthType))
			{
				using (DirectorySearcher s = new DirectorySearcher(searchRoot))
				{
					s.ReferralChasing = ReferralChasingOption.All;
					s.SearchScope = SearchScope.Subtree;
					// Matches on the logon name, with escaping so that wildcards in the input are
					// not expanded.
					s.Filter = "(&(objectCategory=user)(objectClass=person)(sAMAccountName=" + EscapeFilterValue(Username) + "))";


					using (SearchResultCollection results = s.FindAll())
					{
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
			if (value == null)
				return string.Empty;

			StringBuilder sb = new StringBuilder();
			foreach (char c in value)
			{
				switch (c)
				{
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

		public static void AllowChangePassword(DirectoryEntry user, bool Allow)
		{
			// This right is tied to the change-password extended right, not to the Everyone group.
			// It is checked for both Everyone and SELF.
			Guid ChangePasswordGuid = new Guid("{AB721A53-1E2F-11D0-9819-00AA0040529B}"); // GUID of the change password extended right
			ActiveDirectorySecurity security = user.ObjectSecurity;
			SecurityIdentifier everyone = new SecurityIdentifier(
				WellKnownSidType.WorldSid, null);
			SecurityIdentifier self = new SecurityIdentifier(
				WellKnownSidType.SelfSid, null);

			ActiveDirectoryAccessRule AllowEveryone = new ActiveDirectoryAccessRule(everyone, ActiveDirectoryRights.ExtendedRight, AccessControlType.Allow, ChangePasswordGuid);
			ActiveDirectoryAccessRule DenyEveryone = new ActiveDirectoryAccessRule(everyone, ActiveDirectoryRights.ExtendedRight, AccessControlType.Deny, ChangePasswordGuid);
			ActiveDirectoryAccessRule AllowSelf = new ActiveDirectoryAccessRule(self, ActiveDirectoryRights.ExtendedRight, AccessControlType.Allow, ChangePasswordGuid);
			ActiveDirectoryAccessRule DenySelf = new ActiveDirectoryAccessRule(self, ActiveDirectoryRights.ExtendedRight, AccessControlType.Deny, ChangePasswordGuid);

			// The opposite rule is removed before the new one is added for each identity. A deny
			// entry takes precedence, so a leftover deny would override a new allow.
			security.RemoveAccessRuleSpecific(Allow ? DenyEveryone : AllowEveryone);
			security.AddAccessRule(Allow ? AllowEveryone : DenyEveryone);

			security.RemoveAccessRuleSpecific(Allow ? DenySelf : AllowSelf);
			security.AddAccessRule(Allow ? AllowSelf : DenySelf);

			user.CommitChanges();
		}

		public void AllowChangePassword(bool Allow)
		{
			AllowChangePassword(DirectoryEntry, Allow);
		}

		/// <summary>
		/// Determines if an entry is configured to allow password changes. Some accounts are configured to disallow password changes, such as the builtin Administrator account.
		/// </summary>
		/// <param name="user"></param>
		/// <returns></returns>
		public static bool CanChangePassword(DirectoryEntry user)
		{
			Guid ChangePasswordGuid = new Guid("{AB721A53-1E2F-11D0-9819-00AA0040529B}"); // GUID of the change password extended right
			SecurityIdentifier
				everyone = new SecurityIdentifier(WellKnownSidType.WorldSid, null),
				self = new SecurityIdentifier(WellKnownSidType.SelfSid, null);

			ActiveDirectorySecurity security = user.ObjectSecurity;
			AuthorizationRuleCollection rules = security.GetAccessRules(true, true, typeof(SecurityIdentifier));

			bool allow = true;
			foreach (ActiveDirectoryAccessRule rule in rules)
			{
				// Any non-allow rule on this right for SELF or Everyone, inherited ones included,
				// makes the result false. With no matching rule the result is true.
				if (rule.IdentityReference == self &&
					rule.ObjectType == ChangePasswordGuid)
				{
					if (rule.AccessControlType != AccessControlType.Allow)
						allow = false;
				}
				else if (rule.IdentityReference == everyone &&
				 rule.ObjectType == ChangePasswordGuid)
				{
					if (rule.AccessControlType != AccessControlType.Allow)
						allow = false;
				}
			}
			return allow;
		}

		public bool CanChangePassword()
		{
			return CanChangePassword(DirectoryEntry);
		}

		public static bool IsLocked(DirectoryEntry UserObject)
		{
			return Convert.ToBoolean(UserObject.InvokeGet("IsAccountLocked"));
		}

		public bool IsLocked()
		{
			return IsLocked(_DirectoryEntry);
		}
		public void Unlock()
		{
			Unlock(DirectoryEntry);
		}
		/// <summary>
		/// Setting lockoutTime to 0 unlocks the account.
		/// </summary>
		public static void Unlock(DirectoryEntry UserObject) { ActiveDirectoryObject.SetProperty(UserObject, "lockoutTime", "0"); }

		/// <summary>
		/// Adds the user to the group at the given path.
		/// </summary>
		/// <param name="GroupPath">Path of the group to add user to.</param>
		/// <returns>True or False</returns>
		public bool AddToGroup(string GroupPath)
		{
			return AddUserToGroup(LocalPath, GroupPath, _LogonCredentials.UserName, _LogonCredentials.Password, _LogonCredentials.AuthenticationType);
		}

		/// <summary>
		/// Add an User to a group.
		/// </summary>
		/// <param name="UserLocalPath">User to add to group.</param>
		/// <param name="GroupPath">Group to add User to.</param>
		/// <returns>True or False</returns>
		public static bool AddUserToGroup(string UserLocalPath, string GroupPath, string LogonUsername, string LogonPassword, AuthenticationTypes AuthType)
		{
			try
			{
				using (DirectoryEntry de = new DirectoryEntry(GroupPath, LogonUsername, LogonPassword, AuthType))
				{
					de.Properties["member"].Add(UserLocalPath);
					de.CommitChanges();
					return true;
				}
			}
			catch (DirectoryServicesCOMException dsce)
			{
				// This error code means the user is already a member, so adding is treated as
				// success.
				if (dsce.ErrorCode == -2147019886) // An attempt was made to add an object to the directory with a name that is already in use.
					return true;
				else
					return false;
			}
		}

		/// <summary>
		/// A reference to an ADGroup calls AddToGroup(Group.Path).
		/// </summary>
		/// <param name="Group">ADGroup to add user to.</param>
		/// <returns>True or False</returns>
		public bool AddToGroup(ActiveDirectoryGroup Group)
		{
			return AddToGroup(Group.Path);
		}

		/// <summary>
		/// Remove an User from a group.
		/// </summary>
		/// <param name="GroupPath">ADGroup to remove User from.</param>
		/// <returns>True or False</returns>
		public bool RemoveFromGroup(string GroupPath)
		{
			return RemoveFromGroup(LocalPath, GroupPath, _LogonCredentials.UserName, _LogonCredentials.Password, _LogonCredentials.AuthenticationType);
		}

		/// <summary>
		/// Remove an User from a group.
		/// </summary>
		/// <param name="UserLocalPath">User to remove from group.</param>
		/// <param name="GroupPath">ADGroup to remove User from.</param>
		/// <returns>True or False</returns>
		public static bool RemoveFromGroup(string UserLocalPath, string GroupPath, string LogonUsername, string LogonPassword, AuthenticationTypes AuthType)
		{
			try
			{
				using (DirectoryEntry de = new DirectoryEntry(GroupPath, LogonUsername, LogonPassword, AuthType))
				{
					de.Properties["member"].Remove(UserLocalPath);
					de.CommitChanges();
					return true;
				}
			}
			catch (DirectoryServicesCOMException dsce) 
			{
				// This error code means the user was not a member, so removing is treated as
				// success.
				if (dsce.ErrorCode == -2147016651) // A specified attribute does not exist in the directory 
					return true; 
				return false;
			}
			catch (Exception) { return false; }
		}

		/// <summary>
		/// Remove an User from a group.
		/// </summary>
		/// <param name="Group">ADGroup to remove User from.</param>
		/// <returns>True or False</returns>
		public bool RemoveFromGroup(ActiveDirectoryGroup Group)
		{
			return RemoveFromGroup(Group.Path);
		}

		/// <summary>
		/// Gets a generic List array of inherrited Group Paths
		/// </summary>
		/// <returns>Array of Group Paths</returns>
		public static List<string> GetPathsOfGroups(string UserPath, string LogonUsername, string LogonPassword, AuthenticationTypes LogonAuthType)
		{
			return GetPathsOfGroups(new ActiveDirectoryUser(UserPath, LogonUsername, LogonPassword, LogonAuthType));
		}

		public static List<string> GetPathsOfGroups(ActiveDirectoryUser User)
		{
			List<string> grouppaths = new List<string>(Array.ConvertAll<object, string>(User.GetProperties("memberOf"), Convert.ToString));
			// create a unicode valid path
			for (int i = 0; i < grouppaths.Count; i++)
			{
				string path = grouppaths[i];

				// Takes the value of the first RDN, up to the first comma, and makes it valid for
				// display. The rest of the DN is kept unchanged. A DN without a comma makes
				// Substring throw.
				int DNBegin = path.IndexOf('=') + 1;
				string pre = path.Substring(0, DNBegin - 1);
				int DNSpecialStart = path.IndexOf(',');
				string DNValue = path.Substring(DNBegin, DNSpecialStart - DNBegin);
				string DNPost = path.Substring(DNSpecialStart);
				grouppaths[i] = pre + "=" + MakeDisplayNameValid(DNValue) + DNPost;

			}
			return grouppaths;
		}

		public List<string> GetPathsOfGroups()
		{
			return GetPathsOfGroups(this);
		}

		public List<ActiveDirectoryGroup> Groups
		{
			get
			{
				List<ActiveDirectoryGroup> tmpGroups = new List<ActiveDirectoryGroup>();
				List<string> groups = GetPathsOfGroups(this);
				foreach (string s in groups)
				{
					// memberOf holds bare DNs, so the server of this user is put in front to make
					// paths that can be bound.
					tmpGroups.Add(new ActiveDirectoryGroup("LDAP://" + Server + "/" + s,
						_LogonCredentials.UserName, _LogonCredentials.Password, _LogonCredentials.AuthenticationType));
				}
				return tmpGroups;
			}
		}

		public static string GetPrimaryGroup(DirectoryEntry user, string LogonServer, string LogonUsername, string LogonPassword, AuthenticationTypes LogonAuthType)
		{
			int pgid = (int)user.Properties["primaryGroupID"][0];
			byte[] user_sid = (byte[])user.Properties["objectSid"][0];

			// The primary group's SID is the user's SID with its last 4 bytes (the RID) replaced
			// by primaryGroupID. The byte array returned by the directory is changed in place.
			byte[] pgsid = BuildPrimaryGroupSID(user_sid, pgid);

			String pgSidFilter = BuildOctetString(pgsid);

			// The hex SID is bound with the <SID=...> syntax, so no search is needed.
			String directoryPath = string.Format("LDAP://" + LogonServer + "/<SID={0}>", pgSidFilter);
			using (DirectoryEntry my_primary_group = new DirectoryEntry(directoryPath, LogonUsername, LogonPassword, LogonAuthType))
			{
				return (string)my_primary_group.Properties["distinguishedName"].Value;
			}
		}

		public string GetPrimaryGroup()
		{
			return GetPrimaryGroup(DirectoryEntry, Server, _LogonCredentials.UserName, _LogonCredentials.Password, _LogonCredentials.AuthenticationType);
		}

		private static byte[] BuildPrimaryGroupSID(byte[] userSid, int primaryGroupId)
		{
			byte[] pgid = BitConverter.GetBytes(primaryGroupId);
			for (int i = 0; i < pgid.Length; i++)
				userSid.SetValue(pgid[i], userSid.Length - (pgid.Length - i));
			return (userSid);
		}

		private static string BuildOctetString(byte[] bytes)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < bytes.Length; i++)
			{
				sb.AppendFormat("{0}", bytes[i].ToString("X2"));
			}
			return (sb.ToString());
		}

		public static bool Delete(string UserPath, string LogonUsername, string LogonPassword, AuthenticationTypes LogonAuthType)
		{
			return Delete(new ActiveDirectoryUser(UserPath, LogonUsername, LogonPassword, LogonAuthType));
		}

		public static bool Delete(ActiveDirectoryUser User)
		{
			try
			{
				// The user is removed through its parent container, which is bound with the user's
				// own server and credentials.
				DirectoryEntry de = new DirectoryEntry("LDAP://" + User.Server + "/" + User.OU,
					User.LogonCredentials.UserName, User.LogonCredentials.Password, User.LogonCredentials.AuthenticationType);
				de.Children.Remove(User.DirectoryEntry);
				de.CommitChanges();
				de.Close();
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		public bool Delete()
		{
			return Delete(this);
		}

		public static ActiveDirectoryUser FindUser(string Username, string RootOU, string LogonUsername, string LogonPassword, AuthenticationTypes LogonAuthType)
		{
			string FQDN = GetUserNameFQDN(Username, RootOU, LogonUsername, LogonPassword, LogonAuthType);
			if (!string.IsNullOrEmpty(FQDN))
			{
				return new ActiveDirectoryUser(FQDN, LogonUsername, LogonPassword, LogonAuthType);
			}
			return null;
		}

		public static ActiveDirectoryUser FindUser(string[] AttributeNames, string[] AttributeValues, string RootOU, string LogonUsername, string LogonPassword, AuthenticationTypes LogonAuthType)
		{
			ActiveDirectoryObject ADObject = Find(RootOU, AttributeNames, AttributeValues, LogonUsername, LogonPassword, LogonAuthType);

			if (ADObject != null)
			{
				try
				{
					// A match that is not a person makes the constructor throw, and the result is
					// then null.
					return new ActiveDirectoryUser(ADObject.Path, LogonUsername, LogonPassword, LogonAuthType);
				}
				catch (Exception)
				{
				}
			}

			return null;
		}

		public static string GetUserNameFQDN(string Username, string RootOU, string LogonUsername, string LogonPassword, AuthenticationTypes LogonAuthType)
		{
			return GetFQDN(Username, RootOU, "user", "person", LogonUsername, LogonPassword, LogonAuthType);
		}

		#region Custom Fields

		public string AccountName
		{
			get
			{
				return GetProperty("sAMAccountName").ToString();
			}
			set
			{
				// An empty string is stored as null, which clears the attribute. The other string
				// setters below follow the same rule.
				SetProperty("sAMAccountName", string.IsNullOrEmpty(value) ? null : value);
			}
		}

		public string FirstName
		{
			get
			{
				return GetProperty("givenName").ToString();
			}
			set
			{
				SetProperty("givenName", string.IsNullOrEmpty(value) ? null : value);
			}
		}

		public string LastName
		{
			get
			{
				return GetProperty("sn").ToString();
			}
			set
			{
				SetProperty("sn", string.IsNullOrEmpty(value) ? null : value);
			}
		}

		public string Initials
		{
			get
			{
				return GetProperty("initials").ToString();
			}
			set
			{
				SetProperty("initials", string.IsNullOrEmpty(value) ? null : value);
			}
		}

		public string Description
		{
			get
			{
				return GetProperty("description").ToString();
			}
			set
			{
				SetProperty("description", string.IsNullOrEmpty(value) ? null : value);
			}
		}

		public string UserPrincipalName
		{
			get
			{
				return GetProperty("userPrincipalName").ToString();
			}
			set
			{
				SetProperty("userPrincipalName", string.IsNullOrEmpty(value) ? null : value);
			}
		}

		public int UserAccountControl
		{
			get
			{
				return GetProperty("userAccountControl").ToInt32();
			}
			set
			{
				SetProperty("userAccountControl", value);
			}
		}

		public string ProfilePath
		{
			get
			{
				return GetProperty("profilePath").ToString();
			}
			set
			{
				SetProperty("profilePath", string.IsNullOrEmpty(value) ? null : value);
			}
		}

		public string ScriptPath
		{
			get
			{
				return GetProperty("scriptPath").ToString();
			}
			set
			{
				SetProperty("scriptPath", (string.IsNullOrEmpty(value)) ? null : value);
			}
		}

		public string HomeDirectory
		{
			get
			{
				return GetProperty("homeDirectory").ToString();
			}
			set
			{
				SetProperty("homeDirectory", string.IsNullOrEmpty(value) ? null : value);
			}
		}

		public string HomeDrive
		{
			get
			{
				return GetProperty("homeDrive").ToString();
			}
			set
			{
				SetProperty("homeDrive", string.IsNullOrEmpty(value) ? null : value);
			}
		}

		public string Email
		{
			get
			{
				return GetProperty("mail").ToString();
			}
			set
			{
				SetProperty("mail", string.IsNullOrEmpty(value) ? null : value);
			}
		}

		public string Notes
		{
			get
			{
				return GetProperty("info").ToString();
			}
			set
			{
				SetProperty("info", string.IsNullOrEmpty(value) ? null : value);
			}
		}

		public bool Enabled
		{
			get
			{
				// The account counts as enabled when the disabled bit 0x0002 is clear. If the
				// flags cannot be read as an int, the value -1 makes this return false.
				return (UserAccountControl & 0x0002) == 0;
			}
			set
			{
				int UAC = UserAccountControl;
				UAC = (value ? UAC & ~0x0002 : UAC | 0x0002);
				UserAccountControl = UAC;
			}
		}

		public TerminalServicesProperties TerminalServices
		{
			get
			{
				return terminalServices;
			}
		}

		#endregion
	}
}
