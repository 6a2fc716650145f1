/*
 * Lays out ContentPresenters as a pseudo-3D stack of six visible slots. Each slot has its own
 * opacity, Z-order and margin, and the stack scrolls one slot per timer tick. All state is static,
 * so every presenter carrying the attached ItemIndex shares one registry, start index and step
 * queue. Setting StartIndex clamps the value and queues one forward or backward step per index
 * moved. A DispatcherTimer takes one step from the queue every 0.15 s, moves the drawn start index
 * and re-lays out every item. When the queue is empty it stops and raises AnimationCompleted.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Threading;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace garlatix.SurveyAssistant.Contents {
    /// <summary>
    /// Item3Dにかかわるコードが多いので、整理しております。
    /// </summary>
    public class Graph3DItemHelper {

		/// <summary>
		/// ItemIndex の添付プロパティ。
		/// </summary>
		public static readonly DependencyProperty ItemIndexProperty = DependencyProperty.RegisterAttached( "ItemIndex", typeof( int ), typeof( Graph3DItemHelper ),
                                                                                            new PropertyMetadata(-1,ItemIndexChanged));

        // グラフの移動量  最大が1加算すごとに１上がる 前後-2
        private static double _yMargin = 0.0;
		// 初期index ここのIndexから順に奥へ格納
		private static int _startIndex = 0;
        /// <summary>
        /// The clamped target that StartIndex returns. _startIndex is the index actually drawn, and
        /// it trails this value by one step per tick until the queue empties.
        /// </summary>
        private static int _alterStartIndex = 0;

        //最大数
        private static int _itemcount = 0;

        // Item一覧
        private static List<ContentPresenter> _itemList = new List<ContentPresenter>();

		// アニメーションの時間
		private static readonly double _animationTime = 0.3;

		// アニメーションの予約リスト
		// trueはフォワード、falseはリバース
		private static List<bool> _animationList = new List<bool>();
		// アニメーションをおこなうためのタイマー
		private static readonly DispatcherTimer _timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds( 0.15 ) };
		// それぞれの透明度
		private static readonly double[] _opacityList = { 1.0, 0.75, 0.5625, 0.4219, 0.3164, 0.2373 };

		/// <summary>
		/// The sender is always null. The event is raised on a thread-pool thread after a scroll
		/// finishes, and synchronously on the calling thread from ResetViewItem.
		/// </summary>
		public static event AnimationCompletedEventHandler AnimationCompleted;

        /// <summary>
        /// アイテム数
        /// </summary>
        public static int ItemCount {
            // Write-only. Only a changed count re-lays out every registered item, and it does so
            // without animation, because items at or past the count are skipped.
            set {
                if(_itemcount != value) {
                    _itemcount = value;
                    foreach(var item in _itemList) {
                        SetItemExpression(item, false);
                    }
                }
            }
        }

         /// <summary>
		/// グラグの移動量 Xのほうは View側でデータ同士の間のマージンで対応してるので考えてない
		/// </summary>
		public static double YMargin {
			get { return _yMargin; }
			set {
				if( _yMargin != value ) {
					// StaticPropertyChanged treats only this name as unanimated, so items jump to
					// their new heights.
					_yMargin = value;
					StaticPropertyChanged( "YMargin" );
				}
			}
		}

		public static int StartIndex {
			get { return _alterStartIndex; }
			set {
				// Clamped against the current count: with 10 items the limit is 4, so a request of
				// 7 stores 4.
				var newValue = CoerceStartIndex( value );
				// Moving from 1 to 4 gives 3, so three forward steps are queued below.
				var diffence = Math.Abs( _alterStartIndex - newValue );		// ちょっと分かりにくいかもしれないが、大小の値を入れ替える
																			// 入れ替える量をここで使用している
				lock( _animationList ) {
					if( _alterStartIndex != newValue ) {
						for( var i = 0; i < diffence; i++ ) {
							if( _alterStartIndex < newValue )
								_animationList.Add( true );
							else if( _alterStartIndex > newValue )
								_animationList.Add( false );
						}

						_alterStartIndex = newValue;

						lock( _timer ) {
							// When the timer is idle, the first queued step is applied at once and
							// the handler is attached. While the timer runs, new steps only join
							// the queue it is draining, so the handler stays attached just once.
							if( !_timer.IsEnabled ) {
								// コレを呼ばないと2回目以降にバグる
								if( _animationList.Count != 0 )
									UpdateStartIndex();

								_timer.Tick += DoAnimation;
								_timer.Start();
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// 実際のアニメーションの再生処理
		/// </summary>
		private static void DoAnimation( object sender, EventArgs e ) {
			lock( _timer ) {
				// An empty queue stops the timer and detaches the handler, which lets the next
				// StartIndex change attach it again.
				if( _animationList.Count == 0 ) {
					_timer.Stop();
					_timer.Tick -= DoAnimation;

					// The delay is 150 ms on a thread-pool thread. The last step ran one 0.15 s
					// tick earlier, so the event lands about 0.3 s after it, when the margin and
					// opacity animations end. UI handlers must marshal to the dispatcher.
					if( AnimationCompleted != null )
						Task.Run( () => { Thread.Sleep( 150 ); AnimationCompleted?.Invoke( null, e ); } );
					return;
				}
			}
			// One step per tick, so a move of n indices takes about n × 0.15 s to play out.
			UpdateStartIndex();
		}

		/// <summary>
		/// 先頭番号を変えて、アニメーションリストから削除する
		/// </summary>
		private static void UpdateStartIndex() {
			// フォワードかリバースかの判定
			var isFarward = _animationList[0];
			// Callers check that the queue is not empty first, because element 0 is read
			// unconditionally.
			_animationList.RemoveAt( 0 );

			if( isFarward )
				_startIndex++;
			else
				_startIndex--;

			// Re-lays out every item with animation, sliding each one by one slot.
			StaticPropertyChanged( "StartIndex" );
		}

		//添付プロパティ繰り返し
		public static int GetItemIndex( DependencyObject obj ) {
			return (int)obj.GetValue( ItemIndexProperty );
		}
		public static void SetItemIndex( DependencyObject obj, int value ) {
			obj.SetValue( ItemIndexProperty, value );
		}


		// 添付える
		private static void ItemIndexChanged( object sender, DependencyPropertyChangedEventArgs e ) {
			// Registration is the only use made of the attached value; layout position comes from
			// the AlternationIndex instead.
			var item = sender as ContentPresenter;
            bool updateAll = false;
			if( item == null )
				return;

			// アイテムリストに退避させる
			if( !_itemList.Contains( item ) ) {
				_itemList.Add( item );
			}
			// If the registry outgrows a nonzero count, the count is raised to match and every
			// item is animated again. A count of 0 stays 0, so nothing is placed until ItemCount
			// is set.
			if(_itemcount != 0 && _itemcount < _itemList.Count) {
                updateAll = true;
                _itemcount = _itemList.Count;
            }


            if(updateAll) {
                foreach(var listedItem in _itemList) {
                    SetItemExpression(listedItem, true);
                }
            }
		}

        /// <summary>
        /// リセットメソッド
        /// </summary>
        public static void ResetViewItem() {

            // Clears the queue, the registry and both indices, and leaves YMargin unchanged.
            _animationList.Clear();
            _itemList.Clear();
            _itemcount = _alterStartIndex = _startIndex = 0;
            if (AnimationCompleted != null) {
                AnimationCompleted(null, EventArgs.Empty);
            }
        }

		/// <summary>
		/// 全てのアイテムに再描画させる
		/// </summary>
		private static void StaticPropertyChanged( string propertyName ) {
			// Every name except YMargin is animated.
			var animation = ( propertyName != "YMargin" );

			foreach( var item in _itemList ) {
				// 本当はIndexが設定された以外のアイテムはアニメーションを行わなくてもいい。
				SetItemExpression( item, animation );
			}

		}

        /// <summary>
        /// スタートIndexをはみ出さない数値に変更
        /// </summary>
        private static int CoerceStartIndex(int startIndex) {
            // Keeps the last six items able to fill the slots. With 10 items the limit is 4. With
            // 4 items the limit is -2, which yields 0. A negative request yields 0.
            var maxStartIndex = _itemcount-6;

            if (_itemcount <= 0) {
                return 0;
            }

            if (startIndex < 0) {
                return 0;
            }
            if(maxStartIndex < 0) {
                // Item数が6未満の時は0
                return 0;
            }
            if (startIndex > maxStartIndex) {
                return maxStartIndex;
            }

            return startIndex;
        }

        /// <summary>
        /// 通常アイテムのアニメーション用
        /// </summary>
        /// <param name="item"></param>
        /// <param name="isAnimated"></param>
        private static void SetItemExpression(ContentPresenter item, bool isAnimated) {
            // Slot position comes from the container's AlternationIndex, not from the ItemIndex
            // value.
            int index = ItemsControl.GetAlternationIndex(item);

            var ta = new ThicknessAnimation();
            var da = new DoubleAnimation();
            var visibilityAnimation = new ObjectAnimationUsingKeyFrames();
            visibilityAnimation.FillBehavior = FillBehavior.Stop;
            var objectKeyFrame = new DiscreteObjectKeyFrame();
            visibilityAnimation.KeyFrames = new ObjectKeyFrameCollection() { objectKeyFrame };

            // ヒスヒスしたのでアニメーションをOFFにできるように(ついでにかっこいい直線的なアニメもやめた)
            ta.Duration = da.Duration = isAnimated ? TimeSpan.FromSeconds(_animationTime) : TimeSpan.FromSeconds(0);

            //位置が後ろであれば消えるアニメ
            objectKeyFrame.KeyTime = TimeSpan.FromSeconds(0);

            // 表示Items数以上であれば何もせず終わり
            if (index >= _itemcount) return;

            // index  0       5      6  7  
            // slot   +1      +6      
            var slot = index - _startIndex + 1;

            //ここで左右に隠れる数値を判別してる
            bool isAnimationSetting = true;

            // Opacity defaults to 0, so any item outside slots 1–6 fades out.
            da.To = 0;

            // 表示範囲内
            if (slot > 0 && slot <= 6) {
                // Slot 1 gets Z 5 and slot 6 gets Z 0, so nearer items draw over farther ones.
                // Opacity follows _opacityList, where each value is about 0.75 of the previous
                // one.
                Panel.SetZIndex(item, 6 - slot);
                da.To = _opacityList[slot - 1];
                item.Visibility = Visibility.Visible;
                isAnimationSetting = false;
            } else {
                // Off-stack slots get a key frame that applies Collapsed at 0.3 s. Slots below -2
                // or above 8 are hidden immediately, with no visibility animation.
                objectKeyFrame.Value = Visibility.Collapsed;
                objectKeyFrame.KeyTime = TimeSpan.FromSeconds(_animationTime);
                if (slot < -2 || slot > 8) {
                    //表示範囲の上下
                    isAnimationSetting = false;
                    item.Visibility = Visibility.Hidden;
                }
            }


            // Slot 1 gives (31, 5×YMargin, 50, 0) and slot 6 gives (281, 0, 0, 0), so each slot
            // moves 50 units to the right.
            ta.To = new Thickness(31 + ((slot - 1) * 50), (6 - slot) * YMargin, (6 - slot) * 10, 0);
            // A zero margin marks an item that has never been placed. It starts from slot 0's
            // margin (-19, 6×YMargin, 60, 0), so it slides in from just in front of the stack.
            if (item.Margin.Equals(new Thickness(0))) {
                //1アニメだとうまくいかなくなる場合がある
                ta.From = new Thickness(-19.0, 6.0 * YMargin, 60, 0);
            }
            if (isAnimationSetting) {
                item.BeginAnimation(UIElement.VisibilityProperty, visibilityAnimation);
            }

            item.BeginAnimation(ContentControl.MarginProperty, ta);
            item.BeginAnimation(ContentControl.OpacityProperty, da);
        }
    }
}
