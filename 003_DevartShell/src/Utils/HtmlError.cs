/*
 * Extends Error with an HTML description that is set after construction, while Description keeps
 * the plain text passed to the base constructor.
 */
using Devart.Shell.Interfaces;
using Devart.Shell.Controls;

namespace Devart.Shell.Utils
{
	public class HtmlError : Error, IHtmlError
	{
		public HtmlError(IErrorProvider errorProvider, ErrorCategory errorCategory, string description, string moniker, TextSpan textSpan) 
			: base(errorProvider, errorCategory, description, moniker, textSpan)
		{
		}

		public string HtmlDescription
		{
			get;
			set;
		}
	}
}
