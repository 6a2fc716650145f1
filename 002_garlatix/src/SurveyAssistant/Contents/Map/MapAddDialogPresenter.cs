/*
 * Runs a modal dialog that adds a map (a name and an image file) or edits an existing one, and
 * returns the resulting MapInfo or null. The constructor wires the commands. Reference opens a
 * file picker. Add checks that the name is unique, the file exists and the image decodes, and
 * Cancel closes. The edit constructor chains to the add constructor, preloads the name and
 * remembers the old image path, so leaving the path empty keeps the current image. ShowDialog
 * drops the dialog afterwards, so each presenter shows it once.
 */
using System;
using System.IO;
using System.Windows;
using Microsoft.Win32;
using garlatix.SurveyAssistant.Properties;
using garlatix.SurveyAssistant.Data;
using System.Windows.Media.Imaging;

namespace garlatix.SurveyAssistant.Contents.Map{
    public class MapAddDialogPresenter {
        string _oldName;
        string _oldPath;
        MapAddDialog _dialog;
        MapInfo _map;
        MapAddDialogModel _viewModel;

        public MapAddDialogPresenter() {
            _viewModel = new MapAddDialogModel();
            _oldName = null;
            _oldPath = null;

            _viewModel.ReferenceButton = new RelayCommand(o => {
                var ofd = new OpenFileDialog {
                    Title = Resources.MapDialog_Reference_Title,
                    InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures),
                    Filter = Resources.MapDialog_Reference_Filter,
                    FilterIndex = 1
                };

                // The name is filled from the file only when empty, so picking floor1.png gives
                // "floor1".
                if(ofd.ShowDialog() == true) {
                    if(string.IsNullOrEmpty(_viewModel.MapName)) {
                        _viewModel.MapName = Path.GetFileNameWithoutExtension(ofd.FileName);
                    }

                    _viewModel.MapPath = ofd.FileName;
                }
            });

            _viewModel.AddButton = new RelayCommand(o => {
                var manager = DataManager.GetInstance();

                // An existing name is rejected unless editing kept it unchanged, so saving "A" as
                // "A" passes and renaming to another map's name fails.
                if(manager.MapList.ContainsKey(_viewModel.MapName)) {
                    if(_oldName == null || _oldName != _viewModel.MapName) {
                        // エラー 名前が重複しています。
                        MessageBox.Show(_dialog, Resources.MapDialog_Error_ConflictName,
                                        Resources.Application_Name, MessageBoxButton.OK, MessageBoxImage.Warning);
                        return;
                    }
                }

                // In edit mode with no new file, the old image path is reused and the file checks
                // are skipped.
                if(_oldPath != null) {
                    if(_viewModel.MapPath == null) {
                        _map = new MapInfo(_viewModel.MapName, _oldPath);
                        _dialog.DialogResult = true;
                        _dialog.Close();
                        return;
                    }
                }
                // An empty-string path skips the existence check. The read below then throws and
                // shows the same warning.
                if(!string.IsNullOrEmpty(_viewModel.MapPath)) {
                    if(!File.Exists(_viewModel.MapPath)) {
                        //エラー 指定されたファイルが開けません。
                        MessageBox.Show(_dialog, Resources.MapDialog_Error_InvalidPath,
                                        Resources.Application_Name, MessageBoxButton.OK, MessageBoxImage.Warning);
                        return;
                    }
                }
                // Decoding the whole file proves it is a readable image; the bitmap itself is
                // discarded. Any failure shows the invalid-path warning.
                try {
                    var ms = new MemoryStream(File.ReadAllBytes(_viewModel.MapPath));
                    var wb = new WriteableBitmap(BitmapFrame.Create(ms));
                    ms.Close();
                }
                catch(Exception) {
                    //エラー 指定されたファイルが開けません。
                    MessageBox.Show(_dialog, Resources.MapDialog_Error_InvalidPath,
                                    Resources.Application_Name, MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }
                _map = new MapInfo(_viewModel.MapName, _viewModel.MapPath);
                _dialog.DialogResult = true;
                _dialog.Close();

            }, o => {
                // Add mode needs both a name and a path. Edit mode needs either a changed,
                // non-empty name or any path, so editing "A" without changes keeps Add disabled.
                return _oldName != null ? (!string.IsNullOrEmpty(_viewModel.MapName) && _viewModel.MapName != _oldName) ||
                             !string.IsNullOrEmpty(_viewModel.MapPath) : !string.IsNullOrEmpty(_viewModel.MapName) && !string.IsNullOrEmpty(_viewModel.MapPath);
            });

            _viewModel.CancelButton = new RelayCommand(o => {
                _dialog.DialogResult = false;
                _dialog.Close();
            });

            _viewModel.DialogMessage = Resources.MapDialog_AddNote;

            _dialog = new MapAddDialog(_viewModel);
            _dialog.Title = Resources.MapDialog_AddTitle;
            _dialog.WindowStartupLocation = WindowStartupLocation.CenterScreen;
        }

        public MapAddDialogPresenter(MapInfo editMap) 
            : this() {
            _viewModel.MapName = editMap.Name;
            // The path starts null, so the field shows the watermark and Add can tell that the old
            // image should be kept.
            _viewModel.MapPath = null;
            _oldPath = editMap.ImagePath;
            _oldName = editMap.Name;

            _viewModel.DialogMessage = Resources.MapDialog_EditNote;
            _viewModel.WaterMarkText = Resources.MapDialog_DefaultSetting;

            _dialog.Title = Resources.MapDialog_EditTitle;
        }

        public MapInfo ShowDialog(Window owner) {
            _dialog.Owner = owner;
            var res = _dialog.ShowDialog();
            _dialog = null;
            // Only the Add path sets DialogResult to true. Cancel or closing the window returns
            // null.
            if (res.HasValue && res.Value) {
                return _map;
            }
            return null;
        }
    }
}
