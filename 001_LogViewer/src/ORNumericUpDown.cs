using System;
using System.Windows.Forms;

namespace LogViewer
{
	/// <summary>
	/// ORNumericUpDown の概要の説明です。
	/// </summary>
	public class ORNumericUpDown : NumericUpDown
	{
		public ORNumericUpDown()
		{
		}

		protected override void OnKeyPress(System.Windows.Forms.KeyPressEventArgs e)
		{
			// Once the text has two or more characters, a further digit is swallowed.
			// Control keys such as Backspace are below '0' and still get through.
			if( ( ( e.KeyChar >= '0' ) && ( e.KeyChar <= '9' ) ) && ( Text.Length >= 2 ) )
			{
				e.Handled = true;
			}
			else
			{
				e.Handled = false;
			}

			base.OnKeyPress (e);
		}

		protected override void OnTextChanged(EventArgs e)
		{
			// Raises ValueChanged on every edit, with null event args, so handlers see typed input
			// before it is committed.
			OnValueChanged(null);
			base.OnTextChanged (e);
		}

		protected override void OnLostFocus(System.EventArgs e)
		{
			// Empty text on leaving is replaced by the current Value.
			if( string.IsNullOrEmpty( this.Text ) ) this.Text = this.Value.ToString();
			base.OnLostFocus (e);
		}
	}
}
