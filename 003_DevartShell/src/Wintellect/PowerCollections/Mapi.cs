using System;
using System.Runtime.InteropServices;

namespace Wintellect.PowerCollections
{
	#region enums
	/// <summary>
	/// Chooses what an ordered collection does when an inserted item compares equal to one already
	/// present.
	/// </summary>
	internal enum DuplicatePolicy
	{
		InsertFirst,
		InsertLast,
		ReplaceFirst,
		ReplaceLast,
		DoNothing
	}
	#endregion

	#region delegats
	/// <summary>
	/// Delegate defining method for binary predicate
	/// </summary>
	/// <typeparam name="T">The type of item to test</typeparam>
	/// <param name="item1">An item to test</param>
	/// <param name="item2">Another item to test</param>
	/// <returns>[True] if the condition specified by the delegate is met; otherwise, [false].</returns>
	public delegate bool BinaryPredicate<T>(T item1, T item2);
	#endregion
}

namespace Devart.Shell.Utils
{
	#region structs
	/// <summary>
	/// Field order and ANSI string marshalling must match the native recipient record, so fields
	/// must not be reordered, added or retyped.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
	internal struct MapiRecipDesc
	{
		public uint ulReserved;
		public uint ulRecipClass;
		[MarshalAs(UnmanagedType.LPStr)]
		public string lpszName;
		[MarshalAs(UnmanagedType.LPStr)]
		public string lpszAddress;
		public uint ulEIDSize;
		public IntPtr lpEntryID;
	}
	#endregion
}
