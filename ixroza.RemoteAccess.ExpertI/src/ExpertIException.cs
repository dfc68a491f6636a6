/*
 * Defines a serializable base exception and a family of subclasses, one type per failure kind,
 * which callers tell apart only by type because the subclasses add no members. The base adds a
 * free-text RemoteExceptionData string, and ToString appends it on its own line after the standard
 * exception text. Every subclass repeats the same four constructor shapes: parameterless, message,
 * message plus inner exception, and the protected serialization constructor. The subclasses'
 * non-serialization constructors are internal, so code outside this assembly can catch these types
 * but not create them. Only the base exposes public message constructors.
 */
using System;
using System.Runtime.Serialization;

namespace ixroza.RemoteAccess.ExpertI
{
    [Serializable]
    public class ExpertIException : Exception
    {
        /// <summary>
        /// Backing field for RemoteExceptionData. It stays null until the property is set.
        /// </summary>
        [DataMember]
        private string myExceptionData;

        #region constructors
        /// <summary>
        /// Internal, so outside code must supply a message when creating the base type directly.
        /// </summary>
        internal ExpertIException()
        {
        }

        /// <summary>
        /// Chains to the two-argument constructor with a null inner exception, so both public
        /// shapes end in the same Exception constructor.
        /// </summary>
        public ExpertIException(string exceptionMessage)
            : this(exceptionMessage, null)
        {
        }

        public ExpertIException(string exceptionMessage, Exception innerException)
            : base(exceptionMessage, innerException)
        {
        }

#pragma warning disable 628
        /// <summary>
        /// Used when an instance is rebuilt from a SerializationInfo. It passes the data straight
        /// to Exception and reads nothing itself.
        /// </summary>
        protected ExpertIException(SerializationInfo info, StreamingContext context)
            : base(info, context)
            {
        }
#pragma warning restore 628
        #endregion constructors

        #region properties

        /// <summary>
        /// Settable at any time after construction. Null or empty means ToString adds nothing.
        /// </summary>
        public string RemoteExceptionData
        {
            get
            {
                return myExceptionData;
            }

            set
            {
                myExceptionData = value;
            }
        }

        #endregion properties

        #region methods
        public override string ToString()
        {
            // For a message "m" with data "d", the result is the usual Exception text followed by
            // a newline and "d". With no data, it equals base.ToString().
            return base.ToString() + (!string.IsNullOrEmpty(RemoteExceptionData) ? Environment.NewLine + RemoteExceptionData : string.Empty);
        }
        #endregion methods
    }

    /// <summary>
    /// Its constructors mirror the base's, and all but the serialization one are internal.
    /// </summary>
    [Serializable]
    public class ExpertIServerNotReadyException : ExpertIException
    {
        #region constructors
        internal ExpertIServerNotReadyException()
        {
        }

        /// <summary>
        /// Like every subclass message constructor, this routes through the two-argument overload
        /// to ExpertIException(string, Exception), so RemoteExceptionData starts null.
        /// </summary>
        internal ExpertIServerNotReadyException(string exceptionMessage)
            : this(exceptionMessage, null)
        {
        }

        internal ExpertIServerNotReadyException(string exceptionMessage, Exception innerException)
            : base(exceptionMessage, innerException)
        {
        }

#pragma warning disable 628
        protected ExpertIServerNotReadyException(SerializationInfo info, StreamingContext context)
            : base(info, context)
            {
        }
#pragma warning restore 628
        #endregion constructors
    }

    /// <summary>
    /// Shares the base's ToString, so any RemoteExceptionData set on it is appended to its text as
    /// well.
    /// </summary>
    [Serializable]
    public class ExpertIServerNotAvailableException : ExpertIException
    {
        #region constructors
        internal ExpertIServerNotAvailableException()
        {
        }

        internal ExpertIServerNotAvailableException(string exceptionMessage)
            : this(exceptionMessage, null)
        {
        }

        internal ExpertIServerNotAvailableException(string exceptionMessage, Exception innerException)
            : base(exceptionMessage, innerException)
        {
        }

#pragma warning disable 628
        protected ExpertIServerNotAvailableException(SerializationInfo info, StreamingContext context)
            : base(info, context)
            {
        }
#pragma warning restore 628
        #endregion constructors
    }

    /// <summary>
    /// Has no members beyond constructors. Its type alone marks this failure for catch blocks.
    /// </summary>
    [Serializable]
    public class ExpertINoMoreConnectionRequestsPossibleException : ExpertIException
    {
        #region constructors
        internal ExpertINoMoreConnectionRequestsPossibleException()
        {
        }

        internal ExpertINoMoreConnectionRequestsPossibleException(string exceptionMessage)
            : this(exceptionMessage, null)
        {
        }

        internal ExpertINoMoreConnectionRequestsPossibleException(string exceptionMessage, Exception innerException)
            : base(exceptionMessage, innerException)
        {
        }

#pragma warning disable 628
        protected ExpertINoMoreConnectionRequestsPossibleException(SerializationInfo info, StreamingContext context)
            : base(info, context)
            {
        }
#pragma warning restore 628
        #endregion constructors
    }

    /// <summary>
    /// Constructed only inside this assembly, while the serialization constructor stays protected
    /// for derived types.
    /// </summary>
    [Serializable]
    public class ExpertIRestrictionAlreadyExistException : ExpertIException
    {
        #region constructors
        internal ExpertIRestrictionAlreadyExistException()
        {
        }

        internal ExpertIRestrictionAlreadyExistException(string exceptionMessage)
            : this(exceptionMessage, null)
        {
        }

        internal ExpertIRestrictionAlreadyExistException(string exceptionMessage, Exception innerException)
            : base(exceptionMessage, innerException)
        {
        }

#pragma warning disable 628
        protected ExpertIRestrictionAlreadyExistException(SerializationInfo info, StreamingContext context)
            : base(info, context)
            {
        }
#pragma warning restore 628
        #endregion constructors
    }

    /// <summary>
    /// Adds nothing to the base, so catching ExpertIException also catches this type.
    /// </summary>
    [Serializable]
    public class ExpertIRestrictionException : ExpertIException
    {
        #region constructors
        internal ExpertIRestrictionException()
        {
        }

        internal ExpertIRestrictionException(string exceptionMessage)
            : this(exceptionMessage, null)
        {
        }

        internal ExpertIRestrictionException(string exceptionMessage, Exception innerException)
            : base(exceptionMessage, innerException)
        {
        }

#pragma warning disable 628
        protected ExpertIRestrictionException(SerializationInfo info, StreamingContext context)
            : base(info, context)
            {
        }
#pragma warning restore 628
        #endregion constructors
    }

    /// <summary>
    /// Has the same four constructor shapes as its siblings, with the parameterless one leaving the
    /// message at the Exception default.
    /// </summary>
    [Serializable]
    public class ExpertIUnattendedLoginValidationPendingException : ExpertIException
    {
        #region constructors
        internal ExpertIUnattendedLoginValidationPendingException()
        {
        }

        internal ExpertIUnattendedLoginValidationPendingException(string exceptionMessage)
            : this(exceptionMessage, null)
        {
        }

        internal ExpertIUnattendedLoginValidationPendingException(string exceptionMessage, Exception innerException)
            : base(exceptionMessage, innerException)
        {
        }

#pragma warning disable 628
        protected ExpertIUnattendedLoginValidationPendingException(SerializationInfo info, StreamingContext context)
            : base(info, context)
            {
        }
#pragma warning restore 628
        #endregion constructors
    }

    /// <summary>
    /// Inherits the Serializable attribute pattern and passes serialization data straight to the
    /// base.
    /// </summary>
    [Serializable]
    public class ExpertIDisconnectClientFailedException : ExpertIException
    {
        #region constructors
        internal ExpertIDisconnectClientFailedException()
        {
        }

        internal ExpertIDisconnectClientFailedException(string exceptionMessage)
            : this(exceptionMessage, null)
        {
        }

        internal ExpertIDisconnectClientFailedException(string exceptionMessage, Exception innerException)
            : base(exceptionMessage, innerException)
        {
        }

#pragma warning disable 628
        protected ExpertIDisconnectClientFailedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
            {
        }
#pragma warning restore 628
        #endregion constructors
    }

    /// <summary>
    /// Distinguished from its siblings only by type. The inner-exception constructor keeps the
    /// underlying cause available.
    /// </summary>
    [Serializable]
    public class ExpertIAccessModeNotAllowedException : ExpertIException
    {
        #region constructors
        internal ExpertIAccessModeNotAllowedException()
        {
        }

        internal ExpertIAccessModeNotAllowedException(string exceptionMessage)
            : this(exceptionMessage, null)
        {
        }

        internal ExpertIAccessModeNotAllowedException(string exceptionMessage, Exception innerException)
            : base(exceptionMessage, innerException)
        {
        }

#pragma warning disable 628
        protected ExpertIAccessModeNotAllowedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
            {
        }
#pragma warning restore 628
        #endregion constructors
    }

    /// <summary>
    /// Has no fields of its own, so RemoteExceptionData is the only extra payload it can carry.
    /// </summary>
    [Serializable]
    public class ExpertIChangeAccessModeFailedException : ExpertIException
    {
        #region constructors
        internal ExpertIChangeAccessModeFailedException()
        {
        }

        internal ExpertIChangeAccessModeFailedException(string exceptionMessage)
            : this(exceptionMessage, null)
        {
        }

        internal ExpertIChangeAccessModeFailedException(string exceptionMessage, Exception innerException)
            : base(exceptionMessage, innerException)
        {
        }

#pragma warning disable 628
        protected ExpertIChangeAccessModeFailedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
            {
        }
#pragma warning restore 628
        #endregion constructors
    }

    /// <summary>
    /// Its internal constructors mean outside callers only ever receive instances thrown from this
    /// assembly.
    /// </summary>
    [Serializable]
    public class ExpertIVncServerNotInstalledException : ExpertIException
    {
        #region constructors
        internal ExpertIVncServerNotInstalledException()
        {
        }

        internal ExpertIVncServerNotInstalledException(string exceptionMessage)
            : this(exceptionMessage, null)
        {
        }

        internal ExpertIVncServerNotInstalledException(string exceptionMessage, Exception innerException)
            : base(exceptionMessage, innerException)
        {
        }

#pragma warning disable 628
        protected ExpertIVncServerNotInstalledException(SerializationInfo info, StreamingContext context)
            : base(info, context)
            {
        }
#pragma warning restore 628
        #endregion constructors
    }

    /// <summary>
    /// Mirrors the base's constructors without adding state.
    /// </summary>
    [Serializable]
    public class ExpertINoLicenseException : ExpertIException
    {
        #region constructors
        internal ExpertINoLicenseException()
        {
        }

        internal ExpertINoLicenseException(string exceptionMessage)
            : this(exceptionMessage, null)
        {
        }

        internal ExpertINoLicenseException(string exceptionMessage, Exception innerException)
            : base(exceptionMessage, innerException)
        {
        }

#pragma warning disable 628
        protected ExpertINoLicenseException(SerializationInfo info, StreamingContext context)
            : base(info, context)
            {
        }
#pragma warning restore 628
        #endregion constructors
    }

    /// <summary>
    /// This is a subclass of ExpertIException, not of System.Security.SecurityException, so
    /// handlers for the latter do not catch it.
    /// </summary>
    [Serializable]
    public class ExpertISecurityException : ExpertIException
    {
        #region constructors
        internal ExpertISecurityException()
        {
        }

        internal ExpertISecurityException(string exceptionMessage)
            : this(exceptionMessage, null)
        {
        }

        internal ExpertISecurityException(string exceptionMessage, Exception innerException)
            : base(exceptionMessage, innerException)
        {
        }

#pragma warning disable 628
        protected ExpertISecurityException(SerializationInfo info, StreamingContext context)
            : base(info, context)
            {
        }
#pragma warning restore 628
        #endregion constructors
    }

    /// <summary>
    /// Thrown by the colour definition reader when a colour value attribute does not split into
    /// exactly three parts.
    /// </summary>
    [Serializable]
    public class ExpertIConfigurationException : ExpertIException
    {
        #region constructors
        internal ExpertIConfigurationException()
        {
        }

        internal ExpertIConfigurationException(string exceptionMessage)
            : this(exceptionMessage, null)
        {
        }

        internal ExpertIConfigurationException(string exceptionMessage, Exception innerException)
            : base(exceptionMessage, innerException)
        {
        }

#pragma warning disable 628
        protected ExpertIConfigurationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
            {
        }
#pragma warning restore 628
        #endregion constructors
    }
}
