/*
 * Contact variant of the preview tab presenter, with no logic of its own.
 */
namespace SysFramework.Widgets.BriroNex.TabControls.Presenter
{
    class SysContactPreviewTabControlPresenter : SysPreviewTabControlPresenter
    {
        public SysContactPreviewTabControlPresenter()
        {
        }
    }
}
