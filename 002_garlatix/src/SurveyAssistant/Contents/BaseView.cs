/*
 * Builds the base layout for survey views: a two-row grid with a fixed-height toolbar row above a
 * graph row, tied to a BaseViewModel that also becomes its DataContext. The constructor adds both
 * rows, binds ViewHeight and DisplayBand, then fills the rows through virtual hooks that
 * subclasses can override. When DisplayBand changes and a GraphTemplateSelector is set, the
 * selector picks a template, and the graph row's content is replaced by a fresh instance of it
 * bound to the view model. Render size changes are passed on to the view model's ViewSizeChanged
 * command.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;
using System.Windows.Media;

namespace garlatix.SurveyAssistant.Contents
{
    public abstract class BaseView: Grid
    {
        #region field

        /// <summary>
        /// Height of the first grid row, which holds the toolbar. Presenters add it when they set
        /// minimum view heights.
        /// </summary>
        public const double TOOLBAR_HEIGHT = 50.0;

        protected BaseViewModel viewModel;

        #region DependencyProperties

        /// <summary>
        /// Both keys come from types looked up by name at runtime. Type.GetType returns null when
        /// the name cannot be resolved from the calling assembly or the core library.
        /// </summary>
        public static readonly DataTemplateKey Graph24GTemplateKey = new DataTemplateKey(Type.GetType("garlatix.SurveyAssistant.Controls.RssiGraph"));

        public static readonly DataTemplateKey Graph5GTemplateKey = new DataTemplateKey(Type.GetType("garlatix.SurveyAssistant.Controls.RssiGraph5GHz"));

        /// <summary>
        /// Setting this clears the graph row and loads a new copy of the template into it. See
        /// GraphTemplateChanged.
        /// </summary>
        public static readonly DependencyProperty GraphTemplateProperty =
                            DependencyProperty.Register("GraphTemplate", typeof(DataTemplate), typeof(BaseView),
                                          new PropertyMetadata(null, GraphTemplateChanged));

        public DataTemplate GraphTemplate
        {
            get { return (DataTemplate)GetValue(GraphTemplateProperty); }
            set { SetValue(GraphTemplateProperty, value); }
        }

        /// <summary>
        /// There is no change callback. The selector is read only when DisplayBand changes, so
        /// assigning a selector alone does not refresh the graph.
        /// </summary>
        public static readonly DependencyProperty GraphTemplateSelectorProperty =
                            DependencyProperty.Register("GraphTemplateSelector", typeof(DataTemplateSelector), typeof(BaseView),
                                          new PropertyMetadata(null));

        public DataTemplateSelector GraphTemplateSelector
        { 
            get { return (DataTemplateSelector)GetValue(GraphTemplateSelectorProperty); }
            set { SetValue(GraphTemplateSelectorProperty, value); }
        }

        /// <summary>
        /// Each new array is appended to the toolbar's items. Items added from an earlier array
        /// stay in place.
        /// </summary>
        public static readonly DependencyProperty ToolBarItemsProperty =
                            DependencyProperty.Register("ToolBarItems", typeof(UIElement[]), typeof(BaseView),
                                          new PropertyMetadata(null, ToolBarItemsChanged));

        public UIElement[] ToolBarItems
        {
            get { return (UIElement[])GetValue(ToolBarItemsProperty); }
            set { SetValue(ToolBarItemsProperty, value); }
        }

        /// <summary>
        /// Defaults to NoSelect. InitializeBinding binds it to the view model's DisplayBand, and
        /// every change runs DisplayBandChanged.
        /// </summary>
        public static readonly DependencyProperty DisplayBandProperty =
                    DependencyProperty.Register("DisplayBand", typeof(BandMode), typeof(BaseView),
                                   new PropertyMetadata(BandMode.NoSelect, new PropertyChangedCallback( DisplayBandChanged ) ) );

        public BandMode DisplayBand
        {
            get { return (BandMode)GetValue(DisplayBandProperty); }
            set { SetValue(DisplayBandProperty, value); }
        }

        #endregion

        #endregion
        
        #region constractor
        /// <summary>
        /// Container for row 1. GraphTemplateChanged swaps its only child.
        /// </summary>
        protected Grid Graph = new Grid();

        protected ToolBar ToolBar = new ToolBar();

        /// <summary>
        /// The rows must exist before InitializeToolBar and InitializeGraph place children in rows
        /// 0 and 1. These virtual calls run before any subclass constructor body.
        /// </summary>
        public BaseView(BaseViewModel viewModel)
        {
            this.viewModel = viewModel;
            this.DataContext = viewModel;

            RowDefinition rwdef = new RowDefinition();
            rwdef.Height = new GridLength(TOOLBAR_HEIGHT);
            this.RowDefinitions.Add(rwdef);

            // This row keeps the default star height, so the graph takes all height left after the
            // toolbar.
            rwdef = new RowDefinition();
            this.RowDefinitions.Add(rwdef);

            InitializeBinding();
            InitializeToolBar();
            InitializeGraph();
        }

        #endregion

        #region event

        /// <summary>
        /// Hands the SizeChangedInfo to the view model command, but only after CanExecute agrees.
        /// Nothing happens while no command is assigned.
        /// </summary>
        protected override void OnRenderSizeChanged( SizeChangedInfo sizeInfo )
        {
            base.OnRenderSizeChanged( sizeInfo );
            if( viewModel.ViewSizeChanged == null )
                return;

            if( viewModel.ViewSizeChanged.CanExecute( sizeInfo ) == true )
            {
                viewModel.ViewSizeChanged.Execute( sizeInfo );
            }
        }

        #endregion

        #region method

        public virtual void ChangeToolBarTrayStatus(bool needToOverflow)
        { 
        }

        /// <summary>
        /// Wraps the toolbar in a tray inside a border that draws a one-unit line along its bottom
        /// edge. The border goes into row 0 and is added to Children first, before the graph.
        /// </summary>
        protected virtual void InitializeToolBar()
        {
            Border bdr = new Border();
            bdr.Background = new SolidColorBrush( Colors.Transparent );
            bdr.BorderBrush = new SolidColorBrush( Color.FromRgb( 0xA0, 0xA0, 0xA0 ) );
            bdr.BorderThickness = new Thickness( 0, 0, 0, 1 );

            ToolBarTray tray = new ToolBarTray();
            // The tray's right margin and the toolbar's left margin are both -6, so the toolbar
            // extends past both edges of the border.
            tray.Margin = new Thickness(0, 0, -6.0, 0);
            
            // Resolves the system menu bar brush through a DynamicResourceExtension and uses the
            // result as the toolbar's ToolBarTray.Background attached value.
            DynamicResourceExtension dynamicExtension = new DynamicResourceExtension(SystemColors.MenuBarBrushKey);
            var provideValue = dynamicExtension.ProvideValue(new ValueProvider());
            ToolBar.SetValue(ToolBarTray.BackgroundProperty, provideValue);
            ToolBar.SetValue( ToolBarTray.IsLockedProperty, true );
            ToolBar.SetValue( ToolBarOverflowHelper.GridVisibilityProperty, Visibility.Collapsed );
            ToolBar.Margin = new Thickness( -6.0, 0, 0, 0 );

            // The width follows the ActualWidth of the nearest ToolBarTray ancestor, so the
            // toolbar spans the tray. The ancestor only exists once the toolbar is added to the
            // tray below.
            BindingOperations.SetBinding( ToolBar, ToolBar.WidthProperty,
                new Binding()
                {
                    RelativeSource = new RelativeSource( RelativeSourceMode.FindAncestor, typeof( ToolBarTray ), 1 ),
                    Path = new PropertyPath( "ActualWidth" )
                } );

            tray.ToolBars.Add( ToolBar );
            bdr.Child = tray;

            SetRow( bdr, 0 );
            Children.Add( bdr );
        }

        protected virtual void InitializeGraph()
        {
            Graph.Background = Brushes.Black;

            Children.Add( Graph );

            SetRow( Graph, 1 );
        }
 
        protected virtual void InitializeBinding()
        {
            // Two-way binding: the view model's ViewHeight sets Height, and changes to Height flow
            // back. The initial value of NaN leaves Height on automatic sizing.
            Binding bind = new Binding("ViewHeight");
            bind.Mode = BindingMode.TwoWay;
            this.SetBinding(BaseView.HeightProperty, bind );

            // This binding is the one that triggers template selection in DisplayBandChanged.
            bind = new Binding("DisplayBand");
            this.SetBinding(BaseView.DisplayBandProperty, bind);
        }

        #endregion


        #region static Method

        /// <summary>
        /// Clears the graph first, so a null template leaves the graph row empty. LoadContent
        /// builds a new element tree on each call, and its DataContext is set to the view model
        /// explicitly.
        /// </summary>
        private static void GraphTemplateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            BaseView view = d as BaseView;
            view.Graph.Children.Clear();

            DataTemplate template = e.NewValue as DataTemplate;
            if (template == null)
                return;

            FrameworkElement ele = template.LoadContent() as FrameworkElement;
            ele.DataContext = view.viewModel;

            view.Graph.Children.Add(ele);
        }

        private static void ToolBarItemsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            BaseView view = d as BaseView;
            UIElement[] elements = e.NewValue as UIElement[];

            if (elements == null)
                return;

            foreach (var elem in elements)
            {
                view.ToolBar.Items.Add(elem);
            }
        }

        /// <summary>
        /// Passes the view as both the item and the container, so the selector can read DisplayBand
        /// and other state from the view itself.
        /// </summary>
        private static void DisplayBandChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            BaseView view = d as BaseView;

            if( e.NewValue == null )
                return;

            if( view.GraphTemplateSelector == null )
                return;

            view.GraphTemplate = view.GraphTemplateSelector.SelectTemplate( view, view );
        }
        #endregion
    }
}
