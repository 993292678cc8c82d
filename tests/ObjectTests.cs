/*
 * Covers ActiveDirectoryObject, the base shared by users, groups and OUs. The tests cover binding
 * with or without credentials, the parts read from the path, attribute reads and writes, searches,
 * attribute comparison, renaming, moving, and telling an entry's kind. Most checks write through
 * one object and read through a second one opened on the same path, proving the change reached the
 * directory. Failing binds surface as DirectoryServicesCOMException, while misuse of the API
 * raises a plain Exception.
 */
using System;
using System.DirectoryServices;
using System.Linq;
using ActiveDirectoryLibrary;
using Xunit;

namespace SecurityTests
{
	/// <summary>
	/// Jobs 1, 2 and 4 to 7: any object of the directory
	/// </summary>
	public class ObjectTests
	{
		[Fact]
		public void OpensAnObjectByPathWithOrWithoutLogon()
		{
			string Path = Seed.NewUser("Job1 User").Path;
			// LogonCredentials keeps the user name of the credentials supplied by Seed.Logon.
			ActiveDirectoryObject Object = new ActiveDirectoryObject(Path, Seed.Logon);
			Assert.Equal("Job1 User", Object.Name);
			Assert.Equal("CN=Users,DC=example,DC=com", Object.OU);
			Assert.Equal("CN=Job1 User,CN=Users,DC=example,DC=com", Object.LocalPath);
			Assert.Equal(Path, Object.Path);
			Assert.Equal("localhost", Object.Server);
			Assert.Equal(Seed.Admin, Object.LogonCredentials.UserName);
			Object.DisplayName = "Job One";
			// A second object opened without credentials sees the new display name, so the setter
			// commits with no separate save call.
			Assert.Equal("Job One", new ActiveDirectoryObject(Path).DisplayName);
			// CanonicalName joins the domain components with dots, then appends the remaining RDN
			// values from outermost to innermost, separated by slashes; CN=Job1
			// User,CN=Users,DC=example,DC=com gives example.com/Users/Job1 User.
			Assert.Equal("example.com/Users/Job1 User", Object.CanonicalName);
			// For the domain root, only the domain and a trailing slash remain.
			Assert.Equal("example.com/", new ActiveDirectoryObject(Seed.Root).CanonicalName);
			Assert.Equal("example.com/Engineering/Build", new ActiveDirectoryObject("LDAP://localhost/OU=Build,OU=Engineering,DC=example,DC=com").CanonicalName);

			// A wrong password or an absent entry fails inside the constructor, not on first use.
			Assert.Throws<DirectoryServicesCOMException>(() => new ActiveDirectoryObject(Path, Seed.Admin, "wrong", Seed.Auth));
			Assert.Throws<DirectoryServicesCOMException>(() => new ActiveDirectoryObject("LDAP://localhost/CN=Nobody,CN=Users,DC=example,DC=com", Seed.Logon));
		}

		[Fact]
		public void ReadsAndWritesAttributes()
		{
			ActiveDirectoryUser User = Seed.NewUser("Job2 User");
			User.SetProperty("description", "first");
			// SetProperty takes strings, ints and longs, and these come back through ToString,
			// ToInt32 and ToInt64.
			User.SetProperty("userAccountControl", 512);
			User.SetProperty("pwdLastSet", 5L);
			ActiveDirectoryObject.SetProperty(User.DirectoryEntry, "info", "static");
			User.Set("TerminalServicesHomeDrive", "H:");

			ActiveDirectoryObject Object = new ActiveDirectoryObject(User.Path, Seed.Logon);
			Assert.Equal("first", Object.GetProperty("description").ToString());
			Assert.Equal(512, Object.GetProperty("userAccountControl").ToInt32());
			Assert.Equal(5L, Object.GetProperty(Object.DirectoryEntry, "pwdLastSet").ToInt64());
			Assert.Equal("static", Object.GetProperty("info").ToString());
			Assert.Equal("H:", Object.Get("TerminalServicesHomeDrive"));
			// An absent attribute gives a property whose Data is null, not an exception.
			Assert.Null(Object.GetProperty("missing").Data);
			// GetProperties returns every value of a multi-valued attribute in stored order, and
			// an empty array when the attribute is absent.
			Assert.Equal(new object[] { "top", "person", "organizationalPerson", "user" }, Object.GetProperties("objectClass"));
			Assert.Equal(new object[] { "first" }, Object.GetProperties("description"));
			Assert.Empty(Object.GetProperties("missing"));
			Assert.Contains("sAMAccountName", Object.GetPropertyNames().Cast<string>());
			Assert.Equal(Object.GetPropertyNames().Count, Object.GetPropertiesCount());

			// Writing an empty string removes the value, so a raw DirectoryEntry opened on the
			// path finds no description.
			Object.SetProperty("description", "");
			Assert.Empty(ActiveDirectoryObject.GetProperties(new DirectoryEntry(User.Path), "description"));
			// Invoke calls a method of the underlying directory object by name; after SetPassword,
			// that password binds as the user.
			Object.Invoke("SetPassword", "Job2#Pass");
			new ActiveDirectoryObject(User.Path, "Job2 User", "Job2#Pass", Seed.Auth);
		}

		[Fact]
		public void FindsObjectsBelowARoot()
		{
			ActiveDirectoryUser User = Seed.NewUser("Job4 User");
			ActiveDirectoryGroup Group = Seed.NewGroup("Job4 Group");

			Assert.Equal(User.Path, ActiveDirectoryObject.Find("Job4 User", Seed.Root, "user", "person", Seed.Admin, Seed.Password, Seed.Auth).Path);
			Assert.Equal(User.Path, ActiveDirectoryObject.GetFQDN("Job4 User", Seed.Root, "user", "person", Seed.Admin, Seed.Password, Seed.Auth));
			// GetFQDN gives the full LDAP path of the match, and string.Empty when nothing
			// matches.
			Assert.Equal(string.Empty, ActiveDirectoryObject.GetFQDN("Job4 Nobody", Seed.Root, "user", "person", Seed.Admin, Seed.Password, Seed.Auth));
			Assert.Equal(User.Path, ActiveDirectoryUser.GetUserNameFQDN("Job4 User", Seed.Root, Seed.Admin, Seed.Password, Seed.Auth));
			// GetUserNameFQDN finds only users, so a group's account name gives string.Empty,
			// while GetGroupFQDN finds it.
			Assert.Equal(string.Empty, ActiveDirectoryUser.GetUserNameFQDN("Job4Group", Seed.Root, Seed.Admin, Seed.Password, Seed.Auth));
			Assert.Equal(Group.Path, ActiveDirectoryGroup.GetGroupFQDN("Job4Group", Seed.Root, Seed.Admin, Seed.Password, Seed.Auth));
			Assert.Equal(User.Path, ActiveDirectoryUser.FindUser("Job4 User", Seed.Root, Seed.Admin, Seed.Password, Seed.Auth).Path);
			Assert.Null(ActiveDirectoryUser.FindUser("Job4 Nobody", Seed.Root, Seed.Admin, Seed.Password, Seed.Auth));

			string[] Names = new string[] { "sAMAccountName", "objectCategory" };
			// Attribute names and values are paired by index, and "job4 user" matching the account
			// name "Job4 User" shows that values match without regard to case.
			Assert.Equal(User.Path, ActiveDirectoryUser.FindUser(Names, new string[] { "job4 user", "person" }, Seed.Root, Seed.Admin, Seed.Password, Seed.Auth).Path);
			Assert.Equal(Group.Path, ActiveDirectoryObject.Find(Seed.Root, Names, new string[] { "Job4Group", "group" }, Seed.Admin, Seed.Password, Seed.Auth).Path);
			// FindUser keeps its restriction to users even with explicit filters, so filters that
			// match a group give null.
			Assert.Null(ActiveDirectoryUser.FindUser(Names, new string[] { "Job4Group", "group" }, Seed.Root, Seed.Admin, Seed.Password, Seed.Auth));

			// Name and value arrays of unequal length throw a plain Exception, as does a search
			// root that does not exist.
			Assert.Throws<Exception>(() => ActiveDirectoryObject.Find(Seed.Root, Names, new string[] { "Job4 User" }, Seed.Admin, Seed.Password, Seed.Auth));
			Assert.Throws<Exception>(() => ActiveDirectoryObject.Find("Job4 User", "LDAP://localhost/OU=Missing,DC=example,DC=com", "user", "person", Seed.Admin, Seed.Password, Seed.Auth));
		}

		[Fact]
		public void ComparesAnAttribute()
		{
			ActiveDirectoryUser User = Seed.NewUser("Job5 User");
			User.Description = "Compare me";
			Assert.True(ActiveDirectoryObject.CompareAttribute(User, "description", "Compare me"));
			// The comparison is case-sensitive, unlike the search filters above.
			Assert.False(ActiveDirectoryObject.CompareAttribute(User, "description", "compare me"));
			// A null expected value matches an attribute that is not set.
			Assert.True(ActiveDirectoryObject.CompareAttribute(User, "info", null));
			Assert.True(ActiveDirectoryObject.CompareAttribute("localhost", User.LocalPath, "sAMAccountName", "Job5 User", Seed.Admin, Seed.Password, Seed.Auth));
			// This form binds by server and local path; with a wrong password it returns false
			// rather than throwing.
			Assert.False(ActiveDirectoryObject.CompareAttribute("localhost", User.LocalPath, "sAMAccountName", "Job5 User", Seed.Admin, "wrong", Seed.Auth));
		}

		[Fact]
		public void RenamesAndMovesAnObject()
		{
			ActiveDirectoryUser User = Seed.NewUser("Job6 User");
			Assert.True(User.Rename("Job6 Renamed"));
			Assert.Equal("LDAP://localhost/CN=Job6 Renamed,CN=Users,DC=example,DC=com", User.Path);
			Assert.Equal("Job6 Renamed", User.Name);
			// A new name given with its own prefix is used as is, so the lower-case cn= stays in
			// the path.
			Assert.True(User.Rename("cn=Job6 Again"));
			Assert.Equal("LDAP://localhost/cn=Job6 Again,CN=Users,DC=example,DC=com", User.Path);
			// Renaming onto an existing name in the same container returns false.
			Assert.False(User.Rename("Administrator"));

			ActiveDirectoryOU OU = Seed.NewOU(Seed.Root, "Job6 OU");
			User.Move(OU.Path);
			string Moved = "LDAP://localhost/cn=Job6 Again,OU=Job6 OU,DC=example,DC=com";
			Assert.Equal(new string[] { Moved, "Job6 Again", "OU=Job6 OU,DC=example,DC=com" }, new string[] { User.Path, User.Name, User.OU });
			// Moving changes the DN but not the account name, which still holds the name given at
			// creation.
			Assert.Equal("Job6 User", new ActiveDirectoryUser(Moved, Seed.Admin, Seed.Password, Seed.Auth).AccountName);
			// The static Move takes the object's path and the destination container; afterwards
			// the OU is empty.
			ActiveDirectoryObject.Move(Moved, Seed.Users, Seed.Admin, Seed.Password, Seed.Auth);
			Assert.Empty(OU.GetPathsOfChildren());
			// The upper-case CN= path opens the entry written as cn=, so the DN is matched without
			// regard to case.
			new ActiveDirectoryUser("LDAP://localhost/CN=Job6 Again,CN=Users,DC=example,DC=com", Seed.Admin, Seed.Password, Seed.Auth);
		}

		[Fact]
		public void TellsAnEntrysKind()
		{
			Assert.Equal(Category.User, new ActiveDirectoryObject(Seed.NewUser("Job7 User").Path).Category);
			Assert.Equal(Category.Group, ActiveDirectoryObject.GetCategory(Seed.NewGroup("Job7 Group").DirectoryEntry));
			Assert.Equal(Category.OU, Seed.NewOU(Seed.Root, "Job7 OU").Category);
			Assert.Equal(Category.Computer, ActiveDirectoryObject.GetCategory(new DirectoryEntry("LDAP://localhost/CN=WS01,CN=Computers,DC=example,DC=com")));
			// A plain container such as CN=Users gives Unknown, as does an entry that does not
			// exist, rather than an error.
			Assert.Equal(Category.Unknown, new ActiveDirectoryObject(Seed.Users).Category);
			Assert.Equal(Category.Unknown, ActiveDirectoryObject.GetCategory(new DirectoryEntry("LDAP://localhost/CN=Nobody,DC=example,DC=com")));
		}
	}
}
