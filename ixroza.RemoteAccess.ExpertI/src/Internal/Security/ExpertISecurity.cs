/*
 * Offers cipher, access code and hash helpers. Encrypt and Decrypt set a key in d3des through
 * deskey, then transform data in 8-byte blocks. One lock covers key setup and block calls, so
 * callers on different threads cannot interleave them. GetSha1HashCode converts a string to the
 * ANSI code page before hashing it with EncryptSha1.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.IO;
using System.Security.Cryptography;

namespace ixroza.RemoteAccess.ExpertI.Internal.Security {
    public static class ExpertISecurity {

        private static readonly RVTraceDomain myTraceDomain = new RVTraceDomain(typeof(ExpertISecurity));

        private static readonly object myCipherLock = new object();

        [DllImport(@"kernel32.dll")]
        private static extern Int32 WideCharToMultiByte(UInt32 CodePage, UInt32 dwFlags,
            [MarshalAs(UnmanagedType.LPWStr)] String lpWideCharStr, Int32 cchWideChar,
            [MarshalAs(UnmanagedType.LPArray)] Byte[] lpMultiByteStr, Int32 cbMultiByte, IntPtr lpDefaultChar,
            [MarshalAs(UnmanagedType.U1)] out bool lpUsedDefaultChar);
        /// <summary>
        /// length must be a positive multiple of 8 and no larger than data; length 24 passes
        /// offsets 0, 8 and 16 to d3des.
        /// </summary>
        internal static byte[] Encrypt(byte[] data, ulong key, int length) {
            using (var tracer = new RVTrace(myTraceDomain, "Encrypt")) {
                lock (myCipherLock) {
                    d3des.deskey(ConvertKeyToByteArray(key), false);
                    byte[] encrypted = new byte[length];
                    Array.Copy(d3des.desEncrypt(data, 0), 0, encrypted, 0, 8);
                    for (int i = 8; i < length; i += 8) {
                        Array.Copy(d3des.desEncrypt(data, i), 0, encrypted, i, 8);
                    }
                    return encrypted;
                }
            }
        }

        /// <summary>
        /// Big-endian split: byte i takes the bits from 8*(7-i) upwards, so 0x0102030405060708
        /// gives {1,2,3,4,5,6,7,8}.
        /// </summary>
        private static byte[] ConvertKeyToByteArray(ulong keyValue) {
            using (var tracer = new RVTrace(myTraceDomain, "ConvertKeyToByteArray")) {
                byte[] key = new byte[8];
                for (int i = 0; i < key.Length; i++) {
                    key[i] = (byte)(keyValue >> ((key.Length * (7 - i))));
                }
                return key;
            }
        }
        /// <summary>
        /// Visits blocks from the last down to offset 0, e.g. dataLength 24 decrypts offsets 16, 8,
        /// then 0. dataLength is expected to be a multiple of 8, at least 8.
        /// </summary>
        internal static byte[] Decrypt(byte[] data, int dataLength, ulong key) {
            using (var tracer = new RVTrace(myTraceDomain, "Decrypt")) {
                lock (myCipherLock) {
                    d3des.deskey(ConvertKeyToByteArray(key), true);
                    byte[] decrypted = new byte[dataLength];
                    Array.Copy(data, 0, decrypted, 0, dataLength);
                    if (dataLength > 8) {
                        for (int i = dataLength - 8; i > 0; i -= 8) {
                            Array.Copy(d3des.desDecrypt(data, i), 0, decrypted, i, 8);
                        }
                    }
                    Array.Copy(d3des.desDecrypt(data, 0), 0, decrypted, 0, 8);
                    return decrypted;
                }
            }
        }

        public static string Calculate6AlphaNumericCharsAccessCode() {
            using (var tracer = new RVTrace(myTraceDomain, "Calculate6AlphaNumericCharsAccessCode")) {
                // The random file name without its dot has 11 characters; their Base64 form is cut
                // to the first 6 characters.
                string randomFileName = Path.GetRandomFileName().Replace(@".", string.Empty);
                return Convert.ToBase64String(randomFileName.Select(c => (byte)(c)).ToArray()).Substring(0, 6);
            }
        }

        public static string Calculate4DigitAccessCode() {
            using (var tracer = new RVTrace(myTraceDomain, "Calculate4DigitAccessCode")) {
                const string allowedRandomChars = "1234567890";
                char[] allowedChars = allowedRandomChars.ToCharArray();

                using (var rand = new RNGCryptoServiceProvider()) {
                    Byte[] randomBytes = new Byte[4];
                    rand.GetNonZeroBytes(randomBytes);
                    
                    // make sure we always produce 4 digit codes on display, i.e. when first is 0
                    // then fetch another random value
                    if (allowedChars[randomBytes[0] % allowedChars.Length] == '0') {
                        // Digits come from byte % 10 over "1234567890", so a byte like 19 gives
                        // '0'. The replacement is the first of five new bytes that avoids '0'. If
                        // none does, FirstOrDefault returns 0, which maps to '1'.
                        byte[] altRandBytes = new byte[5];
                        rand.GetNonZeroBytes(altRandBytes);
                        randomBytes[0] = altRandBytes.Select(b => b).FirstOrDefault(b => allowedChars[b % allowedChars.Length] != '0');
                    }

                    char[] codeChars = randomBytes.Select(b => allowedChars[b % allowedChars.Length]).ToArray();
                    return new string(codeChars);
                }
            }
        }

        internal static string GetSha1HashCode(string strInput) {
            using (var tracer = new RVTrace(myTraceDomain, "GetSha1HashCode")) {
                if (strInput == null) {
                    return null;
                }
                EncryptSha1 sha1 = new EncryptSha1();
                try {
                    bool defaultCharUsed = false;
                    // Code page 0 is the system ANSI code page. The first call, without a buffer,
                    // returns the byte count; the second fills the buffer, replacing characters
                    // the code page lacks with its default character.
                    int actualLength = WideCharToMultiByte(0, 0, strInput, strInput.Length, null, 0, IntPtr.Zero, out defaultCharUsed);
                    byte[] data = new byte[actualLength + 2];
                    actualLength = WideCharToMultiByte(0, 0, strInput, strInput.Length, data, actualLength, IntPtr.Zero, out defaultCharUsed);
                    // Only actualLength bytes are hashed; the two extra buffer bytes are left out.
                    sha1.Update(data, (uint)actualLength);
                    sha1.Final();
                    return sha1.ReportHash(EncryptSha1.ReportType.REPORT_HEX);
                }
                finally {
                    sha1.Reset();
                }
            }
        }

    }

}
