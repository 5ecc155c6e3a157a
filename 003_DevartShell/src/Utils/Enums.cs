using System;
using System.Windows.Forms;

namespace Devart.Shell.Utils
{
	/// <summary>
	/// Callback that refreshes the given node; force is passed through to the handler.
	/// </summary>
	public delegate void RefreshDelegate(INode node, bool force);

	/// <summary>
	/// Members have explicit numbers and Unknown is zero, so a default value reads as Unknown.
	/// </summary>
	public enum NodeObjectState
	{
		/// <summary>
		/// Indicates that state of the node is not defined.
		/// </summary>
		Unknown = 0,
		/// <summary>
		/// Indicates that the node contains current value
		/// </summary>
		Current = 1,
		/// <summary>
		/// Indicates that the node was added in database or not persisted yet.
		/// </summary>
		New = 2,
		/// <summary>
		/// Indicates that the node value was changed.
		/// </summary>
		Changed = 3
	}

	/// <summary>
	/// Defines types of Storage
	/// </summary>
	public enum StorageType
	{
		/// <summary>State is not defined</summary>
		None = 0,
		/// <summary>The Storage is based on registry</summary>
		Registry = 1,
		/// <summary>The Storage is based on xml-document</summary>
		Xml = 2,
		/// <summary>The Storage is based on hashtable</summary>
		HashTable = 3
	}

	/// <summary>
	/// Defines formatting rule for storage
	/// </summary>
	public enum XmlStorageNamingConvention
	{
		/// <summary>Xml-Attributes are used to store data</summary>
		Attribute,
		/// <summary>Xml-tags are used to store data</summary>
		Tag
	}

	/// <summary>
	/// Success is zero and the rest number on from it, so inserting a member shifts the numeric
	/// value of every later one.
	/// </summary>
	public enum ResultCode
	{
		/// <summary>The operation success.</summary>
		Success = 0,
		/// <summary>The path not found.</summary>
		FileNotFound,
		/// <summary>The security is incorrect.</summary>
		IncorrectSecurity,
		/// <summary>The product not be found.</summary>
		ProductNotFound,
		/// <summary>The url is incorrect.</summary>
		InvalidUrl,
		/// <summary>There are no permissions.</summary>
		NoPermissions
	}

	public enum ProcessorArchitecture
	{
		Unknown,
		X86,
		X64,
		IA64,
	}

	/// <summary>
	/// Values are powers of two, apart from Done at zero, although the enum has no Flags attribute.
	/// </summary>
	public enum ValidatePathResult
	{
		/// <summary>The file name is valid.</summary>
		Done = 0,
		/// <summary>The file name is invalid.</summary>
		InvalidFileName = 1,
		/// <summary>The file already exist.</summary>
		FileAlreadyExist = 2,
		/// <summary>The folder not exist.</summary>
		FolderNotExist = 4,
		/// <summary>The file not exist.</summary>
		FileNotExist = 8,
		/// <summary>The folder path is invalid.</summary>
		InvalidFolder = 0x10,
	}

	/// <summary>
	/// Flags that combine with a bitwise OR, so every new member needs its own unused bit.
	/// </summary>
	[Flags]
	public enum ValidatePathOptions
	{
		/// <summary>The folder not exist.</summary>
		CreateFolderPrompt = 0x1,
		/// <summary>The file already exist.</summary>
		OverwriteFilePrompt = 0x2,
		/// <summary>The empty file name is invalid.</summary>
		EmptyFileNameWarning = 0x4,
		/// <summary>Whether to validate the folder path.</summary>
		ValidateFolderPath = 0x8,
		/// <summary>Whether to check the file is exist.</summary>
		CheckFileExist = 0x10,
		/// <summary>Whether to don't display any messages.</summary>
		SilentValidation = 0x20
	}

	/// <summary>
	/// Zero is Normal, so an unset status reads as a normal search.
	/// </summary>
	public enum SearchStatus
	{
		Normal = 0,
		EndReached = 1,
		NoMatches = 2
	}

}
