/*
 * Sets up a two-party key agreement over ulong values. The base class draws a secret for each
 * instance and holds the derived values, and the initiating side draws a generator and a modulus
 * and derives the value it sends. Callers send GetGeneratedValue, GetGeneratedPrimeValue and
 * GetSharedKey to the responder, pass the responder's returned value to ApplyPublicKey, and only
 * then read GetKey, which returns 0 before that call.
 */
using System;
using System.Security.Cryptography;

namespace ixroza.RemoteAccess.ExpertI.Internal.Security {

    /// <summary>
    /// Cryptographic class to set up an encryption key respectively to generate a common encryption key between alice and bob
    /// </summary>
    internal abstract class AbstractEncryptionKeyExchangeSupportBase {
        protected ulong myGeneratedValue = 0;
        protected ulong myGeneratedPrimeValue = 0;
        protected ulong mySecret = 0;
        /// <summary>
        /// Despite its name, this is the value handed to the other side; each side combines the one
        /// it receives with its own mySecret and the prime.
        /// </summary>
        protected ulong mySharedKey = 0;
        protected ulong myEncryptionkey = 0;

        internal AbstractEncryptionKeyExchangeSupportBase() {
            // Runs before either derived constructor body, so mySecret is already set when they
            // derive mySharedKey.
            mySecret = (new PrimeNumber()).Value;
        }

        internal ulong GetKey() {
            return myEncryptionkey;
        }

        internal ulong GetGeneratedValue() {
            return myGeneratedValue;
        }

        internal ulong GetGeneratedPrimeValue() {
            return myGeneratedPrimeValue;
        }

        internal static byte[] int64ToBytes(UInt64 value) {
            byte[] bEncryptKey = new byte[8];
            for (int i = 0; i < bEncryptKey.Length; i++) {
                // Big-endian: i = 0 takes bits 56 to 63, so 0x0102030405060708 gives the bytes 01,
                // 02 through 08.
                bEncryptKey[i] = (byte)(value >> (8 * (7 - i)));
            }
            return bEncryptKey;
        }
    }

    /// <summary>
    /// Cryptographic class for the initializing part
    /// </summary>
    internal sealed class EncryptionKeyExchangeSupportAlice : AbstractEncryptionKeyExchangeSupportBase {

        internal EncryptionKeyExchangeSupportAlice() {
            ulong firstPrimeValue = (new PrimeNumber()).Value;
            ulong secondPrimeValue = (new PrimeNumber()).Value;
            // The smaller draw becomes the generator and the larger the modulus, which meets the
            // responder's rule that the generator is not greater than the prime.
            myGeneratedValue = Math.Min(firstPrimeValue, secondPrimeValue);
            myGeneratedPrimeValue = Math.Max(firstPrimeValue, secondPrimeValue);
            mySharedKey = PrimeNumber.CalculateModularPotency(myGeneratedValue, mySecret, myGeneratedPrimeValue);
        }

        /// <summary>
        /// Applies the public key and calculates the encryptionkey
        /// </summary>
        internal void ApplyPublicKey(ulong publicExchangedKey) {
            // Accepts only 2 up to prime minus 2; with prime 23, the values 2 to 21 pass.
            if (publicExchangedKey < 2 || publicExchangedKey >= myGeneratedPrimeValue - 1) {
                throw new ArgumentException("Value out of range", "publicExchangedKey");
            }

            myEncryptionkey = PrimeNumber.CalculateModularPotency(publicExchangedKey, mySecret, myGeneratedPrimeValue);
        }

        /// <summary>
        /// Provides the shared key
        /// </summary>
        internal ulong GetSharedKey() {
            return mySharedKey;
        }

    }

}
