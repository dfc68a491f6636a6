/*
 * Carries the outcome of a login check: whether access was granted, a user code, a provider error
 * number and an optional provider message, formatted by ToString as one line.
 */
using System.Globalization;


namespace ixroza.RemoteAccess.ExpertI.Internal.Security {
    /// <summary>
    /// Provides information about the outcome of an operation that involves user authentication.
    /// </summary>
    public class ExpertIUserLoginResult {

        internal enum LogonUserCodes {
            NoError,
            InvalidCredentials,
            PasswordExpired,
            AccountDisabled,
            PasswordMustChange,
            NotInRole,
            NoPermissionForOperation,
            Other
        }

        /// <summary>
        /// Only IsAccessGranted is set; UserCode starts as NoError and ProviderErrorCode as 0.
        /// </summary>
        internal ExpertIUserLoginResult(bool isAccessGranted) {
            IsAccessGranted = isAccessGranted;
        }

        internal bool IsAccessGranted {
            get;
            set;
        }

        internal string ProviderMessage {
            get;
            set;
        }

        internal int ProviderErrorCode {
            get;
            set;
        }

        internal LogonUserCodes UserCode {
            get;
            set;
        }

        #region object overrides

        /// <summary>
        /// Denied access with InvalidCredentials, error 5 and message "x" gives "NoAccess
        /// (InvalidCredentials/5), x"; a blank message adds nothing.
        /// </summary>
        public override string ToString() {
            return string.Format(CultureInfo.InvariantCulture, @"{0} ({1}/{2}){3}",
                IsAccessGranted? @"AccessGranted" : @"NoAccess",
                UserCode, ProviderErrorCode,
                !string.IsNullOrWhiteSpace(ProviderMessage)? (@", " + ProviderMessage) : string.Empty);
        }

        #endregion

    }

}
