/*
 * Shows the main window with its XAML bindings resolved against a view model the caller supplies.
 */
namespace garlatix.SurveyAssistant {
    using System.Windows;
    
    
    /// <summary>
    /// MainWindow
    /// </summary>
    public partial class MainWindow : Window {
        
        /// <summary>
        /// MainWindow
        /// </summary>
        public MainWindow(ViewModel viewmodel)
        {
            this.InitializeComponent();
            // Child elements in the XAML inherit this DataContext.
            this.DataContext = viewmodel;
        }
    }
}
