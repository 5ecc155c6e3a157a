/*
 * Holds license data, checks signed license blobs, and reads machine identifiers for the licensing
 * provider. A signed blob is split into its signature and payload, and the payload is checked
 * against an RSA key built from a stored XML string. LicenseData round-trips its fields as
 * tag/value text that is encrypted in CBC mode and Base64-encoded, and LicenseTags supplies the
 * tag strings that both directions compare against. The machine identifiers come from WMI queries
 * and GetAdaptersInfo, and each WMI reader runs its query once, then returns the cached string on
 * every later call.
 */
namespace Licensing {
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Management;
	using System.Security.Cryptography;
	using System.IO;
	using System.ComponentModel;
	using System.Runtime.InteropServices;
	using System.ServiceModel;
	using System.Text;
	using System.Web.Services;
	using System.ServiceModel.Channels;
	
	using Newtonsoft.Json;
	using Newtonsoft.Json.Converters;
	using Newtonsoft.Json.Linq;
	using System.Net.Http;
	using cv;
	internal partial class LicenseKeyProvider : LicenseProvider {
		internal partial class ResourceLicenseLoader {
			/// <summary>
			/// Settings for one license source. Every string default comes from FeatureFlags.bvy,
			/// and the default dates are computed when the instance is created.
			/// </summary>
			internal string Payload = "";
			
			internal ArrayList Entries = new ArrayList();
			
			internal bool CheckOnStart = true;
			
			internal bool CheckOnTimer = true;
			
			internal bool IsPerpetual = false;
			
			internal bool AllowOffline = false;
			
			internal bool IsValid = false;
			
			internal string ContactEmail = "";
			
			internal string ContactPhone = "";
			
			internal bool ShowNotice = false;
			
			internal bool IsExpired = false;
			
			internal bool IsNetwork = true;
			
			internal bool AllowRenew = false;
			
			internal bool AllowRefund = false;
			
			internal bool AllowTransfer = true;
			
			internal bool AllowUpgrade = false;
			
			internal bool AllowDowngrade = false;
			
			internal bool AllowExtend = false;
			
			internal string Product = "";
			
			internal bool AllowEvaluation = true;
			
			internal bool AllowPrint = false;
			
			internal bool AllowExport = false;
			
			internal string BannerText = FeatureFlags.bvy(4122);
			
			internal bool IsUnlimited = false;
			
			internal int ReminderDays = 28;
			
			internal string DefaultProductTag = LicenseKeyProvider.LicenseTags.ProductTag;
			
			internal int MaxUsers = 5;
			
			internal int GraceDays = 0;
			
			internal bool AllowNetwork = false;
			
			internal bool AllowLocal = false;
			
			internal int BuildNumber = 31;
			
			internal bool AllowBackup = false;
			
			/// <summary>
			/// Evaluated per instance at construction, so the default is one day after the object
			/// was created, not one day after any license date.
			/// </summary>
			internal DateTime ExpiresOn = DateTime.Now.AddDays(1);
			
			internal bool AllowRestore = false;
			
			internal int Priority = 20;
			
			internal bool AllowSync = false;
			
			internal int ReminderInterval = 10;
			
			internal bool AllowImport = false;
			
			internal int CacheDays = 60;
			
			internal bool AllowCustomize = false;
			
			internal int RetryCount = 1;
			
			internal bool IsStrict = false;
			
			internal bool AllowReuse = true;
			
			internal bool AllowPortable = true;
			
			internal bool AllowMigrate = true;
			
			internal bool AllowRepair = true;
			
			internal bool AllowReport = true;
			
			internal bool AllowTelemetry = true;
			
			internal bool AllowAutoUpdate = true;
			
			internal bool AllowPreview = true;
			
			internal bool AllowBeta = true;
			
			internal bool AllowLegacy = true;
			
			internal bool AllowStrict = true;
			
			internal bool AllowOverride = true;
			
			internal bool IsAutoRenew = false;
			
			internal bool AllowFallback = true;
			
			internal bool AllowFailover = true;
			
			internal bool AllowRebind = true;
			
			internal string CustomerName = FeatureFlags.bvy(4140);
			
			internal string CompanyName = FeatureFlags.bvy(4452);
			
			internal string ContactEmail2 = FeatureFlags.bvy(4674);
			
			internal string ProductKey = FeatureFlags.bvy(5102);
			
			internal string LicenseKey = FeatureFlags.bvy(5372);
			
			internal string ActivationCode = FeatureFlags.bvy(5546);
			
			internal string Signature = FeatureFlags.bvy(5880);
			
			internal string Checksum = FeatureFlags.bvy(5934);
			
			internal string Hostname = FeatureFlags.bvy(6096);
			
			internal string UrlTransfer = FeatureFlags.bvy(6288);
			
			internal string MachineId = FeatureFlags.bvy(6474);
			
			internal bool AllowDefault = true;
			
			internal int ExpiryWarnDays = 90;
			
			internal string LastError = "";
			
			internal string FallbackText = FeatureFlags.bvy(6584);
			
			/// <summary>
			/// Attributes and Entries start empty and are not filled by any code here.
			/// </summary>
			internal Hashtable Attributes = new Hashtable();
			
			/// <summary>
			/// Static, so one value is shared by every loader instance. It starts null until
			/// something assigns it.
			/// </summary>
			internal static LicenseKeyData KeyStore = null;
			
			/// <summary>
			/// Bootstrap.Initialize runs before anything else in the instance. The same call
			/// appears in every constructor here.
			/// </summary>
			public ResourceLicenseLoader() {
				Core.Bootstrap.Initialize();
			}
			
			/// <summary>
			/// Expects a 4-byte little-endian length N, then N signature bytes, then the signed
			/// payload, which is everything that remains. For a 300-byte blob with N = 256, the
			/// payload length is 300 - 4 - 256 = 40. Any exception, such as a truncated blob or a
			/// negative payload length, makes the method return false rather than throw.
			/// </summary>
			internal bool VerifyLicenseBlob(byte[] blob) {
				try {
					MemoryStream stream = new MemoryStream(blob);
					BinaryReader reader;
					reader = new BinaryReader(stream);
					stream.Position = 0;
					byte[] signature;
					signature = reader.ReadBytes(reader.ReadInt32());
					byte[] data;
					// The payload length is derived from the total stream length. Bytes after the
					// signature are therefore always treated as payload, with no second length
					// field.
					data = reader.ReadBytes((int) (stream.Length - 4 - signature.Length));
					reader.Close();
					// The key is built from a fixed XML string with a 2048 size argument. The
					// result is true only when VerifyRsaSignature accepts this payload and
					// signature pair.
					if (VerifyRsaSignature(CreateRsaFromXml(FeatureFlags.bvy(410), 2048), data, signature)) {
						return true;
					}
					return false;
				} catch {
					return false;
				}
			}
			
			/// <summary>
			/// Reads one part whose length is given by the single byte at offset, so a part holds
			/// at most 255 bytes. It then moves offset past the length byte and the data. Example:
			/// source[5] = 3 copies source[6..8], and offset becomes 9. If the declared length runs
			/// past the array, Array.Copy throws and offset is left unchanged.
			/// </summary>
			private static byte[] ReadKeyPart(ref int offset, byte[] source) {
				byte[] result = new byte[source[offset]];
				Array.Copy(source, offset + 1, result, 0, result.Length);
				offset = offset + 1 + result.Length;
				return result;
			}
		}
		
		/// <summary>
		/// Tag strings used as keys in the serialized license text. Everything is static, so the
		/// values exist once per process.
		/// </summary>
		internal class LicenseTags {
			internal static string FieldTag01;
			
			internal static string FieldTag02;
			
			internal static string FieldTag03;
			
			internal static string FieldTag04;
			
			internal static string FieldTag05;
			
			internal static string FieldTag06;
			
			internal static string FieldTag07;
			
			internal static string FieldTag08;
			
			internal static string FieldTag09;
			
			internal static string FieldTag10;
			
			internal static string FieldTag11;
			
			internal static string FieldTag12;
			
			internal static string FieldTag13;
			
			internal static string ProductTag;
			
			internal static string FieldTag14;
			
			internal static string FieldTag15;
			
			internal static string FieldTag16;
			
			internal static string FieldTag17;
			
			internal static string FieldTag18;
			
			internal static string FieldTag19;
			
			internal static string FieldTag20;
			
			internal static string FieldTag21;
			
			internal static string FieldTag22;
			
			internal static string FieldTag23;
			
			internal static string FieldTag24;
			
			internal static string FieldTag25;
			
			internal static string UsageCountTag;
			
			internal static string MaxUsageTag;
			
			internal static string EditionTag;
			
			internal static string GraceDaysTag;
			
			internal static string LicenseIdTag;
			
			internal static string IssueDateTag;
			
			internal static string LastCheckDateTag;
			
			internal static string OwnerTag;
			
			internal static string ExpiryDateTag;
			
			internal static string IsActiveTag;
			
			internal static string ProductNameTag;
			
			internal static string CustomerTag;
			
			internal static string FieldTag39;
			
			internal static string FieldTag40;
			
			/// <summary>
			/// Running the static constructor fills every tag. Any read of a tag, such as
			/// ResourceLicenseLoader.DefaultProductTag reading ProductTag, triggers this
			/// constructor first, so readers never see a null tag.
			/// </summary>
			static LicenseTags() {
				Core.Bootstrap.Initialize();
				FieldTag01 = FeatureFlags.bvy(3004);
				FieldTag02 = FeatureFlags.bvy(3050);
				FieldTag03 = FeatureFlags.bvy(3066);
				FieldTag04 = FeatureFlags.bvy(3116);
				FieldTag05 = FeatureFlags.bvy(3156);
				FieldTag06 = FeatureFlags.bvy(3194);
				FieldTag07 = FeatureFlags.bvy(3226);
				FieldTag08 = FeatureFlags.bvy(3264);
				FieldTag09 = FeatureFlags.bvy(3306);
				FieldTag10 = FeatureFlags.bvy(3348);
				FieldTag11 = FeatureFlags.bvy(3386);
				FieldTag12 = FeatureFlags.bvy(3424);
				FieldTag13 = FeatureFlags.bvy(3470);
				ProductTag = FeatureFlags.bvy(3504);
				FieldTag14 = FeatureFlags.bvy(3566);
				FieldTag15 = FeatureFlags.bvy(3598);
				FieldTag16 = FeatureFlags.bvy(3624);
				FieldTag17 = FeatureFlags.bvy(3654);
				FieldTag18 = FeatureFlags.bvy(3678);
				FieldTag19 = FeatureFlags.bvy(3716);
				FieldTag20 = FeatureFlags.bvy(3748);
				FieldTag21 = FeatureFlags.bvy(3790);
				FieldTag22 = FeatureFlags.bvy(3826);
				FieldTag23 = FeatureFlags.bvy(3864);
				FieldTag24 = FeatureFlags.bvy(3898);
				FieldTag25 = FeatureFlags.bvy(3934);
				UsageCountTag = FeatureFlags.bvy(3962);
				MaxUsageTag = FeatureFlags.bvy(3968);
				EditionTag = FeatureFlags.bvy(3974);
				GraceDaysTag = FeatureFlags.bvy(3980);
				LicenseIdTag = FeatureFlags.bvy(3986);
				IssueDateTag = FeatureFlags.bvy(3992);
				LastCheckDateTag = FeatureFlags.bvy(3998);
				OwnerTag = FeatureFlags.bvy(4004);
				ExpiryDateTag = FeatureFlags.bvy(4010);
				IsActiveTag = FeatureFlags.bvy(4016);
				ProductNameTag = FeatureFlags.bvy(4022);
				CustomerTag = FeatureFlags.bvy(4028);
				FieldTag39 = FeatureFlags.bvy(4034);
				FieldTag40 = FeatureFlags.bvy(4042);
			}
			
			public LicenseTags() {
				Core.Bootstrap.Initialize();
			}
		}
		
		/// <summary>
		/// License fields that are encrypted and serialized by SerializeEncrypted and restored by
		/// TryLoadEncrypted.
		/// </summary>
		internal class LicenseData {
			internal DateTime IssueDate = DateTime.Now;
			
			internal DateTime LastCheckDate = DateTime.Now;
			
			/// <summary>
			/// The year 1700 is earlier than any real date, so a license that never loaded an
			/// expiry date compares as already expired.
			/// </summary>
			internal DateTime ExpiryDate = new DateTime(1700, 1, 1);
			
			internal int UsageCount = 0;
			
			internal int MaxUsage = 0;
			
			internal int Edition = 1;
			
			internal ulong LicenseId = 0;
			
			internal int GraceDays = 0;
			
			internal string Owner = "";
			
			internal bool IsActive = true;
			
			internal string ProductName = "";
			
			internal string Customer = "";
			
			/// <summary>
			/// Work buffer for SerializeEncrypted. AppendTag and AppendValue build it, and at the
			/// end it holds the Base64 result.
			/// </summary>
			private string serializedData = "";
			
			public LicenseData() {
				Core.Bootstrap.Initialize();
			}
			
			/// <summary>
			/// Steps: Base64-decode, decrypt in CBC mode with the given key and IV, decode as
			/// UTF-16, then read the text as alternating tag and value fields split on '|'.
			/// Decoding and decryption run outside the try, so bad Base64, a wrong key or bad
			/// padding throw to the caller instead of returning false.
			/// </summary>
			internal bool TryLoadEncrypted(string data, byte[] key, byte[] iv) {
				byte[] raw = Convert.FromBase64String(data);
				SymmetricAlgorithm algorithm = FeatureFlags.bvv();
				algorithm.Mode = CipherMode.CBC;
				ICryptoTransform decryptor = algorithm.CreateDecryptor(key, iv);
				MemoryStream output = new MemoryStream();
				CryptoStream crypto = new CryptoStream(output, decryptor, CryptoStreamMode.Write);
				crypto.Write(raw, 0, raw.Length);
				crypto.FlushFinalBlock();
				var plain = output.ToArray();
				output.Close();
				crypto.Close();
				// The data parameter is reused to hold the decrypted text. The caller's string is
				// not affected.
				data = System.Text.Encoding.Unicode.GetString(plain, 0, plain.Length);
				try {
					string[] fields = data.Split('|');
					int i;
					// Integer division pairs the fields, so a trailing tag with no value is
					// ignored. Example: "A|3|B" gives 3 fields and 1 pair. Tags not listed below
					// are skipped. A repeated tag keeps its last value, and fields that are absent
					// keep their current values.
					for (i = 0; i < (fields.Length / 2); i++) {
						if (fields[i * 2] == LicenseKeyProvider.LicenseTags.UsageCountTag) {
							UsageCount = ParseInt(fields[i * 2 + 1]);
						} else if (fields[i * 2] == LicenseKeyProvider.LicenseTags.MaxUsageTag) {
							MaxUsage = ParseInt(fields[i * 2 + 1]);
						} else if (fields[i * 2] == LicenseKeyProvider.LicenseTags.EditionTag) {
							Edition = ParseInt(fields[i * 2 + 1]);
						} else if (fields[i * 2] == LicenseKeyProvider.LicenseTags.GraceDaysTag) {
							GraceDays = ParseInt(fields[i * 2 + 1]);
						} else if (fields[i * 2] == LicenseKeyProvider.LicenseTags.LicenseIdTag) {
							LicenseId = ParseULong(fields[i * 2 + 1]);
						} else if (fields[i * 2] == LicenseKeyProvider.LicenseTags.IssueDateTag) {
							IssueDate = ParseDate(fields[i * 2 + 1]);
						} else if (fields[i * 2] == LicenseKeyProvider.LicenseTags.LastCheckDateTag) {
							LastCheckDate = ParseDate(fields[i * 2 + 1]);
						} else if (fields[i * 2] == LicenseKeyProvider.LicenseTags.ExpiryDateTag) {
							ExpiryDate = ParseDate(fields[i * 2 + 1]);
						} else if (fields[i * 2] == LicenseKeyProvider.LicenseTags.IsActiveTag) {
							IsActive = ParseFlag(fields[i * 2 + 1]);
						} else if (fields[i * 2] == LicenseKeyProvider.LicenseTags.OwnerTag) {
							Owner = fields[i * 2 + 1];
						} else if (fields[i * 2] == LicenseKeyProvider.LicenseTags.ProductNameTag) {
							ProductName = fields[i * 2 + 1];
						} else if (fields[i * 2] == LicenseKeyProvider.LicenseTags.CustomerTag) {
							Customer = fields[i * 2 + 1];
						}
					}
				} catch {
					// If a value fails to parse, the method returns false, but fields assigned
					// earlier in the loop keep their new values.
					return false;
				}
				return true;
			}
			
			/// <summary>
			/// Only an exact match with the stored true-marker string counts as true. Any other
			/// text, including empty text, gives false.
			/// </summary>
			internal bool ParseFlag(string value) {
				if (value == FeatureFlags.bvy(296)) {
					return true;
				}
				return false;
			}
			
			/// <summary>
			/// Convert.ToInt32 throws on non-numeric text. TryLoadEncrypted catches that and
			/// returns false.
			/// </summary>
			internal int ParseInt(string value) {
				return Convert.ToInt32(value);
			}
			
			internal ulong ParseULong(string value) {
				return Convert.ToUInt64(value);
			}
			
			/// <summary>
			/// Reads a yyyyMMdd date, plus HHmm at offsets 8 and 10 when the value is longer than 8
			/// characters. Example: "202401150930" becomes 2024-01-15 09:30:00. A length of 9 to 11
			/// makes Substring throw. Seconds are always 0.
			/// </summary>
			internal DateTime ParseDate(string value) {
				string year = value.Substring(0, 4);
				string month = value.Substring(4, 2);
				string day = value.Substring(6, 2);
				// Defaults used when the value holds only a date, so the hour and minute fields
				// are still filled.
				string hour = FeatureFlags.bvy(4048);
				string minute = FeatureFlags.bvy(296);
				if (value.Length > 8) {
					hour = value.Substring(8, 2);
					minute = value.Substring(10, 2);
				}
				// A value ending with this marker is read as UTC and converted to local time.
				// Otherwise the result has DateTimeKind.Unspecified.
				bool isUtc = value.EndsWith(FeatureFlags.bvy(4054));
				if (isUtc) {
					return new DateTime(Convert.ToInt32(year), Convert.ToInt32(month), Convert.ToInt32(day), Convert.ToInt32(hour), Convert.ToInt32(minute), 0, DateTimeKind.Utc).ToLocalTime();
				}
				return new DateTime(Convert.ToInt32(year), Convert.ToInt32(month), Convert.ToInt32(day), Convert.ToInt32(hour), Convert.ToInt32(minute), 0);
			}
			
			/// <summary>
			/// Writes the twelve fields as tag and value pairs in a fixed order, encodes the text
			/// as UTF-16, encrypts it in CBC mode and Base64-encodes the result. TryLoadEncrypted
			/// with the same key and IV reads it back. Order does not matter there, because tags
			/// are matched by name.
			/// </summary>
			internal string SerializeEncrypted(byte[] key, byte[] iv) {
				// Cleared first, so AppendTag adds no leading separator and earlier output is not
				// carried into this call.
				serializedData = "";
				AppendTag(LicenseKeyProvider.LicenseTags.UsageCountTag);
				AppendValue(UsageCount);
				AppendTag(LicenseKeyProvider.LicenseTags.MaxUsageTag);
				AppendValue(MaxUsage);
				AppendTag(LicenseKeyProvider.LicenseTags.EditionTag);
				AppendValue(Edition);
				AppendTag(LicenseKeyProvider.LicenseTags.GraceDaysTag);
				AppendValue(GraceDays);
				AppendTag(LicenseKeyProvider.LicenseTags.LicenseIdTag);
				AppendValue(LicenseId);
				AppendTag(LicenseKeyProvider.LicenseTags.IssueDateTag);
				AppendValue(IssueDate);
				AppendTag(LicenseKeyProvider.LicenseTags.LastCheckDateTag);
				AppendValue(LastCheckDate);
				AppendTag(LicenseKeyProvider.LicenseTags.ExpiryDateTag);
				AppendValue(ExpiryDate);
				AppendTag(LicenseKeyProvider.LicenseTags.IsActiveTag);
				AppendValue(IsActive);
				AppendTag(LicenseKeyProvider.LicenseTags.OwnerTag);
				AppendValue(Owner);
				AppendTag(LicenseKeyProvider.LicenseTags.ProductNameTag);
				AppendValue(ProductName);
				AppendTag(LicenseKeyProvider.LicenseTags.CustomerTag);
				AppendValue(Customer);
				byte[] plain = System.Text.Encoding.Unicode.GetBytes(serializedData);
				SymmetricAlgorithm algorithm = FeatureFlags.bvv();
				algorithm.Mode = CipherMode.CBC;
				ICryptoTransform encryptor = algorithm.CreateEncryptor(key, iv);
				MemoryStream output = new MemoryStream();
				CryptoStream crypto = new CryptoStream(output, encryptor, CryptoStreamMode.Write);
				crypto.Write(plain, 0, plain.Length);
				crypto.FlushFinalBlock();
				var encrypted = output.ToArray();
				output.Close();
				crypto.Close();
				serializedData = Convert.ToBase64String(encrypted);
				return serializedData;
			}
			
			/// <summary>
			/// The separator goes in only between items, so the text starts directly with the first
			/// tag.
			/// </summary>
			internal void AppendTag(string tag) {
				if (serializedData.Length > 0) {
					serializedData = serializedData + FeatureFlags.bvy(4064);
				}
				serializedData = serializedData + tag;
			}
			
			/// <summary>
			/// Always prefixes the separator, so each value follows its tag. Only int, DateTime,
			/// ulong, string and bool are accepted; any other type throws.
			/// </summary>
			internal void AppendValue(object value) {
				serializedData = serializedData + FeatureFlags.bvy(4064);
				if (value is int) {
					serializedData = serializedData + ((int) value).ToString();
				} else if (value is DateTime) {
					// Writes year, month, day, hour and minute with no separators, to match the
					// layout ParseDate reads. Seconds are dropped, so a round trip truncates the
					// time to the minute.
					serializedData = serializedData + ((DateTime) value).Year.ToString(FeatureFlags.bvy(4070)) + ((DateTime) value).Month.ToString(FeatureFlags.bvy(4078)) + ((DateTime) value).Day.ToString(FeatureFlags.bvy(4078)) + ((DateTime) value).Hour.ToString(FeatureFlags.bvy(4078)) + ((DateTime) value).Minute.ToString(FeatureFlags.bvy(4078));
				} else if (value is ulong) {
					serializedData = serializedData + ((ulong) value).ToString();
				} else if (value is string) {
					serializedData = serializedData + value.ToString();
				} else if (value is bool) {
					if (((bool) value) == true) {
						serializedData = serializedData + FeatureFlags.bvy(296);
					} else {
						serializedData = serializedData + FeatureFlags.bvy(4048);
					}
				} else {
					throw new Exception(FeatureFlags.bvy(4086));
				}
			}
		}
		
		/// <summary>
		/// Set to 1 and not read anywhere in this code.
		/// </summary>
		private uint formatVersion = 1;
		
		/// <summary>
		/// Runs the lookup at most once per process. The flag is set before the query, so a failed
		/// or empty lookup is not retried and "" is returned after that. Keys from the first query
		/// are matched by id against the second query, and the first usable value is trimmed and
		/// cached.
		/// </summary>
		private static string ReadBoardSerial() {
			if (boardSerialRead) {
				return cachedBoardSerial;
			}
			boardSerialRead = true;
			cachedBoardSerial = "";
			ArrayList keys;
			ManagementObjectSearcher searcher;
			ManagementObjectCollection results;
			try {
				keys = new ArrayList();
				searcher = new ManagementObjectSearcher(FeatureFlags.bvy(2610));
				foreach (ManagementObject item in searcher.Get()) {
					// Keeps an item only when both properties are present and the second one
					// equals neither of two excluded strings.
					if (item[FeatureFlags.bvy(2672)] != null && item[FeatureFlags.bvy(2692)] != null && item[FeatureFlags.bvy(2692)].ToString() != FeatureFlags.bvy(2722) && item[FeatureFlags.bvy(2692)].ToString() != FeatureFlags.bvy(2732)) {
						keys.Add(item[FeatureFlags.bvy(2672)].ToString());
					}
				}
				searcher = new ManagementObjectSearcher(FeatureFlags.bvy(2744));
				results = searcher.Get();
				foreach (string key in keys) {
					foreach (ManagementObject match in results) {
						if (match[FeatureFlags.bvy(2814)] != null) {
							string id = match[FeatureFlags.bvy(2814)].ToString();
							if (id == key) {
								if (match[FeatureFlags.bvy(2024)] != null) {
									object value = match[FeatureFlags.bvy(2024)];
									// An empty value, or one starting with char 31, stops the
									// search for this key only; the outer loop goes on to the next
									// key.
									if (value == null || value.ToString() == string.Empty || value.ToString()[0] == Convert.ToChar(31)) {
										break;
									}
									cachedBoardSerial = value.ToString().Trim();
									string result = cachedBoardSerial;
									return result;
								}
							}
						}
					}
				}
			} catch {
				cachedBoardSerial = "";
			}
			return "";
		}
		
		/// <summary>
		/// The lookup holds only tags that ReadAdapterId added, so it stays empty until that method
		/// has run.
		/// </summary>
		internal static bool IsRegisteredId(string id) {
			if (registeredIds.Contains(id) == true) {
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Cached after the first call, like ReadBoardSerial. Every matched value gets a short hash
		/// tag, including values excluded by their description, but only the first value that is
		/// not excluded becomes the returned id.
		/// </summary>
		private static string ReadAdapterId() {
			if (adapterIdRead) {
				return cachedAdapterId;
			}
			adapterIdRead = true;
			cachedAdapterId = "";
			bool found = false;
			try {
				ArrayList keys = new ArrayList();
				Dictionary<string, string> values = new Dictionary<string, string>();
				ManagementObjectSearcher searcher = new ManagementObjectSearcher(FeatureFlags.bvy(2610));
				Hashtable excluded = new Hashtable();
				foreach (ManagementObject item in searcher.Get()) {
					if (item[FeatureFlags.bvy(2672)] != null && item[FeatureFlags.bvy(2692)] != null && item[FeatureFlags.bvy(2692)].ToString() != FeatureFlags.bvy(2722) && item[FeatureFlags.bvy(2692)].ToString() != FeatureFlags.bvy(2732)) {
						bool include = true;
						// Items are excluded by an exact description match or by either of two
						// substrings in the upper-cased description. Excluded items still go into
						// keys and values.
						if (item[FeatureFlags.bvy(2824)] != null && item[FeatureFlags.bvy(2824)].ToString() == FeatureFlags.bvy(2846)) {
							include = false;
						}
						if (include == true) {
							if (item[FeatureFlags.bvy(2824)] != null) {
								string description = item[FeatureFlags.bvy(2824)].ToString().ToUpper();
								if (description.IndexOf(FeatureFlags.bvy(2880)) >= 0 || description.IndexOf(FeatureFlags.bvy(2904)) >= 0) {
									include = false;
								}
							}
						}
						keys.Add(item[FeatureFlags.bvy(2672)].ToString());
						if (item[FeatureFlags.bvy(2024)] != null && item[FeatureFlags.bvy(2024)].ToString().Trim().Length > 0) {
							values[item[FeatureFlags.bvy(2672)].ToString()] = item[FeatureFlags.bvy(2024)].ToString().Trim();
							if (include == false) {
								excluded.Add(item[FeatureFlags.bvy(2672)].ToString(), item[FeatureFlags.bvy(2672)].ToString());
							}
						}
					}
				}
				searcher = new ManagementObjectSearcher(FeatureFlags.bvy(2744));
				ManagementObjectCollection results = searcher.Get();
				foreach (string key in keys) {
					foreach (ManagementObject match in results) {
						if (match[FeatureFlags.bvy(2814)] != null) {
							string id = match[FeatureFlags.bvy(2814)].ToString();
							if (id == key) {
								if (values.ContainsKey(id)) {
									// The tag is built from bytes 3 and 11 of the hash. A hash
									// shorter than 12 bytes throws, and the outer catch ends the
									// scan with whatever was found so far.
									byte[] hash = FeatureFlags.bvw(System.Text.Encoding.Unicode.GetBytes(values[id]));
									string tag = hash[3].ToString(FeatureFlags.bvy(1578)) + hash[11].ToString(FeatureFlags.bvy(1578));
									registeredIds.Add(tag, tag);
									if (found == false && excluded.ContainsKey(id) == false) {
										found = true;
										cachedAdapterId = values[id];
									}
								}
							}
						}
					}
				}
			} catch {
			}
			// When nothing passed the exclusion rules, the result is "", even if registeredIds was
			// filled.
			if (found == true) {
				return cachedAdapterId;
			}
			return "";
		}
		
		/// <summary>
		/// Cached after the first call. It takes the first instance whose property value does not
		/// contain the excluded marker and whose second property equals neither excluded string. An
		/// error on one instance is swallowed and the next instance is tried.
		/// </summary>
		private static string ReadSerialNumber() {
			if (serialNumberRead) {
				return cachedSerialNumber;
			}
			serialNumberRead = true;
			try {
				string serial = string.Empty;
				ManagementClass managementClass = new ManagementClass(FeatureFlags.bvy(2926));
				ManagementObjectCollection instances = managementClass.GetInstances();
				foreach (ManagementObject instance in instances) {
					try {
						if (serial == string.Empty) {
							if (instance.Properties[FeatureFlags.bvy(2960)] != null && instance.Properties[FeatureFlags.bvy(2960)].Value != null) {
								serial = instance.Properties[FeatureFlags.bvy(2960)].Value.ToString();
								if (serial.Length > 0 && serial.IndexOf(FeatureFlags.bvy(2986)) >= 0) {
									serial = "";
								}
								if (instance.Properties[FeatureFlags.bvy(2692)] != null && instance.Properties[FeatureFlags.bvy(2692)].Value != null) {
									if (instance.Properties[FeatureFlags.bvy(2692)].Value.ToString() == FeatureFlags.bvy(2722)) {
										serial = "";
									}
									if (instance.Properties[FeatureFlags.bvy(2692)].Value.ToString() == FeatureFlags.bvy(2732)) {
										serial = "";
									}
								}
								if (serial.Length == 0) {
									serial = string.Empty;
								} else {
									break;
								}
							}
						}
					} catch {
					}
				}
				if (serial == string.Empty) {
					serial = "";
				} else {
					// Keeps only the text after the last backslash. Example: "ABC\XYZ123" becomes
					// "XYZ123". A value with no backslash is kept whole.
					var parts = serial.Split(new[] {
						'\\'
					});
					serial = parts[parts.Length - 1];
				}
				cachedSerialNumber = serial;
			} catch {
				cachedSerialNumber = "";
			}
			return cachedSerialNumber;
		}
		
		/// <summary>
		/// Reads only the first adapter entry returned by GetAdaptersInfo and formats each address
		/// byte into one string. The result is "" when the call fails or an exception occurs.
		/// </summary>
		internal static string GetMacAddress2() {
			string address = string.Empty;
			try {
				long size = Marshal.SizeOf(typeof(AdapterInfo));
				IntPtr buffer = Marshal.AllocHGlobal(new IntPtr(size));
				int result = GetAdaptersInfo(buffer, ref size);
				// Win32 ERROR_BUFFER_OVERFLOW: the first call updates size to the needed byte
				// count, so the buffer is grown to that size and the call is made again.
				if (result == 111) {
					buffer = Marshal.ReAllocHGlobal(buffer, new IntPtr(size));
					result = GetAdaptersInfo(buffer, ref size);
				}
				// Zero is success. The buffer is freed on both branches after the first structure
				// has been copied out.
				if (result == 0) {
					IntPtr pointer = buffer;
					AdapterInfo info = (AdapterInfo) Marshal.PtrToStructure(pointer, typeof(AdapterInfo));
					for (int i = 0; i < info.AddressLength; i++) {
						address = address + info.Address[i].ToString(FeatureFlags.bvy(1578));
					}
					Marshal.FreeHGlobal(buffer);
				} else {
					Marshal.FreeHGlobal(buffer);
				}
			} catch {
			}
			if (address == string.Empty) {
				address = "";
			}
			return address;
		}
		
		/// <summary>
		/// These six helpers return constant results and read no state.
		/// </summary>
		internal static bool AllowLicensing() {
			return true;
		}
		internal static bool DenyLicensing() {
			return false;
		}
		internal static bool AllowRuntime() {
			return true;
		}
		internal static bool DenyRuntime() {
			return false;
		}
		internal static bool AllowDesign() {
			return true;
		}
		
		internal static bool DenyDesign() {
			return false;
		}
	}
}
