/*
 * Colours each RSSI graph entry by channel congestion. Visible entries start as OK and hidden ones
 * as grey; then a count of entries per exact channel string is rebuilt, and a fixed sequence of
 * checks repaints entries as alert or warning. Alert checks run first, and each later warning
 * check skips entries already at alert, so a warning never replaces an alert. The counts in
 * _channelList live on the single shared instance and are rebuilt at the start of each
 * SetDiagnosisGraphColor call. A final pass greys hidden entries and those at or below the RSSI
 * threshold.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using System.Linq;
using garlatix.SurveyAssistant.Controls;

namespace garlatix.SurveyAssistant.Data
{
    public class DiagnosisManager
    {
        public static DiagnosisManager Singleton { get { return _singleton; } }
        /// <summary>
        /// The private constructor leaves this as the only instance, so every caller shares one
        /// _channelList.
        /// </summary>
        private static DiagnosisManager _singleton = new DiagnosisManager();

        public static readonly Color OK_COLOR = Colors.SeaGreen;
        public static readonly Color WARNING_COLOR = Colors.Gold;
        public static readonly Color ALERT_COLOR = Color.FromRgb(232, 0, 0);
        public static readonly Color DEFAULT_SELECT_COLOR = Colors.Gray;

        /// <summary>
        /// Maps each exact channel string to how many counted entries carry it. "36,40" and "40,36"
        /// are separate keys.
        /// </summary>
        private Dictionary<string, int> _channelList = new Dictionary<string, int>();

        private DiagnosisManager()
        {
        }

        public void SetDiagnosisGraphColor( IList<RssiGraphData> dataList, RssiGraphData ownerSsid )
        {
            if ( dataList == null )
            {
                return;
            }

            dataList.ToList().ForEach(o =>
            {
                o.DiagnosisDisplayColor = (o.Visibility == System.Windows.Visibility.Visible ? OK_COLOR : DEFAULT_SELECT_COLOR);
            });

            // Must run before the checks, which all read _channelList.
            CreateChannelList( dataList, ownerSsid );

            CheckSpecificChannel( dataList );
            CheckOverlappedAlert( dataList );
            CheckInterfere( dataList );
            CheckHTInterfere( dataList );
            CheckOverlappedWarning( dataList );

            CheckAdjacent24G( dataList );
            CheckAdjacent5G( dataList );

            dataList.ToList().ForEach(o =>
            {
                if ( o.Visibility != System.Windows.Visibility.Visible )
                {
                    o.DiagnosisDisplayColor = DEFAULT_SELECT_COLOR;
                }

                if (AmcSettings.UseThreshold && o.Rssi <= AmcSettings.ThresholdValue)
                {
                    o.DiagnosisDisplayColor = DEFAULT_SELECT_COLOR;
                }
            });
        }

        private void CreateChannelList( IList<RssiGraphData> dataList, RssiGraphData ownerSsid )
        {
            _channelList.Clear();

            foreach (var data in dataList)
            {
                if (data.Visibility == System.Windows.Visibility.Visible)
                {
                    // Entries at or below the threshold are left out of the counts, so they cannot
                    // cause other entries to be flagged.
                    if (AmcSettings.UseThreshold && data.Rssi <= AmcSettings.ThresholdValue)
                    {
                        continue;
                    }
                    AddChannelList(data.ChannelString);
                }
            }

            // The owner's channel string is counted once more, which can push a channel over the
            // overlap thresholds.
            if (ownerSsid != null && AmcSettings.UseDeviceInterference)
            {
                AddChannelList(ownerSsid.ChannelString);
            }
        }

        private void AddChannelList( string channelString )
        {
            if (_channelList.Keys.Contains(channelString))
            {
                _channelList[channelString]++;
            }
            else
            {
                _channelList[channelString] = 1;
            }
        }


        private void CheckHTInterfere( IList<RssiGraphData> dataList )
        {
            if (!AmcSettings.CheckExtendedCh)
            {
                return;
            }

            // Takes each key with more than one channel and keeps it only when each of its
            // channels totals more than 1 across all keys containing it. With {"36,40":1, "40":1},
            // channel 36 totals 1, so nothing happens. With {"36,40":2}, entries wider than 20
            // with exactly that string turn to warning unless already alert.
            _channelList.Where(   o => o.Key.Split( ',').Count() > 1)
                        .Where(o => o.Key.Split(',').All(ch => _channelList.Where(m => m.Key.Split( ',').Contains(ch)).Sum(m => m.Value) > 1))
                        .Select(o => o.Key)
                        .ToList()
                        .ForEach(ch =>
                        {
                            dataList.Where(o => o.ChannelWidth > 20)
                                    .Where(o => o.DiagnosisDisplayColor != ALERT_COLOR)
                                    .Where(o => o.ChannelString == ch)
                                    .ToList()
                                    .ForEach(o => o.DiagnosisDisplayColor = WARNING_COLOR);
                        });
        }

        private void CheckSpecificChannel( IList<RssiGraphData> dataList )
        {
            if (!AmcSettings.UseSpecificChannel)
            {
                return;
            }
            
            // Only entries with primary channel 14 or lower are checked, and each comma-separated
            // piece must appear in the safe list as exact text. With a safe list of 1,6,11, "6"
            // passes while "3" and "1,5" turn to alert.
            dataList
                .Where(rssi => rssi.PrimaryChannel <= 14)
                .Where(rssi =>
                {
                    var chString = rssi.ChannelString.Split(',');
                    return !chString.All(ch =>
                    {
                        return AmcSettings.SafeChannelList.Split(',').Contains(ch);
                    });
                })
                .ToList()
                .ForEach(rssi => rssi.DiagnosisDisplayColor = ALERT_COLOR);
        }

        private void CheckInterfere( IList<RssiGraphData> dataList )
        {
            // Runs regardless of settings. For each counted channel i from 1 to 14, it looks up to
            // three channels higher, capped at 13 for i of 11 and 12 and at 14 for 13 and 14. At
            // the first counted neighbour j it alerts every entry on i or j. Counts on 1 and 3
            // alert both; counts on 1 and 6 alert neither.
            for( int i = 1; i <= 14; i++ )
            {
                if ( _channelList.Keys.Any(o => o.Split(',').Contains(i.ToString())))
                {
                    var end = i + 3;
                    if (i>10)
                    {
                        end = 13;
                    }
                    if (i>12)
                    {
                        end = 14;
                    }
                    for (int j = i + 1; j <= end; j++)
                    {
                        if (_channelList.Keys.Any( o => o.Split(',').Contains(j.ToString())))
                        {
                            dataList
                                .Where(o => o.ChannelString.Split(',').Contains(i.ToString()) || 
                                            o.ChannelString.Split(',').Contains(j.ToString()))
                                .ToList()
                                .ForEach(o => o.DiagnosisDisplayColor = ALERT_COLOR);
                            break;
                        }
                    }
                }
            }
        }


        private void CheckAdjacent24G( IList<RssiGraphData> dataList )
        {
            if (!AmcSettings.UseAdjacent_24)
            {
                return;
            }

            CheckAdjacent( dataList, 1, 13, 1 );
        }

        private void CheckOverlappedWarning( IList<RssiGraphData> dataList )
        {
            if (!AmcSettings.UseOverlapped)
            {
                return;
            }

            // Only non-alert entries are passed, so the warning threshold cannot overwrite earlier
            // alerts.
            CheckOverlapped(dataList.Where( o => o.DiagnosisDisplayColor != ALERT_COLOR ).ToList(),
                            AmcSettings.WarnChNum,
                            WARNING_COLOR);
        }

        private void CheckOverlappedAlert( IList<RssiGraphData> dataList )
        {
            if (!AmcSettings.UseOverlapped)
            {
                return;
            }

            CheckOverlapped(dataList,
                            AmcSettings.AlertChNum,
                            ALERT_COLOR);
        }

        private void CheckOverlapped( IList<RssiGraphData> dataList, int threshold, Color color )
        {
            // Candidates are 1 to 14 plus 36 to 64, 100 to 140 and 149 to 165 in steps of 4; no
            // other channel number is tested here.
            var channels = new List<int>();
            for ( int i = 1; i <= 14; i++)
            {
                channels.Add( i );
            }

            for (int i = 36; i <= 64; i += 4)
            {
                channels.Add(i);
            }

            for (int i = 100; i <= 140; i += 4)
            {
                channels.Add(i);
            }

            for (int i = 149; i <= 165; i += 4)
            {
                channels.Add(i);
            }

            // A channel is flagged when the counts of all keys containing it as a comma-separated
            // piece sum to the threshold or more. Every given entry containing that channel is
            // then recoloured. For example, threshold 3 with {"6":2, "6,10":1} flags 6 but not 10.
            channels.Where(ch => _channelList.Where(o => o.Key.Split(',').Contains(ch.ToString()))
                .Sum(o => o.Value) >= threshold)
                .ToList()
                .ForEach(ch =>
                {
                    dataList.Where(o => o.ChannelString.Split(',').Contains(ch.ToString()))
                        .ToList()
                        .ForEach(o => o.DiagnosisDisplayColor = color);
                });
        }

        private void CheckAdjacent5G( IList<RssiGraphData> dataList )
        {
            if (!AmcSettings.UseAdjacent_5)
            {
                return;
            }

            // Two runs, so the scan steps through 36–140 and then 149–165.
            CheckAdjacent(dataList, 36, 140, 4);
            CheckAdjacent(dataList, 149, 165, 4);
        }

        /// <summary>
        /// Neighbours are always found at an offset of 4, whatever the step, so in the 2.4 GHz run
        /// channel 6 is compared with 2 and 10. Non-alert entries on i that share no channel with a
        /// neighbouring key become warning. Counts on "36" and "40" warn entries on both, but an
        /// entry "36,40" is skipped because it shares a channel with each.
        /// </summary>
        private void CheckAdjacent( IList<RssiGraphData> dataList, int from, int to, int step )
        {
            for (int i = from; i <= to; i += step)
            {
                if (_channelList.Keys.Any(o => o.Split(',').Contains(i.ToString())))
                {
                    _channelList.Keys
                                .Where(o => o.Split(',').Contains((i - 4).ToString()) ||
                                            o.Split(',').Contains((i + 4).ToString()))
                                .Where(o => !o.Split(',').Contains(i.ToString()))
                                .ToList()
                                .ForEach(o =>
                                {
                                    dataList.Where(d => d.DiagnosisDisplayColor != ALERT_COLOR)
                                        .Where(d => d.ChannelString.Split(',').Any(s => s == i.ToString()))
                                        .Where(d => !d.ChannelString.Split(',').Any(s => o.Split(',').ToList().Any(c => s == c)))
                                        .ToList()
                                        .ForEach(d => d.DiagnosisDisplayColor = WARNING_COLOR);
                                });
                }
            }
        }

    }
}
