using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.DirectoryServices.ActiveDirectory;

namespace ActiveDirectoryLibrary
{
	/// <summary>
	/// Forest and domain queries. Every method here returns an empty result instead of throwing
	/// when it fails.
	/// </summary>
	public class Network
	{
		/// <summary>
		/// Gets the UPN suffixes for a specified server name
		/// </summary>
		/// <param name="server">Name of server you wish to get the UPNs from</param>
		/// <param name="username">Username to log into the domain or server</param>
		/// <param name="password">Password for Username</param>
		/// <returns>array of strings, empty if fails</returns>
		public static string[] GetDomainUPNSuffixes(string server, string username, string password)
		{
			List<string> suffixes = new List<string>();

			try
			{
				DirectoryEntry RootNode = new DirectoryEntry("LDAP://" + server + "/RootDSE", username, password);
				// RefreshCache loads RootDSE, which must be read before its naming-context
				// attributes are available.
				RootNode.RefreshCache();
				string namingContext = RootNode.Properties["defaultNamingContext"].Value.ToString();
				string configContext = RootNode.Properties["configurationNamingContext"].Value.ToString();
				DirectoryEntry DomainNode = new DirectoryEntry("LDAP://" + server + "/" + namingContext, username, password);

				DirectoryEntry partitionsNode = new DirectoryEntry("LDAP://" + server + "/CN=Partitions," + configContext, username, password);
				// canonicalName is a constructed attribute, so it has to be requested explicitly
				// through GetInfoEx.
				DomainNode.Invoke("GetInfoEx", new object[] { new object[] { "canonicalName" }, 0 });
				string context = DomainNode.InvokeGet("canonicalName").ToString();
				context = context.Replace("/", "");
				// The domain's own DNS name is its default UPN suffix, so it comes first.
				suffixes.Add(context);

				// this should be done automatically, but bugs in .net cause properties to not be
				// read it seems.
				partitionsNode.Invoke("GetEx", new object[] { "uPNSuffixes" });

				// A single suffix comes back as a string and several come back as object[], so
				// both shapes are handled.
				object Suffixes = partitionsNode.InvokeGet("uPNSuffixes");
				if (Suffixes is string)
					suffixes.Add((string)Suffixes);
				else if (Suffixes is object[])
				{
					string[] SuffArr = new string[((object[])Suffixes).Length];
					Array.Copy((object[])Suffixes, SuffArr, SuffArr.Length);
					suffixes.AddRange(SuffArr);
				}
			}
			catch (Exception ex)
			{
				System.Diagnostics.Debug.WriteLine("EXCEPTION: Network.GetDomainUPNSuffixes - " + ex.Message);
			}

			return suffixes.ToArray();
		}

		/// <summary>
		/// Enumerates Domains in a Forest
		/// </summary>
		/// <param name="Server">Forest name, or server</param>
		/// <param name="Username">Username to log in</param>
		/// <param name="Password">Password for username</param>
		/// <returns>List of domains</returns>
		public static string[] EnumerateDomains(string Server, string Username, string Password)
		{
			List<string> Domains = new List<string>();
			try
			{
				// Binds to a specific server and uses it to find the forest it belongs to.
				DirectoryContext directoryContext = new DirectoryContext(DirectoryContextType.DirectoryServer, Server, Username, Password);
				Forest currentForest = Forest.GetForest(directoryContext);

				DomainCollection domainCollection = currentForest.Domains;

				foreach (Domain d in domainCollection)
				{
					Domains.Add(d.Name);
				}
			}
			catch (Exception) { }

			return Domains.ToArray();
		}

		/// <summary>
		/// Gets the domain name of the given server
		/// </summary>
		/// <returns>Domain name or empty</returns>
		public static string GetDomainName(string Server)
		{
			try
			{
				// The current caller's credentials are used, since no username or password is
				// passed.
				DirectoryContext directoryContext = new DirectoryContext(DirectoryContextType.DirectoryServer, Server);
				Domain domain = Domain.GetDomain(directoryContext);
				return domain.Name;
			}
			catch (Exception) { return string.Empty; }
		}
	}
}
