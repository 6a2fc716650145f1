using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace LogViewer.LogForm
{
    /// <summary>
    /// One column filter. FilterManager.Filtering_Log applies every filter, while
    /// Filtering_Log_ToDetailSearch applies only those whose Enabled is true.
    /// </summary>
    public abstract class FilterBase
    {
        /// <summary>
        /// Whether the detail search uses this filter (DetailSearchLog turns most of them off until
        /// its dialog sets a condition).
        /// </summary>
        public bool Enabled { get; set; }

        protected FilterBase()
        {
            Enabled = true;
        }

        /// <summary>
        /// True while the filter can remove a row; drives the header mark and the status bar.
        /// </summary>
        public abstract bool Filtering { get; }

        /// <summary>
        /// Whether the row passes this filter.
        /// </summary>
        public abstract bool IsPass(LogInfo info);

        /// <summary>
        /// Back to "nothing removed".
        /// </summary>
        public abstract void Clear();

        /// <summary>
        /// Wildcard match of the whole text, case-insensitive: * any run of characters, ? one
        /// character (resource WildCard). "AP-*" matches "AP-100", "AP-?" does not.
        /// </summary>
        public static Regex Create_WildCard(string pattern)
        {
            string expr = Regex.Escape(pattern).Replace(@"\*", ".*").Replace(@"\?", ".");
            return new Regex("^" + expr + "$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        }
    }

    /// <summary>
    /// Filter over the texts one column shows: a row passes unless its text is an unchecked item.
    /// </summary>
    public abstract class CheckListFilter : FilterBase
    {
        private readonly List<string> _items = new List<string>();
        private readonly HashSet<string> _unchecked = new HashSet<string>();

        /// <summary>
        /// The known column texts, in display order.
        /// </summary>
        public IList<string> Items
        {
            get { return _items.AsReadOnly(); }
        }

        public override bool Filtering
        {
            get { return _unchecked.Count > 0; }
        }

        /// <summary>
        /// The column text of a row that this filter judges.
        /// </summary>
        public abstract string GetText(LogInfo info);

        public bool IsChecked(string item)
        {
            return !_unchecked.Contains(item);
        }

        /// <summary>
        /// Ticks or unticks one item; an item not yet listed is added.
        /// </summary>
        public void SetCheckState(string item, bool check)
        {
            if (item == null) { return; }
            if (!_items.Contains(item)) { _items.Add(item); }
            if (check) { _unchecked.Remove(item); } else { _unchecked.Add(item); }
        }

        public void CheckStateChange_AllItem(bool check)
        {
            foreach (string item in _items)
            {
                SetCheckState(item, check);
            }
        }

        public override bool IsPass(LogInfo info)
        {
            return _unchecked.Count == 0 || !_unchecked.Contains(GetText(info));
        }

        public override void Clear()
        {
            _unchecked.Clear();
        }

        protected void Clear_Items()
        {
            _items.Clear();
            _unchecked.Clear();
        }

        protected void Add_Item(string item)
        {
            if (item != null && !_items.Contains(item)) { _items.Add(item); }
        }

        protected void Sort_Items()
        {
            _items.Sort(StringComparer.CurrentCulture);
        }
    }

    /// <summary>
    /// Check list of the values found in the loaded rows (Model, Ethernet address, host name,
    /// file name). The detail search can give a wildcard pattern in Text instead.
    /// </summary>
    public abstract class ValueListFilter : CheckListFilter
    {
        private string _text = "";
        private Regex _regex;

        /// <summary>
        /// Wildcard pattern (* and ?) the value must match; empty matches all.
        /// </summary>
        public string Text
        {
            get { return _text; }
            set
            {
                _text = value ?? "";
                _regex = (_text.Length == 0) ? null : Create_WildCard(_text);
            }
        }

        public override bool Filtering
        {
            get { return base.Filtering || _regex != null; }
        }

        /// <summary>
        /// Adds the values of the rows not yet listed, ticked, so freshly loaded rows all pass.
        /// With clear the list is rebuilt from these rows and earlier choices are dropped.
        /// </summary>
        public void Add(List<LogInfo> logs, bool clear)
        {
            if (clear) { Clear_Items(); }
            if (logs == null) { return; }
            foreach (string text in logs.Select(GetText).Distinct())
            {
                Add_Item(text);
            }
            Sort_Items();
        }

        public override bool IsPass(LogInfo info)
        {
            return base.IsPass(info) && (_regex == null || _regex.IsMatch(GetText(info) ?? ""));
        }

        /// <summary>
        /// The list is emptied as well, so the next Add rebuilds it.
        /// </summary>
        public override void Clear()
        {
            Clear_Items();
            Text = "";
        }
    }
}
