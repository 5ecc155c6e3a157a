using Devart.Shell;

[assembly: ProductInfo(ProductName = "SytaTor Studio")]
