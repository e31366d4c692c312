using UnityEngine;
using UnityEngine.UI;

// A character's overworld portrait, shown in the portrait group while the character is in view.
public class uiCharactPortraitOW : MonoBehaviour
{
    public CharacterOverworld m_CharacterOW;
    public RawImage m_CharacterPortrait;

    private void OnDisable()
    {
        if (uiPortraitGroup.Instance && uiPortraitGroup.Instance.IsContain(this))
        {
            uiPortraitGroup.Instance.Remove(this);
        }
    }
}
