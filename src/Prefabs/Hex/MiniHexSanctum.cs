/*
 * A sanctum point of interest: a character without a sanctum can devote to an unclaimed one to
 * gain a character modifier. Grand sanctums use grand art and an "E"-suffixed modifier. Awake2
 * reads the ID and grand flag from the instantiation payload, builds the art from the database
 * entry and starts with visuals off. Initialize then applies the saved hidden, claimed,
 * deactivated and broken states. Breaking swaps in broken art, and ActivateHex restores the intact
 * art. Static helpers build display strings and keep a per-sanctum devotion count in lore
 * persistence, merged with a PlayerPrefs key.
 */
using UnityEngine;
using System;
using Google2u;
using GridEditor;

public class MiniHexSanctum : MiniHexInfo
{
	[HideInInspector, FTKSerialize]
	public FTK_sanctumStats.ID m_ID;
	[FTKSerialize]
	public FTKPlayerID m_DevotedPlayer = FTKPlayerID.Null;
	[HideInInspector]
	public Light m_SanctumLight;
	[HideInInspector]
	GameObject m_BrokenSanctum;
	[HideInInspector]
	GameObject m_UnbrokenSanctum;

	/// <summary>
	/// Cleared whenever DoBreakSanctum runs.
	/// </summary>
	[FTKSerialize]
	public bool m_SetToBreak;
	[FTKSerialize]
	public bool m_SanctumClaimed;
	/// <summary>
	/// Serialized so that Initialize can rebuild the broken art after loading.
	/// </summary>
	[FTKSerialize]
	public bool m_SanctumBroken;
	public bool m_Grand = false;

	public Renderer m_MeshRenderer;

	public enum InstantiationDataSanctum
	{
		SanctumID = InstantiationData.COUNT,
		/// <summary>
		/// Follows SanctumID, so it lands one slot after InstantiationData.COUNT.
		/// </summary>
		IsGrand,

		COUNT		//5
	}

	/// <summary>
	/// A Null ID means no one has devoted here, and the method returns null without a lookup.
	/// </summary>
	CharacterOverworld GetDevotedPlayer()
	{
		if(m_DevotedPlayer == FTKPlayerID.Null)
		{
			return null;
		}
		return FTKHub.Instance.GetCharacterOverworldByFID(m_DevotedPlayer);
	}

	public override void Awake2()
	{
		base.Awake2();
		m_ID = (FTK_sanctumStats.ID)m_PhotonView.instantiationData[(int)InstantiationDataSanctum.SanctumID];
		m_Grand = (bool)m_PhotonView.instantiationData[(int)InstantiationDataSanctum.IsGrand];
		m_EnterSoundEvent = GetDBEntry().m_SoundID;
		// The chosen art becomes m_AttachedObject, and the renderer and light below are taken from
		// it. Material 1 of the renderer carries the sanctum color.
		AttachGameObject(GameObject.Instantiate(!m_Grand ? GetDBEntry().m_ArtAsset : GetDBEntry().m_ArtAssetGrand), false, 0f);
		m_MeshRenderer = m_AttachedObject.GetComponentInChildren<Renderer>();
		m_MeshRenderer.materials[1].SetColor("_Color", GetDBEntry().m_SanctumColor);
		m_SanctumLight = m_AttachedObject.GetComponentInChildren<Light>();
		m_SanctumLight.color = GetDBEntry().m_SanctumLightColor;

		// Kept so the intact art can be hidden on break and reattached by ActivateHex.
		m_UnbrokenSanctum = m_AttachedObject;
		// Starts dark. Initialize turns the visuals on only for a claimed sanctum.
		GameLogic.Instance.m_SanctumManager.SanctumVisualOff(m_ID, m_MeshRenderer, m_SanctumLight);
	}

	public override void Initialize()
	{
		base.Initialize();

		// A fresh sanctum takes its hidden state from the game definition, while a deserialized
		// one keeps its saved m_Hidden.
		if (!m_IsDeserializing)
			m_Hidden = GameDefinition.Instance.m_HideSanctums;

		if(m_Hidden)
		{
			HidePoi();
		}
		if(m_SanctumClaimed)
		{
			GameLogic.Instance.m_SanctumManager.SanctumVisualOn(m_ID, m_MeshRenderer, m_SanctumLight);
			ActiveFxToggle(false,false);
		}
		else
		{
			GameLogic.Instance.m_SanctumManager.SanctumVisualOff(m_ID, m_MeshRenderer, m_SanctumLight);
			ActiveFxToggle(true,false);
		}
		if(m_Deactivated)
		{
			DeactivateHex();
		}
		// A saved broken state is rebuilt after the other states, swapping the intact art for
		// broken art.
		if(m_SanctumBroken)
		{
			DoBreakSanctum();	
		}
	}

	public override string GetIDString()
	{
		return m_ID.ToString();
	}

	public void DoBreakSanctum()
	{
		m_SetToBreak = false;
		m_SanctumBroken = true;
		// The broken art is spawned at the hex position and attached. The intact object is only
		// deactivated, not destroyed, so ActivateHex can bring it back.
		m_BrokenSanctum = UnityEngine.Object.Instantiate(!m_Grand ? FTKHex.Instance.m_BrokenSanctum : FTKHex.Instance.m_BrokenSanctumGrand, transform.position, Quaternion.identity) as GameObject;
		AttachGameObject(m_BrokenSanctum, false, 0f);
		m_UnbrokenSanctum.SetActive(false);
	}

	public override void ActivateHex()
	{
		base.ActivateHex();
		AttachGameObject(m_UnbrokenSanctum, false, 0f);
		m_UnbrokenSanctum.SetActive(true);
		// Only a broken sanctum has a broken copy to destroy and a flag to clear.
		if (m_SanctumBroken)
		{
			m_SanctumBroken = false;
			UnityEngine.Object.Destroy(m_BrokenSanctum.gameObject);
		}
	}

	public override string GetFoundInfoString()
	{
		return FTKHub.Localized<TextInfo>("STR_SanctumFoundInfo1");
	}

	public override MenuPOIDisplayValues GetMenuDisplayValues()
	{
		MenuPOIDisplayValues _values = new MenuPOIDisplayValues(this);
		_values.m_Top = GetPOIProfile().m_Effect;
		_values.m_Bottom = FTKHub.Localized<TextLore>("STR_SanctumLore");
		return _values;
	}

	static public string GetSanctumPOIDisplayValue(FTK_sanctumStats.ID _id, bool _isGrand)
	{
		// For a grand sanctum, the localized name is inserted into the STR_sanctumGrand format.
		string _name = FTKHub.Localized<TextLore>("STR_" + _id+"Display");
		if (_isGrand)
		{
			return string.Format(FTKHub.Localized<TextMisc>("STR_sanctumGrand"), _name);
		}
		else
		{
			return _name;
		}
	}

	static public string GetSanctumModDisplay(FTK_sanctumStats.ID _id, bool _isGrand)
	{
		string[] _info = new string[]
		{
			FTKUI.GetKeyInfoRichText(VisualParams.Instance.m_ColorTints.m_Gold, true, FTKHub.Localized<TextMenu>("STR_DevoteToReceive")),
			FTKHub.Localized<TextMenu>("STR_FullHeal"),
			null
		};
		FTK_characterModifier _mod = FTK_characterModifierDB.GetDB().GetEntry(GetSanctumModifierID(_id, _isGrand));
		_info[2] = FTK_characterModifier.GetModDisplay(_mod, false);
		// Three lines: the gold devote prompt, the full-heal line, then the modifier text.
		return _info[0] + "\n" + _info[1] + "\n" + _info[2];
	}

	public override string GetPOIDisplayValue()
	{
		return GetSanctumPOIDisplayValue(m_ID, m_Grand);
	}

	public override PoiProfile GetPOIProfile()
	{
		PoiProfile _profile = new PoiProfile();

		_profile.m_Title = GetPOIDisplayValue();
		_profile.m_EffectColor = VisualParams.Instance.m_ColorTints.m_CharacterModTypeColor[FTK_characterModifier.ModType.StatMod];
		// Claimed takes precedence over destroyed, which is judged by m_BrokenSanctum being
		// non-null. Only an intact, unclaimed sanctum shows its modifier, tinted DefendAttackOther
		// instead of StatMod.
		if(m_SanctumClaimed)
		{
			_profile.m_Effect = FTKHub.Localized<TextMisc>("STR_SanctumIsDevoted");
		}
		else if(m_BrokenSanctum!=null)
		{
			_profile.m_Effect = FTKHub.Localized<TextMisc>("STR_SanctumIsDestroyed");
		}
		else
		{
			_profile.m_Effect = GetModDisplay(m_ID, m_Grand, true);	
			_profile.m_EffectColor = VisualParams.Instance.m_ColorTints.m_CharacterModTypeColor[FTK_characterModifier.ModType.DefendAttackOther];
		}
		if(m_Grand)
		{
			_profile.m_TitleColor = VisualParams.Instance.m_ColorTints.m_Gold;
		}
		// Cleared takes precedence over locked, so a claimed sanctum that is also deactivated
		// shows as cleared.
		if(m_SanctumClaimed)
		{
			_profile.m_StateCleared = true;
		}
		else if(m_Deactivated)
		{
			_profile.m_StateLocked = true;
		}
		return _profile;
	}

	static public FTK_characterModifier.ID GetSanctumModifierID(FTK_sanctumStats.ID _id, bool _isGrand)
	{
		if (_isGrand)
		{
			// For example, ID X gives modifier "XE" when grand and "X" otherwise.
			return FTK_characterModifier.GetEnum(_id+"E");
		}
		else
		{
			return FTK_characterModifier.GetEnum(_id.ToString());
		}
	}

	static public string GetModDisplay(FTK_sanctumStats.ID _id, bool _isGrand, bool _format)
	{
		FTK_characterModifier _mod = FTK_characterModifierDB.GetDB().GetEntry(GetSanctumModifierID(_id, _isGrand));
		return FTK_characterModifier.GetModDisplay(_mod, _format);
	}

	public override bool ShowLocationMenu()
	{
		if(m_SanctumClaimed)
		{
			return false;
		}
		if(m_Deactivated)
		{
			return false;
		}
		// This checks the current character from GameLogic, not a passed one. Anyone already
		// devoted to some sanctum gets no menu.
		if(GameLogic.Instance.GetCurrentCOW().m_CharacterStats.m_MySanctumID != FTK_sanctumStats.ID.None)
		{
			return false;
		}
		return true;
	}

	public override void PreShowLocationMenu(CharacterOverworld _cow, bool _isStartTurn, ContinueFSM _cfsm)
	{
		bool _blockNormalMessage = false;
		string _returnMsg = string.Empty;

		// The cases are tried in order: broken, this character is the devotee, someone else is the
		// devotee, then this character is devoted elsewhere. The first match replaces the normal
		// flow with a single global message; otherwise the base message runs.
		CharacterOverworld devotedPlayer = GetDevotedPlayer();
		if(this.m_SanctumBroken)
		{
			_blockNormalMessage = true;
			_returnMsg = FTKHub.Localized<TextMisc>("STR_BrokenSanctum");
		}
		else if(devotedPlayer == _cow)
		{
			_blockNormalMessage = true;
			_returnMsg = FTKHub.Localized<TextMisc>("STR_YouAreParagon");
			string _colorPOIName = FTKUI.GetKeyInfoRichText(VisualParams.Instance.m_ColorTints.m_StoryQuestColor, true, GetPOIDisplayValue());
			_returnMsg = string.Format(_returnMsg, _colorPOIName);
		}
		else if(devotedPlayer != null && devotedPlayer != _cow)
		{
			_blockNormalMessage = true;
			_returnMsg = FTKHub.Localized<TextMisc>("STR_AlreadyHaveParagon");
			string _colorPOIName = FTKUI.GetKeyInfoRichText(VisualParams.Instance.m_ColorTints.m_StoryQuestColor, true, GetPOIDisplayValue());
			string _colorCOWName = FTKUI.GetKeyInfoRichText(VisualParams.Instance.m_ColorTints.m_StoryQuestColor, true, devotedPlayer.m_CharacterStats.m_CharacterName);
			_returnMsg = string.Format(_returnMsg, _colorPOIName, _colorCOWName);
		}
		else if(devotedPlayer == null && _cow.m_CharacterStats.m_MySanctumID != FTK_sanctumStats.ID.None)
		{
			_blockNormalMessage = true;
			_returnMsg = FTKHub.Localized<TextMisc>("STR_AlreadyHaveSanctum");
			string _colorCOWSanctum = FTKUI.GetKeyInfoRichText(VisualParams.Instance.m_ColorTints.m_StoryQuestColor, true, _cow.m_CharacterStats.m_DevotedSanctum.GetPOIDisplayValue());
			_returnMsg = string.Format(_returnMsg, _colorCOWSanctum);
		}

		if(_blockNormalMessage)
		{
			MessageCoordinator.Instance.CoordinateMsg(_cfsm, MessageCoordinator.MessageType.GlobalMessageCOW, _returnMsg, 0f);
		}
		else
		{
			base.PreShowLocationMenu(_cow, _isStartTurn, _cfsm);
		}
	}

	public bool OnDevoteCheck(CharacterOverworld _cow, bool _isStartOfTurn)
	{
		// Refused when this character is already the devotee here or holds any sanctum at all.
		if(GetDevotedPlayer() == _cow || _cow.m_CharacterStats.m_MySanctumID != FTK_sanctumStats.ID.None)
		{
			return false;
		}
		return true;
	}

	public void OnDevote(CharacterOverworld _cow)
	{
		uiLocationMenuDisplay.Instance.HideTemporarily();

		// The claim goes through the sanctum manager. The portrait message that follows passes a
		// ContinueFSM built on DevoteFinished, which shuts down the location menu.
		GameLogic.Instance.m_SanctumManager.ClaimSanctum(this.m_ID, _cow.m_FTKPlayerID, true);

		string _text = FTKHub.Localized<TextCharacters>("STR_" + GetIDString() + "Message1");
		string _ending = FTKHub.Localized<TextMisc>(FTK.TextMisc.STR_YouHaveGained);
		_ending = string.Format(_ending, _cow.m_CharacterStats.m_CharacterName);
		string _effectString = GetModDisplay(m_ID, m_Grand, false);
		// The talking-head portrait is looked up by the same ID string as the sanctum.
		GridEditor.FTK_talkingHead.ID _tempPortrait = GridEditor.FTK_talkingHead.GetEnum(GetIDString());

		MessageCoordinator.Instance.CoordinateMsg(new ContinueFSM(DevoteFinished, ContinueFSM.WaitClients.Self), MessageCoordinator.MessageType.GeneralPortraitMsg, _tempPortrait, FTKUI.GetPortraitMessageObjectiveString(_text, _ending, _effectString));
	}

	public void DevoteFinished()
	{
		uiLocationMenuDisplay.Instance.StartShutdown(null);
	}

	public FTK_sanctumStats GetDBEntry()
	{
		return FTK_sanctumStatsDB.GetDB().GetEntry(this.m_ID);
	}

	static public int GetDevoteCount(FTK_sanctumStats.ID _id)
	{
		// Takes the larger of the PlayerPrefs value and the lore counter; for example, 2 and 5
		// give 5. Without the key, only the counter is used.
		if(PlayerPrefs.HasKey(_id + "_devote"))
		{
			return Mathf.Max(PlayerPrefs.GetInt(_id + "_devote"), LorePersistence.Instance.GetCounterValue(FTK_sanctumStatsDB.Get(_id).m_Stat));
		}
		return LorePersistence.Instance.GetCounterValue(FTK_sanctumStatsDB.Get(_id).m_Stat);
	}

	static public void SetDevoteCount(FTK_sanctumStats.ID _id, int _value)
	{
		// Writes the lore counter first. The PlayerPrefs key is then deleted, so later reads in
		// GetDevoteCount come from the counter alone.
		LorePersistence.Instance.SaveCounter(FTK_sanctumStatsDB.Get(_id).m_Stat, _value);

		// The lore item is found by "G" plus the sanctum ID. New lore is flagged when the value
		// reaches the item's statistic threshold and that statistic is not yet revealed.
		FTK_loreItem _loreItemEntry = FTK_loreItemDB.GetDB().GetEntryByStringID("G" + _id);
		FTK_statistic _loreItemStateEntry = FTK_statisticDB.Get(_loreItemEntry.GetStatisticID());
		if(_loreItemEntry != null && !_loreItemStateEntry.CheckRevealStat() && _value >= _loreItemStateEntry.m_StatValue)
        {
			GameLogic.Instance.SetNewLore();
        }

		if(PlayerPrefs.HasKey(_id + "_devote"))
		{
			PlayerPrefs.DeleteKey(_id + "_devote");
		}
		// The overall devoted-sanctums statistic rises by 1 on each call, whatever _value is.
		StatsAchievements.StatsAchievements.TryPlayerStatisticAddValue(GridEditor.FTK_statistic.ID.STAT_SANCTUMS_DEVOTED, 1);

	}

	public override void SetMenuEntryAppearance(CharacterOverworld _cow, bool _isStartOfTurn, uiLocationMenuEntry _entry, bool _isPeep)
	{
		base.SetMenuEntryAppearance(_cow, _isStartOfTurn, _entry, _isPeep);

		switch (_entry.m_MethodInfo.Name)
		{
			case "OnDevote":
				if (_isPeep)
				{
					// When the menu is only being peeked, the Devote button is shown but disabled.
					_entry.DisableButton();
				}
				break;
		}
	}
}
