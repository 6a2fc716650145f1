/*
 * Holds the bindable state of the map add/edit dialog: name, image path, message and watermark.
 * Each setter raises PropertyChanged only when the value actually changes. The presenter assigns
 * the three button commands.
 */
using System.Windows.Input;

namespace garlatix.SurveyAssistant.Contents.Map {
    public class MapAddDialogModel : ViewModel {
        private string _mapName;
        private string _mapPath;
        private string _message;
        private string _waterMarkText;

        public string MapName {
            get { return _mapName; }
            set {
                if( _mapName != value ) {
                    _mapName = value;
                    OnPropertyChanged( "MapName" );
                }
            }
        }
        public string MapPath {
            get { return _mapPath; }
            set {
                if( _mapPath != value ) {
                    _mapPath = value;
                    OnPropertyChanged( "MapPath" );
                }
            }
        }

        /// <summary>
        /// The commands raise no change notification, so they must be set before the view binds to
        /// them.
        /// </summary>
        public ICommand AddButton { get; set; }
        public ICommand CancelButton { get; set; }
        public ICommand ReferenceButton { get; set; }

		public string DialogMessage {
			get{ return _message; }
			set {
				if( _message != value ) {
					_message = value;
					OnPropertyChanged( "DialogMessage" );
				}

			}
		}
		public string WaterMarkText {
			get { return _waterMarkText; }
			set {
				if( _waterMarkText != value ) {
					_waterMarkText = value;
					OnPropertyChanged( "WaterMarkText" );
				}
			}
		}

        public MapAddDialogModel() {
            // Only the presenter's edit constructor sets a watermark, so add mode leaves it null.
            this._waterMarkText = null;
        }
    }
}
