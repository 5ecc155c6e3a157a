/*
 * Builds and caches product images and maps edition codes to colors. The static fields
 * splashScreen and about act as a lazy cache. The Create methods fill them, and OnStyleChanged
 * clears them. The static constructor hooks OnStyleChanged onto IVisualStyleService.StyleChanged
 * through DoWhenServiceCreated, so the next Create call after a style change rebuilds the image
 * with the new colors.
 */
using System;
using System.Drawing;
using System.Text;
using Devart.Shell;
using Devart.Shell.Common;

namespace Imaging {
	internal class ProductImages {

		private static Image splashScreen = null;
		private static Image about = null;

		static ProductImages() {
			Devart.Shell.ServiceManager.DoWhenServiceCreated<IVisualStyleService>(service => service.StyleChanged += OnStyleChanged, service => service.StyleChanged -= OnStyleChanged);
		}

		/// <summary>
		/// The cache is not keyed by arguments: once filled, later calls return the first image
		/// whatever they pass. On a miss, it copies splashIcon into a 96 DPI bitmap and draws the
		/// logo markup, rendered at 64x74, at offset (5, 24).
		/// </summary>
		public static Image CreateAboutImage(Image splashIcon, string splashLogo) {
			if(splashScreen != null)
				return splashScreen;
			Bitmap bitmap = new Bitmap(splashIcon);
			bitmap.SetResolution(96.0f, 96.0f);
			splashScreen = bitmap;
			Graphics graph = Graphics.FromImage(splashScreen);
			graph.DrawImage(XamlImage.Load(splashLogo, 64, 74, false), 5, 24);
			graph.Dispose();
			return splashScreen;
		}

		/// <summary>
		/// Substitutes {EDT} with the upper-cased edition and {VERSION} with
		/// "&lt;GlossaryRes.Version&gt;: major.minor.build" (for version 3.1.25, "…: 3.1.25"), then
		/// renders the markup. The edition is read only when at least one macro is present, and the
		/// result is cached in about with the same argument-blind rule.
		/// </summary>
		public static Image CreateLogoImage(IProductInfo product, string logoMarkup) {
			if(about != null)
				return about;
			string editionCode = null;
			bool hasEditionMacros = logoMarkup.IndexOf("{EDT}", StringComparison.InvariantCulture) >= 0;
			bool hasVersionMacros = logoMarkup.IndexOf("{VERSION}", StringComparison.InvariantCulture) >= 0;
			if(hasEditionMacros || hasVersionMacros) {
				editionCode = (product.GetString(ProductInfoString.Edition)).ToUpper();
				StringBuilder sb = new StringBuilder(logoMarkup);
				if(hasEditionMacros) {
					sb.Replace("{EDT}", editionCode);
					Color color = GetEditionColor(editionCode);
					// Every literal "Red" in the markup becomes an #AARRGGBB value of the edition
					// color, but only when {EDT} is present. For example, the orange fallback
					// (224, 76, 6), fully opaque, gives #ffe04c06.
					sb.Replace("Red", string.Format("#{0:x2}{1:x2}{2:x2}{3:x2}", color.A, color.R, color.G, color.B));
				}
				if(hasVersionMacros)
					sb.Replace("{VERSION}", string.Format("{0}: {1}.{2}.{3}", GlossaryRes.Version, product.Version.Major, product.Version.Minor, product.Version.Build));
				logoMarkup = sb.ToString();
			}
			about = XamlImage.Load(logoMarkup, true);
			return about;
		}

		public static Color GetProductColor(IProductInfo product) {
			return GetEditionColor(product.GetString(ProductInfoString.Edition));
		}

		/// <summary>
		/// Case-insensitive mapping: null or empty and Std give Purple, Pro gives Orange, Ent gives
		/// Magenta, and anything else gives Green.
		/// </summary>
		public static Color GetEditionColor(string edition) {
			if(string.IsNullOrEmpty(edition))
				return GetSkinColor(SkinColors.Purple);
			if(edition.Equals("Pro", StringComparison.InvariantCultureIgnoreCase))
				return GetSkinColor(SkinColors.Orange);
			if(edition.Equals("Std", StringComparison.InvariantCultureIgnoreCase))
				return GetSkinColor(SkinColors.Purple);
			if(edition.Equals("Ent", StringComparison.InvariantCultureIgnoreCase))
				return GetSkinColor(SkinColors.Magenta);
			return GetSkinColor(SkinColors.Green);
		}

		/// <summary>
		/// Uses the active visual style when one exists, which covers calls made before that
		/// service is created with fixed RGB fallbacks. Any SkinColors value without a fallback
		/// throws NotSupportedException.
		/// </summary>
		private static Color GetSkinColor(SkinColors skinColor) {
			if(Devart.Shell.ServiceManager.VisualStyle != null)
				return Devart.Shell.ServiceManager.VisualStyle.GetColor(skinColor);
			if(skinColor == SkinColors.Purple)
				return Color.FromArgb(0, 149, 215);
			if(skinColor == SkinColors.Orange)
				return Color.FromArgb(224, 76, 6);
			if (skinColor == SkinColors.Magenta)
				return Color.FromArgb(189, 30, 45);
			if (skinColor == SkinColors.Green)
				return Color.FromArgb(56, 138, 52);
			throw new NotSupportedException("Unknown color: " + skinColor);
		}

		/// <summary>
		/// Clearing both fields makes the next Create call rebuild its image; images already
		/// returned are not disposed here.
		/// </summary>
		private static void OnStyleChanged(object sender, EventArgs e) {
			splashScreen = null;
			about = null;
		}
	}
}
