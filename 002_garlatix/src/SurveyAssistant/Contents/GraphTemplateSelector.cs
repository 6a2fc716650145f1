/*
 * Picks the graph template for a BaseView item by its DisplayBand.
 */
namespace garlatix.SurveyAssistant.Contents {
	using System.Windows;
	using System.Windows.Controls;
	
	public class GraphTemplateSelector: DataTemplateSelector {
		public override DataTemplate SelectTemplate( object item, DependencyObject container )
		{
			var frameworkElement = container as FrameworkElement;
			var baseView = item as BaseView;

			// Returns null when the container is not a FrameworkElement or the item is not a
			// BaseView, when the band is neither 2.4G nor 5G, or when FindResource throws because
			// the key is missing.
			if (frameworkElement == null || baseView == null) {
				return null;
			}
			try {
				if( baseView.DisplayBand == BandMode.Band24G ) {
					return frameworkElement.FindResource( BaseView.Graph24GTemplateKey ) as DataTemplate;
				}
				if( baseView.DisplayBand == BandMode.Band5G ) {
					return frameworkElement.FindResource( BaseView.Graph5GTemplateKey ) as DataTemplate;
				}
			}
			catch {
				return null;
			}
			return null;
		}
	}
}
