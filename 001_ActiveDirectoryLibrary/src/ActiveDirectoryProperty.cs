using System;

namespace ActiveDirectoryLibrary
{
	/// <summary>
	/// A more usable wrapper for AD Properties.
	/// </summary>
	public class ActiveDirectoryProperty
	{
		/// <summary>
		/// Holds the raw directory value. Every conversion below returns a fallback instead of
		/// throwing when the type does not match.
		/// </summary>
		object data;

		/// <summary>
		/// Nothing Inside
		/// </summary>
		public ActiveDirectoryProperty()
		{
			data = null;
		}

		/// <summary>
		/// Data as object
		/// </summary>
		/// <param name="data"></param>
		public ActiveDirectoryProperty(object data)
		{
			this.data = data;
		}

		public Type Type
		{
			get
			{
				if (data != null)
					return data.GetType();
				return null;
			}
		}

		/// <summary>
		/// Returns the data as string format, if string type
		/// </summary>
		public string ToString()
		{
			// Returns null, not the type name, for values that are not strings. This member hides
			// object.ToString rather than overriding it.
			if ((data != null) && (data is string))
				return Convert.ToString(data);
			return null;
		}

		/// <summary>
		/// Returns the data as an integer, if int type
		/// </summary>
		public int ToInt32()
		{
			if ((data != null) && (data is int))
				return Convert.ToInt32(data);
			// -1 doubles as the "not an int" marker, so a stored -1 cannot be told apart from a
			// type mismatch.
			return -1;
		}

		/// <summary>
		/// Returns the data as 64-bit integer, if long type
		/// </summary>
		public long ToInt64()
		{
			if ((data != null) && (data is long))
				return Convert.ToInt64(data);
			return -1;
		}

		/// <summary>
		/// Returns the data as boolean, if bool type
		/// </summary>
		public bool ToBoolean()
		{
			if ((data != null) && (data is bool))
				return Convert.ToBoolean(data);
			// Returns false for both a missing value and a value that is not a bool.
			return false;
		}

		/// <summary>
		/// Returns the data value as an object
		/// </summary>
		public object Data
		{
			get
			{
				return data;
			}
		}
	}
}
