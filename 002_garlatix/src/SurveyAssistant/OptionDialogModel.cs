/*
 * View model for the options dialog, exposing two settings objects to bindings. Most properties
 * forward to a DisplaySettingData and the network-search ones to an OptionData. Each setter writes
 * through only on a real change and then raises PropertyChanged with the public property name. The
 * warning and alert counts are also kept as raw strings for text input. SetViewData must run
 * before any display property is read, because _viewSetting stays null until then.
 */
using System.Collections.Generic;
using System.Windows.Input;
using static garlatix.SurveyAssistant.Data.AmcSettings.SettingData;
using garlatix.SurveyAssistant.Data;

namespace garlatix.SurveyAssistant
{
    public class OptionDialogModel : ViewModel
    {
        public class ThresholdListItem
        {
            public string Text { get; set; }
            public int Value { get; set; }

            public ThresholdListItem(int value)
            {
                // A value of -70 is shown as "-70 dBm".
                Text = string.Format("{0} dBm", value);
                Value = value;
            }
        }

        OptionData _option;
        DisplaySettingData _viewSetting;

        /// <summary>
        /// The text as typed, which can differ from the stored number when it does not parse.
        /// </summary>
        string _warnCnt;
        string _alertCnt;

        List<ThresholdListItem> _thresholdList;

        #region members


        public bool IsPaintedInside
        {
            get { return _viewSetting.IsPaintedInside; }
            set
            {
                if (_viewSetting.IsPaintedInside != value)
                {
                    _viewSetting.IsPaintedInside = value;
                    OnPropertyChanged("IsPaintedInside");
                }
            }
        }

        /// <summary>
        /// Backed by ShowApSetting, but the notification carries the public name ShowOwnInfo,
        /// because that is the name bindings watch.
        /// </summary>
        public bool ShowOwnInfo
        {
            get { return _viewSetting.ShowApSetting; }
            set
            {
                if (_viewSetting.ShowApSetting != value)
                {
                    _viewSetting.ShowApSetting = value;
                    OnPropertyChanged("ShowOwnInfo");
                }
            }
        }

        public bool UseThreshold
        {
            get { return _viewSetting.UseThreshold; }
            set
            {
                if (_viewSetting.UseThreshold != value)
                {
                    _viewSetting.UseThreshold = value;
                    OnPropertyChanged("UseThreshold");
                }
            }
        }

        public int ThresholdValue
        {
            get { return _viewSetting.ThresholdValue; }
            set
            {
                if (_viewSetting.ThresholdValue != value)
                {
                    _viewSetting.ThresholdValue = value;
                    OnPropertyChanged("ThresholdValue");
                }
            }
        }

        /// <summary>
        /// Unlike the other setters, this one raises the change even when the same list is assigned
        /// again.
        /// </summary>
        public List<ThresholdListItem> ThresholdList
        {
            get { return _thresholdList; }
            set
            {
                _thresholdList = value;
                OnPropertyChanged("ThresholdList");
            }
        }

        public bool UseDevInterference
        {
            get { return _viewSetting.UseDeviceInterference; }
            set
            {
                if (_viewSetting.UseDeviceInterference != value)
                {
                    _viewSetting.UseDeviceInterference = value;
                    OnPropertyChanged("UseDevInterference");
                }
            }
        }

        /// <summary>
        /// Backed by UseSpecificCh; the notification uses the public name.
        /// </summary>
        public bool UseSpecificChannel
        {
            get { return _viewSetting.UseSpecificCh; }
            set
            {
                if (_viewSetting.UseSpecificCh != value)
                {
                    _viewSetting.UseSpecificCh = value;
                    OnPropertyChanged("UseSpecificChannel");
                }
            }
        }

        public string SafeChList
        {
            get { return _viewSetting.SafeChList; }
            set
            {
                if (_viewSetting.SafeChList != value)
                {
                    _viewSetting.SafeChList = value;
                    OnPropertyChanged("SafeChList");
                }
            }
        }

        public bool UseInterference
        {
            get { return _viewSetting.UseInterference; }
            set
            {
                if (_viewSetting.UseInterference != value)
                {
                    _viewSetting.UseInterference = value;
                    OnPropertyChanged("UseInterference");
                }
            }
        }

        public bool UseOverlapped
        {
            get { return _viewSetting.UseOverlapped; }
            set
            {
                if (_viewSetting.UseOverlapped != value)
                {
                    _viewSetting.UseOverlapped = value;
                    OnPropertyChanged("UseOverlapped");
                }
            }
        }

        public string WarnChNum
        {
            get { return _warnCnt; }
            set
            {
                if (_warnCnt != value)
                {
                    _warnCnt = value;

                    int count = 0;
                    // "3" stores 3, while "", "abc" or null store 0; the text itself is kept, so
                    // the box is not rewritten while the user types.
                    if (_warnCnt != null && int.TryParse(_warnCnt, out count))
                    {
                        _viewSetting.WarnChNum = count;
                    }
                    else
                    {
                        _viewSetting.WarnChNum = 0;
                    }
                    OnPropertyChanged("WarnChNum");
                }
            }
        }

        public string AlertChNum
        {
            get { return _alertCnt; }
            set
            {
                if (_alertCnt != value)
                {
                    _alertCnt = value;

                    int count = 0;
                    // Parsed the same way as WarnChNum, with 0 stored when parsing fails.
                    if (_alertCnt != null && int.TryParse(_alertCnt, out count))
                    {
                        _viewSetting.AlertChNum = count;
                    }
                    else
                    {
                        _viewSetting.AlertChNum = 0;
                    }

                    OnPropertyChanged("AlertChNum");
                }
            }
        }

        public bool UseAdjacent_24
        {
            get { return _viewSetting.UseAdjacent_24; }
            set
            {
                if (_viewSetting.UseAdjacent_24 != value)
                {
                    _viewSetting.UseAdjacent_24 = value;
                    OnPropertyChanged("UseAdjacent_24");
                }
            }
        }

        public bool UseAdjacent_5
        {
            get { return _viewSetting.UseAdjacent_5; }
            set
            {
                if (_viewSetting.UseAdjacent_5 != value)
                {
                    _viewSetting.UseAdjacent_5 = value;
                    OnPropertyChanged("UseAdjacent_5");
                }
            }
        }

        public bool CheckExCh
        {
            get { return _viewSetting.CheckExCh; }
            set
            {
                if (_viewSetting.CheckExCh != value)
                {
                    _viewSetting.CheckExCh = value;
                    OnPropertyChanged("CheckExCh");
                }
            }
        }

        public bool UseBroadcast
        {
            get { return _option.UseBroadcast; }
            set
            {
                if (_option.UseBroadcast != value)
                {
                    _option.UseBroadcast = value;
                    OnPropertyChanged("UseBroadcast");
                }
            }
        }

        public bool UseSearchAddress
        {
            get { return _option.UseSearchAddress; }
            set
            {
                if (_option.UseSearchAddress != value)
                {
                    _option.UseSearchAddress = value;
                    OnPropertyChanged("UseSearchAddress");
                }
            }
        }

        /// <summary>
        /// Returns the settings' own list with no setter; editing its contents raises nothing,
        /// which is why UpdateList exists.
        /// </summary>
        public IList<uint> SearchIPList
        {
            get { return _option.AddressList; }
        }

        /// <summary>
        /// These commands are null until something assigns them.
        /// </summary>
        public ICommand IPAddCommand { get; set; }

        public ICommand IPRemoveCommand { get; set; }

        public ICommand DialogOKCommand { get; set; }
        public ICommand DialogApplyCommand { get; set; }
        public ICommand DialogCancelCommand { get; set; }

        #endregion members

        public OptionDialogModel()
        {
            // An empty OptionData lets the option-backed properties work before SetOptionData is
            // called.
            _option = new OptionData();
        }

        public void SetOptionData(OptionData option)
        {
            _option = option;

            // Only the option-backed properties are refreshed here.
            OnPropertyChanged("UseBroadcast");
            OnPropertyChanged("UseSearchAddress");
            OnPropertyChanged("SearchIPList");
        }

        public void SetViewData(DisplaySettingData setting)
        {
            _viewSetting = setting;

            // The text fields are rebuilt from the stored numbers, so a stored 0 shows as "0".
            _warnCnt = _viewSetting.WarnChNum.ToString();
            _alertCnt = _viewSetting.AlertChNum.ToString();

            // An empty property name is the WPF convention for every property having changed, so
            // all bindings refresh.
            OnPropertyChanged("");
        }

        /// <summary>
        /// Call after adding to or removing from SearchIPList so the list binding refreshes.
        /// </summary>
        public void UpdateList()
        {
            OnPropertyChanged("SearchIPList");
        }
    }
}
