using System;
using ActiveDirectoryLibrary;
using Xunit;

namespace SecurityTests
{
	public class NameRulesTests
	{
		[Fact]
		public void NameOUAndServerComeFromThePath()
		{
			string User = "LDAP://localhost/CN=Administrator,CN=Users,DC=example,DC=com";
			Assert.Equal("Administrator", ActiveDirectoryObject.GetName(User));
			Assert.Equal("CN=Users,DC=example,DC=com", ActiveDirectoryObject.GetOU(User));
			Assert.Equal("localhost", ActiveDirectoryObject.GetServer(User));

			string OU = "LDAP://localhost/OU=Build,OU=Engineering,DC=example,DC=com";
			Assert.Equal("Build", ActiveDirectoryObject.GetName(OU));
			Assert.Equal("OU=Engineering,DC=example,DC=com", ActiveDirectoryObject.GetOU(OU));

			string Root = ActiveDirectoryObject.CreateURL("localhost", "DC=example,DC=com");
			Assert.Equal("LDAP://localhost/DC=example,DC=com", Root);
			// A path made only of domain components has no name, so GetName yields the empty
			// string and GetOU the whole DN.
			Assert.Equal(string.Empty, ActiveDirectoryObject.GetName(Root));
			Assert.Equal("DC=example,DC=com", ActiveDirectoryObject.GetOU(Root));
			Assert.Equal("localhost", ActiveDirectoryObject.GetServer(Root));
		}

		[Fact]
		public void BadPathsThrow()
		{
			// A path with nothing after the server, and a DN of a single RDN, are rejected with a
			// generic Exception rather than empty results.
			Assert.Throws<Exception>(() => ActiveDirectoryObject.GetServer("LDAP://localhost"));
			Assert.Throws<Exception>(() => ActiveDirectoryObject.GetName("LDAP://localhost/CN=Alone"));
		}

		[Fact]
		public void DisplayNamesAreEscapedOnce()
		{
			// Each of \ ; = , + < > " / gains a backslash in front; for example "a\b" becomes
			// "a\\b".
			string Escaped = ActiveDirectoryObject.MakeDisplayNameValid("a\\b;c=d,e+f<g>h\"i/j");
			Assert.Equal("a\\\\b\\;c\\=d\\,e\\+f\\<g\\>h\\\"i\\/j", Escaped);
			// Escaping is idempotent: an already escaped name comes back unchanged, so it can be
			// applied without knowing whether it was applied before.
			Assert.Equal(Escaped, ActiveDirectoryObject.MakeDisplayNameValid(Escaped));
			Assert.Equal("Smith, John", ActiveDirectoryObject.StripSlashes("Smith\\, John"));
			// A lone trailing backslash and a backslash before an ordinary letter are both left in
			// place.
			Assert.Equal("a\\b\\", ActiveDirectoryObject.StripSlashes("a\\b\\"));
		}

		[Fact]
		public void UserNamesLoseIllegalCharacters()
		{
			// Each of the fifteen separating characters becomes one underscore, so the length is
			// kept.
			Assert.Equal("a_b_c_d_e_f_g_h_i_j_k_l_m_n_o_p", ActiveDirectoryObject.MakeUserNameValid("a\"b/c\\d[e]f:g;h|i=j,k+l*m?n<o>p"));
			Assert.Equal("john.smith", ActiveDirectoryObject.StripIllegalChars("john.smith"));
			// Spaces and @ make ContainsIllegalChars true, while a dot does not.
			Assert.True(ActiveDirectoryObject.ContainsIllegalChars("john smith"));
			Assert.True(ActiveDirectoryObject.ContainsIllegalChars("john@example"));
			Assert.False(ActiveDirectoryObject.ContainsIllegalChars("john.smith"));
		}

		[Fact]
		public void PropertyConversionsFallBackForOtherTypesAndNoValue()
		{
			ActiveDirectoryProperty Text = new ActiveDirectoryProperty("text");
			ActiveDirectoryProperty Number = new ActiveDirectoryProperty(42);
			ActiveDirectoryProperty Large = new ActiveDirectoryProperty(5000000000L);
			ActiveDirectoryProperty Flag = new ActiveDirectoryProperty(true);
			ActiveDirectoryProperty None = new ActiveDirectoryProperty();

			Assert.Equal("text", Text.ToString());
			Assert.Equal(42, Number.ToInt32());
			Assert.Equal(5000000000L, Large.ToInt64());
			Assert.True(Flag.ToBoolean());
			// Type reports the CLR type of the held value, here long from the Int64 constructor.
			Assert.Equal(typeof(long), Large.Type);

			// Asking for another type than the one stored gives the fallback: ToString on an int
			// is null, and ToInt32 on a long is -1 rather than a narrowed value.
			Assert.Null(Number.ToString());
			Assert.Equal(-1, Large.ToInt32());
			Assert.Equal(-1, Number.ToInt64());
			Assert.False(Text.ToBoolean());

			// With no value at all, every conversion falls back the same way, and Type and Data
			// are null.
			Assert.Null(None.ToString());
			Assert.Equal(-1, None.ToInt32());
			Assert.Equal(-1, None.ToInt64());
			Assert.False(None.ToBoolean());
			Assert.Null(None.Type);
			Assert.Null(None.Data);
		}
	}
}
