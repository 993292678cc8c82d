// Stand-in for Windows' System.DirectoryServices and the domain controller it talks to: the directory
// itself, held in memory and loaded from Seed.ldif at first use.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace System.DirectoryServices
{
	/// <summary>
	/// One object of the directory. Its DN is made from its RDN and its parent, so renaming or
	/// moving a container carries everything below it along. member values are held as the
	/// objects they name, so they follow renames and moves too.
	/// </summary>
	internal class StoredEntry
	{
		public string Rdn;
		public StoredEntry Parent;
		public bool Deleted;
		public string Password;
		public byte[] Security;
		public Dictionary<string, List<object>> Attributes = new Dictionary<string, List<object>>(StringComparer.OrdinalIgnoreCase);

		/// <summary>
		/// The distinguished name, from the RDN up
		/// </summary>
		public string DN
		{
			get { return Parent == null ? Rdn : Rdn + "," + Parent.DN; }
		}

		/// <summary>
		/// True when ClassName is one of the entry's object classes
		/// </summary>
		public bool IsA(string ClassName)
		{
			List<object> Classes;
			if (Attributes.TryGetValue("objectClass", out Classes))
				foreach (object Class in Classes)
					if (string.Equals((string)Class, ClassName, StringComparison.OrdinalIgnoreCase))
						return true;
			return false;
		}
	}

	/// <summary>
	/// A staged write: Replace sets the values (none clears), Add appends, Remove deletes them.
	/// </summary>
	internal class Change
	{
		public enum Kinds { Replace, Add, Remove }
		public Kinds Kind;
		public string Name;
		public List<object> Values;
	}

	/// <summary>
	/// The domain controller at localhost and the directory it serves, shared by the whole process.
	/// </summary>
	internal class DirectoryStore
	{
		public const uint BadPath = 0x80005000, ServerDown = 0x8007203A, LogonFailure = 0x8007052E,
			AccountDisabled = 0x80070533, AccountLocked = 0x80070775, NoSuchObject = 0x80072030,
			AlreadyExists = 0x80071392, NoSuchValue = 0x80072035, InvalidDN = 0x80072032,
			NotLeaf = 0x80072015, PasswordRefused = 0x800708C5;

		private static DirectoryStore instance;
		private List<StoredEntry> entries = new List<StoredEntry>();
		private StoredEntry rootDSE = new StoredEntry();
		private int nextRid = 1100;

		/// <summary>
		/// The directory, seeded at first use
		/// </summary>
		public static DirectoryStore Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new DirectoryStore();
					instance.Load(typeof(DirectoryStore).Assembly.GetManifestResourceStream("Seed.ldif"));
				}
				return instance;
			}
		}

		public static DirectoryServicesCOMException Error(uint Code, string Message)
		{
			return new DirectoryServicesCOMException(Message, unchecked((int)Code));
		}

		/// <summary>
		/// Reads LDIF records: "name: value", "name:: base64" for binary values, lines that go on
		/// with a leading space, and an empty dn for the RootDSE.
		/// </summary>
		private void Load(Stream Seed)
		{
			List<KeyValuePair<StoredEntry, string>> Members = new List<KeyValuePair<StoredEntry, string>>();
			List<string> Lines = new List<string>();
			using (StreamReader Reader = new StreamReader(Seed))
			{
				string Line;
				while ((Line = Reader.ReadLine()) != null)
				{
					if (Line.StartsWith(" ") && Lines.Count > 0)
						Lines[Lines.Count - 1] += Line.Substring(1);
					else if (!Line.StartsWith("#"))
						Lines.Add(Line);
				}
			}
			StoredEntry Entry = null;
			foreach (string Line in Lines)
			{
				if (Line.Trim().Length == 0)
				{
					Entry = null;
					continue;
				}
				int Colon = Line.IndexOf(':');
				string Name = Line.Substring(0, Colon);
				bool Binary = Line.Length > Colon + 1 && Line[Colon + 1] == ':';
				string Text = Line.Substring(Colon + (Binary ? 2 : 1)).Trim();
				if (Entry == null)
				{
					Entry = Text.Length == 0 ? rootDSE : Place(Text);
					continue;
				}
				if (Name.Equals("userPassword", StringComparison.OrdinalIgnoreCase))
					Entry.Password = Text;
				else if (Name.Equals("member", StringComparison.OrdinalIgnoreCase))
					Members.Add(new KeyValuePair<StoredEntry, string>(Entry, Text));
				else
					Add(Entry, Name, Binary ? (object)Convert.FromBase64String(Text) : Typed(Name, Text));
			}
			foreach (KeyValuePair<StoredEntry, string> Member in Members)
				Add(Member.Key, "member", Find(Member.Value));
			foreach (StoredEntry Seeded in entries)
			{
				byte[] Sid = First(Seeded.Attributes, "objectSid") as byte[];
				if (Sid != null && Sid[1] == 5)
					nextRid = Math.Max(nextRid, BitConverter.ToInt32(Sid, 24) + 1);
			}
		}

		/// <summary>
		/// Adds a seeded entry under its parent, or as a root when its parent is not held
		/// </summary>
		private StoredEntry Place(string DN)
		{
			List<string> Rdns = SplitDN(DN);
			StoredEntry Parent = Rdns.Count > 1 ? Find(string.Join(",", Rdns.GetRange(1, Rdns.Count - 1))) : null;
			StoredEntry Entry = new StoredEntry();
			Entry.Rdn = Parent == null ? string.Join(",", Rdns) : Rdns[0];
			Entry.Parent = Parent;
			entries.Add(Entry);
			return Entry;
		}

		/// <summary>
		/// Gives a seeded value the syntax of its attribute: Integer or Large Integer, else text
		/// </summary>
		private static object Typed(string Name, string Text)
		{
			switch (Name.ToLowerInvariant())
			{
				case "useraccountcontrol":
				case "primarygroupid":
				case "grouptype":
				case "minpwdlength":
					return int.Parse(Text);
				case "lockouttime":
				case "pwdlastset":
					return long.Parse(Text);
			}
			return Text;
		}

		private static void Add(StoredEntry Entry, string Name, object Value)
		{
			List<object> Values;
			if (!Entry.Attributes.TryGetValue(Name, out Values))
				Entry.Attributes[Name] = Values = new List<object>();
			Values.Add(Value);
		}

		public static object First(Dictionary<string, List<object>> Attributes, string Name)
		{
			List<object> Values;
			return Attributes.TryGetValue(Name, out Values) && Values.Count > 0 ? Values[0] : null;
		}

		/// <summary>
		/// Splits a DN into its RDNs, each trimmed to "type=value"; escaped commas stay in the
		/// value. Throws InvalidDN when it is not a DN.
		/// </summary>
		public static List<string> SplitDN(string DN)
		{
			List<string> Parts = new List<string>();
			StringBuilder Current = new StringBuilder();
			for (int i = 0; i < DN.Length; i++)
			{
				if (DN[i] == '\\' && i + 1 < DN.Length)
					Current.Append(DN[i]).Append(DN[++i]);
				else if (DN[i] == ',')
				{
					Parts.Add(Current.ToString());
					Current.Length = 0;
				}
				else
					Current.Append(DN[i]);
			}
			Parts.Add(Current.ToString());
			List<string> Rdns = new List<string>();
			foreach (string Part in Parts)
			{
				int Equals = Part.IndexOf('=');
				string Type = Equals > 0 ? Part.Substring(0, Equals).Trim() : string.Empty;
				string Value = Equals > 0 ? Part.Substring(Equals + 1).Trim() : string.Empty;
				bool Valid = Type.Length > 0 && Value.Length > 0 && char.IsLetter(Type[0]);
				foreach (char C in Type)
					Valid &= char.IsLetterOrDigit(C) || C == '-';
				if (!Valid)
					throw Error(InvalidDN, "An invalid dn syntax has been specified.");
				Rdns.Add(Type + "=" + Value);
			}
			return Rdns;
		}

		/// <summary>
		/// The value of an RDN with its escapes removed
		/// </summary>
		public static string RdnValue(string Rdn)
		{
			string Value = Rdn.Substring(Rdn.IndexOf('=') + 1);
			StringBuilder Plain = new StringBuilder();
			for (int i = 0; i < Value.Length; i++)
				Plain.Append(Value[i] == '\\' && i + 1 < Value.Length ? Value[++i] : Value[i]);
			return Plain.ToString();
		}

		/// <summary>
		/// The entry of a DN, or null when none has it
		/// </summary>
		public StoredEntry Find(string DN)
		{
			string Wanted = string.Join(",", SplitDN(DN));
			foreach (StoredEntry Entry in entries)
				if (string.Equals(Entry.DN, Wanted, StringComparison.OrdinalIgnoreCase))
					return Entry;
			return null;
		}

		/// <summary>
		/// The child of Parent named by Rdn, or null
		/// </summary>
		public StoredEntry Child(StoredEntry Parent, string Rdn)
		{
			foreach (StoredEntry Entry in Children(Parent))
				if (string.Equals(Entry.Rdn, SingleRdn(Rdn), StringComparison.OrdinalIgnoreCase))
					return Entry;
			return null;
		}

		public List<StoredEntry> Children(StoredEntry Parent)
		{
			return entries.FindAll(delegate(StoredEntry Entry) { return Entry.Parent == Parent && Parent != null; });
		}

		/// <summary>
		/// Root and everything below it
		/// </summary>
		public List<StoredEntry> Subtree(StoredEntry Root)
		{
			return entries.FindAll(delegate(StoredEntry Entry)
			{
				for (StoredEntry Above = Entry; Above != null; Above = Above.Parent)
					if (Above == Root)
						return true;
				return false;
			});
		}

		private static string SingleRdn(string Rdn)
		{
			List<string> Rdns = SplitDN(Rdn);
			if (Rdns.Count != 1)
				throw Error(InvalidDN, "An invalid dn syntax has been specified.");
			return Rdns[0];
		}

		/// <summary>
		/// Binds a path, LDAP://localhost/ followed by a DN, RootDSE or &lt;SID=hex&gt;, as the
		/// given account: the server first, then the logon, then the object.
		/// </summary>
		public StoredEntry Bind(string Path, string Username, string Password)
		{
			if (Path == null || !Path.StartsWith("LDAP://", StringComparison.Ordinal) || Path.IndexOf('/', 7) < 0)
				throw Error(BadPath, "Unknown error (0x80005000)");
			int Slash = Path.IndexOf('/', 7);
			Connect(Path.Substring(7, Slash - 7), Username, Password);
			string DN = Path.Substring(Slash + 1);
			StoredEntry Entry = null;
			if (DN.Equals("RootDSE", StringComparison.OrdinalIgnoreCase))
				return rootDSE;
			if (DN.StartsWith("<SID=", StringComparison.OrdinalIgnoreCase) && DN.EndsWith(">"))
			{
				string Hex = DN.Substring(5, DN.Length - 6);
				byte[] Sid = new byte[Hex.Length / 2];
				try
				{
					for (int i = 0; i < Sid.Length; i++)
						Sid[i] = Convert.ToByte(Hex.Substring(2 * i, 2), 16);
				}
				catch (FormatException)
				{
					throw Error(BadPath, "Unknown error (0x80005000)");
				}
				Entry = entries.Find(delegate(StoredEntry Candidate) { return SameValue(First(Candidate.Attributes, "objectSid"), Sid); });
			}
			else
			{
				try
				{
					Entry = Find(DN);
				}
				catch (DirectoryServicesCOMException)
				{
					throw Error(BadPath, "Unknown error (0x80005000)");
				}
			}
			if (Entry == null)
				throw Error(NoSuchObject, "There is no such object on the server.");
			return Entry;
		}

		/// <summary>
		/// Checks the server and the logon. No user name is the calling process's own logon, which
		/// is let in; otherwise the name may be the account name, DOMAIN\name, the UPN or the DN.
		/// </summary>
		public void Connect(string Server, string Username, string Password)
		{
			if (!string.Equals(Server, "localhost", StringComparison.OrdinalIgnoreCase))
				throw Error(ServerDown, "The server is not operational.");
			if (string.IsNullOrEmpty(Username))
				return;
			string Name = Username;
			int Backslash = Username.IndexOf('\\');
			if (Backslash >= 0 && Username.IndexOf('=') < 0)
			{
				string Domain = Username.Substring(0, Backslash);
				Name = entries.Exists(delegate(StoredEntry Entry) { return Entry.IsA("domainDNS") && RdnValue(Entry.Rdn.Split(',')[0]).Equals(Domain, StringComparison.OrdinalIgnoreCase); })
					? Username.Substring(Backslash + 1) : null;
			}
			StoredEntry Account = entries.Find(delegate(StoredEntry Entry)
			{
				return Entry.IsA("user") && (SameValue(First(Entry.Attributes, "sAMAccountName"), Name) ||
					SameValue(First(Entry.Attributes, "userPrincipalName"), Name) || SameValue(Entry.DN, Name));
			});
			if (Account == null || Account.Password == null || Account.Password != Password)
				throw Error(LogonFailure, "The user name or password is incorrect.");
			if ((Convert.ToInt32(First(Account.Attributes, "userAccountControl") ?? 0) & 2) != 0)
				throw Error(AccountDisabled, "The referenced account is currently disabled and may not be logged on to.");
			if (IsLocked(Account.Attributes))
				throw Error(AccountLocked, "The referenced account is currently locked out and may not be logged on to.");
		}

		/// <summary>
		/// An account is locked out while its lockoutTime is not 0
		/// </summary>
		public static bool IsLocked(Dictionary<string, List<object>> Attributes)
		{
			object LockoutTime = First(Attributes, "lockoutTime");
			return LockoutTime != null && Convert.ToInt64(LockoutTime) != 0;
		}

		/// <summary>
		/// What a read of the entry gives: its attributes, with the ones the directory keeps itself
		/// (name, the naming attribute, distinguishedName, memberOf); byte arrays are copies.
		/// </summary>
		public Dictionary<string, List<object>> Read(StoredEntry Entry)
		{
			Dictionary<string, List<object>> View = new Dictionary<string, List<object>>(StringComparer.OrdinalIgnoreCase);
			foreach (KeyValuePair<string, List<object>> Pair in Entry.Attributes)
				View[Pair.Key] = Pair.Value.ConvertAll<object>(Export);
			if (Entry == rootDSE)
				return View;
			string Rdn = SplitDN(Entry.DN)[0];
			View["name"] = new List<object> { RdnValue(Rdn) };
			View[Rdn.Substring(0, Rdn.IndexOf('='))] = new List<object> { RdnValue(Rdn) };
			View["distinguishedName"] = new List<object> { Entry.DN };
			List<object> MemberOf = new List<object>();
			foreach (StoredEntry Group in entries)
				if (Group.Attributes.ContainsKey("member") && Group.Attributes["member"].Contains(Entry))
					MemberOf.Add(Group.DN);
			if (MemberOf.Count > 0)
				View["memberOf"] = MemberOf;
			return View;
		}

		/// <summary>
		/// Values of an attribute asked for by name: constructed ones (canonicalName) too
		/// </summary>
		public List<object> Read(StoredEntry Entry, string Name)
		{
			if (Name.Equals("canonicalName", StringComparison.OrdinalIgnoreCase) && Entry != rootDSE)
			{
				string Domain = string.Empty, Path = string.Empty;
				foreach (string Rdn in SplitDN(Entry.DN))
				{
					if (Rdn.StartsWith("DC=", StringComparison.OrdinalIgnoreCase))
						Domain += (Domain.Length > 0 ? "." : string.Empty) + RdnValue(Rdn);
					else
						Path = "/" + RdnValue(Rdn) + Path;
				}
				return new List<object> { Domain + (Path.Length > 0 ? Path : "/") };
			}
			List<object> Values;
			return Read(Entry).TryGetValue(Name, out Values) ? Values : new List<object>();
		}

		private static object Export(object Value)
		{
			if (Value is StoredEntry)
				return ((StoredEntry)Value).DN;
			if (Value is byte[])
				return ((byte[])Value).Clone();
			return Value;
		}

		/// <summary>
		/// Values are equal when they are the same entry or bytes, or the same text in any case
		/// </summary>
		public static bool SameValue(object A, object B)
		{
			if (A is byte[] && B is byte[])
				return Convert.ToBase64String((byte[])A) == Convert.ToBase64String((byte[])B);
			if (A is StoredEntry || B is StoredEntry)
				return A == B;
			return A != null && B != null && string.Equals(Convert.ToString(A), Convert.ToString(B), StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Applies staged writes to the entry, all or none. member values must be the DNs of
		/// existing entries.
		/// </summary>
		public void Apply(StoredEntry Entry, List<Change> Changes)
		{
			Dictionary<string, List<object>> Attributes = new Dictionary<string, List<object>>(StringComparer.OrdinalIgnoreCase);
			foreach (KeyValuePair<string, List<object>> Pair in Entry.Attributes)
				Attributes[Pair.Key] = new List<object>(Pair.Value);
			foreach (Change Staged in Changes)
			{
				List<object> Current;
				if (!Attributes.TryGetValue(Staged.Name, out Current))
					Current = new List<object>();
				List<object> Values = new List<object>();
				foreach (object Value in Staged.Values)
				{
					object Stored = Import(Staged.Name, Value);
					if (Stored == null)
						throw Error(Staged.Kind == Change.Kinds.Remove ? NoSuchValue : NoSuchObject, "There is no such object on the server.");
					Values.Add(Stored);
				}
				if (Staged.Kind == Change.Kinds.Replace)
					Current = Values;
				foreach (object Value in Staged.Kind == Change.Kinds.Replace ? new List<object>() : Values)
				{
					int Index = Current.FindIndex(delegate(object Held) { return SameValue(Held, Value); });
					if (Staged.Kind == Change.Kinds.Add && Index >= 0)
						throw Error(AlreadyExists, "The object already exists.");
					if (Staged.Kind == Change.Kinds.Remove && Index < 0)
						throw Error(NoSuchValue, "The specified directory service attribute or value does not exist.");
					if (Staged.Kind == Change.Kinds.Add)
						Current.Add(Value);
					else
						Current.RemoveAt(Index);
				}
				if (Current.Count > 0)
					Attributes[Staged.Name] = Current;
				else
					Attributes.Remove(Staged.Name);
			}
			Entry.Attributes = Attributes;
		}

		/// <summary>
		/// A written value in its attribute's syntax: an int written to a Large Integer attribute
		/// is kept as a long
		/// </summary>
		public static object Syntax(string Name, object Value)
		{
			return Value is int && Typed(Name, "0") is long ? (object)(long)(int)Value : Value;
		}

		/// <summary>
		/// The form a written value is kept in: member values become the entries they name (null
		/// when none has that DN), byte arrays are copied, the rest keep their type.
		/// </summary>
		private object Import(string Name, object Value)
		{
			if (!Name.Equals("member", StringComparison.OrdinalIgnoreCase))
				return Value is byte[] ? ((byte[])Value).Clone() : Value;
			if (!(Value is string))
				throw Error(InvalidDN, "An invalid dn syntax has been specified.");
			return Find((string)Value);
		}

		/// <summary>
		/// Creates an entry of a class under Parent with the values staged for it
		/// </summary>
		public StoredEntry Create(StoredEntry Parent, string Rdn, string ClassName, List<Change> Changes)
		{
			Rdn = SingleRdn(Rdn);
			if (Child(Parent, Rdn) != null)
				throw Error(AlreadyExists, "The object already exists.");
			string Category;
			List<object> Classes = new List<object> { "top" };
			switch (ClassName.ToLowerInvariant())
			{
				case "user":
					Classes.AddRange(new object[] { "person", "organizationalPerson", "user" });
					Category = "Person";
					break;
				case "group":
					Classes.Add("group");
					Category = "Group";
					break;
				case "organizationalunit":
					Classes.Add("organizationalUnit");
					Category = "Organizational-Unit";
					break;
				case "container":
					Classes.Add("container");
					Category = "Container";
					break;
				default:
					throw Error(NoSuchObject, "The specified class is not in the schema.");
			}
			StoredEntry Entry = new StoredEntry();
			Entry.Rdn = Rdn;
			Entry.Parent = Parent;
			Entry.Attributes["objectClass"] = Classes;
			Entry.Attributes["objectCategory"] = new List<object> { CategoryDN(Category) };
			if (Category == "Person" || Category == "Group")
				Entry.Attributes["objectSid"] = new List<object> { NewSid(Parent) };
			if (Category == "Person")
			{
				Entry.Attributes["primaryGroupID"] = new List<object> { 513 };
				Entry.Attributes["userAccountControl"] = new List<object> { 546 };
				Entry.Attributes["pwdLastSet"] = new List<object> { 0L };
			}
			if (Category == "Group")
				Entry.Attributes["groupType"] = new List<object> { -2147483646 };
			Apply(Entry, Changes);
			entries.Add(Entry);
			return Entry;
		}

		/// <summary>
		/// The DN of a class's category, as objectCategory holds it
		/// </summary>
		public string CategoryDN(string Category)
		{
			return "CN=" + Category + ",CN=Schema," + First(rootDSE.Attributes, "configurationNamingContext");
		}

		/// <summary>
		/// A SID of the domain that holds Parent, with the next free RID
		/// </summary>
		private byte[] NewSid(StoredEntry Parent)
		{
			byte[] Domain = (byte[])First(DomainOf(Parent).Attributes, "objectSid");
			byte[] Sid = new byte[Domain.Length + 4];
			Domain.CopyTo(Sid, 0);
			Sid[1]++;
			BitConverter.GetBytes(nextRid++).CopyTo(Sid, Domain.Length);
			return Sid;
		}

		private static StoredEntry DomainOf(StoredEntry Entry)
		{
			while (Entry != null && !Entry.IsA("domainDNS"))
				Entry = Entry.Parent;
			return Entry;
		}

		/// <summary>
		/// The DNS name of a domain's DN: its DC values joined by dots
		/// </summary>
		public static string DnsName(string DN)
		{
			List<string> Names = new List<string>();
			foreach (string Rdn in SplitDN(DN))
				Names.Add(RdnValue(Rdn));
			return string.Join(".", Names);
		}

		public List<string> DomainNames()
		{
			List<string> Names = new List<string>();
			foreach (StoredEntry Entry in entries)
				if (Entry.IsA("domainDNS"))
					Names.Add(DnsName(Entry.DN));
			return Names;
		}

		public string DefaultDomainName()
		{
			return DnsName((string)First(rootDSE.Attributes, "defaultNamingContext"));
		}

		/// <summary>
		/// Gives the entry a new RDN and, when NewParent is not its own, a new parent
		/// </summary>
		public void Move(StoredEntry Entry, StoredEntry NewParent, string NewRdn)
		{
			NewRdn = SingleRdn(NewRdn);
			StoredEntry Existing = Child(NewParent, NewRdn);
			if (Existing != null && Existing != Entry)
				throw Error(AlreadyExists, "The object already exists.");
			Entry.Parent = NewParent;
			Entry.Rdn = NewRdn;
		}

		/// <summary>
		/// Deletes the entry, with everything below it when Tree is set, and drops it from every
		/// group; a group left with no member keeps no member attribute
		/// </summary>
		public void Delete(StoredEntry Entry, bool Tree)
		{
			List<StoredEntry> Gone = Subtree(Entry);
			if (!Tree && Gone.Count > 1)
				throw Error(NotLeaf, "The operation can be performed only on a leaf object.");
			foreach (StoredEntry Deleted in Gone)
			{
				Deleted.Deleted = true;
				entries.Remove(Deleted);
			}
			foreach (StoredEntry Group in entries)
				if (Group.Attributes.ContainsKey("member"))
				{
					Group.Attributes["member"].RemoveAll(delegate(object Member) { return ((StoredEntry)Member).Deleted; });
					if (Group.Attributes["member"].Count == 0)
						Group.Attributes.Remove("member");
				}
		}

		/// <summary>
		/// Sets an account's password when the domain's minPwdLength allows it
		/// </summary>
		public void SetPassword(StoredEntry Entry, string Password)
		{
			StoredEntry Domain = DomainOf(Entry);
			int MinLength = Domain == null ? 0 : Convert.ToInt32(First(Domain.Attributes, "minPwdLength") ?? 0);
			if (Password == null || Password.Length < MinLength)
				throw Error(PasswordRefused, "The password does not meet the password policy requirements.");
			Entry.Password = Password;
			Entry.Attributes["pwdLastSet"] = new List<object> { DateTime.UtcNow.ToFileTimeUtc() };
		}

		/// <summary>
		/// The entries of the subtree at Root that Filter matches
		/// </summary>
		public List<StoredEntry> Search(StoredEntry Root, string Filter)
		{
			List<StoredEntry> Found = new List<StoredEntry>();
			foreach (StoredEntry Entry in Subtree(Root))
				if (new SearchFilter(Filter, Read(Entry), this).Matches())
					Found.Add(Entry);
			return Found;
		}
	}
}
