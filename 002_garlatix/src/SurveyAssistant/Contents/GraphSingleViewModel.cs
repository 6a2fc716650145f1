using garlatix.SurveyAssistant.Controls;
using garlatix.SurveyAssistant.Data;

namespace garlatix.SurveyAssistant.Contents
{
    /// <summary>
    /// Graph画面ビューモデルクラス
    /// </summary>
    public class GraphSingleViewModel : SingleMachineViewModel
    {
        /// <summary>
        /// graph画面のビューモデル
        /// </summary>
        public GraphSingleViewModel()
        {
        }
    }
}
