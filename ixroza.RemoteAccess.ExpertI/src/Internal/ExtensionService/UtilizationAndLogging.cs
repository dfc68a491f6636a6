/*
 * Declares a logging and utilization sink: the structured writers take event data, a component
 * name, a message and a template dictionary, while the plain log calls take text plus format
 * arguments.
 */
using System;
using System.Collections.Generic;

namespace ixroza.RemoteAccess.ExpertI.Internal.ExtensionService
{
    public interface IUtilizationAndLogging
    {
        void WriteEvents(IDictionary<string, object> eventData, string componentName,
                       string message, IDictionary<string, object> template);

        void WriteSessionEndEvents(IDictionary<string, object> eventData,
                       string componentName, string message,
                       IDictionary<string, object> template);

        void WriteSecurityEvent(IDictionary<string, object> eventData, string componentName,
                              string message, IDictionary<string, object> template);

        void LogError(string componentName, String message, Exception exception);

        /// <summary>
        /// The params array lets callers pass any number of format arguments after the message,
        /// including none.
        /// </summary>
        void LogInfo(string componentName, String message, params object[] args);

        void LogDumpLocal(string componentName, String message, params object[] args);
    }

    /// <summary>
    /// Names the kinds of security event, though the interface above never uses this type.
    /// </summary>
    public enum SecurityEvents
    {
        SecuritySystemLock,
        LoginSlowdown
    };
}
