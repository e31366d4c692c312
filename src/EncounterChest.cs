/*
 * Drives a chest prop in a dungeon encounter. InitializeChest stores the skin ID and caches the
 * Animator that the open sequence later needs. Open runs a timed coroutine that shows the lock
 * art, fires the open animation and sound, and then calls OpenFinished so the base class runs its
 * callback. IdentifyChest runs a second coroutine that turns on the mimic or not-a-mimic effect,
 * shows the identified name through DisplayStaticMessage and, on the master client only, sends an
 * event to the vote state machine.
 */
using System.Collections;
using Google2u;
using GridEditor;
using UnityEngine;

public class EncounterChest : EncounterProps
{
	/// <summary>
	/// Both reveal effects are hidden each time the object is enabled, so a reused chest shows
	/// neither until IdentifyChestSequence turns one on.
	/// </summary>
	public void OnEnable()
	{
		if (this.m_FxNotAMimic)
		{
			this.m_FxNotAMimic.SetActive(false);
		}
		if (this.m_FxIsAMimic)
		{
			this.m_FxIsAMimic.SetActive(false);
		}
	}

	/// <summary>
	/// Call this before Open, because OpenChestSequence calls SetTrigger on m_Animator. The skin ID
	/// also picks the display names that DisplayStaticMessage shows.
	/// </summary>
	public void InitializeChest(FTK_treasureChestSkins.ID _skinID)
	{
		this.m_SkinID = _skinID;
		this.m_Animator = base.GetComponent<Animator>();
		if (this.m_Animator == null)
		{
			Debug.LogError("Chest not setup properly");
		}
	}

	public override void Open()
	{
		base.Open();
		base.StartCoroutine(this.OpenChestSequence());
	}

	/// <summary>
	/// When _identified is true, mimic types get their own localized strings. Otherwise a mimic
	/// shows the same name as the ordinary chest with the same lock state, so the message gives
	/// nothing away. Any other type shows no message.
	/// </summary>
	public void DisplayStaticMessage(MiniHexDungeon.EncounterType _type, bool _identified)
	{
		if (_identified)
		{
			switch (_type)
			{
			case MiniHexDungeon.EncounterType.UnlockedChest:
			case MiniHexDungeon.EncounterType.RoyalChest:
				uiStaticMessageHud.Instance.ShowStaticMessage(FTKHub.Localized<TextMisc>(FTK_treasureChestSkinsDB.Get(this.m_SkinID).m_DisplayName), string.Empty);
				return;
			case MiniHexDungeon.EncounterType.LockedChest:
				uiStaticMessageHud.Instance.ShowStaticMessage(FTKHub.Localized<TextMisc>(FTK_treasureChestSkinsDB.Get(this.m_SkinID).m_DisplayNameLocked), string.Empty);
				return;
			case MiniHexDungeon.EncounterType.LockedChestMimic:
				uiStaticMessageHud.Instance.ShowStaticMessage(FTKHub.Localized<TextMisc>("STR_dungeonLockedMimicChest"), string.Empty);
				return;
			case MiniHexDungeon.EncounterType.UnlockedChestMimic:
				uiStaticMessageHud.Instance.ShowStaticMessage(FTKHub.Localized<TextMisc>("STR_dungeonMimicChest"), string.Empty);
				return;
			default:
				return;
			}
		}
		else
		{
			switch (_type)
			{
			case MiniHexDungeon.EncounterType.UnlockedChest:
			case MiniHexDungeon.EncounterType.UnlockedChestMimic:
			case MiniHexDungeon.EncounterType.RoyalChest:
				uiStaticMessageHud.Instance.ShowStaticMessage(FTKHub.Localized<TextMisc>(FTK_treasureChestSkinsDB.Get(this.m_SkinID).m_DisplayName), string.Empty);
				return;
			case MiniHexDungeon.EncounterType.LockedChest:
			case MiniHexDungeon.EncounterType.LockedChestMimic:
				uiStaticMessageHud.Instance.ShowStaticMessage(FTKHub.Localized<TextMisc>(FTK_treasureChestSkinsDB.Get(this.m_SkinID).m_DisplayNameLocked), string.Empty);
				break;
			default:
				return;
			}
			return;
		}
	}

	/// <summary>
	/// Timeline: the lock art shows for 0.5 s and is hidden as the Open trigger and unlock sound
	/// fire, and OpenFinished runs 0.75 s later, 1.25 s after the start.
	/// </summary>
	private IEnumerator OpenChestSequence()
	{
		uiStaticMessageHud.Instance.DisableStaticMessage();
		this.SetLockArtAsset(true);
		yield return new WaitForSeconds(0.5f);
		this.SetLockArtAsset(false);
		this.m_Animator.SetTrigger("Open");
		AudioManager.Instance.AudioEvent("Play_sfx_dungeon_tresure_unlock", null);
		yield return new WaitForSeconds(0.75f);
		this.OpenFinished();
		yield break;
	}

	private void SetLockArtAsset(bool _value)
	{
		if (this.m_LockArtAsset)
		{
			this.m_LockArtAsset.SetActive(_value);
		}
	}

	public void IdentifyChest(MiniHexDungeon.EncounterType _type)
	{
		base.StartCoroutine(this.IdentifyChestSequence(_type));
	}

	private IEnumerator IdentifyChestSequence(MiniHexDungeon.EncounterType _type)
	{
		switch (_type)
		{
		case MiniHexDungeon.EncounterType.UnlockedChest:
		case MiniHexDungeon.EncounterType.LockedChest:
			this.m_FxNotAMimic.SetActive(true);
			AudioManager.Instance.AudioEvent("Play_abi_treasure_rev_success", null);
			break;
		case MiniHexDungeon.EncounterType.LockedChestMimic:
		case MiniHexDungeon.EncounterType.UnlockedChestMimic:
			this.m_FxIsAMimic.SetActive(true);
			AudioManager.Instance.AudioEvent("Play_abi_treasure_rev_fail", null);
			// Only the mimic branch waits an extra 1.5 s before the message, so a mimic reveal
			// takes 3 s in total against 1.5 s for a plain chest.
			yield return new WaitForSeconds(1.5f);
			break;
		default:
			Debug.LogError("IdentifyChestSequence Error");
			break;
		}
		this.DisplayStaticMessage(_type, true);
		yield return new WaitForSeconds(1.5f);
		// Only the master client sends identifyChestComplete to m_VoteFSM; other clients just play
		// the reveal.
		if (EncounterSessionMC.Instance.IsMasterClient)
		{
			EncounterSessionMC.Instance.m_VoteFSM.SendEvent("identifyChestComplete");
		}
		yield break;
	}

	private Animator m_Animator;

	public GameObject m_LockArtAsset;

	public GameObject m_FxNotAMimic;

	public GameObject m_FxIsAMimic;

	private FTK_treasureChestSkins.ID m_SkinID;
}
