using System;
using System.Windows;
using System.Windows.Controls;

namespace garlatix.SurveyAssistant
{
    /// <summary>
    /// ダイアログ基底クラス
    /// </summary>
    public class Dialog : Window
    {
        /// <summary>
        /// Attached property with a default of Hide. In that mode, the title-bar close button
        /// hides the window instead of closing it.
        /// </summary>
        public static readonly DependencyProperty ClosingModeProperty = DependencyProperty.RegisterAttached("ClosingMode", typeof(DialogClosingMode), typeof(Dialog), new PropertyMetadata(DialogClosingMode.Hide));

        public static void SetClosingMode(DependencyObject dp, DialogClosingMode value)
        {
            dp.SetValue(ClosingModeProperty, value);
        }

        public static DialogClosingMode GetClosingMode(DependencyObject dp)
        {
            return (DialogClosingMode)dp.GetValue(ClosingModeProperty);
        }

        private bool _closed;           // 自分で Close を処理したフラグ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Dialog()
        {
            DynamicResourceExtension bgExtension = new DynamicResourceExtension(SystemColors.MenuBarBrushKey);

            // A dynamic resource is used so the background follows changes to the system menu bar
            // color.
            this.SetValue(Control.BackgroundProperty, bgExtension.ProvideValue(new ValueProvider()));
            ShowInTaskbar = false;
            Closing += this.OnClosing;
        }

        /// <summary>
        /// 画面生成
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSourceInitialized(EventArgs e)
        {
            CaptionBoxesHelper.RemoveIcon(this);
        }

        /// <summary>
        /// This hides Window.Close, so it only runs when called through a Dialog-typed reference; a
        /// call through Window still goes to OnClosing and gets hidden.
        /// </summary>
        public new void Close()
        {
            _closed = true;
            // Unhooks the handler and sets the flag so this close is not cancelled and turned into
            // a hide.
            Closing -= this.OnClosing;
            base.Close();
        }

        /// <summary>
        /// クローズ通知（デフォルトは Hide する）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void OnClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (_closed) {
                return;
            }

            // Any other mode lets the close go ahead normally.
            if (GetClosingMode(this) == DialogClosingMode.Hide) {
                e.Cancel = true;
                Hide();
            }
        }
    }
}
