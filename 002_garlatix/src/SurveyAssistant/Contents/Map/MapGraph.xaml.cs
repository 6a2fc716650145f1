/*
 * Map graph view that deletes BaseView's toolbar row and its border, which is child 0, then loads
 * its XAML content.
 */
using System.Windows;
using System.Windows.Markup;

namespace garlatix.SurveyAssistant.Contents.Map
{
    public partial class MapGraph : BaseView
    {
        public MapGraph(BaseViewModel viewmodel)
            : base(viewmodel)
        {
           
            RowDefinitions.RemoveAt(0);
            this.Children.RemoveAt(0);
            InitializeComponent();
        }
    }
}
