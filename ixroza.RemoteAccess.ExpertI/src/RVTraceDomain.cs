using System;
using System.Globalization;
using System.IO;
using System.Threading;

namespace ixroza.RemoteAccess.ExpertI
{
	/// <summary>
	/// Trace sink of one type. <see cref="TraceConfig"/> switches tracing on:
	/// "file &lt;prefix&gt;" writes to &lt;prefix&gt;.log in the temp folder (a prefix holding a folder is taken as given),
	/// "stdout &lt;prefix&gt;" writes to the console; each line carries the prefix.
	/// </summary>
	public sealed class RVTraceDomain
	{
		private static readonly object myLock = new object();
		private static TextWriter myWriter;
		private static string myPrefix;
		private readonly string myName;

		public RVTraceDomain(Type type)
		{
			myName = type.Name;
		}

		public static bool TraceOn
		{
			get { return myWriter != null; }
		}

		public static string TraceConfig
		{
			set
			{
				lock (myLock)
				{
					if (myWriter != null && myWriter != Console.Out)
						myWriter.Dispose();
					myWriter = null;
					string[] parts = (value ?? string.Empty).Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
					if (parts.Length == 0)
						return;
					myPrefix = parts.Length > 1 ? parts[1].Trim() : "RVTrace";
					if (string.Equals(parts[0], "stdout", StringComparison.OrdinalIgnoreCase))
					{
						myWriter = Console.Out;
					}
					else if (string.Equals(parts[0], "file", StringComparison.OrdinalIgnoreCase))
					{
						string file = Path.Combine(Path.GetTempPath(), myPrefix + ".log");
						myWriter = new StreamWriter(new FileStream(file, FileMode.Append, FileAccess.Write, FileShare.ReadWrite)) { AutoFlush = true };
						myPrefix = Path.GetFileName(myPrefix);
					}
				}
			}
		}

		public void WriteTrace(string method, string marker, string msg)
		{
			lock (myLock)
			{
				if (myWriter == null)
					return;
				myWriter.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0:yyyy-MM-dd HH:mm:ss.fff} {1} [{2}] {3} {4}.{5} {6}",
					DateTime.Now, myPrefix, Thread.CurrentThread.ManagedThreadId, marker, myName, method, msg));
			}
		}
	}
}
