using System.Drawing;

namespace Presentation
{
	/// <summary>
	/// The product's images. The artwork is not part of the source: each is a blank placeholder,
	/// and the logos are empty vector markup.
	/// </summary>
	internal static class ProductResources
	{
		public static string Logo
		{
			get { return string.Empty; }
		}

		public static string LogoFull
		{
			get { return string.Empty; }
		}

		public static Image About
		{
			get { return new Bitmap(400, 250); }
		}

		public static Image SplashLogo
		{
			get { return new Bitmap(400, 250); }
		}

		public static Icon Icon
		{
			get { return Icon.FromHandle(new Bitmap(32, 32).GetHicon()); }
		}
	}
}
