/*
 * Holds a colour as hue, saturation and value, and converts it to and from WPF RGB colours. The
 * constructor range-checks each component and throws ArgumentException on bad input, so every
 * instance keeps hue in [0, 360) and saturation and value in [0, 1]. ToHSV scales the three bytes
 * to 0–1 and builds its result through that same constructor. ToRgb reads the stored components
 * back and rounds each channel to a byte.
 */
namespace garlatix
{
    /// <summary>
    /// HSVモデルクラス
    /// </summary>
    public class HSVColor
    {
        public double Hue { get; private set; }
        public double Saturation { get; private set; }
        public double Value { get; private set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="hue">色相。0 ～ 360</param>
        /// <param name="saturation">彩度。0 ～ 1</param>
        /// <param name="value">明度。0 ～ 1</param>
        public HSVColor(double hue, double saturation, double value)
        {
            // Hue 360 is rejected because it names the same colour as hue 0.
            if (hue < 0 || 360 <= hue)
                throw new System.ArgumentException("hue is 0 ～ 360", nameof(hue));
            if (saturation < 0 || 1 < saturation)
                throw new System.ArgumentException("saturation is 0 ～ 1", nameof(saturation));
            if (value < 0 || 1 < value)
                throw new System.ArgumentException("brightness is 0 ～ 1", nameof(value));

            Hue = hue;
            Saturation = saturation;
            Value = value;
        }

        /// <summary>
        /// RGB値をもつ色をHSV値に変換する。
        /// </summary>
        public static HSVColor ToHSV(System.Windows.Media.Color rgb)
        {
            double max, min;

            // Scaling the bytes to 0–1 makes v and s fall inside the constructor's range.
            double red = rgb.R / 255d;
            double green = rgb.G / 255d;
            double blue = rgb.B / 255d;

            max = System.Math.Max(red, System.Math.Max(green, blue));
            min = System.Math.Min(red, System.Math.Min(green, blue));
            double h = 0.0;
            double v = max;
            double s = 0.0;
            // Grey colours, where max equals min, keep hue and saturation at 0, which also avoids
            // dividing by a zero delta.
            if (max != min)
            {
                var delta = max - min;
                // The largest channel picks the sextant, and ties go to red before green. For
                // example, pure green (0, 255, 0) gives (0 - 0) / 1 + 2 = 2, times 60 = 120.
                if (max == red)
                {
                    h = (green - blue) / delta;
                }
                else if (max == green)
                {
                    h = (blue - red) / delta + 2;
                }
                else
                {
                    h = (red - green) / delta + 4;
                }
                h *= 60;

                // Red-dominant colours with blue above green give a negative h. For example, (255,
                // 0, 128) gives -0.502 × 60 ≈ -30.1, which wraps to about 329.9.
                if (h < 0)
                    h += 360;

                // Here max is positive because it is greater than min, which is at least 0.
                s = delta / max;
            }

            return new HSVColor(h, s, v);
        }

        /// <summary>
        /// この色をRGB値に変換して取得する
        /// </summary>
        public System.Windows.Media.Color ToRgb()
        {
            double R, G, B;
            // Zero saturation is grey: all channels equal value and hue is ignored.
            if (Saturation == 0)
            {
                R = G = B = Value;
            }
            else
            {
                double huepos = Hue / 60;
                // The constructor keeps hue below 360, so sextant is 0 to 5 here.
                int sextant = (int)System.Math.Floor(huepos);
                // x is the fraction inside the sextant; hue 90 gives huepos 1.5, sextant 1, x 0.5.
                double x = huepos - sextant;
                // m is the smallest channel, n falls and k rises across the sextant. With hue 90,
                // S 1 and V 1, x is 0.5, so m is 0 and n is 0.5. Case 1 then yields (0.5, 1, 0),
                // which becomes bytes (128, 255, 0).
                double m = Value * (1 - Saturation);
                double n = Value * (1 - x * Saturation);
                double k = Value * (1 - (1 - x) * Saturation);
                switch (sextant)
                {
                    case 0:
                        R = Value;
                        G = k;
                        B = m;
                        break;
                    case 1:
                        R = n;
                        G = Value;
                        B = m;
                        break;
                    case 2:
                        R = m;
                        G = Value;
                        B = k;
                        break;
                    case 3:
                        R = m;
                        G = n;
                        B = Value;
                        break;
                    case 4:
                        R = k;
                        G = m;
                        B = Value;
                        break;
                    case 5:
                        R = Value;
                        G = m;
                        B = n;
                        break;
                    // Reached only if sextant leaves 0 to 5, which the constructor's hue range
                    // prevents; the colour then comes out black.
                    default:
                        R = 0;
                        G = 0;
                        B = 0;
                        break;
                }
            }

            // Every channel lies in 0–1, so the rounded product stays within 0–255 and
            // Convert.ToByte accepts it.
            return System.Windows.Media.Color.FromRgb(
                System.Convert.ToByte((int)System.Math.Round(R * 255)),
                System.Convert.ToByte((int)System.Math.Round(G * 255)),
                System.Convert.ToByte((int)System.Math.Round(B * 255))
            );
        }
    }
}
