namespace garlatix.SurveyAssistant {
	using System;
	using System.CodeDom.Compiler;
	using System.Diagnostics;
	using System.Diagnostics.CodeAnalysis;
	using System.Globalization;
	using System.IO;
	using System.IO.Pipes;
	using System.Linq;
	using System.Runtime.InteropServices;
	using System.Runtime.Remoting;
	using System.Runtime.Remoting.Channels;
	using System.Runtime.Remoting.Channels.Ipc;
	using System.Runtime.Remoting.Messaging;
	using System.Security.AccessControl;
	using System.Security.Principal;
	using System.Threading;
	using System.Windows;
	using System.Windows.Markup;
	using System.Windows.Threading;
	using garlatix.SurveyAssistant;
using garlatix.SurveyAssistant.Data;

	public class App :
		Application {
		private const string uniqueName = @"Global\GARLATIX_SURVEY_ASSISTANT";
        private const string localName = @"Local\GARLATIX_SURVEY_ASSISTANT";
        private const int SW_RESTORE = 9;
		private static System.Threading.Mutex _mutex = null;
        private static System.Threading.Mutex _localMutex = null;
        private MainWindowPresenter _mainPresenter;
		private int _maxDeviceCnt;
        private uint _pid;
        private System.Runtime.Remoting.Channels.Ipc.IpcServerChannel _serverChannel;

        private delegate void IpcMessageHandler();
        private class IpcMessage : System.MarshalByRefObject
        {
            public Dispatcher Dispatcher { get; private set; }
            public IpcMessageHandler MessageHandler { get; private set; }
            public IpcMessage(Dispatcher dispatcher, IpcMessageHandler handler)
            {
                Dispatcher = dispatcher;
                MessageHandler = handler;
            }
            public void InvokeHandler()
            {
                Dispatcher.BeginInvoke(MessageHandler);
            }
            public override object InitializeLifetimeService()
            {
                return null;
            }
        }

        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        private static extern bool ShowWindowAsync(IntPtr hWnd, int nCmdShow);

        [DllImport("user32.dll")]
        private static extern bool IsIconic(IntPtr hWnd);

        [DllImport("user32.dll")]
        private static extern int GetWindowThreadProcessId(IntPtr hWnd, IntPtr ProcessId);

        [DllImport("user32.dll")]
        private static extern IntPtr GetForegroundWindow();

        [DllImport("user32.dll")]
        private static extern bool AttachThreadInput(int idAttach, int idAttachTo, bool fAttach);
		#region Initialization
		
		private bool AnalyzeArgs(string[] args) {
			string targetPipe = null;
			uint pid = 0;
			int maxDeviceCnt = -1;

			if (args == null || args.Length == 0) {
				return false;
			}
			foreach (string arg in args) {
				string option = arg.Substring(0, 2).ToUpper();

				switch (option) {
					case "-S":	// Source
						targetPipe = arg.Substring(2);
						break;
					case "-P":	// PID
						string pidStr = arg.Substring(2);
						if (!uint.TryParse(pidStr, out pid))
						{
							return false;
						}
						if (!Enum.IsDefined(typeof(DataManager.ProductId), pid))
						{
							return false;
						}
						break;
					case "-N":	// Num Nodes
						string numStr = arg.Substring( 2 );
						if (!int.TryParse(numStr, out maxDeviceCnt))
						{
							return false;
						}
						break;
					case "-L":	// Language
						string languageCode = arg.Substring( 2 ); 
						try
						{
							CultureInfo culture = new CultureInfo(languageCode);
							Thread.CurrentThread.CurrentCulture = culture;
							Thread.CurrentThread.CurrentUICulture = culture;

							FrameworkElement.LanguageProperty.OverrideMetadata( typeof( FrameworkElement ), new FrameworkPropertyMetadata( XmlLanguage.GetLanguage( culture.IetfLanguageTag )));
						}
						catch (Exception ex)
						{
							System.Diagnostics.Trace.WriteLine(ex.Message);
						}
						break;
					case "-D":	// Debug Mode	
						{	// for Debug
							var newMode = DebugLog.DebugMode.None;
							var trimmed = arg.Substring( 2 ).ToUpper();
							if (trimmed.Contains("LOG"))
							{
								newMode |= DebugLog.DebugMode.File;
							}
							if (trimmed.Contains("OUT"))
							{
								newMode |= DebugLog.DebugMode.Debugger;
							}
							DebugLog.Start(newMode);
						}
						break;
					default:
						break;
				}
			}
			DebugLog.Output("args:{0}", string.Join( " ", args ));
			if (maxDeviceCnt < 0)
			{
				return false;
			}
			if (targetPipe == null)
			{
				return false;
			}
			if (pid == 0)
			{
				return false;
			}

			_maxDeviceCnt = maxDeviceCnt;
			_pid = pid;
			DebugLog.Output("Call from {0}", targetPipe);

			return true;
		}
		
		private void SetResourceDictionary()
		{
			var ver = Environment.OSVersion.Version;
			if (ver.Major < 6)	// < Vista
			{	// error
				throw new System.Exception();
			}

			String culture = Thread.CurrentThread.CurrentUICulture.Name;

			ResourceDictionary coreDic = new ResourceDictionary();
			ResourceDictionary dic = new ResourceDictionary();
			if (ver.Major == 6 && ver.Minor <= 1)
			{	// Win7or-
				coreDic.Source = new Uri( "/PresentationFramework.Aero, Version=4.0.0.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35, ProcessorArchitecture=MSIL;component/themes/Aero.NormalColor.xaml", UriKind.Relative );
				if (culture == "ja-JP")
				{
					dic.Source = new Uri("/SurveyAssistant;component/ResourceDictionary/win7_ja_jp.xaml", UriKind.Relative);
				}
				else if (culture == "zh-CN")
				{
					dic.Source = new Uri("/SurveyAssistant;component/ResourceDictionary/win8_zh_cn.xaml", UriKind.Relative);
				}
				else
				{
					dic.Source = new Uri("/SurveyAssistant;component/ResourceDictionary/win7_en_us.xaml", UriKind.Relative);
				}
			}
			else
			{	// Win8-
				coreDic.Source = new Uri( "/PresentationFramework.Aero2, Version=4.0.0.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35;component/themes/aero2.normalcolor.xaml", UriKind.Relative );
				if (culture == "ja-JP")
				{
					dic.Source = new Uri("/SurveyAssistant;component/ResourceDictionary/win8_ja_jp.xaml", UriKind.Relative);
				}
				else if (culture == "zh-CN")
				{
					dic.Source = new Uri("/SurveyAssistant;component/ResourceDictionary/win8_zh_cn.xaml", UriKind.Relative);
				}
				else
				{
					dic.Source = new Uri("/SurveyAssistant;component/ResourceDictionary/win8_en_us.xaml", UriKind.Relative);
				}
			}
			Application.Current.Resources.MergedDictionaries.Add(coreDic);
			Application.Current.Resources.MergedDictionaries.Add(dic);
		}
		
		protected override void OnStartup( System.Windows.StartupEventArgs e ) {
			Dispatcher.UnhandledException += OnDispatcherUnhandledException;
			var pipeName = string.Format( @"{0}-{1}", localName, Environment.UserName );
			var rule = new MutexAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null), MutexRights.FullControl, AccessControlType.Allow);
			MutexSecurity mutexSecurity = new MutexSecurity();
			mutexSecurity.AddAccessRule(rule);
			
			// mutex
			bool hasHandle = false;
			_mutex = new System.Threading.Mutex( false, uniqueName, out hasHandle, mutexSecurity );
			_localMutex = new System.Threading.Mutex( false, localName, out hasHandle, mutexSecurity );

			if (!_localMutex.WaitOne(0, false)) {
				// Call from already exists
				var clientChannel = new System.Runtime.Remoting.Channels.Ipc.IpcClientChannel();
				System.Runtime.Remoting.Channels.ChannelServices.RegisterChannel(clientChannel, true);

				var messageUrl = string.Format( @"ipc://{0}/Message", pipeName );
				var ipcMes = RemotingServices.Connect(typeof(IpcMessage), messageUrl) as IpcMessage;
				if (ipcMes != null)
				{
					ipcMes.InvokeHandler();
				}
				_mutex.Close();
				_mutex = null;
                _localMutex.Close();
		        _localMutex = null;
				Shutdown();
				return;
			}

			if (!AnalyzeArgs(e.Args)) { // failed to initialize
				Shutdown();
				return;
			}
			// Ready to Start
			DebugLog.Output("Start Survey Assistant");

			SetResourceDictionary();

            _serverChannel = new IpcServerChannel(pipeName);
            ChannelServices.RegisterChannel(_serverChannel, true);

            IpcMessage ipcMessage = new IpcMessage(Dispatcher, () =>
            {
                System.Diagnostics.Process cur = System.Diagnostics.Process.GetCurrentProcess();
                WakeupWindow(cur.MainWindowHandle);
            });
            RemotingServices.Marshal(ipcMessage, @"Message");
			
			var mgr = DataManager.GetInstance();
			if (mgr == null) // cannot initialize
			{
				DebugLog.Output("Failed DataManager initialization");
                throw new System.Exception();
			}
            System.Console.WriteLine("Demo Mode {0}", AmcSettings.IsDemoMode);
			mgr.SetMaxDeviceNum( _maxDeviceCnt );
			if (!mgr.SetProductId(_pid))
			{
				DebugLog.Output("Failed wrong arguments"); 
				throw new System.Exception();
			}
			_mainPresenter = new MainWindowPresenter();
			_mainPresenter.ShowWindow();
		}

		protected override void OnExit( System.Windows.ExitEventArgs e ) {
            if (_serverChannel != null)
            {
                ChannelServices.UnregisterChannel(_serverChannel);
                _serverChannel = null;
            }
		    if (_mutex != null)
			{
                try
                {
				    _mutex.ReleaseMutex();
                }
                catch
                {
                    // メインスレッド以外で ReleaseMutex を実施すると、例外が発生する
                }
                _mutex.Close();
                _mutex = null;
			}
		    if (_localMutex != null)
            {
                try
                {
                    _localMutex.ReleaseMutex();
                    _localMutex.Close();
                }
                catch
                {
                    // メインスレッド以外で ReleaseMutex を実施すると、例外が発生する
                }
                _localMutex = null;
            }
		}
		
		private void OnDispatcherUnhandledException( object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e ) {
			string message = string.Format( "An unhandled exception occurred: {0}" , e.Exception.Message);
			DebugLog.Output("An unhandled exception occurred:{0}", e.Exception.Message );
			DebugLog.Output("place:{0}", e.Exception.StackTrace );
			MessageBox.Show( message, "Error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error );
			e.Handled = true;
			Shutdown( -1 );
		}
		#endregion

		public static void WakeupWindow(IntPtr hWnd)
        {
            if (IsIconic(hWnd))
			{
                ShowWindowAsync(hWnd, SW_RESTORE);
            }
            int foreID, appID;
            foreID = GetWindowThreadProcessId(GetForegroundWindow(), IntPtr.Zero);
            appID = GetWindowThreadProcessId(hWnd, IntPtr.Zero);
            AttachThreadInput(appID, foreID, true);
            SetForegroundWindow(hWnd);
            AttachThreadInput(appID, foreID, false);
        }

		[STAThread]
		[DebuggerNonUserCode]
		[GeneratedCode( "PresentationBuildTasks", "4.0.0.0" )]
		public static void Main() {
            var app = new App();
			app.Run();
		}
	}
}
