/*
 * Writes timestamped, thread-tagged and indented lines to System.Diagnostics.Trace, keeping a
 * separate indent level for each thread name in a shared dictionary. The level setters rebuild a
 * cached indentation string, which every trace call inserts between the thread name and the
 * message. The exception overloads hand the exception to an ExceptionLogger and return at once,
 * leaving the writing to a new thread. That thread looks up its own indentation entry, not the
 * caller's.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using System.Threading;
using RenmeRa.WCF;

namespace RenmeRa.CoreUtil.Trace
{
	internal static class TraceUtil
	{
		/// <summary>
		/// A plain dictionary, locked on itself, read and written from the calling thread and the
		/// exception logging threads.
		/// </summary>
		private static readonly Dictionary<string, IndentInformation> IndentInformations;

		/// <summary>
		/// Setting IndentLevel here already creates the dictionary entry for whichever thread first
		/// touches the class.
		/// </summary>
		static TraceUtil()
		{
			IndentInformations = new Dictionary<string, IndentInformation>();
			IndentLevel = 0;
			IndentItem = "  ";
		}

		public static string IndentItem { get; set; }

		private static string CurrentThreadName
		{
			get
			{
				// Threads without a name all map to String.Empty and so share one indentation
				// entry.
				return Thread.CurrentThread.Name ?? String.Empty;
			}
		}

		// Internal classes for holding Indent information taht is thread specific.
		internal class IndentInformation
		{
			private int _level;
			public IndentInformation(int level = 0)
			{
				Level = level;
			}

			public int Level
			{
				get
				{
					return _level;
				}
				set
				{
					// Negative and unchanged values are ignored. At level 0, set by the
					// constructor, IndentationString is therefore never built and stays null,
					// which String.Format prints as nothing.
					if (value >= 0 && value != _level)
					{
						_level = value;
						// Update the indentation string when the level numver changes
						StringBuilder indentBuilder = new StringBuilder();
						// For example, level 3 with IndentItem "  " gives six spaces; a later
						// change to IndentItem only affects entries whose level changes
						// afterwards.
						for (int i = 0; i < _level; i++)
						{
							indentBuilder.Append(IndentItem);
						}
						IndentationString = indentBuilder.ToString();
					}
				}
			}

			public string IndentationString { get; set; }
		}

		private static IndentInformation CurrentThreadIndentInformation
		{
			get
			{
				string currentThreadName = CurrentThreadName;
				IndentInformation indentInfo;
				// Lookup and insert happen under one lock so two threads cannot add the same key;
				// the returned entry itself is then used outside the lock.
				lock (IndentInformations)
				{
					if (!IndentInformations.TryGetValue(currentThreadName, out indentInfo))
					{
						indentInfo = new IndentInformation();
						IndentInformations[currentThreadName] = indentInfo;
					}
				}
				return indentInfo;
			}
		}

		/// <summary>
		/// The current indent level for the current thread.
		/// </summary>
		public static int IndentLevel
		{
			get
			{
				return CurrentThreadIndentInformation.Level;
			}
			set
			{
				if (value < 0)
				{
					return;
				}
				// The entry is the one the dictionary holds for this thread, so setting its level
				// is enough.
				CurrentThreadIndentInformation.Level = value;
			}
		}

		/// <summary>
		/// Gets the indent string
		/// </summary>
		public static string Indentation
		{
			get
			{
				return CurrentThreadIndentInformation.IndentationString;
			}
		}

		public static void Indent()
		{
			IndentLevel++;
		}

		/// <summary>
		/// Indents one level now; the returned scope puts the level back when disposed.
		/// </summary>
		public static IDisposable TraceIndent()
		{
			return new TraceIndenter();
		}

		public static void Unindent()
		{
			// Stops at zero, so extra Unindent calls leave the level at 0.
			if (IndentLevel > 0)
			{
				IndentLevel--;
			}
		}

		public static void TraceInformation(string format, params object[] arguments)
		{
			// With no arguments the format is printed as is, so a message containing braces such
			// as "{0}" is not parsed.
			System.Diagnostics.Trace.TraceInformation(
				"{0:MM/dd/yyyy hh:mm:ss.fff tt} [{1}]:{2} {3}",
				DateTime.Now,
				Thread.CurrentThread.Name,
				Indentation,
				(arguments.Length == 0) ? format : String.Format(format, arguments));
		}

		/// <summary>
		/// Same as TraceInformation, but the line is tagged with a given thread name, for logging
		/// on behalf of another thread.
		/// </summary>
		public static void TraceInformationFromThread(string threadName, string format, params object[] arguments)
		{
			System.Diagnostics.Trace.TraceInformation(
				"{0:MM/dd/yyyy hh:mm:ss.fff tt} [{1}]:{2} {3}",
				DateTime.Now,
				threadName,
				Indentation,
				(arguments.Length == 0) ? format : String.Format(format, arguments));
		}

		public static void TraceInformation(Exception ex)
		{
			ExceptionLogger exceptionLogger = new ExceptionLogger(ex);
			Thread exceptionLogThread = new Thread(exceptionLogger.DoLogInformation);
			// Resource text produced on the new thread while formatting the exception follows
			// en-US, whatever the caller's UI culture is.
			exceptionLogThread.CurrentUICulture = new CultureInfo("en-US");
			// The thread is not joined, so the caller continues at once and the order of this line
			// against the caller's later traces is not fixed.
			exceptionLogThread.Start();
		}

		public static void TraceWarning(string format, params object[] arguments)
		{
			System.Diagnostics.Trace.TraceWarning(
				"{0:MM/dd/yyyy hh:mm:ss.fff tt} [{1}]:{2} {3}",
				DateTime.Now,
				Thread.CurrentThread.Name,
				Indentation,
				(arguments.Length == 0) ? format : String.Format(format, arguments));
		}

		public static void TraceWarningFromThread(string threadName, string format, params object[] arguments)
		{
			System.Diagnostics.Trace.TraceWarning(
				"{0:MM/dd/yyyy hh:mm:ss.fff tt} [{1}]:{2} {3}",
				DateTime.Now,
				threadName,
				Indentation,
				(arguments.Length == 0) ? format : String.Format(format, arguments));
		}

		public static void TraceWarning(Exception ex)
		{
			ExceptionLogger exceptionLogger = new ExceptionLogger(ex);
			Thread exceptionLogThread = new Thread(exceptionLogger.DoLogWarning);
			exceptionLogThread.CurrentUICulture = new CultureInfo("en-US");
			exceptionLogThread.Start();
		}

		public static void TraceError(string format, params object[] arguments)
		{
			System.Diagnostics.Trace.TraceError(
				"{0:MM/dd/yyyy hh:mm:ss.fff tt} [{1}]:{2} {3}",
				DateTime.Now,
				Thread.CurrentThread.Name,
				Indentation,
				(arguments.Length == 0) ? format : String.Format(format, arguments));
		}

		public static void TraceErrorFromThread(string threadName, string format, params object[] arguments)
		{
			System.Diagnostics.Trace.TraceError(
				"{0:MM/dd/yyyy hh:mm:ss.fff tt} [{1}]:{2} {3}",
				DateTime.Now,
				threadName,
				Indentation,
				(arguments.Length == 0) ? format : String.Format(format, arguments));
		}

		public static void TraceError(Exception ex)
		{
			ExceptionLogger exceptionLogger = new ExceptionLogger(ex);
			Thread exceptionLogThread = new Thread(exceptionLogger.DoLogError);
			exceptionLogThread.CurrentUICulture = new CultureInfo("en-US");
			exceptionLogThread.Start();
		}

		public static void LogActivityException(Exception ex, ActivityLogger activityLogger)
		{
			ExceptionLogger exceptionLogger = new ExceptionLogger(ex, activityLogger);
			Thread exceptionLogThread = new Thread(exceptionLogger.DoLogActivity);
			exceptionLogThread.CurrentUICulture = new CultureInfo("en-US");
			exceptionLogThread.Start();
		}
	}
}
