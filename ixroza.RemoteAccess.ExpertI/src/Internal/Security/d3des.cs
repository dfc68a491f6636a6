using System;
using System.Security.Cryptography;

namespace ixroza.RemoteAccess.ExpertI.Internal.Security {

    /// <summary>
    /// DES on 8-byte blocks with the key and direction set by <see cref="deskey"/>; the framework's DES does the work.
    /// Not thread safe: callers hold a lock from deskey to the last block.
    /// </summary>
    internal static class d3des {
        private static ICryptoTransform myTransform;

        internal static void deskey(byte[] key, bool decrypt) {
            using (DES des = DES.Create()) {
                des.Mode = CipherMode.ECB;
                des.Padding = PaddingMode.None;
                if (myTransform != null) {
                    myTransform.Dispose();
                }
                myTransform = decrypt ? des.CreateDecryptor(key, new byte[8]) : des.CreateEncryptor(key, new byte[8]);
            }
        }

        internal static byte[] desEncrypt(byte[] data, int offset) {
            return des(data, offset);
        }

        internal static byte[] desDecrypt(byte[] data, int offset) {
            return des(data, offset);
        }

        private static byte[] des(byte[] data, int offset) {
            byte[] block = new byte[8];
            myTransform.TransformBlock(data, offset, 8, block, 0);
            return block;
        }
    }
}
