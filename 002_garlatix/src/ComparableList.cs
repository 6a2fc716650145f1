/*
 * Orders lists element by element using each element's CompareTo, so [1,2] precedes [1,3], and a
 * list precedes any longer list it prefixes.
 */
using System;
using System.Collections.Generic;

namespace garlatix {
	public class ComparableList<T> : List<T>, IComparable
		where T : IComparable {
		public int CompareTo(object obj) {
			var comp = obj as ComparableList<T>;
			if(comp == null) {
				return 0;
			}

			int length = Math.Min(Count, comp.Count);
			for(int i=0; i<length; i++) {
				int ret = this[i].CompareTo(comp[i]);
				if(ret != 0) {
					return ret;
				}
			}

			return Count - comp.Count;
		}
	}
}
