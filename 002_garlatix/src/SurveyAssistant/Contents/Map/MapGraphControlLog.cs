/*
 * Records of edits made to graphs on a map. Each record passes its ControlType to the
 * MapControlLog base and stores the values before and after the edit, or the graphs affected.
 */
using System.Collections.Generic;
using System.Windows;

namespace garlatix.SurveyAssistant.Contents.Map
{
    public class AddGraphControlLog : MapControlLog
    {
        /// <summary>
        /// Stores the sequence reference as given.
        /// </summary>
        public IEnumerable<MapViewGraphModel> AddedGraphs { get; private set; }

        public AddGraphControlLog( IEnumerable<MapViewGraphModel> models ) : base( ControlType.AddGraph )
        {
            AddedGraphs = models;
        }
    }

    public class DeleteGraphControlLog : MapControlLog
    {
        public IEnumerable<MapViewGraphModel> DeletedGraphs { get; private set; }

        public DeleteGraphControlLog(IEnumerable<MapViewGraphModel> models)
            : base(ControlType.DeleteGraph)
        {
            DeletedGraphs = models;
        }
    }

    public class MoveGraphControlLog : MapControlLog
    {
        public Point OldPoint { get; private set; }
        public Point NewPoint { get; private set; }
        /// <summary>
        /// Identifies the moved graph by its address string rather than by a model reference,
        /// unlike the add, delete and device-change records.
        /// </summary>
        public string GraphEtherAddress { get; private set; }

        public MoveGraphControlLog( string ethAddr, Point oldPoint, Point newPoint ) : base( ControlType.MoveGraph )
        {
            GraphEtherAddress = ethAddr;
            OldPoint = oldPoint;
            NewPoint = newPoint;
        }
    }

    public class ChangeDeviceControlLog : MapControlLog
    {
        public Data.Device OldDevice { get; private set; }
        public Data.Device NewDevice { get; private set; }
        /// <summary>
        /// The graph whose device changed, stored alongside the previous and new Device.
        /// </summary>
        public MapViewGraphModel TargetGraph { get; private set; }

        public ChangeDeviceControlLog(MapViewGraphModel model, Data.Device oldDevice, Data.Device newDevice)
            : base(ControlType.ChangeDevice)
        {
            TargetGraph = model;
            OldDevice = oldDevice;
            NewDevice = newDevice;
        }
    }

    /// <summary>
    /// Holds only the old and new sizes, with no reference to any particular graph.
    /// </summary>
    public class GraphSizeChangeControlLog : MapControlLog
    {
        public double OldSize { get; private set; }
        public double NewSize { get; private set; }

        public GraphSizeChangeControlLog(double oldSize, double newSize)
            : base(ControlType.GraphSizeChange)
        {
            OldSize = oldSize;
            NewSize = newSize;
        }
    }
}
