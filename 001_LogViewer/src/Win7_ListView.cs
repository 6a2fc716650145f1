/*
 * Draws a list view's rows itself. Column headers use default drawing, while OnDrawSubItem clears
 * each cell, overlays a vertical gradient on selected rows, draws the item's image in the column
 * at iconIndex, and writes vertically centred single-line text. The gradient colours live in the
 * SelectedColor_Current_* fields, which OnGotFocus and OnLostFocus switch between a blue set and a
 * grey set. Text wider than its column is shortened by Get_ItemText, which asks
 * Utilities.Get_OverNum how many characters overflow and replaces them with "...".
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace LogViewer
{
    public class Win7_ListView : SpritButtonListView
    {
        // icon column index
        protected int iconIndex = 0;

        // 選択行を描画する組合わせX
        //     現在
        private Color SelectedColor_Current_Border;
        /// <summary>
        /// OnDrawSubItem paints selected rows with these Current colours. The constructor and the
        /// focus handlers copy either the focused set or the unfocused set into them.
        /// </summary>
        private Color SelectedColor_Current_Up;
        private Color SelectedColor_Current_Down;

        //     フォーカス有
        private Color SelectedColor_Focused_Border = System.Drawing.Color.FromArgb(128, System.Drawing.Color.FromArgb(125, 162, 206));
        /// <summary>
        /// Each colour gets alpha 128 over its base RGB, so the selection gradient lets the cleared
        /// cell background show through at half strength.
        /// </summary>
        private Color SelectedColor_Focused_Up = System.Drawing.Color.FromArgb(128, System.Drawing.Color.FromArgb(220, 235, 252));
        private Color SelectedColor_Focused_Down = System.Drawing.Color.FromArgb(128, System.Drawing.Color.FromArgb(193, 219, 252));

        //     フォーカス無
        private Color SelectedColor_UnFocused_Border = System.Drawing.Color.FromArgb(128, System.Drawing.Color.FromArgb(217, 217, 217));
        private Color SelectedColor_UnFocused_Up = System.Drawing.Color.FromArgb(128, System.Drawing.Color.FromArgb(248, 248, 248));
        private Color SelectedColor_UnFocused_Down = System.Drawing.Color.FromArgb(128, System.Drawing.Color.FromArgb(229, 229, 229));

        public Win7_ListView() : base()
        {
            //  初期選択色の設定
            SelectedColor_Current_Border = SelectedColor_Focused_Border;
            SelectedColor_Current_Up = SelectedColor_Focused_Up;
            SelectedColor_Current_Down = SelectedColor_Focused_Down;

            // Owner drawing is what makes the list call OnDrawColumnHeader and OnDrawSubItem;
            // without it, neither override paints anything.
            OwnerDraw = true;

        }

        /// <summary>
        /// Drawing Header Column
        /// </summary>
        protected override void OnDrawColumnHeader(DrawListViewColumnHeaderEventArgs e)
        {
            e.DrawDefault = true;

            base.OnDrawColumnHeader(e);
        }

        /// <summary>
        /// Fouce 失う
        /// </summary>
        protected override void OnLostFocus(EventArgs e)
        {
            // Switching to the grey set changes only the fields; the new colours appear the next
            // time cells are painted.
            SelectedColor_Current_Border = SelectedColor_UnFocused_Border;
            SelectedColor_Current_Up = SelectedColor_UnFocused_Up;
            SelectedColor_Current_Down = SelectedColor_UnFocused_Down;

            base.OnLostFocus(e);
        }

        /// <summary>
        /// Fouce 取得
        /// </summary>
        protected override void OnGotFocus(EventArgs e)
        {
            SelectedColor_Current_Border = SelectedColor_Focused_Border;
            SelectedColor_Current_Up = SelectedColor_Focused_Up;
            SelectedColor_Current_Down = SelectedColor_Focused_Down;

            base.OnGotFocus(e);
        }

        protected override void OnDrawSubItem(DrawListViewSubItemEventArgs e)
        {
            // 描画する文字列の取得
            string SubItemText = e.SubItem.Text;
            Color foreColor = Color.Black; // 文字色
            Color backColor = Color.Transparent; // 背景色：透明（背景色は、行で描画済み）

            // default back paint.
            using (SolidBrush backBrush = new SolidBrush(this.BackColor))
            {
                // Clearing the cell first means the half-transparent gradient and the text are
                // drawn over the list's background rather than over whatever the cell held before.
                e.Graphics.FillRectangle(backBrush, e.Bounds.X, e.Bounds.Y, e.Bounds.Width, e.Bounds.Height);
            }

            // selected back painting.
            if (e.Item.Selected == true)
            {
                // 選択色(縦方向に色が切り替わるグラデーション)
                System.Drawing.Drawing2D.LinearGradientBrush lgBrush = new System.Drawing.Drawing2D.LinearGradientBrush(e.Bounds, SelectedColor_Current_Up,
                    SelectedColor_Current_Down, System.Drawing.Drawing2D.LinearGradientMode.Vertical);
                e.Graphics.FillRectangle(lgBrush, e.Bounds.X, e.Bounds.Y, e.Bounds.Width, e.Bounds.Height);
                lgBrush.Dispose();
            }

            // 表示された画像の横幅を取得する変
            int iconoffset = 0;

            //
            // ★ Icon Draw
            // if next line is placed ignored Size_SmallImageList setting error.
            if ( (this.SmallImageList != null) && (e.Item.ImageIndex >= 0) &&
                    (e.ColumnIndex == iconIndex ))
            {
                // An icon is drawn only when an image list is set, the item has a non-negative
                // image index and this is the icon column. Otherwise iconoffset stays 0 and the
                // text starts at the cell's left edge.
                Image image = SmallImageList.Images[e.Item.ImageIndex];

                // 表示された画像の横幅を取得
                iconoffset = image.Width;

                // アイコンをセンタリング
                int baseLocationY = (e.Bounds.Height  - image.Height) / 2;

                // A row shorter than the image would give a negative offset, so the icon is pinned
                // to the top of the row.
                if (baseLocationY < 0)
                {
                    baseLocationY = 0;
                }

                // Point ratio
                e.Graphics.DrawImage(image, (e.Bounds.X),
                         e.Bounds.Y + baseLocationY, 16,16);

                image.Dispose();
            }

            // 上下にずらして、表示する位置 Y
            Size textSize = Utilities.Get_StringHeight(e.Graphics, SubItemText, this.Font);
            // Spare height is halved to centre the text: a 20-pixel row with 14-pixel text gives
            // 6, then 3. When the text is taller than the row, the negative difference is kept
            // whole, so 15-pixel text in a 12-pixel row is drawn 3 pixels above the cell.
            int TextOffsetSize = e.Bounds.Height - textSize.Height;

            // sequence shift
            if (TextOffsetSize > 0)
            {
                TextOffsetSize = TextOffsetSize / 2;
            }

            Rectangle r = new Rectangle();

            // Location
            r.X = iconoffset + e.Bounds.X;
            r.Y = e.Bounds.Y +  TextOffsetSize ;
            r.Width = e.Bounds.Width;
            r.Height = e.Bounds.Height;

            SubItemText = Get_ItemText(SubItemText, e.ColumnIndex, e.Bounds.Location );

            // 文字
            // SingleLine: Mono wraps a cell's text at a blank unless told not to.
            TextRenderer.DrawText(e.Graphics, SubItemText, this.Font, r, foreColor, backColor, TextFormatFlags.Default | TextFormatFlags.SingleLine);

        }


        /// <summary>
        /// 列幅を超える文字列を省略した文字列を返す.
        /// 超えた文字数分を削り"..."を追加した文字列になる.
        /// </summary>
        /// <param name="str"></param>
        /// <param name="index"></param>
        /// <param name="point"></param>
        /// <returns></returns>
        string Get_ItemText(string str, int index, Point point)
        {
            if (str.Length == 1)
            {
                return str;
            }

            // Icon column width
            int width = Columns[index].Width;
            // In the icon column, the width of the image list's icons is subtracted, leaving the
            // room the text has beside the icon.
            if (index == iconIndex && this.SmallImageList != null)
            {
                // Without a small image list no icon is drawn, so the full width is left.
                width -= this.SmallImageList.ImageSize.Width;
            }

            // OverNum
            int overNum = Utilities.Get_OverNum(str, this.Font, new Size(width, (this.SmallImageList != null) ? this.SmallImageList.ImageSize.Height : this.Font.Height), point);

            // length kept before "..."
            int keepLength = 0;

            // The height passed to Get_OverNum only keeps its scratch bitmap non-empty. overNum
            // counts the trailing characters that overflow the width.
            if (overNum > 0)
            {
                // One character beyond the overflow is removed to make room for the dots:
                // "abcdefgh" over by 2 keeps 8-3 = 5 characters and returns "abcde...". If that
                // would keep nothing, one character is kept, so "abc" over by 2 becomes "a...".
                keepLength = str.Length - (overNum + 1);

                if (keepLength <= 0)
                {
                    keepLength = 1;
                }
                return str.Remove(keepLength) + "...";
            }
            return str;

        }
    }
}
