/*
 * Computes a SHA-1 digest in steps: Reset (also run by the constructor) loads the start state,
 * Update appends bytes and passes each full 64-byte block to Transform while holding any partial
 * block in m_buffer, and Final pads the message with its bit length and writes the 20-byte digest.
 * ReportHash formats that digest as hexadecimal text. Transform runs the 80 compression steps on
 * one block, using m_block as a 16-word rolling message schedule. Final does not reset the state,
 * so Reset must be called before hashing another message.
 */
using System;
using System.Text;

namespace ixroza.RemoteAccess.ExpertI.Internal.Security {

    /// <summary>
    /// Class for encrypt some SHA-1
    /// </summary>
    internal class EncryptSha1 {
        /// <summary>
        /// Type of the result.
        /// </summary>
        internal enum ReportType {
            /// <summary>
            /// Hexadecimal.
            /// </summary>
            REPORT_HEX,

            /// <summary>
            /// Digital.
            /// </summary>
            REPORT_DIGIT
        };

        /// <summary>
        /// Five 32-bit chaining words, updated by each Transform and turned into the digest by
        /// Final.
        /// </summary>
        private uint[] m_state = new uint[5];
        /// <summary>
        /// Message length in bits: index 0 holds the low 32 bits and index 1 the high 32 bits.
        /// </summary>
        private uint[] m_count = new uint[2];
        /// <summary>
        /// Holds the bytes of a block that is not yet full, until Update or Final completes it.
        /// </summary>
        private byte[] m_buffer = new byte[64];
        /// <summary>
        /// Filled only by Final, so ReportHash returns zero bytes before the first Final.
        /// </summary>
        private byte[] m_digest = new byte[20];
        /// <summary>
        /// Padding starts with a single set bit followed by zero bytes, each fed through Update one
        /// byte at a time.
        /// </summary>
        private byte[] myPaddingStartByte = new byte[] { 0x80 };
        private byte[] myPaddingZeroByte = new byte[] { 0x00 };
        /// <summary>
        /// Message schedule: each word is overwritten in place as later rounds need it, so 16 words
        /// serve all 80 rounds.
        /// </summary>
        private uint[] m_block = new uint[16];


        /// <summary>
        /// Initializes a new instance of the <see cref="EncryptSha1"/> class.
        /// </summary>
        internal EncryptSha1() {
            Reset();
        }


        /// <summary>
        /// Resets the object's fields.
        /// </summary>
        internal void Reset() {
            // Standard SHA-1 start values; m_buffer is not cleared because the zeroed count makes
            // Update write from its start again.
            m_state[0] = 0x67452301;
            m_state[1] = 0xefcdab89;
            m_state[2] = 0x98badcfe;
            m_state[3] = 0x10325476;
            m_state[4] = 0xc3d2e1f0;
            m_count[0] = 0;
            m_count[1] = 0;
        }


        /// <summary>
        /// Does the actual encripting.
        /// </summary>
        /// <param name="state">The SHA-1 state.</param>
        /// <param name="buffer">The input.</param>
        /// <param name="startIndex">Where the input begins.</param>
        private void Transform(uint[] state, byte[] buffer, int startIndex) {
            // These are indexes into temp, not values; each round call passes them rotated, so no
            // word has to move between rounds.
            int a = 0;
            int b = 1;
            int c = 2;
            int d = 3;
            int e = 4;

            uint[] temp = { state[a], state[b], state[c], state[d], state[e] };

            int j = startIndex;

            for (int i = 0; i < m_block.Length; i++) {
                // Words are read little-endian here; SHABLK0 swaps their bytes to the big-endian
                // order SHA-1 needs.
                m_block[i] = (uint)((buffer[j] << 0) | (buffer[j + 1] << 8) | (buffer[j + 2] << 16) | (buffer[j + 3] << 24));
                j += 4;
            }

            Action<int, int, int, int, int, int> r0 = ((v, w, x, y, z, i) => {
                // Rounds 0-19 use the choose function, written as (w & (x ^ y)) ^ y; w is then
                // rotated left by 30.
                temp[z] += ((temp[w] & (temp[x] ^ temp[y])) ^ temp[y]) + SHABLK0(i) + 0x5a827999 +
                    ROL32(temp[v], 5);

                temp[w] = ROL32(temp[w], 30);
            });

            Action<int, int, int, int, int, int> r1 = ((v, w, x, y, z, i) => {
                temp[z] += ((temp[w] & (temp[x] ^ temp[y])) ^ temp[y]) + SHABLK(i) + 0x5a827999 +
                    ROL32(temp[v], 5);

                temp[w] = ROL32(temp[w], 30);
            });

            Action<int, int, int, int, int, int> r2 = ((v, w, x, y, z, i) => {
                temp[z] += (temp[w] ^ temp[x] ^ temp[y]) + SHABLK(i) + 0x6ed9eba1 +
                    ROL32(temp[v], 5);

                temp[w] = ROL32(temp[w], 30);
            });

            Action<int, int, int, int, int, int> r3 = ((v, w, x, y, z, i) => {
                // Rounds 40-59 use the majority function of w, x and y.
                temp[z] += ((((temp[w] | temp[x]) & temp[y]) | (temp[w] & temp[x]))) + SHABLK(i) + 0x8f1bbcdc +
                    ROL32(temp[v], 5);

                temp[w] = ROL32(temp[w], 30);
            });

            Action<int, int, int, int, int, int> r4 = ((v, w, x, y, z, i) => {
                temp[z] += (temp[w] ^ temp[x] ^ temp[y]) + SHABLK(i) + 0xca62c1d6 +
                    ROL32(temp[v], 5);

                temp[w] = ROL32(temp[w], 30);
            });

            // SHABLK0 must convert words 0-15 before rounds 16-79, because SHABLK reads those
            // converted words.
            r0(a, b, c, d, e, 0);
            r0(e, a, b, c, d, 1);
            r0(d, e, a, b, c, 2);
            r0(c, d, e, a, b, 3);
            r0(b, c, d, e, a, 4);
            r0(a, b, c, d, e, 5);
            r0(e, a, b, c, d, 6);
            r0(d, e, a, b, c, 7);
            r0(c, d, e, a, b, 8);
            r0(b, c, d, e, a, 9);
            r0(a, b, c, d, e, 10);
            r0(e, a, b, c, d, 11);
            r0(d, e, a, b, c, 12);
            r0(c, d, e, a, b, 13);
            r0(b, c, d, e, a, 14);
            r0(a, b, c, d, e, 15);
            r1(e, a, b, c, d, 16);
            r1(d, e, a, b, c, 17);
            r1(c, d, e, a, b, 18);
            r1(b, c, d, e, a, 19);
            r2(a, b, c, d, e, 20);
            r2(e, a, b, c, d, 21);
            r2(d, e, a, b, c, 22);
            r2(c, d, e, a, b, 23);
            r2(b, c, d, e, a, 24);
            r2(a, b, c, d, e, 25);
            r2(e, a, b, c, d, 26);
            r2(d, e, a, b, c, 27);
            r2(c, d, e, a, b, 28);
            r2(b, c, d, e, a, 29);
            r2(a, b, c, d, e, 30);
            r2(e, a, b, c, d, 31);
            r2(d, e, a, b, c, 32);
            r2(c, d, e, a, b, 33);
            r2(b, c, d, e, a, 34);
            r2(a, b, c, d, e, 35);
            r2(e, a, b, c, d, 36);
            r2(d, e, a, b, c, 37);
            r2(c, d, e, a, b, 38);
            r2(b, c, d, e, a, 39);
            r3(a, b, c, d, e, 40);
            r3(e, a, b, c, d, 41);
            r3(d, e, a, b, c, 42);
            r3(c, d, e, a, b, 43);
            r3(b, c, d, e, a, 44);
            r3(a, b, c, d, e, 45);
            r3(e, a, b, c, d, 46);
            r3(d, e, a, b, c, 47);
            r3(c, d, e, a, b, 48);
            r3(b, c, d, e, a, 49);
            r3(a, b, c, d, e, 50);
            r3(e, a, b, c, d, 51);
            r3(d, e, a, b, c, 52);
            r3(c, d, e, a, b, 53);
            r3(b, c, d, e, a, 54);
            r3(a, b, c, d, e, 55);
            r3(e, a, b, c, d, 56);
            r3(d, e, a, b, c, 57);
            r3(c, d, e, a, b, 58);
            r3(b, c, d, e, a, 59);
            r4(a, b, c, d, e, 60);
            r4(e, a, b, c, d, 61);
            r4(d, e, a, b, c, 62);
            r4(c, d, e, a, b, 63);
            r4(b, c, d, e, a, 64);
            r4(a, b, c, d, e, 65);
            r4(e, a, b, c, d, 66);
            r4(d, e, a, b, c, 67);
            r4(c, d, e, a, b, 68);
            r4(b, c, d, e, a, 69);
            r4(a, b, c, d, e, 70);
            r4(e, a, b, c, d, 71);
            r4(d, e, a, b, c, 72);
            r4(c, d, e, a, b, 73);
            r4(b, c, d, e, a, 74);
            r4(a, b, c, d, e, 75);
            r4(e, a, b, c, d, 76);
            r4(d, e, a, b, c, 77);
            r4(c, d, e, a, b, 78);
            r4(b, c, d, e, a, 79);
            // The block's result is added to the running state, not stored in its place.
            state[a] += temp[a];
            state[b] += temp[b];
            state[c] += temp[c];
            state[d] += temp[d];
            state[e] += temp[e];
        }

        /// <summary>
        /// "Updates" the message digest.
        /// </summary>
        /// <param name="data">The data to update.</param>
        /// <param name="len">The length (in bytes) to update.</param>
        internal void Update(byte[] data, uint len) {
            int i = 0;
            // Number of bytes already waiting in m_buffer: bits divided by 8, modulo 64.
            int j = (int)(m_count[0] >> 3) & 63;

            // If the low word wrapped, it ends up smaller than what was added, so one is carried
            // into the high word; len >> 29 adds the bits of len << 3 that did not fit in 32 bits.
            if ((m_count[0] += len << 3) < (len << 3))
                m_count[1]++;
            m_count[1] += len >> 29;

            // Example: with 60 bytes buffered and len 10, 4 bytes fill and transform the buffer,
            // the loop runs zero times, and the last 6 bytes go to the start of m_buffer.
            if (j + len > 63) {
                i = 64 - j;
                Array.Copy(data, 0, m_buffer, j, i);
                Transform(m_state, m_buffer, 0);

                // Full blocks are compressed straight from data without copying.
                for (; i + 63 < len; i += 64)
                    Transform(m_state, data, i);

                j = 0;
            }

            Array.Copy(data, i, m_buffer, j, len - i);
        }

        /// <summary>
        /// Adds padding and computes the digest.
        /// </summary>
        internal void Final() {
            byte[] finalcount = new byte[8];

            for (int i = 0; i < 8; i++) {
                // The length is taken before padding, because padding goes through Update and
                // changes m_count. High word first, each word big-endian.
                finalcount[i] = (byte)((m_count[i >= 4 ? 0 : 1] >> ((3 - (i & 3)) * 8)) & 0x000000FF);
            }

            Update(myPaddingStartByte, 1);

            // 504 keeps the bits that give the byte count modulo 64; the loop stops at 56 bytes,
            // leaving room for the 8-byte length. Example: a 3-byte message gets 0x80 and 52 zero
            // bytes.
            while ((m_count[0] & 504) != 448) {
                Update(myPaddingZeroByte, 1);
            }

            Update(finalcount, 8);

            for (int i = 0; i < 20; i++) {
                // Each state word gives four digest bytes, most significant first.
                m_digest[i] = (byte)((m_state[i >> 2] >> ((3 - (i & 3)) * 8)) & 0x000000FF);
            }
        }

        /// <summary>
        /// Describes the SHA-1.
        /// </summary>
        /// <param name="reportType">The type of the report.</param>
        internal string ReportHash(ReportType reportType) {
            // Only REPORT_HEX is handled; REPORT_DIGIT reaches the exception.
            if (reportType == ReportType.REPORT_HEX) {
                StringBuilder builder = new StringBuilder(m_digest.Length * 2);

                for (int i = 0; i < m_digest.Length; i++) {
                    // Each byte is written as a space and two uppercase hex digits, so the text
                    // starts with a space and is 60 characters long.
                    builder.AppendFormat(" {0:X02}", m_digest[i]);
                }

                return builder.ToString();
            }

            throw new ExpertISecurityException("Unknown report type");
        }

        private UInt32 SHABLK(int ii) {
            // Expands the schedule in the 16-word ring: offsets 13, 8, 2 and 0 modulo 16 are the
            // words 3, 8, 14 and 16 rounds back, XORed and rotated left by 1.
            return m_block[ii & 15] = ROL32(m_block[(ii + 13) & 15] ^ m_block[(ii + 8) & 15] ^ m_block[(ii + 2) & 15] ^ m_block[ii & 15], 1);
        }

        private UInt32 SHABLK0(int ii) {
            // Reverses the byte order of one word; for example 0x04030201 becomes 0x01020304.
            return m_block[ii] = (ROL32(m_block[ii], 24) & 0xFF00FF00) | (ROL32(m_block[ii], 8) & 0x00FF00FF);
        }

        private static UInt32 ROL32(UInt32 val, Int32 nBits) {
            // Callers pass only 1, 5, 8, 24 or 30, so both shifts stay within 1 to 31.
            return ((val << nBits) | (val >> (32 - nBits)));
        }
    }
}
