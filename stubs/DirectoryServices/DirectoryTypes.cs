// Stand-in for Windows' System.DirectoryServices and the domain controller it talks to: the enums,
// the error and the security types that the callers use.
using System;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Security.Principal;

namespace System.DirectoryServices
{
	[Flags]
	public enum AuthenticationTypes
	{
		None = 0
	}

	public enum SearchScope
	{
		Subtree = 2
	}

	public enum ReferralChasingOption
	{
		All = 0x60
	}

	[Flags]
	public enum ActiveDirectoryRights
	{
		ExtendedRight = 0x100
	}

	/// <summary>
	/// An error of the directory; ErrorCode is its HRESULT
	/// </summary>
	public class DirectoryServicesCOMException : COMException
	{
		internal DirectoryServicesCOMException(string Message, int ErrorCode)
			: base(Message, ErrorCode)
		{
		}
	}

	/// <summary>
	/// The security descriptor of a directory object; the rules are kept by the base class
	/// </summary>
	public class ActiveDirectorySecurity : DirectoryObjectSecurity
	{
		public void AddAccessRule(ActiveDirectoryAccessRule Rule)
		{
			base.AddAccessRule(Rule);
		}

		public void RemoveAccessRuleSpecific(ActiveDirectoryAccessRule Rule)
		{
			base.RemoveAccessRuleSpecific(Rule);
		}

		public override Type AccessRightType
		{
			get { return typeof(ActiveDirectoryRights); }
		}

		public override Type AccessRuleType
		{
			get { return typeof(ActiveDirectoryAccessRule); }
		}

		public override Type AuditRuleType
		{
			get { return typeof(ObjectAuditRule); }
		}

		public override AccessRule AccessRuleFactory(IdentityReference IdentityReference, int AccessMask, bool IsInherited,
			InheritanceFlags InheritanceFlags, PropagationFlags PropagationFlags, AccessControlType Type)
		{
			return AccessRuleFactory(IdentityReference, AccessMask, IsInherited, InheritanceFlags, PropagationFlags, Type, Guid.Empty, Guid.Empty);
		}

		public override AccessRule AccessRuleFactory(IdentityReference IdentityReference, int AccessMask, bool IsInherited,
			InheritanceFlags InheritanceFlags, PropagationFlags PropagationFlags, AccessControlType Type, Guid ObjectType, Guid InheritedObjectType)
		{
			return new ActiveDirectoryAccessRule(IdentityReference, (ActiveDirectoryRights)AccessMask, Type, ObjectType);
		}

		public override AuditRule AuditRuleFactory(IdentityReference IdentityReference, int AccessMask, bool IsInherited,
			InheritanceFlags InheritanceFlags, PropagationFlags PropagationFlags, AuditFlags Flags)
		{
			throw new NotSupportedException();
		}
	}

	/// <summary>
	/// Allows or denies an identity a right on an object type
	/// </summary>
	public class ActiveDirectoryAccessRule : ObjectAccessRule
	{
		public ActiveDirectoryAccessRule(IdentityReference Identity, ActiveDirectoryRights AdRights, AccessControlType Type, Guid ObjectType)
			: base(Identity, (int)AdRights, false, InheritanceFlags.None, PropagationFlags.None, ObjectType, Guid.Empty, Type)
		{
		}
	}
}
