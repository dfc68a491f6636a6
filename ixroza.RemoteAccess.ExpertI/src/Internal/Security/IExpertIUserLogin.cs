namespace ixroza.RemoteAccess.ExpertI.Internal.Security
{
    /// <summary>
    /// User login validation manager
    /// </summary>
    public interface IExpertIUserLogin
    {
        /// <summary>
        /// Verify the windows user login credentials. 
        /// </summary>
        /// <param name="credentials">The user account.</param>
        /// <param name="password">The password.</param>
        /// <param name="configuration">The Expert-I configuration</param>.
        /// <returns>The result of the validation of the software user login credentials</returns>
        ExpertIUserLoginResult VerifyCredentials(UserAccountDescriptor credentials, string password, IExpertIConfiguration configuration);
    }
}
