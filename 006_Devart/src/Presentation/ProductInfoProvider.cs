using Devart.Shell;

using Devart.Shell.Common;

using Imaging;



namespace Presentation

{
	internal sealed class ProductInfoProvider: ProductLicensing.ProductLicenseInfo

	{

		/// <summary>

		/// Returns the image of the given kind for the product.

		/// </summary>

		public override System.Drawing.Image GetImage(ProductImage image)

		{

			if (image == ProductImage.AboutDialogImage)

				return ProductImages.CreateLogoImage(this, ProductResources.LogoFull);

			if (image == ProductImage.AppIcon)

				return XamlImage.Load(ProductResources.Logo, 48, 48, true);

			if (image == ProductImage.SplashScreenImage)

				return ProductImages.CreateAboutImage(ProductResources.About, ProductResources.Logo);

			return base.GetImage(image);

		}



		/// <summary>

		/// When overridden in a derived class, returns information about the product icon.

		/// </summary>

		/// <returns>A <see cref="System.Drawing.Icon"/> object that holds information about the product icon.</returns>

		protected override System.Drawing.Icon LoadIcon()

		{

			return ProductResources.Icon;

		}

	}

}
