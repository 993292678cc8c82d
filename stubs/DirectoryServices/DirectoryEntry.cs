// Stand-in for Windows' System.DirectoryServices and the domain controller it talks to: an entry of
// the in-memory directory, bound lazily as ADSI does, with a property cache and staged writes.
using System;
using System.Collections.Generic;

namespace System.DirectoryServices
{
	/// <summary>
	/// An object of the directory, opened by path. The constructors never throw: the first use
	/// binds, and throws when the path, server or logon is bad. Reads come from a property cache
	/// loaded at bind; writes are staged there and applied by CommitChanges.
	/// </summary>
	public class DirectoryEntry : IDisposable
	{
		private string path;
		private string username;
		private string password;
		private StoredEntry entry;
		private StoredEntry newParent;
		private string newRdn;
		private string newClass;
		private Dictionary<string, List<object>> cache;
		private List<Change> changes = new List<Change>();
		private ActiveDirectorySecurity security;

		/// <summary>
		/// Constructor, opens Path with the calling process's own logon
		/// </summary>
		public DirectoryEntry(string Path)
			: this(Path, null, null)
		{
		}

		/// <summary>
		/// Constructor, opens Path with Logon Credentials
		/// </summary>
		public DirectoryEntry(string Path, string Username, string Password)
			: this(Path, Username, Password, AuthenticationTypes.None)
		{
		}

		/// <summary>
		/// Constructor, opens Path with Logon Credentials
		/// </summary>
		public DirectoryEntry(string Path, string Username, string Password, AuthenticationTypes AuthenticationType)
		{
			path = Path;
			username = Username;
			password = Password;
		}

		/// <summary>
		/// A child made by Children.Add, created in the directory by CommitChanges
		/// </summary>
		internal DirectoryEntry(DirectoryEntry Parent, string Rdn, string ClassName)
			: this(Parent.PathOf(Rdn + "," + Parent.Bind().DN), Parent.username, Parent.password)
		{
			newParent = Parent.Bind();
			newRdn = Rdn;
			newClass = ClassName;
			cache = new Dictionary<string, List<object>>(StringComparer.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Binds on first use, then checks that the object is still there
		/// </summary>
		internal StoredEntry Bind()
		{
			if (newParent != null)
				throw DirectoryStore.Error(DirectoryStore.NoSuchObject, "There is no such object on the server.");
			if (entry == null)
			{
				StoredEntry Bound = DirectoryStore.Instance.Bind(path, username, password);
				cache = DirectoryStore.Instance.Read(Bound);
				entry = Bound;
			}
			if (entry.Deleted)
				throw DirectoryStore.Error(DirectoryStore.NoSuchObject, "There is no such object on the server.");
			return entry;
		}

		/// <summary>
		/// The server named by the path
		/// </summary>
		internal string Server
		{
			get
			{
				int Slash = path.IndexOf('/', 7);
				return Slash < 0 ? path.Substring(7) : path.Substring(7, Slash - 7);
			}
		}

		/// <summary>
		/// The path of a DN on this entry's server
		/// </summary>
		internal string PathOf(string DN)
		{
			return "LDAP://" + Server + "/" + DN;
		}

		/// <summary>
		/// An entry below this one, opened with the same logon
		/// </summary>
		internal DirectoryEntry Open(StoredEntry Child)
		{
			return new DirectoryEntry(PathOf(Child.DN), username, password);
		}

		/// <summary>
		/// The property cache, with the staged writes in it
		/// </summary>
		internal Dictionary<string, List<object>> Cache
		{
			get
			{
				if (newParent == null)
					Bind();
				return cache;
			}
		}

		/// <summary>
		/// Stages a write and shows it in the cache at once
		/// </summary>
		internal void Stage(Change.Kinds Kind, string Name, List<object> Values)
		{
			Values = Values.ConvertAll<object>(delegate(object Value) { return DirectoryStore.Syntax(Name, Value); });
			Dictionary<string, List<object>> Properties = Cache;
			List<object> Current;
			if (!Properties.TryGetValue(Name, out Current))
				Current = new List<object>();
			if (Kind == Change.Kinds.Replace)
				Current = new List<object>(Values);
			else if (Kind == Change.Kinds.Add)
				Current.AddRange(Values);
			else
				foreach (object Value in Values)
					Current.RemoveAll(delegate(object Held) { return DirectoryStore.SameValue(Held, Value); });
			if (Current.Count > 0)
				Properties[Name] = Current;
			else
				Properties.Remove(Name);
			Change Staged = new Change();
			Staged.Kind = Kind;
			Staged.Name = Name;
			Staged.Values = Values;
			changes.Add(Staged);
		}

		/// <summary>
		/// The path this entry was opened by; after Rename or MoveTo, LDAP://server/new DN
		/// </summary>
		public string Path
		{
			get { return path; }
		}

		/// <summary>
		/// The RDN of the object, such as CN=Administrator
		/// </summary>
		public string Name
		{
			get
			{
				if (newParent != null)
					return newRdn;
				StoredEntry Bound = Bind();
				return Bound.Rdn == null ? string.Empty : DirectoryStore.SplitDN(Bound.DN)[0];
			}
		}

		/// <summary>
		/// Binds this entry and gives the one above it, itself unbound
		/// </summary>
		public DirectoryEntry Parent
		{
			get
			{
				List<string> Rdns = DirectoryStore.SplitDN(Bind().DN);
				return new DirectoryEntry(PathOf(string.Join(",", Rdns.GetRange(1, Rdns.Count - 1))), username, password);
			}
		}

		public PropertyCollection Properties
		{
			get
			{
				if (newParent == null)
					Bind();
				return new PropertyCollection(this);
			}
		}

		public DirectoryEntries Children
		{
			get
			{
				Bind();
				return new DirectoryEntries(this);
			}
		}

		/// <summary>
		/// The object's security descriptor; changes to it are kept by CommitChanges
		/// </summary>
		public ActiveDirectorySecurity ObjectSecurity
		{
			get
			{
				if (security == null)
				{
					security = new ActiveDirectorySecurity();
					byte[] Stored = newParent == null ? Bind().Security : null;
					if (Stored != null)
						security.SetSecurityDescriptorBinaryForm(Stored);
				}
				return security;
			}
		}

		/// <summary>
		/// Creates a new entry, or applies the staged writes, and keeps the security descriptor
		/// </summary>
		public void CommitChanges()
		{
			try
			{
				if (newParent != null)
				{
					entry = DirectoryStore.Instance.Create(newParent, newRdn, newClass, changes);
					newParent = null;
					cache = DirectoryStore.Instance.Read(entry);
				}
				else
					DirectoryStore.Instance.Apply(Bind(), changes);
			}
			finally
			{
				changes.Clear();
			}
			if (security != null)
				entry.Security = security.GetSecurityDescriptorBinaryForm();
		}

		/// <summary>
		/// Nothing is held open, so this never throws
		/// </summary>
		public void Close()
		{
		}

		public void Dispose()
		{
			Close();
		}

		/// <summary>
		/// Gives the object a new RDN at once
		/// </summary>
		public void Rename(string NewName)
		{
			StoredEntry Bound = Bind();
			DirectoryStore.Instance.Move(Bound, Bound.Parent, NewName);
			Moved();
		}

		/// <summary>
		/// Moves the object and everything below it under NewParent at once, with a new RDN
		/// </summary>
		public void MoveTo(DirectoryEntry NewParent, string NewName)
		{
			StoredEntry Bound = Bind();
			DirectoryStore.Instance.Move(Bound, NewParent.Bind(), NewName);
			Moved();
		}

		private void Moved()
		{
			path = PathOf(entry.DN);
			cache = DirectoryStore.Instance.Read(entry);
		}

		/// <summary>
		/// Deletes the object and everything below it at once
		/// </summary>
		public void DeleteTree()
		{
			DirectoryStore.Instance.Delete(Bind(), true);
		}

		/// <summary>
		/// Reloads the property cache, dropping writes not yet committed
		/// </summary>
		public void RefreshCache()
		{
			cache = DirectoryStore.Instance.Read(Bind());
			changes.Clear();
		}

		/// <summary>
		/// Calls a method of the object: SetPassword(password), GetInfoEx(names, 0) and
		/// GetEx(name), which load attributes into the cache, constructed ones too
		/// </summary>
		public object Invoke(string MethodName, params object[] Args)
		{
			StoredEntry Bound = Bind();
			switch (MethodName)
			{
				case "SetPassword":
					DirectoryStore.Instance.SetPassword(Bound, (string)Args[0]);
					return null;
				case "GetInfoEx":
				case "GetEx":
					object[] Names = MethodName == "GetEx" ? Args : (object[])Args[0];
					foreach (object Name in Names)
					{
						List<object> Values = DirectoryStore.Instance.Read(Bound, (string)Name);
						if (Values.Count > 0)
							cache[(string)Name] = Values;
						else
							cache.Remove((string)Name);
					}
					return MethodName == "GetEx" ? InvokeGet((string)Args[0]) : null;
			}
			throw new NotSupportedException(MethodName);
		}

		/// <summary>
		/// Reads a property as Value does; IsAccountLocked is true while lockoutTime is not 0
		/// </summary>
		public object InvokeGet(string PropertyName)
		{
			if (PropertyName == "IsAccountLocked")
				return DirectoryStore.IsLocked(Cache);
			return Properties[PropertyName].Value;
		}

		/// <summary>
		/// Stages a property, as setting Value does
		/// </summary>
		public void InvokeSet(string PropertyName, params object[] Args)
		{
			Properties[PropertyName].Value = Args.Length == 1 ? Args[0] : Args;
		}
	}
}
