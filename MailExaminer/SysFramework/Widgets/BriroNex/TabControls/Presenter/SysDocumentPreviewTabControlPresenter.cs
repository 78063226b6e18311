using System;
using TORTEZA.DalvoNix;

namespace SysFramework.Widgets.BriroNex.TabControls.Presenter
{
    /// <summary>
    /// The presenter of the document preview: a document is the one on show when its attachment id is the same.
    /// </summary>
    internal class SysDocumentPreviewTabControlPresenter : SysPreviewTabControlPresenter
    {
        protected override bool CompareObjects(object p_currentObject, object p_newObject)
        {
            Attachment l_objCurrent = p_currentObject as Attachment;
            Attachment l_objNew = p_newObject as Attachment;
            // Anything that is not an Attachment with an id falls back to reference equality, so
            // two nulls still count as the same item.
            if (l_objCurrent == null || l_objNew == null || l_objCurrent.Attachment_ID == null || l_objNew.Attachment_ID == null)
                return base.CompareObjects(p_currentObject, p_newObject);
            // The ids are compared ordinally, so ids differing only in case are different items.
            return string.Equals(l_objCurrent.Attachment_ID.GetUniqueID(), l_objNew.Attachment_ID.GetUniqueID(), StringComparison.Ordinal);
        }
    }
}
