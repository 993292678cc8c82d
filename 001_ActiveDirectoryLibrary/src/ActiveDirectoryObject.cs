using System;
using System.DirectoryServices;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace ActiveDirectoryLibrary
{
	public class ActiveDirectoryObject
	{
    protected string _LastErrorMessage;
		protected int _LastErrorCode;
    protected ActiveDirectoryCredentials _LogonCredentials;
    protected string _OU;
		protected string _Name;
		protected DirectoryEntry _DirectoryEntry;

		/// <summary>
		/// Constructor : Anonymous logon
		/// </summary>
		/// <param name="Path"></param>
    public ActiveDirectoryObject( string Path ) : this( Path, string.Empty, string.Empty, AuthenticationTypes.None )
    {
    }

    /// <summary>
    /// Constructor : Logon
    /// </summary>
    /// <param name="path"></param>
    /// <param name="LogonCredentials">The logon credentials to use</param>
    public ActiveDirectoryObject( string Path, ActiveDirectoryCredentials LogonCredentials ) : this( Path, LogonCredentials.UserName, LogonCredentials.Password, LogonCredentials.AuthenticationType )
    {
    }

		/// <summary>
		/// Constructor : Logon
		/// </summary>
		/// <param name="path"></param>
		/// <param name="username"></param>
		/// <param name="password"></param>
		/// <param name="securityType"></param>
    public ActiveDirectoryObject( string Path, string Username, string Password, AuthenticationTypes AuthType )
		{
      // Save the logon information
      _LogonCredentials  = new ActiveDirectoryCredentials( Username, Password, AuthType );

      // Open the object
      if (!string.IsNullOrEmpty(Username))
        _DirectoryEntry = new DirectoryEntry( Path, Username, Password, AuthType );
			else
        _DirectoryEntry = new DirectoryEntry( Path );
			
			// Get the parent
			DirectoryEntry Parent = _DirectoryEntry.Parent;

      // Set the object properties
      _Name = GetName( _DirectoryEntry.Path );
      // Name and OU are computed from the path here, and again when the object is moved or
      // renamed. The setters change only these fields, never the directory.
      _OU = GetOU( _DirectoryEntry.Path );
    }


    /// <summary>
    /// Returns the last error message
    /// </summary>
    public string LastErrorMessage
		{
			get { return _LastErrorMessage; }
		}


    /// <summary>
    /// Returns the last error message
    /// </summary>
    public int LastErrorCode
    {
      get { return _LastErrorCode; }
    }

    /// <summary>
    /// Gets or sets the OU path of the object
    /// </summary>
    public string OU
		{
			get { return _OU; }
			set { _OU = value; }
		}


    /// <summary>
    /// Gets or sets the display name of the object
    /// </summary>
    public string Name
	  {
		  get { return _Name; }
		  set { _Name = value; }
	  }


	  /// <summary>
    /// Returns the directory entry object 
	  /// </summary>
	  public DirectoryEntry DirectoryEntry
	  {
	  	get { return _DirectoryEntry; }
	  }

    /// <summary>
    /// Returns the logon credentials
    /// </summary>
    public ActiveDirectoryCredentials LogonCredentials
    {
      get { return _LogonCredentials; }
    }

    /// <summary>
    /// Returns the local path of the object (skips the server name)
    /// </summary>
    public string LocalPath
    {
      get
      {
        int Pos = _DirectoryEntry.Path.IndexOf("://") + 3;
        return _DirectoryEntry.Path.Substring(_DirectoryEntry.Path.IndexOf("/",Pos)+1);
      }
    }


    /// <summary>
    /// Returns the whole path of the object
    /// </summary>
    public string Path
    {
      get
      {
        return _DirectoryEntry.Path;
      }
    }

    /// <summary>
    /// Destructor
    /// </summary>
    ~ActiveDirectoryObject()
    {
			// Close it
			try
			{
				// Close runs on the finalizer thread. Any exception it throws still propagates,
				// because the finally block is empty.
				_DirectoryEntry.Close();
			}
			finally
			{
			}
		}


		/// <summary>
		/// Gets the object name from the specified path
		/// </summary>
		/// <param name="Path"></param>
		/// <returns></returns>
    public static string GetName( string Path )
    {
      try
      {
        int Loc = Path.ToLower().IndexOf("cn=");
        if ( Loc == -1 )
          Loc = Path.ToLower().IndexOf("ou=");
        if ( Loc != -1 )
        {
          Path = Path.Substring( Loc + 3 );
          return Path.Substring( 0, Path.ToLower().IndexOf(",") );
        }
        else
          return string.Empty;
      }
      catch ( Exception )
      {
        throw new Exception("Invalid Path specified.");
      }
    }

		/// <summary>
		/// Gets the OU portion from the specified path
		/// </summary>
		/// <param name="Path"></param>
		/// <returns></returns>
		public static string GetOU( string Path )
		{
			try
			{
        if (Path.ToLower().IndexOf("cn=") != -1 || Path.ToLower().IndexOf("ou=") != -1)
        {
          return Path.Substring(Path.IndexOf(",") + 1);
        }
        else
        {
          return Path.Substring(Path.LastIndexOf("/") + 1);
        }
			}
			catch ( Exception )
			{
				throw new Exception("Invalid Path specified.");
			}
		}


    /// <summary>
    /// Gets the server name from the specified path
    /// </summary>
    /// <param name="Path"></param>
    /// <returns></returns>
    public static string GetServer( string Path )
    {
      try
      {
        // Takes the text between the "//" and the next slash. A path with no slash after the
        // server makes IndexOf return -1 and the call throws "Invalid Path specified."
        Path = Path.Substring( Path.ToLower().IndexOf("//")+2 );
        return Path.Substring( 0, Path.ToLower().IndexOf("/") );
      }
      catch ( Exception )
      {
        throw new Exception("Invalid Path specified.");
      }
    }


    /// <summary>
    /// Returns a property object from an AD Object
    /// We have to use this technique because "ADObject.Properties[PropertyName]"
    /// will throw an exception if the property doesn't exist
    /// </summary>
    /// <param name="ADObject"></param>
    /// <param name="PropertyName"></param>
    /// <returns></returns>
    public ActiveDirectoryProperty GetProperty( DirectoryEntry ADObject, string PropertyName )
    {
      if ( ADObject.Properties.Contains( PropertyName ) )					
      {
        // Only the first value of a multi-valued property is wrapped here.
        return new ActiveDirectoryProperty( ADObject.Properties[PropertyName][0] );
      }
      else
      {
        return new ActiveDirectoryProperty();
      }
    }


    /// <summary>
    /// Returns a property object from THIS object
    /// </summary>
    /// <param name="PropertyName"></param>
    /// <returns></returns>
    public ActiveDirectoryProperty GetProperty( string PropertyName )
		{
      return GetProperty( this.DirectoryEntry, PropertyName );
		}


    /// <summary>
    /// Returns the number of the properties in the directory entry
    /// </summary>
    /// <returns></returns>
		public int GetPropertiesCount()
		{
			return DirectoryEntry.Properties.Count;
		}


    public ICollection GetPropertyNames()
    {
      return DirectoryEntry.Properties.PropertyNames;
    }


    /// <summary>
    /// Returns an array of property values
    /// We have to use this technique because some properties return as a string or an object[]
    /// </summary>
    /// <param name="PropertyName"></param>
    /// <returns></returns>
    public object[] GetProperties( string PropertyName )
    {
      return GetProperties( DirectoryEntry, PropertyName );
    }


    /// <summary>
    /// Returns an array of property values
    /// We have to use this technique because some properties return as a string or an object[]
    /// </summary>
    /// <param name="ADObject"></param>
    /// <param name="PropertyName"></param>
    /// <returns></returns>
    public static object[] GetProperties( DirectoryEntry ADObject, string PropertyName )
    {
      if ( ADObject.Properties.Contains( PropertyName ) )
      {
        try
        {
          // Return the object array
          return (object[]) ADObject.Properties[PropertyName].Value;
        }
        catch ( Exception )
        {
          // Else return it as an object
          object[] ReturnValue = new object[1];
          ReturnValue[0] = ADObject.Properties[PropertyName].Value;
          return ReturnValue;
        }
      }
      else
      {
        return new object[0];
      }
    }


    /// <summary>
    /// Sets a property value, with immediate committing.
    /// If PropertyValue = null, and the property already exists, the property is cleared.
    /// Otherwise, no changes are made.
    /// </summary>
    /// <param name="PropertyName"></param>
    /// <param name="PropertyValue"></param>
    public static void SetProperty( DirectoryEntry ADObject, string PropertyName, object PropertyValue )
    {
			// Assigning null clears the attribute. The change is committed immediately, so each
			// call is a separate round trip to the server.
			ADObject.Properties[PropertyName].Value = PropertyValue;
			ADObject.CommitChanges();
    }
    public void SetProperty(string PropertyName, string PropertyValue)
    {
      // An empty string is turned into null so the attribute is cleared rather than set to an
      // empty value.
      SetProperty(_DirectoryEntry, PropertyName, (string.IsNullOrEmpty(PropertyValue)) ? null : PropertyValue);
    }
    public void SetProperty(string PropertyName, int PropertyValue)
    {
      SetProperty(_DirectoryEntry, PropertyName, PropertyValue);
    }
    public void SetProperty(string PropertyName, long PropertyValue)
    {
      SetProperty(_DirectoryEntry, PropertyName, PropertyValue);
    }

    /// <summary>
    /// Tests whether the display name (ie after stripping slashes) contains
    /// any illegal characters :
    /// space, "/", "\", ":", ";", "|", "=", ",", "+", "*", "?", "<", ">", "@", "\""
    /// </summary>
    /// <param name="Text"></param>
    /// <returns></returns>
    public static bool ContainsIllegalChars( string Text )
    {
      char[] Illegal = new char[] {' ','/','\\',':',';','|','=',',','+','*','?','<','>','@','\"' };
      return Text.IndexOfAny( Illegal ) > -1;
    }


    /// <summary>
    /// Returns a display name with any illegal characters replaced
    /// </summary>
    /// <param name="DisplayName"></param>
    /// <returns></returns>
    public static string MakeDisplayNameValid( string DisplayName )
    {
      // First strip existing slashes
      DisplayName = StripSlashes( DisplayName );

      // Add all the legitimate slashes
      string[] IllegalChars = new string[] {"\\",";","=",",","+","<", ">","\"","/"};
      // The backslash must be escaped first. Otherwise the backslashes added for the later
      // characters would be doubled again. Input is unescaped first so that calling this twice
      // gives the same result and does not double the escaping.
      foreach (string IllegalChar in IllegalChars)
      {
        DisplayName = DisplayName.Replace(IllegalChar, "\\" + IllegalChar);
      }
      return DisplayName;
    }

    /// <summary>
    /// Returns a username with any illegal characters replaced
    /// </summary>
    /// <param name="UserName"></param>
    /// <returns></returns>
    public static string MakeUserNameValid( string UserName )
    {
      // Currently, AD doesn't like ANY illegal characters
      // We have to strip them all out - we can't just add an escape symbol like for the displayname
      return StripIllegalChars( UserName );
    }


    /// <summary>
    /// Replaces illegal characters with an underscore
    /// </summary>
    /// <param name="Text"></param>
    /// <returns></returns>
    public static string StripIllegalChars( string Text )
    {
      char[] Illegal = new char[] { '\"', '/', '\\', '[', ']', ':', ';', '|', '=', ',', '+', '*', '?', '<', '>' };
      foreach (char C in Illegal)
      {
        Text = Text.Replace(C, '_');
      }
      return Text;
    }


    /// <summary>
    /// Strips any escape slashes from a string
    /// </summary>
    /// <param name="DisplayName"></param>
    /// <returns></returns>
    public static string StripSlashes( string DisplayName )
    {
      // Examine each character
      string CharsToBeEscaped = @"\;=,+<>""/";
      string NewDisplayName = "";
      for ( int Ctr = 0; Ctr < DisplayName.Length; Ctr ++ )
      {
        // Check if it is a slash
        if ( DisplayName[Ctr] != '\\' || DisplayName.Length <= Ctr + 1 || CharsToBeEscaped.IndexOf( DisplayName[Ctr+1] ) <= -1 )
        {
          NewDisplayName += DisplayName[Ctr];
        }
      }
      return NewDisplayName;
    }


    /// <summary>
    /// Compares the specified string against a specified attribute for a given user (supplied as an object)
    /// </summary>
    /// <param name="User"></param>
    /// <param name="Attribute"></param>
    /// <param name="AttrVal"></param>
    /// <returns></returns>
    public static bool CompareAttribute( ActiveDirectoryUser User, string Attribute, string AttrValue )
    {
      try
      {
        string MyAttr = User.GetProperty( Attribute ).ToString();
        // Null and empty are treated as equal on both sides. Otherwise the comparison is
        // ordinal-sensitive and case-sensitive through the current culture. Any exception,
        // including a failed bind, gives false.
        if ( string.IsNullOrEmpty(MyAttr) && string.IsNullOrEmpty(AttrValue) )
          return true;
        else
          return string.Compare( MyAttr, AttrValue ) == 0;
      }
      catch ( Exception )
      {
        return false;
      }
    }


    /// <summary>
    /// Compares the specified string against a specified attribute for a given user (supplied as a distinguished name, plus optional logon credentials)
    /// </summary>
    /// <param name="Username"></param>
    /// <param name="Attribute"></param>
    /// <param name="AttrVal"></param>
    /// <returns></returns>
    public static bool CompareAttribute( string Server, string UserDN, string Attribute, string AttrValue, string LogonUsername, string LogonPassword, AuthenticationTypes LogonAuthType )
    {
      try
      {
        // Builds an LDAP path from the server and DN, so UserDN must not include the scheme or
        // server.
        ActiveDirectoryUser User = new ActiveDirectoryUser("LDAP://" + Server + "/" + UserDN, LogonUsername, LogonPassword, LogonAuthType );
        return CompareAttribute( User, Attribute, AttrValue );
      }
      catch ( Exception )
      {
        return false;
      }
    }


    /// <summary>
    /// Returns the fully qualified domain name of an object in AD by searching
    /// </summary>
    /// <param name="Username"></param>
    /// <param name="RootOU"></param>
    /// <param name="LogonUsername"></param>
    /// <param name="LogonPassword"></param>
    /// <param name="LogonAuthType"></param>
    /// <returns></returns>
    public static string GetFQDN( string Username, string RootOU, string ObjectCategory, string ObjectClass, string LogonUsername, string LogonPassword, AuthenticationTypes LogonAuthType )
    {
      ActiveDirectoryObject ADObject = Find( Username, RootOU, ObjectCategory, ObjectClass, LogonUsername, LogonPassword, LogonAuthType );
      if ( ADObject != null )
        return ADObject.Path;
      else
        return string.Empty;
    }


    /// <summary>
    /// Escapes the characters that have a special meaning in a search filter value
    /// </summary>
    /// <param name="Value"></param>
    /// <returns></returns>
    private static string EscapeFilterValue( string Value )
    {
      if ( string.IsNullOrEmpty( Value ) )
        return Value;
      StringBuilder Escaped = new StringBuilder();
      foreach ( char C in Value )
      {
        switch ( C )
        {
          // Backslash, asterisk, parentheses and NUL are replaced by a backslash and their
          // two-digit hex code. Null or empty input is returned as is.
          case '\\': Escaped.Append( @"\5c" ); break;
          case '*': Escaped.Append( @"\2a" ); break;
          case '(': Escaped.Append( @"\28" ); break;
          case ')': Escaped.Append( @"\29" ); break;
          case '\0': Escaped.Append( @"\00" ); break;
          default: Escaped.Append( C ); break;
        }
      }
      return Escaped.ToString();
    }


    /// <summary>
    /// Returns the object matching the given criteria
    /// </summary>
    /// <param name="Username"></param>
    /// <param name="RootOU"></param>
    /// <param name="LogonUsername"></param>
    /// <param name="LogonPassword"></param>
    /// <param name="LogonAuthType"></param>
    /// <returns></returns>
    public static ActiveDirectoryObject Find( string Username, string RootOU, string ObjectCategory, string ObjectClass, string LogonUsername, string LogonPassword, AuthenticationTypes LogonAuthType )
    {
      // Open the root search entry
      DirectoryEntry SearchRoot = new DirectoryEntry( RootOU, LogonUsername, LogonPassword, LogonAuthType );
      try
      {
        // Reading Name forces the bind, so bad credentials or a bad path surface here as "Cannot
        // open". An entry with an empty name returns null without searching.
        if ( SearchRoot.Name.Length == 0 )
          return null;
      }
      catch ( Exception )
      {
        throw new Exception("Cannot open " + RootOU );
      }

      // Make the searcher
      DirectorySearcher Searcher = new DirectorySearcher( SearchRoot );
      Searcher.ReferralChasing = ReferralChasingOption.All;
      Searcher.SearchScope = SearchScope.Subtree;

      // Search for the domain
      Searcher.Filter = "(&" +
                                  ( !string.IsNullOrEmpty(ObjectCategory)? "(objectCategory="+ObjectCategory+")" : string.Empty ) +
                                  ( !string.IsNullOrEmpty(ObjectClass)? "(objectClass="+ObjectClass+")" : string.Empty ) +
                                  "(sAMAccountName=" + EscapeFilterValue( Username ) + "))";
      SearchResult R = null;
      try
      {
        // Return the FQDN on success
        R = Searcher.FindOne();
        if ( R != null )
        {
          // The result is reopened with the same credentials used for the search.
          return new ActiveDirectoryObject( R.Path, new ActiveDirectoryCredentials( LogonUsername, LogonPassword, LogonAuthType ) );
        }
      }
      catch ( Exception ) 
      {
      }

      return null;
    }

    /// <summary>
    /// Returns the first object matching the given criteria
    /// </summary>
    /// <param name="RootOU"></param>
    /// <param name="Attributes"></param>
    /// <param name="Values"></param>
    /// <param name="LogonUsername"></param>
    /// <param name="LogonPassword"></param>
    /// <param name="LogonAuthType"></param>
    /// <returns></returns>
    public static ActiveDirectoryObject Find(string RootOU, string[] Attributes, string[] Values, string LogonUsername, string LogonPassword, AuthenticationTypes LogonAuthType)
    {
      // Check the attributes are valid
      if (Attributes.Length == 0 || Values.Length == 0 || Attributes.Length != Values.Length)
        throw new Exception("Invalid args passed to ActiveDirectoryObject.Find");

      // Open the root search entry
      DirectoryEntry SearchRoot = new DirectoryEntry(RootOU, LogonUsername, LogonPassword, LogonAuthType);
      try
      {
        if (SearchRoot.Name.Length == 0)
          return null;
      }
      catch (Exception)
      {
        throw new Exception("Cannot open " + RootOU);
      }

      // Make the searcher
      DirectorySearcher Searcher = new DirectorySearcher(SearchRoot);
      Searcher.ReferralChasing = ReferralChasingOption.All;
      Searcher.SearchScope = SearchScope.Subtree;

      // Search for the domain
      string SearchString = "(&";
      for (int i = 0; i < Attributes.Length; i++)
      {
        // Attributes and Values are paired by index. The length check above guarantees both arrays
        // are non-empty and the same length. Each value is escaped, each attribute name is not.
        SearchString += "(" + Attributes[i] + "=" + EscapeFilterValue( Values[i] ) + ")";
      }
      Searcher.Filter = SearchString + ")";
      SearchResult R = null;
      try
      {
        // Return the result on success
        R = Searcher.FindOne();
        if (R != null)
        {
          return new ActiveDirectoryObject(R.Path, new ActiveDirectoryCredentials(LogonUsername, LogonPassword, LogonAuthType));
        }
      }
      catch (Exception)
      {
      }

      return null;
    }


    /// <summary>
    /// Gets or sets the display name of the object.
    /// Changes are committed.
    /// </summary>
    public string DisplayName
    {
      get
      {
				return GetProperty("displayName").ToString();
      }
      set
      {
        this.SetProperty( "displayName", value );
      }
    }


    /// <summary>
    /// Gets the canonical name of the object (example.com/OU/Name).
    /// canonicalName is constructed, so it is asked for by name before it is read.
    /// </summary>
    public string CanonicalName
    {
      get
      {
        _DirectoryEntry.Invoke("GetInfoEx", new object[] { new object[] { "canonicalName" }, 0 });
        return GetProperty("canonicalName").ToString();
      }
    }


    /// <summary>
    /// Creates an URL
    /// </summary>
    /// <param name="Server"></param>
    /// <param name="Path"></param>
    /// <returns></returns>
    public static string CreateURL( string Server, string ObjectPath )
    {
      return "LDAP://" + Server + "/" + ObjectPath;
    }


    /// <summary>
    /// Gets the Server name
    /// </summary>
    public string Server
    {
      get
      {
        return GetServer( Path );
      }
    }


		/// <summary>
		/// Changes the common name (Distinguished Name's first component) value for the object
		/// </summary>
		/// <param name="NewName"></param>
		public virtual bool Rename( string NewName )
		{
			// If the new name does not ahve the leading CN= string, make sure it's added
			try
			{
				// The prefix check is case-insensitive and must be at position 0. "ann" becomes
				// "CN=ann", while "cn=ann" is left unchanged. Any failure is reported as false,
				// not thrown.
				if ( NewName.ToUpper().IndexOf("CN=") != 0 )
					NewName = NewName.Insert( 0, "CN=" );
				DirectoryEntry.Rename( NewName );
				_Name = GetName( Path );
				return true;
			}
			catch ( Exception )
			{
				return false;
			}
		}

    /// <summary>
    /// Returns the category of a directory entry
    /// </summary>
    /// <param name="entry"></param>
    /// <returns></returns>
    public static Category GetCategory( System.DirectoryServices.DirectoryEntry entry )
    {
      try
      {
        string ObjectCategory = (string) entry.InvokeGet( "objectCategory" );
        // Substring throws when the category is shorter than the prefix. The catch then yields
        // Unknown, as does a null category. The OU test runs only when none of the category
        // prefixes matched.
        if ( ObjectCategory.Substring(0,11) == "CN=Computer" )
          return Category.Computer;
        else if ( ObjectCategory.Substring(0,9) == "CN=Person" )
          return Category.User;
        else if ( ObjectCategory.Substring(0,8) == "CN=Group" )
          return Category.Group;
        else if ( entry.Name.Substring( 0, 3 ) == "OU=" )
          return Category.OU;
      }
      catch ( Exception )
      {
      }
      return Category.Unknown;
    }


    /// <summary>
    /// Returns the category type of the object
    /// </summary>
    public Category Category
    {
      get
      {
        return GetCategory( this.DirectoryEntry );
      }
    }


    /// <summary>
    /// Moves this object to the specified destination OU
    /// </summary>
    /// <param name="DestOU"></param>
    public void Move( string DestOU )
    {
      Move( Path, DestOU, LogonCredentials.UserName, LogonCredentials.Password, LogonCredentials.AuthenticationType );
      // Reopen the object below DestOU, so its entry, name and OU follow it there.
      using ( DirectoryEntry DestDE = new DirectoryEntry( DestOU, LogonCredentials.UserName, LogonCredentials.Password, LogonCredentials.AuthenticationType ) )
        _DirectoryEntry = DestDE.Children.Find( _DirectoryEntry.Name );
      _Name = GetName( Path );
      _OU = GetOU( Path );
    }


    /// <summary>
    /// Moves the specified object to the specified destination OU
    /// </summary>
    /// <param name="Source"></param>
    /// <param name="DestOU"></param>
    /// <param name="Username"></param>
    /// <param name="Password"></param>
    /// <param name="AuthType"></param>
    public static void Move( string Source, string DestOU, string Username, string Password, AuthenticationTypes AuthType )
    {
			// Open the source and destination OU entries
      DirectoryEntry SourceDE = new DirectoryEntry( Source, Username, Password, AuthType );
			DirectoryEntry DestDE = new DirectoryEntry( DestOU, Username, Password, AuthType );

			// Move the source to the destination
			SourceDE.MoveTo(DestDE, SourceDE.Name);

			// Close the objects
			DestDE.Close();
			SourceDE.Close();
		}


    /// <summary>
    /// Does an invoke on the DirectoryEntry
    /// Shorthand for DirectoryEntry.Invoke
    /// </summary>
    /// <param name="args"></param>
    public void Invoke( string methodName, params object[] args )
    {
      _DirectoryEntry.Invoke(methodName, args);
      // Invoke is followed by a commit, so the call takes effect immediately.
      _DirectoryEntry.CommitChanges();
    }


    /// <summary>
    /// Does an invoke get on the DirectoryEntry
    /// Shorthand for DirectoryEntry.InvokeGet
    /// </summary>
    /// <param name="propertyName"></param>
    /// <returns></returns>
    public object Get(string propertyName)
    {
      return _DirectoryEntry.InvokeGet(propertyName);
    }


    /// <summary>
    /// Does an invoke set on the DirectoryEntry, and commits
    /// Shorthand for DirectoryEntry.InvokeSet
    /// </summary>
    /// <param name="propertyName"></param>
    /// <param name="args"></param>
    public void Set(string propertyName, params object[] args)
    {
      // Each set is committed immediately.
      _DirectoryEntry.InvokeSet(propertyName, args);
      _DirectoryEntry.CommitChanges();
    }
  }
}
