/*
 * Extends a network credential with a directory authentication type, so one object carries the
 * username, password and binding mode together.
 */
using System.Net;
using System.DirectoryServices;

namespace ActiveDirectoryLibrary
{
  public class ActiveDirectoryCredentials : NetworkCredential
  {
    /// <summary>
    /// Set only by the constructor and read-only afterwards.
    /// </summary>
    AuthenticationTypes _AuthType;

    public ActiveDirectoryCredentials( string Username, string Password, AuthenticationTypes AuthType ) : base( Username, Password )
    {
      _AuthType = AuthType;
    }

    public AuthenticationTypes AuthenticationType
    {
      get
      {
        return _AuthType;
      }
    }
  }
}
