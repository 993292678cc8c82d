/*
 * Covers membership from both sides: a user's groups, a group's parent groups and its members. The
 * add and remove calls are tried in their instance, path and static forms. Each test builds fresh
 * objects through Seed, links them, then compares ordered lists of local paths, the DN without the
 * LDAP prefix and server. Removal calls are expected to return true even when they repeat a link
 * already removed.
 */
using System.Collections.Generic;
using ActiveDirectoryLibrary;
using Xunit;

namespace SecurityTests
{
	/// <summary>
	/// Jobs 13, 18 and 19: group membership of users and groups
	/// </summary>
	public class MembershipTests
	{
		/// <summary>
		/// Maps any mix of users, groups and OUs to their LocalPath strings in argument order, so
		/// expected lists compare directly with the GetPathsOf results.
		/// </summary>
		private static List<string> LocalPaths(params ActiveDirectoryObject[] Objects)
		{
			return new List<ActiveDirectoryObject>(Objects).ConvertAll(Object => Object.LocalPath);
		}

		[Fact]
		public void KeepsAUsersGroups()
		{
			ActiveDirectoryUser User = Seed.NewUser("Job13 User");
			ActiveDirectoryGroup First = Seed.NewGroup("Job13 First"), Second = Seed.NewGroup("Job13 Second"), Third = Seed.NewGroup("Job13 Third");
			Assert.True(User.AddToGroup(First));
			Assert.True(User.AddToGroup(Second.Path));
			Assert.True(ActiveDirectoryUser.AddUserToGroup(User.LocalPath, Third.Path, Seed.Admin, Seed.Password, Seed.Auth));
			// Adding the user to First a second time still returns true, and the list below shows
			// First only once.
			Assert.True(User.AddToGroup(First));

			List<string> All = LocalPaths(First, Second, Third);
			// The expected order is the order in which the groups were joined.
			Assert.Equal(All, ActiveDirectoryUser.GetPathsOfGroups(User.Path, Seed.Admin, Seed.Password, Seed.Auth));
			Assert.Equal(All, ActiveDirectoryUser.GetPathsOfGroups(Seed.Fresh(User)));
			Assert.Equal(All, Seed.Fresh(User).GetPathsOfGroups());
			Assert.Equal(LocalPaths(First, Second, Third), LocalPaths(Seed.Fresh(User).Groups.ToArray()));

			Assert.True(User.RemoveFromGroup(First));
			Assert.True(User.RemoveFromGroup(Second.Path));
			Assert.True(ActiveDirectoryUser.RemoveFromGroup(User.LocalPath, Third.Path, Seed.Admin, Seed.Password, Seed.Auth));
			// Third was already removed by the static call above, yet removing it again is
			// expected to return true.
			Assert.True(User.RemoveFromGroup(Third));
			Assert.Empty(Seed.Fresh(User).GetPathsOfGroups());

			// The primary group is kept apart from the group list: with every joined group
			// removed, Domain Users is still returned, as a DN without the LDAP prefix.
			Assert.Equal("CN=Domain Users,CN=Users,DC=example,DC=com", User.GetPrimaryGroup());
			Assert.Equal("CN=Domain Users,CN=Users,DC=example,DC=com", ActiveDirectoryUser.GetPrimaryGroup(User.DirectoryEntry, "localhost", Seed.Admin, Seed.Password, Seed.Auth));
		}

		[Fact]
		public void ListsAGroupsMembersAndGroups()
		{
			// Inner belongs to Outer and Other and holds User, so it is checked both as a member
			// and as a container.
			ActiveDirectoryGroup Outer = Seed.NewGroup("Job18 Outer"), Other = Seed.NewGroup("Job18 Other"), Inner = Seed.NewGroup("Job18 Inner");
			ActiveDirectoryUser User = Seed.NewUser("Job18 User");
			Inner.AddToGroup(Outer);
			Inner.AddToGroup(Other);
			User.AddToGroup(Inner);
			User.AddToGroup(Outer);

			// For a group, GetPathsOfGroups and GetPathsOfMemberOfs are expected to agree, both
			// listing the groups Inner belongs to.
			List<string> Groups = LocalPaths(Outer, Other);
			Assert.Equal(Groups, ActiveDirectoryGroup.GetPathsOfGroups(Inner.Path, Seed.Admin, Seed.Password, Seed.Auth));
			Assert.Equal(Groups, ActiveDirectoryGroup.GetPathsOfGroups(Seed.Fresh(Inner)));
			Assert.Equal(Groups, ActiveDirectoryGroup.GetPathsOfMemberOfs(Inner.Path, Seed.Admin, Seed.Password, Seed.Auth));
			Assert.Equal(Groups, ActiveDirectoryGroup.GetPathsOfMemberOfs(Seed.Fresh(Inner)));
			Assert.Equal(Groups, Seed.Fresh(Inner).GetPathsOfMemberOfs());
			Assert.Equal(Groups, LocalPaths(Seed.Fresh(Inner).MemberOf.ToArray()));

			List<string> Members = LocalPaths(User);
			Assert.Equal(Members, ActiveDirectoryGroup.GetPathsOfMembers(Inner.Path, Seed.Admin, Seed.Password, Seed.Auth));
			Assert.Equal(Members, ActiveDirectoryGroup.GetPathsOfMembers(Seed.Fresh(Inner)));
			Assert.Equal(Members, Seed.Fresh(Inner).GetPathsOfMembers());
			Assert.Equal(LocalPaths(Inner), LocalPaths(Seed.Fresh(Outer).Members.ToArray()));
			// Outer was put in no group, so its MemberOf list is empty rather than null.
			Assert.Empty(Seed.Fresh(Outer).MemberOf);
		}

		[Fact]
		public void ChangesAGroupsMembership()
		{
			ActiveDirectoryGroup Group = Seed.NewGroup("Job19 Group"), Parent = Seed.NewGroup("Job19 Parent"), Other = Seed.NewGroup("Job19 Other"), Member = Seed.NewGroup("Job19 Member");
			ActiveDirectoryUser First = Seed.NewUser("Job19 First"), Second = Seed.NewUser("Job19 Second"), Third = Seed.NewUser("Job19 Third"), Fourth = Seed.NewUser("Job19 Fourth");
			// Group both belongs to Parent and Other and holds Member and four users, so one
			// object exercises both directions.
			Assert.True(Group.AddToGroup(Parent));
			Assert.True(Group.AddToGroup(Other.Path));
			// AddUserToGroup takes the user's local path first and the group path second, whereas
			// AddMemberToGroup below takes the group path first.
			Assert.True(ActiveDirectoryGroup.AddUserToGroup(First.LocalPath, Group.Path, Seed.Admin, Seed.Password, Seed.Auth));
			Assert.True(Group.AddMember(Member));
			Assert.True(Group.AddMember(Second));
			// A repeated AddMember of the same user returns true and leaves a single entry in the
			// member list.
			Assert.True(Group.AddMember(Second));
			Assert.True(Group.AddMember(Third.LocalPath));
			Assert.True(ActiveDirectoryGroup.AddMemberToGroup(Group.Path, Fourth.LocalPath, Seed.Admin, Seed.Password, Seed.Auth));
			Assert.Equal(LocalPaths(Parent, Other), Seed.Fresh(Group).GetPathsOfMemberOfs());
			// First leads the list because it was added first, and the members follow the order of
			// adding.
			Assert.Equal(LocalPaths(First, Member, Second, Third, Fourth), Seed.Fresh(Group).GetPathsOfMembers());

			Assert.True(Group.RemoveFromGroup(Parent));
			Assert.True(Group.RemoveFromGroup(Other.Path));
			// The static RemoveFromGroup takes the member first and the group second, so this
			// removes First from Group.
			Assert.True(ActiveDirectoryGroup.RemoveFromGroup(First.LocalPath, Group.Path, Seed.Admin, Seed.Password, Seed.Auth));
			Assert.True(Group.RemoveMember(Member));
			Assert.True(Group.RemoveMember(Second));
			Assert.True(Group.RemoveMember(Third.LocalPath));
			Assert.True(ActiveDirectoryGroup.RemoveMemberFromGroup(Group.Path, Fourth.LocalPath, Seed.Admin, Seed.Password, Seed.Auth));
			Assert.Empty(Seed.Fresh(Group).GetPathsOfMemberOfs());
			Assert.Empty(Seed.Fresh(Group).GetPathsOfMembers());
			// Removing Member from Group also empties Member's own MemberOf, so the link is seen
			// gone from both ends.
			Assert.Empty(Seed.Fresh(Member).GetPathsOfMemberOfs());

			// Removing a member that is already gone, and leaving a group already left, both still
			// return true.
			Assert.True(Group.RemoveMember(Second));
			Assert.True(ActiveDirectoryGroup.RemoveFromGroup(Group.LocalPath, Other.Path, Seed.Admin, Seed.Password, Seed.Auth));
		}
	}
}
