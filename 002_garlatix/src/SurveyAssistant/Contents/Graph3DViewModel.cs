/*
 * View model for the 3D graph. It holds the background model, the time-keyed data list padded with
 * five empty placeholder rows, and an error message and icon. It also exposes up/down command
 * slots.
 */
namespace garlatix.SurveyAssistant.Contents {
	using System;
	using System.Collections.ObjectModel;
	using System.Linq;
	using garlatix.SurveyAssistant.Data;

	internal class Graph3DViewModel : SingleMachineViewModel {
		private Graph3DBackgroundModel _graphBackgroundModel;

		private ObservableCollection<System.Collections.Generic.KeyValuePair<System.DateTime, OneTimeData>> _viewData;

		private string _message;

		private MessagePanel.MessagePanelIcons _icon;

		public Graph3DBackgroundModel GraphBackgroundModel
		{
			get { return _graphBackgroundModel; }
			set
			{
				_graphBackgroundModel = value;
				OnPropertyChanged("GraphBackgroundModel");
			}
		}

		public ObservableCollection<System.Collections.Generic.KeyValuePair<System.DateTime, OneTimeData>> ViewData {
			get { return _viewData; }
			set
			{
				if( _viewData != null) {
					// Strips the padding rows, identified by a DateTime.MinValue key, from the
					// previous collection. ToList runs first so the removal does not modify the
					// sequence while it is being enumerated.
					_viewData.Where(data => data.Key == DateTime.MinValue).ToList().ForEach(o => _viewData.Remove(o));
				}
				_viewData = value;
				if( _viewData != null) {
					// Appends five placeholder entries to the end of the assigned collection
					// itself. The caller's collection therefore gains these rows. Reassigning the
					// same instance strips them and adds them again, so there are never more than
					// five.
					for (int i = 0; i < 5; i++) {
						_viewData.Insert(_viewData.Count,
							new System.Collections.Generic.KeyValuePair<System.DateTime, OneTimeData>(
								DateTime.MinValue, new OneTimeData(DateTime.MinValue, null, RssiDataObtainedByMachine.EmptyGraphSource)));
					}
				}
				OnPropertyChanged( "ViewData" );
			}
		}
		
		public string ErrorMessage {
			get { return _message; }
			set {
				// Both error properties notify only when the value actually changes.
				if (_message != value) {
					_message = value;
					OnPropertyChanged( "ErrorMessage" );
				}
			}
		}
		
		public MessagePanel.MessagePanelIcons ErrorIcon {
			get { return _icon; }
			set {
				if (_icon != value) {
					_icon = value;
					OnPropertyChanged( "ErrorIcon" );
				}
			}
		}
		
		public System.Windows.Input.ICommand UpCommand { get; set; }
		public System.Windows.Input.ICommand DownCommand { get; set; }
		
		public Graph3DViewModel()
		{
			// Created here, so GraphBackgroundModel is never null before a setter replaces it.
			_graphBackgroundModel = new Graph3DBackgroundModel();
		}
	}
}
