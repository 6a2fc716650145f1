using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace LogViewer
{
    /// <summary>
    /// Gives every form the UI font of the display language: the -L culture, or else the current
    /// UI culture. A font that isn't installed is left out, so the form keeps its own.
    /// </summary>
    public static class FontSetter
    {
        private static string _cultureName = CultureInfo.CurrentUICulture.Name;

        public static void SetCulture(string cultureName)
        {
            _cultureName = cultureName;
        }

        /// <summary>
        /// Sets the font family of the control (its children inherit it) and keeps its size.
        /// </summary>
        public static void Fix(Control control)
        {
            string family = Get_FontFamilyName(_cultureName);
            if (control.Font.Name == family || !FontFamily.Families.Any(f => f.Name == family)) return;

            control.Font = new Font(family, control.Font.Size, control.Font.Style, control.Font.Unit);
        }

        private static string Get_FontFamilyName(string cultureName)
        {
            string name = (cultureName ?? "").ToLowerInvariant();
            if (name.StartsWith("ja")) return "Meiryo UI";
            if (name.StartsWith("ko")) return "Malgun Gothic";
            if (name == "zh-tw" || name == "zh-hk" || name.StartsWith("zh-hant")) return "Microsoft JhengHei UI";
            if (name.StartsWith("zh")) return "Microsoft YaHei UI";
            return "Segoe UI";
        }
    }
}
