/*
 * Each content button holds one encyclopedia page and opens that page when clicked.
 */
using UnityEngine;
using UnityEngine.UI;
namespace FTKHelp
{
    public class ContentButton : uiFTKButton
    {
        public Page m_Page;

        public Text m_Text;

        public void OnClick()
        {
            Encyclopedia.Instance.ShowPage(m_Page);
        }
    }
}
