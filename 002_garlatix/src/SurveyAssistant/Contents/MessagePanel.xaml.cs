/*
 * Shows a status message with a system icon in a user control that stays hidden until there is
 * something to report. Four dependency properties drive it. Status picks most messages, Band
 * refines the per-band scanned states, and DefaultMessage with DefaultIcon give the text and icon
 * shown while Status is Default. Each property's change callback reads the other properties'
 * current values. It then either hides the panel or hands a chosen text and icon to
 * SetIconAndMessage, which fills the label and image and makes the panel visible.
 */
using System.Windows;
using System.Windows.Controls;
using System.Drawing;
using System.Windows.Media.Imaging;
using WpfMedia = System.Windows.Media;

namespace garlatix.SurveyAssistant.Contents {
    /// <summary>
    /// MessagePanel.xaml の相互作用ロジック
    /// </summary>
    public partial class MessagePanel : UserControl {

        /// <summary>
        /// 端末ステータスを表す表示属性を設定する
        /// </summary>
        public garlatix.SurveyAssistant.Data.Device.DeviceStatus Status {
            set { 
                SetValue(StatusProperty, value); 
            }
            get {
                return (garlatix.SurveyAssistant.Data.Device.DeviceStatus)GetValue(StatusProperty);
            }
        }

        /// <summary>
        /// Registered with Default as its starting value. WPF calls StatusChanged only when the
        /// value really changes, so a panel whose Status never leaves Default gets its message
        /// through DefaultMessageChanged or DefaultIconChanged instead.
        /// </summary>
        public static readonly DependencyProperty StatusProperty =
            DependencyProperty.Register("Status", typeof(garlatix.SurveyAssistant.Data.Device.DeviceStatus),
            typeof(MessagePanel), new PropertyMetadata(garlatix.SurveyAssistant.Data.Device.DeviceStatus.Default, StatusChanged));

        /// <summary>
        /// スキャンの帯域帯の設定を反映する
        /// </summary>
        public BandMode Band {
            set {
                SetValue( BandProperty, value );
            }
            get {
                return (BandMode)GetValue( BandProperty );
            }
        }

        /// <summary>
        /// Starts at NoSelect, for which BandChanged does nothing. Only Band24G and Band5G alter
        /// the panel, and only while Status is one of the scanned states.
        /// </summary>
        public static readonly DependencyProperty BandProperty =
            DependencyProperty.Register( "Band", typeof( BandMode ),
            typeof( MessagePanel ), new PropertyMetadata( BandMode.NoSelect, BandChanged ) );

        /// <summary>
        /// Text shown while Status is Default; a null or empty string hides the panel rather than
        /// showing a blank message.
        /// </summary>
        public string DefaultMessage {
            set {
                SetValue( DefaultMessageProperty, value );
            }
            get {
                return (string)GetValue( DefaultMessageProperty );
            }
        }

        /// <summary>
        /// Starts as the empty string, so a new panel has no default message and stays hidden.
        /// </summary>
        public static readonly DependencyProperty DefaultMessageProperty =
            DependencyProperty.Register( "DefaultMessage", typeof( string ),
            typeof( MessagePanel ), new PropertyMetadata( "", DefaultMessageChanged ) );

        /// <summary>
        /// Picks which system icon goes with DefaultMessage; any value outside the three enum
        /// members gets the error icon.
        /// </summary>
        public MessagePanelIcons DefaultIcon {
            set {
                SetValue( DefaultIconProperty, value );
            }
            get {
                return (MessagePanelIcons)GetValue( DefaultIconProperty );
            }
        }
        /// <summary>
        /// Starts at Error, so a default message set without an icon appears with the error icon.
        /// </summary>
        public static readonly DependencyProperty DefaultIconProperty =
            DependencyProperty.Register( "DefaultIcon", typeof( MessagePanelIcons ),
            typeof( MessagePanel ), new PropertyMetadata( MessagePanelIcons.Error, DefaultIconChanged ) );

        public MessagePanel() {
            InitializeComponent();
            // Hidden from the start, because Status begins at Default and WPF runs no change
            // callback for a starting value.
            this.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// メッセージを設定し、表示する
        /// </summary>
        /// <param name="instance">更新対象のメッセージパネルインスタンス</param>
        /// <param name="message">表示メッセージ文字列</param>
        /// <param name="icon">表示アイコン</param>
        private static void SetIconAndMessage( MessagePanel instance, string message, Icon icon ) {
            // The method is static because it is called from the static change callbacks, so the
            // named XAML elements are taken from the given instance.
            var iconImage = instance.Icon;
            var messageLabel = instance.Message;

            // メッセージテキストを作成
            messageLabel.Content = message;
            // This is the only place that makes the panel visible; each callback path that shows
            // something goes through here.
            instance.Visibility = Visibility.Visible;

            // アイコンを作成
            using( Bitmap bmp = icon.ToBitmap() ) {
                BitmapSource source = System.Windows.Interop.Imaging.CreateBitmapSourceFromHIcon( icon.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions() );
                iconImage.Source = source;
                // The Image is sized to the bitmap's pixel width and height and given
                // nearest-neighbour scaling with aliased edges, so the small system icon is drawn
                // at its own pixel size without smoothing.
                iconImage.Height = bmp.Height;
                iconImage.Width = bmp.Width;
                iconImage.SetValue( WpfMedia.RenderOptions.BitmapScalingModeProperty, WpfMedia.BitmapScalingMode.NearestNeighbor );
                iconImage.SetValue( WpfMedia.RenderOptions.EdgeModeProperty, WpfMedia.EdgeMode.Aliased );
            }
        }

        /// <summary>
        /// Checks a band switch against the current Status. A scan with data only on the other band
        /// gets the no-data-on-band notice, and a scan covering the selected band hides the panel.
        /// Any other status or band leaves the panel as it is. For example, with Status
        /// ScannedBand5 and Band changed to Band24G, the information icon and
        /// StatusMessage_NoDataOnBand are shown.
        /// </summary>
        private static void BandChanged( object sender, DependencyPropertyChangedEventArgs e ) {
            // A sender that is not a MessagePanel makes the callback do nothing.
            var instance = sender as MessagePanel;
            if( instance == null ){ 
                return;
            }

            string message = null;
            Icon icon = null;

            switch( (BandMode)e.NewValue ) {
            case BandMode.Band24G:
                if( instance.Status == Data.Device.DeviceStatus.ScannedBand5 ) {
                    icon = SystemIcons.Information;
                    message = Properties.Resources.StatusMessage_NoDataOnBand;
                    // Only this branch breaks out to SetIconAndMessage; every other status falls
                    // to the return below and leaves the panel unchanged unless it was just
                    // hidden.
                    break;

                } else if( instance.Status == Data.Device.DeviceStatus.ScannedBand24
                    || instance.Status == Data.Device.DeviceStatus.Scanned ) {
                    instance.Visibility = Visibility.Hidden;
                }
                return;
            // Mirror of the Band24G case with the two scanned-band statuses swapped.
            case BandMode.Band5G:
                if( instance.Status == Data.Device.DeviceStatus.ScannedBand24 ) {
                    icon = SystemIcons.Information;
                    message = Properties.Resources.StatusMessage_NoDataOnBand;
                    break;

                } else if( instance.Status == Data.Device.DeviceStatus.ScannedBand5
                    || instance.Status == Data.Device.DeviceStatus.Scanned ) {
                    instance.Visibility = Visibility.Hidden;
                }
                return;
            // NoSelect and any other band value make no change, so a notice shown for an earlier
            // band selection stays on screen.
            default:
                return;
            }

            SetIconAndMessage( instance, message, icon );
        }
        
        /// <summary>
        /// デバイスのステータス変更イベントコールバック
        /// </summary>
        /// <param name="sender">コントロールインスタンス</param>
        /// <param name="e">イベント引数</param>
        private static void StatusChanged( object sender, DependencyPropertyChangedEventArgs e ) {
            var instance = sender as MessagePanel;
            if( instance == null ) {
                return;
            }

            string message = null;
            Icon icon = null;

            // Each case either sets an icon and a message and breaks to SetIconAndMessage, or
            // hides the panel and returns. The error icon goes with DeviceError, NoData and
            // NetworkError, and the warning icon with WirelessOff and UnSupportChannel. The
            // information icon goes with Updating, NotMonitor, WaitScan and the no-data-on-band
            // notice.
            switch ( (Data.Device.DeviceStatus)e.NewValue ) {
                case garlatix.SurveyAssistant.Data.Device.DeviceStatus.DeviceError:
                    // デバイスエラー
                    icon = SystemIcons.Error;
                    message = Properties.Resources.StatusMessage_DeviceError;
                    break;
                case garlatix.SurveyAssistant.Data.Device.DeviceStatus.NoData:
                    // データ無し
                    icon = SystemIcons.Error;
                    message = Properties.Resources.StatusMessage_NotGetSacnData;
                    break;
                case garlatix.SurveyAssistant.Data.Device.DeviceStatus.Updating:
                    // 更新中
                    icon = SystemIcons.Information;
                    message = Properties.Resources.StatusMessage_Refreshing;
                    break;
                case garlatix.SurveyAssistant.Data.Device.DeviceStatus.WirelessOff:
                    // 無線機能無効
                    icon = SystemIcons.Warning;
                    message = Properties.Resources.StatusMessage_WirelessOff;
                    break;
                case garlatix.SurveyAssistant.Data.Device.DeviceStatus.UnSupportChannel:
                    // 非サポートチャンネルスキャン
                    icon = SystemIcons.Warning;
                    message = Properties.Resources.StatusMessage_UnSupportCh;
                    break;
                case garlatix.SurveyAssistant.Data.Device.DeviceStatus.NotMonitor:
                    // 非監視対象
                    icon = SystemIcons.Information;
                    message = Properties.Resources.StatusMessage_NotMonitor;
                    break;
                case garlatix.SurveyAssistant.Data.Device.DeviceStatus.WaitScan:
                    // 発見からログインまで
                    icon = SystemIcons.Information;
                    message = Properties.Resources.StatusMessage_OnlyFound;
                    break;
                // Scanned hides the panel whatever Band is set to.
                case garlatix.SurveyAssistant.Data.Device.DeviceStatus.Scanned:
                    // スキャン済み
                    instance.Visibility = Visibility.Hidden;
                    return;

                case garlatix.SurveyAssistant.Data.Device.DeviceStatus.ScannedBand24:
                    // Only Band5G gives the notice here; Band24G, NoSelect and any other band hide
                    // the panel. For example, Status ScannedBand24 with Band at Band5G shows the
                    // information icon and StatusMessage_NoDataOnBand.
                    if( instance.Band == BandMode.Band5G ) {
                        icon = SystemIcons.Information;
                        message = Properties.Resources.StatusMessage_NoDataOnBand;
                        break;
                    } else {
                        instance.Visibility = Visibility.Hidden;
                    }
                    return;

                case garlatix.SurveyAssistant.Data.Device.DeviceStatus.ScannedBand5:
                    // Mirror of the ScannedBand24 case: only Band24G gives the no-data notice.
                    if( instance.Band == BandMode.Band24G ) {
                        icon = SystemIcons.Information;
                        message = Properties.Resources.StatusMessage_NoDataOnBand;
                        break;
                    } else {
                        instance.Visibility = Visibility.Hidden;
                    }
                    return;
                
                case garlatix.SurveyAssistant.Data.Device.DeviceStatus.NetworkError:
                    // ネットワークエラー
                    icon = SystemIcons.Error;
                    message = Properties.Resources.StatusMessage_NotFound;
                    break;

                // Default shows the caller-supplied DefaultMessage and DefaultIcon; an unknown
                // icon value falls back to Error. An empty default message hides the panel, as in
                // the two default callbacks below.
                case garlatix.SurveyAssistant.Data.Device.DeviceStatus.Default:
                    if( string.IsNullOrEmpty( instance.DefaultMessage ) ) {
                        instance.Visibility = Visibility.Hidden;
                        return;
                    }
                    switch( instance.DefaultIcon ) {
                    case MessagePanelIcons.Error:
                        icon = SystemIcons.Error;
                        break;
                    case MessagePanelIcons.Warning:
                        icon = SystemIcons.Warning;
                        break;
                    case MessagePanelIcons.Information:
                        icon = SystemIcons.Information;
                        break;
                    default:
                        icon = SystemIcons.Error;
                        break;
                    }
                    message = instance.DefaultMessage;
                    break;

                // Any DeviceStatus value without its own case hides the panel, so no earlier
                // message is left showing for it.
                default:
                    instance.Visibility = Visibility.Hidden;
                    return;

            }

            // Reached only from cases that set both icon and message, so neither is null here.
            SetIconAndMessage( instance, message, icon );
        }

        /// <summary>
        /// Takes the text from the event's new value rather than from the property, and combines it
        /// with the current DefaultIcon.
        /// </summary>
        private static void DefaultMessageChanged( object sender, DependencyPropertyChangedEventArgs e ) {
            var instance = sender as MessagePanel;
            if( instance == null ) {
                return;
            }
            // A new default message is applied only while Status is Default; any other status
            // keeps its own message, or keeps the panel hidden.
            if( instance.Visibility != Visibility.Visible || instance.Status != garlatix.SurveyAssistant.Data.Device.DeviceStatus.Scanned ) {
                if( instance.Status != Data.Device.DeviceStatus.Default ) {
                    return;
                }
                if( string.IsNullOrEmpty( (string)e.NewValue ) ) {
                    instance.Visibility = Visibility.Hidden;
                } else {
                    Icon icon;
                    switch( instance.DefaultIcon ) {
                    case MessagePanelIcons.Error:
                        icon = SystemIcons.Error;
                        break;
                    case MessagePanelIcons.Warning:
                        icon = SystemIcons.Warning;
                        break;
                    case MessagePanelIcons.Information:
                        icon = SystemIcons.Information;
                        break;
                    default:
                        icon = SystemIcons.Error;
                        break;
                    }
                    // The empty check above has already rejected null, so the text passed here is
                    // a non-empty string.
                    SetIconAndMessage( instance, e.NewValue as string, icon );
                }
            }
        }

        /// <summary>
        /// Mirror of DefaultMessageChanged with the roles swapped. The icon comes from the event's
        /// new value, and the text from the current DefaultMessage, which must be non-empty for the
        /// panel to show.
        /// </summary>
        private static void DefaultIconChanged( object sender, DependencyPropertyChangedEventArgs e ) {
            var instance = sender as MessagePanel;
            if( instance == null ) {
                return;
            }
            // Same guard as DefaultMessageChanged: the default icon is shown only while Status is
            // Default.
            if( instance.Visibility != Visibility.Visible || instance.Status != garlatix.SurveyAssistant.Data.Device.DeviceStatus.Scanned ) {
                if( instance.Status != Data.Device.DeviceStatus.Default ) {
                    return;
                }
                if( string.IsNullOrEmpty( instance.DefaultMessage ) ) {
                    instance.Visibility = Visibility.Hidden;
                } else {
                    Icon icon;
                    switch( (MessagePanelIcons)e.NewValue ) {
                    case MessagePanelIcons.Error:
                        icon = SystemIcons.Error;
                        break;
                    case MessagePanelIcons.Warning:
                        icon = SystemIcons.Warning;
                        break;
                    case MessagePanelIcons.Information:
                        icon = SystemIcons.Information;
                        break;
                    default:
                        icon = SystemIcons.Error;
                        break;
                    }
                    SetIconAndMessage( instance, instance.DefaultMessage, icon );
                }
            }
        }

        /// <summary>
        /// Each member maps to the SystemIcons entry of the same name in the callbacks; any other
        /// value maps to Error.
        /// </summary>
        public enum MessagePanelIcons : int {
            Error,
            Warning,
            Information,
        }
    }
}
