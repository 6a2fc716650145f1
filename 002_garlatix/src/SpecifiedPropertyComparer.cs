/*
 * Non-generic comparer that orders objects by the value of a named public property read through
 * reflection, with an optional descending direction.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Reflection;

namespace garlatix {
	public class SpecifiedPropertyComparer : IComparer {
		private string _compareProperty;
		private ListSortDirection? _direction;

		public SpecifiedPropertyComparer(
			string propertyName,
			ListSortDirection? direction) {
			_compareProperty = propertyName;
			_direction = direction;
		}

		/// <summary>
		/// Objects lacking the property sort after those having it in either direction, while null
		/// or non-IComparable values sort last ascending and first descending; a null direction
		/// counts as ascending.
		/// </summary>
		public int Compare(object x, object y) {
			// The property is looked up on each object's runtime type, so x and y may be different
			// classes.
			var propInfoX = x.GetType().GetProperty(_compareProperty);
			var propInfoY = y.GetType().GetProperty(_compareProperty);
			if(propInfoY == null && propInfoX == null) {
				// どちらにもプロパティが無ければ比較対象外
				return 0;
			}
			else if(propInfoY == null) {
				// yにプロパティが無ければxを優先
				return -1;
			}
			else if(propInfoX == null) {
				// xにプロパティが無ければyを優先
				return 1;
			}

			var valueX = propInfoX.GetValue(x) as IComparable;
			var valueY = propInfoY.GetValue(y) as IComparable;

			if(valueX == null && valueY == null) {
				// どちらもプロパティの値が無ければ比較対象外
				return 0;
			}
			else if(valueY == null) {
				// yのプロパティの値が無ければxを優先
				return (_direction.HasValue && _direction.Value == ListSortDirection.Descending) ? 1 : -1;
			}
			else if(valueX == null) {
				// xのプロパティの値が無ければyを優先
				return (_direction.HasValue && _direction.Value == ListSortDirection.Descending) ? -1 : 1;
			}

			// ソート順がDescendingの場合は比較結果を反転
			if(_direction.HasValue && _direction.Value == ListSortDirection.Descending) {
				return -(valueX.CompareTo(valueY));
			}
			return valueX.CompareTo(valueY);
		}
	}
}
