/*
 * Edits the start and end time bounds of a TimeStampFilter. The constructor keeps the filter,
 * builds the controls, then Set_Datetime copies the filter's enable flags, dates and times into
 * the checkboxes, date pickers and hour, minute and second spin boxes. Every one of those controls
 * raises Value_Changed, which wraps spin values, enables each row from its checkbox and disables
 * OK when both bounds are on and the start is later than the end. Button_OK_Click writes the
 * controls back into the filter.
 */
using System;
using System.Windows.Forms;

using LogViewer.LogForm;
using LogViewer.Filter;



namespace LogViewer.DetailSearch
{
    public partial class Dialog_Search_Timestamp : Dialog_Search_Base
    {
        /// <summary>
        /// Read by Set_Datetime and written only by Button_OK_Click.
        /// </summary>
        TimeStampFilter _filter;



        #region メソッド
        public Dialog_Search_Timestamp( TimeStampFilter filter )
        {
            _filter = filter;

            InitializeComponent();
            FontSetter.Fix(this);

            // Must follow InitializeComponent and the _filter assignment, since it reads the
            // filter and writes to the controls.
            Set_Datetime();
        }


        /// <summary>
        /// 日時
        /// </summary>
        void Set_Datetime()
        {
            // default(DateTime) marks a bound that was never set.
            DateTime unset = default(DateTime);
            DateTime day = DateTime.Now;

            // スタートタイム
            CB_StartTime.Checked = _filter.EnableStartTime;
            
            // An unset start shows today's date. Its time fields still read 0:00:00 from the
            // default value.
            if ( unset == _filter.StartTime )
            {
                // Only the date goes into the picker. The time of day lives in the spin boxes.
                DTP_Start.Value = new DateTime( day.Year, day.Month, day.Day );
            }
            else
            {
                DTP_Start.Value =
                    new DateTime( _filter.StartTime.Year, _filter.StartTime.Month, _filter.StartTime.Day );
            }
            
            NUD_StartH.Value = _filter.StartTime.Hour;
            NUD_StartM.Value = _filter.StartTime.Minute;
            NUD_StartS.Value = _filter.StartTime.Second;

            // Set here as well as in Value_Changed, because assigning Checked raises no event when
            // the box is already in that state.
            DTP_Start.Enabled = CB_StartTime.Checked;
            NUD_StartH.Enabled = CB_StartTime.Checked;
            NUD_StartM.Enabled = CB_StartTime.Checked;
            NUD_StartS.Enabled = CB_StartTime.Checked;


            // エンドタイム
            CB_EndTime.Checked = _filter.EnableEndTime;

            if ( unset == _filter.EndTime )
            {
                DTP_End.Value = new DateTime( day.Year, day.Month, day.Day );
            }
            else
            {
                DTP_End.Value =
                    new DateTime( _filter.EndTime.Year, _filter.EndTime.Month, _filter.EndTime.Day );
            }

            NUD_EndH.Value = _filter.EndTime.Hour;
            NUD_EndM.Value = _filter.EndTime.Minute;
            NUD_EndS.Value = _filter.EndTime.Second;

            DTP_End.Enabled = CB_EndTime.Checked;
            NUD_EndH.Enabled = CB_EndTime.Checked;
            NUD_EndM.Enabled = CB_EndTime.Checked;
            NUD_EndS.Enabled = CB_EndTime.Checked;
        }


        /// <summary>
        /// 値変更イベント
        /// </summary>
        void Value_Changed( object sender, EventArgs e )
        {
            // 時間欄の最小値、最大値の設定。
            // NUD の不具合で、日付を変更すると例え Max に収めていても
            // 実際に反映されたりする。
            if ( sender is NumericUpDown )
            {
                NumericUpDown nud = sender as NumericUpDown;

                // Hour boxes are told apart by their Maximum of 24, minute and second boxes by 60,
                // both set in the designer. Changing those maxima stops the wrap.
                if ( nud.Maximum == 24 )
                {
                    // The designer Minimum of -1 and Maximum of 24 let the value step one past
                    // either end. For example, stepping down from 0 gives -1, which becomes 23,
                    // and stepping up from 23 gives 24, which becomes 0. The wrap does not carry
                    // into the date or the next field.
                    if ( nud.Value < 0 )
                    {
                        nud.Value = 23;
                    }
                    if ( nud.Value > 23 )
                    {
                        nud.Value = 0;
                    }
                }

                if ( nud.Maximum == 60 )
                {
                    if ( nud.Value < 0 )
                    {
                        nud.Value = 59;
                    }
                    if ( nud.Value > 59 )
                    {
                        nud.Value = 0;
                    }
                }
            }



            // 日付と時間の有効無効
            if ( sender == CB_StartTime )
            {
                // Only a checkbox change re-enables its row. Picker and spin changes skip these
                // blocks.
                DTP_Start.Enabled = CB_StartTime.Checked;
                NUD_StartH.Enabled = CB_StartTime.Checked;
                NUD_StartM.Enabled = CB_StartTime.Checked;
                NUD_StartS.Enabled = CB_StartTime.Checked;
            }

            if ( sender == CB_EndTime )
            {
                DTP_End.Enabled = CB_EndTime.Checked;
                NUD_EndH.Enabled = CB_EndTime.Checked;
                NUD_EndM.Enabled = CB_EndTime.Checked;
                NUD_EndS.Enabled = CB_EndTime.Checked;
            }



            // 「ok」ボタンの有効無効
            if ( !CB_StartTime.Checked || !CB_EndTime.Checked ||
                !( ( DTP_Start.Value > DTP_End.Value ) ||
                ( DTP_Start.Value == DTP_End.Value &&
                ( NUD_StartH.Value > NUD_EndH.Value ||
                ( NUD_StartH.Value == NUD_EndH.Value &&
                ( NUD_StartM.Value > NUD_EndM.Value ||
                ( NUD_StartM.Value == NUD_EndM.Value &&
                NUD_StartS.Value > NUD_EndS.Value ) ) ) ) ) ) )
            {
                // Compares date, then hour, minute and second in turn. For example, with the same
                // date, start 10:30:00 and end 10:29:59 differ first at minutes, where 30 > 29, so
                // OK is disabled. Equal times leave OK enabled, as does any unchecked bound.
                Button_OK.Enabled = true;
            }
            else
            {
                Button_OK.Enabled = false;
            }
        }
        
        #endregion



        #region イベント ( 設定 )
        /// <summary>
        /// OK 押下
        /// </summary>
        void Button_OK_Click(object sender, EventArgs e)
        {
            // 日時
            _filter.EnableStartTime = CB_StartTime.Checked;
            // Joins the picker's date with the spin values. The wrap keeps these within 0–23 and
            // 0–59.
            _filter.StartTime =
                new DateTime(
                    DTP_Start.Value.Year,
                    DTP_Start.Value.Month,
                    DTP_Start.Value.Day,
                    ( int )NUD_StartH.Value,
                    ( int )NUD_StartM.Value,
                    ( int )NUD_StartS.Value );

            // The end bound is stored even when the start is disabled, and vice versa.
            _filter.EnableEndTime = CB_EndTime.Checked;
            _filter.EndTime =
                new DateTime(
                    DTP_End.Value.Year,
                    DTP_End.Value.Month,
                    DTP_End.Value.Day,
                    ( int )NUD_EndH.Value,
                    ( int )NUD_EndM.Value,
                    ( int )NUD_EndS.Value );
        }
        #endregion
    }
}
