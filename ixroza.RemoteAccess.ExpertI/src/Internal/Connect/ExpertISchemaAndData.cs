/*
 * Defines the data contracts exchanged with the remote access service: a serializable snapshot of
 * an exception that is rebuilt as an ExpertIException on the receiving side, the result of a login
 * request, the parameters and event arguments for checking an unattended login, and the answer to
 * a search for an unattended login handler. Every data property is a DataMember, so
 * DataContractSerializer carries it across the channel. Apart from CreateException and the
 * ToString overrides the classes only hold data.
 */
namespace ixroza.RemoteAccess.ExpertI.Internal.Connect
{
  using System;
  using System.Globalization;
  using System.Reflection;
  using System.Runtime.Serialization;

  [DataContract]
  public sealed class ExpertIFaultDescription
  {
    /// <summary>
    /// Only the sending side runs this constructor; DataContractSerializer fills the private
    /// setters on deserialization without calling it. Only the simple type name is kept, not the
    /// namespace.
    /// </summary>
    public ExpertIFaultDescription(Exception exception)
    {
      ExceptionType = exception.GetType().Name;
      Message = exception.Message;
      ExceptionData = exception.ToString();
    }

    [DataMember]
    public string ExceptionType { get; private set; }

    [DataMember]
    public string Message { get; private set; }

    [DataMember]
    public string ExceptionData { get; private set; }

    // the exception types need a non-public constructor with one string argument (the exception message)

    internal ExpertIException CreateException(params Type[] exceptionTypes)
    {
      foreach (Type exceptionType in exceptionTypes)
      {
        if (ExceptionType == exceptionType.Name)
        {
          var exception = (ExpertIException)Activator.CreateInstance(exceptionType, BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { Message }, CultureInfo.InvariantCulture);
          exception.RemoteExceptionData = ExceptionData;

          return exception;
        }
      }

      return new ExpertIException(Message)
      {
        RemoteExceptionData = ExceptionData
      };
    }
  }

  [DataContract]
  public sealed class LoginRequestResult
  {
    /// <summary>
    /// Leaves ReasonResourceID null, so ToString then shows e.g. NoAccess(null).
    /// </summary>
    public LoginRequestResult(AccessModes accessMode, SessionLoginType loginType)
      : this(accessMode, null, loginType)
    {
    }

    public LoginRequestResult(AccessModes accessMode, string reasonResourceID, SessionLoginType loginType)
    {
      AccessMode = accessMode;
      ReasonResourceID = reasonResourceID;
      LoginType = loginType;
    }

    [DataMember]
    public AccessModes AccessMode
    {
      get;
      private set;
    }

    [DataMember]
    public SessionLoginType LoginType
    {
      get;
      private set;
    }

    [DataMember]
    public string ReasonResourceID
    {
      get;
      private set;
    }

    public override string ToString()
    {
      return string.Format(CultureInfo.InvariantCulture, "{0}({1})", AccessMode, ReasonResourceID ?? "null");
    }
  }

  [DataContract]
  public class VerifyUnattendedLoginRequestParameter
  {
    public VerifyUnattendedLoginRequestParameter(int confirmationTimeout, AccessModes confirmedAccessMode, AccessModes timeoutAccessMode, AccessModes nonConfirmedAccessMode, AccessModes screenLockedAccessMode)
    {
      ConfirmationTimeout = confirmationTimeout;
      TimeoutAccessMode = timeoutAccessMode;
      ConfirmedAccessMode = confirmedAccessMode;
      NonConfirmedAccessMode = nonConfirmedAccessMode;
      ScreenLockedAccessMode = screenLockedAccessMode;
    }

    /// <summary>
    /// Takes each value from the unattended login settings of the configuration;
    /// RemoteAccessObserver copies these fields one by one into VerifyUnattendedLoginEventArgs.
    /// </summary>
    public VerifyUnattendedLoginRequestParameter(IExpertIConfiguration configuration)
    {
      ConfirmationTimeout = configuration.UnattendedLoginConfirmationTimeout;
      TimeoutAccessMode = configuration.UnattendedLoginConfirmationTimeoutAccessMode;
      ConfirmedAccessMode = configuration.DefaultConfirmedUnattendedLoginAccessMode;
      NonConfirmedAccessMode = configuration.UnattendedLoginNonConfirmedAccessMode;
      ScreenLockedAccessMode = configuration.UnattendedLoginScreenLockedAccessMode;
    }

    [DataMember]
    public int ConfirmationTimeout { get; private set; }

    [DataMember]
    public AccessModes TimeoutAccessMode { get; private set; }

    [DataMember]
    public AccessModes ConfirmedAccessMode { get; private set; }

    [DataMember]
    public AccessModes NonConfirmedAccessMode { get; private set; }

    [DataMember]
    public AccessModes ScreenLockedAccessMode { get; private set; }
  }

  [DataContract]
  public class VerifyUnattendedLoginEventArgs : EventArgs
  {
    /// <summary>
    /// Only the client data is set here; the timeout and access modes have public setters and are
    /// filled by the caller after construction.
    /// </summary>
    public VerifyUnattendedLoginEventArgs(RemoteClientData remoteClientData)
    {
      ClientData = remoteClientData;
    }

    [DataMember]
    public RemoteClientData ClientData { get; private set; }

    [DataMember]
    public int ConfirmationTimeout { get; set; }

    [DataMember]
    public AccessModes TimeoutAccessMode { get; set; }

    [DataMember]
    public AccessModes ConfirmedAccessMode { get; set; }

    [DataMember]
    public AccessModes NonConfirmedAccessMode { get; set; }

    [DataMember]
    public AccessModes ScreenLockedAccessMode { get; set; }
  }

  [DataContract]
  public class FindUnattendedLoginHandlerEventArgs : EventArgs
  {
    /// <summary>
    /// All four flags default to false, which is also the answer RemoteAccessObserver sends back
    /// when no handler is subscribed or the handler throws.
    /// </summary>
    [DataMember]
    public bool IsVisible { get; set; }

    [DataMember]
    public bool IsRunning { get; set; }

    [DataMember]
    public bool IsHideDialogs { get; set; }

    [DataMember]
    public bool HasError { get; set; }

    public override string ToString()
    {
      // Gives a one-line form for tracing, e.g. IsVisible=True IsRunning=True IsHideDialogs=False
      // HasError=False.
      return string.Format("IsVisible={0} IsRunning={1} IsHideDialogs={2} HasError={3}",
        IsVisible, IsRunning, IsHideDialogs, HasError);
    }
  }
}
