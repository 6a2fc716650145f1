using System;

namespace garlatix {
	/// <summary>
	/// Caption boxes of a window, set through CaptionBoxesHelper.ControlBoxes.
	/// </summary>
	[Flags]
	public enum ControlBoxes {
		Minimize = 0x1,
		Maximize = 0x2,
		Control = 0x4,
		Icon = 0x8,
		All = Minimize | Maximize | Control | Icon,
	}
}
