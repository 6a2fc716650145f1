/*
 * Keeps split-button and check states for each column, merged by column index, plus helpers that
 * pick a sort direction from a SortOrder value and map general log levels to their syslog
 * counterparts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace LogViewer
{
	public class ColumnStatusCollection : List<ColumnStatus>
	{
		public ColumnStatus AddInfo( ColumnStatus cs)
		{
			// Merges into the first entry with the same column index, and a State.None field in cs
			// leaves the stored value alone; for example, a stored SplitButton A with Checked B,
			// merged with SplitButton None and Checked C, keeps A and takes C, and the stored
			// entry is returned rather than cs.
			var exist = this.Where( status => status.ColumnIndex == cs.ColumnIndex );
			if( exist.Any() )
			{
				if( cs.SplitButton != State.None )
					exist.First().SplitButton = cs.SplitButton;

				if( cs.Checked != State.None )
					exist.First().Checked = cs.Checked;

				return exist.First();
			}

			Add( cs );
			return cs;
		}
	}

	public class ColumnStatus
	{
		public int ColumnIndex;
		public State SplitButton;
		public State Checked;

		public ColumnStatus()
		{
			this.ColumnIndex = -1;
			this.SplitButton = State.None;
			this.Checked = State.None;
		}
	}

	public static class ExtensionMethods
	{
		public static IOrderedEnumerable<T> OrderBy<T, TKey> (this IEnumerable<T> list, SortOrder order, Func<T, TKey> keySelector)
		{
			// Only Descending reverses, so Ascending and None both sort ascending.
			if( order == SortOrder.Descending ) return list.OrderByDescending( keySelector );
			return list.OrderBy( keySelector );
		}

		public static Level ConvertSyslogLevel( this Level level )
		{
			// Error, Warning and Information become their syslog variants; every other level
			// passes through unchanged.
			switch ( level )
			{
				case Level.Error:
					return Level.SyslogError;
				case Level.Warning:
					return Level.SyslogWarning;
				case Level.Information:
					return Level.SyslogInformation;
				default:
					return level;
			}
		}
	}
}
