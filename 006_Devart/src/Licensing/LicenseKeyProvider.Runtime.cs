/*
 * Holds the licence provider's shared state and helpers, and decides the licence. GetLicense
 * caches one decision under SyncRoot. DecideLicense first tries the licence file in the product's
 * folder, and grants it when its signature verifies and it is valid and unexpired, recording the
 * file in the host's key store. Otherwise, when evaluation is allowed, it asks the trial clock for
 * the days left. ResetLicense clears the cache so that the next GetLicense decides again.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using cv;
using Devart.SytaTor.Trial;

namespace Licensing
{
	/// <summary>
	/// The shared state, native calls and helpers that the pieces of the provider use, and
	/// GetLicense, which decides from the stored licence and the trial clock.
	/// </summary>
	internal partial class LicenseKeyProvider : LicenseProvider
	{
		internal static readonly object SyncRoot = new object();
		/// <summary>
		/// syncRoot is the same object as SyncRoot, so a lock on either one excludes holders of the
		/// other.
		/// </summary>
		private static readonly object syncRoot = SyncRoot;

		internal static string MachineKey = "";
		internal static string CachedMachineSeed = null;
		internal static string KeyPrefix = "";
		internal static string LastLicenseKey = "";
		private static string cachedCodeBase = null;
		private static string cachedFirstKey = null;
		private static string cachedSecondKey = null;
		private static string cachedThirdKey = null;

		private static bool BiosSerialQueried, SystemProductIdQueried, BoardSerialQueried, MacAddressQueried, SystemIdentifierQueried, DiskSerialQueried;
		private static string BiosSerialCache = "", SystemProductIdCache = "", BoardSerialCache = "", MacAddressCache = "", SystemIdentifierCache = "", DiskSerialCache = "";
		private static bool boardSerialRead, adapterIdRead, serialNumberRead;
		private static string cachedBoardSerial = "", cachedAdapterId = "", cachedSerialNumber = "";
		private static readonly Hashtable KnownMacHashes = new Hashtable();
		private static readonly Hashtable registeredIds = new Hashtable();

		/// <summary>Whether a licence notice waits before the program ends, and how long (ms).</summary>
		internal static bool DelayedExit = true;
		internal static bool isInteractive = true;
		internal static int ExitDelay = 60000;
		/// <summary>
		/// This is copied from ExitDelay once, when the class initializes; setting ExitDelay later
		/// does not change exitDelay.
		/// </summary>
		internal static int exitDelay = ExitDelay;
		internal static bool ExitScheduled = false;

		/// <summary>Key material of the activation server's replies.</summary>
		internal static readonly byte[] ReplyKey = new byte[32];
		/// <summary>
		/// As with ReplyKey, readonly fixes only the array reference; the bytes can still be
		/// written in place.
		/// </summary>
		internal static readonly byte[] ReplyIV = new byte[16];

		/// <summary>
		/// The licence that GetLicense has granted and cached; null until a decision grants one,
		/// and null again after ResetLicense.
		/// </summary>
		private static License currentLicense;

		internal delegate void ActivateCompletedHandler(object sender, ActivateCompletedEventArgs e);

		[DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
		private static extern uint CreateFile(string fileName, uint desiredAccess, uint shareMode, IntPtr securityAttributes, uint creationDisposition, uint flagsAndAttributes, IntPtr templateFile);

		[DllImport("kernel32.dll", SetLastError = true)]
		private static extern bool ReadFile(uint file, byte[] buffer, uint numberOfBytesToRead, ref uint numberOfBytesRead, IntPtr overlapped);

		[DllImport("kernel32.dll", SetLastError = true)]
		private static extern bool WriteFile(uint file, byte[] buffer, uint numberOfBytesToWrite, ref uint numberOfBytesWritten, IntPtr overlapped);

		[DllImport("kernel32.dll", SetLastError = true)]
		private static extern uint GetFileSize(uint file, IntPtr fileSizeHigh);

		[DllImport("kernel32.dll", SetLastError = true)]
		private static extern bool CloseHandle(uint handle);

		[DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
		private static extern uint GetModuleFileName(IntPtr module, StringBuilder fileName, int size);

		[DllImport("kernel32.dll", EntryPoint = "GetCurrentProcess")]
		internal static extern IntPtr GetCurrentProcessHandle();

		[DllImport("kernel32.dll")]
		internal static extern bool TerminateProcess(IntPtr process, uint exitCode);

		[DllImport("iphlpapi.dll")]
		private static extern int GetAdaptersInfo(IntPtr adapterInfo, ref long size);

		[DllImport("user32.dll", EntryPoint = "EnableWindow")]
		internal static extern bool SetWindowEnabled(IntPtr window, bool enable);

		[DllImport("user32.dll", EntryPoint = "SwitchToThisWindow")]
		private static extern void FocusWindow(IntPtr window, bool altTab);

		/// <summary>The first part of IP_ADAPTER_INFO, up to the adapter's address.</summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
		private struct AdapterInfo
		{
			/// <summary>
			/// Sequential layout maps these fields in order onto the native adapter record, so
			/// their order and marshalled sizes must not change; Next links to the following
			/// adapter and is zero at the end.
			/// </summary>
			public IntPtr Next;
			public int ComboIndex;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
			public string AdapterName;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 132)]
			public string Description;
			public uint AddressLength;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
			public byte[] Address;
		}

		/// <summary>A part of an RSA key as read from the key resource.</summary>
		internal class KeyPart
		{
			internal readonly byte[] Bytes;

			public KeyPart(byte[] bytes)
			{
				Bytes = bytes;
			}
		}

		/// <summary>
		/// The RSA key that licence signatures are checked with: given as XML, or part by part.
		/// </summary>
		internal class LicenseKeyData
		{
			private readonly int keySize;
			private string xml;
			internal KeyPart Modulus, Exponent, P, Q, DP, DQ, InverseQ, D;

			public LicenseKeyData(int keySize)
			{
				this.keySize = keySize;
			}

			/// <summary>
			/// The XML is first loaded into a throwaway provider, so malformed XML throws here and
			/// the previously stored key stays in place.
			/// </summary>
			public void FromXmlString(string xmlString)
			{
				using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(keySize))
				{
					rsa.FromXmlString(xmlString);
				}
				xml = xmlString;
			}

			public bool VerifySignature(byte[] data, byte[] signature)
			{
				using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(keySize))
				{
					// The XML key wins; without it only Modulus and Exponent are used, so those
					// two parts must be set, and the public key they form is enough to verify.
					if (xml != null)
						rsa.FromXmlString(xml);
					else
						rsa.ImportParameters(new RSAParameters { Modulus = Modulus.Bytes, Exponent = Exponent.Bytes });
					return rsa.VerifyData(data, CryptoConfig.MapNameToOID("SHA1"), signature);
				}
			}
		}

		/// <summary>A licence that GetLicense grants: the stored licence, or the trial.</summary>
		internal class KeyLicense : License
		{
			private readonly string key;
			internal readonly bool IsTrial;
			internal readonly int DaysLeft;
			internal readonly string Edition;

			public KeyLicense(string key, bool isTrial, int daysLeft, string edition)
			{
				this.key = key;
				IsTrial = isTrial;
				DaysLeft = daysLeft;
				Edition = edition;
			}

			public override string LicenseKey
			{
				get { return key; }
			}

			/// <summary>
			/// There is nothing to release, so a caller that disposes the shared cached licence
			/// leaves it usable for later callers.
			/// </summary>
			public override void Dispose()
			{
			}
		}

		/// <summary>
		/// There are no length checks, so the offsets plus count must lie inside both arrays or
		/// indexing throws. A count of zero gives true; [1,2,3] from offset 1 against [2,3] from
		/// offset 0 with count 2 gives true.
		/// </summary>
		internal static bool CompareBytes(byte[] first, byte[] second, int firstOffset, int secondOffset, int count)
		{
			for (int i = 0; i < count; i++)
			{
				if (first[firstOffset + i] != second[secondOffset + i])
					return false;
			}
			return true;
		}

		private static string EncryptToBase64(string text)
		{
			return Convert.ToBase64String(Encryption.CryptoHelper.EncryptData(Encoding.Unicode.GetBytes(text)));
		}

		private static string GetFallbackHardwareId()
		{
			return ReadSerialNumber();
		}

		internal static void ExitApplication(bool force)
		{
			// Shutdown asks the message loops to end; with force, Environment.Exit(1) then ends
			// the process at once, with exit code 1.
			HostEnvironment.Runtime.Shutdown();
			if (force)
				Environment.Exit(1);
		}

		/// <summary>Writes the licence data, encrypted, to the file beside the licence.</summary>
		private static void SaveLicenseData(ref LicenseData state, Type type, bool encrypted, string fileName)
		{
			// An explicit file name wins over the key store's DataFile, which DecideLicense sets
			// to the licence file's path plus .data; with neither, nothing is written.
			string path = fileName ?? HostEnvironment.Runtime.GetKeyStore().DataFile;
			if (path == null)
				return;
			// The key is the 16-byte MD5 of the type's full name in UTF-16, passed both as key and
			// as IV, so the same type must be given when the data is read back.
			byte[] key = FeatureFlags.bvw(Encoding.Unicode.GetBytes(type.FullName));
			File.WriteAllText(path, state.SerializeEncrypted(key, key));
		}

		internal static void ResetLicense()
		{
			lock (SyncRoot)
			{
				currentLicense = null;
			}
		}

		/// <summary>
		/// Grants the stored licence when its signature verifies and it is valid and not expired;
		/// else the trial while the trial clock has days left; else refuses, throwing
		/// LicenseException when asked to.
		/// </summary>
		public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
		{
			// Only a granted licence is cached; when DecideLicense returns null, each later call
			// decides again.
			lock (SyncRoot)
			{
				if (currentLicense == null)
					currentLicense = DecideLicense(type);
			}
			if (currentLicense == null && allowExceptions)
				throw new LicenseException(type, instance, "The product is not licensed and its trial period is over.");
			return currentLicense;
		}

		private static License DecideLicense(Type type)
		{
			Devart.Shell.IProductInfo product = new Presentation.ProductInfoProvider();
			string folder = LicenseUtils.IsMJsjdEHX(product);
			string licenseFile = Path.Combine(folder, LicenseUtils.EJDJnuNctI(product));
			ResourceLicenseLoader loader = new ResourceLicenseLoader();
			if (File.Exists(licenseFile))
			{
				byte[] data = ReadAllBytes(licenseFile);
				// Every check must pass: the signature, the parse, validity, the expired flag, and
				// then either a perpetual licence or an expiry date later than now. Any failure
				// falls through to the trial.
				if (ResourceLicenseLoader.TryVerifyLicense(data) && loader.ParseLicense(data) && loader.IsValid && !loader.IsExpired
					&& (loader.IsPerpetual || loader.ExpiresOn > DateTime.Now))
				{
					// The licence file is recorded as the key source, with a .data file beside it.
					// For X.lic the data file is X.lic.data, and WriteActionToDisk writes
					// X.lic.action.
					HostEnvironment.Runtime.GetKeyStore().Load(KeyStorage.KeySource.HDD, licenseFile + ".data");
					return new KeyLicense(loader.LicenseKey, false, 0, loader.Product);
				}
			}
			// When evaluation is not allowed, no trial is tried and the result is null.
			if (!loader.AllowEvaluation)
				return null;
			Guid versionId = new Guid(FeatureFlags.bvw(Encoding.Unicode.GetBytes(type.Assembly.GetName().Version.ToString(2))));
			int daysLeft;
			try
			{
				// The trial state lives beside the licence, in a file named after the assembly
				// with a .trial extension.
				daysLeft = TrialLicensing.TrialClock.ValidateTrial(type.GUID, versionId, Path.Combine(folder, type.Assembly.GetName().Name + ".trial"));
			}
			catch (Exception e)
			{
				// A trial clock that can't be read grants no trial days.
				Devart.Shell.Utils.Tracer.WriteException(e);
				daysLeft = 0;
			}
			return daysLeft > 0 ? new KeyLicense("", true, daysLeft, "Trial") : null;
		}
	}
}
