using System.Drawing;

namespace Devart.Shell
{
	/// <summary>
	/// The images a product gives the shell: its icon, the about box image and the splash.
	/// </summary>
	public enum ProductImage
	{
		AppIcon,
		AboutDialogImage,
		SplashScreenImage
	}
}

namespace Devart.Shell.Common
{
	/// <summary>
	/// Stand-in for the renderer of XAML vector images, which needs WPF (not available under
	/// Mono): it gives a blank bitmap of the size asked for.
	/// </summary>
	public static class XamlImage
	{
		private const int DefaultSize = 64;

		public static Image Load(string markup, bool highQuality)
		{
			return Load(markup, DefaultSize, DefaultSize, highQuality);
		}

		public static Image Load(string markup, int width, int height, bool highQuality)
		{
			return new Bitmap(width, height);
		}
	}
}
