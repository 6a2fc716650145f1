/*
 * Holds the state bound by the monitoring dialog: commands supplied by the presenter, the master
 * checkbox, device wrappers, and start, end and interval values split into pieces the view edits
 * separately. Each start or end moment is kept as a date-only value plus a time value whose date
 * is ignored. SetValues splits whole DateTimes and a minute count into these parts, and GetValues
 * joins them back. Choice lists are built once on first read, and MonitorDialogDeviceModel writes
 * DoMonitor straight through to its Device.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using garlatix.SurveyAssistant.Data;
using  garlatix.SurveyAssistant.Properties;

namespace garlatix.SurveyAssistant
{
    public class MonitorDialogViewModel : ViewModel
    {
        /// <summary>
        /// Pairs a number with display text; Text formats on each read, so 5 with "{0:D2}" shows
        /// "05".
        /// </summary>
        public class TimeListItem
        {
            private int _value;
            private string _format;
            public string Text
            {
                get 
                {
                    return string.Format(_format, _value);
                }
            }

            public int Value { get { return _value; } }

            public TimeListItem(int val, string format)
            {
                _value = val;
                _format = format;
            }
        }

        public ICommand ChangeCheckedCommand { get; set; }

        public ICommand CloseButton { get; set; }

        public ICommand StartButton { get; set; }

        private bool _isMasterChecked;

        public bool IsMasterChecked
        {
            get { return _isMasterChecked; }
            set
            {
                if (_isMasterChecked != value)
                {
                    _isMasterChecked = value;
                    OnPropertyChanged("IsMasterChecked");
                }
            }
        }

        private ObservableCollection<MonitorDialogDeviceModel> _devices;
        public ObservableCollection<MonitorDialogDeviceModel> DeviceList
        {
            get 
            { 
                return _devices; 
            }
            set 
            {
                if (_devices != value)
                {
                    _devices = value;
                    OnPropertyChanged("DeviceList");
                }
            }
        }

        /// <summary>
        /// Only hour and minute of _startTime reach GetValues; its date part is never read back.
        /// </summary>
        private DateTime _startTime;

        private DateTime _startDate;

        public DateTime StartDate
        {
            get { return _startDate; }
            set
            {
                if (_startDate != value)
                {
                    _startDate = value;
                    OnPropertyChanged("StartDate");
                }
            }
        }

        public int StartTimeHour
        {
            get {
                return _startTime.Hour;
            }
            set {
                if (_startTime.Hour != value) {
                    // The hour changes by adding the difference, so minutes are kept: 14:30 set to
                    // 9 adds −5 hours and gives 09:30. Values 0..23 from HourList keep it on the
                    // same day.
                    int diff = value - _startTime.Hour;
                    _startTime = _startTime.AddHours(diff);
                    OnPropertyChanged("StartTimeHour");
                }
            }
        }

        public int StartTimeMinute
        {
            get
            {
                return _startTime.Minute;
            }
            set
            {
                if (_startTime.Minute != value)
                {
                    // Minutes change the same way: 09:30 set to 5 adds −25 minutes and gives
                    // 09:05.
                    int diff = value - _startTime.Minute;
                    _startTime = _startTime.AddMinutes(diff);
                    OnPropertyChanged("StartTimeMinute");
                }
            }
        }


        private DateTime _endTime;
        private DateTime _endDate;

        public DateTime EndDate
        {
            get { return _endDate; }
            set
            {
                if (_endDate != value)
                {
                    _endDate = value;
                    OnPropertyChanged("EndDate");
                }
            }
        }


        public int EndTimeHour
        {
            get {
                return _endTime.Hour;
            }
            set {
                if (_endTime.Hour != value) {
                    int diff = value - _endTime.Hour;
                    _endTime = _endTime.AddHours(diff);
                    OnPropertyChanged("EndTimeHour");
                }
            }
        }

        public int EndTimeMinute
        {
            get
            {
                return _endTime.Minute;
            }
            set
            {
                if (_endTime.Minute != value)
                {
                    int diff = value - _endTime.Minute;
                    _endTime = _endTime.AddMinutes(diff);
                    OnPropertyChanged("EndTimeMinute");
                }
            }
        }

        private int _intervalHour;
        private int _intervalMinute;

        public int IntervalHour
        {
            get
            {
                return _intervalHour;
            }
            set
            {
                if (_intervalHour != value)
                {
                    _intervalHour = value;
                    OnPropertyChanged("IntervalHour");

                    // 24時ちょうどなら、1440分に調整する
                    if (_intervalHour == 24)
                    {
                        // Going through the property raises its change notice, so a 24-hour
                        // interval shows 00 minutes and GetValues returns exactly 1440.
                        IntervalMinute = 0;
                    }
                }
            }
        }

        public int IntervalMinute
        {
            get
            {
                return _intervalMinute;
            }
            set
            {
                if (_intervalMinute != value)
                {
                    _intervalMinute = value;
                    OnPropertyChanged("IntervalMinute");
                }
            }
        }


        public bool Monitoring
        {
            get 
            {
                // The getter reports MonitorManager's current state; the setter ignores its value
                // and only tells bindings to read it again.
                return MonitorManager.GetInstance().MonitorRunning;
            }
            set
            {
                OnPropertyChanged("Monitoring");
            }
        }

        public MonitorDialogViewModel()
        {
            // Defaults: both times are now, and the interval is 0 h 10 min.
            SetValues(DateTime.Now, DateTime.Now, 10);
        }

        public void SetValues(DateTime start, DateTime end, int interval)
        {
            // Seconds are dropped, and the date part is kept at midnight.
            _startDate = new DateTime(start.Year, start.Month, start.Day, 0, 0, 0);
            _startTime = new DateTime(start.Year, start.Month, start.Day, start.Hour, start.Minute, 0);

            _endDate = new DateTime(end.Year, end.Month, end.Day, 0, 0, 0);
            _endTime = new DateTime(end.Year, end.Month, end.Day, end.Hour, end.Minute, 0);

            // The minute count is split into hours and a remainder: 90 gives 1 h 30 min, and 1440
            // gives 24 h 0 min. Fields are written directly, bypassing the setters' difference
            // logic and the 24-hour rule, and every property is announced afterwards.
            _intervalMinute = interval % 60;
            _intervalHour = interval / 60;

            OnPropertyChanged("StartDate");
            OnPropertyChanged("StartTimeHour");
            OnPropertyChanged("StartTimeMinute");

            OnPropertyChanged("EndDate");
            OnPropertyChanged("EndTimeHour");
            OnPropertyChanged("EndTimeMinute");

            OnPropertyChanged("IntervalHour");
            OnPropertyChanged("IntervalMinute");


        }

        public void GetValues(out DateTime start, out DateTime end, out int interval)
        {
            // The date comes from the date fields and the hour and minute from the time fields:
            // date D at midnight with time 09:30 gives D 09:30, and 1 h 30 min gives an interval
            // of 90.
            start = new DateTime(_startDate.Year, _startDate.Month, _startDate.Day, _startTime.Hour, _startTime.Minute, 0);
            end   = new DateTime(_endDate.Year, _endDate.Month, _endDate.Day, _endTime.Hour, _endTime.Minute, 0);
            interval = (_intervalHour * 60) + (_intervalMinute);
        }

        private List<TimeListItem> _hours;
        private List<TimeListItem> _minutes;
        private List<TimeListItem> _int_hours;
        private List<TimeListItem> _int_minutes;

        public List<TimeListItem>  HourList
        {
            get
            {
                if ( _hours == null )
                {
                    _hours = new List<TimeListItem>();
                    // Hours 0..23, shown without padding, built once and then reused.
                    for( int i=0; i<24; i++)
                    {
                        _hours.Add(new TimeListItem(i, "{0}"));
                    }
                }
                return _hours;
            }
        }

        public List<TimeListItem> MinuteList
        {
            get
            {
                if (_minutes == null)
                {
                    _minutes = new List<TimeListItem>();
                    // Minutes 0..59, shown two digits wide.
                    for (int i = 0; i < 60; i++)
                    {
                        _minutes.Add(new TimeListItem(i, "{0:D2}"));
                    }
                }
                return _minutes;
            }
        }

        public List<TimeListItem> IntervalHourList
        {
            get
            {
                if (_int_hours == null )
                {
                    _int_hours = new List<TimeListItem>();
                    // Hours 0..24 inclusive, 25 entries; 24 is the hour for which the minute part
                    // is forced to zero.
                    for (int i = 0; i <= 24; i++)
                    {
                        _int_hours.Add(new TimeListItem(i, "{0}"));
                    }
                }
                return _int_hours;
            }
        }

        public List<TimeListItem> IntervalMinuteList
        {
            get
            {
                if (_int_minutes == null || _int_minutes.Count == 0)
                {
                    _int_minutes = new List<TimeListItem>();
                    // Six steps of ten: 00, 10, 20, 30, 40, 50.
                    for (int i = 0; i < 6; i++)
                    {
                        _int_minutes.Add(new TimeListItem(i * 10, "{0:D2}"));
                    }
                }
                return _int_minutes;
            }
        }
    }

    public class MonitorDialogDeviceModel : ViewModel
    {
        private Device _device;

        /// <summary>
        /// Reads and writes the wrapped Device directly, so a fresh wrapper around the same Device
        /// shows the same state.
        /// </summary>
        public bool DoMonitor
        {
            get { return _device.DoMonitor; }
            set
            {
                if (_device.DoMonitor != value)
                {
                    _device.DoMonitor = value;
                    OnPropertyChanged("DoMonitor");
                }
            }
        }

        public string HostName
        {
            get { return _device.HostName; }
        }

        public string EthernetAddress
        {
            get { return _device.EthernetAddress; }
        }

        public string IpAddress
        {
            get { return _device.IpAddress; }
        }

        public uint IpAddressValue
        {
            // Computed from IpAddress on every read.
            get { return ExpandedFunctions.IpAddressToUint32(IpAddress); }
        }

        public string MachineName
        {
            get { return _device.MachineName; }
        }

        public Device SourceDevice
        {
            get { return _device; }
        }

        public MonitorDialogDeviceModel(Device device)
        {
            _device = device;
        }

    }
}
