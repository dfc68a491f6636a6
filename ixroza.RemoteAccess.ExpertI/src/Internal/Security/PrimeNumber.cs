using System;
using System.Security.Cryptography;

namespace ixroza.RemoteAccess.ExpertI.Internal.Security {
    /// <summary>
    /// Offering a prime number which could be used for security appliances
    /// </summary>
    internal class PrimeNumber {

        internal UInt64 Value {
            get;
            private set;
        }

        internal static UInt64 MaxValue {
            get {
                return 2147483648;
            }
        }

        /// <summary>
        /// Creates a new Instance of the PrimeNumber class and initializes a random prime value
        /// </summary>
        internal PrimeNumber() {
            do {
                UInt64 temporaryValue = CalculateRandomValue(MaxValue);
                Value = ModifyValueToFindNextPrime(temporaryValue);
            }
            while (Value == 0);
        }

        /// <summary>
        /// Set the value to the next calculated prime value and will be iterated 100 times
        /// </summary>
        /// <returns>The next higher prime number within fast search method.</returns>
        /// <param name="primeCandidate">Prime candidate.</param>
        private UInt64 ModifyValueToFindNextPrime(UInt64 primeCandidate) {

            if ((primeCandidate & 1) == 0) {
                primeCandidate += 1;
            }

            for (int internalLoopCount = 0; internalLoopCount < 100; internalLoopCount++) {
                primeCandidate += 2;

                if (primeCandidate % 3 == 0) {
                    primeCandidate += 2;
                }

                //// Value has exceeded the maximum value
                if (primeCandidate >= MaxValue) {
                    break;
                }

                if (IsPrimeNumber(primeCandidate, 25)) {
                    return primeCandidate;
                }
            }

            //// Seems to be no Prime could be found
            return 0;
        }

        private Boolean IsPrimeNumber(UInt64 n, Int32 trials) {
            for (Int32 i = 0; i < trials; ++i) {
                if (CalculateModularPotency(CalculateRandomValue(n - 3) + 2, n - 1, n) != 1) {
                    return false;
                }
            }

            return true;
        }

        private UInt64 CalculateRandomValue(UInt64 maxValue) {
            using (RNGCryptoServiceProvider cryptoServiceProvider = new RNGCryptoServiceProvider()) {
                //// Alice requests 8 random bytes from the crypto service provider. So the output is a random byte array
                Byte[] randomGeneratedNumbers = new Byte[8];
                cryptoServiceProvider.GetNonZeroBytes(randomGeneratedNumbers);

                //// Now the UInt64 randomValue will be trimmed "by using the modulo of the maxValue. This value will be the base for square forming.
                return (BitConverter.ToUInt64(randomGeneratedNumbers, 0) % maxValue);
            }
        }

        internal static UInt64 CalculateModularPotency(UInt64 g, UInt64 a, UInt64 p) {
            const UInt64 mostSignificantBitMask = 0x8000000000000000;

            UInt64 result = 1;
            for (int i = 0; i < 64; i++) {
                result = (result * result) % p;

                if ((a & mostSignificantBitMask) != 0) {
                    result = (result * g) % p;
                }

                a = a << 1;
            }

            return result;
        }
    }

}
