/*
 * Provides string helpers for invariant-culture comparison and int formatting, and an anonymized
 * form of a string for diagnostics that replaces its text with its length and hash.
 */
using System.Globalization;
using System.Security.Cryptography;

namespace ixroza.RemoteAccess.ExpertI
{
    static class ExpertIExtensions
    {
        public static bool IsSame(this string value, string referenceString)
        {
            // A null value never matches, even when referenceString is null too.
            if (value == null)
                return false;
            return string.Compare(value, referenceString, ignoreCase: true, culture: CultureInfo.InvariantCulture) == 0;
        }

        public static string CvtToString(this int value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }

        public static string CvtToHexString(this int value)
        {
            return value.ToString("x", CultureInfo.InvariantCulture);
        }

        public static string CvtToAnonymizedString(this string value)
        {
            if (RemoteAccessConstants.SuppressAnonymizingDiagnosticsData)
                return RVTrace.SafeRef(value).ToString();
            if (value == null)
                return RVTrace.SafeRef(value).ToString();
            if (string.IsNullOrWhiteSpace(value))
                return value;
            // A value of length 3 whose hash is 0x1a2b yields "#31a2b", the decimal length
            // directly followed by the hex hash.
            return "#" + value.Length.CvtToString()
                       + value.GetHashCode().CvtToHexString();
        }
    }
}
