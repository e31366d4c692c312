/*
 * Item inspector: shows an item's detail panel and a picture of the item, plus an optional panel
 * for what the character already has equipped, while blurring the overworld camera and fading
 * other UI out. Show picks the picture source (a given texture, a live offscreen-camera stream, or
 * a snapshot into a reusable texture), then drives a PlayMaker state machine by sending BlurIn.
 * The blur coroutines report back with BlurInDone and BlurOutDone. They share the last blur and
 * alpha values, so a fade that is reversed midway carries on from where it stopped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Rendering;
using FTKItemName;
using GridEditor;
using HutongGames.PlayMaker;
using UnityStandardAssets.ImageEffects;

public class uiInventoryItemDisplay : MonoBehaviour
{
	private void Awake()
	{
		// The equipped-item panel starts hidden and only appears when Show finds something to
		// compare.
		this.m_EquippedItem.Hide();
	}

	private void AssignTexture()
	{
		// The size is the display rect times the offscreen anti-aliasing factor, so a 200 by 300
		// rect with a factor of 2 gives 400 by 600; the texture has a mip chain and non-linear
		// colour.
		this.m_StaticTexture = new Texture2D((int)this.m_ItemDisplay.rectTransform.rect.width * FTKHub.Instance.m_OffscreenPortraitAA, (int)this.m_ItemDisplay.rectTransform.rect.height * FTKHub.Instance.m_OffscreenPortraitAA, TextureFormat.ARGB32, true, false);
		this.m_StaticTexture.wrapMode = TextureWrapMode.Clamp;
	}

	public void ShowLoreEntry(uiLoreCard _loreCard)
	{
		// Revealed or unlocked item entries go through Show with the lore card's prerendered
		// texture. Other revealed categories use the lore detail view, and everything else shows
		// the locked view.
		if (_loreCard.m_LoreItem.IsReveal() || _loreCard.m_LoreItem.IsUnlock())
		{
			FTK_loreCategory.ID category = _loreCard.m_LoreItem.m_Category;
			if (category == FTK_loreCategory.ID.items)
			{
				this.Show((FTK_itembase.ID)_loreCard.m_LoreItem.m_UnlockID, base.transform, null, uiItemDetail.Mode.LoreStore, _loreCard.m_LoreItem.m_Render.texture, false, 0, _loreCard, true);
				return;
			}
			this.ShowOtherLoreItem(_loreCard);
		}
		else
		{
			this.ShowLoreLockedItem(_loreCard);
		}
	}

	public void ShowLoreLockedItem(uiLoreCard _loreCard)
	{
		base.gameObject.SetActive(true);
		this.m_ItemDetail.ShowLoreLockedItemDetail(_loreCard);
		// The lock image is chosen by the entry's unlock stage, so that index must fall within the
		// lore lock icon list.
		this.m_ItemDisplay.texture = FTKUI.Instance.m_LoreLockIcons[_loreCard.m_LoreItem.m_UnlockStageIndex].texture;
		this.m_ItemDetail.m_ItemIcon.sprite = FTKUI.Instance.m_LoreUnknownIcon;
		this.m_AmountText.gameObject.SetActive(false);
	}

	public void ShowOtherLoreItem(uiLoreCard _loreCard)
	{
		base.gameObject.SetActive(true);
		this.m_ItemDetail.ShowOtherLoreItemDetail(_loreCard);
		this.m_ItemDisplay.texture = _loreCard.m_LoreItem.m_Render.texture;
		this.m_AmountText.gameObject.SetActive(false);
	}

	private void CheckOrbTargetEnemy()
	{
		// Only runs once the battle stance buttons are initialized. If the item card holds an orb
		// whose proficiency does not target friendly units, the combat dummy's current victim is
		// selected as the enemy.
		if (FTKUI.Instance.m_BattleStanceButtons.m_Initialized)
		{
			// Reset on every call, so the flag reflects only the item card's latest item.
			this.m_IsAttackOrb = false;
			FTK_itembase.ID currentItemID = FTKUI.Instance.m_ItemCardDisplay.GetCurrentItemID();
			if (currentItemID != FTK_itembase.ID.None)
			{
				FTKItem ftkitem = FTKItem.Get(currentItemID);
				if (ftkitem is OrbItemBase)
				{
					OrbItemBase orbItemBase = (OrbItemBase)ftkitem;
					if (orbItemBase.ProficiencyToUse != FTK_proficiencyTable.ID.None)
					{
						FTK_proficiencyTable ftk_proficiencyTable = FTK_proficiencyTableDB.Get(orbItemBase.ProficiencyToUse);
						if (!ftk_proficiencyTable.m_TargetFriendly)
						{
							this.m_IsAttackOrb = true;
						}
					}
				}
			}
			if (this.m_IsAttackOrb)
			{
				CharacterDummy characterDummy = (CharacterDummy)FTKUtil.GetPlaymakerGlobalObject("compCombatDummy");
				FTKUI.Instance.m_BattleStanceButtons.SelectEnemyDummy(characterDummy.m_CurrentVictimID);
			}
		}
	}

	public GameObject Show(FTK_itembase.ID _itemID, Transform _lastOwner, CharacterOverworld _cow, uiItemDetail.Mode _mode, Texture _textureOverride = null, bool _isInventory = true, int _amount = 0, uiLoreCard _loreCard = null, bool _showEquip = true)
	{
		// Reopening while already visible first tears down the previous display, stopping its
		// stream and resetting the blur.
		if (base.gameObject.activeSelf)
		{
			this.CloseImmediately();
		}
		this.m_LastOwner = _lastOwner;
		this.m_CurrentItem = _itemID;
		if (this.m_EquippedItem.gameObject.activeSelf)
		{
			Debug.Log("Equipped item was on, turning off");
			this.m_EquippedItem.Hide();
		}
		// Records whether the battle stance display was visible when the inspector opened; Close2
		// clears the flag.
		this.m_HideBattleStance = FTKUI.Instance.m_BattleStanceButtons.m_DisplayRoot.activeInHierarchy;
		// _mode only affects the equipped-item panel; the main detail panel always uses
		// ItemDisplay mode.
		this.m_ItemDetail.Show(_itemID, uiItemDetail.Mode.ItemDisplay, _cow, false, _loreCard);
		// The camera is requested at the same scaled size as the static texture.
		this.m_OffscreenCamera = OffscreenCamManager.Instance.GetOSC("Item", (int)this.m_ItemDisplay.rectTransform.rect.width * FTKHub.Instance.m_OffscreenPortraitAA, (int)this.m_ItemDisplay.rectTransform.rect.height * FTKHub.Instance.m_OffscreenPortraitAA);
		if (_textureOverride == null)
		{
			if (!_isInventory)
			{
				this.m_OffscreenCamera.SetTargetObject(_itemID);
				this.m_ItemDisplay.texture = this.m_OffscreenCamera.StartRenderStream(this.m_ItemDisplay);
			}
			else
			{
				// A snapshot needs a Texture2D. A RenderTexture left over from an earlier stream
				// is replaced by the static texture, which is created on first use and reused
				// after that.
				if (this.m_ItemDisplay.texture == null || !(this.m_ItemDisplay.texture is Texture2D))
				{
					if (this.m_StaticTexture == null)
					{
						this.AssignTexture();
					}
					this.m_ItemDisplay.texture = this.m_StaticTexture;
				}
				this.m_OffscreenCamera.Snapshot(_itemID, (Texture2D)this.m_ItemDisplay.texture);
			}
		}
		else
		{
			this.m_ItemDisplay.texture = _textureOverride;
		}
		base.gameObject.SetActive(true);
		if (_isInventory)
		{
			this.m_AmountText.gameObject.SetActive(false);
		}
		else if (_amount > 1 || _itemID == FTK_itembase.ID.lorebook)
		{
			this.m_AmountText.text = "x" + _amount.ToString();
			this.m_AmountText.gameObject.SetActive(true);
		}
		else
		{
			this.m_AmountText.gameObject.SetActive(false);
		}
		if (_cow)
		{
			// The equipped comparison needs a character and can be switched off with _showEquip;
			// in that case a panel hidden earlier in this call stays hidden.
			if (_showEquip)
			{
				FTK_itembase.ID eID;
				if (this.m_EquippedItem.DoShowEquip(_cow, _itemID, out eID))
				{
					this.m_EquippedItem.Show(_cow, eID, _mode);
				}
				else
				{
					this.m_EquippedItem.Hide();
				}
			}
		}
		if (!this.m_FSM.enabled)
		{
			this.m_FSM.enabled = true;
		}
		this.CheckOrbTargetEnemy();
		// Non-inventory calls return the camera's target object and skip the blur; inventory calls
		// start the blur-in and return null.
		if (!_isInventory)
		{
			return this.m_OffscreenCamera.m_TargetObject;
		}
		// From Idle the fade starts fresh at zero blur and full UI alpha. In any other state the
		// last values are kept, so an interrupted fade continues from its current point.
		if (this.m_FSM.ActiveStateName == "Idle")
		{
			this.m_LastBlurValue = (this.m_StartBlurValue = 0f);
			this.m_LastAlphaValue = (this.m_StartAlphaValue = 1f);
		}
		this.m_FSM.SendEvent("BlurIn");
		return null;
	}

	public void CloseImmediately()
	{
		// Bypasses the state machine: it disables it and puts the blur back to zero and the UI
		// alpha back to 1 at once.
		this.m_EquippedItem.Hide();
		this.m_FSM.enabled = false;
		this.m_LastBlurValue = (OverworldCamera.Instance.m_Blur.blurSize = 0f);
		OverworldCamera.Instance.m_Blur.enabled = false;
		uiCanvasGroupHideDuringSlot.SetAlpha(1f);
		this.Close2();
	}

	public void Close()
	{
		this.m_EquippedItem.Hide();
		// Idle has no fade to run, so the inspector closes at once. Any other named state is asked
		// to fade out, and with no active state nothing more happens here.
		if (this.m_FSM.ActiveStateName == "Idle")
		{
			this.Close2();
		}
		else if (this.m_FSM.ActiveStateName != string.Empty)
		{
			this.m_FSM.SendEvent("BlurOut");
		}
	}

	public void Close2()
	{
		if (this.m_OffscreenCamera)
		{
			this.m_ItemDisplay.texture = null;
			this.m_OffscreenCamera.StopStream();
		}
		base.gameObject.SetActive(false);
		if (this.m_HideBattleStance)
		{
			this.m_HideBattleStance = false;
		}
	}

	/// <summary>
	/// Stops the live image without hiding the inspector.
	/// </summary>
	public void CloseStream()
	{
		if (this.m_OffscreenCamera)
		{
			this.m_ItemDisplay.texture = null;
			this.m_OffscreenCamera.StopStream();
		}
	}

	private IEnumerator BlurIn()
	{
		OverworldCamera.Instance.m_Blur.enabled = true;
		float stopTime = Time.time + this.m_BlurInTime;
		while (Time.time < stopTime)
		{
			// The fraction is the share of m_BlurInTime that has passed. With 0.1 s in total and
			// 0.05 s left it is 0.5, so a start blur of 0 with m_BlurSize 1.5 gives 0.75, and a
			// start alpha of 1 gives 0.5.
			float alpha = Mathf.Clamp01(1f - (stopTime - Time.time) / this.m_BlurInTime);
			this.m_LastBlurValue = (OverworldCamera.Instance.m_Blur.blurSize = Mathf.Lerp(this.m_StartBlurValue, this.m_BlurSize, alpha));
			float uiAlpha = this.m_LastAlphaValue = Mathf.Lerp(this.m_StartAlphaValue, 0f, alpha);
			uiCanvasGroupHideDuringSlot.SetAlpha(uiAlpha);
			yield return null;
		}
		// After the loop the exact end values are set, because the last frame usually stops short
		// of them.
		this.m_LastBlurValue = (OverworldCamera.Instance.m_Blur.blurSize = this.m_BlurSize);
		uiCanvasGroupHideDuringSlot.SetAlpha(0f);
		this.m_FSM.SendEvent("BlurInDone");
		yield break;
	}

	private IEnumerator BlurOut()
	{
		float stopTime = Time.time + this.m_BlurOutTime;
		while (Time.time < stopTime)
		{
			float alpha = Mathf.Clamp01(1f - (stopTime - Time.time) / this.m_BlurOutTime);
			this.m_LastBlurValue = (OverworldCamera.Instance.m_Blur.blurSize = Mathf.Lerp(this.m_StartBlurValue, 0f, alpha));
			float uiAlpha = this.m_LastAlphaValue = Mathf.Lerp(this.m_StartAlphaValue, 1f, alpha);
			uiCanvasGroupHideDuringSlot.SetAlpha(uiAlpha);
			yield return null;
		}
		this.m_LastBlurValue = (OverworldCamera.Instance.m_Blur.blurSize = 0f);
		OverworldCamera.Instance.m_Blur.enabled = false;
		uiCanvasGroupHideDuringSlot.SetAlpha(1f);
		this.m_FSM.SendEvent("BlurOutDone");
		yield break;
	}

	public void StartBlurIn()
	{
		// Stopping the opposite fade and starting from the last written values lets a fade reverse
		// midway without a jump.
		if (this.m_BlurOutCoroutine != null)
		{
			base.StopCoroutine(this.m_BlurOutCoroutine);
			this.m_BlurOutCoroutine = null;
		}
		this.m_StartBlurValue = this.m_LastBlurValue;
		this.m_StartAlphaValue = this.m_LastAlphaValue;
		this.m_BlurInCoroutine = base.StartCoroutine(this.BlurIn());
	}

	public void StartBlurOut()
	{
		if (this.m_BlurInCoroutine != null)
		{
			base.StopCoroutine(this.m_BlurInCoroutine);
			this.m_BlurInCoroutine = null;
		}
		this.m_StartBlurValue = this.m_LastBlurValue;
		this.m_StartAlphaValue = this.m_LastAlphaValue;
		this.m_BlurOutCoroutine = base.StartCoroutine(this.BlurOut());
	}

	public void CheckShowEquip(CharacterOverworld _cow)
	{
		FTK_itembase.ID eID;
		// Re-checks the comparison for the item currently shown, always using Shop mode.
		if (this.m_EquippedItem.DoShowEquip(_cow, this.m_CurrentItem, out eID))
		{
			uiItemDetail.Mode mode = uiItemDetail.Mode.Shop;
			this.m_EquippedItem.Show(_cow, eID, mode);
		}
		else
		{
			this.m_EquippedItem.Hide();
		}
	}

	public FTK_itembase.ID GetCurrentItemID()
	{
		return this.m_CurrentItem;
	}

	public uiItemDetail m_ItemDetail;

	public uiEquipedItem m_EquippedItem;

	public Text m_AmountText;

	public RawImage m_ItemDisplay;

	/// <summary>
	/// Fade durations are in seconds of Time.time.
	/// </summary>
	public float m_BlurInTime = 0.1f;

	public float m_BlurOutTime = 1f;

	public float m_BlurWaitTime = 1f;

	/// <summary>
	/// Blur size reached at the end of the fade-in.
	/// </summary>
	public float m_BlurSize = 1.5f;

	public OffscreenCamera m_OffscreenCamera;

	[NonSerialized]
	public bool m_IsAttackOrb;

	private float m_LastBlurSize;

	[NonSerialized]
	public Transform m_LastOwner;

	private Coroutine m_BlurInCoroutine;

	private Coroutine m_BlurOutCoroutine;

	public PlayMakerFSM m_FSM;

	private float m_StartBlurValue;

	private float m_StartAlphaValue;

	private float m_LastBlurValue;

	private float m_LastAlphaValue;

	private FTK_itembase.ID m_CurrentItem;

	private Texture2D m_StaticTexture;

	private bool m_HideBattleStance;
}
