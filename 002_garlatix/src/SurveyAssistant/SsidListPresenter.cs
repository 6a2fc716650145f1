/*
 * Connects the SSID list window to its SsidListModel: it builds the view model, wires each
 * context-menu command to a handler that changes entry visibility or colour, and creates the
 * SsidList view around it. Band changes reach the view model only while the list is shown.
 * ListShow and ListHide switch that state, and ListHide also clears selection and the view source
 * and then raises Hidden. Every visibility change ends by running ChangeVisibilityCommand, which
 * refreshes the graph colours and the master check box.
 */
using garlatix.SurveyAssistant.Contents;
using garlatix.SurveyAssistant.Data;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace garlatix.SurveyAssistant
{
    public class SsidListPresenter
    {
        private SsidListModel _viewModel;
        private BandMode _displayBand;
        private SsidList _ssidList;
        public SsidList SsidList { get { return _ssidList; } }
        public ObservableCollection<SsidData> SsidList24G { set { _viewModel.SsidList24G = value; } }
        public ObservableCollection<SsidData> SsidList5G { set { _viewModel.SsidList5G = value; } }
        /// <summary>
        /// The band is always remembered, but it is forwarded only while the list is shown.
        /// ListShow forwards it later.
        /// </summary>
        public BandMode DisplayBand
        {
            set
            {
                _displayBand = value;
                if (IsViewed)
                {
                    _viewModel.DisplayBand = value;
                    _ssidList.SetScrollToTop();
                }
            }
        }
        public event EventHandler Hidden;
        public bool IsViewed { get; set; }
        /// <summary>
        /// The assignment is queued on the list window's dispatcher with BeginInvoke, so it runs
        /// asynchronously on the UI thread that owns the view.
        /// </summary>
        public IEnumerable<DateTime> ViewTime { set { _ssidList.Dispatcher.BeginInvoke(new Action(() => { _viewModel.ViewTime = value;})); } }

        public SsidListPresenter() : this(null) { }

        public SsidListPresenter(Window owner)
        {
            _viewModel = new SsidListModel();

            IsViewed = false;

            _viewModel.ColorSettingCommand = new RelayCommand(
                o => { SetSsidColorWithColorDialog((SsidData)o); }
                , o => (o as SsidData) != null);

            _viewModel.ChangeVisibilityCommand = new RelayCommand(o =>
            {
                GraphSourceManager.Singleton.UpdateDiagnosisGraphColor();
                _viewModel.UpdateMasterCheckBox();
            });

            _viewModel.CheckCommand = new RelayCommand(
                o => { CheckSsidData(o as SsidData, true); }, o => ((o as SsidData) != null) && ((o as SsidData).IsVisible == false));

            _viewModel.UnCheckCommand = new RelayCommand(
                            o => { CheckSsidData(o as SsidData, false); }, o => ((o as SsidData) != null) && ((o as SsidData).IsVisible == true));

            _viewModel.CheckChannelCommand = new RelayCommand(
                o => { CheckSsidDataWithChannel(o as SsidData, true); }, o => ((o as SsidData) != null));

            _viewModel.UnCheckChannelCommand = new RelayCommand(
                o => { CheckSsidDataWithChannel(o as SsidData, false); }, o => ((o as SsidData) != null));

            _viewModel.CheckSsidCommand = new RelayCommand(
                o => { CheckSsidDataWithName(o as SsidData, true); }, o => ((o as SsidData) != null));

            _viewModel.UnCheckSsidCommand = new RelayCommand(
                o => { CheckSsidDataWithName(o as SsidData, false); }, o => ((o as SsidData) != null));

            _ssidList = new SsidList(_viewModel);
        }


        public void ListShow()
        {
            IsViewed = true;

            // SetViewSource is called explicitly because the DisplayBand setter does nothing when
            // the band is unchanged, and ListHide left the view source null.
            _viewModel.DisplayBand = _displayBand;

            _viewModel.SetViewSource();
        }

        public void ListHide()
        {
            IsViewed = false;

            // Clearing SelectedItem only sets IsSelected to null when a selection existed, so the
            // loops below also reset the entries when nothing was selected.
            _viewModel.SelectedItem = null;
            foreach (SsidData ssid in GraphSourceManager.Singleton.SsidList24G)
            {
                ssid.IsSelected = null;
            }

            foreach (SsidData ssid in GraphSourceManager.Singleton.SsidList5G)
            {
                ssid.IsSelected = null;
            }

            _viewModel.ResetViewSource();

            if (Hidden != null)
            {
                // The sender is the SsidList view, not this presenter.
                Hidden(_ssidList, new EventArgs());
            }
        }

        private void SetSsidColorWithColorDialog(SsidData ssid)
        {
            System.Windows.Forms.ColorDialog colorDialog = new System.Windows.Forms.ColorDialog();

            if (colorDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // The WinForms dialog colour is copied channel by channel into a WPF colour, alpha
                // included.
                ssid.DisplayColor = System.Windows.Media.Color.FromArgb(colorDialog.Color.A, 
                            colorDialog.Color.R, colorDialog.Color.G, colorDialog.Color.B);
            }
        }

        private void CheckSsidData(SsidData ssid, bool isCheck)
        {
            ssid.IsVisible = isCheck;
            _viewModel.ChangeVisibilityCommand.Execute(null);
        }

        private void CheckSsidDataWithChannel(SsidData ssid, bool isCheck)
        {
            // Only entries of the band currently shown in the view are affected.
            var ssidList = _viewModel.ViewItems.SourceCollection as IEnumerable<SsidData>;
            var channelList = ssid.DisplayChannelString.Split(',');
            ssidList.All(s =>
            {
                // Entries match when their comma-separated channel strings share any element. For
                // example, "36,40" and "40,44" share "40", while "1" and "11" share nothing
                // because whole tokens are compared.
                if (s.DisplayChannelString.Split(',').Intersect(channelList).Count() > 0)
                {
                    s.IsVisible = isCheck;
                }
                // Returning true keeps All going, so every entry in the list is visited.
                return true;
            });

            _viewModel.ChangeVisibilityCommand.Execute(null);
        }

        private void CheckSsidDataWithName(SsidData ssid, bool isCheck)
        {
            var ssidList = _viewModel.ViewItems.SourceCollection as IEnumerable<SsidData>;

            ssidList.All(s =>
            {
                // Matching is by SSID name alone, so all BSSIDs broadcasting that name in the
                // shown band change together.
                if (s.SSID == ssid.SSID)
                {
                    s.IsVisible = isCheck;
                }
                return true;
            });

            _viewModel.ChangeVisibilityCommand.Execute(null);
        }
    }
}
