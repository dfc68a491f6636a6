/*
 * Two-value result marker, SUCCESS or FAILURE, marked Serializable.
 */
using System;
using System.Xml.Serialization;

namespace ixroza.Applications.EntryLevel.Installer.Contracts
{
    [Serializable]
    public enum ExitMessage
    {
        SUCCESS,
        FAILURE,
    }
}
