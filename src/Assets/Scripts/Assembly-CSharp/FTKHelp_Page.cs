/*
 * A help page that can be shown or hidden. Its display name falls back to the GameObject's name
 * when m_PageName is null or empty.
 */
using UnityEngine;
namespace FTKHelp
{
    public class Page : MonoBehaviour
    {
        public string m_PageName;

        public bool m_IsPirate;

        public void Show()
        {
            base.gameObject.SetActive(true);
        }

        public void Hide()
        {
            base.gameObject.SetActive(false);
        }

        public string GetPageName()
        {
            if (string.IsNullOrEmpty(m_PageName))
            {
                return base.name;
            }
            return m_PageName;
        }
    }
}
