using System.DirectoryServices;
using ActiveDirectoryLibrary;
using Xunit;

// The directory is one per process and shared by every test, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SecurityTests
{
	/// <summary>
	/// The seeded directory of the stand-in, signed in to as Administrator
	/// </summary>
	internal static class Seed
	{
		public const string Root = "LDAP://localhost/DC=example,DC=com";
		public const string Users = "LDAP://localhost/CN=Users,DC=example,DC=com";
		public const string Admin = "Administrator";
		public const string Password = "Secret#2026";
		public const AuthenticationTypes Auth = AuthenticationTypes.None;
		public static readonly ActiveDirectoryCredentials Logon = new ActiveDirectoryCredentials(Admin, Password, Auth);

		/// <summary>
		/// A new user in CN=Users whose account name is its display name
		/// </summary>
		public static ActiveDirectoryUser NewUser(string Name)
		{
			return ActiveDirectoryUser.Create(Users, Name, Name, Admin, Password, Auth);
		}

		/// <summary>
		/// The object at Path, opened anew so nothing is read from an older cache
		/// </summary>
		public static ActiveDirectoryUser Fresh(ActiveDirectoryUser User)
		{
			return new ActiveDirectoryUser(User.Path, Admin, Password, Auth);
		}

		/// <summary>
		/// A new group in CN=Users whose account name is its display name without spaces
		/// </summary>
		public static ActiveDirectoryGroup NewGroup(string Name)
		{
			return ActiveDirectoryGroup.CreateGroup("localhost", Name, Name.Replace(" ", string.Empty), "CN=Users", "DC=example,DC=com", Admin, Password, Auth);
		}

		/// <summary>
		/// The group at its path, opened anew so nothing is read from an older cache
		/// </summary>
		public static ActiveDirectoryGroup Fresh(ActiveDirectoryGroup Group)
		{
			return new ActiveDirectoryGroup(Group.Path, Admin, Password, Auth);
		}

		/// <summary>
		/// A new OU below Parent
		/// </summary>
		public static ActiveDirectoryOU NewOU(string Parent, string Name)
		{
			return ActiveDirectoryOU.Create(Parent, Name, null, Admin, Password, Auth);
		}
	}
}
