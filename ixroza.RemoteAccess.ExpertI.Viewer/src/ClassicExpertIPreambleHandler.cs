namespace ixroza.RemoteAccess.ExpertI.Viewer
{
    using System;
    using System.Collections.Specialized;
    using System.Globalization;
    using System.Linq;
    using ixroza.RemoteAccess.ExpertI.Internal.Connect;

    /// <summary>
    /// Wrapper around <see cref="ClassicControlCommunication"/>. The latter can be used to establish a connection to a classic ixroza Expert-i Control.
    /// </summary>
    internal sealed class ClassicExpertIPreambleHandler : IDisposable
    {
        private static readonly RVTraceDomain myTraceDomain = new RVTraceDomain(typeof(ClassicExpertIPreambleHandler));

        private string myMaxServerVersion;
        private ClassicControlCommunication myCommu;

        /// <summary>
        /// Initializes a new instance of the <see cref="ClassicExpertIPreambleHandler"/> class.
        /// </summary>
        /// <param name="maxServerVersion">The maximum version number of server version to which this communication layer can connect without raising an error.</param>
        /// <param name="portNumber">The port number to connect to.</param>
        internal ClassicExpertIPreambleHandler(string maxServerVersion, int portNumber)
        {
            // Only stores the arguments; no network traffic happens until Connect is called.
            using (new RVTrace(myTraceDomain, nameof(ClassicExpertIPreambleHandler)))
            {
                myMaxServerVersion = maxServerVersion;
                myCommu = new ClassicControlCommunication(portNumber);
            }
        }

        /// <summary>
        /// Disconnects the connection we have to host (if connected).
        /// </summary>
        public void Dispose()
        {
            using (new RVTrace(myTraceDomain, nameof(Dispose)))
            {
                // Setting the field to null makes repeated Dispose calls harmless. Any later
                // Connect after Dispose would fail on the null field.
                if (myCommu != null)
                {
                    myCommu.Dispose();
                    myCommu = null;
                }
            }
        }

        /// <summary>
        /// Enumerates possible results of the connection attempt.
        /// </summary>
        internal enum PreambleResultCode
        {
            /// <summary>
            /// Connection accepted.
            /// </summary>
            Accepted = 0,

            /// <summary>
            /// Welcome Message successfully received.
            /// </summary>
            OK = 1,

            /// <summary>
            /// Connection request denied (see <see cref="PreambleResult.ReasonCode"/> for further details).
            /// </summary>
            RequestDenied = 501,

            /// <summary>
            /// The Welcome Message has not been received because some read timeout runout while the corresponding message should
            /// have been received from host.
            /// </summary>
            MissingWelcomeMessage = 502,

            /// <summary>
            /// Undefined result code (may occur if something in the data transmitted from host gets wrong)
            /// </summary>
            UndefinedResult = 503,

            /// <summary>
            /// The detailed information received from host could not be parsed properly.
            /// </summary>
            InvalidMessageFormat = 504,

            /// <summary>
            /// Host version number exceeds the maximum version number supported by this client.
            /// </summary>
            MaxServerVersionExceeded = 505,

            /// <summary>
            /// The response to the connection request is missing.
            /// </summary>
            MissingRequestResultMessage = 506,

            /// <summary>
            /// Unexpected exception occurred.
            /// </summary>
            ExceptionOccurred = 507,
        }

        /// <summary>
        /// Enumerates the reasons for remote reason (if PreambleResultCode.RequestDenied is the PreambleResultCode).
        /// </summary>
        internal enum RemoteDeniedReasons
        {
            /// <summary>
            /// Undefined
            /// </summary>
            NoReason = 0,

            /// <summary>
            /// Password check failed.
            /// </summary>
            PasswordInvalid = 1,

            /// <summary>
            /// Connection already active.
            /// </summary>
            ConnectionActive = 2,

            /// <summary>
            /// Wrong or negativ console number ( only in DOS VNC ).
            /// </summary>
            WrongConsole = 3,

            /// <summary>
            /// Unspecific error.
            /// </summary>
            ConnectionRequestError = 4,

            /// <summary>
            /// Message failed.
            /// </summary>
            MessageError = 5,

            /// <summary>
            /// Disabled.
            /// </summary>
            Disabled = 6,

            /// <summary>
            /// Busy.
            /// </summary>
            Busy = 7,

            /// <summary>
            /// Undefined.
            /// </summary>
            Undefined = 100,
        }

        /// <summary>
        /// The handshake runs in this order: connect, read a welcome message within defTimeoutMs,
        /// check the welcome text, then send the connection request and read the verdict within
        /// connectionTimeoutMs. The first failing step decides the result. Protocol failures are
        /// returned as codes, not thrown; only an empty host name throws here.
        /// </summary>
        internal ClassicExpertIPreambleHandler.PreambleResult Connect(ConnectionInfo connInfo, bool viewOnly, int defTimeoutMs, int connectionTimeoutMs, NameValueCollection imageCallupParameter)
        {
            using (RVTrace trace = new RVTrace(myTraceDomain, nameof(Connect)))
            {
                // Validates the host before any socket work, so a bad host throws
                // ArgumentException instead of returning a result code.
                if (string.IsNullOrWhiteSpace(connInfo.ServerResolved))
                {
                    string msg = string.Format(CultureInfo.InvariantCulture, "invalid host specification '{0}'", RVTrace.SafeRef(connInfo.ServerResolved));
                    trace.Error(msg);
                    throw new ArgumentException(msg);
                }

                trace.Info("connecting to server '{0}'", new object[] { connInfo.ServerResolved });
                myCommu.Connect(connInfo);
                string detailedInformation = null;
                int result = myCommu.ReadMessage(out detailedInformation, defTimeoutMs);                   /* receive response */

                // Any code other than the welcome message, including whatever ReadMessage returns
                // on timeout, is reported as MissingWelcomeMessage.
                if (result != ClassicControlCommunication.MESSAGE_CODE_WELCOME)
                {
                    trace.Info("Invalid message code '{0}' received", new object[] { result });
                    return new ClassicExpertIPreambleHandler.PreambleResult(PreambleResultCode.MissingWelcomeMessage);
                }

                // Handle the message we got with unknown account code.
                ClassicExpertIPreambleHandler.PreambleResultCode handleWelcomeMessageResult = HandleWelcomeMessage(detailedInformation);
                // A return value of OK, not Accepted, means the welcome check passed. Any other
                // value ends the handshake before a request is sent.
                if (handleWelcomeMessageResult != PreambleResultCode.OK)
                {
                    trace.Info("connection cannot be established, reason {0}", new object[] { handleWelcomeMessageResult });
                    return new ClassicExpertIPreambleHandler.PreambleResult(handleWelcomeMessageResult);
                }

                // Connection has not been denied -> request the real connection
                ClassicExpertIPreambleHandler.PreambleResult connectRequestResult = RequestConnection(connInfo, viewOnly, connectionTimeoutMs, imageCallupParameter);
                // Denied, disabled, busy and unknown replies are passed through unchanged, so the
                // caller sees the reason code and the remote text.
                if (connectRequestResult.Result != PreambleResultCode.Accepted)
                {
                    trace.Info("connection not accepted from remote classic ixroza Expert-i control, reason {0}", new object[] { connectRequestResult });
                    return connectRequestResult;
                }

                trace.Info("connection accepted from remote classic ixroza Expert-i control");
                return new ClassicExpertIPreambleHandler.PreambleResult(PreambleResultCode.Accepted);
            }
        }

        /// <summary>
        /// Provides additional information for the reasons of why a connection request has been denied by host.
        /// </summary>
        internal sealed class PreambleResult
        {
            internal PreambleResult(PreambleResultCode result)
            {
                Result = result;
                ReasonCode = RemoteDeniedReasons.Undefined;
                RemoteReason = string.Empty;
            }

            internal PreambleResult(PreambleResultCode result, RemoteDeniedReasons reasonCode, string remoteReason)
            {
                Result = result;
                ReasonCode = reasonCode;
                RemoteReason = remoteReason;
            }

            internal PreambleResult(PreambleResultCode result, string remoteReason)
            {
                Result = result;
                ReasonCode = RemoteDeniedReasons.Undefined;
                RemoteReason = remoteReason;
            }

            internal PreambleResultCode Result { get; private set; }

            internal RemoteDeniedReasons ReasonCode { get; private set; }

            internal string RemoteReason { get; private set; }

            /// <summary>
            /// Prints the state containted in this instance to string.
            /// </summary>
            /// <returns>The string representation.</returns>
            public override string ToString()
            {
                // Example output: "RequestDenied PasswordInvalid(remote reason '1')". The
                // remote-reason part is omitted when it is empty.
                return string.Format(CultureInfo.InvariantCulture, "{0} {1}{2}", this.Result, this.ReasonCode, !string.IsNullOrEmpty(this.RemoteReason) ? "(remote reason '" + this.RemoteReason + "')" : string.Empty);
            }
        }

        /// <summary>
        /// Expects at least three space-separated words, with the third being the server version.
        /// Runs of spaces are collapsed by RemoveEmptyEntries. A null message would throw here.
        /// </summary>
        private PreambleResultCode HandleWelcomeMessage(string welcomeMessage)
        {
            using (RVTrace trace = new RVTrace(myTraceDomain, nameof(HandleWelcomeMessage)))
            {
                // Welcome message syntax: 'ADMINMACHINE SERVERNAME b.c.d'
                string[] welcomeStringWordSplit = welcomeMessage.Split(" ".ToArray(), StringSplitOptions.RemoveEmptyEntries);
                if (welcomeStringWordSplit.Length < 3)
                {
                    trace.Info("connection denied because invalid message format in '{0}'", new object[] { welcomeMessage });

                    return ClassicExpertIPreambleHandler.PreambleResultCode.InvalidMessageFormat;
                }
                else
                {
                    // compare protocol
                    if (string.Compare(welcomeStringWordSplit[2], myMaxServerVersion, StringComparison.Ordinal) > 0)
                    {
                        trace.Info("connection denied because server version '{0}' > '{1}'", new object[] { welcomeStringWordSplit[2], myMaxServerVersion });

                        return ClassicExpertIPreambleHandler.PreambleResultCode.MaxServerVersionExceeded;
                    }

                    return ClassicExpertIPreambleHandler.PreambleResultCode.OK;
                }
            }
        }

        private ClassicExpertIPreambleHandler.PreambleResult RequestConnection(ConnectionInfo connInfo, bool viewOnly, int connectionTimeoutMs, NameValueCollection imageCallupParameter)
        {
            using (RVTrace trace = new RVTrace(myTraceDomain, nameof(RequestConnection)))
            {
                myCommu.SendConnectionRequest(connInfo, viewOnly, imageCallupParameter);                // send request for connection
                string detailedResultInformation = null;

                // Evaluate response from host.
                int response = myCommu.ReadMessage(out detailedResultInformation, connectionTimeoutMs);

                // Only ACCEPT yields Accepted. DENY, DISABLED and BUSY all map to RequestDenied,
                // distinguished by ReasonCode. Any other code, including a timeout, becomes
                // MissingRequestResultMessage.
                switch (response)
                {
                    case ClassicControlCommunication.MESSAGE_CODE_REQUEST_ACCEPT:
                        {
                            trace.Info("connection accepted");
                            return new ClassicExpertIPreambleHandler.PreambleResult(PreambleResultCode.Accepted);
                        }

                    case ClassicControlCommunication.MESSAGE_CODE_REQUEST_DENIED:
                        {
                            ClassicExpertIPreambleHandler.PreambleResult r = CreateConnectionDeniedResult(PreambleResultCode.RequestDenied, detailedResultInformation);
                            trace.Info("connection denied with result {0}", new object[] { r });
                            return r;
                        }

                    case ClassicControlCommunication.MESSAGE_CODE_DISABLED:
                        {
                            // A client which is waiting to establish a real VNC session for MMS connection
                            // might be not only denied but disabled so that we shall - in theory - not attempt to re-connect.
                            // However, we currently do not know any reason why a connect attempt shall be stopped forever and
                            // thus only stop with re-connection during the current lifetime of this client.
                            trace.Info("connection disabled");
                            return new ClassicExpertIPreambleHandler.PreambleResult(
                                        ClassicExpertIPreambleHandler.PreambleResultCode.RequestDenied,
                                        ClassicExpertIPreambleHandler.RemoteDeniedReasons.Disabled,
                                        response.ToString());
                        }

                    case ClassicControlCommunication.MESSAGE_CODE_BUSY:
                        {
                            // A client which is waiting to establish a real VNC session for MMS connection
                            // might be busy - this could be e.g. due to several failed PIN attempts. We however still
                            // want to re-connect sometimes later and thus don't stop here.
                            trace.Info("connection busy");
                            return new ClassicExpertIPreambleHandler.PreambleResult(
                                        ClassicExpertIPreambleHandler.PreambleResultCode.RequestDenied,
                                        ClassicExpertIPreambleHandler.RemoteDeniedReasons.Busy,
                                        response.ToString());
                        }

                    default:
                        {
                            trace.Error("Invalid message code '{0}' received", new object[] { response });
                            return new ClassicExpertIPreambleHandler.PreambleResult(PreambleResultCode.MissingRequestResultMessage);
                        }
                }
            }
        }

        private ClassicExpertIPreambleHandler.PreambleResult CreateConnectionDeniedResult(PreambleResultCode resultCode, string msg)
        {
            using (new RVTrace(myTraceDomain, nameof(CreateConnectionDeniedResult)))
            {
                // The second word of the deny text carries the reason number. Example: "DENY 1"
                // yields PasswordInvalid with remote reason "1". A null text would throw here.
                string[] detailedInformationWords = msg.Split(" ".ToArray(), StringSplitOptions.RemoveEmptyEntries);
                if (detailedInformationWords.Length >= 2)
                {
                    int reasonValue;
                    // NumberStyles.None accepts digits only, so signs, spaces and separators fall
                    // back to the raw-word branch.
                    if (int.TryParse(detailedInformationWords[1], NumberStyles.None, CultureInfo.InvariantCulture, out reasonValue))
                    {
                        // Only 0 to 5 (NoReason through MessageError) are mapped to an enum value.
                        // Disabled and Busy come only from their own message codes. Example: "DENY
                        // 7" yields Undefined with remote reason "7".
                        if (reasonValue >= 0 && reasonValue <= (int)RemoteDeniedReasons.MessageError)
                        {
                            return new ClassicExpertIPreambleHandler.PreambleResult(
                                            resultCode,
                                            (ClassicExpertIPreambleHandler.RemoteDeniedReasons)reasonValue,
                                            detailedInformationWords[1]);
                        }
                        else
                        {
                            // The parsed number is formatted again here, so leading zeros are
                            // dropped. Example: "007" becomes "7".
                            return new ClassicExpertIPreambleHandler.PreambleResult(resultCode, reasonValue.ToString());
                        }
                    }
                    else
                    {
                        return new ClassicExpertIPreambleHandler.PreambleResult(resultCode, detailedInformationWords[1]);
                    }
                }
                else
                {
                    // With fewer than two words, the result is reported with an Undefined reason
                    // and an empty remote reason.
                    return new ClassicExpertIPreambleHandler.PreambleResult(resultCode);
                }
            }
        }
    }
}
