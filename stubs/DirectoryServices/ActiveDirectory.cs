// Stand-in for Windows' System.DirectoryServices and the domain controller it talks to: the forest
// and its domains, as the in-memory directory holds them.
using System;
using System.Collections;
using System.DirectoryServices;

namespace System.DirectoryServices.ActiveDirectory
{
	public enum DirectoryContextType
	{
		DirectoryServer = 2
	}

	/// <summary>
	/// A server to ask, with the logon to ask it with (none: the calling process's own)
	/// </summary>
	public class DirectoryContext
	{
		internal string Name;
		internal string Username;
		internal string Password;

		public DirectoryContext(DirectoryContextType ContextType, string Name)
			: this(ContextType, Name, null, null)
		{
		}

		public DirectoryContext(DirectoryContextType ContextType, string Name, string Username, string Password)
		{
			this.Name = Name;
			this.Username = Username;
			this.Password = Password;
		}
	}

	/// <summary>
	/// The forest of a server: every domain of the directory
	/// </summary>
	public class Forest
	{
		private Forest()
		{
		}

		/// <summary>
		/// Throws for a server other than localhost or a wrong logon
		/// </summary>
		public static Forest GetForest(DirectoryContext Context)
		{
			DirectoryStore.Instance.Connect(Context.Name, Context.Username, Context.Password);
			return new Forest();
		}

		public DomainCollection Domains
		{
			get { return new DomainCollection(); }
		}
	}

	/// <summary>
	/// The domains of a forest, by DNS name
	/// </summary>
	public class DomainCollection : ReadOnlyCollectionBase
	{
		internal DomainCollection()
		{
			foreach (string Name in DirectoryStore.Instance.DomainNames())
				InnerList.Add(new Domain(Name));
		}
	}

	/// <summary>
	/// A domain, by DNS name
	/// </summary>
	public class Domain
	{
		private string name;

		internal Domain(string Name)
		{
			name = Name;
		}

		public string Name
		{
			get { return name; }
		}

		/// <summary>
		/// The domain of the server's defaultNamingContext; throws for a server other than
		/// localhost or a wrong logon
		/// </summary>
		public static Domain GetDomain(DirectoryContext Context)
		{
			DirectoryStore.Instance.Connect(Context.Name, Context.Username, Context.Password);
			return new Domain(DirectoryStore.Instance.DefaultDomainName());
		}
	}
}
