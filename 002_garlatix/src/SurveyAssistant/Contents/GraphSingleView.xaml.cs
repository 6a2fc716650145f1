using garlatix.SurveyAssistant.Data;
using System.Windows.Controls;

namespace garlatix.SurveyAssistant.Contents
{
    /// <summary>
    /// Graph画面
    /// </summary>
    public partial class GraphSingleView : SingleMachineView
    {
        /// <summary>
        /// Graph画面コンストラクタ
        /// </summary>
        /// <param name="viewmodel">ビューモデル</param>
        public GraphSingleView(BaseViewModel viewmodel)
            : base(viewmodel)
        {
            // 初期化
            this.InitializeComponent();
        }
    }
}
