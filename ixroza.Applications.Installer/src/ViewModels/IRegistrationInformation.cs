/*
 * Holds registration details as settable strings, plus a EULA acceptance flag and a getter-only
 * ViewNGoIDLength.
 */
namespace ixroza.Applications.Installer.ViewModels
{
    interface IRegistrationInformation
    {
        string InstitutionName
        {
            get;
            set;
        }

        string Surname
        {
            get;
            set;
        }

        string GivenName
        {
            get;
            set;
        }

        string Email
        {
            get;
            set;
        }

        string ViewNGoId
        {
            get;
            set;
        }

        bool EulaSelectionStatus
        {
            get;
            set;
        }

        /// <summary>
        /// Getter-only, unlike ViewNGoId, so callers cannot set it directly.
        /// </summary>
        int ViewNGoIDLength { get; }
    }
}
