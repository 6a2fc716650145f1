/*
 * Runs the viewer as one instance per session, so a second launch raises the running window and
 * exits. Otherwise it reads two-character command-line switches to start debug logging, set the
 * culture, set the model flag and get the log folder. It then runs MainForm on that folder, so the
 * culture and IsEmodel are already set when the form loads.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Globalization;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace LogViewer
{
	static class Program
	{
		class NativeMethods
		{
			public const int SW_SHOW = 5;
			public const int SW_RESTORE = 9;

			public delegate int EnumerateWindowsCallback(IntPtr hWnd, int lParam);

			[DllImport("USER32.DLL" , EntryPoint = "EnumWindows")]
			public extern static int EnumWindows(EnumerateWindowsCallback lpEnumFunc, int lParam);
			[DllImport("USER32.DLL" , EntryPoint = "GetWindowTextW", CharSet = CharSet.Unicode)]
			public extern static int GetWindowText( IntPtr hWnd, System.Text.StringBuilder lpString, int nMaxCount );
			[DllImport("USER32.DLL" , EntryPoint = "GetWindowThreadProcessId")]
			public extern static uint GetWindowThreadProcessId(IntPtr hWnd, out uint procId);
			[DllImport("USER32.DLL" , EntryPoint = "IsZoomed")]
			public extern static bool IsZoomed(IntPtr hWnd);
			[DllImport("USER32.DLL" , EntryPoint = "SetForegroundWindow")]
			public extern static bool SetForegroundWindow(IntPtr hWnd);
			[DllImport("USER32.DLL", EntryPoint = "ShowWindowAsync")]
			public extern static bool ShowWindowAsync(IntPtr hWnd, int nCmdShow);
		}

		private const string uniqueName = @"Global\AMC_LOG_VIEWER";
		private const string localName = @"Local\AMC_LOG_VIEWER";
		/// <summary>
		/// Static fields keep both mutexes referenced for the life of the process.
		/// </summary>
		static Mutex _mutex;
		static Mutex _localMutex;
		/// <summary>
		/// Set by a -P switch; a product id not listed in Check_Args leaves it false.
		/// </summary>
		public static bool IsEmodel = false;

		/// <summary>
		// ID of APG32-P
		/// </summary>
		private const int PID_STANDARD = 826;

		/// <summary>
		// ID of APG258-P
		/// </summary>
		private const int PID_EMODEL = 461;

		/// <summary>
		// ID of APG5XX-P
		/// </summary>
		private const int PID_PROFESSIONAL = 728;

		/// <summary>
		// ID of APG256-WW
		/// </summary>
		private const int PID_WW = 476;

		/// <summary>
		/// アプリケーションのメイン エントリ ポイントです。
		/// </summary>
		[STAThread]
		static void Main(string[] args)
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);

			// Grants the world SID full control so that processes under other accounts can open
			// the same named mutexes.
			MutexAccessRule rule = new MutexAccessRule(
				new SecurityIdentifier(WellKnownSidType.WorldSid, null),
				MutexRights.FullControl,
				AccessControlType.Allow
				);

			MutexSecurity security = new MutexSecurity();
			security.AddAccessRule(rule);

			bool createdNew;
			_mutex = new Mutex( false, uniqueName, out createdNew, security );
			_localMutex = new Mutex( false, localName, out createdNew, security );

			// Only the session-local mutex is tested. With a zero timeout, WaitOne returns false
			// at once when another process in this session owns it, and this instance then
			// releases its handles, raises that process's window and exits.
			if( _localMutex.WaitOne( 0, false ) == false )
			{
				_mutex.Close();
				_mutex = null;
				_localMutex.Close();
				_localMutex = null;

				Process ps = GetLogViewerProcess();
				if( ps != null ) SetForeGround( ps.MainWindowHandle );

				return;
			}

			// Check_Args fills filePath from the -R switch; without a valid -R the program logs
			// and exits before any window appears.
			string filePath = "";
			if( !Check_Args( args, ref filePath ) )
			{
				DebugLog.Output( "Invalid args!!" );
				DebugLog.Output( "---------------end    {0}---------------\r\n\r\n", DateTime.Now );
				return;
			}

			DebugLog.Output( "Application start" );
			Application.Run( new MainForm( filePath ) );
		}

		private static Process GetLogViewerProcess()
		{
			Process me = Process.GetCurrentProcess();
			int myId = me.Id;

			foreach( Process ps in Process.GetProcessesByName( me.ProcessName ) )
			{
				if( ps.Id == myId ) continue;

				// A matching process name is not enough: the executable path must also match,
				// compared without regard to case, so a copy in another folder is not picked.
				if( string.Compare( ps.MainModule.FileName, me.MainModule.FileName, true ) == 0 ) return ps;
			}

			return null;
		}

		private static void SetForeGround( IntPtr hWnd )
		{
			// A maximized window gets SW_SHOW so it stays maximized; otherwise SW_RESTORE brings a
			// minimized window back to normal size.
			if( NativeMethods.IsZoomed( hWnd ) ) NativeMethods.ShowWindowAsync( hWnd, NativeMethods.SW_SHOW );
			else NativeMethods.ShowWindowAsync( hWnd, NativeMethods.SW_RESTORE );

			NativeMethods.SetForegroundWindow( hWnd );
		}

		/// <summary>
		/// Check command line argumets
		/// </summary>
		/// <param name="args">command line argumets</param>
		/// <returns>argument of log folder</returns>
		private static bool Check_Args( string[] args, ref string filePath )
		{
			bool hasLogFolder = false;

			// A first pass handles -D before the other switches so that the debug log is already
			// running when they write to it, and it records every argument.
			foreach( var str in args )
			{
				if( ArgHeader_Compare( str, "-D" ) )
				{
					DebugLog.Start( DebugLog.CheckArgument( str ) );
					DebugLog.Output( "---------------start {0}---------------", DateTime.Now );
					for( int i=0; i<args.Count(); ++i )
					{
						DebugLog.Output( "arg[{0}] = {1}", i, args[i] );
					}
				}
			}

			foreach( string arg in args )
			{
				// Any -R naming a folder that does not exist fails the whole parse at once; with
				// several valid ones, the last sets filePath.
				if( ArgHeader_Compare( arg, "-R" ) )
				{
					if( Check_LogFolder( arg, ref filePath ) == false ) return false;
					hasLogFolder = true;
				}
				else if( ArgHeader_Compare( arg, "-L" ) )
				{
					Check_Language( arg );
				}
				else if( ArgHeader_Compare( arg, "-P" ) )
				{
					// For example, -P461 and -P476 set IsEmodel true, -P826 and -P728 set it
					// false, and any other value leaves the flag as it was.
					switch ( Check_ProductId( arg ) )
					{
						case PID_STANDARD:
						case PID_PROFESSIONAL:
							IsEmodel = false;
							break;
							
						case PID_EMODEL:
						case PID_WW:
							IsEmodel = true;
							break;

						default:
							break;
					}
				}
			}

			// Returns false when no -R switch was given, even if everything else parsed.
			return hasLogFolder;
		}

		private static int Check_ProductId( string arg )
		{
			// Drops the two-character switch, for example "-P461" gives 461; an empty or non-numeric
			// value gives 0, which matches no product.
			int id;
			int.TryParse( arg.Remove(0, 2), out id );
			return id;
		}

		/// <summary>
		/// check log folder of command line argument
		/// </summary>
		/// <param name="arg">command line argument</param>
		/// <returns>file path of command line argument</returns>
		private static bool Check_LogFolder( string arg, ref string filePath )
		{
			// The text after the two-character switch is the path, so "-RC:\logs" gives "C:\logs",
			// and it must name an existing directory.
			filePath = arg.Remove( 0, 2 );
			DebugLog.Output( "File Path = {0}", filePath );

			if( Directory.Exists( filePath ) == false )
			{
				DebugLog.Output( "{0} is not exists", filePath );

				return false;
			}

			return true;
		}

		/// <summary>
		/// check language argument
		/// </summary>
		/// <param name="arg">command line argument</param>
		/// <returns>Language of command line argument</returns>
		private static void Check_Language( string arg )
		{
			string lang = arg.Remove( 0, 2 );

			DebugLog.Output( "Language = {0}", lang );

			try
			{
				// An unknown culture name makes this constructor throw; the error is logged and
				// the culture and fonts stay as they were.
				CultureInfo culture = new CultureInfo( lang );
				CultureInfo.DefaultThreadCurrentCulture = culture;
				CultureInfo.DefaultThreadCurrentUICulture = culture;
				FontSetter.SetCulture( lang );
			}
			catch( Exception e )
			{
				DebugLog.Output( e.Message );
				return;
			}
		}

		/// <summary>
		/// Check debugMode argument
		/// </summary>
		/// <param name="arg">command line argument</param>
		/// <param name="debugMode">argument of debug mode</param>
		private static void Check_DebugMessage( string arg, ref string debugMode )
		{
			debugMode = arg.Remove( 0, 2 );
		}

		/// <summary>
		/// 先頭のarg文字を比較します。
		/// </summary>
		/// <param name="arg"></param>
		/// <param name="str"></param>
		/// <returns></returns>
		private static bool ArgHeader_Compare( string arg, string str )
		{
			// Compares the first two characters without regard to case, so "-r" matches "-R"; a
			// shorter argument matches nothing.
			if( arg.Length >= 2 && string.Compare( arg.Substring( 0, 2 ), str, true ) == 0 )
			{
				return true;
			}

			return false;
		}
	}
}
