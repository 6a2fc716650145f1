/*
 * View model for one map graph. It adds a single RssiDataObtainedByMachine item for display and
 * notifies only when a different item is set.
 */
namespace garlatix.SurveyAssistant.Contents.Map
{
    public class MapGraphModel : BaseViewModel
    {
        #region field

        private RssiDataObtainedByMachine _viewItem;

        public RssiDataObtainedByMachine ViewItem 
        {
            get { return _viewItem; }
            set
            {
                if( _viewItem != value )
                {
                    _viewItem = value;
                    OnPropertyChanged( "ViewItem" );
                }
            } 
        }
        #endregion
    }
}
