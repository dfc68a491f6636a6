using System;
using System.Globalization;
using System.Linq;


namespace ixroza.RemoteAccess.ExpertI.Internal.Security {

    public class UserAccountDescriptor {

        private static readonly RVTraceDomain myTraceDomain = new RVTraceDomain(typeof(UserAccountDescriptor));

        internal string Domain {
            get;
            private set;
        }

        internal string UserName {
            get;
            private set;
        }

        internal bool IsValid {
            get;
            private set;
        }
    
        internal UserAccountDescriptor(string userSpecification) {
            using (var tracer = new RVTrace(myTraceDomain, "UserAccountDescriptor")) {
                // The formats specified in https://msdn.microsoft.com/en-us/library/windows/desktop/aa380525(v=vs.85).aspx

                IsValid = false;
                // Null or blank input leaves IsValid false and both Domain and UserName null.
                if (!string.IsNullOrWhiteSpace(userSpecification)) {
                    if (userSpecification.Contains(@"\")) {
                        string[] accIdSvr = userSpecification.Split(@"\".ToArray(), 2);
                        Domain = accIdSvr[0].Trim();
                        UserName = accIdSvr[1].Trim();
                        IsValid = !string.IsNullOrEmpty(Domain) && !string.IsNullOrEmpty(UserName);

                    }
                    else if (userSpecification.Contains(@"@")) {
                        string[] accIdSvr = userSpecification.Split(@"@".ToArray(), 2);
                        Domain = accIdSvr[1].Trim();
                        UserName = accIdSvr[0].Trim();
                        IsValid = !string.IsNullOrEmpty(Domain) && !string.IsNullOrEmpty(UserName);
                    }
                    else {
                        // A bare name gets an empty domain and is kept untrimmed.
                        Domain = string.Empty;
                        UserName = userSpecification;
                        IsValid = true;
                    }

                    if (IsValid && UserName.Contains(@"\")) {
                        // if username contains a slash then this is something similar as domain\user=invalid
                        IsValid = false;
                    }
                }
            }
        }

        internal string DomainUser {
            get {
                // A blank domain is written as ".", so a bare "bob" becomes ".\bob".
                return string.Format(CultureInfo.InvariantCulture, @"{0}\{1}", string.IsNullOrWhiteSpace(Domain) ? @"." : Domain, RVTrace.SafeRef(UserName));
            }
        }

        #region overrides of the object class methods

        public override string ToString() {
            // Domain is null only for blank input; a bare name takes this branch with an empty
            // domain before the backslash.
            if (Domain != null) {
                return string.Format(CultureInfo.InvariantCulture, @"{0}\{1}", Domain, RVTrace.SafeRef(UserName));
            }
            else {
                return RVTrace.SafeRef(UserName).ToString();
            }
        }

        #endregion

    }

}
