/*
 * Drives ActiveDirectoryOU through its life: opening by path with each credential form, creating
 * with trimmed names, and looking up relative names. It also lists typed children, adds and
 * removes children, and renames and deletes OUs. Each test makes its own OU under the domain root
 * and builds on it step by step. Later lookups depend on earlier creates and renames, so the order
 * of steps matters.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices;
using ActiveDirectoryLibrary;
using Xunit;

namespace SecurityTests
{
	/// <summary>
	/// Jobs 20 to 22: organizational units
	/// </summary>
	public class OUTests
	{
		[Fact]
		public void OpensCreatesAndLooksUpOUs()
		{
			// Leading and trailing spaces are trimmed before the OU= path is formed.
			ActiveDirectoryOU OU = Seed.NewOU(Seed.Root, " Job20 OU ");
			Assert.Equal("LDAP://localhost/OU=Job20 OU,DC=example,DC=com", OU.Path);
			Seed.NewOU(OU.Path, "Job20 Child");
			new ActiveDirectoryOU(OU.Path).CheckIsOU();
			new ActiveDirectoryOU(Seed.Users, Seed.Logon);
			new ActiveDirectoryOU(Seed.Root, Seed.Admin, Seed.Password, Seed.Auth);
			// A user path is refused by the OU constructor with a generic Exception.
			Assert.Throws<Exception>(() => new ActiveDirectoryOU("LDAP://localhost/CN=Administrator,CN=Users,DC=example,DC=com", Seed.Logon));
			// Creating an OU whose name already exists surfaces the directory's own
			// DirectoryServicesCOMException, not a null or false.
			Assert.Throws<DirectoryServicesCOMException>(() => Seed.NewOU(Seed.Root, "Job20 OU"));

			// Exists accepts a name with or without its "OU=" prefix, or a chain such as
			// "Child,OU=Parent", resolved below the given root.
			Assert.True(ActiveDirectoryOU.Exists("Job20 OU", Seed.Root));
			// A bare name is found even when it sits deeper than the root's direct children, as
			// Job20 Child does.
			Assert.True(ActiveDirectoryOU.Exists("OU=Job20 Child", Seed.Root, Seed.Admin, Seed.Password, Seed.Auth));
			Assert.True(ActiveDirectoryOU.Exists("Job20 Child,OU=Job20 OU", Seed.Root, Seed.Admin, Seed.Password, Seed.Auth));
			Assert.True(ActiveDirectoryOU.Exists("Build,OU=Engineering", Seed.Root));
			// With a chain given, the whole chain must match the real nesting, and Job20 Child is
			// not below Engineering.
			Assert.False(ActiveDirectoryOU.Exists("Job20 Child,OU=Engineering", Seed.Root));
			Assert.False(ActiveDirectoryOU.Exists("Job20 Missing", Seed.Root));
			// An empty name is reported as absent rather than matching the root itself.
			Assert.False(ActiveDirectoryOU.Exists(string.Empty, Seed.Root));
		}

		[Fact]
		public void ListsAddsAndRemovesChildren()
		{
			ActiveDirectoryOU OU = Seed.NewOU(Seed.Root, "Job21 OU");
			ActiveDirectoryOU Sub = OU.AddChildOU("Job21 Sub");
			ActiveDirectoryUser User = ActiveDirectoryUser.Create(OU.Path, "Job21 User", "Job21User", Seed.Admin, Seed.Password, Seed.Auth);
			ActiveDirectoryGroup Group = ActiveDirectoryGroup.CreateGroup("localhost", "Job21 Group", "Job21Group", "OU=Job21 OU", "DC=example,DC=com", Seed.Admin, Seed.Password, Seed.Auth);

			// Children are expected in creation order: sub-OU, then user, then group.
			List<string> Expected = new List<string> { Sub.LocalPath, User.LocalPath, Group.LocalPath };
			Assert.Equal(Expected, OU.GetPathsOfChildren());
			Assert.Equal(Expected, ActiveDirectoryOU.GetPathsOfChildren(OU));
			List<ActiveDirectoryObject> Children = OU.Children;
			Assert.IsType<ActiveDirectoryOU>(Children[0]);
			Assert.IsType<ActiveDirectoryUser>(Children[1]);
			Assert.IsType<ActiveDirectoryGroup>(Children[2]);
			// Objects built by Children carry the parent OU's logon credentials.
			Assert.Equal(Seed.Admin, Children[1].LogonCredentials.UserName);

			Assert.Equal(Sub.Path, OU.Find("Job21 Sub").Path);
			Assert.Equal(Sub.Path, OU.FindChildOU("Job21 Sub").Path);
			// FindChildOU and Find return null for an unknown name rather than throwing.
			Assert.Null(OU.FindChildOU("Job21 Missing"));
			Assert.Null(OU.Find("Job21 Missing"));
			Assert.Equal(OU.Path, Sub.Parent.Path);
			Assert.Equal(Seed.Root, OU.Parent.Path);

			OU.RemoveChild(User.Path);
			ActiveDirectoryOU.RemoveChild(OU.Path, Group.Path, Seed.Admin, Seed.Password, Seed.Auth);
			Assert.Equal(new List<string> { Sub.LocalPath }, OU.GetPathsOfChildren());
			Sub.AddChildOU("Job21 Leaf");
			// An OU that still holds a child cannot be removed through RemoveChild, and the
			// directory refuses with DirectoryServicesCOMException.
			Assert.Throws<DirectoryServicesCOMException>(() => OU.RemoveChild(Sub.Path));
		}

		[Fact]
		public void RenamesAndDeletesOUs()
		{
			ActiveDirectoryOU OU = Seed.NewOU(Seed.Root, "Job22 OU");
			OU.AddChildOU("Job22 Inner");
			// Renaming updates Path and Name in place, and the child OU moves with its renamed
			// parent.
			Assert.True(OU.Rename("Job22 Renamed"));
			Assert.Equal("LDAP://localhost/OU=Job22 Renamed,DC=example,DC=com", OU.Path);
			Assert.Equal("Job22 Renamed", OU.Name);
			Assert.True(ActiveDirectoryOU.Exists("Job22 Inner,OU=Job22 Renamed", Seed.Root));
			// Renaming onto the name of an existing OU such as Sales returns false instead of
			// throwing.
			Assert.False(OU.Rename("Sales"));

			Assert.True(ActiveDirectoryOU.Delete(Seed.NewOU(Seed.Root, "Job22 Other")));
			Assert.False(ActiveDirectoryOU.Exists("Job22 Other", Seed.Root));
			// Delete succeeds on an OU that has a child and takes the child with it, unlike
			// RemoveChild; a second Delete on the same object returns false.
			Assert.True(OU.Delete());
			Assert.False(ActiveDirectoryOU.Exists("Job22 Renamed", Seed.Root));
			Assert.False(ActiveDirectoryOU.Exists("Job22 Inner", Seed.Root));
			Assert.False(OU.Delete());
		}
	}
}
