/*
 * License and order data for an installed system, held as settable properties with no logic of
 * their own.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace ixroza.Applications.Installer.Distribution.Contract
{
    /// <summary>
    /// Every property is an automatic property with no checks, so any string may be null and each
    /// bool defaults to false until a caller sets it.
    /// </summary>
    [SuppressMessage ("Microsoft.Naming", "CA1721:PropertyNamesShouldNotMatchGetMethods")]
    public class LicenseInfo
    {
        #region Obsolete from Online Registration

        public string ActivationCode { get; set; }

        #endregion Obsolete from Online Registration

        #region Newly added from Entry Level Installer

        public string SystemMaterialNumber { get; set; }

        public string SystemSerialNumber { get; set; }

        public string LicenseKey { get; set; }

        public string LicenseUrl { get; set; }

        public bool CarePlanEnabled { get; set; }

        public bool IsUserInformed { get; set; }

        public string Hashcode { get; set; }

        public string OrderNumber { get; set; }

        public string CustomersOrderNumber { get; set; }

        public string CustomersProjectName { get; set; }

        public string Country { get; set; }

        public string IntendedVersion { get; set; }

        #endregion Newly added from Entry Level Installer
    }
}
