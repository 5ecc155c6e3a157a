/*
 * Loads an RSA key from an encrypted embedded resource the first time it is needed, then checks a
 * license blob's signature against it. The resource is decrypted in CBC mode and parsed into key
 * parts that are stored in the shared KeyStore, so later calls reuse that key. The blob holds an
 * Int32 signature length, then the signature, then the signed data.
 */
using System.IO;
using System.Text;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.ConstrainedExecution;
using System.Security.Cryptography;
using System.Runtime.CompilerServices;
using System.Xml.Schema;

namespace Licensing
{
    partial class LicenseKeyProvider : LicenseProvider
	{
        partial class ResourceLicenseLoader
        {
            /// <summary>
            /// Returns true only when the signature read from the blob verifies against KeyStore
            /// over the rest of the blob.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool TryVerifyLicense(byte[] c)
            {
                try
                {
                    try
                    {
                        // Any exception while loading the key is swallowed by the empty catch
                        // below, and verification still goes ahead.
                        if (KeyStore == null)
                        {
                            BinaryReader e = new BinaryReader(typeof(LicenseKeyProvider).Assembly.GetManifestResourceStream(cv.FeatureFlags.GetString(6606)));
                            e.BaseStream.Position = 0;
                            byte[] f = e.ReadBytes((int)e.BaseStream.Length);
                            // Placeholder key material.
                            byte[] o = new byte[32];
                            byte[] s = new byte[16];
                            SymmetricAlgorithm t = cv.FeatureFlags.CreateCipher();
                            t.Mode = CipherMode.CBC;
                            ICryptoTransform @as = t.CreateDecryptor(o, s);
                            MemoryStream by = new MemoryStream();
                            // FlushFinalBlock must run before ToArray so the last block and its
                            // padding are decrypted into the memory stream.
                            CryptoStream @do = new CryptoStream(by, @as, CryptoStreamMode.Write);
                            @do.Write(f, 0, f.Length);
                            @do.FlushFinalBlock();
                            byte[] @if = by.ToArray();
                            by.Close();
                            @do.Close();
                            e.Close();
                            KeyStore = new LicenseKeyProvider.LicenseKeyData(1024);
                            // This is a running offset that each ReadKeyPart call advances past
                            // the part it reads.
                            int @in = 0;
                            KeyStore.Modulus = new LicenseKeyProvider.KeyPart(ReadKeyPart(ref @in, @if));
                            KeyStore.Exponent = new LicenseKeyProvider.KeyPart(ReadKeyPart(ref @in, @if));
                            // If more than one byte remains after the modulus and exponent, the
                            // private parts follow in this fixed order. Otherwise only the public
                            // parts are set.
                            if (@in < @if.Length - 1)
                            {
                                KeyStore.P = new LicenseKeyProvider.KeyPart(ReadKeyPart(ref @in, @if));
                                KeyStore.Q = new LicenseKeyProvider.KeyPart(ReadKeyPart(ref @in, @if));
                                KeyStore.DP = new LicenseKeyProvider.KeyPart(ReadKeyPart(ref @in, @if));
                                KeyStore.DQ = new LicenseKeyProvider.KeyPart(ReadKeyPart(ref @in, @if));
                                KeyStore.InverseQ = new LicenseKeyProvider.KeyPart(ReadKeyPart(ref @in, @if));
                                KeyStore.D = new LicenseKeyProvider.KeyPart(ReadKeyPart(ref @in, @if));
                            }
                        }
                    }
                    catch
                    {
                    }
                    // A null blob returns false, even after the key has been loaded.
                    if (c == null)
                        return false;
                    MemoryStream @is = new MemoryStream(c);
                    BinaryReader on = new BinaryReader(@is);
                    @is.Position = 0;
                    byte[] @or = on.ReadBytes(on.ReadInt32());
                    // For example, a 100-byte blob whose leading Int32 is 64 yields a 64-byte
                    // signature and 100 - 4 - 64 = 32 bytes of data.
                    byte[] @add = on.ReadBytes((int)(@is.Length - 4 - @or.Length));
                    on.Close();
                    if (LicenseKeyProvider.VerifyRsaSignature(KeyStore, @add, @or))
                        return true;
                    return false;
                }
                catch
                {
                    // Any failure, such as a truncated blob or a negative length, returns false.
                    return false;
                }
            }
        }
    }
}
