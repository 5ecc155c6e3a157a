using System;
using System.Drawing;
using System.Reflection;

namespace Devart.SytaTor.SqlServer.AddIn
{
    /// <summary>
    /// The add-in's product name and version, read from its assembly, and the product's links.
    /// </summary>
    public class AddInProductInfo
    {
        private readonly string productName;
        private readonly Version version;

        public AddInProductInfo(Assembly assembly)
        {
            // The product is named by the assembly title, as the add-in's name is.
            object[] titleAttributes = assembly.GetCustomAttributes(typeof(AssemblyTitleAttribute), false);
            productName = titleAttributes.Length > 0 ? ((AssemblyTitleAttribute)titleAttributes[0]).Title : "N/A";
            version = assembly.GetName().Version;
        }

        public string ProductName
        {
            get { return productName; }
        }

        public Version Version
        {
            get { return version; }
        }

        /// <summary>
        /// The name with the version, for example "Product 1.2.3".
        /// </summary>
        public string ProductFullName
        {
            get { return productName + " " + version.ToString(3); }
        }

        /// <summary>
        /// The vendor's site: the home page without the product's site code at its end.
        /// </summary>
        public string WwwDevart
        {
            get { return HomePage.Substring(0, HomePage.Length - SiteCode.Length); }
        }

        public Image Icon { get; set; }

        public string HomePage { get; set; }

        public string SiteCode { get; set; }

        public string SiteTargetIde { get; set; }

        public bool IsTrial { get; set; }

        public string OrderLink { get; set; }

        public string ForumLink { get; set; }

        public string FeedbackLink { get; set; }

        public string SupportLink { get; set; }

        public string BlogLink { get; set; }

        public string TopProductLink { get; set; }

        public string DocumentationLink { get; set; }
    }
}
