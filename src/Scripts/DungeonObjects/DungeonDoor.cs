using UnityEngine;
using System.Collections;
using GridEditor;

public class DungeonDoor : MonoBehaviour
{
    public FTK_dungeonDoor.ID m_ID = FTK_dungeonDoor.ID.woodDoor;

    public Weapon.WeaponType m_WeaponType = Weapon.WeaponType.blunt;
    public Weapon.WeaponSubType m_WeaponSubType;

    public string m_OpenSound = "Play_sfx_dungeon_door_open";
    public string m_BashSound = "Play_sfx_dungeon_door_bash";

    [System.NonSerialized]
    public Animator m_Animator;

    // The result of the last door bash roll, set when the slots finish.
    [System.NonSerialized]
    public uiSlotLegend.SlotOutput m_BashOutput;

    [System.NonSerialized]
    public bool m_IsOpen;

    private void Awake()
    {
        m_Animator = GetComponentInChildren<Animator>();
        if (m_Animator == null)
        {
            Debug.LogError("No Animator Found On Door");
        }
    }

    public FTK_dungeonDoor GetDB()
    {
        return FTK_dungeonDoorDB.Get(m_ID);
    }

    public FTK_slotOutput.ID GetDoorBashOutput(CharacterOverworld _cow)
    {
        if (_cow.m_CharacterStats.m_CharacterSkills.m_DoorBash)
            return GetDB().m_SkilledBash;

        return GetDB().m_Bash;
    }

    public void DoorBashSlotsAndLegend(CharacterOverworld _cow)
    {
        FTK_slotOutput output = FTK_slotOutputDB.GetDB().GetEntry(GetDoorBashOutput(_cow));
        uiSlotLegend.Instance.InitializeLegend(_cow, GetDoorBashOutput(_cow), output.m_TestSkill);
    }

    public void DisplayStaticMessage()
    {
        string val = FTKHub.Localized<Google2u.TextMisc>(GetDB().m_Display);
        uiStaticMessageHud.Instance.ShowStaticMessage(val, string.Empty);
    }

    public void DoorOpen(CharacterOverworld _cow, bool _isBash)
    {
        m_IsOpen = true;
        if (m_Animator)
            m_Animator.SetTrigger(_isBash ? "Bash" : "Open");

        AudioManager.Instance.AudioEvent(_isBash ? m_BashSound : m_OpenSound, gameObject);
        if (_isBash)
        {
            FTKHub.Instance.m_CameraShakeManager.CameraShake(1, FTKHub.Instance.m_OverlayCamera);
        }

        if (_cow && _cow.m_CurrentDummy)
        {
            _cow.m_CurrentDummy.PlayAnimRPC(CharacterEventListener.CombatAnimTrigger.ItemUse);
        }

        StartCoroutine(OpenSequence());
    }

    private IEnumerator OpenSequence()
    {
        yield return new WaitForSeconds(DungeonScroller.Instance.m_DoorOpenTime);

        if (PhotonNetwork.isMasterClient)
        {
            DungeonScroller.Instance.DoorOpenProceed();
        }
    }

    // Failed bash: the door hurts the one who tried.
    public void DamagePlayer(CharacterDummy _dummy)
    {
        CharacterOverworld cow = _dummy.m_CharacterOverworld;
        uiSlotLegend.SlotOutput output = m_BashOutput;
        if (output == null)
        {
            output = new uiSlotLegend.SlotOutput();
            output.m_Meaning = FTK_slotOutputMeaning.ID.Nothing;
        }

        DummyDamageInfo info = new DummyDamageInfo();
        info.m_Damage = output.m_Value;
        info.m_NewHealth = cow.m_CharacterStats.m_HealthCurrent - info.m_Damage;

        AudioManager.Instance.AudioEvent(m_BashSound, gameObject);
        FTKUI.Instance.m_PlayerSlots.ApplyDungeonEventSlotOutputMeaning(cow, output);

        _dummy.m_EventListener.CombatTrigger(CharacterEventListener.CombatAnimTrigger.Damaged);
        FTKHub.Instance.m_CameraShakeManager.CameraShake(1, FTKHub.Instance.m_OverlayCamera);
        HitEffectManager.Instance.GetDefaultHitEffect(m_WeaponType, m_WeaponSubType).Play(_dummy.m_EventListener, info, HitEffect.Flag.Normal);
    }
}
