/*
 * Wraps license lookup and byte-array crypto helpers. License and GetLicenseDetails read the
 * current license from the provider on every call. IsRegistered and FetchData pass the input bytes
 * to a DataService call while holding its shared lock. FetchData clears the static resultBuffer
 * first and returns whatever that buffer holds afterwards, so its result depends on the call
 * writing into it. EncryptData and DecryptData use CBC mode with the factory's algorithm and the
 * key and IV held by DataService.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Licensing
{
	internal static class LicenseHelper
	{
		public static LicenseModel.LicenseInfo License
		{
			get
			{
				return LicenseManagement.LicenseProvider.GetLicense();
			}
		}

		public static LicenseDetailsModel.LicenseDetails GetLicenseDetails()
		{
			return LicenseManagement.LicenseProvider.GetLicense().GetDetails();
		}
	}
}

namespace Encryption
{
	internal class CryptoHelper
	{
		public static bool IsRegistered(byte[] data)
		{
			lock (ad.DataService.SyncRoot)
			{
				// Registration is judged only by whether this call returns non-null; it differs
				// from the FetchData call in its last two flags.
				return new ad.DataService().Process(null, Type.GetTypeFromHandle(bk.ResourceLocator.GetTypeHandle(33554676)), null, true, false, false, false, "", "", data, false, true, false) != null;
			}
		}

		internal static byte[] resultBuffer = new byte[0];

		public static byte[] FetchData(byte[] data)
		{
			resultBuffer = new byte[0];
			lock (ad.DataService.SyncRoot)
			{
				new ad.DataService().Process(null, Type.GetTypeFromHandle(bk.ResourceLocator.GetTypeHandle(33554676)), null, true, false, false, false, "", "", data, false, false, true);
				return resultBuffer;
			}
		}

		public static byte[] EncryptData(byte[] input)
		{
			byte[] buffer = input;
			SymmetricAlgorithm algorithm = k.CryptoFactory.CreateAlgorithm();
			algorithm.Mode = CipherMode.CBC;
			ICryptoTransform transform = algorithm.CreateEncryptor(ad.DataService.Key, ad.DataService.IV);
			MemoryStream memoryStream = new MemoryStream();
			CryptoStream cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write);
			cryptoStream.Write(buffer, 0, buffer.Length);
			// FlushFinalBlock writes the padded final block; without it the output would lack its
			// last block.
			cryptoStream.FlushFinalBlock();
			buffer = memoryStream.ToArray();
			memoryStream.Close();
			return buffer;
		}

		public static byte[] DecryptData(byte[] input)
		{
			try
			{
				byte[] buffer = input;
				SymmetricAlgorithm algorithm = k.CryptoFactory.CreateAlgorithm();
				algorithm.Mode = CipherMode.CBC;
				ICryptoTransform transform = algorithm.CreateDecryptor(ad.DataService.Key, ad.DataService.IV);
				MemoryStream memoryStream = new MemoryStream();
				CryptoStream cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write);
				cryptoStream.Write(buffer, 0, buffer.Length);
				cryptoStream.FlushFinalBlock();
				byte[] result = memoryStream.ToArray();
				memoryStream.Close();
				cryptoStream.Close();
				return result;
			}
			catch
			{
				// Any failure, such as bad padding or a wrong key, yields null instead of an
				// exception, so callers must check for null; EncryptData has no such guard.
				return null;
			}
		}

		public static byte[] GetEncryptionKey()
		{
			return k.CryptoFactory.DeriveKey(CryptoHelper.GetKeyBytes());
		}

		internal static byte[] GetKeyBytes()
		{
			// The string is encoded as UTF-16 before DeriveKey turns it into key bytes.
			return Encoding.Unicode.GetBytes(k.CryptoFactory.GetString(642));
		}
	}
}
