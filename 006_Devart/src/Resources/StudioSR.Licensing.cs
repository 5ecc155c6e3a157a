namespace Devart.SytaTor
{
	/// <summary>
	/// Texts of the studio's licensing dialogs.
	/// </summary>
	internal static partial class SR
	{
		public static string LicenseFilesFilter { get { return "License files (*.lic)|*.lic|All files (*.*)|*.*"; } }
	}
}
