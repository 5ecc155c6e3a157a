/*
 * Builds machine-bound license key strings from hardware and system identifiers, and provides
 * helpers that read assembly metadata and find the path of the running program. Each of the three
 * key builders fills six slots in a fixed order: system id, BIOS, MAC, product id, a serial-style
 * value and disk. Each included slot takes two bytes of the array FeatureFlags.bvw returns for
 * that source's UTF-16 text; an excluded slot is filled from bytes of the key built so far.
 * BuildKey chooses between the second and third builders by comparing GetKeyVariant with a
 * constant. Reuse of a cached key goes through FormatKey, and the builders share the SyncRoot
 * lock.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.ComponentModel;
using System.Management;
using cv;

namespace Licensing
{
    partial class LicenseKeyProvider : LicenseProvider
    {
        /// <summary>
        /// Returns one piece of assembly metadata chosen by attributeType, and returns an empty
        /// string when the type is not handled or any step throws. Version and String are used as
        /// selectors: they are not attributes, so they are read from the AssemblyName instead.
        /// </summary>
        private string GetAssemblyAttribute(System.Reflection.Assembly assembly, Type attributeType)
        {
            try
            {
                // Each attribute branch takes the first match from GetCustomAttributes without
                // inherited attributes; an assembly without that attribute gives an empty array,
                // and indexing it throws into the catch below.
                if (attributeType == typeof(System.Reflection.AssemblyCompanyAttribute))
                {
                    System.Reflection.AssemblyCompanyAttribute companyAttribute;
                    companyAttribute = (System.Reflection.AssemblyCompanyAttribute)assembly.GetCustomAttributes(attributeType, false)[0];
                    return companyAttribute.Company.ToString();
                }
                else if (attributeType == typeof(System.Reflection.AssemblyCopyrightAttribute))
                {
                    System.Reflection.AssemblyCopyrightAttribute copyrightAttribute;
                    copyrightAttribute = (System.Reflection.AssemblyCopyrightAttribute)assembly.GetCustomAttributes(attributeType, false)[0];
                    return copyrightAttribute.Copyright.ToString();
                }
                else if (attributeType == typeof(System.Reflection.AssemblyDescriptionAttribute))
                {
                    System.Reflection.AssemblyDescriptionAttribute descriptionAttribute;
                    descriptionAttribute = (System.Reflection.AssemblyDescriptionAttribute)assembly.GetCustomAttributes(attributeType, false)[0];
                    return descriptionAttribute.Description.ToString();
                }
                else if (attributeType == typeof(System.Reflection.AssemblyProductAttribute))
                {
                    System.Reflection.AssemblyProductAttribute productAttribute;
                    productAttribute = (System.Reflection.AssemblyProductAttribute)assembly.GetCustomAttributes(attributeType, false)[0];
                    return productAttribute.Product.ToString();
                }
                else if (attributeType == typeof(System.Reflection.AssemblyTitleAttribute))
                {
                    System.Reflection.AssemblyTitleAttribute titleAttribute;
                    titleAttribute = (System.Reflection.AssemblyTitleAttribute)assembly.GetCustomAttributes(attributeType, false)[0];
                    return titleAttribute.Title.ToString();
                }
                else if (attributeType == typeof(System.Reflection.AssemblyTrademarkAttribute))
                {
                    System.Reflection.AssemblyTrademarkAttribute trademarkAttribute;
                    trademarkAttribute = (System.Reflection.AssemblyTrademarkAttribute)assembly.GetCustomAttributes(attributeType, false)[0];
                    return trademarkAttribute.Trademark.ToString();
                }
                else if (attributeType == typeof(Version))
                {
                    Version version;
                    version = assembly.GetName().Version;
                    return version.ToString().Replace(FeatureFlags.bvy(1552), "").Replace(FeatureFlags.bvy(1560), "");
                }
                else if (attributeType == typeof(String))
                {
                    return assembly.GetName().Name;
                }
            }
            catch
            {
                // Any failure, such as a missing attribute or a null property, gives an empty
                // string, so callers cannot tell a failure from a blank value.
                return "";
            }
            // Reached only when attributeType matches none of the branches above.
            return "";
        }

        /// <summary>
        /// The body is empty, so a call has no visible effect whatever the message.
        /// </summary>
        internal static void ShowMessage(string message)
        {
        }

        /// <summary>
        /// The body is empty, like ShowMessage, so calling it changes nothing.
        /// </summary>
        internal static void ShowNotice(string message)
        {
        }

        /// <summary>
        /// Resolves the path of the running program once and keeps it in cachedCodeBase. If an
        /// exception is thrown before the field is set, it stays null, the method returns an empty
        /// string and the next call tries again.
        /// </summary>
        private static string GetCodeBasePath()
        {
            try
            {
                // Once cachedCodeBase holds a value, later calls return it without touching
                // reflection or native calls.
                if (cachedCodeBase == null)
                {
                    System.Reflection.Assembly entryAssembly;
                    entryAssembly = System.Reflection.Assembly.GetEntryAssembly();
                    // GetEntryAssembly returns null when the process was not started from a
                    // managed executable, so the path comes from the native module name instead.
                    if (entryAssembly == null)
                    {
                        try
                        {
                            StringBuilder buffer;
                            buffer = new StringBuilder(260);
                            // With a null module handle GetModuleFileName reports the executable
                            // of the current process; the 260-character buffer matches the classic
                            // Windows MAX_PATH limit.
                            GetModuleFileName(IntPtr.Zero, buffer, buffer.Capacity);
                            // GetFullPath normalizes the native result into an absolute path
                            // before it is cached.
                            cachedCodeBase = System.IO.Path.GetFullPath(buffer.ToString());
                        }
                        catch
                        {
                            string codeBase;
                            codeBase = entryAssembly.EscapedCodeBase;
                            Uri uri;
                            uri = new Uri(codeBase);
                            if (uri.Scheme == FeatureFlags.bvy(1566))
                            {
                                cachedCodeBase = UriToLocalPath(codeBase);
                            }
                            else
                            {
                                cachedCodeBase = uri.ToString();
                            }
                        }
                    }
                    else
                    {
                        // For a managed entry assembly the escaped code base is parsed as a URI.
                        // When its scheme equals the constant, it is turned into a local file
                        // path; otherwise the URI text is cached as is.
                        string codeBase;
                        codeBase = entryAssembly.EscapedCodeBase;
                        Uri uri;
                        uri = new Uri(codeBase);
                        if (uri.Scheme == FeatureFlags.bvy(1566))
                        {
                            cachedCodeBase = UriToLocalPath(codeBase);
                        }
                        else
                        {
                            cachedCodeBase = uri.ToString();
                        }
                    }
                }
                // Returns the value cached by this call or by an earlier one.
                return cachedCodeBase;
            }
            catch
            {
                // A failure anywhere yields an empty string, and cachedCodeBase is left as it was.
                return "";
            }
        }

        /// <summary>
        /// Converts a URI string to a local path. new Uri throws for text that is not a valid
        /// absolute URI, and this method does not catch that.
        /// </summary>
        internal static string UriToLocalPath(string uriString)
        {
            Uri uri;
            uri = new Uri(uriString);
            return uri.LocalPath + uri.Fragment;
        }

        /// <summary>
        /// Builds the key from the system id, BIOS serial, MAC address, product id,
        /// ReadSerialNumber and disk serial, taking each into account only when its flag is true.
        /// The lock makes key building and cache reads run one thread at a time.
        /// </summary>
        internal static string BuildFirstKey(bool includeBios, bool includeMac, bool includeProductId, bool includeSerial, bool includeSystemId, bool includeDisk, bool useCache)
        {
            lock (SyncRoot)
            {
                // With useCache set and a cached value of at least 29 characters, the key is
                // rebuilt from that string by FormatKey and no hardware is queried. 29 is the
                // length FormatKey's slicing needs: five four-character groups with one separator
                // each, plus a final four-character group.
                if (useCache && cachedFirstKey != null && cachedFirstKey.Length >= 29)
                {
                    return FormatKey(cachedFirstKey, includeBios, includeMac, includeProductId, includeSerial, includeSystemId, includeDisk);
                }
                // The key grows slot by slot in a fixed order, and each excluded slot takes bytes
                // of the key built so far, so the order of these blocks decides the result.
                string key = "";
                if (includeSystemId)
                {
                    byte[] hash;
                    // The identifier's text is encoded as UTF-16 and passed to FeatureFlags.bvw;
                    // bytes 3 and 11 of the returned array are formatted with the same constant
                    // and joined, then a separator is appended.
                    hash = FeatureFlags.bvw(Encoding.Unicode.GetBytes(GetSystemIdentifier()));
                    key = hash[3].ToString(FeatureFlags.bvy(1578));
                    key = key + hash[11].ToString(FeatureFlags.bvy(1578)) + FeatureFlags.bvy(60);
                }
                else
                {
                    // With no system id the key starts from a constant instead, and unlike the
                    // other slots no separator is appended here.
                    key = FeatureFlags.bvy(1586);
                }
                if (includeBios)
                {
                    byte[] hash;
                    hash = FeatureFlags.bvw(Encoding.Unicode.GetBytes(GetBiosSerialNumber()));
                    key = key + hash[3].ToString(FeatureFlags.bvy(1578));
                    key = key + hash[11].ToString(FeatureFlags.bvy(1578)) + FeatureFlags.bvy(60);
                }
                else
                {
                    // Instead of a BIOS value, bytes 6 and 7 are taken from the array for the key
                    // so far. The slot therefore depends only on the first slot, and two machines
                    // with the same first slot get the same filler.
                    byte[] hash;
                    hash = FeatureFlags.bvw(Encoding.Unicode.GetBytes(key));
                    key = key + hash[6].ToString(FeatureFlags.bvy(1578));
                    key = key + hash[7].ToString(FeatureFlags.bvy(1578)) + FeatureFlags.bvy(60);
                }
                if (includeMac)
                {
                    byte[] hash;
                    hash = FeatureFlags.bvw(Encoding.Unicode.GetBytes(GetMacAddress()));
                    key = key + hash[3].ToString(FeatureFlags.bvy(1578));
                    key = key + hash[11].ToString(FeatureFlags.bvy(1578)) + FeatureFlags.bvy(60);
                }
                else
                {
                    // The MAC filler uses bytes 15 and 7; the code reads index 15, so it needs bvw
                    // to return at least 16 bytes.
                    byte[] hash;
                    hash = FeatureFlags.bvw(Encoding.Unicode.GetBytes(key));
                    key = key + hash[15].ToString(FeatureFlags.bvy(1578));
                    key = key + hash[7].ToString(FeatureFlags.bvy(1578)) + FeatureFlags.bvy(60);
                }
                if (includeProductId)
                {
                    byte[] hash;
                    hash = FeatureFlags.bvw(Encoding.Unicode.GetBytes(GetSystemProductId()));
                    key = key + hash[3].ToString(FeatureFlags.bvy(1578));
                    key = key + hash[11].ToString(FeatureFlags.bvy(1578)) + FeatureFlags.bvy(60);
                }
                else
                {
                    // The product id filler uses bytes 2 and 14 of the array for the key so far.
                    byte[] hash;
                    hash = FeatureFlags.bvw(Encoding.Unicode.GetBytes(key));
                    key = key + hash[2].ToString(FeatureFlags.bvy(1578));
                    key = key + hash[14].ToString(FeatureFlags.bvy(1578)) + FeatureFlags.bvy(60);
                }
                if (includeSerial)
                {
                    byte[] hash;
                    hash = FeatureFlags.bvw(Encoding.Unicode.GetBytes(ReadSerialNumber()));
                    key = key + hash[3].ToString(FeatureFlags.bvy(1578));
                    key = key + hash[11].ToString(FeatureFlags.bvy(1578)) + FeatureFlags.bvy(60);
                }
                else
                {
                    // The serial filler uses bytes 1 and 9; each slot uses a different pair of
                    // positions, and FormatKey repeats the same pairs.
                    byte[] hash;
                    hash = FeatureFlags.bvw(Encoding.Unicode.GetBytes(key));
                    key = key + hash[1].ToString(FeatureFlags.bvy(1578));
                    key = key + hash[9].ToString(FeatureFlags.bvy(1578)) + FeatureFlags.bvy(60);
                }
                // The disk slot is last, so neither branch appends a separator.
                if (includeDisk)
                {
                    byte[] hash;
                    hash = FeatureFlags.bvw(Encoding.Unicode.GetBytes(GetDiskDriveSerial()));
                    key = key + hash[3].ToString(FeatureFlags.bvy(1578));
                    key = key + hash[11].ToString(FeatureFlags.bvy(1578));
                }
                else
                {
                    // The disk filler uses bytes 6 and 8 of the array for the key so far.
                    byte[] hash;
                    hash = FeatureFlags.bvw(Encoding.Unicode.GetBytes(key));
                    key = key + hash[6].ToString(FeatureFlags.bvy(1578));
                    key = key + hash[8].ToString(FeatureFlags.bvy(1578));
                }
                // The key is returned without being stored in cachedFirstKey.
                return key;
            }
        }

        /// <summary>
        /// Returns a fixed prefix string from the FeatureFlags constant table.
        /// </summary>
        internal static string GetKeyPrefix()
        {
            return FeatureFlags.bvy(230);
        }

        /// <summary>
        /// Returns the fixed variant string that BuildKey compares to pick a key builder.
        /// </summary>
        internal static string GetKeyVariant()
        {
            return FeatureFlags.bvy(1600);
        }

        /// <summary>
        /// Main entry for building a key. It always passes useCache as true, so a cached key of at
        /// least 29 characters from the chosen builder is reused through FormatKey.
        /// </summary>
        internal static string BuildKey(bool includeBios, bool includeMac, bool includeProductId, bool includeSerial, bool includeSystemId, bool includeDisk)
        {
            // The variant comes from a constant here, so the same builder is picked on every call.
            if (GetKeyVariant() == FeatureFlags.bvy(1608))
            {
                return BuildSecondKey(includeBios, includeMac, includeProductId, includeSerial, includeSystemId, includeDisk, true);
            }
            else
            {
                return BuildThirdKey(includeBios, includeMac, includeProductId, includeSerial, includeSystemId, includeDisk, true);
            }
        }

        /// <summary>
        /// Builds keys the same way as BuildFirstKey and shares its cache check, filler byte
        /// positions and lock; only the serial slot reads a different source, ReadBoardSerial.
        /// </summary>
        internal static string BuildSecondKey(bool includeBios, bool includeMac, bool includeProductId, bool includeSerial, bool includeSystemId, bool includeDisk, bool useCache)
        {
            lock (SyncRoot)
            {
                // This builder checks cachedSecondKey, not the field used by the other builders,
                // so each builder reuses only its own cached key.
                if (useCache && cachedSecondKey != null && cachedSecondKey.Length >= 29)
                {
                    return FormatKey(cachedSecondKey, includeBios, includeMac, includeProductId, includeSerial, includeSystemId, includeDisk);
                }
                string key = "";
                if (includeSystemId)
                {
                    byte[] hash;
                    hash = FeatureFlags.bvw(Encoding.Unicode.GetBytes(GetSystemIdentifier()));
                    key = hash[3].ToString(FeatureFlags.bvy(1578));
                    key = key + hash[11].ToString(FeatureFlags.bvy(1578)) + FeatureFlags.bvy(60);
                }
                else
                {
                    key = FeatureFlags.bvy(1586);
                }
                if (includeBios)
                {
                    byte[] hash;
                    hash = FeatureFlags.bvw(Encoding.Unicode.GetBytes(GetBiosSerialNumber()));
                    key = key + hash[3].ToString(FeatureFlags.bvy(1578));
                    key = key + hash[11].ToString(FeatureFlags.bvy(1578)) + FeatureFlags.bvy(60);
                }
                else
                {
                    byte[] hash;
                    hash = FeatureFlags.bvw(Encoding.Unicode.GetBytes(key));
                    key = key + hash[6].ToString(FeatureFlags.bvy(1578));
                    key = key + hash[7].ToString(FeatureFlags.bvy(1578)) + FeatureFlags.bvy(60);
                }
                if (includeMac)
                {
                    byte[] hash;
                    hash = FeatureFlags.bvw(Encoding.Unicode.GetBytes(GetMacAddress()));
                    key = key + hash[3].ToString(FeatureFlags.bvy(1578));
                    key = key + hash[11].ToString(FeatureFlags.bvy(1578)) + FeatureFlags.bvy(60);
                }
                else
                {
                    byte[] hash;
                    hash = FeatureFlags.bvw(Encoding.Unicode.GetBytes(key));
                    key = key + hash[15].ToString(FeatureFlags.bvy(1578));
                    key = key + hash[7].ToString(FeatureFlags.bvy(1578)) + FeatureFlags.bvy(60);
                }
                if (includeProductId)
                {
                    byte[] hash;
                    hash = FeatureFlags.bvw(Encoding.Unicode.GetBytes(GetSystemProductId()));
                    key = key + hash[3].ToString(FeatureFlags.bvy(1578));
                    key = key + hash[11].ToString(FeatureFlags.bvy(1578)) + FeatureFlags.bvy(60);
                }
                else
                {
                    byte[] hash;
                    hash = FeatureFlags.bvw(Encoding.Unicode.GetBytes(key));
                    key = key + hash[2].ToString(FeatureFlags.bvy(1578));
                    key = key + hash[14].ToString(FeatureFlags.bvy(1578)) + FeatureFlags.bvy(60);
                }
                // The serial slot hashes the ReadBoardSerial text, which is the one difference
                // from BuildFirstKey, so the two builders give different keys on the same machine
                // when includeSerial is true.
                if (includeSerial)
                {
                    byte[] hash;
                    hash = FeatureFlags.bvw(Encoding.Unicode.GetBytes(ReadBoardSerial()));
                    key = key + hash[3].ToString(FeatureFlags.bvy(1578));
                    key = key + hash[11].ToString(FeatureFlags.bvy(1578)) + FeatureFlags.bvy(60);
                }
                else
                {
                    byte[] hash;
                    hash = FeatureFlags.bvw(Encoding.Unicode.GetBytes(key));
                    key = key + hash[1].ToString(FeatureFlags.bvy(1578));
                    key = key + hash[9].ToString(FeatureFlags.bvy(1578)) + FeatureFlags.bvy(60);
                }
                if (includeDisk)
                {
                    byte[] hash;
                    hash = FeatureFlags.bvw(Encoding.Unicode.GetBytes(GetDiskDriveSerial()));
                    key = key + hash[3].ToString(FeatureFlags.bvy(1578));
                    key = key + hash[11].ToString(FeatureFlags.bvy(1578));
                }
                else
                {
                    byte[] hash;
                    hash = FeatureFlags.bvw(Encoding.Unicode.GetBytes(key));
                    key = key + hash[6].ToString(FeatureFlags.bvy(1578));
                    key = key + hash[8].ToString(FeatureFlags.bvy(1578));
                }
                return key;
            }
        }

        /// <summary>
        /// Rebuilds a key from a cached full key: each included slot copies its four characters
        /// from cachedKey, and each excluded slot is recomputed from the key built so far.
        /// cachedKey must be at least 29 characters, or Substring throws.
        /// </summary>
        internal static string FormatKey(string cachedKey, bool includeBios, bool includeMac, bool includeProductId, bool includeSerial, bool includeSystemId, bool includeDisk)
        {
            string key = "";
            // The offsets 0, 5, 10, 15, 20 and 25 skip one separator character after each
            // four-character group in the cached layout.
            if (includeSystemId)
            {
                key = cachedKey.Substring(0, 4) + FeatureFlags.bvy(60);
            }
            else
            {
                // An excluded system id uses the same constant as the builders, so the filler
                // slots that follow are computed from the same starting text.
                key = FeatureFlags.bvy(1586);
            }
            if (includeBios)
            {
                // The BIOS group is copied from characters 5 to 8 of the cached key, and a fresh
                // separator is appended.
                key = key + cachedKey.Substring(5, 4) + FeatureFlags.bvy(60);
            }
            else
            {
                // The filler byte positions here (6 and 7, then 15 and 7, 2 and 14, 1 and 9, 6 and
                // 8) are the ones the builders use. Given the same included groups, a reformatted
                // key matches a freshly built one.
                byte[] hash = FeatureFlags.bvw(Encoding.Unicode.GetBytes(key));
                key = key + hash[6].ToString(FeatureFlags.bvy(1578));
                key = key + hash[7].ToString(FeatureFlags.bvy(1578)) + FeatureFlags.bvy(60);
            }
            if (includeMac)
            {
                key = key + cachedKey.Substring(10, 4) + FeatureFlags.bvy(60);
            }
            else
            {
                byte[] hash = FeatureFlags.bvw(Encoding.Unicode.GetBytes(key));
                key = key + hash[15].ToString(FeatureFlags.bvy(1578));
                key = key + hash[7].ToString(FeatureFlags.bvy(1578)) + FeatureFlags.bvy(60);
            }
            if (includeProductId)
            {
                key = key + cachedKey.Substring(15, 4) + FeatureFlags.bvy(60);
            }
            else
            {
                byte[] hash = FeatureFlags.bvw(Encoding.Unicode.GetBytes(key));
                key = key + hash[2].ToString(FeatureFlags.bvy(1578));
                key = key + hash[14].ToString(FeatureFlags.bvy(1578)) + FeatureFlags.bvy(60);
            }
            if (includeSerial)
            {
                key = key + cachedKey.Substring(20, 4) + FeatureFlags.bvy(60);
            }
            else
            {
                byte[] hash = FeatureFlags.bvw(Encoding.Unicode.GetBytes(key));
                key = key + hash[1].ToString(FeatureFlags.bvy(1578));
                key = key + hash[9].ToString(FeatureFlags.bvy(1578)) + FeatureFlags.bvy(60);
            }
            // The last group is copied without a separator, giving the same total length as a
            // built key.
            if (includeDisk)
            {
                key = key + cachedKey.Substring(25, 4);
            }
            else
            {
                byte[] hash = FeatureFlags.bvw(Encoding.Unicode.GetBytes(key));
                key = key + hash[6].ToString(FeatureFlags.bvy(1578));
                key = key + hash[8].ToString(FeatureFlags.bvy(1578));
            }
            return key;
        }

        /// <summary>
        /// Builds keys like BuildSecondKey but reads GetNetworkMacId for the MAC slot and
        /// ReadAdapterId for the serial slot, and reuses cachedThirdKey when it is long enough.
        /// </summary>
        internal static string BuildThirdKey(bool includeBios, bool includeMac, bool includeProductId, bool includeSerial, bool includeSystemId, bool includeDisk, bool useCache)
        {
            lock (SyncRoot)
            {
                if (useCache && cachedThirdKey != null && cachedThirdKey.Length >= 29)
                {
                    return FormatKey(cachedThirdKey, includeBios, includeMac, includeProductId, includeSerial, includeSystemId, includeDisk);
                }
                string key = "";
                if (includeSystemId)
                {
                    byte[] hash;
                    hash = FeatureFlags.bvw(Encoding.Unicode.GetBytes(GetSystemIdentifier()));
                    key = hash[3].ToString(FeatureFlags.bvy(1578));
                    key = key + hash[11].ToString(FeatureFlags.bvy(1578)) + FeatureFlags.bvy(60);
                }
                else
                {
                    key = FeatureFlags.bvy(1586);
                }
                if (includeBios)
                {
                    byte[] hash;
                    hash = FeatureFlags.bvw(Encoding.Unicode.GetBytes(GetBiosSerialNumber()));
                    key = key + hash[3].ToString(FeatureFlags.bvy(1578));
                    key = key + hash[11].ToString(FeatureFlags.bvy(1578)) + FeatureFlags.bvy(60);
                }
                else
                {
                    byte[] hash;
                    hash = FeatureFlags.bvw(Encoding.Unicode.GetBytes(key));
                    key = key + hash[6].ToString(FeatureFlags.bvy(1578));
                    key = key + hash[7].ToString(FeatureFlags.bvy(1578)) + FeatureFlags.bvy(60);
                }
                // The MAC slot uses GetNetworkMacId rather than GetMacAddress, so its key differs
                // from the other builders' keys whenever includeMac is true.
                if (includeMac)
                {
                    byte[] hash;
                    hash = FeatureFlags.bvw(Encoding.Unicode.GetBytes(GetNetworkMacId()));
                    key = key + hash[3].ToString(FeatureFlags.bvy(1578));
                    key = key + hash[11].ToString(FeatureFlags.bvy(1578)) + FeatureFlags.bvy(60);
                }
                else
                {
                    byte[] hash;
                    hash = FeatureFlags.bvw(Encoding.Unicode.GetBytes(key));
                    key = key + hash[15].ToString(FeatureFlags.bvy(1578));
                    key = key + hash[7].ToString(FeatureFlags.bvy(1578)) + FeatureFlags.bvy(60);
                }
                if (includeProductId)
                {
                    byte[] hash;
                    hash = FeatureFlags.bvw(Encoding.Unicode.GetBytes(GetSystemProductId()));
                    key = key + hash[3].ToString(FeatureFlags.bvy(1578));
                    key = key + hash[11].ToString(FeatureFlags.bvy(1578)) + FeatureFlags.bvy(60);
                }
                else
                {
                    byte[] hash;
                    hash = FeatureFlags.bvw(Encoding.Unicode.GetBytes(key));
                    key = key + hash[2].ToString(FeatureFlags.bvy(1578));
                    key = key + hash[14].ToString(FeatureFlags.bvy(1578)) + FeatureFlags.bvy(60);
                }
                // The serial slot hashes the ReadAdapterId text; the filler used when it is
                // excluded is the same as in the other builders.
                if (includeSerial)
                {
                    byte[] hash;
                    hash = FeatureFlags.bvw(Encoding.Unicode.GetBytes(ReadAdapterId()));
                    key = key + hash[3].ToString(FeatureFlags.bvy(1578));
                    key = key + hash[11].ToString(FeatureFlags.bvy(1578)) + FeatureFlags.bvy(60);
                }
                else
                {
                    byte[] hash;
                    hash = FeatureFlags.bvw(Encoding.Unicode.GetBytes(key));
                    key = key + hash[1].ToString(FeatureFlags.bvy(1578));
                    key = key + hash[9].ToString(FeatureFlags.bvy(1578)) + FeatureFlags.bvy(60);
                }
                // The disk slot reads GetDiskDriveSerial here as in the other two builders, with
                // no separator after it.
                if (includeDisk)
                {
                    byte[] hash;
                    hash = FeatureFlags.bvw(Encoding.Unicode.GetBytes(GetDiskDriveSerial()));
                    key = key + hash[3].ToString(FeatureFlags.bvy(1578));
                    key = key + hash[11].ToString(FeatureFlags.bvy(1578));
                }
                else
                {
                    byte[] hash;
                    hash = FeatureFlags.bvw(Encoding.Unicode.GetBytes(key));
                    key = key + hash[6].ToString(FeatureFlags.bvy(1578));
                    key = key + hash[8].ToString(FeatureFlags.bvy(1578));
                }
                return key;
            }
        }
    }
}
