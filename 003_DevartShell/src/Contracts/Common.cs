using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Runtime.Serialization;

namespace Devart.Shell
{
	public class EventArgs<T> : EventArgs
	{
		public EventArgs(T value)
		{
			Value = value;
		}

		public T Value { get; private set; }
	}

	/// <summary>
	/// An operation that could not go on and was given up.
	/// </summary>
	[Serializable]
	public class OperationAbortedException : Exception
	{
	}

	/// <summary>
	/// An error whose message is meant to be shown to the user as it is.
	/// </summary>
	[Serializable]
	public class MessageException : Exception
	{
		public MessageException(string message)
			: base(message)
		{
		}

		public MessageException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		protected MessageException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}

	/// <summary>
	/// The colours and font style of one kind of text element in an editor.
	/// </summary>
	public class ColoredElement
	{
		public Color ForeColor { get; set; }
		public Color BackColor { get; set; }
		public FontStyle FontStyle { get; set; }

		public ColoredElement Clone()
		{
			return (ColoredElement)MemberwiseClone();
		}

		/// <summary>
		/// "fore;back;style", the colours as ARGB numbers.
		/// </summary>
		public string SerializationString
		{
			get
			{
				return string.Format(CultureInfo.InvariantCulture, "{0};{1};{2}", ForeColor.ToArgb(), BackColor.ToArgb(), (int)FontStyle);
			}
			set
			{
				string[] parts = value.Split(';');
				ForeColor = Color.FromArgb(int.Parse(parts[0], CultureInfo.InvariantCulture));
				BackColor = Color.FromArgb(int.Parse(parts[1], CultureInfo.InvariantCulture));
				FontStyle = (FontStyle)int.Parse(parts[2], CultureInfo.InvariantCulture);
			}
		}
	}

	public enum BuildType
	{
		Release,
		Beta,
		Trial,
		Professional
	}

	/// <summary>
	/// The operation asked of the product update server; sent as its number.
	/// </summary>
	public enum FileUpdateOperation
	{
		GetLatestVersion,
		GetFileInfo,
		GetRestrictedFileInfo,
		DownloadUpdate,
		DownloadRestrictedFile
	}

	public enum ProductInfoString
	{
		ProductName,
		ProductProperName,
		ProductCode,
		Edition,
		BuildType,
		CompanyName,
		ProductCopyright,
		DevartCopyright,
		ApplicationTitle,
		ApplicationTitleShort,
		AppMutexId,
		ConfigFolderName,
		Localization,
		LauncherName,
		LauncherPath,
		Site,
		Support,
		SupportEmail,
		SupportRt,
		ProductUrl,
		BuyUrl,
		RegisterUrl,
		CommunityUrl,
		ForumUrl,
		HelpUrl,
		HelpUrlVsInsert,
		HelpLocalUrl,
		HelpLocalUrlVs,
		SearchUrl,
		DownloadLinkPattern,
		Whatsnewurl,
		centerUrl,
		forgotKeyUrl,
		trialUrl,
		UninstallSurveyUrl,
		ProcessUninstallSurveyUrl,
		StartPageDevartUrl,
		StartPageProductHomeUrl,
		StartPageProductSupportUrl,
		TelemetryFileName,
		TelemetryUploaderName,
		TelemetryUploaderUrl,
		TelemetryUploaderLocalUrl,
		TelemetryUploaderSideIconResName
	}

	/// <summary>
	/// What the program tells about the product it is.
	/// </summary>
	public interface IProductInfo
	{
		Version Version { get; }
		string GetString(ProductInfoString str);
	}

	/// <summary>
	/// The licence state of the product; ValidateLicense checks it again and tells the user.
	/// </summary>
	public interface ILicenseInfo
	{
		void ValidateLicense(bool silent = true);
	}

	public enum ErrorCategory
	{
		Error,
		Warning,
		Message
	}

	public interface IErrorProvider
	{
	}

	public interface IError
	{
		ErrorCategory Category { get; set; }
		int Column { get; }
		string Description { get; }
		Guid EditorFactoryId { get; set; }
		IErrorProvider ErrorProvider { get; set; }
		int Line { get; set; }
		string Location { get; set; }
		string Moniker { get; set; }
		TextSpan Span { get; }
	}

	public interface ICommandLineOption
	{
		string Name { get; }
		string Value { get; }
		IList<ICommandLineOption> Attributes { get; }
	}

	public interface ICommandLine
	{
		IList<ICommandLineOption> Options { get; }
	}

	/// <summary>
	/// What the shell is started with; the studio adds its own parameters.
	/// </summary>
	public class ShellInitParameters
	{
		public ShellInitParameters()
		{
			Features = new ShellFeatures();
		}

		public ShellFeatures Features { get; private set; }
	}

	public class ShellFeatures
	{
		public bool CheckTrialOnFirstDocumentActivation { get; set; }
	}
}

namespace Devart.Shell.Controls
{
	public interface IHtmlError : IError
	{
		string HtmlDescription { get; set; }
	}
}

namespace Devart.Shell.Interfaces
{
	using System.Drawing;

	public interface IImageRepository
	{
		IImageCollection Images { get; }
		object ImageList { get; }
		Size ImageSize { get; set; }
		void AddImageStrip(string assemblyFullName, string resourceName, int stripId, Color transparentColor);
		Image GetImage(int imageId);
		Image GetImage(int imageId, int overlayImageId);
		int GetImageIndex(int imageId);
		int GetImageIndex(int imageId, int overlayImageId);
	}
}

namespace Devart.Shell.Mvvm
{
	public class BindablePropertyChangedEventArgs<T> : EventArgs
	{
		public BindablePropertyChangedEventArgs(T propertyId)
		{
			PropertyId = propertyId;
		}

		public T PropertyId { get; private set; }
	}

	/// <summary>
	/// An object whose properties are read and written by an id and that tells when one changes.
	/// </summary>
	public interface IBindablePropertyProvider<T>
	{
		event EventHandler<BindablePropertyChangedEventArgs<T>> PropertyChanged;
		object GetProperty(T propertyId);
		void SetProperty(T propertyId, object value);
	}
}

namespace Wintellect.PowerCollections
{
	/// <summary>
	/// A pair of values; a mutable struct.
	/// </summary>
	public struct Pair<TFirst, TSecond>
	{
		public TFirst First;
		public TSecond Second;

		public Pair(TFirst first, TSecond second)
		{
			First = first;
			Second = second;
		}
	}
}
