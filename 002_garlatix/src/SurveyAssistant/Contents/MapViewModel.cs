/*
 * Holds the map screen state: the background image, its zoom, the map list and the selected map,
 * the edit flag, the graph display modes, and the graphs placed on the map. The setters for scale,
 * graph scale and mode push each new value to every graph in Graphs. Derived properties raise
 * change notifications whenever their inputs change. UpdateMapList forces the list to show the
 * selected map again by replacing it in place.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using garlatix.SurveyAssistant.Data;
using System;

namespace garlatix.SurveyAssistant.Contents
{
    public class MapViewModel : BaseViewModel 
    {
        #region PropertyMemberVariables
        //background image
        private BitmapSource _img;

        private bool _editMode;
        private double _scale;
        private ObservableCollection<MapInfo> _mapList;
        private MapInfo _selectedItem;
        private ObservableCollection<MapViewGraphModel> _graphs;
        private IList<MapGraphMode> _graphModes;
        private MapGraphMode _selectedMode;
        #endregion
        #region PropertyMethod
        public BitmapSource MapImage
        {
            get
            {
                return _img;
            }
            set
            {
                if (this._img == value)
                    return;
                this._img = value;
                OnPropertyChanged("MapImage");
                OnPropertyChanged("MapWidth");
                OnPropertyChanged("MapHeight");
            }
        }
        /// <summary>
        /// Derived from the image size and Scale, truncated to int. For example, 1000 px at scale
        /// 0.75 gives 750. Without an image it is 0.
        /// </summary>
        public int MapWidth
        {
            get
            {
                if (this._img == null)
                    return 0;
                return (int)(_img.PixelWidth * _scale);
            }
        }
        public int MapHeight
        {
            get
            {
                if (this._img == null)
                    return 0;
                return (int)(_img.PixelHeight * _scale);
            }
        }
        public double Scale
        {
            get
            {
                return _scale;
            }
            set
            {
                // Zero or negative values are ignored, so Scale stays positive. The default is 1,
                // set in the constructor.
                if (_scale == value || value <= 0)
                    return;
                _scale = value;
                OnPropertyChanged("MapWidth");
                OnPropertyChanged("MapHeight");
                OnPropertyChanged("Scale");
                if (this._graphs != null)
                {
                    foreach (MapViewGraphModel graph in this._graphs)
                    {
                        // Each graph follows the map zoom through MapScale. That is a separate
                        // value from its own Scale, which GraphScale sets.
                        graph.MapScale= value;
                    }
                }
            }
        }
        public double GraphScale
        {
            get
            {
                // The value is stored on the selected map, so each map keeps its own graph scale.
                // Without a selected map it reads as 0, and any value written is discarded.
                if (SelectedMap == null)
                    return 0;
                return SelectedMap.GraphScale;
            }
            set
            {
                if (SelectedMap == null || SelectedMap.GraphScale == value)
                    return;

                SelectedMap.GraphScale = value;
                OnPropertyChanged("GraphScale");
                if (this._graphs != null)
                {
                    foreach (MapViewGraphModel graph in this._graphs)
                    {
                        graph.Scale = value;
                    }
                }
            }
        }
        public ObservableCollection<MapInfo> MapList
        {
            get { return this._mapList; }
            set
            {
                this._mapList = value;
                OnPropertyChanged("MapList");
            }
        }
        public bool IsEditMode
        {
            get { return this._editMode; }
            set
            {
                if (this._editMode == value)
                    return;
                this._editMode = value;
                OnPropertyChanged("IsEditMode");
            }
        }
        public IList<MapGraphMode> ModeList
        {
            get { return this._graphModes; }
            set
            {
                this._graphModes = value;
                OnPropertyChanged("ModeList");
            }
        }
        public MapInfo SelectedMap
        {
            get { return this._selectedItem; }
            set
            {
                if (this._selectedItem != value)
                {
                    this._selectedItem = value;
                    OnPropertyChanged("SelectedMap");
                    // GraphScale is read from the selected map, so it is raised here as well.
                    OnPropertyChanged("GraphScale");
                }

            }
        }
        public MapGraphMode SelectedMode
        {
            get
            {
                return _selectedMode;
            }
            set
            {
                if (_selectedMode != value)
                {
                    _selectedMode = value;
                    OnPropertyChanged("SelectedMode");

                    // A cleared (null) mode leaves the graphs in their current mode.
                    if (this._graphs != null && _selectedMode != null)
                    {
                        foreach (var graph in this._graphs)
                        {
                            graph.SelectedMode = _selectedMode.Mode;
                        }
                    }
                }
            }
        }
        public ICommand MapButtonCliecked { get; set; }
        public ICommand GraphButtonCliecked { get; set; }
        public ICommand ToolButton { get; set; }

        public ObservableCollection<MapViewGraphModel> Graphs
        {
            get { return this._graphs; }
            set {
                if (this._graphs != value)
                {
                    this._graphs = value;
                    OnPropertyChanged("Graphs");
                }
            }
        }
        #endregion

        public MapViewModel()
            : base()
        {
            this._scale = 1;
            _mapList = new ObservableCollection<MapInfo>();
            _graphs = new ObservableCollection<MapViewGraphModel>();
        }
        public void UpdateMapList()
        {
            var mapInfo = this.SelectedMap;

            // Clearing the selection first means that removing the item does not act on a selected
            // entry, and setting it again afterwards raises the change.
            this.SelectedMap = null;

            int index = this.MapList.IndexOf(mapInfo);
            // Replacing the item at the same index makes a bound list redraw that entry.
            // SelectedMap must be in MapList, because RemoveAt(-1) throws
            // ArgumentOutOfRangeException.
            this.MapList.RemoveAt(index);
            this.MapList.Insert(index, mapInfo);

            this.SelectedMap = mapInfo;
        }

        public void SetBandMode(BandMode mode)
        {
            // Applies the band to the graphs present now. The band is not stored on this model.
            foreach(var graph in this._graphs)
            {
                graph.DisplayBand = mode;
            }
        }
    }

    #region MapGraphMode
    /// <summary>
    /// An immutable pairing of the text shown for a graph display mode with the mode it selects.
    /// Both values are fixed by the constructor.
    /// </summary>
    public class MapGraphMode
    {
        public enum GraphDispMode : int { Graph, Info };

        public string Label
        {
            get;
            private set;
        }
        public GraphDispMode Mode
        {
            get;
            private set;
        }

        public MapGraphMode(string label, GraphDispMode mode)
        {
            this.Label = label;
            this.Mode = mode;
        }
    }
    #endregion
}
