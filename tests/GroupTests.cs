/*
 * Exercises the group API end to end against the seeded directory. It covers creating groups of
 * two kinds, the name lookup that returns an existing group instead of making a duplicate, and the
 * null result for a missing container. It also checks property round trips, and the Exists and
 * constructor checks that tell groups apart from users and plain containers. Values are read back
 * through Seed.Fresh or the directory rather than from the object that wrote them.
 */
using System;
using ActiveDirectoryLibrary;
using Xunit;

namespace SecurityTests
{
	/// <summary>
	/// Job 17: groups
	/// </summary>
	public class GroupTests
	{
		[Fact]
		public void CreatesAndDescribesAGroup()
		{
			ActiveDirectoryGroup Local = Seed.NewGroup("Job17 Local");
			// groupType is a signed 32-bit attribute, so a value with the high bit set reads back
			// negative; unchecked lets the hex literal be cast to int for the comparison.
			Assert.Equal(unchecked((int)0x80000004), Local.GetProperty("groupType").ToInt32());
			ActiveDirectoryGroup Global = ActiveDirectoryGroup.CreateGroup("localhost", "Job17 Global", "Job17Global", "CN=Users", "DC=example,DC=com",
				ActiveDirectoryGroup.GroupType.GlobalGroup, false, Seed.Admin, Seed.Password, Seed.Auth);
			// The global group is expected to come back as 2, with no high bit, matching the false
			// passed at creation.
			Assert.Equal(2, Global.GetProperty("groupType").ToInt32());
			Assert.Equal("Job17Global", Global.AccountName);
			// Creating with a name that already exists hands back the existing group: the same
			// path, and its original account name rather than "Other".
			ActiveDirectoryGroup Again = ActiveDirectoryGroup.CreateGroup("localhost", "Job17 Local", "Other", "CN=Users", "DC=example,DC=com", Seed.Admin, Seed.Password, Seed.Auth);
			Assert.Equal(Local.Path, Again.Path);
			Assert.Equal("Job17Local", Again.AccountName);
			// A parent container that does not exist makes CreateGroup return null rather than
			// throw.
			Assert.Null(ActiveDirectoryGroup.CreateGroup("localhost", "Job17 Lost", "Job17Lost", "OU=Missing", "DC=example,DC=com", Seed.Admin, Seed.Password, Seed.Auth));

			Global.AccountName = "Job17Renamed";
			Global.Description = "Seventeenth job";
			Global.Email = "job17@example.org";
			Global.Notes = "Notes";
			Assert.Equal(new string[] { "Job17Renamed", "Seventeenth job", "job17@example.org", "Notes" },
				new string[] { Seed.Fresh(Global).AccountName, Seed.Fresh(Global).Description, Seed.Fresh(Global).Email, Seed.Fresh(Global).Notes });
			// Assigning an empty string clears the attribute, so the re-read value is null, not
			// "".
			Global.Description = "";
			Assert.Null(Seed.Fresh(Global).Description);

			Assert.True(ActiveDirectoryGroup.Exists(Global.Path, Seed.Logon));
			string UserPath = Seed.NewUser("Job17 User").Path;
			Assert.False(ActiveDirectoryGroup.Exists(UserPath, Seed.Logon));
			Assert.False(ActiveDirectoryGroup.Exists("LDAP://localhost/CN=Job17 Lost,CN=Users,DC=example,DC=com", Seed.Logon));
			// Opening a user path or a plain container as a group throws a generic Exception, so
			// the constructor checks the kind of entry.
			Assert.Throws<Exception>(() => new ActiveDirectoryGroup(UserPath, Seed.Admin, Seed.Password, Seed.Auth));
			Assert.Throws<Exception>(() => new ActiveDirectoryGroup(Seed.Users));
		}
	}
}
