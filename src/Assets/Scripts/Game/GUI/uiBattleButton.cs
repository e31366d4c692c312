/*
 * Drives one battle-action button by hand: it takes over the Unity Button's colour tinting, maps
 * its button type to an action on the owning uiBattleStanceButtons, and shows or hides that
 * owner's action info on select and deselect. Awake caches the colours and wires the select,
 * deselect, left-click and right-click callbacks, and SetCanUse decides whether those clicks do
 * anything. Update then repaints the image every frame from the selected, usable and interactable
 * flags.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class uiBattleButton : uiFTKButton, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    public enum BattleButtonType
    {
        flee,
        shieldtaunt,
        attack,
        attackcrit,
        proficiency,
        equipweapon,
        partyheal,
        reload,
        revive
    }

    /// <summary>
    /// Lazily wires the callbacks if Awake has not run yet, so callers always get a hooked-up
    /// selectable.
    /// </summary>
    public FTKSelectable m_Selectable
    {
        get
        {
            if (m_SelectablePrivate == null)
            {
                GetSelectable();
            }
            return m_SelectablePrivate;
        }
    }

    public BattleButtonType m_ButtonType;
    public uiBattleStanceButtons m_Owner;
    public Button m_Button;
    private Image m_Image;
    private Color m_OriginalColor;

    private Color m_FlashColor;

    private Color m_HLColor;
    private Color m_PressColor;
    private Color m_DisableColor;
    public float m_FlashTime = 0.5f;
    private FTKSelectable m_SelectablePrivate;
    public bool m_CanUse { get; private set; }
    private bool m_Selected;

    public override void Awake()
    {
        base.Awake();
        // Caches the Button's own tint colours before turning its transition off, because Update
        // applies these colours itself and the built-in tinting would otherwise fight it.
        m_Image = GetComponent<Image>();
        m_OriginalColor = m_Image.color;
        m_HLColor = m_Button.colors.highlightedColor;
        m_DisableColor = m_Button.colors.disabledColor;
        m_PressColor = m_Button.colors.pressedColor;
        m_Button.transition = Selectable.Transition.None;
        GetSelectable();
    }

    public void SetCanUse(bool _canUse)
    {
        m_CanUse = _canUse;
        // The resting colour follows usability: unusable buttons rest gray, usable ones white.
        m_OriginalColor = (!m_CanUse) ? Color.gray : Color.white;
    }

    public void GetSelectable()
    {
        // The guard makes the wiring run once, even though both Awake and the m_Selectable getter
        // call it.
        if (m_SelectablePrivate == null)
        {
            // The button acts as its own selectable, so its callbacks point back at this instance.
            m_SelectablePrivate = this;
            m_SelectablePrivate.m_OnSelect = OnSelect;
            m_SelectablePrivate.m_OnDeselect = OnDeselect;
            AssignButtonClickAction(OnLeftClick);
            m_SelectablePrivate.m_OnRightClick = OnRightClick;
        }
    }

    public void OnEnable()
    {
        // Restores the info display if the pointer is over UI and this button is still the
        // selected object when it is re-enabled.
        if (FTKUI.IsMouseOverUI() && EventSystem.current.currentSelectedGameObject == base.gameObject)
        {
            m_Owner.DisplayBattleActionInfo(this, true);
        }
        // The flash colour is fixed here from the resting colour, so a later SetCanUse does not
        // change it until the next enable.
        m_FlashColor = (Color.Lerp(m_OriginalColor, Color.black, 0.5f));
    }

    public void OnLeftClick()
    {
        // Unusable buttons ignore clicks entirely.
        if (!m_CanUse)
        {
            return;
        }
        switch (m_ButtonType)
        {
            case BattleButtonType.flee:
                m_Owner.EngageFlee();
                break;
            case BattleButtonType.shieldtaunt:
                m_Owner.EngageShieldTaunt();
                break;
            case BattleButtonType.attack:
                m_Owner.Attack();
                break;
            case BattleButtonType.proficiency:
                m_Owner.AttackProficiency(this);
                break;
            case BattleButtonType.equipweapon:
                m_Owner.EngageEquipWeapon();
                break;
            case BattleButtonType.partyheal:
                m_Owner.EngagePartyHeal();
                break;
            case BattleButtonType.reload:
                m_Owner.EngageReload();
                break;
            case BattleButtonType.revive:
                m_Owner.EngageCombatRevive();
                break;
        }
    }

    public void OnRightClick()
    {
        if (m_CanUse)
        {
            // Only these four types forward a right-click to FocusSlot; the others do nothing.
            switch (m_ButtonType)
            {
                case BattleButtonType.flee:
                case BattleButtonType.shieldtaunt:
                case BattleButtonType.attack:
                case BattleButtonType.proficiency:
                    m_Owner.FocusSlot(this);
                    break;
            }
        }
    }

    public void OnSelect()
    {
        m_Owner.CombatCow.FocusInterrupt(m_Owner);
        m_Owner.DisplayBattleActionInfo(this, true);
        // Enlarges the selected button to 120% until OnDeselect restores it.
        base.transform.localScale = Vector3.one * 1.2f;
        m_Selected = true;
    }

    public override bool IsShowFocusCursor()
    {
        bool result = false;
        // Example: 3 focus points, 1 spent and 2 slots gives true; 0 focus points or spent equal
        // to slots gives false.
        if (m_Owner.CombatCow.m_CharacterStats.m_FocusPoints > 0 && m_Owner.CombatCow.m_CharacterStats.SpentFocus < m_Owner.m_CombatActionProfile.m_Slots)
        {
            result = true;
        }
        return result;
    }

    public void OnDeselect()
    {
        m_Owner.DisplayBattleActionInfo(this, false);
        base.transform.localScale = Vector3.one;
        m_Selected = false;
    }

    public void Update()
    {
        // PingPong swings between 0 and m_FlashTime, so at 0.5 the colour moves halfway from
        // highlight toward the flash colour and back about once a second.
        var lerp = Mathf.PingPong(Time.time, m_FlashTime);
        if (m_CanUse && m_Selected)
        {
            m_Image.color = Color.Lerp(m_HLColor, m_FlashColor, lerp);
            if (FTKInput.Instance.GetButtonDown("OkMouse"))
            {
                // A press on this frame briefly overrides the flash with the pressed colour.
                m_Image.color = m_PressColor;
            }
        }
        else if (m_Button.interactable)
        {
            m_Image.color = m_OriginalColor;
        }
        else
        {
            m_Image.color = m_DisableColor;
        }
    }
}
