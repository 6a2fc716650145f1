using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace LogViewer
{
	/// <summary>
	/// Make TextBox shown circumstances of no text.
	/// </summary>
	public class ORTextBox : TextBox
	{
		private string cue;

		/// <summary>
		/// Get/Set Text shown circumstances of no input.
		/// </summary>
		public string Cue
		{
			get { return this.cue; }
			set
			{
				this.cue = value;
				UpdateCue();
			}
		}

		/// <summary>
		/// EM_SETCUEBANNER needs a native handle. A Cue set before the handle existed, or before
		/// the handle was recreated, is applied here.
		/// </summary>
		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);

			UpdateCue();
		}

		/// <summary>
		/// Update cue.
		/// </summary>
		private void UpdateCue()
		{
			// A null cue sends nothing, so an existing banner stays as it is. Only Windows has the
			// user32 cue banner; elsewhere (Mono) the box simply shows no cue.
			if (this.IsHandleCreated && cue != null && Environment.OSVersion.Platform == PlatformID.Win32NT)
			{
				// A wParam of 1 keeps the cue visible while the box has focus, until text is
				// entered.
				NativeMethods.SendMessage(Handle, NativeMethods.EM_SETCUEBANNER, (IntPtr) 1, cue);
			}
		}

		static class NativeMethods
		{
			internal const uint EM_SETCUEBANNER = 0x1501;

			[DllImport("user32.dll", CharSet=CharSet.Unicode)]
			public static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, [MarshalAs(UnmanagedType.LPWStr)] string lParam);

		}
	}
}
