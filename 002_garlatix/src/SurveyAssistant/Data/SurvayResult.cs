using System;
using System.Net.Sockets;
using System.Net.NetworkInformation;

namespace garlatix.SurveyAssistant.Data
{
    /// <summary>エラー発生時のイベントハンドラです</summary>
    public delegate void ErrorOccurredEventHandler();

    /// <summary>イベントハンドラのデリゲートです。スキャン結果を格納したScanDataの情報を受け取る時に、使用します。デバイスの探索時にイベント処理を行います</summary>
    /// <param name="scanData">スキャン結果</param>
    public delegate void ScanDataUpdatedEventHandler(ScanData scanData);

    /// <summary>ビーコンがタイムアウトしたことを通知するイベントハンドラです。デバイスとの接続が切れた時にイベント処理を行います</summary>
    /// <param name="ethAddr">接続が切れた端末のMACアドレス</param>
    /// <param name="errno">エラーコード</param>
    public delegate void DeviceErrorEventHandler(byte[] ethAddr, int errno);

    /// <summary>監視完了時のイベントハンドラです</summary>
    public delegate void MonitoringCompletedEventHandler();

    /// <summary>デバイス一覧の更新処理時のイベントハンドラです。デバイスの探索時にイベント処理を行います</summary>
    /// <param name="device">検知したデバイス</param>
    public delegate void DeviceUpdatedHandler(Device device);

    /// <summary>デバイスを検出した時のイベントハンドラです</summary>
    /// <param name="ethAddr">検出したデバイスのMACアドレス</param>
    public delegate void DeviceFoundEventHandler(byte[] ethAddr);

    /// <summary>アンケート処理が完了した時に呼ばれる処理です。アンケート結果の集計時にイベント処理を行います</summary>
    public delegate void SurveyCollectionCompletedEventHandler();

    /// <summary>アンケート処理で必要なファイル保存後に呼ばれる処理です。アンケート結果の集計時にイベント処理を行います</summary>
    public delegate void SurveyCollectionStartEventHandler();

    /// <summary>アンケート処理中、アンケート用端末から情報を受け取った時に行う処理です。アンケート結果の集計時にイベント処理を行います</summary>
    /// <param name="ethAddr">アンケート対象の端末のMACアドレス</param>
    /// <param name="errCode">アンケート用端末の応答</param>
    /// <param name="tagCode">アンケート用端末から受け取った情報</param>
    public delegate void SurveyDataReceivedEventHandler(byte[] ethAddr, int errCode, int tagCode);

    /// <summary>サービス監視中に、異常を検知した時に行う処理です</summary>
    public delegate void ServiceErrorOccurredEventHandler();

    /// <summary>
    /// 見つけたデバイスの種類
    /// </summary>
    [Flags]
    public enum SmpProductCategory
    {
        /// <summary>印刷サーバー</summary>
        PrintServer = 0x01,

        /// <summary>テレコン</summary>
        DeviceServer = 0x02,

        /// <summary>NetDA</summary>
        NetDA = 0x04,

        /// <summary>アクセスポイント</summary>
        AccessPoint = 0x08,

        /// <summary>Bridge</summary>
        Bridge = 0x10,

        /// <summary>MDS</summary>
        MDS = 0x20,
    }
}
