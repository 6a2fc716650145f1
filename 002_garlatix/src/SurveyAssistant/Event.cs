using System.Windows;

using garlatix.SurveyAssistant.Contents;
using garlatix.SurveyAssistant.Data;

namespace garlatix.SurveyAssistant
{
    /// <summary>Access Point の情報を表示する一覧画面にてOn/OffのVisibilityを切り替えた時のイベント処理です。</summary>
    /// <param name="sender">イベントを検知したオブジェクトです。</param>
    /// <param name="newValue">変更後の Visibility の状態です。</param>
    public delegate void ChangeAllItemVisibilityHandler(object sender, bool newValue);

    /// <summary>表示ページの変更</summary>
    public enum ViewTypes
    {
        /// <summary>指定なし</summary>
        NonSelect,
        /// <summary>グラフ一覧表示</summary>
        GraphSingle,
        /// <summary>線グラフ一覧</summary>
        GraphLine,
        /// <summary>3Dグラフ</summary>
        Graph3D,
        /// <summary>マップ</summary>
        Map
    }
}
