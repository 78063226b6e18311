using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using SelriVel.UI.Framework;
using SysFramework.Widgets.BriroNex.TabPages.Presenter;

namespace SysFramework.Widgets.BriroNex.TabPages.View
{
    /// <summary>
    /// A tab page's view: shows what its presenter makes of the item on show, and passes its requests on to the tab control.
    /// </summary>
    public class ViewUserControl : UserControl
    {
        #region Delegates and events
        public delegate string GetHighlightedHtmlBody(string p_HtmlBody);
        /// <summary>
        /// Field name to its highlight tokens, as the host supplies them.
        /// </summary>
        public delegate Dictionary<string, HighlightTokens[]> delegate_OnGetHighlightTokens();
        public delegate HighlightTokens[] delegate_OnGetHighlightTokensArray(string p_FieldValue);
        public delegate void FileCreated(string p_filePath);
        public delegate void ShowProcessing();
        public delegate void HideProcessing();
        public delegate object RequestItem(object p_itemID);
        public delegate void NonHtmlBodyFound(string p_body);
        public delegate HighlightTokens[] GetHighlightingTokesForField(string FieldName, string FieldValue);

        public event GetHighlightedHtmlBody OnGetHighlightedHtmlBody;
        public event delegate_OnGetHighlightTokens OnGetHighlightTokens;
        public event delegate_OnGetHighlightTokensArray OnGetHighlightTokensArray;
        public event FileCreated OnFileCreated;
        public event ShowProcessing OnShowProcessing;
        public event HideProcessing OnHideProcessing;
        public event RequestItem OnRequestItem;
        public event NonHtmlBodyFound onNonHtmlBodyFound;
        public event GetHighlightingTokesForField onGetHighlightingTokesForField;
        #endregion

        private ViewPresenter m_objViewPresenter;

        public ViewUserControl()
        {
            // Runs a virtual call from the base constructor. Derived field initializers have
            // already run, but derived constructor bodies have not, so an override must not rely
            // on them.
            createPresenter();
        }

        #region Properties
        /// <summary>the view's presenter; its requests go out through the view's events</summary>
        public ViewPresenter ObjViewPresenter
        {
            get { return m_objViewPresenter; }
            set
            {
                // The old presenter is unhooked before the new one is hooked, so a replaced
                // presenter no longer reaches this view. Setting the same presenter again does not
                // subscribe twice.
                if (m_objViewPresenter != null)
                {
                    m_objViewPresenter.OnFileCreated -= ObjViewPresenter_OnFileCreated;
                    m_objViewPresenter.OnRequestItem -= m_OnRequestItem;
                    m_objViewPresenter.OnGetHighlightedHtmlBody -= m_GetHighlightedHtmlBody;
                }
                m_objViewPresenter = value;
                if (m_objViewPresenter != null)
                {
                    m_objViewPresenter.OnFileCreated += ObjViewPresenter_OnFileCreated;
                    m_objViewPresenter.OnRequestItem += m_OnRequestItem;
                    m_objViewPresenter.OnGetHighlightedHtmlBody += m_GetHighlightedHtmlBody;
                }
            }
        }

        /// <summary>the view shows the current item already</summary>
        public bool IsViewAlreadyLoaded { get; set; }
        public bool IsDisplayed { get; set; }
        public Control ViewContainer { get; set; }
        public Control ViewParent { get; set; }
        #endregion

        /// <summary>makes the view's own presenter; a view without one shows the item itself</summary>
        protected virtual void createPresenter()
        {
        }

        /// <summary>shows what the presenter made of the item; true when something is shown</summary>
        internal virtual bool LoadViewDetails(object p_viewDetails)
        {
            return false;
        }

        /// <summary>clears what is shown: the start picture, if any, stays</summary>
        internal virtual void ResetControl()
        {
            // MessageClass.IsSatrtImage decides whether the start picture is shown behind a
            // cleared view.
            BackgroundImage = MessageClass.IsSatrtImage ? MessageClass.bit_Image_HomePage : null;
        }

        /// <summary>shows the "no preview available" picture behind the view</summary>
        internal void SetNoPreviewImage()
        {
            // A failure is logged and not thrown, so a missing or unreadable picture leaves the
            // view as it was.
            try
            {
                if (!string.IsNullOrEmpty(MessageClass.str_Image_NoPreviewAvailableFilePath) && File.Exists(MessageClass.str_Image_NoPreviewAvailableFilePath))
                {
                    Image objShown = BackgroundImage;
                    BackgroundImage = Image.FromFile(MessageClass.str_Image_NoPreviewAvailableFilePath);
                    BackgroundImageLayout = ImageLayout.Stretch;
                    // Any other picture shown before is disposed, because its replacement is now
                    // in place.
                    if (objShown != null && objShown != MessageClass.bit_Image_HomePage) //the start picture is shared
                        objShown.Dispose();
                }
            }
            catch (Exception exp)
            {
                MainUserControl.LogError(GetType().Name, "SetNoPreviewImage", exp);
            }
        }

        /// <summary>re-labels the view in ResourceMapper.SelectedLanguage</summary>
        internal virtual void OnLanguageChanged()
        {
        }

        #region Raising the events
        protected object m_OnRequestItem(object p_itemID)
        {
            // With no listener the request yields null.
            return OnRequestItem != null ? OnRequestItem(p_itemID) : null;
        }

        protected internal void m_ShowProcessing()
        {
            if (OnShowProcessing != null)
                OnShowProcessing();
        }

        protected internal void m_HideProcessing()
        {
            if (OnHideProcessing != null)
                OnHideProcessing();
        }

        protected void ObjViewPresenter_OnFileCreated(string p_filePath)
        {
            if (OnFileCreated != null)
                OnFileCreated(p_filePath);
        }

        /// <summary>the body with the host's search hits marked; the body itself when nobody marks them</summary>
        protected string m_GetHighlightedHtmlBody(string p_HtmlBody)
        {
            return OnGetHighlightedHtmlBody != null ? OnGetHighlightedHtmlBody(p_HtmlBody) : p_HtmlBody;
        }

        protected void m_NonHtmlBodyFound(string p_body)
        {
            if (onNonHtmlBodyFound != null)
                onNonHtmlBodyFound(p_body);
        }
        #endregion
    }
}
