/*
 * Installation registration data as a chain of classes. RegistrationInfoVA15A holds the user,
 * machine, installation and medical validation fields. RegistrationInfoVA20A adds the ids of the
 * optional packages that were installed, which are plain strings matching
 * PackageOptionInfo.PackageId. RegistrationInfo inherits all of it without adding fields. None of
 * the types validates or derives any value.
 */
using System.Collections.Generic;
using System;
using System.Diagnostics.CodeAnalysis;

namespace ixroza.Applications.Installer.Distribution.Contract
{
    public class RegistrationInfo : RegistrationInfoVA20A
    {
    }

    public class RegistrationInfoVA20A : RegistrationInfoVA15A
    {
        // VA20A
        public List<string> InstalledOptionalPackageIds { get; set; }
    }

    public class RegistrationInfoVA15A
    {
        public string Institution { get; set; }

        public string GivenName { get; set; }

        public string SurName { get; set; }

        [SuppressMessage ("Microsoft.Design", "CA1056:UriPropertiesShouldNotBeStrings")]
        public string Email { get; set; }

        [SuppressMessage ("Microsoft.Design", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "sys")]
        public string ActivationCode { get; set; }

        public string HostId { get; set; }

        public string SystemUserName { get; set; }

        public string SystemHostName { get; set; }

        /// <summary>
        /// StartDate and FinishDate are non-nullable, so an unset date reads as DateTime.MinValue
        /// rather than null.
        /// </summary>
        public DateTime StartDate { get; set; }

        public DateTime FinishDate { get; set; }

        public string MacAddress { get; set; }

        public string SystemIp { get; set; }

        public string InstalledVersion { get; set; }

        public bool EulaCheckStatus { get; set; }

        /// <summary>
        /// A plain bool, so false cannot tell a failed installation apart from one whose result was
        /// never set.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "bool")]
        [SuppressMessage ("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
        public bool IsInstallationSuccessful { get; set; }

        public bool IsApplicationUninstalled { get; set; }

        public bool MedicalDeviceValidationStatus { get; set; } //false = invalidated. true = validated

        /// <summary>
        /// Same as the start and finish dates: an unset value is DateTime.MinValue.
        /// </summary>
        public DateTime MedicalDeviceValidationDate { get; set; }

        public string ValidatorName { get; set; }

        public string AdditionalInfo { get; set; }

        public bool CanUpdateMedicalStatus { get; set; }
    }
}
