/*
 * Declares the events an implementer raises for unattended-login verification, login-handler
 * lookup and incoming message bus events.
 */
using System;
using System.ServiceModel;

namespace ixroza.RemoteAccess.ExpertI.Internal.Connect
{
    public interface IRemoteAccessServiceHandler
    {
        event EventHandler<VerifyUnattendedLoginEventArgs> VerifyUnattendedLogin;

        event EventHandler<FindUnattendedLoginHandlerEventArgs> FindUnattendedLoginHandler;

        event EventHandler<MessageBusEventArgs> MessageBusEventReceived;
    }
}
