/*
 * Keeps the shell's shared 16×16 image list, built from image strips stored as resources in
 * assemblies. Strips are registered by id, from the registry at construction and through
 * AddImageStrip, but a strip is loaded into the list only when one of its images is first
 * requested. An image id encodes its strip and its offset in it. An overlay request merges two
 * images into a new entry appended to the list and cached by the id pair. GetImage and
 * AddImageStrip calls made off the synchronizing thread are marshalled to it, and lookups and
 * loads run under a lock on the repository instance.
 */
namespace Devart.Shell.Utils
{
	using System;
	using System.IO;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Drawing.Imaging;
	using System.Windows.Forms;
	using System.Reflection;
	using System.Threading;

	using Microsoft.Win32;

	using Interfaces;
	using System.ComponentModel;

	/// <summary>
	/// Key for the overlay cache: two infos are equal when both ids match, so each image and
	/// overlay pair maps to one merged entry.
	/// </summary>
	internal class OverlayImageInfo
	{
		public readonly int ImageId = -1;
		public readonly int OverlayImageId = -1;

		public OverlayImageInfo(int imageId, int overlayImageId)
		{
			this.ImageId = imageId;
			this.OverlayImageId = overlayImageId;
		}
		public override bool Equals(object obj)
		{
			var info = obj as OverlayImageInfo;
			return (info != null && info.ImageId == this.ImageId && info.OverlayImageId == this.OverlayImageId);
		}
		public override int GetHashCode()
		{
			// Example: ids 1203 and 5 give ((1203 ^ 5) << 16) + (1203 & 5) = (1206 << 16) + 1 =
			// 79036417. Swapping the ids gives the same hash, and Equals still tells the two
			// apart.
			int hash = ((this.ImageId ^ this.OverlayImageId) << 16) + (this.ImageId & this.OverlayImageId);
			return hash;
		}
	}

	public class ImageRepository : IImageRepository, IService
	{
		private const string ImageStripAlreadyAdded = "Image strip with identifier \"{0}\" already was added.";
		private const string ImageStripAsyncAdded = "You cannot add image strip asynchronously.";

		private AddImageStripDelegate addImageStripHandler;
		private ISynchronizeInvoke synchronizingObject;

		private ImageCollection imageList = new ImageCollection();
		private Dictionary<int, ResourceInfo> resources = new Dictionary<int, ResourceInfo>();
		private Dictionary<OverlayImageInfo, int> overlayImages = new Dictionary<OverlayImageInfo, int>();

		/// <summary>
		/// Read from the shell options as the instance is created, before the constructor body
		/// runs; when true, resource names switch to their .2012.png variants.
		/// </summary>
		private bool use2012Images = (bool)ServiceManager.Options.GetValue("Shell", "UseVs12Images");

		public ImageRepository()
		{
			ImageSize = new Size(16, 16);
			this.imageList.TransparentColor = System.Drawing.Color.Magenta;

			if (ServiceManager.SyncInvoke != null)
			{
				synchronizingObject = ServiceManager.SyncInvoke;
				addImageStripHandler = new AddImageStripDelegate(InternalAddImageStrip);
			}

			DetectImages();
		}

		#region IImageRepository Members
		public IImageCollection Images
		{
			get { return imageList; }
		}

		public object ImageList
		{
			get { return this.imageList.Images; }
		}

		public Size ImageSize
		{
			get { return this.imageList.ImageSize; }
			set { this.imageList.ImageSize = value; }
		}


		public void AddImageStrip(string assemblyFullName, string resourceName, int stripId, Color transparentColor)
		{
			// Off the synchronizing thread the registration is queued with BeginInvoke, and this
			// call returns before the strip exists; a duplicate id then throws on that thread, not
			// to the caller.
			if (synchronizingObject != null && synchronizingObject.InvokeRequired)
			{
				ISynchronizeInvokeEx syncInvoke = ServiceManager.SyncInvoke;
				syncInvoke.BeginInvoke(new MethodInvoker(() => this.InternalAddImageStrip(
					assemblyFullName, resourceName, stripId, transparentColor)), null);
			}
			else
			{
				InternalAddImageStrip(assemblyFullName, resourceName, stripId, transparentColor);
			}
		}
		#endregion

		protected void WriteTrace(string message, params object[] args)
		{
			string traceMessage = "ImageRepository: " + String.Format(message, args) + String.Format("; ThreadId='{0}'", Thread.CurrentThread.ManagedThreadId);
			Tracer.WriteLine(traceMessage);
		}

		private Image SafeGetImage(int index)
		{
			try
			{
				return this.imageList[index];
			}
			catch (Exception ex)
			{
				WriteTrace("ImageIndex='{0}', ImagesCount='{1}'", index, imageList.Count);
				Tracer.WriteException(ex);
				// Any failure to read the entry is traced with the index and the count, then
				// rethrown as an ArgumentException that wraps it.
				throw new ArgumentException("", ex);
			}
		}

		public Image GetImage(int imageId)
		{
			if (synchronizingObject != null && synchronizingObject.InvokeRequired)
			{
				ISynchronizeInvokeEx syncInvoke = ServiceManager.SyncInvoke;
				return (Image)syncInvoke.Invoke(new System.Func<Image>(() => this.GetImageInternal(imageId)), null);
			}
			else
			{
				return GetImageInternal(imageId);
			}
		}

		public int GetImageIndex(int imageId)
		{
			if (imageId < 0)
			{
				return -1;
			}

			ResourceInfo resourceInfo;

			lock (this)
			{
				// The hundreds of the id select the strip and the remainder the image in it. For
				// example, imageId 1203 reads strip 12, and if that strip starts at list index 40
				// the result is 43. An unknown strip, or one whose assembly was not found, gives
				// -1.
				int stripId = imageId / 100;

				if (resources.TryGetValue(stripId, out resourceInfo))
				{
					if (!resourceInfo.Loaded)
					{
						LoadResource(stripId, resourceInfo);
					}

					if (resourceInfo.ImageStripIndex >= 0)
					{
						return resourceInfo.ImageStripIndex + (imageId % 100);
					}
				}
			}
			return -1;
		}

		public Image GetImage(int imageId, int overlayImageId)
		{
			if (synchronizingObject != null && synchronizingObject.InvokeRequired)
			{
				ISynchronizeInvokeEx syncInvoke = ServiceManager.SyncInvoke;
				return (Image)syncInvoke.Invoke(new System.Func<Image>(() => this.GetImageInternal(imageId, overlayImageId)), null);
			}
			else
			{
				return GetImageInternal(imageId, overlayImageId);
			}
		}

		public int GetImageIndex(int imageId, int overlayImageId)
		{
			if (overlayImageId < 0)
				return GetImageIndex(imageId);

			int insertedImageId = -1;
			lock (this)
			{
				OverlayImageInfo info = new OverlayImageInfo(imageId, overlayImageId);
				// The first request for a pair merges the two images, appends the result after
				// everything loaded so far and caches its index; later requests reuse that index.
				// If either image is missing, -1 is returned and nothing is cached, so the merge
				// is tried again next time.
				if (!overlayImages.TryGetValue(info, out insertedImageId))
				{
					Image resultImage = MergeImages(imageId, overlayImageId);
					if (resultImage != null)
					{
						insertedImageId = imageList.Count;
						imageList.Add(resultImage);
						overlayImages.Add(info, insertedImageId);
						WriteTrace("Overlay image added. ImageId={0}, OverlayImageId={1}, Index={2}", imageId, overlayImageId, insertedImageId);
					}
					else
						insertedImageId = -1;
				}
			}
			return insertedImageId;
		}

		protected virtual string GetResourceName(string name)
		{
			if (!this.use2012Images)
				return name;
			// Example: "Res.Tree.bmp" becomes "Res.Tree.2012.png"; the extension and any directory
			// part are dropped.
			return Path.GetFileNameWithoutExtension(name) + ".2012.png";
		}

		#region Private methods
		private Image GetImageInternal(int imageId, int overlayImageId)
		{
			if (overlayImageId < 0)
				return GetImage(imageId);

			int index = -1;
			lock (this)
			{
				index = GetImageIndex(imageId, overlayImageId);
				if (CheckImageIndex(index))
				{
					return SafeGetImage(index);
				}
			}
			return null;
		}

		private Image GetImageInternal(int imageId)
		{
			if (imageId < 0)
			{
				return null;
			}

			int index = -1;
			lock (this)
			{
				index = GetImageIndex(imageId);
				if (CheckImageIndex(index))
				{
					return SafeGetImage(index);
				}
			}
			return null;
		}

		private void LoadResource(int stripId, ResourceInfo resourceInfo)
		{
			if (resourceInfo.Loaded)
				return;

			WriteTrace("Loading strip. StripId='{0}'", stripId);

			lock (this)
			{
				Assembly assembly = null;
				AssemblyName assemblyName = new AssemblyName(resourceInfo.AssemblyFullName);
				// An assembly already in the AppDomain with the same full name is reused before
				// any load is attempted.
				foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
				{
					if (assemblyName.FullName == asm.GetName().FullName)
					{
						assembly = asm;
						break;
					}
				}
				if (assembly == null)
				{
					try
					{
						if (ServiceManager.Shell.IdeType == IdeType.ManagementStudio && File.Exists(resourceInfo.AssemblyFullName))
							assembly = Assembly.LoadFrom(resourceInfo.AssemblyFullName);
						else
							assembly = Assembly.Load(resourceInfo.AssemblyFullName);
					}
					catch (Exception ex)
					{
						Tracer.WriteException(ex);
					}
				}
				// If no assembly is found, Loaded stays false, and the load is attempted again on
				// the next request for this strip.
				if (assembly == null)
					return;

				Stream stream = MiscUtils.FindResourceStream(assembly, GetResourceName(resourceInfo.ResourceName));
				if (stream == null)
				{
					throw new InvalidOperationException(String.Format("Resource {0} not found.", resourceInfo.ResourceName));
				}

				// The strip's first image index is the list count before its images are appended,
				// so later strips and overlay images follow it.
				int start = imageList.Count;

				Image sourceImage = Image.FromStream(stream);
				imageList.AddStrip(sourceImage);

				resourceInfo.ImageStripIndex = start;
				resources[stripId] = resourceInfo;
				resourceInfo.Loaded = true;
				WriteTrace("Strip loaded. StartIndex='{0}', EndIndex='{1}'", start, imageList.Count);
			}
		}

		private bool CheckImageIndex(int imageIndex)
		{
			return imageIndex >= 0 && imageIndex < imageList.Count;
		}

		private Image MergeImages(int imageId, int overlayImageId)
		{
			// Both lookups run inside the lock taken by GetImageIndex; the lock is reentrant for
			// the same thread, so the nested locks in GetImageInternal do not block.
			Image image = GetImageInternal(imageId);
			Image overlay = GetImageInternal(overlayImageId);

			Image result = null;
			if (image != null && overlay != null)
			{
				result = new Bitmap(image);
				using (var graphics = Graphics.FromImage(result))
				{
					graphics.DrawImage(overlay, 0, 0);
				}
			}
			return result;
		}

		private void InternalAddImageStrip(string assemblyFullName, string resourceName, int stripId, Color transparentColor)
		{
			lock (this)
			{
				// Each strip id may be registered once; a second registration throws a
				// MessageException.
				if (resources.ContainsKey(stripId))
				{
					throw new MessageException(String.Format(ImageStripAlreadyAdded, stripId));
				}
				resources[stripId] = new ResourceInfo(assemblyFullName, resourceName, stripId, transparentColor);
			}
		}

		private void DetectImages()
		{
			RegistryKey root = null;
			try
			{
				// Strips are listed under the shell's machine-wide registry root, one subkey per
				// strip; a missing or unreadable key leaves the repository empty.
				root = Registry.LocalMachine.OpenSubKey(ServiceManager.Shell.GetRegistryRoot(RegistryHive.LocalMachine) + @"Resources\Images\", false);
			}
			catch (Exception ex)
			{
				Tracer.WriteException(ex);
			}
			if (root == null)
				return;

			string[] names = null;
			try
			{
				names = root.GetSubKeyNames();
			}
			catch (Exception ex)
			{
				Tracer.WriteException(ex);
			}

			try
			{
				if (names != null)
				{
					foreach (string keyName in names)
					{
						RegistryKey stripKey = null;
						try
						{
							stripKey = root.OpenSubKey(keyName, false);
						}
						catch (Exception ex)
						{
							Tracer.WriteException(ex);
						}

						if (stripKey != null)
						{
							try
							{
								int stripId = -1;
								try
								{
									stripId = int.Parse(keyName);
									if (stripId < 0)
										throw new ArgumentException("invalid strip id");
								}
								catch (Exception ex)
								{
									Tracer.WriteException(ex);
									continue;
								}

								try
								{
									string assemblyName = stripKey.GetValue("ResourceAssembly", "") as string;
									string resourceName = stripKey.GetValue("ResourceName", "") as string;
									Color transparentColor = Color.Fuchsia;
									string colorStr = stripKey.GetValue("TransparentColor", "Fuchsia") as string;
									// TransparentColor is tried as three parts split by comma,
									// then period, then semicolon, then space, so "255,0,255"
									// gives Color.FromArgb(255, 0, 255). Any other text, including
									// the default Fuchsia, goes to ColorDataConverter. A parse
									// failure skips only this strip.
									string[] parts = colorStr.Split(',');
									if (parts.Length != 3)
									{
										parts = colorStr.Split('.');
										if (parts.Length != 3)
										{
											parts = colorStr.Split(';');
											if (parts.Length != 3)
											{
												parts = colorStr.Split(' ');
											}
										}
									}
									if (parts.Length == 3)
									{
										transparentColor = System.Drawing.Color.FromArgb(int.Parse(parts[0].Trim()),
											int.Parse(parts[1].Trim()), int.Parse(parts[2].Trim()));
									}
									else
									{
										transparentColor = (Color)new ColorDataConverter().ConvertFrom(colorStr);
									}

									this.AddImageStrip(assemblyName, resourceName, stripId, transparentColor);
								}
								catch (Exception ex)
								{
									Tracer.WriteException(ex);
									continue;
								}
							}
							finally
							{
								stripKey.Close();
							}
						}
					}
				}
			}
			finally
			{
				root.Close();
			}
		}
		#endregion
		/// <summary>
		/// The overlay cache is cleared along with the image list, so no cached index outlives the
		/// images it pointed to.
		/// </summary>
		public void Unload()
		{
			this.overlayImages.Clear();
			this.imageList.Dispose();
			this.resources.Clear();
		}
	}
}
