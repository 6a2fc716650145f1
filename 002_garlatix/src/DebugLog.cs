/*
 * Writes timestamped debug lines to a per-program text file, to the trace listeners, or to both.
 * The choice comes from a mode that is usually read from a "-D" argument by CheckArgument. Start
 * must run before Output has any effect. The writer and the trace flag are static, so every caller
 * in the process shares one log.
 */
namespace garlatix {
	using System;
	using System.Diagnostics;
	using System.IO;

	public class DebugLog {
		/// <summary>
		/// Relative folder placed under the drive root of the executable. For example, an
		/// executable at C:\apps\x.exe logs to C:\garlatix\AMC Manager\Plugin\x.txt.
		/// </summary>
		private static readonly string OutputPath	= Path.Combine( "garlatix", "AMC Manager", "Plugin" );

		[Flags]
		public enum DebugMode {
			None = 0,
			File = 1,
			Debugger = 16
		}

		/// <summary>
		/// Stays null unless Start opened the file successfully; Output tests it to decide whether
		/// to write to the file.
		/// </summary>
		private static StreamWriter writer = null;
		private static bool doTrace = false;


		public static DebugMode CurrentMode { get; set; } = DebugMode.None;

		private DebugLog() {
			writer = null;
			doTrace = false;
		}

		/// <summary>
		/// Reads a "-D" argument: LOG in it selects File, OUT selects Debugger, case-insensitively.
		/// </summary>
		public static DebugMode CheckArgument( string arg ) {
			var mode = DebugMode.None;
			// The arg must be at least two characters long, or Substring throws. "-Dlogout"
			// becomes "LOGOUT", which contains both words, so the result is File|Debugger (17).
			var trimmed = arg.Substring( 2 ).ToUpper();
			if (trimmed.Contains( "LOG" )) {
				mode |= DebugMode.File;
			}
			if (trimmed.Contains( "OUT" )) {
				mode |= DebugMode.Debugger;
			}
			return mode;
		}

		public static bool Start( DebugMode mode ) {
			CurrentMode = mode;
			if (mode == DebugMode.None) {
				return false;
			}
			if ((mode & DebugMode.File) == DebugMode.File) {
				string pathRoot = null;
				string fullpath = null;
				try {
					pathRoot = Path.GetPathRoot( System.Windows.Forms.Application.ExecutablePath );
					// Plain concatenation works because a drive root such as "C:\" already ends
					// with a separator.
					string dir = string.Format( @"{0}{1}", pathRoot, OutputPath ); 
					Directory.CreateDirectory( dir );
					// Named after the program, e.g. SurveyAssistant.txt or LogViewer.txt.
					fullpath = Path.Combine( dir, Path.GetFileNameWithoutExtension( System.Windows.Forms.Application.ExecutablePath ) + ".txt" );
					// The true argument opens the file in append mode, so each run adds to the
					// earlier log.
					writer = new StreamWriter( fullpath, true );
				}
				catch(Exception ex) {
					Trace.WriteLine(string.Format("Debug Start Error : {0}", ex.ToString()));
				}
				// When opening fails, only the trace gets a message. Start still returns true and
				// Output skips the file.
				if (writer == null) {
					Trace.WriteLine(string.Format("Start Debug Log Error at {0} ({1} {2})", fullpath, pathRoot, OutputPath));
				}
			}
			if ((mode & DebugMode.Debugger) == DebugMode.Debugger) {
				doTrace = true;
			}
			return true;
		}

		public static void Output( string format, params object[] args ) {
			if (writer == null && !doTrace) {
				return;
			}
			var stampedFormat = DateTime.Now.ToString() + ":" + format;
			if (writer != null) {
				writer.WriteLine( stampedFormat, args );
				// Each line is flushed at once, so the file stays current even if the process ends
				// abruptly.
				writer.Flush();
			}
			if (doTrace) {
				Trace.WriteLine( string.Format(stampedFormat, args) );
			}
		}
	}
}
