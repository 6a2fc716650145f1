/*
 * Abstract base for map control log entries; subclasses pass their operation kind, stored in Type,
 * to the constructor.
 */
using System.Windows;
using System;

namespace garlatix.SurveyAssistant.Contents.Map
{
	public abstract class MapControlLog
	{
		public MapControlLog.ControlType Type { get; protected set; }
		public enum ControlType { 
			AddGraph, 
			DeleteGraph, 
			MoveGraph,
			ChangeDevice,
			GraphSizeChange,
		}
		
		public MapControlLog(ControlType type){
			Type = type;
		}
	}
}
