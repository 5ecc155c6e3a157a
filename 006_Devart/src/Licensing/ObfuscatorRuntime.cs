// Stand-ins for the obfuscator's runtime and string tables that the licensing code calls, whose
// code and data are not part of the program's source. Strings are stable tokens made from their
// ids (nothing is decoded); the runtime helpers validate nothing.
using System;
using System.Security.Cryptography;

namespace cv
{
	internal static class FeatureFlags
	{
		public static string bvy(int id)
		{
			return StringLookup.StringTable.MnEpzPOAV5(id);
		}

		public static string GetString(int id)
		{
			return bvy(id);
		}

		/// <summary>The hash of the hardware identifiers: 16 bytes or more.</summary>
		public static byte[] bvw(byte[] data)
		{
			using (MD5 md5 = MD5.Create())
			{
				return md5.ComputeHash(data);
			}
		}

		public static byte[] ComputeHash(byte[] data)
		{
			return bvw(data);
		}

		public static SymmetricAlgorithm bvv()
		{
			return CreateCipher();
		}

		public static SymmetricAlgorithm CreateCipher()
		{
			return Rijndael.Create();
		}
	}
}

namespace Core
{
	internal static class Bootstrap
	{
		/// <summary>The obfuscator's runtime start; nothing to prepare here.</summary>
		public static void Initialize()
		{
		}
	}
}

namespace ad
{
	internal class DataService
	{
		public static readonly object SyncRoot = new object();
		public static readonly byte[] Key = new byte[32];
		public static readonly byte[] IV = new byte[16];

		/// <summary>The runtime's registration check; it registers nothing, so it gives null.</summary>
		public object Process(object target, Type type, object state, bool a, bool b, bool c, bool d, string e, string f, byte[] data, bool g, bool h, bool i)
		{
			return null;
		}
	}
}

namespace bk
{
	internal static class ResourceLocator
	{
		public static RuntimeTypeHandle GetTypeHandle(int token)
		{
			return typeof(object).TypeHandle;
		}
	}
}

namespace k
{
	internal static class CryptoFactory
	{
		public static SymmetricAlgorithm CreateAlgorithm()
		{
			return cv.FeatureFlags.CreateCipher();
		}

		public static byte[] DeriveKey(byte[] data)
		{
			using (SHA256 sha = SHA256.Create())
			{
				return sha.ComputeHash(data);
			}
		}

		public static string GetString(int id)
		{
			return cv.FeatureFlags.bvy(id);
		}
	}
}

namespace KeyStorage
{
	/// <summary>Where the licence key was read from.</summary>
	internal enum KeySource
	{
		None,
		HDD,
		ExternalAssembly
	}
}
