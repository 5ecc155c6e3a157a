/*
 * Holds error message texts as constants whose {0} and {1} placeholders follow .NET composite
 * formatting.
 */
namespace Devart.SytaTor.Utils
{
	internal class ContentRes
	{
		#region Constants

		public const string LoadDatabaseProviderError = "Failed to load database provider for {0}.";
		public const string UnknownOptionPage = "Unknown option page \"{0}\".";
		public const string UnknownOptionGroup = "Unknown option group \"{0}\".";
		public const string UnknownPropertyName = "Unknown property name \"{0}\".";
		/// <summary>
		/// Needs two format arguments: the argument in {0} and the method in {1}.
		/// </summary>
		public const string InvalidArgument = "Invalid argument \"{0}\" in method \"{1}\".";

		#endregion

		/// <summary>
		/// Being private, this stops code outside the class from creating instances, so the
		/// constants are read through the type name.
		/// </summary>
		private ContentRes()
		{
		}
	}
}
