/*
 * Holds one network's channel and width for display, and derives a stored channel, a primary
 * channel, a display string and a list of covered channels from the given channel and the width
 * enum. The width field must be set before Channel is assigned, because the Channel setter,
 * ChannelString and ChannelList all branch on it. The constructor and UpdateChannelInfo keep that
 * order.
 */
namespace garlatix.SurveyAssistant.Data
{
    public class ChannelInfo : ViewModel
    {
        /// <summary>
        /// Raw channel as passed to Channel. ChannelString and ChannelList are computed from this
        /// value, not from _channel.
        /// </summary>
        private int _primaryChannel;
        /// <summary>
        /// Channel as stored after width adjustment. For 40 MHz minus, and for 80/160 MHz when the
        /// range extension succeeds, it is the lower edge; otherwise it is the given value.
        /// </summary>
        private int _channel;
        private int _channelWidth;

        public int Channel
        {
            get
            {
                return _channel;
            }
            set
            {
                int left;
                int right;

                // For 40 MHz minus the secondary channel lies four below, so 40 becomes 36. 40 MHz
                // plus falls to the default because the given channel is already the lower one. 80
                // and 160 MHz take the left channel from the range extension and keep the given
                // value when it returns false.
                switch (_chwidth)
                {
                    case ScanData.ChWidth.Band40MHzMinus:
                        _channel = (value - 4);

                        break;
                    case ScanData.ChWidth.Band80MHz:
                        if (value.GetChannelRangeOf80(out left, out right))
                        {
                            _channel = left;
                        }
                        else
                        {
                            _channel = value;
                        }
                        break;
                    case ScanData.ChWidth.Band160MHz:
                        if ( value.GetChannelRangeOf160( out left, out right) )
                        {
                            _channel = left;
                        }
                        else
                        {
                            _channel = value;
                        }

                        break;
                    default:
                        _channel = value;
                        break;
                }

                // PrimaryChannel always receives the unadjusted value, so with 40 MHz minus and 40
                // the two properties read 36 and 40. Channel raises its notification on every set,
                // even when the value is unchanged.
                PrimaryChannel = value;
                OnPropertyChanged("Channel");
            }
        }

        public int PrimaryChannel
        {
            get
            {
                return _primaryChannel;
            }
            set
            {
                if (_primaryChannel != value)
                {
                    _primaryChannel = value;
                    OnPropertyChanged("PrimaryChannel");
                }
            }
        }
        public string ChannelString
        {
            get
            {
                var channelString = string.Format("{0}", _primaryChannel);

                int left;
                int right;

                // Only the 40 MHz cases give comma-separated pairs, primary first: plus with 36
                // gives "36,40", and minus with 40 gives "40,36". 80 and 160 MHz use "left - right
                // (primary)", or fall back to primary plus 12 or 28, such as "36-48". 20 MHz and
                // unlisted widths give the bare number.
                switch (_chwidth)
                {
                    case ScanData.ChWidth.Band40MHzPlus:
                        channelString = string.Format("{0},{1}",
                                                        _primaryChannel,
                                                        _primaryChannel + 4);
                        break;
                    case ScanData.ChWidth.Band40MHzMinus:
                        channelString = string.Format("{0},{1}",
                                                        _primaryChannel,
                                                        _primaryChannel - 4);

                        break;
                    case ScanData.ChWidth.Band80MHz:
                        if (_primaryChannel.GetChannelRangeOf80(out left, out right))
                        {
                            channelString = string.Format("{0} - {1} ({2})", left, right, _primaryChannel);
                        }
                        else
                        {
                            channelString = string.Format("{0}-{1}",
                                                            _primaryChannel,
                                                            _primaryChannel + 12);
                        }
                        break;
                    case ScanData.ChWidth.Band160MHz:
                        if (_primaryChannel.GetChannelRangeOf160(out left, out right))
                        {
                            channelString = string.Format("{0} - {1} ({2})", left, right, _primaryChannel);
                        }
                        else
                        {
                            channelString = string.Format("{0}-{1}",
                                                            _primaryChannel,
                                                            _primaryChannel + 28);
                        }
                        break;
                }

                return channelString;
            }
        }

        public ComparableList<int> ChannelList
        {
            get
            {
                var list = new ComparableList<int>();

                // Lists each 20 MHz channel the band covers, four apart. 80 MHz with a left edge
                // of 36 gives 36, 40, 44, 48, and 160 MHz gives eight entries. The list is empty
                // when the range extension returns false, and for any width not listed.
                switch (_chwidth)
                {
                    case ScanData.ChWidth.Band20MHz:
                        list.Add(_primaryChannel);
                        break;
                    case ScanData.ChWidth.Band40MHzPlus:
                        list.AddRange(new[] {_primaryChannel, _primaryChannel + 4});
                        break;
                    case ScanData.ChWidth.Band40MHzMinus:
                        list.AddRange(new[] {_primaryChannel, _primaryChannel - 4});
                        break;
                    case ScanData.ChWidth.Band80MHz:
                        int left;
                        int right;
                        if (_primaryChannel.GetChannelRangeOf80(out left, out right))
                        {
                            for (var i = 0; i < 4; i++)
                            {
                                list.Add(left + (4*i));
                            }
                        }
                        break;
                    case ScanData.ChWidth.Band160MHz:
                        if (_primaryChannel.GetChannelRangeOf160(out left, out right))
                        {
                            for (var i = 0; i < 8; i++)
                            {
                                list.Add(left + (4*i));
                            }
                        }
                        break;
                }

                return list;
            }
        }

        public int ChannelWidth
        {
            get
            {
                return _channelWidth;
            }
            set
            {
                _channelWidth = value;
                OnPropertyChanged("ChannelWidth");
            }
        }

        ScanData.ChWidth _chwidth = ScanData.ChWidth.Band20MHz;

        public ChannelInfo(int primary, ScanData.ChWidth channelWidth)
        {
            // Set first because the Channel setter reads it.
            _chwidth = channelWidth;
            Channel = primary;
            // The numeric width from SsidData.ChWidthToInt is kept apart from _chwidth, which
            // drives all channel calculations.
            ChannelWidth = SsidData.ChWidthToInt(channelWidth);
        }

        /// <summary>
        /// Repeats the constructor's steps in the same order, so an existing instance can be
        /// retargeted and raises notifications for Channel, ChannelWidth and, when it changes,
        /// PrimaryChannel.
        /// </summary>
        public void UpdateChannelInfo(int primary, ScanData.ChWidth channelWidth)
        {
            _chwidth = channelWidth;
            Channel = primary;
            ChannelWidth = SsidData.ChWidthToInt(channelWidth);
        }
    }
}
