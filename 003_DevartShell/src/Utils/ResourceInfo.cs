/*
 * Holds one image strip registration for ImageRepository: where the strip's resource lives, its id
 * and its transparent color, plus the load state that the repository updates.
 */
namespace Devart.Shell.Utils
{
	using System.Drawing;

	internal class ResourceInfo
	{
		private string assemblyFullName;
		private string resourceName;
		private int stripId;
		private Color transparentColor;

		/// <summary>
		/// Stays -1 until LoadResource appends the strip, then holds the list index of its first
		/// image.
		/// </summary>
		private int imageStripIndex = -1;
		private bool loaded = false;

		public ResourceInfo(string assemblyFullName, string resourceName, int stripId, Color transparentColor)
		{
			this.assemblyFullName = assemblyFullName;
			this.resourceName = resourceName;
			this.stripId = stripId;
			this.transparentColor = transparentColor;
		}
		public string AssemblyFullName
		{
			get { return assemblyFullName; }
		}
		public string ResourceName
		{
			get { return resourceName; }
		}
		public int StripId
		{
			get { return stripId; }
		}
		public Color TransparentColor
		{
			get { return transparentColor; }
		}
		public int ImageStripIndex
		{
			get { return imageStripIndex; }
			set { imageStripIndex = value; }
		}
		public bool Loaded
		{
			get { return loaded; }
			set { loaded = value; }
		}
	}
}
