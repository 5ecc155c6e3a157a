/*
 * Holds per-node data: a URN, an image and a tooltip exposed as properties, plus a filter string
 * read and written through GetFilter and SetFilter. Every value is stored exactly as given, with
 * no checks.
 */
using Microsoft.SqlServer.Management.UI.VSIntegration.ObjectExplorer;

namespace ObjectExplorerExtensions
{
    internal class NodeExtension : Devart.SytaTor.SqlServer.AddIn.INodeExtension
    {
		private string _urn;
		public string Urn
		{
			get { return _urn; }
			set { _urn = value; }
		}

		private System.Drawing.Image _image;
		public System.Drawing.Image Image
		{
			get { return _image; }
			set { _image = value; }
		}

		private string _tooltip;
		public string Tooltip
		{
			get { return _tooltip; }
			set { _tooltip = value; }
		}

		private string _filter;

		public string GetFilter()
		{
			return _filter;
		}

		public void SetFilter(string value)
		{
			_filter = value;
		}

	}
}
