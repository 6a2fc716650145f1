/*
 * Stateless static helpers shared by the forms and lists. They measure text, centre a window over
 * its parent, count how many trailing characters must be cut for text to fit a width, build a path
 * on the executable's drive root, and parse an eight-digit date string.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace LogViewer
{
    public class Utilities
    {
        public static Size Get_StringHeight( Graphics g, string str, Font font)
        {
            return System.Windows.Forms.TextRenderer.MeasureText( g, str, font);
        }

        public static Point Get_MyLocation(Size parentSize, Point parentLocation, Size mySize )
        {
            // Centres the child over the parent using integer division. A parent at (100,50) sized
            // 800x600 and a child sized 200x100 give (100+400-100, 50+300-50) = (400,300).
            return new Point(parentLocation.X + (parentSize.Width / 2) - ( mySize.Width / 2),
                parentLocation.Y + (parentSize.Height /2) - (mySize.Height/2));
            
        }

        /// <summary>
        /// 描画領域を超えた文字数を返す (一文字ずつ削る事で判定する)
        /// </summary>
        /// <param name="text"></param>
        /// <param name="font"></param>
        /// <param name="targetSize"></param>
        /// <param name="point"></param>
        /// <returns></returns>
        public static int Get_OverNum(string text, Font font, Size targetSize, Point point)
        {
            int cnt = 0;
            // Bitmap cannot be created with a zero or negative dimension, so such a size reports
            // zero characters over.
            if ((targetSize.Width <= 0) || (targetSize.Height <= 0))
            {
                return cnt;
            }

            // targetSize に Graphics に流し込む.
            var timage = new Bitmap(targetSize.Width, targetSize.Height);
            Graphics targetGraphics = Graphics.FromImage(timage);

            using (var sf = new StringFormat(StringFormat.GenericTypographic))
            {

                // GenericTypographic drops the padding that the default format adds, so the
                // measured width is close to the width of the glyphs themselves. Only width is
                // compared; the height only sizes the scratch bitmap.
                SizeF measureStringSize = targetGraphics.MeasureString(text, font, point, sf);

                // Each pass cuts one more character from the end and measures again. If every
                // character is 10 wide, a 60-wide text against a 50-wide target stops after one
                // pass and returns 1.
                while (targetSize.Width < measureStringSize.Width)
                {
                    cnt++;

                    string s_text = text.Substring(0, text.Length - cnt);

                    measureStringSize = targetGraphics.MeasureString(s_text, font, point, sf);
                }
            }
            targetGraphics.Dispose();
            timage.Dispose();

            return cnt;
        }

        /// <summary>
        /// 描画領域を超えた文字数を返す(一文字ずつ削る事で判定する)
        /// point 情報なしで測定する.
        /// </summary>
        /// <param name="text"></param>
        /// <param name="font"></param>
        /// <param name="targetSize"></param>
        /// <returns></returns>
        public static int Get_OverNum( string text, Font font, Size targetSize)
        {
            int cnt = 0;
            if ((targetSize.Width <= 0) || (targetSize.Height <= 0))
            {
                return cnt;
            }

            // targetSize に Graphics に流し込む.
            var timage = new Bitmap(targetSize.Width, targetSize.Height);
            Graphics targetGraphics = Graphics.FromImage(timage);
            System.Drawing.SizeF measureStringSize = targetGraphics.MeasureString(text, font);

            // This overload measures with the default format and compares widths after decimal
            // rounding, which rounds halves to even. So a measured 100.4 or 100.5 against a width
            // of 100 is treated as fitting.
            while (Math.Round((decimal)measureStringSize.Width) > Math.Round((decimal)targetSize.Width))
            {
                cnt++;

                string s_text = text.Substring(0, text.Length - cnt);

                measureStringSize = targetGraphics.MeasureString(s_text, font);
            }

            targetGraphics.Dispose();
            timage.Dispose();

            return cnt;
        }

         public static string Get_RootPath(string filePath, string fileName)
        {
            // Path.GetPathRoot keeps only the drive of the executable. An executable in C:\App
            // with filePath Logs and fileName a.log yields C:\Logs\a.log.
            return System.IO.Path.Combine
                (System.IO.Path.GetPathRoot
                     (System.Windows.Forms.Application.ExecutablePath),
                       filePath,
                fileName);
        }

        /// <summary>
        /// 文字列から DateTime に変換する(yyyyMMdd)
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static DateTime Check_DateString(string str)
        {
            // This default value is returned for every rejected input, including strings that are
            // not exactly eight characters and strings that fail to parse.
            DateTime date = new DateTime();

            // Null check
            if ((string.IsNullOrEmpty(str)) || (str.Length != 8))
            {
                return date;
            }

            // str を変換する(  yyyyMMdd => yyyy/MM/dd )
            str = str.Insert(str.Length - 2, "/"); // 日の前に / を追加
            // The slashes are inserted counting from the end. 12345678 first becomes 123456/78;
            // the nine-character result then gets a slash at index 4, giving 1234/56/78. TryParse
            // fails on that string, so date keeps its default value.
            str = str.Insert(str.Length - 5, "/"); // 月の前に / を追加

            DateTime.TryParse(str, out date);

            return date;
        }
    }
}
