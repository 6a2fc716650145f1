/*
 * Drives the options dialog: it loads display and detection settings from AmcSettings into an
 * editable DisplaySettingData bound to the view model, and keeps a cloned baseline that decides
 * whether Apply is enabled. After validation it writes the edited values back. Search addresses
 * come from DataManager as an OptionData, are edited in place by the add and remove commands, and
 * are saved with the settings. ShowDialog reloads everything before each display. OK and Apply
 * both go through SaveOptions, and SettingChanged fires after every successful save.
 */
using System;
using System.Windows;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Linq;

namespace garlatix.SurveyAssistant
{
	public class OptionDialogPresenter
	{
		/// <summary>
		/// _viewSet is the copy the view edits, and _baseViewSet is a clone of the last loaded or
		/// saved state; Apply stays disabled while the two are equal.
		/// </summary>
		private OptionDialogModel _viewModel;
		private OptionDialog _view;

		private Data.AmcSettings.SettingData.DisplaySettingData _viewSet;
		private Data.AmcSettings.SettingData.DisplaySettingData _baseViewSet;
		private Data.OptionData _option;
		

		public event EventHandler SettingChanged;

		private OptionDialogPresenter() : this(null) { }

		/// <summary>
		/// The view model gets default settings before the view is built, so bindings have data
		/// even before GetOptions runs.
		/// </summary>
		public OptionDialogPresenter( Window owner )
		{
			// ダイアログ本体
			_viewModel = new OptionDialogModel();
			_viewModel.SetViewData( new Data.AmcSettings.SettingData.DisplaySettingData( true ) );	// 初期値で設定
			_view = new OptionDialog( _viewModel );
			_view.Owner = owner;
			_viewModel.DialogOKCommand = new RelayCommand( o => DialogOK() );
			// Apply is enabled unless both snapshots exist and compare equal, so it is also
			// enabled before the first load.
			_viewModel.DialogApplyCommand = new RelayCommand( o => DialogApply(), o => 
				(_viewSet != null && _baseViewSet != null && _viewSet.Equals( _baseViewSet ) ) ? false : true
				);
			_viewModel.DialogCancelCommand = new RelayCommand( o => DialogCancel() );
			_viewModel.IPAddCommand = new RelayCommand( o => AddSearchAddress( o as string ) );
			_viewModel.IPRemoveCommand = new RelayCommand( o => RemoveSearchAddress( (int)o ) );

			// しきい値
			int threshold = -100;
			List<OptionDialogModel.ThresholdListItem> thresholds = new List<OptionDialogModel.ThresholdListItem>();
			// Builds the threshold choices from -100 up to -5 in steps of 5, which gives 20 items;
			// 0 is excluded because the loop stops once the value reaches 0.
			while( threshold < 0 )
			{
				OptionDialogModel.ThresholdListItem item = new OptionDialogModel.ThresholdListItem( threshold );
				thresholds.Add( item );
				threshold += 5;
			}
			_viewModel.ThresholdList = thresholds;
		}

		// 入力チェック
		private bool CheckEntries()
		{
			// チャネル干渉
			if( _viewModel.UseOverlapped )
			{
				// The counts come from the bound settings object, but emptiness is checked on the
				// view model's text, because an empty box may leave the last parsed number in
				// place.
				int warnNum = _viewSet.WarnChNum;
				int alertNum = _viewSet.AlertChNum;
				if( warnNum <= 1 || string.IsNullOrEmpty( _viewModel.WarnChNum ) || alertNum <= 1 || string.IsNullOrEmpty( _viewModel.AlertChNum ) )
				{
					MessageBox.Show( _view, Properties.Resources.OptionDialog_InvalidCount, Properties.Resources.Application_Name, MessageBoxButton.OK, MessageBoxImage.Warning );
					if( warnNum <= 1 || string.IsNullOrEmpty( _viewModel.WarnChNum ) ) _view.WarnCh.Focus();
					// If both counts are invalid, the alert box is focused last and so keeps the
					// focus.
					if( alertNum <= 1 || string.IsNullOrEmpty( _viewModel.AlertChNum ) ) _view.AlertCh.Focus();
					return false;
				}
				else if( warnNum > alertNum )
				{
					MessageBox.Show( _view, Properties.Resources.OptionDialog_InvalidThresholds, Properties.Resources.Application_Name, MessageBoxButton.OK, MessageBoxImage.Warning );
					_view.WarnCh.Focus();
					return false;
				}
			}

			// 使用可能周波数
			if( _viewModel.UseSpecificChannel )
			{
				// チェック
				string[] chList = _viewSet.SafeChList.Split( ',' );
				// Grouping ignores leading zeros, so "1,01" counts as a duplicate of channel 1.
				IEnumerable<IGrouping<string, string>> chGroups = chList.GroupBy( ch => ch.TrimStart( '0' ) );
				// Every entry must parse as an integer from 1 to 14, so "1,6,11" passes while
				// "0,6" and "6,15" fail.
				bool checkCh = chList.All( ch =>
				{
					int channel = 0 ;
					if( !int.TryParse( ch, out channel ) ) return false;
					else if( channel < 1 || channel > 14 ) return false;	// チャネル番号は1～14
					return true;
				} );
				// The pattern also admits a leading minus and decimals such as "1.5", but those
				// entries fail the integer range check above.
				if( !Regex.IsMatch( _viewSet.SafeChList, "^-?([0-9]+[\\.]?[0-9]*,)*([0-9]+[\\.]?[0-9]*)$" ) ||	// 指定の形式
					chList.Length != chGroups.Count() || !checkCh )		// チャネル番号の重複がない・チャネル番号は1～14
				{
					MessageBox.Show( _view, Properties.Resources.OptionDialog_InvalidChList, Properties.Resources.Application_Name, MessageBoxButton.OK, MessageBoxImage.Warning );
					_view.ChList.Focus();
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Modal call; hiding the window in DialogOK or DialogCancel ends it while keeping the
		/// window for the next call.
		/// </summary>
		public void ShowDialog()
		{
			// ダイアログ表示
			// ビューの情報取得
			GetOptions();
			if( _viewSet == null ) return;
			_view.ShowDialog();
		}

		/// <summary>
		/// After this the view reference is null, so it must be the last call made on this
		/// presenter.
		/// </summary>
		public void DialogClose()
		{
			_view.Close();
			_view = null;
		}

		// ビューの設定
		private void GetOptions()
		{
			// データの取得
			_viewSet = new Data.AmcSettings.SettingData.DisplaySettingData()
			{
				IsPaintedInside = Data.AmcSettings.IsGraphPaintedInside,
				ShowApSetting = Data.AmcSettings.ShowNetworkInfo,
				UseDeviceInterference = Data.AmcSettings.UseDeviceInterference,

				UseSpecificCh = Data.AmcSettings.UseSpecificChannel,
				SafeChList = Data.AmcSettings.SafeChannelList,
			};
			_viewSet.UseInterference = Data.AmcSettings.UseInterference;
			_viewSet.UseOverlapped = Data.AmcSettings.UseOverlapped;
			_viewSet.WarnChNum = Data.AmcSettings.WarnChNum;
			_viewSet.AlertChNum = Data.AmcSettings.AlertChNum;

			// 異常検知
			_viewSet.UseAdjacent_24 = Data.AmcSettings.UseAdjacent_24;
			_viewSet.UseAdjacent_5 = Data.AmcSettings.UseAdjacent_5;
			_viewSet.CheckExCh = Data.AmcSettings.CheckExtendedCh;
			_viewSet.UseThreshold = Data.AmcSettings.UseThreshold;
			_viewSet.ThresholdValue = Data.AmcSettings.ThresholdValue;

			// コピーの保存
			_baseViewSet = (Data.AmcSettings.SettingData.DisplaySettingData)_viewSet.Clone();

			// ビューに表示
			_viewModel.SetViewData( _viewSet );

			// 検索設定はサービスから取得
			_option = Data.DataManager.GetInstance().LoadOption();
			if( _option != null ) _viewModel.SetOptionData( _option );
		}

		private void AddSearchAddress( string text )
		{
			System.Net.IPAddress ip;
			var result = Data.OptionData.ResultCode.Invalid;
			if( _option != null && System.Net.IPAddress.TryParse( text, out ip ) && ip.GetAddressBytes().Length == 4 )
			{
				// The list holds the address bytes in the order LongToIPAddressConverter shows them.
				result = _option.AddAddress( BitConverter.ToUInt32( ip.GetAddressBytes(), 0 ) );
			}
			string message = null;
			// Any result without a message, such as a successful add, falls through to refresh the
			// list.
			switch( result )
			{
				case Data.OptionData.ResultCode.Existed: message = Properties.Resources.OptionDialog_SearchAddressExisted; break;
				case Data.OptionData.ResultCode.Invalid: message = Properties.Resources.OptionDialog_SearchAddressInvalid; break;
				case Data.OptionData.ResultCode.Overflow: message = Properties.Resources.OptionDialog_SearchAddressOverflow; break;
				case Data.OptionData.ResultCode.Broadcast: message = Properties.Resources.OptionDialog_SerchAddressBroadcast; break;
			}
			if( message != null )
			{
				MessageBox.Show( _view, message, Properties.Resources.Application_Name, MessageBoxButton.OK, MessageBoxImage.Warning );
				return;
			}
			_viewModel.UpdateList();
		}

		private void RemoveSearchAddress( int index )
		{
			if( _option == null || index < 0 || index >= _option.AddressCount ) return;
			// Removes by the value stored at that index.
			_option.RemoveAddress( _option.AddressList[index] );
			_viewModel.UpdateList();
		}

		private bool SaveOptions()
		{
			// Nothing is written unless every check passes, so a failed OK or Apply leaves stored
			// settings untouched.
			if( CheckEntries() == false ) return false;
			// 設定の保存
			Data.AmcSettings.IsGraphPaintedInside = _viewSet.IsPaintedInside;
			Data.AmcSettings.ShowNetworkInfo = _viewSet.ShowApSetting;
			Data.AmcSettings.UseDeviceInterference = _viewSet.UseDeviceInterference;

			Data.AmcSettings.UseSpecificChannel = _viewSet.UseSpecificCh;
			Data.AmcSettings.SafeChannelList = _viewSet.SafeChList;

			Data.AmcSettings.UseInterference = _viewSet.UseInterference;
			Data.AmcSettings.UseOverlapped = _viewSet.UseOverlapped;
			Data.AmcSettings.WarnChNum = _viewSet.WarnChNum;
			Data.AmcSettings.AlertChNum = _viewSet.AlertChNum;

			Data.AmcSettings.UseAdjacent_24 = _viewSet.UseAdjacent_24;
			Data.AmcSettings.UseAdjacent_5 = _viewSet.UseAdjacent_5;
			Data.AmcSettings.CheckExtendedCh = _viewSet.CheckExCh;
			Data.AmcSettings.ThresholdValue = _viewSet.ThresholdValue;
			Data.AmcSettings.UseThreshold = _viewSet.UseThreshold;
			Data.AmcSettings.Save();
			if( _option != null ) Data.DataManager.GetInstance().SaveOption( _option );

			// ビューの設定のコピー作成
			_baseViewSet = (Data.AmcSettings.SettingData.DisplaySettingData)_viewSet.Clone();

			// 設定変更イベントを発行
			if( SettingChanged != null )
			{
				SettingChanged( this, new EventArgs() );
			}

			return true;
		}

		private void DialogOK()
		{
			// OK処理
			// 保存
			if( SaveOptions() == true )
			{
				// The dialog stays open on validation failure, with focus already moved to the bad
				// field.
				_view.Hide();
			}
		}

		private void DialogApply()
		{
			// 適用処理
			// 保存
			SaveOptions();
		}

		/// <summary>
		/// Reloading from AmcSettings and the service discards unsaved edits so the next ShowDialog
		/// starts from stored values.
		/// </summary>
		private void DialogCancel()
		{
			// Cancel処理
			// データの再取得
			GetOptions();
			_view.Hide();
		}
	}
}
