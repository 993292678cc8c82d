// Stand-in for Windows' System.DirectoryServices and the domain controller it talks to: the children
// and the properties of an entry of the in-memory directory.
using System;
using System.Collections;
using System.Collections.Generic;

namespace System.DirectoryServices
{
	/// <summary>
	/// The entries right below a container
	/// </summary>
	public class DirectoryEntries : IEnumerable
	{
		private DirectoryEntry container;

		internal DirectoryEntries(DirectoryEntry Container)
		{
			container = Container;
		}

		/// <summary>
		/// A new child, such as "OU=Sales", of a class; CommitChanges creates it
		/// </summary>
		public DirectoryEntry Add(string Name, string SchemaClassName)
		{
			return new DirectoryEntry(container, Name, SchemaClassName);
		}

		/// <summary>
		/// The child with that RDN; throws when there is none
		/// </summary>
		public DirectoryEntry Find(string Name)
		{
			return Find(Name, null);
		}

		/// <summary>
		/// The child with that RDN and class; throws when there is none
		/// </summary>
		public DirectoryEntry Find(string Name, string SchemaClassName)
		{
			StoredEntry Child = DirectoryStore.Instance.Child(container.Bind(), Name);
			if (Child == null || (SchemaClassName != null && !Child.IsA(SchemaClassName)))
				throw DirectoryStore.Error(DirectoryStore.NoSuchObject, "There is no such object on the server.");
			return container.Open(Child);
		}

		/// <summary>
		/// Deletes the child with the entry's RDN at once; it must have no children
		/// </summary>
		public void Remove(DirectoryEntry Entry)
		{
			StoredEntry Child = DirectoryStore.Instance.Child(container.Bind(), Entry.Name);
			if (Child == null)
				throw DirectoryStore.Error(DirectoryStore.NoSuchObject, "There is no such object on the server.");
			DirectoryStore.Instance.Delete(Child, false);
		}

		public IEnumerator GetEnumerator()
		{
			List<DirectoryEntry> Children = new List<DirectoryEntry>();
			foreach (StoredEntry Child in DirectoryStore.Instance.Children(container.Bind()))
				Children.Add(container.Open(Child));
			return Children.GetEnumerator();
		}
	}

	/// <summary>
	/// The properties in an entry's cache, by name in any case
	/// </summary>
	public class PropertyCollection
	{
		private DirectoryEntry owner;

		internal PropertyCollection(DirectoryEntry Owner)
		{
			owner = Owner;
		}

		public PropertyValueCollection this[string PropertyName]
		{
			get { return new PropertyValueCollection(owner, PropertyName); }
		}

		public bool Contains(string PropertyName)
		{
			return owner.Cache.ContainsKey(PropertyName);
		}

		public int Count
		{
			get { return owner.Cache.Count; }
		}

		public ICollection PropertyNames
		{
			get { return new List<string>(owner.Cache.Keys); }
		}
	}

	/// <summary>
	/// The values of one property. Value is null for none, the value itself for one and object[]
	/// for several; byte arrays are handed out as copies.
	/// </summary>
	public class PropertyValueCollection
	{
		private DirectoryEntry owner;
		private string name;

		internal PropertyValueCollection(DirectoryEntry Owner, string Name)
		{
			owner = Owner;
			name = Name;
		}

		private List<object> Values
		{
			get
			{
				List<object> Held;
				return owner.Cache.TryGetValue(name, out Held) ? Held : new List<object>();
			}
		}

		private static object Copy(object Value)
		{
			return Value is byte[] ? ((byte[])Value).Clone() : Value;
		}

		/// <summary>
		/// Setting stages a replace of every value; null clears the property
		/// </summary>
		public object Value
		{
			get
			{
				List<object> Held = Values;
				if (Held.Count == 0)
					return null;
				if (Held.Count == 1)
					return Copy(Held[0]);
				return Held.ConvertAll<object>(Copy).ToArray();
			}
			set
			{
				List<object> New = new List<object>();
				if (value is object[])
					New.AddRange((object[])value);
				else if (value != null)
					New.Add(value);
				owner.Stage(Change.Kinds.Replace, name, New);
			}
		}

		public object this[int Index]
		{
			get { return Copy(Values[Index]); }
		}

		/// <summary>
		/// Stages adding a value
		/// </summary>
		public int Add(object Value)
		{
			owner.Stage(Change.Kinds.Add, name, new List<object> { Value });
			return Values.Count - 1;
		}

		/// <summary>
		/// Stages removing a value
		/// </summary>
		public void Remove(object Value)
		{
			owner.Stage(Change.Kinds.Remove, name, new List<object> { Value });
		}
	}
}
