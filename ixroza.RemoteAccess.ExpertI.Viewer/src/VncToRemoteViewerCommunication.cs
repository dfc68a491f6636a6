/*
 * Opens a named-pipe server under a random name, publishes its path in an environment variable
 * named by application configuration, and turns messages from one connected peer into desktop
 * bitmaps. EnsureVncViewerCommuChannelCreated creates the pipe once and starts an asynchronous
 * wait. The connect callback then reads a 4-byte header, and each header callback validates it,
 * handles the message and starts the next header read, chaining the reads. A bad header, short
 * read or invalid capture disconnects the peer and ends the chain. Each complete capture is raised
 * as DesktopCaptured on the thread that completed the read.
 */
namespace ixroza.RemoteAccess.ExpertI.Viewer
{
  internal sealed class VncToRemoteViewerCommunication : System.IDisposable
  {
    private static readonly RVTraceDomain myTraceDomain =
      new RVTraceDomain(typeof(VncToRemoteViewerCommunication));

    /// <summary>
    /// Marker bits every header must contain; the header's low 16 bits select the message type.
    /// </summary>
    internal const uint VncToViewerNamedPipeID = 0x5b000000;

    private System.IO.Pipes.NamedPipeServerStream myVncPipe = null;
    /// <summary>
    /// Reused for every header; only one read is outstanding at a time, since each is started from
    /// the previous callback.
    /// </summary>
    private byte[] myVncMsgHeader = new byte[4];

    public void Dispose()
    {
      using (new RVTrace(myTraceDomain, "Dispose"))
      {
        if (myVncPipe != null)
        {
          if (myVncPipe.IsConnected)
          {
            myVncPipe.Disconnect();
          }
          // The stream is always closed, whether or not a client was connected.
          myVncPipe.Close();
          myVncPipe.Dispose();
          myVncPipe = null;
        }
      }
    }

    internal void EnsureVncViewerCommuChannelCreated()
    {
      using (RVTrace trace = new RVTrace(myTraceDomain, "EnsureVncViewerCommuChannelCreated"))
      {
        // Later calls find the pipe and create no second one.
        if (myVncPipe == null)
        {
          System.IO.Pipes.PipeSecurity pipeSecurity = new System.IO.Pipes.PipeSecurity();
          // Grants full control to the account formed from the current domain and user name.
          pipeSecurity.AddAccessRule(new System.IO.Pipes.PipeAccessRule(
            string.Format("{0}\\{1}", System.Environment.UserDomainName, System.Environment.UserName),
            System.IO.Pipes.PipeAccessRights.FullControl,
            System.Security.AccessControl.AccessControlType.Allow));

          string namedPipeEndpoint =
            "ixroza.ExpertI.Viewer.VncChannel" + System.IO.Path.GetFileNameWithoutExtension(System.IO.Path.GetRandomFileName());

          string viewerPipeEnvName =
            (string)RemoteViewerMainForm.GetAppConfigValue<string>("VncViewerNamedPipeEnvironmentName");
          
          trace.Info("creating named pipe '{0}'", namedPipeEndpoint);
          // Sets the full pipe path in this process's environment, which processes it starts
          // afterwards inherit.
          System.Environment.SetEnvironmentVariable(viewerPipeEnvName, @"\\.\pipe\" + namedPipeEndpoint);

          // One instance, byte mode, asynchronous I/O, 1000-byte in and out buffers.
          this.myVncPipe = new System.IO.Pipes.NamedPipeServerStream(
            namedPipeEndpoint,
            System.IO.Pipes.PipeDirection.InOut,
            1,
            System.IO.Pipes.PipeTransmissionMode.Byte,
            System.IO.Pipes.PipeOptions.Asynchronous,
            1000,
            1000,
            pipeSecurity);

          this.myVncPipe.BeginWaitForConnection(
            new System.AsyncCallback(this.OnVncConnectedToNamedPipe),
            this.myVncPipe);

          trace.Info("pipe {0} created, waiting for connections...", namedPipeEndpoint);
        }
      }
    }

    private void OnVncConnectedToNamedPipe(System.IAsyncResult ar)
    {
      using (RVTrace trace = new RVTrace(myTraceDomain, "OnVncConnectedToNamedPipe"))
      {
        // Runs on a thread-pool thread; a wait ended by closing the pipe returns quietly.
        System.IO.Pipes.NamedPipeServerStream pipe = (System.IO.Pipes.NamedPipeServerStream)ar.AsyncState;
        try
        {
          pipe.EndWaitForConnection(ar);
        }
        catch (System.ObjectDisposedException)
        {
          return;
        }

        trace.Info("VNC has connected, begin reading CopyData header ({0} bytes)...", this.myVncMsgHeader.Length);
        // First header read; later ones are started at the end of OnVncSentNamedPipeMessage.
        this.myVncPipe.BeginRead(
          this.myVncMsgHeader,
          0,
          this.myVncMsgHeader.Length,
          new System.AsyncCallback(this.OnVncSentNamedPipeMessage),
          this.myVncPipe);
      }
    }

    private void OnVncSentNamedPipeMessage(System.IAsyncResult ar)
    {
      using (RVTrace trace = new RVTrace(myTraceDomain, "OnVncSentNamedPipeMessage"))
      {
        int readCount = this.myVncPipe.EndRead(ar);

        trace.Info("Data from VNC received, {0} bytes", readCount);

        // Any read other than exactly 4 bytes fails, including 0 when the peer closes.
        if (readCount != this.myVncMsgHeader.Length)
        {
          trace.Error("Unexpected data length from VNC received, ({0} != {1})", readCount, this.myVncMsgHeader.Length);
          this.myVncPipe.Disconnect();
          return;
        }

        uint header = System.BitConverter.ToUInt32(this.myVncMsgHeader, 0);
        // All marker bits must be set, and extra high bits are not rejected; BitConverter uses the
        // machine byte order.
        if ((header & VncToViewerNamedPipeID) != VncToViewerNamedPipeID)
        {
          trace.Error("message doesn't start with expected identification pattern {0}", header);
          this.myVncPipe.Disconnect();
          return;
        }
        
        switch (header & 0x0000ffff)
        {
          case 0x04cd:
            if (!HandleVncDesktopCaptureData())
            {
              this.myVncPipe.Disconnect();
              return;
            }
            break;
          default:
            trace.Error("Unknown message identifier {0} received", header);
            this.myVncPipe.Disconnect();
            return;
        }
      }

      // Reached only after a handled message; every error path returns above, so nothing reads
      // after a disconnect.
      this.myVncPipe.BeginRead(
        this.myVncMsgHeader,
        0,
        this.myVncMsgHeader.Length,
        new System.AsyncCallback(this.OnVncSentNamedPipeMessage),
        this.myVncPipe);
    }

    /// <summary>
    /// Reads the capture header and pixel bytes synchronously inside the read callback and
    /// validates them. If there are subscribers, it builds the bitmap. Returns false on any
    /// mismatch, which makes the caller disconnect.
    /// </summary>
    private bool HandleVncDesktopCaptureData()
    {
      using (RVTrace trace = new RVTrace(myTraceDomain, "HandleVncDesktopCaptureData"))
      {
        // 1+1+2+6*4 = 28 bytes with default sequential layout.
        byte[] messageBytes = new byte[rfbRequestDesktopCaptureMsg.SizeOf];

        // Taken from a single Read; fewer bytes fail rather than being retried.
        int readCount = this.myVncPipe.Read(messageBytes, 0, messageBytes.Length);
        if (readCount != messageBytes.Length)
        {
          trace.Error("Unexpected DesktopCaptureMsg length from VNC received, ({0} != {1})", readCount, messageBytes.Length);
          return false;
        }

        var message = rfbRequestDesktopCaptureMsg.FromByteStream(messageBytes);

        trace.Info("DesktopCaptureData received, {0}", message);

        // Computed in long so width*height*4 cannot overflow; 1920x1080 allows at most 8,294,400
        // bytes. A zero length passes and copies nothing.
        if (message.width <= 0 ||
            message.height <= 0 ||
            message.imageLength < 0 ||
            message.imageLength > (long)message.width * message.height * 4)
        {
          trace.Error("Illegal desktop capture dimensions received, {0}", message);
          return false;
        }

        byte[] imageData = new byte[message.imageLength];

        // Reads repeat until all bytes arrived; end of stream before that is treated as an
        // error.
        readCount = 0;
        while (readCount < message.imageLength)
        {
          int chunk = this.myVncPipe.Read(imageData, readCount, message.imageLength - readCount);
          if (chunk <= 0)
          {
            break;
          }
          readCount += chunk;
        }
        if (readCount != message.imageLength)
        {
          trace.Error("Illegal desktop capture pixel data read, ({0} != {1})", readCount, message.imageLength);
          return false;
        }

        // The local copy stays non-null if a handler unsubscribes mid-call. Without subscribers,
        // the pixel bytes are still consumed, so the next header read starts at the right place.
        System.EventHandler<DesktopCapturedEventArgs> capturedDesktop = this.DesktopCaptured;
        if (capturedDesktop != null)
        {
          DesktopCapturedEventArgs args = new DesktopCapturedEventArgs();
          args.ScaleFactor = message.scaleFactor;
          args.DesktopImage = new System.Drawing.Bitmap(
            message.width,
            message.height,
            System.Drawing.Imaging.PixelFormat.Format32bppRgb);
          // Bytes are copied straight into the locked buffer, so they must already follow the
          // bitmap's stride at 4 bytes per pixel.
          var desktopData =
            args.DesktopImage.LockBits(
              new System.Drawing.Rectangle(0, 0, message.width, message.height),
              System.Drawing.Imaging.ImageLockMode.WriteOnly,
              System.Drawing.Imaging.PixelFormat.Format32bppRgb);

          // Abs covers bottom-up bitmaps with negative stride; the check keeps Marshal.Copy inside
          // the locked buffer.
          if ((long)System.Math.Abs(desktopData.Stride) * message.height < message.imageLength)
          {
            args.DesktopImage.UnlockBits(desktopData);
            args.DesktopImage.Dispose();
            trace.Error("Desktop capture pixel data exceeds bitmap size, {0}", message);
            return false;
          }

          System.Runtime.InteropServices.Marshal.Copy(imageData, 0, desktopData.Scan0, message.imageLength);
          args.DesktopImage.UnlockBits(desktopData);

          // The handler receives the bitmap, which is not disposed here.
          capturedDesktop(this, args);
        }
      }

      return true;
    }

    internal class DesktopCapturedEventArgs : System.EventArgs
    {
      internal System.Drawing.Bitmap DesktopImage { get; set; }

      internal int ScaleFactor { get; set; }
    }

    internal event System.EventHandler<DesktopCapturedEventArgs> DesktopCaptured;

    /// <summary>
    /// FromByteStream fills type, scaleFactor, width, height and imageLength from offsets 0, 1, 4,
    /// 8 and 12, and leaves the padding fields zero.
    /// </summary>
    internal struct rfbRequestDesktopCaptureMsg
    {
      internal byte type;
      internal byte scaleFactor;     /* scaling factor to set */
      internal short pad;		  /* alignment */
      internal int width;
      internal int height;
      internal int imageLength; /* length of the following byte array */
      internal uint pad2;        /* alignment */
      internal uint pad3;
      internal uint pad4;

      internal static rfbRequestDesktopCaptureMsg FromByteStream(byte[] stream)
      {
        rfbRequestDesktopCaptureMsg msg = new rfbRequestDesktopCaptureMsg();
        msg.type = stream[0];
        msg.scaleFactor = stream[1];
        msg.width = System.BitConverter.ToInt32(stream, 4);
        msg.height = System.BitConverter.ToInt32(stream, 8);
        msg.imageLength = System.BitConverter.ToInt32(stream, 12);
        return msg;
      }

      internal static int SizeOf
      {
        get { return System.Runtime.InteropServices.Marshal.SizeOf(typeof(rfbRequestDesktopCaptureMsg)); }
      }

      public override string ToString()
      {
        return string.Format("{0}x{1} ScaleFactor {2} ImageLength {3}", this.width, this.height, this.scaleFactor, this.imageLength);
      }
    }
  }
}
