/*
 * Responding side of the key agreement. It takes the initiator's generator and prime, checks them
 * against PrimeNumber.MaxValue and against each other, and derives its own exchange value from
 * them and its base-class secret. ApplySharedKey then turns the initiator's value into the
 * encryption key and returns the value to send back.
 */
using System;

namespace ixroza.RemoteAccess.ExpertI.Internal.Security {

    /// <summary>
    /// Cryptographic class for the responsing part
    /// </summary>
    internal sealed class EncryptionKeyExchangeSupportBob : AbstractEncryptionKeyExchangeSupportBase {

        internal EncryptionKeyExchangeSupportBob(ulong generatedValue, ulong generatedPrimeValue) {
            if (generatedValue > PrimeNumber.MaxValue) {
                throw new ArgumentException("Value out of range", "generatedValue");
            }

            if (generatedPrimeValue > PrimeNumber.MaxValue) {
                throw new ArgumentException("Value out of range", "generatedPrimeValue");
            }

            // Equal values pass; only a generator strictly above the prime is rejected.
            if (generatedValue > generatedPrimeValue) {
                throw new ArgumentException("The generated value must not be greater than the generated prime value");
            }

            myGeneratedValue = generatedValue;
            myGeneratedPrimeValue = generatedPrimeValue;

            mySharedKey = PrimeNumber.CalculateModularPotency(myGeneratedValue, mySecret, myGeneratedPrimeValue);
        }

        /// <summary>
        /// Applies the shared common key and calculates the encryptionkey. Returns the shared common key
        /// </summary>
        internal ulong ApplySharedKey(ulong exchangedPublicKey) {
            // Same window as the initiator's check: 2 up to prime minus 2 inclusive.
            if (exchangedPublicKey < 2 || exchangedPublicKey >= myGeneratedPrimeValue - 1) {
                throw new ArgumentException("Value out of range", "exchangedPublicKey");
            }

            myEncryptionkey = PrimeNumber.CalculateModularPotency(exchangedPublicKey, mySecret, myGeneratedPrimeValue);

            // This value was computed in the constructor, so the return is the same whatever
            // exchangedPublicKey is.
            return mySharedKey;
        }

    }

}
