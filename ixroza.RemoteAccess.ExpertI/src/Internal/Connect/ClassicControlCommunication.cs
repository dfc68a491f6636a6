/*
 * Speaks a '|'-terminated UTF-16 text protocol to a peer over one IPv4 TCP socket, which this
 * object owns from construction until Dispose. Connect reaches the server either directly or
 * through a SOCKS4 proxy, and in both cases records a local port number. SendConnectionRequest
 * later mixes that port into the password hash, so Connect must run first. SendConnectionRequest
 * assembles the request fields and SendMessage frames them as "code params|". ReadMessage receives
 * one buffer, checks the frame and returns its leading digit as the message code. After Dispose,
 * Connect, ReadMessage and SendMessage return without touching the socket.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Globalization;
using System.Collections.Specialized;
using System.Linq;


namespace ixroza.RemoteAccess.ExpertI.Internal.Connect {
    /// <summary>
    /// Communication interface for displaying ExpertI communication protocol.
    /// <para>Peer can be the ExpertI control application or an ExpertI proxy.</para>
    /// </summary>
    internal class ClassicControlCommunication : IDisposable {

        /// <summary>
        /// Codes are parsed from a single leading character, so ReadMessage can only recognize
        /// codes 0 to 9. It also returns 0 when nothing was read.
        /// </summary>
        internal const int MESSAGE_CODE_NO_VALID_CODE = 0;
        internal const int MESSAGE_CODE_WELCOME = 1;
        internal const int MESSAGE_CODE_CONN_REQUEST = 2;
        internal const int MESSAGE_CODE_REQUEST_DENIED = 3;
        internal const int MESSAGE_CODE_REQUEST_ACCEPT = 4;
        internal const int MESSAGE_CODE_DISCONNECT = 5;
        internal const int MESSAGE_CODE_DISABLED = 6;
        internal const int MESSAGE_CODE_BUSY = 7;
        internal const int MESSAGE_CODE_IMAGE_UPDATE_ACCEPT = 8;

        internal const string MESSAGE_CONN_DENIED = "CDEN";
        internal const string MESSAGE_CONN_ACCEPT = "CACC";
        internal const string MESSAGE_DISCONNECT = "DISC";

        /// <summary>
        /// Prefixes written into the image callup field of a connection request; the IMAGE_PARAM_
        /// keys name the entries read from the caller's NameValueCollection.
        /// </summary>
        internal const string APP_EVENT_PB_PARAM_UID = "UID:";
        internal const string APP_EVENT_PB_PARAM_ANR = "ANR:";
        internal const string APP_EVENT_PB_PARAM_SNR = "SNR:";
        internal const string APP_EVENT_PB_PARAM_PID = "PID:";
        internal const string IMAGE_PARAM_NOPB = "NOPB";
        internal const string IMAGE_PARAM_UID = "UID";
        internal const string IMAGE_PARAM_PATID = "PatientID";
        internal const string IMAGE_PARAM_ACCNR = "AccessionNr";
        internal const string IMAGE_PARAM_SERIESNR = "SeriesNr";

        /// <summary>
        /// The receive buffer is one byte longer than this, so one Receive returns at most 1025
        /// bytes, about 512 UTF-16 characters. ReadMessage decodes only what that single call
        /// returns.
        /// </summary>
        internal const int MAX_RECEIVE_BUFFER_LENGTH = 1024;
        internal const string MESSAGE_TERMINATION_CHAR = "|";

        protected Socket myCommuSocket;
        protected byte[] myReceiveBuffer = new byte[MAX_RECEIVE_BUFFER_LENGTH + 1];

        private static readonly RVTraceDomain myTraceDomain = new RVTraceDomain(typeof(ClassicControlCommunication));

        private int myPortNumber;
        /// <summary>
        /// Volatile so that a Dispose on one thread is seen by calls on another, which test this
        /// flag before using the socket.
        /// </summary>
        private volatile bool myIsDisposed;
        /// <summary>
        /// Its decimal value is appended to the password before hashing. It stays 0 until Connect
        /// succeeds; with SOCKS4 it comes from the proxy reply instead of the socket.
        /// </summary>
        private int myLocalPort;

        /// <summary>
        /// Creates the socket but does not connect it. portNumber is the target port for both
        /// direct and SOCKS4 connections, and the 10 second timeout holds until ReadMessage sets
        /// its own.
        /// </summary>
        internal ClassicControlCommunication(int portNumber) {
            using (var tracer = new RVTrace(myTraceDomain, "ClassicControlCommunication")) {
                myPortNumber = portNumber;
                myCommuSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                myCommuSocket.ReceiveTimeout = 10000;
            }
        }

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The flag is set before the socket is released, so later calls see the object as disposed
        /// instead of reaching a null socket.
        /// </summary>
        protected virtual void Dispose(bool disposing) {
            using (var tracer = new RVTrace(myTraceDomain, "Dispose")) {
                if (disposing) {
                    myIsDisposed = true;
                    if (myCommuSocket != null) {
                        myCommuSocket.Dispose();
                        myCommuSocket = null;
                    }
                }
            }
        }

        internal void Connect(ConnectionInfo connInfo) {
            using (RVTrace tracer = new RVTrace(myTraceDomain, "Connect")) {
                if (myIsDisposed) {
                    tracer.Info("no connect because communication is already disposed");
                    return;
                }
                string ip = connInfo.ServerResolved.Split(@":".ToArray(), 2)[0];
                string socksAddress = connInfo.SocksAddress;
                if (!string.IsNullOrEmpty(socksAddress)) {
                    // A proxy address must look like "40:host:port" and any other non-empty value
                    // is rejected; a null or empty address means a direct connection.
                    if (socksAddress.StartsWith(@"40:", StringComparison.OrdinalIgnoreCase)) {
                        ConnectWithSocks4Protocol(socksAddress, ip);
                    }
                    else {
                        throw new ExpertIException(@"Unsupported socks mode in " + socksAddress);
                    }
                }
                else {
                    myCommuSocket.Connect(ip, myPortNumber);
                    myLocalPort = ((IPEndPoint)myCommuSocket.LocalEndPoint).Port;
                }
                tracer.Info(@"Connected to {0}:{1}", ip, myPortNumber);
            }
        }

        /// <summary>
        /// The split gives ["40", host, port], so the port must be the third field and plain
        /// digits, since NumberStyles.None rejects signs and spaces. targetSvrIPAddr must be IPv4
        /// because exactly four address bytes are copied.
        /// </summary>
        internal void ConnectWithSocks4Protocol(string socksAddress, string targetSvrIPAddr) {
            using(RVTrace tracer=new RVTrace(myTraceDomain, "ConnectWithSocks4Protocol")) {
                string[] socksAddressComponents = socksAddress.Split(new char[] { ':' });
                int socksPortNumber = int.Parse(socksAddressComponents[2], NumberStyles.None, CultureInfo.InvariantCulture);
                myCommuSocket.Connect(socksAddressComponents[1], socksPortNumber);
                byte[] targetSvrIPBytes = IPAddress.Parse(targetSvrIPAddr).GetAddressBytes();
                // SOCKS4 connect request: version 4, command 1, big-endian port, IPv4 address,
                // then a zero byte ending an empty user id. Port 4660 (0x1234) gives bytes 0x12,
                // 0x34.
                byte[] message = new byte[] {
                    4, 1,
                    (byte)((myPortNumber & 0xff00) >> 8), (byte)(myPortNumber & 0xff),
                    targetSvrIPBytes [0], targetSvrIPBytes[1], targetSvrIPBytes[2], targetSvrIPBytes[3],
                    0};
                if (myCommuSocket.Send(message) != message.Length) {
                    tracer.Error(@"Sending socks4 init message failed");
                    throw new ExpertIException(@"Sending socks4 init message failed");
                }
                // The 9-byte request array is reused for the 8-byte SOCKS4 reply. Any other byte
                // count from this one Receive counts as failure.
                if (myCommuSocket.Receive(message) != message.Length - 1) {
                    tracer.Error(@"Reading socks4 init response failed");
                    throw new ExpertIException(@"Reading socks4 init response failed");
                }
                // Byte 1 value 90 is the SOCKS4 code for a granted request.
                if (message[0]!=0 || message[1] !=90) {
                    tracer.Error(@"socks4 connection rejected from proxy server");
                    throw new ExpertIException(@"socks4 connection rejected from proxy server");
                }
                // Reply bytes 2 and 3 are read big-endian, e.g. 0x04, 0xD2 gives 1234.
                myLocalPort = (message[2] << 8) + message[3];
            }
        }

        /// <summary>
        /// Waits at most timeoutMs on one Receive, and the new timeout stays on the socket for
        /// later calls. Returns 0 with a null message when disposed or when Receive returned 0. A
        /// timeout surfaces as the socket's exception, and malformed text as ExpertIException.
        /// </summary>
        internal int ReadMessage(out string message, int timeoutMs) {
            using (RVTrace tracer = new RVTrace(myTraceDomain, "ReadMessage")) {
                if (myIsDisposed) {
                    tracer.Info("no read because communication is already disposed");
                    message = null;
                    return 0;
                }
                myCommuSocket.ReceiveTimeout = timeoutMs;
                int length = myCommuSocket.Receive(myReceiveBuffer);
                tracer.Info(@"Read {0} bytes", length);
                if (length <= 0) {
                    message = null;
                    return 0;
                }

                int messageCode = 0;
                string readMessage = Encoding.Unicode.GetString(myReceiveBuffer, 0, length);
                // Only the first character is parsed, so "4 x|" yields 4 and "12|" yields 1.
                // message keeps that digit and loses every trailing '|'.
                if (string.IsNullOrWhiteSpace(readMessage) || !readMessage.EndsWith(MESSAGE_TERMINATION_CHAR, StringComparison.Ordinal)
                    || !int.TryParse(readMessage.Substring(0, 1), NumberStyles.None, CultureInfo.InvariantCulture, out messageCode)) {
                    tracer.Error(@"Invalid message '{0}' received", RVTrace.SafeRef(readMessage));
                    throw new ExpertIException("Invalid message received, not terminated with message termination character");
                }

                tracer.Info(@"message successfully read, '{0}'", readMessage);
                message = readMessage.TrimEnd(MESSAGE_TERMINATION_CHAR.ToArray());
                return messageCode;
            }
        }

        /// <summary>
        /// Builds "code p1 p2 ...|" and sends it as UTF-16 little-endian. Code 2 with "1", "", "x"
        /// gives "2 1  x|", because empty parameters still add their separating space.
        /// </summary>
        internal void SendMessage(int msgCode, params string[] additionalParameter) {
            using (RVTrace tracer = new RVTrace(myTraceDomain, "SendMessage")) {
                if (myIsDisposed) {
                    tracer.Info("no send because communication is already disposed");
                    return;
                }
                // Any '|' is dropped, not escaped, so a parameter can never end the frame early.
                string additionalParameters = string.Join(@" ", additionalParameter).Replace(MESSAGE_TERMINATION_CHAR, string.Empty); // prevent termination char injection
                string message = string.Format("{0} {1}{2}", msgCode, additionalParameters, MESSAGE_TERMINATION_CHAR);
                tracer.Info(@"sending message '{0}'", RVTrace.SafeRef(message));
                // Encoding.Unicode counts two bytes per char, matching the loop that writes each
                // char low byte first.
                int totalBytes = Encoding.Unicode.GetByteCount(message);
                byte[] messageBytes = new byte[totalBytes];
                int byteIndex = 0;
                foreach (char c in message) {
                    messageBytes[byteIndex++] = (byte)(c & 0xff);
                    messageBytes[byteIndex++] = (byte)((c >> 8) & 0xff);
                }
                int bytesSent = myCommuSocket.Send(messageBytes, SocketFlags.None);
                tracer.Info("{0} bytes required to send, sent {1}", totalBytes, bytesSent);
            }
        }

        /// <summary>
        /// Sends code 2 with these fields in order: quality, view-only flag, password hash, trimmed
        /// user, machine name, NOPB value, image callup text and a final empty field.
        /// imageCallupParameter and connInfo.User must not be null.
        /// </summary>
        internal void SendConnectionRequest(ConnectionInfo connInfo, bool viewOnly, NameValueCollection imageCallupParameter) {
            using (new RVTrace(myTraceDomain, "SendMessage")) {

                // Only VNC quality 12 and 11 are translated, to 1 and 2; every other value, custom
                // numbers included, is sent as 0.
                int vncQuality = 0;
                if (connInfo.VncQuality == 12) {
                    vncQuality = 1;
                }
                if (connInfo.VncQuality == 11) {
                    vncQuality = 2;
                }

                string appEventPBParams = string.Empty;
                if (imageCallupParameter == null) {
                    throw new ArgumentNullException("imageCallupParameter");
                }
                // Callup text is built only when NOPB is exactly "0", using just one key: UID
                // before PatientID before AccessionNr.
                if (imageCallupParameter[IMAGE_PARAM_NOPB] == "0") {
                    if (!string.IsNullOrWhiteSpace(imageCallupParameter[IMAGE_PARAM_UID])) {
                        appEventPBParams += APP_EVENT_PB_PARAM_UID + imageCallupParameter[IMAGE_PARAM_UID];
                    }
                    else if (!string.IsNullOrWhiteSpace(imageCallupParameter[IMAGE_PARAM_PATID])) {
                        appEventPBParams += APP_EVENT_PB_PARAM_PID + imageCallupParameter[IMAGE_PARAM_PATID];
                    }
                    else if (!string.IsNullOrWhiteSpace(imageCallupParameter[IMAGE_PARAM_ACCNR])) {
                        // An accession number with a space is quoted, and a series number is added
                        // only here. AccessionNr "A 17" with SeriesNr "3" gives ANR:"A 17" SNR:3.
                        appEventPBParams += APP_EVENT_PB_PARAM_ANR + ((imageCallupParameter[IMAGE_PARAM_ACCNR].Contains(" ")) ? ("\"" + imageCallupParameter[IMAGE_PARAM_ACCNR] + "\"") : imageCallupParameter[IMAGE_PARAM_ACCNR]);
                        if (!string.IsNullOrWhiteSpace(imageCallupParameter[IMAGE_PARAM_SERIESNR])) {
                            appEventPBParams += " "+APP_EVENT_PB_PARAM_SNR + imageCallupParameter[IMAGE_PARAM_SERIESNR];
                        }
                    }
                }
                SendMessage(MESSAGE_CODE_CONN_REQUEST, // request identifier
                    vncQuality.ToString(), // VNC quality
                    viewOnly ? "1" : "0", // blockInput
                    GetHashCode(connInfo.Password, myLocalPort).TrimStart(), // Password hash
                    connInfo.User.Trim(), // user
                    Environment.MachineName, // server name (will be ignored for Expert.I less-equal V5.2)
                    imageCallupParameter[IMAGE_PARAM_NOPB], // image callup parameters
                    appEventPBParams, // UID:, PID: or ANR: and SNR:
                    string.Empty);
            }
        }

        /// <summary>
        /// Returns the SHA-1 hex text of inputString followed by code in decimal, e.g. "pw" with
        /// 51234 hashes "pw51234". A null inputString concatenates as empty, so only the digits are
        /// hashed.
        /// </summary>
        internal string GetHashCode(string inputString, int code) {
            using (RVTrace tracer = new RVTrace(myTraceDomain, "GetHashCode")) {
                tracer.Info(@"using code {0} for generating hash code", code);
                return ixroza.RemoteAccess.ExpertI.Internal.Security.ExpertISecurity.GetSha1HashCode(inputString + code);
            }
        }

    }
}
