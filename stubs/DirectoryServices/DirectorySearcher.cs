// Stand-in for Windows' System.DirectoryServices and the domain controller it talks to: subtree
// searches of the in-memory directory with LDAP filters.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace System.DirectoryServices
{
	/// <summary>
	/// Searches the subtree at a root entry for the entries a filter matches
	/// </summary>
	public class DirectorySearcher : IDisposable
	{
		private DirectoryEntry searchRoot;
		private string filter = "(objectClass=*)";
		private SearchScope searchScope = SearchScope.Subtree;
		private ReferralChasingOption referralChasing = ReferralChasingOption.All;

		/// <summary>
		/// Constructor, searches below the given entry
		/// </summary>
		public DirectorySearcher(DirectoryEntry SearchRoot)
		{
			searchRoot = SearchRoot;
		}

		/// <summary>
		/// The LDAP filter: &amp;, |, !, (attr=value) and (attr=*)
		/// </summary>
		public string Filter
		{
			get { return filter; }
			set { filter = value; }
		}

		/// <summary>
		/// Only Subtree is served: the root and everything below it
		/// </summary>
		public SearchScope SearchScope
		{
			get { return searchScope; }
			set { searchScope = value; }
		}

		/// <summary>
		/// One directory holds every partition, so there is never a referral to chase
		/// </summary>
		public ReferralChasingOption ReferralChasing
		{
			get { return referralChasing; }
			set { referralChasing = value; }
		}

		/// <summary>
		/// The first match, or null
		/// </summary>
		public SearchResult FindOne()
		{
			SearchResultCollection Results = FindAll();
			return Results.Count > 0 ? Results[0] : null;
		}

		/// <summary>
		/// Every match; the root binds first, so a root that can't be opened throws
		/// </summary>
		public SearchResultCollection FindAll()
		{
			StoredEntry Root = searchRoot.Bind();
			List<SearchResult> Results = new List<SearchResult>();
			foreach (StoredEntry Entry in DirectoryStore.Instance.Search(Root, filter))
				Results.Add(new SearchResult(searchRoot.PathOf(Entry.DN)));
			return new SearchResultCollection(Results);
		}

		public void Dispose()
		{
		}
	}

	/// <summary>
	/// One entry found by a search
	/// </summary>
	public class SearchResult
	{
		private string path;

		internal SearchResult(string Path)
		{
			path = Path;
		}

		/// <summary>
		/// The entry's path, LDAP://server/DN
		/// </summary>
		public string Path
		{
			get { return path; }
		}
	}

	/// <summary>
	/// The entries found by a search
	/// </summary>
	public class SearchResultCollection : IEnumerable, IDisposable
	{
		private List<SearchResult> results;

		internal SearchResultCollection(List<SearchResult> Results)
		{
			results = Results;
		}

		public int Count
		{
			get { return results.Count; }
		}

		internal SearchResult this[int Index]
		{
			get { return results[Index]; }
		}

		public IEnumerator GetEnumerator()
		{
			return results.GetEnumerator();
		}

		/// <summary>
		/// Nothing is held open
		/// </summary>
		public void Dispose()
		{
		}
	}

	/// <summary>
	/// Reads an LDAP filter and tests it on one entry's attributes; values compare in any case
	/// and \xx escapes are decoded. objectCategory=class name means that class's category DN.
	/// </summary>
	internal class SearchFilter
	{
		private string text;
		private int position;
		private Dictionary<string, List<object>> attributes;
		private DirectoryStore directory;

		public SearchFilter(string Filter, Dictionary<string, List<object>> Attributes, DirectoryStore Directory)
		{
			text = Filter.Trim().StartsWith("(") ? Filter.Trim() : "(" + Filter.Trim() + ")";
			attributes = Attributes;
			directory = Directory;
		}

		public bool Matches()
		{
			bool Result = Term();
			if (position != text.Length)
				throw Invalid();
			return Result;
		}

		private ArgumentException Invalid()
		{
			return new ArgumentException("The (" + text + ") search filter is invalid.");
		}

		private bool Term()
		{
			if (position >= text.Length || text[position] != '(')
				throw Invalid();
			position++;
			bool Result;
			char Operator = position < text.Length ? text[position] : ')';
			if (Operator == '&' || Operator == '|')
			{
				position++;
				Result = Operator == '&';
				do
				{
					bool Item = Term();
					Result = Operator == '&' ? Result && Item : Result || Item;
				}
				while (position < text.Length && text[position] == '(');
			}
			else if (Operator == '!')
			{
				position++;
				Result = !Term();
			}
			else
				Result = Item();
			if (position >= text.Length || text[position] != ')')
				throw Invalid();
			position++;
			return Result;
		}

		private bool Item()
		{
			int Close = text.IndexOf(')', position);
			int Equals = text.IndexOf('=', position);
			if (Close < 0 || Equals < 0 || Equals > Close)
				throw Invalid();
			string Name = text.Substring(position, Equals - position).Trim();
			string Raw = text.Substring(Equals + 1, Close - Equals - 1);
			position = Close;
			if (Name.Length == 0)
				throw Invalid();
			List<object> Values;
			if (!attributes.TryGetValue(Name, out Values) || Values.Count == 0)
				return false;
			if (Raw == "*")
				return true;
			StringBuilder Value = new StringBuilder();
			for (int i = 0; i < Raw.Length; i++)
			{
				if (Raw[i] == '\\' && i + 2 < Raw.Length)
				{
					Value.Append((char)Convert.ToByte(Raw.Substring(i + 1, 2), 16));
					i += 2;
				}
				else
					Value.Append(Raw[i]);
			}
			string Wanted = Value.ToString();
			if (Name.Equals("objectCategory", StringComparison.OrdinalIgnoreCase) && Wanted.IndexOf('=') < 0)
			{
				switch (Wanted.ToLowerInvariant())
				{
					case "user":
					case "person": Wanted = directory.CategoryDN("Person"); break;
					case "group": Wanted = directory.CategoryDN("Group"); break;
					case "computer": Wanted = directory.CategoryDN("Computer"); break;
					case "organizationalunit": Wanted = directory.CategoryDN("Organizational-Unit"); break;
				}
			}
			foreach (object Held in Values)
				if (DirectoryStore.SameValue(Held, Wanted))
					return true;
			return false;
		}
	}
}
