/*
 * Captures an exception and the name of the thread that created the logger, so one of the DoLog
 * methods can later write it from a separate logging thread while still reporting the caller's
 * thread name.
 */
using System;
using System.Diagnostics;
using System.Threading;
using RenmeRa.WCF;

namespace RenmeRa.CoreUtil.Trace
{
	internal class ExceptionLogger
	{
		private readonly Exception _ex;
		private readonly ActivityLogger _activityLogger;
		private readonly string _callerThreadName;
		private readonly StackTrace _stackTrace;

		public ExceptionLogger(Exception ex)
		{
			_ex = ex;
			// Read here, on the creating thread, because the DoLog methods run on another thread
			// whose name would differ.
			_callerThreadName = Thread.CurrentThread.Name;
			_stackTrace = new StackTrace(ex);
		}

		public ExceptionLogger(Exception ex, ActivityLogger activityLogger)
		{
			_ex = ex;
			_activityLogger = activityLogger;
			_callerThreadName = Thread.CurrentThread.Name;
			_stackTrace = new StackTrace(ex);
		}

		public void DoLogInformation()
		{
			TraceUtil.TraceInformationFromThread(_callerThreadName, "An exception occured: {0}", _ex);
		}

		public void DoLogWarning()
		{
			TraceUtil.TraceWarningFromThread(_callerThreadName, "An exception occured: {0}", _ex);
		}

		public void DoLogError()
		{
			TraceUtil.TraceErrorFromThread(_callerThreadName, "An exception occured: {0}", _ex);
		}

		/// <summary>
		/// Works only on a logger built with the second constructor, since the first leaves
		/// _activityLogger null.
		/// </summary>
		public void DoLogActivity()
		{
			_activityLogger.LogActivity(LogActivityType.CynevanError, "An exception occured: {0}", _ex);
		}
	}
}
