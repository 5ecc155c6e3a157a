/*
 * Derives machine-bound license and machine keys and supplies the hardware, file and signature
 * helpers they rely on. BuildMachineKey fingerprints the machine from a cached seed or WMI data.
 * It and BuildLicenseKey then encrypt the text to Base64, hex-format its first 16 UTF-16 bytes,
 * wrap the result and insert separators. The hardware getters share a pattern of a static
 * "Queried" flag plus a cache field, so each WMI lookup runs once per process and a failed lookup
 * is not retried. File helpers pair Win32-style handle I/O with FileStream I/O, and RSA helpers
 * load a key from XML and verify signatures.
 */
using System;
using cv;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Management;
using System.Net.NetworkInformation;
using System.Text;

namespace Licensing
{
	partial class LicenseKeyProvider : LicenseProvider
	{
		#region Public Methods

		/// <summary>
		/// When flag is true, it refreshes the shared MachineKey, applies KeyPrefix and records the
		/// result in LastLicenseKey. When false, it only encodes the FeatureFlags text with no
		/// prefix and no stored state.
		/// </summary>
		internal static string BuildLicenseKey(bool flag)
		{
			if (flag)
			{
				BuildMachineKey();
			}

			string key = FeatureFlags.GetString(1616);

			if (flag && KeyPrefix.Length > 0)
			{
				key = KeyPrefix + key;
			}

			key = EncryptToBase64(key);
			// UTF-16 uses two bytes per character, so the 16 bytes taken below cover only the
			// first 8 characters of the Base64 text. Fewer than 8 characters would make the loop
			// throw.
			byte[] bytes = Encoding.Unicode.GetBytes(key);

			key = "";

			for (int i = 0; i < 16; i++)
			{
				key += bytes[i].ToString(FeatureFlags.GetString(1578));
			}

			key = FeatureFlags.GetString(1700) + key + FeatureFlags.GetString(1706);

			// Each index counts positions in the string produced by the previous Insert, so the
			// four separators depend on being inserted in this order.
			key = key.Insert(9, FeatureFlags.GetString(60));
			key = key.Insert(14, FeatureFlags.GetString(60));
			key = key.Insert(19, FeatureFlags.GetString(60));
			key = key.Insert(24, FeatureFlags.GetString(60));

			if (flag)
			{
				LastLicenseKey = key;
			}

			return key;
		}

		/// <summary>
		/// The hardware sources are tried in order. Each fallback runs only when the previous call
		/// throws, not when it returns an empty string. If all three throw, only the FeatureFlags
		/// suffix (and any prefix) is encoded.
		/// </summary>
		internal static string BuildMachineKey()
		{
			MachineKey = "";
			// A seed of 29 or more characters bypasses every hardware query.
			if (CachedMachineSeed != null && CachedMachineSeed.Length >= 29)
			{
				MachineKey = CachedMachineSeed;
			}
			else
			{
				try
				{
					MachineKey = GetSystemProductId();
				}
				catch
				{
					try
					{
						MachineKey = GetFallbackHardwareId();
					}
					catch
					{
						try
						{
							MachineKey = GetBiosSerialNumber();
						}
						catch
						{
							MachineKey = "";
						}
					}
				}
			}
			MachineKey += FeatureFlags.GetString(1712);

			if (KeyPrefix.Length > 0)
			{
				MachineKey = KeyPrefix + MachineKey;
			}

			// From here on, the encoding matches BuildLicenseKey step for step, so the two keys
			// stay formatted alike.
			MachineKey = EncryptToBase64(MachineKey);
			byte[] bytes = Encoding.Unicode.GetBytes(MachineKey);

			MachineKey = "";

			for (int i = 0; i < 16; i++)
			{
				MachineKey += bytes[i].ToString(FeatureFlags.GetString(1578));
			}

			MachineKey = FeatureFlags.GetString(1700) + MachineKey + FeatureFlags.GetString(1706);

			MachineKey = MachineKey.Insert(9, FeatureFlags.GetString(60));
			MachineKey = MachineKey.Insert(14, FeatureFlags.GetString(60));
			MachineKey = MachineKey.Insert(19, FeatureFlags.GetString(60));
			MachineKey = MachineKey.Insert(24, FeatureFlags.GetString(60));

			return MachineKey;
		}

		/// <summary>
		/// Arguments are reordered for WriteAsciiFile, which takes content first. Any exception
		/// becomes 0.
		/// </summary>
		internal static uint TryWriteAsciiFile(string directory, string fileName, string content)
		{
			try
			{
				return WriteAsciiFile(content, directory, fileName);
			}
			catch
			{
				return 0;
			}
		}

		/// <summary>
		/// Any failure, including the exception ReadAsciiFile throws for an unopenable file,
		/// becomes an empty string.
		/// </summary>
		internal static string TryReadAsciiFile(string fileWithPath, string param)
		{
			try
			{
				return ReadAsciiFile(fileWithPath, param);
			}
			catch
			{
				return "";
			}
		}

		/// <summary>
		/// The instance is created with the requested key size before FromXmlString loads the key
		/// parameters into it.
		/// </summary>
		internal static LicenseKeyData CreateRsaFromXml(string xmlString, int keySize)
		{
			var rsaCryptoServiceProvider = new LicenseKeyData(keySize);
			rsaCryptoServiceProvider.FromXmlString(xmlString);
			return rsaCryptoServiceProvider;
		}

		internal static bool VerifyRsaSignature(LicenseKeyData rsa, byte[] hashByteSignature, byte[] signedData)
		{
			return rsa.VerifySignature(hashByteSignature, signedData);
		}

		/// <summary>
		/// Read may return fewer bytes than requested, so the loop advances index and shrinks
		/// toRead until the whole file length has been copied.
		/// </summary>
		internal static byte[] ReadAllBytes(string fileName)
		{
			byte[] buff;

			using (FileStream file = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				int index = 0;
				long length = file.Length;
				int toRead = (int)length;
				buff = new byte[toRead];
				while (toRead > 0)
				{
					int actual = file.Read(buff, index, toRead);
					index += actual;
					toRead -= actual;
				}
			}

			return buff;
		}

		/// <summary>
		/// FileMode.Create truncates an existing file. FileShare.Read lets other readers open it
		/// during the write.
		/// </summary>
		public static void WriteAllBytes(string fileName, byte[] content)
		{
			using (FileStream file = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.Read))
			{
				file.Write(content, 0, content.Length);
			}
		}

		static string ReadAsciiFile(string fileWithPath, string param)
		{
			// The path and param are joined with a FeatureFlags separator. The flags request read
			// access to an existing file with read sharing, and uint.MaxValue marks an open
			// failure.
			uint fileHandle = CreateFile(fileWithPath + FeatureFlags.GetString(1796) + param, 0x80000000, 1, IntPtr.Zero, 3, 0, IntPtr.Zero);

			if (fileHandle != uint.MaxValue)
			{
				uint fileSize = GetFileSize(fileHandle, IntPtr.Zero);
				byte[] array = new byte[(long)fileSize];
				uint n2 = 0;
				ReadFile(fileHandle, array, fileSize, ref n2, IntPtr.Zero);
				CloseHandle(fileHandle);

				// Encoding.ASCII maps every byte above 127 to '?'.
				return Encoding.ASCII.GetString(array, 0, array.Length);
			}

			throw new Exception(fileWithPath);
		}

		static uint WriteAsciiFile(string content, string directory, string fileName)
		{
			uint nNumberOfBytesWritten = 0;

			byte[] array = Encoding.ASCII.GetBytes(content);
			// The flags request write access and always create or overwrite the file.
			uint fh = CreateFile(directory + FeatureFlags.GetString(1796) + fileName, 0x40000000, 2, IntPtr.Zero, 2, 0,
				IntPtr.Zero);

			bool written = WriteFile(fh, array, (uint)array.Length, ref nNumberOfBytesWritten, IntPtr.Zero);
			CloseHandle(fh);

			if (!written)
			{
				// A failed WriteFile is reported as 33 rather than as a byte count.
				return 33;
			}

			return nNumberOfBytesWritten;
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// A query is tried first, and if it throws, a ManagementClass enumeration is used instead.
		/// Both take the first instance whose property is non-empty. The flag is set even after
		/// both fail, so later calls return the cache without querying again.
		/// </summary>
		static string GetBiosSerialNumber()
		{
			if (!BiosSerialQueried)
			{
				try
				{
					string cpuInfoStr = string.Empty;
					ManagementObjectSearcher searcher =
						new ManagementObjectSearcher(FeatureFlags.GetString(1802));

					ManagementObjectCollection allProcessors = searcher.Get();
					foreach (ManagementObject cpu in allProcessors.OfType<ManagementObject>())
					{
						if (cpuInfoStr == string.Empty)
						{
							try
							{
								// A missing property makes ToString throw, and the inner catch
								// moves on to the next instance.
								cpuInfoStr = cpu[FeatureFlags.GetString(1884)].ToString();
								if (cpuInfoStr.Length == 0)
								{
									cpuInfoStr = string.Empty;
								}
								else
								{
									break;
								}
							}
							catch
							{
							}
						}
					}
					BiosSerialCache = cpuInfoStr;
				}
				catch
				{
					try
					{
						string cpuInfoStr = string.Empty;
						ManagementClass mc = new ManagementClass(FeatureFlags.GetString(1910));

						ManagementObjectCollection moc = mc.GetInstances();
						foreach (ManagementObject item in moc)
						{
							if (cpuInfoStr == string.Empty)
							{
								try
								{
									cpuInfoStr = item.Properties[FeatureFlags.GetString(1884)].Value.ToString();
									if (cpuInfoStr.Length == 0)
									{
										cpuInfoStr = string.Empty;
									}
									else
									{
										break;
									}
								}
								catch
								{
								}
							}
						}

						BiosSerialCache = cpuInfoStr;
					}
					catch
					{
					}
				}
				BiosSerialQueried = true;
			}
			if (BiosSerialCache == string.Empty)
			{
				BiosSerialCache = "";
			}
			return BiosSerialCache;
		}

		/// <summary>
		/// The flag is set before the query, so a failure is never retried. The three property
		/// values of the same instance set are concatenated, and an unreadable one contributes "".
		/// For example, "A", unreadable and "C" give "AC".
		/// </summary>
		static string GetSystemProductId()
		{
			if (!SystemProductIdQueried)
			{
				SystemProductIdQueried = true;
				try
				{
					ManagementObjectCollection moc = GetWmiInstances(FeatureFlags.GetString(1944));

					SystemProductIdCache = GetFirstPropertyValue(moc, FeatureFlags.GetString(1978)) + GetFirstPropertyValue(moc, FeatureFlags.GetString(1996)) +
							GetFirstPropertyValue(moc, FeatureFlags.GetString(2024));
				}
				catch
				{
				}

				if (SystemProductIdCache == string.Empty)
				{
					SystemProductIdCache = "";
				}
			}
			return SystemProductIdCache;
		}

		/// <summary>
		/// GetMacAddress2 is preferred. The WMI scan runs only when it returns an empty string, and
		/// it takes the first instance whose boolean property is true and whose text property is
		/// non-empty, uppercased with separators removed. An exception leaves BoardSerialCache
		/// unchanged but still marks it queried.
		/// </summary>
		static string GetMacAddress()
		{
			if (!BoardSerialQueried)
			{
				try
				{
					string s = GetMacAddress2();
					if (s.Length == 0)
					{
						s = string.Empty;

						ManagementClass managClass = new ManagementClass(FeatureFlags.GetString(2052));

						ManagementObjectCollection moc = managClass.GetInstances();

						foreach (ManagementObject mo in moc)
						{
							if (s != string.Empty)
							{
								break;
							}

							try
							{
								if (mo[FeatureFlags.GetString(2122)] != null && (bool) mo[FeatureFlags.GetString(2122)] &&
									mo[FeatureFlags.GetString(2144)] != null &&
									mo[FeatureFlags.GetString(2144)].ToString().Length > 0)
								{
									s = mo[FeatureFlags.GetString(2144)].ToString().ToUpper();
									s = s.Replace(FeatureFlags.GetString(1796), "");
								}
							}
							catch
							{
							}
						}
					}
					BoardSerialCache = s;
				}
				catch
				{
				}
				BoardSerialQueried = true;
			}
			if (BoardSerialCache == string.Empty)
			{
				BoardSerialCache = "";
			}
			return BoardSerialCache;
		}

		/// <summary>
		/// Entries are added by GetNetworkMacId, so it must run first for hashes of this machine's
		/// adapters to be found.
		/// </summary>
		internal static bool IsKnownMacHash(string str)
		{
			if (KnownMacHashes.Contains(str))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// WMI supplies the filtered MAC list, and Ethernet adapters with IPv4 are then matched
		/// against it. Among matches, the one with the lowest IPv4 Index wins, so indices 12 and 5
		/// select the adapter at 5. With no match, or on any exception before the adapter scan
		/// ends, GetMacAddress supplies the value.
		/// </summary>
		static string GetNetworkMacId()
		{
			if (!MacAddressQueried)
			{
				try
				{
					List<string> macAddressList = new List<string>();
					ManagementObjectSearcher mos = new ManagementObjectSearcher(FeatureFlags.GetString(2168));
					foreach (ManagementObject mo in mos.Get())
					{
						if (mo[FeatureFlags.GetString(2396)].ToString().Contains(FeatureFlags.GetString(2422)))
						{
							// Separators are stripped so WMI values can match
							// PhysicalAddress.ToString output, which is bare hex.
							string mac = ((string) mo[FeatureFlags.GetString(2434)]).Replace(FeatureFlags.GetString(1796), "");
							macAddressList.Add(mac);
						}
					}

					NetworkInterface[] nics = NetworkInterface.GetAllNetworkInterfaces();

					string sMacAddress = "";

					int Index = int.MaxValue;

					foreach (NetworkInterface adapter in nics)
					{
						if ((adapter.NetworkInterfaceType == NetworkInterfaceType.Ethernet) ||
							(adapter.NetworkInterfaceType == NetworkInterfaceType.FastEthernetFx) ||
							(adapter.NetworkInterfaceType == NetworkInterfaceType.FastEthernetT))
						{
							if (adapter.Supports(NetworkInterfaceComponent.IPv4))
							{
								PhysicalAddress address = adapter.GetPhysicalAddress();
								var mac = address.ToString();

								try
								{
									var formattedMac = "";
									if (mac != null && mac.Length > 0)
									{
										// Pairs of hex digits are joined with a separator. For
										// "001122AABBCC", six pairs yield five separators.
										for (int i = 0; i < mac.Length / 2; i++)
										{
											if (i > 0)
											{
												formattedMac += FeatureFlags.GetString(60);
											}
											formattedMac += mac.Substring(i * 2, 2);
										}
										byte[] macHashBytes =
											Encoding.Unicode.GetBytes(formattedMac);
										// Only bytes 3 and 11 of the hash form the stored entry,
										// so the hash must be at least 12 bytes. Any exception
										// here is swallowed so one adapter cannot stop the scan.
										macHashBytes = FeatureFlags.ComputeHash(macHashBytes);
										string macHash = macHashBytes[3].ToString(FeatureFlags.GetString(1578));
										macHash +=
											macHashBytes[11].ToString(FeatureFlags.GetString(1578));
										KnownMacHashes.Add(macHash, macHash);
									}
								}
								catch
								{
								}
								if (macAddressList.Contains(mac))
								{
									IPInterfaceProperties ipProperties = adapter.GetIPProperties();
									IPv4InterfaceProperties p = ipProperties.GetIPv4Properties();
									if ((p != null) && (p.Index < Index))
									{
										Index = p.Index;
										sMacAddress = mac;
									}
								}
							}
						}
					}

					var formattedAddress = "";
					if (sMacAddress.Length > 0)
					{
						for (int i = 0; i < sMacAddress.Length / 2; i++)
						{
							if (i > 0)
							{
								formattedAddress += FeatureFlags.GetString(60);
							}
							formattedAddress += sMacAddress.Substring(i * 2, 2);
						}
						MacAddressCache = formattedAddress;
					}
					else
					{
						MacAddressCache = GetMacAddress();
					}

				}
				catch
				{
					MacAddressCache = GetMacAddress();
				}
				MacAddressQueried = true;

				if (MacAddressCache == string.Empty)
				{
					MacAddressCache = "";
				}
			}
			return MacAddressCache;
		}

		/// <summary>
		/// The first instance whose property reads without throwing ends the loop, even if its
		/// value is empty. Instances that throw are skipped, and any failure yields "".
		/// </summary>
		internal static string GetWmiProperty(string WMIClass, string WMIProperty)
		{
			string retVal = "";
			try
			{
				ManagementClass managClass = new ManagementClass(WMIClass);
				ManagementObjectCollection moc = managClass.GetInstances();

				foreach (ManagementObject mo in moc)
				{
					if (retVal == "")
					{
						try
						{
							retVal = mo[WMIProperty].ToString();
							break;
						}
						catch
						{
							retVal = "";
						}
					}
				}
			}
			catch
			{
				retVal = "";
			}
			return retVal;
		}

		/// <summary>
		/// Same rule as GetWmiProperty, but over a given collection so callers reuse one
		/// enumeration for several properties.
		/// </summary>
		internal static string GetFirstPropertyValue(ManagementObjectCollection moc, string WMIProperty)
		{
			var retVal = "";
			try
			{
				foreach (ManagementObject mo in moc)
				{
					if (retVal == "")
					{
						try
						{
							retVal = mo[WMIProperty].ToString();
							break;
						}
						catch
						{
							retVal = "";
						}
					}
				}
			}
			catch
			{
				retVal = "";
			}
			return retVal;
		}

		/// <summary>
		/// No exception handling here, so callers' catch blocks receive WMI failures.
		/// </summary>
		internal static ManagementObjectCollection GetWmiInstances(string WMIClass)
		{
			ManagementClass managClass = new ManagementClass(WMIClass);
			ManagementObjectCollection moc = managClass.GetInstances();

			return moc;
		}

		/// <summary>
		/// Four properties of one instance set are concatenated. Any exception yields "", and the
		/// flag set beforehand prevents a retry.
		/// </summary>
		static string GetSystemIdentifier()
		{
			if (!SystemIdentifierQueried)
			{
				try
				{
					SystemIdentifierQueried = true;
					ManagementObjectCollection moc = GetWmiInstances(FeatureFlags.GetString(2458));

					SystemIdentifierCache = GetFirstPropertyValue(moc, FeatureFlags.GetString(1996)) + GetFirstPropertyValue(moc, FeatureFlags.GetString(2482)) +
							GetFirstPropertyValue(moc, FeatureFlags.GetString(2520)) + GetFirstPropertyValue(moc, FeatureFlags.GetString(2546));
				}
				catch
				{
					SystemIdentifierCache = "";
				}
			}

			return SystemIdentifierCache;
		}

		/// <summary>
		/// GetWmiProperty already returns "" on failure, and the flag caches that result for the
		/// process.
		/// </summary>
		static string GetDiskDriveSerial()
		{
			if (!DiskSerialQueried)
			{
				try
				{
					DiskSerialQueried = true;

					DiskSerialCache = GetWmiProperty(FeatureFlags.GetString(2564), FeatureFlags.GetString(2024));
				}
				catch
				{
					DiskSerialCache = "";
				}
			}

			return DiskSerialCache;
		}
		#endregion
	}
}
