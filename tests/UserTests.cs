/*
 * Exercises user accounts from creation to deletion. It covers name handling, passwords, the
 * userAccountControl bits behind Enabled and must-change-password, the right to change the
 * password, lockout, and the profile and Terminal Services fields. Checks go through the
 * directory, either reading back through Seed.Fresh or binding as the user. A bind only succeeds
 * when the account is enabled, unlocked and given the right password. The userAccountControl
 * numbers are bit sums: 512 normal account, 32 password not required, 2 disabled, 65536 password
 * never expires.
 */
using System.Collections.Generic;
using System.DirectoryServices;
using ActiveDirectoryLibrary;
using Xunit;

namespace SecurityTests
{
	/// <summary>
	/// Jobs 8 to 12 and 14 to 16: user accounts
	/// </summary>
	public class UserTests
	{
		[Fact]
		public void CreatesAndLooksUpAUser()
		{
			// The display name is trimmed for the CN, and the account name is cut to its first 20
			// characters, so "job8-user-with-a-long-name" becomes "job8-user-with-a-lon".
			ActiveDirectoryUser User = ActiveDirectoryUser.Create(Seed.Users, " Job8 User ", "job8-user-with-a-long-name", Seed.Admin, Seed.Password, Seed.Auth);
			Assert.Equal("LDAP://localhost/CN=Job8 User,CN=Users,DC=example,DC=com", User.Path);
			Assert.Equal("job8-user-with-a-lon", User.AccountName);
			Assert.True(ActiveDirectoryUser.Exists("job8-user-with-a-lon", Seed.Root, Seed.Admin, Seed.Password, Seed.Auth));

			// SetUsername trims as well, and the old account name stops matching.
			User.SetUsername(" job8 ");
			Assert.True(ActiveDirectoryUser.Exists("job8", Seed.Root));
			Assert.False(ActiveDirectoryUser.Exists("job8-user-with-a-lon", Seed.Root));
			// The computer account WS01$ is not reported by Exists.
			Assert.False(ActiveDirectoryUser.Exists("WS01$", Seed.Root));
			// A second user with the same CN in the same container is refused with
			// DirectoryServicesCOMException.
			Assert.Throws<DirectoryServicesCOMException>(() => ActiveDirectoryUser.Create(Seed.Users, "Job8 User", "other", Seed.Admin, Seed.Password, Seed.Auth));
		}

		[Fact]
		public void SetsPasswords()
		{
			ActiveDirectoryUser User = Seed.NewUser("Job9 User");
			// A newly seeded user starts with must-change-password set.
			Assert.True(User.ChangePasswordAtNextLogon);
			User.Enabled = true;
			Assert.True(User.SetPassword("Job9#Pass1"));
			// A password the directory rejects makes SetPassword return false rather than throw.
			Assert.False(User.SetPassword("short"));
			Assert.True(ActiveDirectoryUser.SetPassword(User, "Job9#Pass2"));
			Assert.True(ActiveDirectoryUser.SetPassword(User.Path, Seed.Admin, Seed.Password, Seed.Auth, "Job9#Pass3"));
			new ActiveDirectoryObject(User.Path, "EXAMPLE\\Job9 User", "Job9#Pass3", Seed.Auth);
			Assert.Throws<DirectoryServicesCOMException>(() => new ActiveDirectoryObject(User.Path, "Job9 User", "Job9#Pass1", Seed.Auth));
			// Setting the password from an admin session clears must-change-password.
			Assert.False(Seed.Fresh(User).ChangePasswordAtNextLogon);

			Assert.True(User.SetChangePasswordAtNextLogon());
			Assert.True(Seed.Fresh(User).ChangePasswordAtNextLogon);
			// 0x800000 is the password-expired bit of userAccountControl, expected set along with
			// must-change-password.
			Assert.Equal(0x800000, Seed.Fresh(User).UserAccountControl & 0x800000);
			User.SetPassword("Job9#Pass4");
			// Any later SetPassword clears the flag again, so SetChangePasswordAtNextLogon must
			// come after it when the flag should stay.
			Assert.False(Seed.Fresh(User).ChangePasswordAtNextLogon);
			Assert.True(ActiveDirectoryUser.SetChangePasswordAtNextLogon(Seed.Fresh(User).DirectoryEntry));
			Assert.True(Seed.Fresh(User).ChangePasswordAtNextLogon);
		}

		[Fact]
		public void EnablesAndDisablesAUser()
		{
			ActiveDirectoryUser User = Seed.NewUser("Job10 User");
			User.SetPassword("Job10#Pass");
			Assert.False(User.Enabled);
			// Seeded users start disabled: 512 + 32 + 2 = 546.
			Assert.Equal(546, User.UserAccountControl);
			// A disabled account cannot bind, even with the right password.
			Assert.Throws<DirectoryServicesCOMException>(() => new ActiveDirectoryObject(User.Path, "Job10 User", "Job10#Pass", Seed.Auth));

			Assert.True(ActiveDirectoryUser.Enable(User, true));
			// Enabling clears only the disabled bit: 546 − 2 = 544.
			Assert.Equal(544, Seed.Fresh(User).UserAccountControl);
			new ActiveDirectoryObject(User.Path, "Job10 User", "Job10#Pass", Seed.Auth);
			Assert.True(ActiveDirectoryUser.Enable(User.DirectoryEntry, false));
			Assert.False(Seed.Fresh(User).Enabled);
			// Enable has forms for the object, a raw entry, a path with default credentials and a
			// path with explicit ones; each returns true and commits.
			Assert.True(ActiveDirectoryUser.Enable(User.Path, true));
			Assert.True(Seed.Fresh(User).Enabled);
			Assert.True(ActiveDirectoryUser.Enable(User.Path, Seed.Admin, Seed.Password, Seed.Auth, false));
			Assert.False(Seed.Fresh(User).Enabled);
			ActiveDirectoryUser Fresh = Seed.Fresh(User);
			Fresh.Enabled = true;
			Assert.Equal(544, Seed.Fresh(User).UserAccountControl);
			// 66048 is 512 + 65536, with no disabled bit, so Enabled reads true.
			Fresh.UserAccountControl = 66048;
			Assert.True(Seed.Fresh(User).Enabled);
		}

		[Fact]
		public void AllowsOrDeniesChangingThePassword()
		{
			ActiveDirectoryUser User = Seed.NewUser("Job11 User");
			Assert.True(User.CanChangePassword());
			// AllowChangePassword commits at once, so a separate object reads the new setting.
			User.AllowChangePassword(false);
			Assert.False(ActiveDirectoryUser.CanChangePassword(Seed.Fresh(User).DirectoryEntry));
			ActiveDirectoryUser.AllowChangePassword(User.DirectoryEntry, true);
			Assert.True(Seed.Fresh(User).CanChangePassword());
			Seed.Fresh(User).AllowChangePassword(false);
			Assert.False(Seed.Fresh(User).CanChangePassword());
		}

		[Fact]
		public void TellsAndClearsTheLockState()
		{
			// The seeded Locked Out account reports locked, and its bind fails.
			Assert.True(new ActiveDirectoryUser("LDAP://localhost/CN=Locked Out,CN=Users,DC=example,DC=com", Seed.Admin, Seed.Password, Seed.Auth).IsLocked());
			Assert.Throws<DirectoryServicesCOMException>(() => new ActiveDirectoryObject(Seed.Root, "locked", "Locked#2026", Seed.Auth));

			ActiveDirectoryUser User = Seed.NewUser("Job12 User");
			User.SetPassword("Job12#Pass");
			User.Enabled = true;
			Assert.False(User.IsLocked());
			// Any nonzero lockoutTime counts as locked, and binding fails while it is set.
			User.SetProperty("lockoutTime", 134100000000000000L);
			Assert.True(ActiveDirectoryUser.IsLocked(Seed.Fresh(User).DirectoryEntry));
			Assert.Throws<DirectoryServicesCOMException>(() => new ActiveDirectoryObject(User.Path, "Job12 User", "Job12#Pass", Seed.Auth));
			User.Unlock();
			Assert.False(Seed.Fresh(User).IsLocked());
			// The bind after Unlock uses a lower-case user name, so the name is matched without
			// regard to case.
			new ActiveDirectoryObject(User.Path, "job12 user", "Job12#Pass", Seed.Auth);

			User.SetProperty("lockoutTime", 134100000000000000L);
			// The static Unlock on a raw entry also commits.
			ActiveDirectoryUser.Unlock(Seed.Fresh(User).DirectoryEntry);
			Assert.False(Seed.Fresh(User).IsLocked());
		}

		[Fact]
		public void DeletesAUser()
		{
			ActiveDirectoryUser First = Seed.NewUser("Job14 First");
			ActiveDirectoryUser Second = Seed.NewUser("Job14 Second");
			ActiveDirectoryUser Third = Seed.NewUser("Job14 Third");
			ActiveDirectoryGroup Group = Seed.NewGroup("Job14 Group");
			// First joins a group before deletion, so the test can check that deleting also drops
			// it from the member list.
			Assert.True(First.AddToGroup(Group.Path));
			Assert.True(First.Delete());
			Assert.True(ActiveDirectoryUser.Delete(Second));
			Assert.True(ActiveDirectoryUser.Delete(Third.Path, Seed.Admin, Seed.Password, Seed.Auth));
			Assert.False(ActiveDirectoryUser.Exists("Job14 First", Seed.Root));
			Assert.False(ActiveDirectoryUser.Exists("Job14 Second", Seed.Root));
			Assert.False(ActiveDirectoryUser.Exists("Job14 Third", Seed.Root));
			Assert.Empty(ActiveDirectoryGroup.GetPathsOfMembers(Seed.Fresh(Group)));
			// Delete on an already deleted object returns false, while the static path form throws
			// DirectoryServicesCOMException.
			Assert.False(First.Delete());
			Assert.Throws<DirectoryServicesCOMException>(() => ActiveDirectoryUser.Delete(Third.Path, Seed.Admin, Seed.Password, Seed.Auth));
		}

		[Fact]
		public void KeepsProfileFields()
		{
			ActiveDirectoryUser User = Seed.NewUser("Job15 User");
			User.AccountName = "job15";
			User.FirstName = "Job";
			User.LastName = "Fifteen";
			User.Initials = "J";
			User.Description = "Fifteenth job";
			User.UserPrincipalName = "job15@example.com";
			User.ProfilePath = "\\\\server\\profiles\\job15";
			User.ScriptPath = "logon.cmd";
			User.HomeDirectory = "\\\\server\\home\\job15";
			User.HomeDrive = "H:";
			User.Email = "job15@example.org";
			User.Notes = "Notes";

			ActiveDirectoryUser Fresh = Seed.Fresh(User);
			// Keys are the stored LDAP attributes behind each property, such as givenName for
			// FirstName, sn for LastName, mail for Email and info for Notes.
			Dictionary<string, string> Expected = new Dictionary<string, string>
			{
				{ "sAMAccountName", "job15" }, { "givenName", "Job" }, { "sn", "Fifteen" }, { "initials", "J" },
				{ "description", "Fifteenth job" }, { "userPrincipalName", "job15@example.com" }, { "profilePath", User.ProfilePath },
				{ "scriptPath", "logon.cmd" }, { "homeDirectory", User.HomeDirectory }, { "homeDrive", "H:" }, { "mail", "job15@example.org" }, { "info", "Notes" }
			};
			foreach (KeyValuePair<string, string> Pair in Expected)
				Assert.Equal(Pair.Value, Fresh.GetProperty(Pair.Key).ToString());
			Assert.Equal(new string[] { "job15", "Job", "Fifteen", "J", "Fifteenth job", "job15@example.com", "\\\\server\\profiles\\job15", "logon.cmd", "\\\\server\\home\\job15", "H:", "job15@example.org", "Notes" },
				new string[] { Fresh.AccountName, Fresh.FirstName, Fresh.LastName, Fresh.Initials, Fresh.Description, Fresh.UserPrincipalName, Fresh.ProfilePath, Fresh.ScriptPath, Fresh.HomeDirectory, Fresh.HomeDrive, Fresh.Email, Fresh.Notes });

			// An empty string and null both clear the attribute, and the getters then return null.
			Fresh.Notes = "";
			Fresh.Email = null;
			Fresh.FirstName = "";
			Assert.Null(Seed.Fresh(User).Notes);
			Assert.Null(Seed.Fresh(User).Email);
			Assert.Null(Seed.Fresh(User).FirstName);
		}

		[Fact]
		public void KeepsTerminalServicesSettings()
		{
			ActiveDirectoryUser User = Seed.NewUser("Job16 User");
			// A new user has no Terminal Services profile path, and AllowLogon starts false.
			Assert.Null(User.TerminalServices.ProfilePath);
			Assert.False(User.TerminalServices.AllowLogon);
			User.TerminalServices.ProfilePath = "\\\\server\\ts\\job16";
			User.TerminalServices.HomeDirectory = "\\\\server\\tshome\\job16";
			User.TerminalServices.HomeDrive = "T:";
			User.TerminalServices.AllowLogon = true;

			TerminalServicesProperties Fresh = Seed.Fresh(User).TerminalServices;
			Assert.Equal("\\\\server\\ts\\job16", Fresh.ProfilePath);
			Assert.Equal("\\\\server\\tshome\\job16", Fresh.HomeDirectory);
			Assert.Equal("T:", Fresh.HomeDrive);
			Assert.True(Fresh.AllowLogon);
			// Each Terminal Services setter writes through at once, and null removes the profile
			// path.
			Fresh.AllowLogon = false;
			Fresh.ProfilePath = null;
			Assert.False(Seed.Fresh(User).TerminalServices.AllowLogon);
			Assert.Null(Seed.Fresh(User).TerminalServices.ProfilePath);
		}
	}
}
