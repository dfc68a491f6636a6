using System;
using System.Globalization;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace ixroza.RemoteAccess.ExpertI
{
	/// <summary>
	/// Traces entering and leaving a method, with its duration, in a trace domain.
	/// </summary>
	internal sealed class RVTrace : IDisposable
	{
		private readonly string myMethodName;
		private readonly RVTraceDomain myTraceDomain;
		private readonly Stopwatch myWatch;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="traceDomain">Domain</param>
		/// <param name="methodName">Method name</param>
		internal RVTrace(RVTraceDomain traceDomain, [CallerMemberName] string methodName = null)
		{
			if (RVTraceDomain.TraceOn)
			{
				myWatch = Stopwatch.StartNew();
				myTraceDomain = traceDomain;
				myMethodName = methodName;
				myTraceDomain.WriteTrace(myMethodName, "#*[ entering", string.Empty);
			}
		}

		/// <summary>
		/// See <see cref="IDisposable"/>.
		/// </summary>
		public void Dispose()
		{
			if (myTraceDomain != null)
			{
				myTraceDomain.WriteTrace(myMethodName, "#*] leaving ", string.Format(CultureInfo.InvariantCulture, "duration {0} ms", myWatch.ElapsedMilliseconds));
			}
		}

		/// <summary>
		/// Writes a formatted info traceout.
		/// </summary>
		/// <param name="format">Formatted traceout</param>
		/// <param name="args">The params.</param>
		public void Info(string format, params object[] args)
		{
			Info(string.Format(CultureInfo.InvariantCulture, format, args));
		}

		/// <summary>
		/// Writes a info traceout.
		/// </summary>
		/// <param name="message">The message.</param>
		public void Info(string message)
		{
			if (myTraceDomain != null)
			{
				myTraceDomain.WriteTrace(myMethodName, "#** Info    ", message);
			}
		}

		/// <summary>
		/// Writes a formatted error traceout.
		/// </summary>
		/// <param name="format">Formatted traceout</param>
		/// <param name="args">The params.</param>
		public void Error(string format, params object[] args)
		{
			Error(string.Format(CultureInfo.InvariantCulture, format, args));
		}

		/// <summary>
		/// Writes an error traceout.
		/// </summary>
		/// <param name="message">The message.</param>
		public void Error(string message)
		{
			if (myTraceDomain != null)
			{
				myTraceDomain.WriteTrace(myMethodName, "#** Error   ", message);
			}
		}

		/// <summary>
		/// Writes an error traceout.
		/// </summary>
		/// <param name="exception">The exception.</param>
		public void Error(Exception exception)
		{
			if (myTraceDomain != null)
			{
				myTraceDomain.WriteTrace(myMethodName, "#** Error   ", exception.ToString());
			}
		}

		/// <summary>
		/// To be used to make a reference formattable without exception in case it is null.
		/// </summary>
		/// <param name="obj">A reference</param>
		/// <returns>Either reference or <see cref="string"/> "(null)".</returns>
		internal static object SafeRef(object obj)
		{
			return obj ?? "(null)";
		}
	}
}
