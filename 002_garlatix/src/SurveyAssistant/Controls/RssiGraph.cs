/*
 * Defines what an item must expose to be drawn in the RSSI graph (signal level, identifiers,
 * read-only channel and width, brush and a settable visibility) and two enums selecting the
 * graph's view mode and drawing style.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Controls;
using System.Windows.Media.Effects;

using garlatix.SurveyAssistant.Data;

namespace garlatix.SurveyAssistant.Controls
{
    /// <summary>
    /// RSSIグラフに表示するデータ
    /// </summary>
    public interface IRssiGraphData
    {
        /// <summary>RSSI [%]</summary>
        int Rssi { get; set; }

        /// <summary>SSID</summary>
        string SSID { get; set; }

        /// <summary>BSSID</summary>
        string BSSID { get; set; }

        /// <summary>チャンネル</summary>
        int Channel { get; }

        /// <summary>チャンネル幅</summary>
        int ChannelWidth { get; }

        /// <summary>描画色</summary>
        Brush DisplayBrush { get; }

        /// <summary>表示</summary>
        Visibility Visibility { get; set; }
    }

    /// <summary>
    /// 表示モード
    /// </summary>
    public enum RssiViewMode
    {
        /// <summary>指定なし</summary>
        NoSelect,
        /// <summary>サマリー</summary>
        Summary,
        /// <summary>詳細</summary>
        Detail
    }

    /// <summary>
    /// Selects how RSSI data is drawn: as a flat plane, as a line, or filled in.
    /// </summary>
    public enum RssiDisplayMode
    {
        /// <summary>水平面</summary>
        Plane,
        /// <summary>線</summary>
        Line,
        /// <summary>中塗り</summary>
        Solid,
    }
}
