/*
 * Runs the in-game help encyclopedia: a list of content buttons on one side and one visible page
 * from m_PageRoot. InitializeSingleton makes one button per page child and links them in a loop
 * for up and down navigation. Show opens the encyclopedia from a menu. ShowDirect opens one named
 * page over gameplay, pausing the game until CloseDirect undoes it. ShowPage keeps m_CurrentPage
 * as the only visible page and selects its button.
 */
using System;
using System.Collections.Generic;
using Rewired;
using UnityEngine;
namespace FTKHelp
{
    public class Encyclopedia : FTKInputFocus, OnOffManager.ISingleton
    {
        public ContentButton m_FirstButton;

        public uiFTKButton m_BackButton;

        public Transform m_PageRoot;

        /// <summary>
        /// The page currently shown; ShowPage hides it before switching to another.
        /// </summary>
        [NonSerialized]
        public Page m_CurrentPage;

        private static Encyclopedia gEncyclopedia;

        private List<ContentButton> m_Buttons = new List<ContentButton>();

        /// <summary>
        /// Caller's close callback during a ShowDirect session, run by CloseDirect.
        /// </summary>
        private Action m_ShowDirectCB;

        public static Encyclopedia Instance
        {
            get
            {
                if (gEncyclopedia == null)
                {
                    // Fallback lookup for when InitializeSingleton has not yet set the instance.
                    gEncyclopedia = UnityEngine.Object.FindObjectOfType<Encyclopedia>();
                }
                return gEncyclopedia;
            }
        }

        public void InitializeSingleton()
        {
            gEncyclopedia = this;
            m_Cancel = delegate
            {
                Close();
            };
            ContentButton contentButton = null;
            // Links the back button and the first content button to each other vertically; the
            // loop below links each new button to the previous one.
            uiItemIcon.SetNavigatePairUpDown(m_BackButton.transform, m_FirstButton.transform);
            // Needs at least one child, each carrying a Page, because the link after the loop uses
            // the last button made.
            foreach (Transform transform in m_PageRoot)
            {
                transform.gameObject.SetActive(false);
                Page component = transform.GetComponent<Page>();
                ContentButton contentButton2 = null;
                if (contentButton == null)
                {
                    // The first page reuses the existing button; every later page gets a clone of
                    // it.
                    contentButton2 = m_FirstButton;
                }
                else
                {
                    contentButton2 = UnityEngine.Object.Instantiate(m_FirstButton);
                    uiItemIcon.SetNavigatePairUpDown(contentButton.transform, contentButton2.transform);
                }
                // Clones join the first button's parent in page order, so the list order matches
                // the child order under m_PageRoot.
                contentButton2.transform.SetParent(m_FirstButton.transform.parent, false);
                contentButton2.m_Page = component;
                contentButton2.m_Text.text = contentButton2.m_Page.GetPageName();
                m_Buttons.Add(contentButton2);
                contentButton = contentButton2;
            }
            // Closes the loop: for pages A, B and C, navigation runs back, A, B, C, back.
            uiItemIcon.SetNavigatePairUpDown(contentButton.transform, m_BackButton.transform);
            UpdateSelectables();
        }

        public void Show(Page _page = null, Action _closeCallback = null)
        {
            base.gameObject.SetActive(true);
            // Passing a null page keeps the current page, or the first page if none has been shown
            // yet.
            FTKInput.Instance.SetFocus(this, null, true, _closeCallback);
            ShowPage(_page);
        }

        public void ShowDirect(string _pageID, Action _closeCallback = null)
        {
            FTKUI.Instance.m_SystemCanvas.gameObject.SetActive(true);
            uiOptionsMenu.Instance.PauseGame(pause: true);
            base.gameObject.SetActive(true);
            m_ShowDirectCB = _closeCallback;
            // CloseDirect is the focus close callback, so the system canvas and pause are restored
            // whatever way the encyclopedia is closed.
            FTKInput.Instance.SetFocus(this, null, true, CloseDirect);
            Page page = null;
            foreach (Transform transform in m_PageRoot)
            {
                Page component = transform.GetComponent<Page>();
                // Matches on m_PageName as written, not on the GetPageName fallback.
                if (component.m_PageName == _pageID)
                {
                    page = component;
                    break;
                }
            }
            if (page == null)
            {
                // When no page matches, the encyclopedia stays open and focused with no new page
                // shown.
                Debug.LogError("Encyclopedia page not found " + _pageID);
            }
            else
            {
                ShowPage(page);
            }
        }

        private void CloseDirect()
        {
            FTKUI.Instance.m_SystemCanvas.gameObject.SetActive(false);
            if (m_ShowDirectCB != null)
            {
                // The caller's callback runs before the game is unpaused.
                m_ShowDirectCB();
            }
            uiOptionsMenu.Instance.PauseGame(pause: false);
        }

        /// <summary>
        /// Linear search that returns null when no button holds the page.
        /// </summary>
        public ContentButton GetButton(Page _page)
        {
            ContentButton result = null;
            foreach (ContentButton button in m_Buttons)
            {
                if (button.m_Page == _page)
                {
                    result = button;
                    break;
                }
            }
            return result;
        }

        public void ShowPage(Page _page)
        {
            if (_page)
            {
                if (m_CurrentPage)
                {
                    m_CurrentPage.Hide();
                }
                m_CurrentPage = _page;
            }
            else if (!m_CurrentPage)
            {
                // With no page given and none current, the first Page under the root is used,
                // inactive ones included.
                m_CurrentPage = m_PageRoot.GetComponentInChildren<Page>(true);
            }
            ContentButton button = GetButton(m_CurrentPage);
            m_CurrentPage.Show();
            // Selects the page's button so that controller navigation starts from it.
            FTKInput.SetSelected(button);
        }

        public override void OnClose()
        {
            base.gameObject.SetActive(false);
            base.OnClose();
        }
    }
}
