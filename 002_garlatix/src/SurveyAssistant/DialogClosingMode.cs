/*
 * Selects whether a dialog window is hidden or closed when dismissed.
 */
namespace garlatix.SurveyAssistant
{
    public enum DialogClosingMode
    {
        /// <summary>Windowは非表示状態になる</summary>
        Hide,
        /// <summary>Windowを閉じる</summary>
        Close,
    }
}
