/*
 * Code-behind for the 3D graph view. Mouse-wheel and touch-drag input are collected into one
 * pending step count. A one-shot 200 ms timer then applies that count, capped at six, to the
 * shared start index and copies the result into the background model. The view also saves and
 * restores the vertical scroll offset across unload and reload.
 */
namespace garlatix.SurveyAssistant.Contents
{
	using System;
	using System.Threading;
	using System.Windows;
	using System.Windows.Input;
	using System.Windows.Controls;
	using Contents;

	public partial class Graph3DView : SingleMachineView
	{
        private double _verticalScrollOffset;
        private ScrollViewer _vertiaclScroll;

		public Graph3DView(BaseViewModel viewmodel)
			: base(viewmodel)
		{
		    // Created before InitializeComponent, so it already exists when input handlers run.
		    _timer = new System.Windows.Threading.DispatcherTimer();
            _timer.Interval = TimeSpan.FromMilliseconds( 200 );

			InitializeComponent();
			if (Thread.CurrentThread.Name == null)
			{
				Thread.CurrentThread.Name = "main";
			}
			viewModel.ScrollBarModel = this.FindResource("ScrollBarModel") as GraphScrollBarModel;

            _vertiaclScroll = ExpandedFunctions.FindChild<ScrollViewer>(this, "VerticalScrollBar");
            this.Loaded += (sneder, e) =>
           {
               if (_vertiaclScroll == null)
               {
                   return;
               }
               // A zero offset, whether from a first load or a saved position at the top, is
               // replaced by 500.
               if (_verticalScrollOffset == 0)
               {
                   _verticalScrollOffset = 500;
               }
               _vertiaclScroll.ScrollToVerticalOffset(_verticalScrollOffset);
           };

            this.Unloaded += (sneder, e) =>
           {
               if (_vertiaclScroll == null)
               {
                   return;
               }
               _verticalScrollOffset = _vertiaclScroll.VerticalOffset;
           };

		}
		
		private void GridPreviewMouseWheel( object sender, MouseWheelEventArgs e )
		{
			if (e.Handled)
			{
				return;
			}
		    // Converts to wheel notches with integer division: 240 gives 2, -360 gives -3, and 60
		    // gives 0.
		    int delta = e.Delta / 120;
			Console.WriteLine("wheel {0} delta {1}", e.Delta, delta);
		    _delta += delta;
		    // Only the first input in a burst subscribes and starts the timer. Later inputs within
		    // 200 ms just add to _delta.
		    if (!_timer.IsEnabled)
		    {
		        _timer.Tick += UpdateStartIndex;
		        _timer.Start();
		    }
		    e.Handled = true;
		}

		private void GridTouchDown( object sender, TouchEventArgs e )
		{
			var grid = sender as Grid;
			if (e.Handled)
			{
				return;
			}
			_start = e.GetTouchPoint(grid);
		}
		
		private void GridTouchUp( object sender, TouchEventArgs e )
		{
			if (e.Handled)
			{
				return;
			}
			_start = null;
		}
		
		private void GridTouchMove( object sender, TouchEventArgs e )
		{
			var grid = sender as Grid;
			if (e.Handled)
			{
				return;
			}
			if (_start == null)
			{
				return;
			}
		    var current = e.GetTouchPoint(grid);
            // A drag of 37 px gives 3 steps. The leftover fraction is dropped because _start then
            // moves to the current point.
            var delta = (current.Position.Y - _start.Position.Y) / 10.0;
			_delta += (int)delta;
			_start = current;
			if (! _timer.IsEnabled) {
				_timer.Tick += UpdateStartIndex;
				_timer.Start();
			}
			e.Handled = true;
		}

        private int _delta;

        private void UpdateStartIndex(object sender, EventArgs e)
        {
            _timer.Tick -= UpdateStartIndex;
            _timer.Stop();
            // Caps the step at ±6 and keeps the sign. For example, -15 becomes -15 / 15 * 6 = -6.
            if (Math.Abs(_delta) > 6)
            {
                _delta = _delta / Math.Abs(_delta) * 6;
            }
            Graph3DItemHelper.StartIndex += _delta;
            _delta = 0;
            ((Graph3DViewModel)viewModel).GraphBackgroundModel.StartIndex = Graph3DItemHelper.StartIndex;
        }

        private System.Windows.Threading.DispatcherTimer _timer;
		private TouchPoint _start;
	}
}
