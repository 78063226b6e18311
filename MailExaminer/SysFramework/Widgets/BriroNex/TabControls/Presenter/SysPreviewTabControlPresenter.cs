using System;
using System.Collections.Generic;
using SysFramework.Widgets.BriroNex.TabPages.View;

namespace SysFramework.Widgets.BriroNex.TabControls.Presenter
{
    /// <summary>
    /// The presenter of a preview tab control: keeps the item on show and loads it into the tab a user picks.
    /// </summary>
    public class SysPreviewTabControlPresenter
    {
        /// <summary>
        /// Takes an item id and returns the item, or null.
        /// </summary>
        public delegate object RequestItem(object p_itemID);

        /// <summary>asks the host for an item by its id</summary>
        public event RequestItem OnRequestItem;

        /// <summary>
        /// This is the runtime type of the item on show, or null when no item is on show.
        /// </summary>
        internal Type m_objectToViewType;
        private readonly List<string> m_lstCreatedFiles = new List<string>();

        public SysPreviewTabControlPresenter()
        {
        }

        /// <summary>the item on show</summary>
        public object ObjectToView { get; set; }

        /// <summary>the files the views wrote for the items shown</summary>
        public List<string> CreatedFiles
        {
            get { return m_lstCreatedFiles; }
        }

        /// <summary>takes a new item to show; false when it is the one on show already</summary>
        public bool SetObjectToView(object p_objectToView)
        {
            // When the item is the same, ObjectToView and m_objectToViewType stay as they were.
            // With the base comparison, null followed by null also returns false here.
            if (CompareObjects(ObjectToView, p_objectToView))
                return false;
            ObjectToView = p_objectToView;
            m_objectToViewType = p_objectToView == null ? null : p_objectToView.GetType();
            return true;
        }

        /// <summary>true when the two are the same item</summary>
        protected virtual bool CompareObjects(object p_objCurrent, object p_objNew)
        {
            return ReferenceEquals(p_objCurrent, p_objNew);
        }

        /// <summary>loads the item on show into a view, through the view's presenter when it has one</summary>
        internal void OnTabSelected(ViewUserControl p_objView)
        {
            // With no item on show, the view is reset instead of loaded.
            if (ObjectToView == null)
            {
                p_objView.ResetControl();
                return;
            }
            // Paired with m_HideProcessing in the finally block, so the indicator clears even if
            // loading throws. The exception still reaches the caller.
            p_objView.m_ShowProcessing();
            try
            {
                // A view without a presenter is given the raw item.
                object objDetails = p_objView.ObjViewPresenter != null ? p_objView.ObjViewPresenter.InitViewDetails(ObjectToView) : ObjectToView;
                p_objView.LoadViewDetails(objDetails);
            }
            finally
            {
                p_objView.m_HideProcessing();
            }
        }

        /// <summary>notes a file a view wrote</summary>
        public void OnFileCreated(string p_strFilePath)
        {
            // Empty paths and repeats are skipped. The match is case-sensitive, so paths differing
            // only in case are both kept.
            if (!string.IsNullOrEmpty(p_strFilePath) && !m_lstCreatedFiles.Contains(p_strFilePath))
                m_lstCreatedFiles.Add(p_strFilePath);
        }

        protected object m_RequestItem(object p_itemID)
        {
            // With no subscriber, every request yields null.
            return OnRequestItem != null ? OnRequestItem(p_itemID) : null;
        }
    }
}
