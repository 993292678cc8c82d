using System;
using System.DirectoryServices;
using System.Collections.Generic;

namespace ActiveDirectoryLibrary
{
	public class ActiveDirectoryGroup : ActiveDirectoryObject
	{
    /// <summary>
    /// Group Types
    /// </summary>
    public enum GroupType : uint
    {
      UniversalGroup = 0x00000008,
      DomainLocalGroup = 0x00000004,
      GlobalGroup = 0x00000002,
      SecurityGroup = 0x80000000
    }


    /// <summary>
    /// Constructor - Anonymous logon only
    /// </summary>
    /// <param name="Path"></param>
    public ActiveDirectoryGroup( string Path ) : base( Path )
    {
      // Found a directory user object, now check if the category is right
      if (string.Compare(GetProperty("objectCategory").ToString(), 0, "CN=Group", 0, 8, true) != 0)
        throw new Exception("Object is not a group");
    }


    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="path"></param>
    /// <param name="username"></param>
    /// <param name="password"></param>
    /// <param name="securityType"></param>
    public ActiveDirectoryGroup( string Path, string Username, string Password, AuthenticationTypes AuthType ) : base(Path, Username, Password, AuthType)
    {
      // Found a directory user object, now check if the category is right
			if ( string.Compare( GetProperty("objectCategory").ToString(), 0, "CN=Group", 0, 8, true ) != 0 )
        throw new Exception("Object is not a group");
    }
    
    /// <summary>
    /// Returns the fully qualified domain name of a group in AD by searching given credentials
    /// </summary>
    /// <param name="Username"></param>
    /// <param name="RootOU"></param>
    /// <param name="LogonUsername"></param>
    /// <param name="LogonPassword"></param>
    /// <param name="LogonAuthType"></param>
    /// <returns></returns>
    public static string GetGroupFQDN( string Username, string RootOU, string LogonUsername, string LogonPassword, AuthenticationTypes LogonAuthType )
    {
      return GetFQDN( Username, RootOU, "group", string.Empty, LogonUsername, LogonPassword, LogonAuthType );
    }


    /// <summary>
    /// Creates a new group with default properties (domain local group, and security enabled)
    /// </summary>
    /// <param name="Server"></param>
    /// <param name="DisplayName"></param>
    /// <param name="AccountName"></param>
    /// <param name="Parent"></param>
    /// <param name="ADRoot"></param>
    /// <param name="LogonUsername"></param>
    /// <param name="LogonPassword"></param>
    /// <param name="LogonAuthType"></param>
    /// <returns></returns>
    public static ActiveDirectoryGroup CreateGroup( string Server, string DisplayName, string AccountName, string Parent, string ADRoot, string LogonUsername, string LogonPassword, AuthenticationTypes LogonAuthType )
    {
      return CreateGroup( Server, DisplayName, AccountName, Parent, ADRoot, GroupType.DomainLocalGroup, true, LogonUsername, LogonPassword, LogonAuthType );
    }


    /// <summary>
    /// Creates a new group.
    /// Specify the group type (domain local, etc) and whether SecurityGroup enabled.
    /// </summary>
    /// <param name="Server"></param>
    /// <param name="DisplayName"></param>
    /// <param name="AccountName"></param>
    /// <param name="Parent"></param>
    /// <param name="ADRoot"></param>
    /// <param name="Type"></param>
    /// <param name="SecurityGroup"></param>
    /// <param name="LogonUsername"></param>
    /// <param name="LogonPassword"></param>
    /// <param name="LogonAuthType"></param>
    /// <returns></returns>
    public static ActiveDirectoryGroup CreateGroup( string Server, string DisplayName, string AccountName, string Parent, string ADRoot, GroupType Type, bool SecurityGroup, string LogonUsername, string LogonPassword, AuthenticationTypes LogonAuthType )
    {
      // Parent and ADRoot are joined with a comma, so Parent must be a relative DN with no
      // trailing comma.
      DirectoryEntry Dest = new DirectoryEntry("LDAP://" + Server + "/" + Parent + "," + ADRoot, LogonUsername, LogonPassword, LogonAuthType);
      try
      {
        DirectoryEntry Result = null;
        try
        {
          // An existing child with the same name is returned unchanged, and none of the new
          // account name or type is applied to it. Any failure of Find, not only "not found",
          // falls through to creating the child.
          Result = Dest.Children.Find("CN=" + DisplayName, "group");
        }
        catch (Exception) // if "can't find object" exception
        {
          Result = Dest.Children.Add("CN=" + DisplayName, "group");
          Result.Properties["samAccountName"].Value = AccountName;

          // Set the groupType
          GroupType GroupTypeProp = Type;
          if (SecurityGroup)
            GroupTypeProp |= GroupType.SecurityGroup;

          // Cast the result as an int
          int Prop = unchecked((int)((uint)GroupTypeProp));
          Result.Properties["groupType"].Value = Prop;

          Result.CommitChanges();
        }
        // The group is reopened so that the category check runs. Any failure in this method
        // returns null instead of throwing.
        return new ActiveDirectoryGroup(Result.Path, LogonUsername, LogonPassword, LogonAuthType);
      }
      catch (Exception)
      {
        return null;
      }
    }


    /// <summary>
    /// Gets or sets the account name of the group.
    /// </summary>
    public string AccountName
	  {
		  get
		  {
				return GetProperty("sAMAccountName").ToString();
		  }
		  set
		  {
        this.SetProperty( "sAMAccountName", (string.IsNullOrEmpty(value)) ? null : value );
		  }
    }


    /// <summary>
    /// Gets or sets the group commit description.
    /// Changes are committed.
    /// </summary>
    public string Description
    {
      get
      {
        return GetProperty("description").ToString();
      }
      set
      {
        this.SetProperty( "description", (string.IsNullOrEmpty(value)) ? null : value );
      }
    }


    /// <summary>
    /// Returns the paths of the groups that are specified as members of the given group
    /// Use for domain local/universal groups
    /// </summary>
    /// <param name="GroupPath"></param>
    /// <param name="LogonUsername"></param>
    /// <param name="LogonPassword"></param>
    /// <param name="LogonAuthType"></param>
    /// <returns></returns>
    public static List<string> GetPathsOfGroups(string GroupPath, string LogonUsername, string LogonPassword, AuthenticationTypes LogonAuthType)
    {
      return GetPathsOfGroups(new ActiveDirectoryGroup(GroupPath, LogonUsername, LogonPassword, LogonAuthType));
    }


    /// <summary>
    /// Returns the paths of the groups that are specified as members of the given group
    /// Use for domain local/universal groups
    /// </summary>
    /// <param name="Group"></param>
    /// <returns></returns>
    public static List<string> GetPathsOfGroups( ActiveDirectoryGroup Group )
    {
      // memberOf and member are read through GetProperties, so a single value still comes back as
      // a one-element list and a missing attribute comes back as an empty list.
      return new List<string>( Array.ConvertAll<object, string>( Group.GetProperties( "memberOf" ), Convert.ToString ) );
    }


    /// <summary>
    /// Returns the paths of the members that are specified as members of the given group
    /// Use for a global group
    /// </summary>
    /// <returns></returns>
    public static List<string> GetPathsOfMembers(string GroupPath, string LogonUsername, string LogonPassword, AuthenticationTypes LogonAuthType)
    {
      return GetPathsOfMembers(new ActiveDirectoryGroup(GroupPath, LogonUsername, LogonPassword, LogonAuthType));
    }


    /// <summary>
    /// Returns the paths of the members that are specified as members of the given group
    /// Use for a global group
    /// </summary>
    /// <returns></returns>
    public static List<string> GetPathsOfMembers( ActiveDirectoryGroup Group )
    {
      return new List<string>( Array.ConvertAll<object, string>( Group.GetProperties( "member" ), Convert.ToString ) );
    }

    /// <summary>
    /// Returns the paths of the members that are specified as members of the group
    /// Use for a global group
    /// </summary>
    /// <returns></returns>
    public List<string> GetPathsOfMembers()
    {
      return GetPathsOfMembers(this);
    }


    /// <summary>
    /// Returns the paths of the groups that the given group is a member of
    /// Use for global groups
    /// </summary>
    /// <param name="GroupPath"></param>
    /// <param name="LogonUsername"></param>
    /// <param name="LogonPassword"></param>
    /// <param name="LogonAuthType"></param>
    /// <returns></returns>
    public static List<string> GetPathsOfMemberOfs(string GroupPath, string LogonUsername, string LogonPassword, AuthenticationTypes LogonAuthType)
    {
      return GetPathsOfMemberOfs(new ActiveDirectoryGroup(GroupPath, LogonUsername, LogonPassword, LogonAuthType));
    }


    /// <summary>
    /// Returns the paths of the groups that the given group is a member of
    /// Use for global groups
    /// </summary>
    /// <param name="Group"></param>
    /// <returns></returns>
    public static List<string> GetPathsOfMemberOfs( ActiveDirectoryGroup Group )
    {
      return new List<string>( Array.ConvertAll<object, string>( Group.GetProperties( "memberOf" ), Convert.ToString ) );
    }


    /// <summary>
    /// Returns the paths of the groups that this group is a member of
    /// Use for global groups
    /// </summary>
    /// <returns></returns>
    public List<string> GetPathsOfMemberOfs()
    {
      return GetPathsOfMemberOfs(this);
    }

    /// <summary>
    /// Returns the groups that this group is a member of
    /// </summary>
    public List<ActiveDirectoryGroup> MemberOf
    {
      get
      {
        List<ActiveDirectoryGroup> MemberOf = new List<ActiveDirectoryGroup>();
        List<string> Paths = GetPathsOfGroups(this);
        foreach (string Path in Paths)
        {
          // memberOf holds bare DNs, so the server of this group is put in front to make paths
          // that can be bound. Every path is opened as a group with this object's credentials.
          // A member that is not a group makes the constructor throw, and that aborts the whole list.
          MemberOf.Add(new ActiveDirectoryGroup(CreateURL(Server, Path), _LogonCredentials.UserName, _LogonCredentials.Password, _LogonCredentials.AuthenticationType));
        }
        return MemberOf;
      }
    }

    /// <summary>
    /// Returns the members of this group that are groups; GetPathsOfMembers lists every member
    /// </summary>
    public List<ActiveDirectoryGroup> Members
    {
      get
      {
        List<ActiveDirectoryGroup> Members = new List<ActiveDirectoryGroup>();
        List<string> Paths = GetPathsOfMembers(this);
        foreach (string Path in Paths)
        {
          // Users and other members that are not groups can't be opened as groups, so they are
          // left out rather than failing the whole list.
          string MemberPath = CreateURL(Server, Path);
          if (new ActiveDirectoryObject(MemberPath, _LogonCredentials).Category == Category.Group)
            Members.Add(new ActiveDirectoryGroup(MemberPath, _LogonCredentials.UserName, _LogonCredentials.Password, _LogonCredentials.AuthenticationType));
        }
        return Members;
      }
    }


    /// <summary>
    /// Adds this object to the specified group if not already a member
    /// </summary>
    /// <param name="GroupPath"></param>
    /// <returns></returns>
    public bool AddToGroup( string GroupPath )
    {
      // This passes this group's LocalPath, without the server, as the member value and the full
      // path of the target group.
      return AddUserToGroup( LocalPath, GroupPath, _LogonCredentials.UserName, _LogonCredentials.Password, _LogonCredentials.AuthenticationType );
    }


    /// <summary>
    /// Adds the given user to the given group with Distinguished Name, plus logon credentials, if not already a member
    /// </summary>
    /// <param name="Username"></param>
    /// <param name="GroupDN"></param>
    /// <returns></returns>
    public static bool AddUserToGroup( string UserLocalPath, string GroupPath, string LogonUsername, string LogonPassword, AuthenticationTypes AuthType )
    {
      return ActiveDirectoryUser.AddUserToGroup( UserLocalPath, GroupPath, LogonUsername, LogonPassword, AuthType );
    }


    /// <summary>
    /// Adds this object to the specified group if not already a member
    /// </summary>
    /// <param name="Group"></param>
    /// <returns></returns>
    public bool AddToGroup( ActiveDirectoryGroup Group )
    {
      return AddToGroup( Group.Path );
    }


    /// <summary>
    /// Adds the specified member to this group if not already a member
    /// Use for groups only (domain local, domain global, etc)
    /// </summary>
    /// <param name="MemberDN"></param>
    /// <returns></returns>
    public bool AddMember( string LocalPath )
    {
      return AddMemberToGroup( Path, LocalPath, _LogonCredentials.UserName, _LogonCredentials.Password, _LogonCredentials.AuthenticationType );
    }

    /// <summary>
    /// Adds the specified member to this group if not already a member
    /// Use for groups only (domain local, domain global, etc)
    /// </summary>
    /// <param name="MemberDN"></param>
    /// <returns></returns>
    public static bool AddMemberToGroup( string GroupPath, string MemberLocalPath, string LogonUsername, string LogonPassword, AuthenticationTypes AuthType  )
    {
      try
      {
        using (DirectoryEntry ADObject = new DirectoryEntry( GroupPath, LogonUsername, LogonPassword, AuthType))
        {
          // The member value is written as given: every caller passes the member's LocalPath.
          ADObject.Properties["member"].Add( MemberLocalPath );
          ADObject.CommitChanges();
          return true;
        }
      }
      catch ( System.DirectoryServices.DirectoryServicesCOMException Exc )
      {
        // "The object already exists" means the member is already there, so it is treated as
        // success, as for a committed change. Any other directory error, and any other exception,
        // returns false.
        return (Exc.ErrorCode == unchecked((int)0x80071392));
      }
      catch ( Exception )
      {
        return false;
      }
    }

    /// <summary>
    /// Adds the specified member to this group if not already a member
    /// Use for groups only (domain local, domain global, etc)
    /// </summary>
    /// <param name="MemberDN"></param>
    /// <returns></returns>
    public bool AddMember( ActiveDirectoryGroup Group )
    {
      return AddMember( Group.LocalPath );
    }

    /// <summary>
    /// Adds the specified member to this group if not already a member
    /// Use for groups only (domain local, domain global, etc)
    /// </summary>
    /// <param name="MemberDN"></param>
    /// <returns></returns>
    public bool AddMember( ActiveDirectoryUser User )
    {
      return AddMember( User.LocalPath );
    }

    /// <summary>
    /// Removes this object from the specified group, if a member at all
    /// </summary>
    /// <param name="GroupPath"></param>
    /// <returns></returns>
    public bool RemoveFromGroup( string GroupPath )
    {
      return RemoveFromGroup( LocalPath, GroupPath, _LogonCredentials.UserName, _LogonCredentials.Password, _LogonCredentials.AuthenticationType );
    }

    /// <summary>
    /// Removes the specified user from the given group, if a member at all
    /// </summary>
    /// <param name="Username"></param>
    /// <param name="GroupDN"></param>
    /// <returns></returns>
    public static bool RemoveFromGroup( string UserLocalPath, string GroupPath, string LogonUsername, string LogonPassword, AuthenticationTypes AuthType )
    {
      try
      {
        using (DirectoryEntry ADObject = new DirectoryEntry( GroupPath, LogonUsername, LogonPassword, AuthType))
        {
          // Removing a value that is not present is left to the server, whose error for it is
          // treated as success below.
          ADObject.Properties["member"].Remove( UserLocalPath );
          ADObject.CommitChanges();
          return true;
        }
      }
      catch ( System.DirectoryServices.DirectoryServicesCOMException Exc )
      {
        return (Exc.ErrorCode == unchecked((int)0x80072035));
      }
      catch ( Exception )
      {
        return false;
      }
    }

    /// <summary>
    /// Removes this object from the specified group, if a member at all
    /// </summary>
    /// <param name="Group"></param>
    /// <returns></returns>
    public bool RemoveFromGroup( ActiveDirectoryGroup Group )
    {
      return RemoveFromGroup( Group.Path );
    }

    /// <summary>
    /// Removes the specified member from this group, if a member at all
    /// Use for groups only (domain local, domain global, etc)
    /// </summary>
    /// <param name="MemberDN"></param>
    /// <returns></returns>
    public bool RemoveMember( string LocalPath )
    {
      return RemoveMemberFromGroup( Path, LocalPath, _LogonCredentials.UserName, _LogonCredentials.Password, _LogonCredentials.AuthenticationType );
    }

    /// <summary>
    /// Removes the specified member from this group, if a member at all
    /// Use for groups only (domain local, domain global, etc)
    /// </summary>
    /// <param name="MemberDN"></param>
    /// <returns></returns>
    public static bool RemoveMemberFromGroup(string GroupPath, string MemberLocalPath, string LogonUsername, string LogonPassword, AuthenticationTypes AuthType)
    {
      try
      {
        using (DirectoryEntry ADObject = new DirectoryEntry(GroupPath, LogonUsername, LogonPassword, AuthType))
        {
          ADObject.Properties["member"].Remove(MemberLocalPath);
          ADObject.CommitChanges();
          return true;
        }
      }
      catch (System.DirectoryServices.DirectoryServicesCOMException Exc)
      {
        return (Exc.ErrorCode == unchecked((int)0x80072035));
      }
      catch (Exception)
      {
        return false;
      }
    }

    /// <summary>
    /// Removes the specified member from this group, if a member at all
    /// Use for groups only (domain local, domain global, etc)
    /// </summary>
    /// <param name="MemberDN"></param>
    /// <returns></returns>
    public bool RemoveMember( ActiveDirectoryGroup Group )
    {
      return RemoveMember( Group.LocalPath );
    }

    /// <summary>
    /// Removes the specified member from this group, if a member at all
    /// Use for groups only (domain local, domain global, etc)
    /// </summary>
    /// <param name="MemberDN"></param>
    /// <returns></returns>
    public bool RemoveMember( ActiveDirectoryUser User )
    {
      return RemoveMember( User.LocalPath );
    }

    /// <summary>
    /// Gets or sets the group email.
    /// Changes are committed.
    /// </summary>
    public string Email
    {
      get
      {
        return GetProperty("mail").ToString();
      }
      set
      {
        this.SetProperty("mail", (string.IsNullOrEmpty(value)) ? null : value);
      }
    }


    /// <summary>
    /// Gets or sets the group commit notes.
    /// Changes are committed.
    /// </summary>
    public string Notes
    {
      get
      {
        return GetProperty("info").ToString();
      }
      set
      {
        this.SetProperty("info", (string.IsNullOrEmpty(value)) ? null : value);
      }
    }

    /// <summary>
    /// Returns true if the specified group exists
    /// </summary>
    /// <param name="GroupPath"></param>
    /// <param name="LogonCredentials"></param>
    /// <returns></returns>
    public static bool Exists( string GroupPath, ActiveDirectoryCredentials LogonCredentials )
    {
      try
      {
        ActiveDirectoryGroup Grp = new ActiveDirectoryGroup( GroupPath, LogonCredentials.UserName, LogonCredentials.Password, LogonCredentials.AuthenticationType );
        // Exists is true only if the group opens with these credentials, passes the group category
        // check and has a non-empty name. Any exception gives false.
        return !string.IsNullOrEmpty(Grp.Name);
      }
      catch ( Exception )
      {
      }
      return false;
    }
  }
}
