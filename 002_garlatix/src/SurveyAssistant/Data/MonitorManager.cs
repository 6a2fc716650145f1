/*
 * Runs a timed series of surveys of a fixed device list between a start time and an end time,
 * through the single instance from GetInstance. StartMonitoring checks the request, copies the
 * device list and arms a timer for the start time. Each TimerFired run requests one survey from
 * DataManager and then arms the next timer. Completed is raised at the end time, after a failed
 * survey, or when monitoring was stopped while a survey was running.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Timers;

namespace garlatix.SurveyAssistant.Data
{
	public class MonitorManager
	{
		/// <summary>
		/// These bounds are in minutes, so StartMonitoring accepts intervals from 10 minutes to one
		/// day.
		/// </summary>
		public const Int32 MIN_INTERVAL_TIME = 10;
		public const Int32 MAX_INTERVAL_TIME = 1440;

		public Boolean MonitorRunning { get; private set; }

		public DateTime MonitorStart { get; private set; }
		public DateTime MonitorEnd { get; private set; }
		public Int32 IntervalTime { get; private set; }

		/// <summary>
		/// Each read returns a new read-only wrapper over the internal list.
		/// </summary>
		public IReadOnlyCollection<Device> TargetList { get { return new ReadOnlyCollection<Device>(_targetList); } }

		private static MonitorManager _instance;
		private List<Device> _targetList;
		private Timer _timer;
		/// <summary>
		/// Counts the ticks fired since StartMonitoring; the next tick time is derived from it.
		/// </summary>
		private UInt32 _count;
		/// <summary>
		/// Set while this class awaits a survey, so a tick that arrives then skips its own survey.
		/// </summary>
		private Boolean _isMonitorRefreshing;
		static MonitorManager()
		{
			_instance = new MonitorManager();
		}

		private MonitorManager()
		{
			this.MonitorRunning = false;
			_isMonitorRefreshing = false;
			this.MonitorStart = DateTime.Now;
			this.MonitorEnd = DateTime.Now;
			this.IntervalTime = 60;
			_targetList = null;
			_timer = null;
		}

		private async void TimerFired(Object sender, ElapsedEventArgs e)
		{
			// Each timer fires once and is discarded; the next one is made from the schedule
			// below. A tick of a timer that monitoring has since stopped or replaced is dropped.
			var timer = (Timer)sender;
			timer.Stop();
			timer.Elapsed -= TimerFired;
			if (timer != _timer)
			{
				return;
			}
			_timer = null;
			DebugLog.Output("TimerFired!! at {0}", DateTime.Now);
			_count++;

			DataManager dataManager = DataManager.GetInstance();

			// A survey is skipped, not queued, when one is already running here or in DataManager;
			// the schedule still advances.
			if (_isMonitorRefreshing == false && dataManager.IsUpdating == false)
			{
				_isMonitorRefreshing = true;
				if (await dataManager.RequestSurvey(_targetList, DataManager.SurveyTimeout, false) == false)
				{
					_isMonitorRefreshing = false;
					this.StopMonitoring();
					if (Completed != null)
					{
						Completed();
					}

					return;
				}
				_isMonitorRefreshing = false;
			}
			if (this.MonitorRunning == false)
			{
				if (Completed != null)
				{
					Completed();
				}

				return;
			}

			// Ticks are anchored to MonitorStart, so late ticks do not shift the schedule. For
			// example, start 9:00, interval 10 and count 3 give 9:30, and an end of 9:25 stops
			// monitoring instead.
			DateTime nextTick = this.MonitorStart.AddMinutes(IntervalTime * _count);
			if (this.MonitorEnd < nextTick)
			{
				this.StopMonitoring();
				if (Completed != null)
				{
					Completed();
				}

				return;
			}

			// A tick already past, as after a survey longer than the interval, runs in 100 ms.
			TimeSpan timeSpan = nextTick - DateTime.Now;
			_timer = new Timer(Math.Max(timeSpan.TotalMilliseconds, 100.0));
			_timer.Elapsed += TimerFired;
			_timer.Start();
		}

		public static MonitorManager GetInstance()
		{
			return _instance;
		}

		/// <summary>
		/// モニタリングを開始する
		/// </summary>
		/// <param name="targetList">Survey対象端末リスト</param>
		/// <param name="start">開始予定時刻</param>
		/// <param name="end">終了予定時刻</param>
		/// <param name="interval">Survey間隔[分]</param>
		/// <returns>成功 : true, それ以外 : false</returns>
		public Boolean StartMonitoring(IEnumerable<Device> targetList, DateTime start, DateTime end, Int32 interval)
		{
			if (this.MonitorRunning)
			{
				return false;
			}

			if (interval < MIN_INTERVAL_TIME || interval > MAX_INTERVAL_TIME)
			{
				return false;
			}

			// An empty target list is rejected the same way as a null one.
			if (targetList == null || targetList.Count() == 0)
			{
				return false;
			}
			_targetList = new List<Device>(targetList);

			this.MonitorStart = start;
			this.MonitorEnd = end;
			this.IntervalTime = interval;
			_count = 0;

			TimeSpan timeSpan = start - DateTime.Now;
			Double time = timeSpan.TotalMilliseconds;
			if (time < 0.0)
			{
				// 開始時刻を過去の日時に設定された場合は100ms後にモニタリング開始する
				// ※ここに入ってくることがあることは考えられていない
				time = 100.0;
				// The schedule is anchored to MonitorStart, so it is moved to now to keep later
				// ticks whole intervals after this first one.
				this.MonitorStart = DateTime.Now;
			}

			// System.Timers.Timer raises Elapsed on a thread-pool thread, so TimerFired runs off
			// the UI thread.
			_timer = new Timer(time);
			_timer.Elapsed += TimerFired;
			_timer.Start();
			this.MonitorRunning = true;

			return true;
		}

		/// <summary>
		/// モニタリングを停止する
		/// </summary>
		/// <returns>成功 : true, それ以外 : false</returns>
		public Boolean StopMonitoring()
		{
			if (this.MonitorRunning == false)
			{
				return false;
			}

			// A TimerFired run that is already awaiting a survey sees this flag afterwards and
			// raises Completed.
			this.MonitorRunning = false;

			if (_timer != null)
			{
				_timer.Stop();
				_timer.Elapsed -= TimerFired;
				_timer = null;
			}

			return true;
		}


		// 定期Survey完了通知用
		public event MonitoringCompletedEventHandler Completed;
	}
}
