/*
 * Exception type that signals an activation code has already been used, carrying only a message
 * and marked serializable.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace ixroza.Applications.EntryLevel.Installer.Distribution.Contract
{
    [SuppressMessage ("Microsoft.Usage", "CA2237:MarkISerializableTypesWithSerializable")]
    [Serializable]
    public class ActivationCodeAlreadyUsedException : Exception
    {
        public ActivationCodeAlreadyUsedException(string message)
            : base(message)
        {
        }
    }
}
