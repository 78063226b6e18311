/*
 * Presenter that passes whatever object it is asked to view straight back unchanged and sets only
 * its class name when constructed.
 */
namespace SysFramework.Widgets.BriroNex.TabPages.Presenter
{
    internal class NormalContactViewPresenter : ViewPresenter
    {
        private string CLASS_NAME;
        internal override object InitViewDetails(object p_objectToView)
        {
            return p_objectToView;
        }
		
		public NormalContactViewPresenter() 
		{
			CLASS_NAME = "NormalContactViewPresenter";
		}
    }
}
