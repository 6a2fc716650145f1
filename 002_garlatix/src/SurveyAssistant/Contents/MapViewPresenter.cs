/*
 * Shows a floor-map image with one movable graph for each device placed on it. It has a view mode,
 * where clicking graphs selects them in order for display, and an edit mode, where graphs are
 * dragged, added, deleted, resized or given another device. The selected MapInfo drives
 * everything: changing it reloads the image and rebuilds the graph models from its DeviceList,
 * matching each point to live RSSI data by its colon-separated hex Ethernet address or building a
 * placeholder. Edits are recorded as control logs on an undo stack and a redo stack, and leaving
 * edit mode clears both. View commands route string parameters such as "Add" or "Prev" to Execute
 * and CanExecute pairs, and map changes are saved through DataManager.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using garlatix.SurveyAssistant.Data;
using garlatix.SurveyAssistant.Controls;
using garlatix.SurveyAssistant.Contents.Map;
using garlatix.SurveyAssistant.Properties;
using System.Linq;
using System.Collections.Specialized;
using System.Collections.ObjectModel;
using System.Collections;


namespace garlatix.SurveyAssistant.Contents
{
	/// <summary>
	/// Owns a MapViewModel and a MapView, both created in the constructor. Every member reaches the
	/// view model by casting _viewModel to MapViewModel.
	/// </summary>
	public class MapViewPresenter : BaseViewPresenter
	{
		/// <summary>
		/// Graph scale given to each newly added map; Expansion and Reduction then step it by 0.05.
		/// </summary>
		private const double DEFAULT_GRAPH_SCALE = 0.3;
		/// <summary>
		/// Grid step in map units. Positions snap down to multiples of it, and a drag must pass one
		/// step before it counts, so changing it changes both the snap and the drag threshold.
		/// </summary>
		private const double GRID_SCALE_POINT = 10;

		/// <summary>
		/// Set once the current press has moved past one grid step; OnMouseUp reads it to tell a
		/// click, which toggles selection, from a drag, which records a move.
		/// </summary>
		private bool _onDrag;
		/// <summary>
		/// Mouse position at the press minus the graph position times the map scale, which is the
		/// grab offset; OnMouseMoved subtracts it so the graph keeps that offset under the cursor.
		/// </summary>
		private Point _startMove;
		/// <summary>
		/// Graph position when the press started, used as the OldPoint of the move log.
		/// </summary>
		private Point _prevPoint;
		/// <summary>
		/// Graph under an active press in edit mode, null between presses, so a stray MouseUp or
		/// MouseLeave returns early.
		/// </summary>
		private MapViewGraphModel _movingDialogModel;
		/// <summary>
		/// A single dialog presenter reused for every add or change request; its NewDeviceAdd and
		/// ChangeDevice events lead to DeviceAdded and DeviceChanged.
		/// </summary>
		private SetGraphDialogPresenter _setGraphPresenter;

		/// <summary>
		/// Undo history, with the latest edit on top. Each new edit goes through PushLogToPrev,
		/// which also empties _nextStack.
		/// </summary>
		private Stack<MapControlLog>	_prevStack;
		/// <summary>
		/// Redo history, filled by Prev and drained by Next.
		/// </summary>
		private Stack<MapControlLog>	_nextStack;


		#region プロパティ
		/// <summary>
		/// マップ
		/// </summary>
		private MapInfo CurrentMap
		{
			get { return (_viewModel as MapViewModel).SelectedMap; }
			set
			{
				// Reloads only when the map really differs: either side is null, or the Name or
				// ImagePath changed. Another MapInfo with the same Name and ImagePath is ignored
				// and is not even stored in SelectedMap.
				if ((_viewModel as MapViewModel).SelectedMap == null || value == null ||
					(_viewModel as MapViewModel).SelectedMap.Name != value.Name ||
					(_viewModel as MapViewModel).SelectedMap.ImagePath != value.ImagePath)
				{
					(_viewModel as MapViewModel).SelectedMap = value;
					// The order matters: first the image, then graphs from the new DeviceList,
					// then the status message, which counts those graphs.
					SetMapImage();
					SetupGraphData();
					SetStatusMessage();
				}
			}
		}

		#endregion

		#region コンストラクタ
		/// <summary>
		/// Initializes a new instance of the <see cref="MapViewPresenter"/> class.
		/// </summary>
		public MapViewPresenter()
			: base()
		{
			// The view is built around this view model, so the view model exists before any
			// command is attached to it.
			_viewModel = new MapViewModel();
			View = new MapView(_viewModel);

			_viewModel.ViewSizeChanged = new RelayCommand(new Action<object>(o => ViewSizeChanged(o)));

			DataManager	instance = DataManager.GetInstance();

			(_viewModel as MapViewModel).MapButtonCliecked = new RelayCommand(new Action<object>(MapButtonExecute), new Predicate<object>(CanMapButtonExecute));
			(_viewModel as MapViewModel).GraphButtonCliecked = new ToggleCommand(new Action<object>(GraphButtonExecute), new Predicate<object>(CanGraphButtonExecute));
			(_viewModel as MapViewModel).ToolButton = new RelayCommand(new Action<object>(ToolButtonExecute), new Predicate<object>(CanToolButtonExecute));
			// Lets SelectedMap changes raised by the view model reload the map; see
			// ViewModelPropertyChanged.
			_viewModel.PropertyChanged += new PropertyChangedEventHandler(ViewModelPropertyChanged);

			IDictionary<string, MapInfo>	mapList = instance.MapList;
			// Maps are added in dictionary enumeration order and the first becomes current.
			// Assigning CurrentMap here already loads the image and builds graphs, before the mode
			// list below is assigned.
			if (mapList != null && mapList.Count > 0)
			{
				foreach (MapInfo value in mapList.Values)
				{
					(_viewModel as MapViewModel).MapList.Add(value);
				}
				CurrentMap = (_viewModel as MapViewModel).MapList[0];
			}
			else
			{
				// With no maps only the status text is set, and CurrentMap stays as the view model
				// left it.
				_statusMessage = Resources.MapView_NoData;
			}


			// Builds the mode list from the enum. Only Graph and Info get an entry; any other
			// value is skipped by the continue. The first entry, in enum value order, becomes the
			// selection.
			Array						mapGraphModeList = Enum.GetValues(typeof(MapGraphMode.GraphDispMode));

			List<MapGraphMode>			modeList = new List<MapGraphMode>();
			foreach (MapGraphMode.GraphDispMode mapGraphMode in mapGraphModeList)
			{
				string		modeItemString = null;

				switch(mapGraphMode)
				{
				case MapGraphMode.GraphDispMode.Graph:	modeItemString = Resources.Label_GraphMode; break;
				case MapGraphMode.GraphDispMode.Info: 	modeItemString = Resources.Label_InfoMode; break;
				default:								continue;
				}

				MapGraphMode	modeItem = new MapGraphMode(modeItemString, mapGraphMode);
				modeList.Add(modeItem);
			}
			(_viewModel as MapViewModel).ModeList = modeList;
			(_viewModel as MapViewModel).SelectedMode = modeList[0];

			_movingDialogModel = null;

			(_viewModel as MapViewModel).IsEditMode = false;
			// Created once and kept for the presenter's lifetime; ChangeMapMode closes it when
			// edit mode ends.
			_setGraphPresenter = new SetGraphDialogPresenter();
			_setGraphPresenter.NewDeviceAdd += new AddNewDeviceEventHandler(DeviceAdded);
			_setGraphPresenter.ChangeDevice += new ChangeDeviceEventHandler(DeviceChanged);

			_prevStack = new Stack<MapControlLog>();
			_nextStack = new Stack<MapControlLog>();

			// Both DataManager events copy device status onto map graphs that have no live source
			// data.
			instance.DeviceUpdated += new DeviceUpdatedHandler(DeviceUpdated);
			instance.SurveyCollectionStarted += new SurveyCollectionStartEventHandler(SurveyStarted);
		}

		#endregion

		#region このクラスのメソッド

		/// <summary>
		/// When a survey collection starts, each device in Updating state whose address has no
		/// entry in GraphSourceManager's data passes its status to the RssiData of every map graph
		/// with the same address. All with a lambda that always returns true works as a loop that
		/// visits every item.
		/// </summary>
		private void SurveyStarted()
		{
			DataManager	instance = DataManager.GetInstance();
			IEnumerable<Device> updatingDevices = instance.DeviceList.Where(dev => dev.Status == Device.DeviceStatus.Updating);
			if (updatingDevices != null && updatingDevices.Count() > 0)
			{
				updatingDevices.All(dev =>
				{
					PhysicalAddress		ethernetAddr = new PhysicalAddress(dev.EthernetAddressBytes);
					// SingleOrDefault returns null when no entry matches and throws if more than
					// one matches; only the null case goes on to update the map graphs.
					RssiDataObtainedByMachine sourceGraph = GraphSourceManager.Singleton.GraphData.SingleOrDefault(o => o.EthernetAddress.Equals(ethernetAddr));
					if (sourceGraph == null)
					{
						MapViewModel	viewModel = _viewModel as MapViewModel;
						if (viewModel != null && viewModel.Graphs != null && viewModel.Graphs.Count > 0)
						{
							// This matches on the string form of the address, while the lookup
							// above compares PhysicalAddress objects.
							IEnumerable<RssiDataObtainedByMachine>			mapGraphs = viewModel.Graphs.Where(model => model.EthernetAddress == dev.EthernetAddress).Select(model => model.RssiData);
							if (mapGraphs != null && mapGraphs.Count() > 0)
							{
								mapGraphs.All(graph =>
								{
									graph.Status = dev.Status;
									return true;
								});
							}
						}
					}

					return true;
				});
			}
		}


		/// <summary>
		/// Does the same status copy as SurveyStarted, but for one device. Dispatcher.Invoke runs
		/// it on the view's thread and blocks until it is done; without a view, the action runs
		/// inline on the caller's thread.
		/// </summary>
		private void DeviceUpdated(Device dev)
		{
			Action		act = new Action(() =>
			{
				PhysicalAddress			ethernetAddr = new PhysicalAddress(dev.EthernetAddressBytes);
				RssiDataObtainedByMachine sourceGraph = GraphSourceManager.Singleton.GraphData.SingleOrDefault(o => o.EthernetAddress.Equals(ethernetAddr));
				if (sourceGraph == null)
				{
					MapViewModel	viewModel = _viewModel as MapViewModel;
					if (viewModel != null && viewModel.Graphs != null && viewModel.Graphs.Count > 0)
					{
						IEnumerable<RssiDataObtainedByMachine>			mapGraphs = viewModel.Graphs.Where(model => model.EthernetAddress == dev.EthernetAddress).Select(model => model.RssiData);
						if (mapGraphs != null && mapGraphs.Count() > 0)
						{
							mapGraphs.All(graph =>
							{
								graph.Status = dev.Status;
								return true;
							});
						}
					}
				}
			});

			if (View != null)
			{
				View.Dispatcher.Invoke(act);
			}
			else
			{
				act();
			}
		}
		/// <summary>
		/// マップイメージを画面に設定する
		/// </summary>
		private void SetMapImage()
		{
			// The whole file is read into memory before decoding, so the image file is not held
			// open. Any failure, such as a missing path or an undecodable file, is logged and
			// replaced by a 1x1 black-and-white bitmap, so a selected map always gets a non-null
			// MapImage. With no map, MapImage is cleared.
			if (CurrentMap != null)
			{
				WriteableBitmap image;

				try
				{
					byte[] imageByte = File.ReadAllBytes(CurrentMap.ImagePath);
					MemoryStream stream = new MemoryStream(imageByte);
					image = new WriteableBitmap(BitmapFrame.Create(stream));
					stream.Close();
				}
				catch (Exception ex)
				{
					DebugLog.Output("[{0}]Bitmap Error! {1}", CurrentMap.ImagePath, ex.Message);
					image = new WriteableBitmap(1, 1, 1, 1, PixelFormats.BlackWhite, BitmapPalettes.BlackAndWhite);
				}
				(_viewModel as MapViewModel).MapImage = image;
			}
			else
			{
				(_viewModel as MapViewModel).MapImage = null;
			}
		}
		
		/// <summary>
		/// グラフDoubleClick処理
		/// </summary>
		/// <param name="mapModel">マップグラフモデル</param>
		private void OnGraphViewDoubleClicked(MapViewGraphModel mapModel)
		{
			// A double click opens only this graph through ChangeView and is ignored in edit mode.
			// Afterwards every selection and order is reset.
			if (mapModel != null && !(_viewModel as MapViewModel).IsEditMode)
			{
				List<RssiDataObtainedByMachine>		machineList = new List<RssiDataObtainedByMachine>() { mapModel.Presenter.RssiData };
				
				ChangeView(machineList);
				(_viewModel as MapViewModel).Graphs.All(model =>
					{
						model.IsSelected = false;
						model.SelectedOrder = 0;
						return true;
					});
			}
		}

		/// <summary>
		/// グラフClick処理
		/// </summary>
		/// <param name="mapModel">マップグラフモデル</param>
		private void OnGraphViewClicked(MapViewGraphModel mapModel)
		{
			if (mapModel != null)
			{
				// In edit mode a press starts a possible drag. Otherwise the graph's timer
				// separates a single click from a double click.
				if ((_viewModel as MapViewModel).IsEditMode)
				{
					Canvas	canvas = ExpandedFunctions.FindChild<Canvas>(View, MapView.CanvasName);
					if (canvas != null)
					{
						// The three canvas handlers are added on each press and removed in
						// OnMouseUp or OnMouseLeave, whichever fires first, so they live only for
						// one press.
						_onDrag = false;
						_movingDialogModel = mapModel;
						canvas.MouseMove += new MouseEventHandler(OnMouseMoved);
						canvas.MouseUp += new MouseButtonEventHandler(OnMouseUp);
						canvas.MouseLeave += new MouseEventHandler(OnMouseLeave);

						// Worked example: a graph at (100, 50) with Scale 2, pressed at (230,
						// 120), gives _startMove (30, 20). With MapScale also 2, a cursor later at
						// (290, 120) maps to ((290-30)/2, (120-20)/2) = (130, 50) in OnMouseMoved.
						_prevPoint = mapModel.Position;
						_startMove = Mouse.GetPosition(canvas);
						_startMove.X -= _prevPoint.X * (_viewModel as MapViewModel).Scale;
						_startMove.Y -= _prevPoint.Y * (_viewModel as MapViewModel).Scale;
					}
				}
				else
				{
					// A click while the timer is still running is the second click of a double
					// click. The pending single click is cancelled by unhooking and stopping the
					// timer, and the double-click path runs instead.
					if (mapModel.Timer.IsEnabled)
					{
						mapModel.Timer.Tick -= new EventHandler(OnSingleClick);
						mapModel.Timer.Stop();

						OnGraphViewDoubleClicked(mapModel);
					}
					else
					{
						// On a first click the graph is stored in Tag and the timer starts. If no
						// second click arrives in time, OnSingleClick toggles the selection.
						mapModel.Timer.Tag = mapModel;
						mapModel.Timer.Tick += new EventHandler(OnSingleClick);
						mapModel.Timer.Start();
					}
				}
			}
		}

		/// <summary>
		/// グラフシングルクリック処理
		/// </summary>
		/// <param name="sender">送信者</param>
		/// <param name="e">イベントデータ</param>
		private void OnSingleClick(object sender, EventArgs e)
		{
			// Only a DispatcherTimer sender is handled. The timer is stopped and unhooked at once,
			// so one click fires this handler only once.
			DispatcherTimer		timer = sender as DispatcherTimer;
			if (timer == null)
			{
				return;
			}

			timer.Stop();
			timer.Tick -= new EventHandler(OnSingleClick);

			MapViewGraphModel	mapModel = timer.Tag as MapViewGraphModel;
			// A newly selected graph gets int.MaxValue, so it sorts after all earlier selections
			// before renumbering. Example: with A=1 and B=2 selected, clicking C gives C MaxValue
			// and then 3; deselecting A afterwards renumbers B to 1 and C to 2. A deselected graph
			// keeps its old number, but the filter drops it.
			mapModel.IsSelected = !mapModel.IsSelected;
			if (mapModel.IsSelected)
			{
				mapModel.SelectedOrder = int.MaxValue;
			}

			IOrderedEnumerable<MapViewGraphModel>		mapModelList = (_viewModel as MapViewModel).Graphs.Where(model => model.IsSelected).OrderBy(model => model.SelectedOrder);
			if (mapModelList != null && mapModelList.Count() > 0)
			{
				// 順位を振り直す
				int		i = 1;
				foreach (MapViewGraphModel model in mapModelList)
				{
					model.SelectedOrder = i;
					++i;
				}
			}

			// Makes WPF re-run CanExecute, so commands that depend on the selection, such as
			// "Graph", update.
			CommandManager.InvalidateRequerySuggested();
		}

		/// <summary>
		/// ドラッグを反映
		/// </summary>
		/// <returns>反映されたか</returns>
		private bool AdjustDragged()
		{
			// Keeps the graph inside the map and snaps it down to the grid, in map units. The map
			// spans MapWidth / Scale units and the graph spans Width * graph Scale / Scale units.
			// Example: MapWidth 800, Scale 2, Width 200 and graph Scale 0.5 give a 400-unit map
			// and a 50-unit graph, so X is held to 0..350; X 357 becomes 350 and X 343 becomes
			// 340. Returns true only when the position changed.
			MapViewModel	viewModel = _viewModel as MapViewModel;
			Point point = _movingDialogModel.Position;
			if (point.X < 0)
			{
				point.X = 0;
			}
			if (point.X > viewModel.MapWidth / viewModel.Scale - _movingDialogModel.Width * _movingDialogModel.Scale / viewModel.Scale)
			{
				point.X = viewModel.MapWidth / viewModel.Scale - _movingDialogModel.Width * _movingDialogModel.Scale / viewModel.Scale;
			}
			if (point.Y < 0)
			{
				point.Y = 0;
			}
			if (point.Y > viewModel.MapHeight / viewModel.Scale - _movingDialogModel.Height * _movingDialogModel.Scale / viewModel.Scale)
			{
				point.Y = viewModel.MapHeight / viewModel.Scale - _movingDialogModel.Height * _movingDialogModel.Scale / viewModel.Scale;
			}

			if (point.X % GRID_SCALE_POINT != 0)
			{
				point.X -= point.X % GRID_SCALE_POINT;
			}
			if (point.Y % GRID_SCALE_POINT != 0)
			{
				point.Y -= point.Y % GRID_SCALE_POINT;
			}

			if (point.X != _movingDialogModel.X || point.Y != _movingDialogModel.Y)
			{
				_movingDialogModel.Position = point;
				return true;
			}

			return false;
		}

		/// <summary>
		/// キャンバスからマウスが離れたら処理
		/// </summary>
		/// <param name="sender">送信者</param>
		/// <param name="e">イベントパラメータ</param>
		private void OnMouseLeave(object sender, MouseEventArgs e)
		{
			// Leaving the canvas ends the press like a release, but a press that never dragged
			// does not toggle selection here. A drag is finished, logged for undo with its start
			// and final positions, and command states are refreshed so Prev can enable.
			Canvas	canvas = sender as Canvas;
			canvas.MouseMove -= new MouseEventHandler(OnMouseMoved);
			canvas.MouseUp -= new MouseButtonEventHandler(OnMouseUp);
			canvas.MouseLeave -= new MouseEventHandler(OnMouseLeave);

			if (_movingDialogModel == null)
			{
				return;
			}

			if (_onDrag)
			{
				AdjustDragged();
				PushLogToPrev(new MoveGraphControlLog(_movingDialogModel.EthernetAddress, _prevPoint, _movingDialogModel.Position));
				_onDrag = false;

				CommandManager.InvalidateRequerySuggested();
			}

			_movingDialogModel = null;
		}

		/// <summary>
		/// マウスアップでの処理
		/// </summary>
		/// <param name="sender">送信者</param>
		/// <param name="e">イベントパラメータ</param>
		private void OnMouseUp(object sender, MouseEventArgs e)
		{
			// A release without a drag toggles the graph's selection and tells the set-graph
			// dialog whether exactly one graph is selected, the only case where a device change is
			// offered. A release after a drag clamps and snaps once more and records the move,
			// with _prevPoint taken from the press.
			Canvas	canvas = sender as Canvas;
			canvas.MouseMove -= new MouseEventHandler(OnMouseMoved);
			canvas.MouseUp -= new MouseButtonEventHandler(OnMouseUp);
			canvas.MouseLeave -= new MouseEventHandler(OnMouseLeave);

			if (_movingDialogModel == null)
			{
				return;
			}

			if (!_onDrag)
			{
				_movingDialogModel.IsSelected = !_movingDialogModel.IsSelected;
				_setGraphPresenter.CanChangeDevice = (_viewModel as MapViewModel).Graphs.Count(model => model.IsSelected) == 1;
			}
			else
			{
				AdjustDragged();
				PushLogToPrev(new MoveGraphControlLog(_movingDialogModel.EthernetAddress, _prevPoint, _movingDialogModel.Position));
				_onDrag = false;
			}

			_movingDialogModel = null;
		}
		
		/// <summary>
		/// マウス移動処理
		/// </summary>
		/// <param name="sender">送信者</param>
		/// <param name="e">パラメータ</param>
		private void OnMouseMoved(object sender, MouseEventArgs e)
		{
			Canvas	canvas = sender as Canvas;
			// Moves count only while the left button is held; otherwise nothing changes and the
			// handlers stay until release or leave.
			if (e.LeftButton != MouseButtonState.Pressed)
			{
				return;
			}

			Point	movePoint = Mouse.GetPosition(canvas);
			// The cursor position minus the grab offset, divided by MapScale, is the position the
			// graph would take in map units.
			Point	current = new Point((movePoint.X - _startMove.X) / _movingDialogModel.MapScale, (movePoint.Y - _startMove.Y) / _movingDialogModel.MapScale);

			Point	viewPoint = _movingDialogModel.Position;
			Point	adjustPoint = _movingDialogModel.Position;

			double	diffX = current.X - viewPoint.X;
			double	diffY = current.Y - viewPoint.Y;

			double	gridPoint = GRID_SCALE_POINT;

			// Movement only counts once it passes one grid step (10 map units, 10 times MapScale
			// on screen), so a small wobble during a click stays a click and later toggles
			// selection in OnMouseUp.
			if (Math.Abs(diffX) > gridPoint || Math.Abs(diffY) > gridPoint)
			{
				if (!_onDrag)
				{
					_onDrag = true;
				}
				// Snap the step, already in map units, to whole grid cells. A diff of 37 becomes 30
				// and the position moves by 30 map units, whatever the MapScale.
				diffX -= diffX % gridPoint;
				diffY -= diffY % gridPoint;
				adjustPoint.X += diffX;
				adjustPoint.Y += diffY;
				_movingDialogModel.Position = adjustPoint;
				// The step may push the graph past the map edge, so it is clamped again and
				// snapped.
				AdjustDragged();
			}
		}

		/// <summary>
		/// プロパティ変更イベント処理
		/// </summary>
		/// <param name="sender">送信者</param>
		/// <param name="args">引数</param>
		private void ViewModelPropertyChanged(object sender, PropertyChangedEventArgs args)
		{
			// Only SelectedMap is handled. Unlike the CurrentMap setter, this path does not
			// refresh the status message.
			switch(args.PropertyName)
			{
			case "SelectedMap":
				SetMapImage();
				SetupGraphData();
				break;
			}
		}

		/// <summary>
		/// マップボタンの処理
		/// </summary>
		/// <param name="param">パラメータ</param>
		private void MapButtonExecute(object param)
		{
			// Dispatches on the button's string parameter. MapSave runs after every non-null
			// parameter, even an unknown one or a cancelled dialog, so the map list is written
			// each time.
			string mode = param == null ? null : param.ToString();
			if (mode == null)
			{
				return;
			}

			switch (mode)
			{
			case "Add":
				MapAddButton();
				break;
			case "Delete":
				MapDeleteButton();
				break;
			case "Edit":
				MapEditButton();
				break;
			}

			MapSave();
		}

		/// <summary>
		/// マップに関わるボタンが有効か
		/// </summary>
		/// <param name="param">パラメータ</param>
		/// <returns>コマンドが実行可能ならばtrue、それ以外はfalse</returns>
		private bool CanMapButtonExecute(object param)
		{
			// Every map button is disabled in edit mode. Delete and Edit also need a current map,
			// and unknown parameters are disabled.
			string mode = param == null ? null : param.ToString();
			if (mode == null)
			{
				return false;
			}

			MapViewModel	viewModel = _viewModel as MapViewModel;
			switch (mode)
			{
			case "Add":
				return viewModel.IsEditMode == false;
			case "Delete":
				if (CurrentMap == null)
				{
					return false;
				}
				return viewModel.IsEditMode == false;
			case "Edit":
				if (CurrentMap == null)
				{
					return false;
				}
				return viewModel.IsEditMode == false;
			}

			return false;
		}

		/// <summary>
		/// グラフボタンの処理
		/// </summary>
		/// <param name="param">パラメータ</param>
		private void GraphButtonExecute(object param)
		{
			// "Edit" toggles edit mode through ChangeMapMode, so the same parameter enters edit
			// mode and, the next time, leaves it with a save.
			string mode = param == null ? null : param.ToString();
			if (mode == null)
			{
				return;
			}

			MapViewModel	viewModel = _viewModel as MapViewModel;
			switch(mode)
			{
			case "Edit":
				ChangeMapMode(true);
				break;
			case "Add":
				AddMapGraph();
				break;
			case "Delete":
				DeleteGraph();
				break;
			case "Expansion":
				{
					double		prevScale = viewModel.GraphScale;
					// The scale moves in steps of 0.05, computed on whole hundredths: 0.3 gives
					// (30 + 5) / 100 = 0.35. The old and new values go into one undo log.
					viewModel.GraphScale = ((int)(viewModel.GraphScale * 100) + 5) / 100D;
					PushLogToPrev(new GraphSizeChangeControlLog(prevScale, viewModel.GraphScale));
				}
				break;
			case "Reduction":
				{
					double		prevScale = viewModel.GraphScale;
					// Same rule downward: 0.3 gives (30 - 5) / 100 = 0.25.
					viewModel.GraphScale = ((int)(viewModel.GraphScale * 100) - 5) / 100D;
					PushLogToPrev(new GraphSizeChangeControlLog(prevScale, viewModel.GraphScale));
				}
				break;
			case "Refresh":
				// Hands the RSSI data of every graph on the map, with the owning window, to
				// OnDevicesRefreshRequest.
				OnDevicesRefreshRequest(Window.GetWindow(View), (_viewModel as MapViewModel).Graphs.Select(model => model.Presenter.RssiData));
				break;
			case "Graph":
				{
					// マッピング完了
					IEnumerable<RssiDataObtainedByMachine> displayedDevices;

					// Selected graphs go to ChangeView in click order by SelectedOrder, and the
					// selection is cleared afterwards.
					displayedDevices = 
							(_viewModel as MapViewModel).Graphs.Where(model => model.IsSelected)
								.OrderBy(model => model.SelectedOrder)
								.Select(model => model.Presenter.RssiData);
					ChangeView(displayedDevices.ToList());
					(_viewModel as MapViewModel).Graphs.All(model =>
						{
							model.IsSelected = false;
							model.SelectedOrder = 0;
							return true;
						});
				}
				break;
			case "Prev":
				{
					// Stack.Pop throws on an empty stack, so this relies on CanGraphButtonExecute
					// enabling Prev and Next only when their stack holds a log. An undone log
					// moves to the redo stack, and a redone log moves back.
					MapControlLog	log = _prevStack.Pop();
					RestoreControlLog(log, true);
					_nextStack.Push(log);
				}
				break;
			case "Next":
				{
					MapControlLog	log = _nextStack.Pop();
					RestoreControlLog(log, false);
					_prevStack.Push(log);
				}
				break;
			}
		}

		/// <summary>
		/// グラフに関わるボタンが有効か
		/// </summary>
		/// <param name="param">パラメータ</param>
		/// <returns>コマンドが実行可能ならばtrue、それ以外はfalse</returns>
		private bool CanGraphButtonExecute(object param)
		{
			string mode = param == null ? null : param.ToString();
			if (mode == null)
			{
				return false;
			}

			MapViewModel				viewModel = _viewModel as MapViewModel;
			DataManager					instance = DataManager.GetInstance();
			MonitorManager				monitor = MonitorManager.GetInstance();
			IEnumerable<MapViewGraphModel>	graphModels;

			// Enable rules: Add needs edit mode; Delete needs edit mode and a selection; Expansion
			// and Reduction need edit mode, a map and at least one graph; Refresh needs devices on
			// the map, no update in progress and no running monitor; Graph needs a map and a
			// selection.
			switch (mode)
			{
			case "Edit":
				return CurrentMap != null;
			case "Add":
				return viewModel.IsEditMode == true;
			case "Delete":
				graphModels = viewModel.Graphs.Where(model => model.IsSelected);
				if (viewModel.IsEditMode)
				{
					if (graphModels != null)
					{
						return graphModels.Count() > 0;
					}
				}
				return false;
			case "Expansion":
				if (viewModel.IsEditMode && CurrentMap != null && viewModel.Graphs.Count > 0)
				{
					// The check comes before the step, so a GraphScale of 0.95 still enables
					// Expansion and leads to 1.0. Reduction likewise runs while the scale is above
					// 0.2.
					return viewModel.GraphScale < 1;
				}
				return false;
			case "Reduction":
				if (viewModel.IsEditMode && CurrentMap != null && viewModel.Graphs.Count > 0)
				{
					return viewModel.GraphScale > 0.2;
				}
				return false;
			case "Refresh":
				if (CurrentMap == null || CurrentMap.DeviceList == null || CurrentMap.DeviceList.Count <= 0 || instance.IsUpdating)
				{
					return false;
				}
				return !monitor.MonitorRunning;
			case "Graph":
				graphModels = viewModel.Graphs.Where(model => model.IsSelected);
				return CurrentMap != null && graphModels != null && graphModels.Count() > 0;
			case "Prev":
				return _prevStack.Count > 0;
			case "Next":
				return _nextStack.Count > 0;
			}

			return false;
		}

		/// <summary>
		/// ツールボタンの処理
		/// </summary>
		/// <param name="param">パラメータ</param>
		private void ToolButtonExecute(object param)
		{
			string mode = param == null ? null : param.ToString();
			if (mode == null)
			{
				return;
			}
			MapViewModel	viewModel = _viewModel as MapViewModel;
			switch (mode)
			{
			case "Expansion":
				// 少数14位まで出てくるので、30→0.3という相性誤字感じに値を設定するため
				viewModel.Scale = ((int)(viewModel.Scale * 100) + 10) / 100D;
				break;
			case "Reduction":
				// The map zoom itself moves in tenths: Scale 1.0 gives (100 - 10) / 100 = 0.9.
				viewModel.Scale = ((int)(viewModel.Scale * 100) - 10) / 100D;
				break;
			}
		}

		/// <summary>
		/// ツールに関わるボタンが有効か
		/// </summary>
		/// <param name="param">パラメータ</param>
		/// <returns>コマンドが実行可能ならばtrue、それ以外はfalse</returns>
		private bool CanToolButtonExecute(object param)
		{
			string mode = param == null ? null : param.ToString();
			if (mode == null)
			{
				return false;
			}

			MapViewModel	viewModel = _viewModel as MapViewModel;
			switch (mode)
			{

			case "Expansion":
				if (CurrentMap != null)
				{
					// The check comes before the step, so Expansion is still enabled at 2 and
					// leads to 2.1. Reduction stops once Scale is 0.1 or below.
					return viewModel.Scale <= 2;
				}
				// With no map, the break falls through to the final false.
				break;
			case "Reduction":
				if (CurrentMap != null)
				{
					return viewModel.Scale > 0.1;
				}
				break;
			}
			return false;
		}

		/// <summary>
		/// マップ追加ボタン処理
		/// </summary>
		private void MapAddButton()
		{
			// A confirmed dialog gives a new map with the default graph scale. Making it current
			// loads its image and graphs, and MapButtonExecute saves afterwards.
			MapAddDialogPresenter	presenter = new MapAddDialogPresenter();
			MapInfo	info = presenter.ShowDialog(Window.GetWindow(View));
			if (info != null)
			{
				info.GraphScale = DEFAULT_GRAPH_SCALE;
				(_viewModel as MapViewModel).MapList.Add(info);
				CurrentMap = info;
			}
		}

		/// <summary>
		/// マップ削除ボタン処理
		/// </summary>
		private void MapDeleteButton()
		{
			// On Yes the current map is removed, and the first remaining map becomes current. With
			// none left, CurrentMap becomes null and the status shows the no-data text.
			if (MessageBox.Show(Resources.MapMode_DeleteMapfile, Resources.Application_Name, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
			{
				(_viewModel as MapViewModel).MapList.Remove(CurrentMap);
				if ((_viewModel as MapViewModel).MapList.Count == 0)
				{
					CurrentMap = null;
				}
				else
				{
					CurrentMap = (_viewModel as MapViewModel).MapList[0];
				}
			}
		}

		/// <summary>
		/// 操作履歴を一つ戻す操作のログを登録
		/// </summary>
		/// <param name="log">ログ</param>
		private void PushLogToPrev(MapControlLog log)
		{
			// Any new edit makes the redo history invalid, so the redo stack is emptied after the
			// push.
			_prevStack.Push(log);

			if (_nextStack.Count > 0)
			{
				_nextStack.Clear();
			}
		}

		/// <summary>
		/// 操作ログを実行
		/// </summary>
		/// <param name="log">ログ</param>
		/// <param name="prev">操作を戻すならばtrue、進めるならばfalse</param>
		private void RestoreControlLog(MapControlLog log, bool prev)
		{
			// prev true undoes the log and false redoes it. Add and Delete logs hold the removed
			// graph objects themselves, so undo or redo puts back the same models and their
			// DevicePoints in CurrentMap.DeviceList.
			MapViewModel	viewModel = (_viewModel as MapViewModel);
			switch (log.Type)
			{
			case MapControlLog.ControlType.AddGraph:
				{
					AddGraphControlLog	addLog = (log as AddGraphControlLog);
					foreach (MapViewGraphModel graph in addLog.AddedGraphs)
					{
						if (prev)
						{
							viewModel.Graphs.Remove(graph);
							CurrentMap.DeviceList.Remove(graph.Presenter.DevicePoint);
						}
						else
						{
							viewModel.Graphs.Add(graph);
							CurrentMap.DeviceList.Add(graph.Presenter.DevicePoint);
						}
					}
				}
				break;
			case MapControlLog.ControlType.DeleteGraph:
				{
					DeleteGraphControlLog	deleteLog = (log as DeleteGraphControlLog);
					foreach (MapViewGraphModel graph in deleteLog.DeletedGraphs)
					{
						// DeleteGraph unsubscribed the scroll sync, so undo subscribes it again and
						// redo takes it off once more.
						BaseViewModel	graphViewModel = graph.Presenter.View.DataContext as BaseViewModel;
						if (prev)
						{
							graphViewModel.ScrollBarModel.PropertyChanged += new PropertyChangedEventHandler(GraphScrollBarMoved);
							viewModel.Graphs.Add(graph);
							CurrentMap.DeviceList.Add(graph.Presenter.DevicePoint);
						}
						else
						{
							graphViewModel.ScrollBarModel.PropertyChanged -= new PropertyChangedEventHandler(GraphScrollBarMoved);
							viewModel.Graphs.Remove(graph);
							CurrentMap.DeviceList.Remove(graph.Presenter.DevicePoint);
						}
					}
				}
				break;
			case MapControlLog.ControlType.MoveGraph:
				{
					MoveGraphControlLog	moveLog = (log as MoveGraphControlLog);
					string				addr = moveLog.GraphEtherAddress;

					// A move log keeps the address, not the model, so the graph is looked up
					// again. If it is no longer on the map, the log is skipped.
					MapViewGraphModel	graph = (_viewModel as MapViewModel).Graphs.FirstOrDefault(model => model.EthernetAddress == addr);
					if (graph == null)
					{
						return;
					}

					if (prev)
					{
						graph.Position = moveLog.OldPoint;
					}
					else
					{
						graph.Position = moveLog.NewPoint;
					}
				}
				break;
			case MapControlLog.ControlType.ChangeDevice:
				{
					ChangeDeviceControlLog	deviceLog = (log as ChangeDeviceControlLog);
					MapViewGraphModel		oldGraph = deviceLog.TargetGraph;
					if (prev)
					{
						// Passing the graph as sender makes DeviceChanged skip its duplicate check
						// and push no new log, which would otherwise clear the redo stack during
						// undo and redo.
						DeviceChanged(oldGraph, deviceLog.OldDevice);
					}
					else
					{
						DeviceChanged(oldGraph, deviceLog.NewDevice);
					}
				}
				break;
			case MapControlLog.ControlType.GraphSizeChange:
				{
					GraphSizeChangeControlLog		sizeLog = (log as GraphSizeChangeControlLog);
					if (prev)
					{
						viewModel.GraphScale = sizeLog.OldSize;
					}
					else
					{
						viewModel.GraphScale = sizeLog.NewSize;
					}
				}
				break;
			}
		}

		/// <summary>
		/// マップ編集ボタン処理
		/// </summary>
		private void MapEditButton()
		{
			// Opens the same dialog, filled in with the current map. The name always takes the
			// dialog value, but the image path and bitmap change only when a non-empty path comes
			// back. Graphs are not rebuilt here.
			MapAddDialogPresenter presenter = new MapAddDialogPresenter(CurrentMap);
			MapInfo info = presenter.ShowDialog(Window.GetWindow(View));
			if (info != null)
			{
				CurrentMap.Name = info.Name;
				if (!String.IsNullOrEmpty(info.ImagePath))
				{
					CurrentMap.ImagePath = info.ImagePath;
					SetMapImage();
				}
				(_viewModel as MapViewModel).UpdateMapList();
			}
		}

		/// <summary>
		/// 編集内容を保存
		/// </summary>
		private void MapSave()
		{
			DataManager					instance = DataManager.GetInstance();
			// Maps are keyed by Name, so two maps with the same name make ToDictionary throw
			// ArgumentException.
			Dictionary<string, MapInfo>	data = (_viewModel as MapViewModel).MapList.ToDictionary(map => map.Name);
			instance.SaveMap(data);

			SetStatusMessage();
		}

		/// <summary>
		/// マップ編集モードを変更
		/// </summary>
		/// <param name="save">変更に伴いデータを保存するか</param>
		private void ChangeMapMode(bool save)
		{
			(_viewModel as MapViewModel).IsEditMode = !(_viewModel as MapViewModel).IsEditMode;

			// Flips edit mode and binds the Delete key to the graph Delete command only while
			// editing.
			Window		window = Window.GetWindow(View);
			
			if (!(_viewModel as MapViewModel).IsEditMode)
			{
				// Leaving edit mode closes the set-graph dialog and drops both history stacks, so
				// undo never reaches into an earlier editing session.
				_setGraphPresenter.Close();
				_prevStack.Clear();
				_nextStack.Clear();

				KeyBinding		deleteActionBinding = null;
				// Removes the first KeyBinding on the Delete key, which is the one added on entry;
				// other bindings stay.
				foreach(InputBinding inputBinding in window.InputBindings)
				{
					if (inputBinding is KeyBinding)
					{
						KeyBinding	keyBinding = inputBinding as KeyBinding;
						if (((KeyGesture)keyBinding.Gesture).Key == Key.Delete)
						{
							deleteActionBinding = keyBinding;
							break;
						}
					}
				}
				if (deleteActionBinding != null)
				{
					window.InputBindings.Remove(deleteActionBinding);
				}

				if (save)
				{
					MapSave();
				}
			}
			else
			{
				// Pressing Delete in the window runs GraphButtonCliecked with "Delete", which
				// CanGraphButtonExecute allows only in edit mode with a selection.
				KeyBinding		deleteActionBinding = new KeyBinding((_viewModel as MapViewModel).GraphButtonCliecked, new KeyGesture(Key.Delete));
				deleteActionBinding.CommandParameter = "Delete";
				window.InputBindings.Add(deleteActionBinding);
			}

			(_viewModel as MapViewModel).Graphs.All(model =>
				{
					// Selection is cleared in both directions, but SelectedOrder is left
					// unchanged.
					model.IsSelected = false;
					return true;
				});
		}

		/// <summary>
		/// マップにグラフを追加
		/// </summary>
		private void AddMapGraph()
		{
			// Shows the shared dialog. A device change is offered only when exactly one graph is
			// selected, because DeviceChanged acts on the first selected graph.
			_setGraphPresenter.Show(Window.GetWindow(View));

			int		selectedGraphCount = (_viewModel as MapViewModel).Graphs.Count((model) => model.IsSelected);
			_setGraphPresenter.CanChangeDevice = selectedGraphCount == 1;
		}

		/// <summary>
		/// 新規デバイス追加時のイベント
		/// </summary>
		/// <param name="sender">送信者</param>
		/// <param name="devices">追加された装置</param>
		private void DeviceAdded(object sender, IEnumerable<Device> devices)
		{
			// The batch is rejected as a whole, with a warning, if any device's address is already
			// on the current map; nothing is added.
			if (CurrentMap.DeviceList != null)
			{
				IEnumerable<string>		addrList = CurrentMap.DeviceList.Select((devPoint) => devPoint.DeviceAddress);

				IEnumerable<Device>		exists = devices.Join(addrList, dev => dev.EthernetAddress, eth => eth, (d, e) => d);
				if (exists != null && exists.Count() > 0)
				{
					MessageBox.Show(Window.GetWindow(View),
						Resources.GraphSetDialog_ExistedDevice,
						Resources.Application_Name,
						MessageBoxButton.OK,
						MessageBoxImage.Exclamation
					);
					return;
				}
			}

			double								locationPoint = 0;
			List<MapViewGraphModel>				addedItem = new List<MapViewGraphModel>();

			DataManager	instance = DataManager.GetInstance();
			foreach (Device device in devices)
			{
				RssiDataObtainedByMachine		machine;
				try
				{
					machine = GraphSource.First(s => String.Join(":", s.EthernetAddress.GetAddressBytes().Select(b => b.ToString("X2"))) == device.EthernetAddress);
				}
				catch
				{
					machine = new RssiDataObtainedByMachine(device.HostName, device.MachineName, new IPAddress(0), new PhysicalAddress(device.EthernetAddressBytes), null, null, null, null, null);
				}
				machine.Status = device.Status;

				// New graphs are laid out diagonally, 40 apart: the first at (0, 0), the second at
				// (40, 40) and the third at (80, 80).
				DevicePoint						devPoint = new DevicePoint(device, new Point(locationPoint, locationPoint))
														{
															Scale = (_viewModel as MapViewModel).GraphScale
														};

				MapGraphPresenter				presenter = new MapGraphPresenter(devPoint, machine);
				presenter.DisplayBand = DisplayBand;
				BaseViewModel						graphViewModel = presenter.View.DataContext as BaseViewModel;
				// Each graph's scroll bar is hooked to GraphScrollBarMoved so that all graphs
				// scroll together. DeleteGraph and SetupGraphData remove the hook again.
				graphViewModel.ScrollBarModel.PropertyChanged += new PropertyChangedEventHandler(GraphScrollBarMoved);
				MapViewGraphModel				model = new MapViewGraphModel(presenter) { Scale = CurrentMap.GraphScale, MapScale = (_viewModel as MapViewModel).Scale };
				model.ViewClicked = new RelayCommand(o => OnGraphViewClicked((o as MapViewGraphModel)));
				if ((_viewModel as MapViewModel).SelectedMode != null)
				{
					model.SelectedMode = (_viewModel as MapViewModel).SelectedMode.Mode;
				}
				(_viewModel as MapViewModel).Graphs.Add(model);

				// A map with no devices gets its list created on the first add.
				if (CurrentMap.DeviceList == null)
				{
					CurrentMap.DeviceList = new List<DevicePoint>();
				}
				CurrentMap.DeviceList.Add(devPoint);
				locationPoint += 40;

				addedItem.Add(model);
			}

			// The whole batch is a single undo step.
			PushLogToPrev(new AddGraphControlLog(addedItem));

			OnViewDevicesChanged(((_viewModel as MapViewModel).Graphs.Select(model => model.Presenter.RssiData)));
		}

		/// <summary>
		/// デバイスが変更された時のイベント
		/// </summary>
		/// <param name="sender">送信者</param>
		/// <param name="device">変更後の装置</param>
		private void DeviceChanged(object sender, Device device)
		{
			// There are two kinds of caller: RestoreControlLog passes the graph model itself, and
			// the set-graph dialog passes another sender. Only the dialog path checks for
			// duplicates and records a log.
			MapViewGraphModel		deviceChangeGraph = null;

			if (sender is MapViewGraphModel)
			{
				deviceChangeGraph = sender as MapViewGraphModel;
			}
			else
			{
				{
					IEnumerable<DevicePoint>		points = CurrentMap.DeviceList.Where(point => point.DeviceAddress == device.EthernetAddress);
					if (points != null && points.Count() > 0)
					{
						MessageBox.Show(Window.GetWindow(View),
							Resources.GraphSetDialog_ExistedDevice,
							Resources.Application_Name,
							MessageBoxButton.OK,
							MessageBoxImage.Exclamation
						);
						return;
					}
				}

				// The target is the first selected graph. First throws if nothing is selected, and
				// the dialog's CanChangeDevice is set only when exactly one graph is. The log
				// stores the old and new devices before the change.
				deviceChangeGraph = (_viewModel as MapViewModel).Graphs.First(model => model.IsSelected);
				Device		oldDevice = deviceChangeGraph.Device;
				PushLogToPrev(new ChangeDeviceControlLog(deviceChangeGraph, oldDevice, device));
			}
			RssiDataObtainedByMachine machine;
			try
			{
				machine = GraphSource.First(s => String.Join(":", s.EthernetAddress.GetAddressBytes().Select(b => b.ToString("X2"))) == device.EthernetAddress);
			}
			catch
			{
				machine = new RssiDataObtainedByMachine(device.HostName, device.MachineName, new IPAddress(0), new PhysicalAddress(device.EthernetAddressBytes), null, null, null, null, null);
			}
			machine.Status = device.Status;
			// Source data is resolved as in DeviceAdded, then both the RssiData and the Device of
			// the graph are replaced.
			deviceChangeGraph.Presenter.RssiData = machine;
			deviceChangeGraph.Device = device;
		}

		/// <summary>
		/// グラフのスクロールバーが変わった時のイベント
		/// </summary>
		/// <param name="sender">送信者</param>
		/// <param name="e">イベントパラメータ</param>
		private void GraphScrollBarMoved(object sender, PropertyChangedEventArgs e)
		{
			// Copies the moved scroll value to every graph, including the one that moved, so all
			// scroll bars hold the same Value.
			if (e.PropertyName == "Value")
			{
				GraphScrollBarModel	scroll = sender as GraphScrollBarModel;
				MapViewModel		viewModel = _viewModel as MapViewModel;
				viewModel.Graphs.All(model =>
					{
						BaseViewModel		graphViewModel = model.Presenter.View.DataContext as BaseViewModel;
						graphViewModel.ScrollBarModel.Value = scroll.Value;
						return true;
					});
			}
		}

		/// <summary>
		/// 選択グラフを削除
		/// </summary>
		private void DeleteGraph()
		{
			MessageBoxResult	result = MessageBox.Show(Window.GetWindow(View), Resources.MapMode_DeleteGraph, Resources.Application_Name, MessageBoxButton.YesNo, MessageBoxImage.Question);
			if (result == MessageBoxResult.No)
			{
				return;
			}

			// The selection is copied to a list first, because removing from Graphs while
			// enumerating a live Where over it would fail. Each graph loses its scroll hook and
			// its DevicePoint, and the whole set becomes one undo log.
			List<MapViewGraphModel>		targetList = (_viewModel as MapViewModel).Graphs.Where((model) => model.IsSelected).ToList();
			for (int i = 0; i < targetList.Count; ++i)
			{
				BaseViewModel graphViewModel = targetList[i].Presenter.View.DataContext as BaseViewModel;
				graphViewModel.ScrollBarModel.PropertyChanged -= new PropertyChangedEventHandler(GraphScrollBarMoved);

				CurrentMap.DeviceList.Remove(targetList[i].Presenter.DevicePoint);
				(_viewModel as MapViewModel).Graphs.Remove(targetList[i]);
			}
			PushLogToPrev(new DeleteGraphControlLog(targetList));
			OnViewDevicesChanged(((_viewModel as MapViewModel).Graphs.Select(model => model.Presenter.RssiData)));
		}

		/// <summary>
		/// ステータスメッセージをセットアップ
		/// </summary>
		private void SetStatusMessage()
		{
			// No map gives the no-data text, a map with graphs gives the count formatted into
			// StatusMessage_Display, and a map with no graphs gives the no-display text.
			if ((_viewModel as MapViewModel).SelectedMap == null)
			{
				StatusMessage = Resources.MapView_NoData;
			}
			else if ((_viewModel as MapViewModel).Graphs != null && (_viewModel as MapViewModel).Graphs.Count > 0)
			{
				StatusMessage = String.Format(Resources.StatusMessage_Display, (_viewModel as MapViewModel).Graphs.Count);
			}
			else
			{
				StatusMessage = Resources.StatusMessage_NoDisplay;
			}
		}

		/// <summary>
		/// マップを更新
		/// </summary>
		private void SetupGraphData()
		{
			// Rebuilds every graph model from CurrentMap.DeviceList, synchronously through the
			// Dispatcher. Old models are unhooked from scroll sync before Graphs is cleared, so
			// discarded models no longer call GraphScrollBarMoved.
			this.Dispatcher.Invoke(new Action(() =>
			{
				MapViewModel	viewModel = _viewModel as MapViewModel;
				viewModel.Graphs.All(model =>
				{
					BaseViewModel	graphViewModel = model.Presenter.View.DataContext as BaseViewModel;
					graphViewModel.ScrollBarModel.PropertyChanged -= new PropertyChangedEventHandler(GraphScrollBarMoved);
					return true;
				});
				viewModel.Graphs.Clear();

				if (CurrentMap == null || CurrentMap.DeviceList == null)
				{
					// Even with nothing to show, OnViewDevicesChanged is called with the now empty
					// sequence.
					OnViewDevicesChanged(((_viewModel as MapViewModel).Graphs.Select(model => model.Presenter.RssiData)));
					return;
				}

				List<DevicePoint>		devicePoints = CurrentMap.DeviceList;
				DataManager				instance = DataManager.GetInstance();

				foreach (DevicePoint point in devicePoints)
				{
					RssiDataObtainedByMachine		machine;
					try
					{
						machine = GraphSource.First(s => String.Join(":", s.EthernetAddress.GetAddressBytes().Select(b => b.ToString("X2"))) == point.DeviceAddress);
					}
					catch
					{
						// With no live data, the stored address is parsed back to bytes. It needs
						// at least six colon-separated hex parts, or indexing or Convert.ToByte
						// throws. Each parallel iteration writes only its own index.
						Byte[]		ethaddr = new Byte[6];

						string[]	eth = point.DeviceAddress.Split(':');
						Parallel.For(0, 6, i =>
						{
							ethaddr[i] = Convert.ToByte(eth[i], 16);
						});

						ObservableCollection<RssiGraphData>		emptyData = new ObservableCollection<RssiGraphData>();
						machine = new RssiDataObtainedByMachine(point.DeviceName, point.DeviceType, new System.Net.IPAddress(0), new PhysicalAddress(ethaddr), null, null, null, emptyData, emptyData);
						// The status comes from the point's Device when one is set, otherwise it
						// is Default.
						machine.Status = point.Device == null ? Device.DeviceStatus.Default : point.Device.Status;
					}
					MapGraphPresenter	presenter = new MapGraphPresenter(point, machine);
					BaseViewModel		graphViewModel = presenter.View.DataContext as BaseViewModel;
					graphViewModel.ScrollBarModel.PropertyChanged += new PropertyChangedEventHandler(GraphScrollBarMoved);
					MapViewGraphModel	model = new MapViewGraphModel(presenter);
					model.ViewClicked = new RelayCommand(o => OnGraphViewClicked(o as MapViewGraphModel));
					model.Scale = CurrentMap.GraphScale;
					model.MapScale = viewModel.Scale;
					if (viewModel.SelectedMode != null)
					{
						model.SelectedMode = viewModel.SelectedMode.Mode;
					}
					// A graph without an IP address is linked to the DataManager device with the
					// same address, if there is one.
					if (model.IpAddress == null)
					{
						Device	device = instance.DeviceList.FirstOrDefault(dev => dev.EthernetAddress == point.DeviceAddress);
						if (device != null)
						{
							model.Device = device;
						}
					}
					viewModel.Graphs.Add(model);
				}
				(_viewModel as MapViewModel).SetBandMode(DisplayBand);
				OnViewDevicesChanged(((_viewModel as MapViewModel).Graphs.Select(model => model.Presenter.RssiData)));
			}));
		}

		#endregion

		#region オーバーライドメソッド

		/// <summary>
		/// Called when [display band changed].
		/// </summary>
		protected override void DisplayBandChanged()
		{
			// After the base handling, the new band is passed to every graph through the view
			// model.
			base.DisplayBandChanged();

			(_viewModel as MapViewModel).SetBandMode(DisplayBand);
		}

		/// <summary>
		/// Called when [view update].
		/// </summary>
		public override void OnViewUpdate()
		{
			base.OnViewUpdate();

			// Every view update rebuilds all graph models from the current map.
			SetupGraphData();
		}

		/// <summary>
		/// グラフソースが変更された
		/// </summary>
		/// <param name="sender">送信者</param>
		/// <param name="e">イベントパラメータ</param>
		protected override void GraphSourceItemChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Keeps graphs in step with the live source. An added item replaces the RssiData of
			// the graph with its address or, when the map has a point but no graph yet, creates
			// one. A removed item is replaced by an empty placeholder marked NetworkError. Items
			// whose address is not on the map are ignored.
			if (CurrentMap == null || CurrentMap.DeviceList == null)
			{
				return;
			}

			DataManager		instance = DataManager.GetInstance();
			MapViewModel	viewModel = _viewModel as MapViewModel;
			if (e.NewItems != null)
			{
				foreach(RssiDataObtainedByMachine machine in e.NewItems)
				{
					string					ethernetAddr = String.Join(":", machine.EthernetAddress.GetAddressBytes().Select(b => b.ToString("X2")));
					DevicePoint				point = CurrentMap.DeviceList.Find(dev => dev.DeviceAddress == ethernetAddr);
					if (point != null)
					{
						MapViewGraphModel	update;
						try
						{
							// First throws when nothing matches, and the catch turns that into
							// null.
							update = viewModel.Graphs.First(map => map.EthernetAddress == point.DeviceAddress);
						}
						catch
						{
							update = null;
						}
						if (update != null)
						{
							update.Presenter.RssiData = machine;
						}
						else
						{
							MapGraphPresenter	presenter = new MapGraphPresenter(point, machine);
							BaseViewModel		graphViewModel = presenter.View.DataContext as BaseViewModel;
							graphViewModel.ScrollBarModel.PropertyChanged += new PropertyChangedEventHandler(GraphScrollBarMoved);
							MapViewGraphModel	model = new MapViewGraphModel(presenter);
							model.ViewClicked = new RelayCommand(o => OnGraphViewClicked(o as MapViewGraphModel));
							model.Scale = CurrentMap.GraphScale;
							model.MapScale = viewModel.Scale;
							if (viewModel.SelectedMode != null)
							{
								model.SelectedMode = viewModel.SelectedMode.Mode;
							}
							if (model.IpAddress == null)
							{
								Device	device = instance.DeviceList.FirstOrDefault(dev => dev.EthernetAddress == point.DeviceAddress);
								if (device != null)
								{
									model.Device = device;
								}
							}

							viewModel.Graphs.Add(model);
						}
					}
				}
			}

			// Old items are handled only for Remove; for Replace, the NewItems pass above handles
			// the new items.
			if (e.OldItems != null && e.Action == NotifyCollectionChangedAction.Remove)
			{
				foreach (RssiDataObtainedByMachine machine in e.OldItems)
				{
					string					ethernetAddr = String.Join(":", machine.EthernetAddress.GetAddressBytes().Select(b => b.ToString("X2")));
					DevicePoint				point = CurrentMap.DeviceList.Find(dev => dev.DeviceAddress == ethernetAddr);
					if (point != null)
					{
						MapViewGraphModel	update;
						try
						{
							update = viewModel.Graphs.First(map => map.EthernetAddress == point.DeviceAddress);
						}
						catch
						{
							update = null;
						}
						if (update != null)
						{
							Byte[]		ethaddr = new Byte[6];

							string[]	eth = point.DeviceAddress.Split(':');
							Parallel.For(0, 6, i =>
							{
								ethaddr[i] = Convert.ToByte(eth[i], 16);
							});

							ObservableCollection<RssiGraphData>		emptyData = new ObservableCollection<RssiGraphData>();
							// The placeholder keeps the point's name and type and the current
							// time, with no samples.
							RssiDataObtainedByMachine					emptyMachine = new RssiDataObtainedByMachine(point.DeviceName, point.DeviceType, new System.Net.IPAddress(0), new PhysicalAddress(ethaddr), DateTime.Now, null, null, emptyData, emptyData);
							emptyMachine.Status = Device.DeviceStatus.NetworkError;
							update.Presenter.RssiData = emptyMachine;
						}
					}
				}
			}
		}

		/// <summary>
		/// ビューロード
		/// </summary>
		/// <param name="sender">送信者</param>
		/// <param name="e">イベント引数</param>
		protected override void ViewLoaded(object sender, RoutedEventArgs e)
		{
			base.ViewLoaded(sender, e);
			// Graphs are rebuilt once the view has loaded.
			SetupGraphData();
		}

		/// <summary>
		/// ビューの切り替えができるか
		/// </summary>
		/// <returns>できるならばtrue、それ以外はfalse</returns>
		public override bool CanChangeView()
		{
			// Outside edit mode, switching views is always allowed. In edit mode the user must
			// confirm: OK saves, leaves edit mode and unchecks the toggle to match, while Cancel
			// blocks the switch.
			if (!(_viewModel as MapViewModel).IsEditMode)
			{
				return true;
			}

			MessageBoxResult	result = MessageBox.Show(Window.GetWindow(View), Resources.MapMode_Confirm, Resources.Application_Name, MessageBoxButton.OKCancel, MessageBoxImage.Question);
			switch(result)
			{
			case MessageBoxResult.Cancel:
				return false;
			case MessageBoxResult.OK:
				ChangeMapMode(true);
				((ToggleCommand)(_viewModel as MapViewModel).GraphButtonCliecked).IsChecked = false;
				break;
			}
			return true;
		}

		#endregion
	}
}
