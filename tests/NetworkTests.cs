/*
 * Checks the forest-level helpers of Network against the seeded directory. Bad credentials or an
 * unknown server produce an empty result instead of an exception. The expected lists are ordered,
 * so results must come back in a stable order.
 */
using ActiveDirectoryLibrary;
using Xunit;

namespace SecurityTests
{
	/// <summary>
	/// Jobs 23 to 25: the forest of the seeded directory
	/// </summary>
	public class NetworkTests
	{
		[Fact]
		public void GivesTheForestsUPNSuffixes()
		{
			Assert.Equal(new string[] { "example.com", "example.org", "corp.example.com" }, Network.GetDomainUPNSuffixes("localhost", Seed.Admin, Seed.Password));
			// A wrong password yields an empty array, the same as an unreachable server.
			Assert.Empty(Network.GetDomainUPNSuffixes("localhost", Seed.Admin, "wrong"));
			Assert.Empty(Network.GetDomainUPNSuffixes("elsewhere", Seed.Admin, Seed.Password));
		}

		[Fact]
		public void EnumeratesTheForestsDomains()
		{
			Assert.Equal(new string[] { "example.com", "east.example.com" }, Network.EnumerateDomains("localhost", Seed.Admin, Seed.Password));
			Assert.Empty(Network.EnumerateDomains("localhost", Seed.Admin, "wrong"));
			Assert.Empty(Network.EnumerateDomains("elsewhere", Seed.Admin, Seed.Password));
		}

		[Fact]
		public void GivesAServersDomain()
		{
			Assert.Equal("example.com", Network.GetDomainName("localhost"));
			// GetDomainName takes no credentials and returns string.Empty for an unknown server.
			Assert.Equal(string.Empty, Network.GetDomainName("elsewhere"));
		}
	}
}
