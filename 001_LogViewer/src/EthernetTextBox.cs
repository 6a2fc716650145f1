/*
 * Shows "**" in gray as a placeholder while the box is empty, clears it with black text on focus,
 * and puts it back when focus leaves an empty box.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace LogViewer
{
	/// <summary>
	/// TextBox that shows "**" in gray while it is empty.
	/// </summary>
	public class EthernetTextBox : TextBox
	{
		public EthernetTextBox()
		{
			SetDefault();
		}

		public void SetDefault()
		{
			Text = "**";
			ForeColor = Color.Gray;
		}

		protected override void OnGotFocus(EventArgs e)
		{
			// Only the exact placeholder is cleared, so text the user typed stays when focus
			// returns.
			if( string.Compare(Text, "**")==0 )
			{
				Text = "";
			}
			ForeColor = Color.Black;
			
			base.OnGotFocus (e);
		}

		protected override void OnLostFocus(EventArgs e)
		{
			if( TextLength <= 0 )
			{
				SetDefault();
			}

			base.OnLostFocus (e);
		}
	}
}
