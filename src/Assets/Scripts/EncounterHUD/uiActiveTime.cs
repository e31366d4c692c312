/*
 * Shows the combat turn-order timeline, a horizontal bar of portraits that slide between
 * positions. InitTimeline renders enemy portraits into textures, fills the enemy HUDs and works
 * out the timeline length, then calls UpdateTimeline. UpdateTimeline moves portraits whose entries
 * left the data into per-side caches, creates portraits for new entries and starts the
 * UpdateTimeLinePart coroutine. That coroutine animates one step per call, from m_Pos[_startAt] to
 * m_Pos[_startAt+1], and chains itself until _animCount steps are done, then resumes the
 * ContinueFSM. Update highlights the current enemy while the combat dummy is attacking. Hide
 * destroys the enemy textures and returns all portraits to the caches.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class uiActiveTime : MonoBehaviour
{
	/// <summary>
	/// Layout of one portrait for one frame: its position along the timeline and a uniform scale.
	/// </summary>
	public class PortraitPos
	{
		public EncounterSession.AnimEntryID m_Aid;

		public float m_Pos;

		public float m_Scale;
	}

	/// <summary>
	/// Keyed by player id. Enemy entries are textures created in FillPortraitTextures and destroyed
	/// in Hide; player entries come from GetPortraitTexture and are only cleared.
	/// </summary>
	[System.NonSerialized]
	public Dictionary<FTKPlayerID, Texture> m_PortaitTextures = new Dictionary<FTKPlayerID, Texture>();

	/// <summary>
	/// One portrait per animation entry, so two entries with the same m_PID get separate portrait
	/// objects.
	/// </summary>
	[System.NonSerialized]
	public Dictionary<EncounterSession.AnimEntryID, uiActiveTimePortrait> m_ATPortraitTable = new Dictionary<EncounterSession.AnimEntryID, uiActiveTimePortrait>();

	/// <summary>
	/// Inactive portraits kept for reuse; CreateActivePortrait takes from these before
	/// instantiating a prefab.
	/// </summary>
	[System.NonSerialized]
	public List<uiActiveTimePortrait> m_ATPortraitCacheEnemy = new List<uiActiveTimePortrait>();

	[System.NonSerialized]
	public List<uiActiveTimePortrait> m_ATPortraitCachePlayer = new List<uiActiveTimePortrait>();

	/// <summary>
	/// Timeline fraction covered per second: moveTime = (maxMove / m_TotalTime) /
	/// m_PortraitMoveSpeed.
	/// </summary>
	public float m_PortraitMoveSpeed = 0.05f;

	public AnimationCurve m_MoveCurve;

	public uiActiveTimePortrait m_PortraitPrefabPlayer;

	public uiActiveTimePortrait m_PortraitPrefabEnemy;

	public Image m_TimeLine;

	public Transform m_PortraitAnchor;

	/// <summary>
	/// Supersampling factor for enemy snapshots; with 2, a 64x64 portrait image renders into a
	/// 128x128 texture.
	/// </summary>
	public int m_OffscreenEnemyPortraitAA = 2;

	/// <summary>
	/// Timeline length in position units, set in InitTimeline and used both for the move duration
	/// and to center the x positions.
	/// </summary>
	private float m_TotalTime;

	private static uiActiveTime guiActiveTime;

	/// <summary>
	/// Last seen attacking state, so Update clears the highlights only once, on the change from
	/// attacking to not attacking.
	/// </summary>
	private bool m_PlayerAttacking;

	public static uiActiveTime Instance => guiActiveTime;

	private void Awake()
	{
		// Starts hidden; InitTimeline activates the object and the timeline again.
		base.gameObject.SetActive(false);
		guiActiveTime = this;
		m_TimeLine.gameObject.SetActive(false);
	}

	/// <summary>
	/// For each enemy, renders a snapshot of its event listener through the "Portrait" offscreen
	/// camera into a new texture. Players reuse their overworld portrait texture.
	/// </summary>
	private void FillPortraitTextures(int _w, int _h)
	{
		m_PortaitTextures.Clear();
		foreach (EnemyDummy value in EncounterSession.Instance.m_EnemyDummies.Values)
		{
			Texture2D portraitTexture = new Texture2D(_w * m_OffscreenEnemyPortraitAA, _h * m_OffscreenEnemyPortraitAA, TextureFormat.ARGB32, mipChain: true, linear: false);
			portraitTexture.wrapMode = TextureWrapMode.Clamp;
			OffscreenCamera oSC = OffscreenCamManager.Instance.GetOSC("Portrait", _w * m_OffscreenEnemyPortraitAA, _h * m_OffscreenEnemyPortraitAA);
			oSC.Snapshot(value.m_EventListener, portraitTexture, "PortraitCam", null, CharacterEventListener.DisplayLayer.Encounter, 0, true);
			m_PortaitTextures[value.FID] = portraitTexture;
		}
		foreach (FTKPlayerID key in EncounterSession.Instance.m_PlayerDummies.Keys)
		{
			CharacterOverworld characterOverworldByFID = FTKHub.Instance.GetCharacterOverworldByFID(key);
			m_PortaitTextures[characterOverworldByFID.m_FTKPlayerID] = characterOverworldByFID.GetPortraitTexture();
		}
	}

	public uiActiveTimePortrait CreateActivePortrait(EncounterSession.AnimEntryID _aid)
	{
		// An existing portrait is returned unchanged, so repeated calls for the same key are
		// harmless.
		if (m_ATPortraitTable.ContainsKey(_aid))
		{
			return m_ATPortraitTable[_aid];
		}
		if (_aid.m_PID.IsEnemy())
		{
			uiActiveTimePortrait enemyPortrait = null;
			if (m_ATPortraitCacheEnemy.Count > 0)
			{
				enemyPortrait = m_ATPortraitCacheEnemy[0];
				m_ATPortraitCacheEnemy.RemoveAt(0);
			}
			else
			{
				enemyPortrait = Object.Instantiate(m_PortraitPrefabEnemy);
			}
			// SetBG in timeline mode also clears the stunned marker and hides the select frame,
			// which resets a recycled portrait.
			enemyPortrait.SetBG(isHud: false, _aid.m_PID);
			enemyPortrait.transform.SetParent(m_PortraitAnchor);
			enemyPortrait.transform.localPosition = Vector3.zero;
			enemyPortrait.transform.localScale = Vector3.one;
			RawImage rawImage = enemyPortrait.m_RawImage;
			// Requires FillPortraitTextures to have produced a texture for this enemy; otherwise
			// the indexer throws KeyNotFoundException.
			rawImage.texture = m_PortaitTextures[_aid.m_PID];
			m_ATPortraitTable[_aid] = enemyPortrait;
			return enemyPortrait;
		}
		uiActiveTimePortrait playerPortrait = null;
		if (m_ATPortraitCachePlayer.Count > 0)
		{
			playerPortrait = m_ATPortraitCachePlayer[0];
			m_ATPortraitCachePlayer.RemoveAt(0);
		}
		else
		{
			playerPortrait = Object.Instantiate(m_PortraitPrefabPlayer);
		}
		playerPortrait.SetBG(isHud: false, _aid.m_PID);
		RawImage rawImage2 = playerPortrait.m_RawImage;
		playerPortrait.transform.SetParent(m_PortraitAnchor);
		playerPortrait.transform.localScale = Vector3.one;
		playerPortrait.transform.localPosition = Vector3.zero;
		rawImage2.texture = _aid.m_PID.GetCow().GetPortraitTexture();
		m_ATPortraitTable[_aid] = playerPortrait;
		return playerPortrait;
	}

	public void InitTimeline(Dictionary<EncounterSession.AnimEntryID, EncounterSession.AnimEntry> _animData, FTKPlayerID _firstAttacker, ContinueFSM _cfsm)
	{
		base.gameObject.SetActive(true);
		m_TimeLine.gameObject.SetActive(true);
		// All enemy snapshots are sized from the enemy prefab's raw-image rect, truncated to whole
		// pixels.
		FillPortraitTextures((int)((Graphic)m_PortraitPrefabEnemy.m_RawImage).rectTransform.rect.width, (int)((Graphic)m_PortraitPrefabEnemy.m_RawImage).rectTransform.rect.height);
		List<uiEachEnemyHud> _inputList = FTKUtil.ArrayToList(uiEnemyHUD.Instance.m_EachEnemyHuds);
		foreach (KeyValuePair<FTKPlayerID, EnemyDummy> kvp in EncounterSession.Instance.m_EnemyDummies)
		{
			// Every enemy dummy needs a HUD whose m_EnemyDummy is that same dummy; Find returns
			// null otherwise.
			uiEachEnemyHud enemyHud = _inputList.Find((uiEachEnemyHud x) => (Object)x.m_EnemyDummy == (Object)kvp.Value);
			enemyHud.Show(kvp.Value, m_PortaitTextures[kvp.Key]);
			enemyHud.gameObject.SetActive(true);
		}
		// Forces the enemy HUD layout to rebuild now, so HUD positions are correct in the same
		// frame.
		LayoutRebuilder.ForceRebuildLayoutImmediate(((Component)uiEnemyHUD.Instance.transform.GetChild(0)).GetComponent<RectTransform>());
		// Example: 6 max entries with spacing 100 gives (6-1)*100 = 500, so positions 0 to 500
		// span the bar.
		m_TotalTime = (float)(VisualParams.Instance.m_CombatTimelineMaxEntry - 1) * VisualParams.Instance.m_CombatTimelineSpacing;
		if (_firstAttacker.IsEnemy())
		{
			m_PlayerAttacking = false;
		}
		else
		{
			m_PlayerAttacking = true;
		}
		// The initial draw runs a single step, from index 0 to index 1, with no fight order.
		UpdateTimeline(_animData, null, 0, 1, _cfsm);
	}

	/// <summary>
	/// _fightOrderArray is not read here; positions come from each entry's m_Pos array.
	/// </summary>
	public void UpdateTimeline(Dictionary<EncounterSession.AnimEntryID, EncounterSession.AnimEntry> _animData, FTKPlayerID[] _fightOrderArray, int _startAt, int _animCount, ContinueFSM _cfsm)
	{
		m_TimeLine.gameObject.SetActive(true);
		List<EncounterSession.AnimEntryID> list = new List<EncounterSession.AnimEntryID>();
		// Stale keys are gathered first and removed in a second loop, since a Dictionary cannot be
		// changed while it is enumerated.
		foreach (EncounterSession.AnimEntryID key in m_ATPortraitTable.Keys)
		{
			if (!_animData.ContainsKey(key))
			{
				list.Add(key);
			}
		}
		foreach (EncounterSession.AnimEntryID item in list)
		{
			EncounterSession.AnimEntryID _aid = item;
			uiActiveTimePortrait obj = m_ATPortraitTable[_aid];
			obj.gameObject.SetActive(false);
			if (_aid.m_PID.IsEnemy())
			{
				m_ATPortraitCacheEnemy.Add(obj);
			}
			else
			{
				m_ATPortraitCachePlayer.Add(obj);
			}
			m_ATPortraitTable.Remove(_aid);
		}
		// Creation happens before stun flags are applied, so every key in _animData has a portrait
		// in the table for the next loop.
		foreach (EncounterSession.AnimEntryID key2 in _animData.Keys)
		{
			CreateActivePortrait(key2);
		}
		foreach (KeyValuePair<EncounterSession.AnimEntryID, EncounterSession.AnimEntry> animDatum in _animData)
		{
			uiActiveTimePortrait portrait = m_ATPortraitTable[animDatum.Key];
			portrait.SetStunned(animDatum.Value.m_Stunned);
		}
		// Each call starts a fresh coroutine chain, which calls _cfsm.Continue once its last step
		// finishes.
		StartCoroutine(UpdateTimeLinePart(_animData, _startAt, _animCount, _cfsm));
	}

	/// <summary>
	/// Each m_Pos array must have at least _animCount+1 entries. A negative position means the
	/// entry is not on the timeline at that step.
	/// </summary>
	private IEnumerator UpdateTimeLinePart(Dictionary<EncounterSession.AnimEntryID, EncounterSession.AnimEntry> _animData, int _startAt, int _animCount, ContinueFSM _cfsm)
	{
		float startTime = Time.time;
		RectTransform rt = ((Component)m_TimeLine).GetComponent<RectTransform>();
		float maxMove = 0f;
		EncounterSession.AnimEntryID firstAnimID = default(EncounterSession.AnimEntryID);
		float min = float.MaxValue;
		foreach (KeyValuePair<EncounterSession.AnimEntryID, EncounterSession.AnimEntry> animDatum in _animData)
		{
			EncounterSession.AnimEntry value = animDatum.Value;
			// Only entries with both positions strictly positive set the duration. Example: moves
			// 300→100 and 250→50 give maxMove 200; with m_TotalTime 500 and speed 0.05,
			// pixelToMove is 0.4 and moveTime is 8 s.
			if (value.m_Pos[_startAt + 1] > 0f && value.m_Pos[_startAt] > 0f)
			{
				maxMove = Mathf.Max(Mathf.Abs(value.m_Pos[_startAt + 1] - value.m_Pos[_startAt]), maxMove);
			}
			// On the last step, the entry with the lowest target position is picked to be
			// enlarged. Because the test is strict, the first of several equal entries wins.
			if (_startAt + 1 == _animCount && value.m_Pos[_startAt + 1] < min)
			{
				min = value.m_Pos[_startAt + 1];
				firstAnimID = animDatum.Key;
			}
		}
		// If nothing moves, moveTime is 0, the loop is skipped, and portraits jump straight to
		// their final layout.
		float pixelToMove = maxMove / m_TotalTime;
		float moveTime = pixelToMove / m_PortraitMoveSpeed;
		List<PortraitPos> displayList = new List<PortraitPos>();
		while (Time.time < startTime + moveTime)
		{
			// Raw progress is clamped to 0..1 and then eased through m_MoveCurve.
			float alpha = (Time.time - startTime) / moveTime;
			alpha = m_MoveCurve.Evaluate(Mathf.Clamp01(alpha));
			foreach (KeyValuePair<EncounterSession.AnimEntryID, EncounterSession.AnimEntry> animDatum2 in _animData)
			{
				// While moving, only entries that are on the timeline at both steps are drawn.
				if (animDatum2.Value.m_Pos[_startAt] >= 0f && animDatum2.Value.m_Pos[_startAt + 1] >= 0f)
				{
					PortraitPos portraitPos = new PortraitPos();
					portraitPos.m_Aid = animDatum2.Key;
					portraitPos.m_Pos = Mathf.Lerp(animDatum2.Value.m_Pos[_startAt], animDatum2.Value.m_Pos[_startAt + 1], alpha);
					// The enlarged entry is matched by m_EntryID alone.
					if (_startAt + 1 == _animCount && firstAnimID.m_EntryID == animDatum2.Key.m_EntryID)
					{
						portraitPos.m_Scale = Mathf.Lerp(1f, VisualParams.Instance.m_CombatTimelineFirstScale, alpha);
					}
					else
					{
						portraitPos.m_Scale = 1f;
					}
					displayList.Add(portraitPos);
				}
			}
			ShowTimeLine(displayList);
			displayList.Clear();
			// Waits one frame between interpolated layouts.
			yield return null;
		}
		foreach (KeyValuePair<EncounterSession.AnimEntryID, EncounterSession.AnimEntry> animDatum3 in _animData)
		{
			// The final layout includes every entry with a nonnegative start position and places
			// it at its target for this step.
			if (animDatum3.Value.m_Pos[_startAt] >= 0f)
			{
				PortraitPos portraitPos2 = new PortraitPos();
				portraitPos2.m_Aid = animDatum3.Key;
				portraitPos2.m_Pos = animDatum3.Value.m_Pos[_startAt + 1];
				if (_startAt + 1 == _animCount && firstAnimID.m_EntryID == animDatum3.Key.m_EntryID)
				{
					portraitPos2.m_Scale = VisualParams.Instance.m_CombatTimelineFirstScale;
				}
				else
				{
					portraitPos2.m_Scale = 1f;
				}
				displayList.Add(portraitPos2);
			}
		}
		ShowTimeLine(displayList);
		// Chains the next step until _animCount steps have run; only then does the FSM continue.
		if (_startAt + 1 < _animCount)
		{
			StartCoroutine(UpdateTimeLinePart(_animData, _startAt + 1, _animCount, _cfsm));
		}
		else
		{
			_cfsm.Continue();
		}
	}

	/// <summary>
	/// Hides every portrait, then shows and places only the listed ones, so anything not listed
	/// this frame disappears.
	/// </summary>
	public void ShowTimeLine(List<PortraitPos> _displayList)
	{
		foreach (uiActiveTimePortrait value in m_ATPortraitTable.Values)
		{
			value.gameObject.SetActive(false);
		}
		int num = 0;
		foreach (PortraitPos _display in _displayList)
		{
			uiActiveTimePortrait portrait = m_ATPortraitTable[_display.m_Aid];
			portrait.gameObject.SetActive(true);
			Vector3 localPosition = portrait.transform.localPosition;
			// Centers the bar on the anchor: with m_TotalTime 500, position 100 gives x = -250 +
			// 100 = -150.
			localPosition.x = m_TotalTime * -0.5f + _display.m_Pos;
			portrait.transform.localPosition = localPosition;
			portrait.transform.localScale = new Vector3(_display.m_Scale, _display.m_Scale, 1f);
			// Sibling order is the reverse of list order, so the first listed portrait becomes the
			// last child and draws on top.
			int siblingIndex = _displayList.Count - 1 - num;
			portrait.transform.SetSiblingIndex(siblingIndex);
			num++;
		}
	}

	/// <summary>
	/// Polls the PlayMaker global "compCombatDummy" each frame; nothing happens while it is null.
	/// </summary>
	public void Update()
	{
		Object playmakerGlobalObject = FTKUtil.GetPlaymakerGlobalObject("compCombatDummy");
		if (!(playmakerGlobalObject == null))
		{
			CharacterDummy characterDummy = (CharacterDummy)playmakerGlobalObject;
			if (characterDummy.m_IsAttacking)
			{
				// While the dummy is attacking, the current-enemy highlight on both HUDs and
				// timeline portraits is reapplied every frame.
				if (!m_PlayerAttacking)
				{
					m_PlayerAttacking = true;
				}
				foreach (KeyValuePair<FTKPlayerID, EnemyDummy> enemyDummy in EncounterSession.Instance.m_EnemyDummies)
				{
					// Every enemy dummy must be a key in m_EnemyHudDictionary.
					uiEnemyHUD.Instance.m_EnemyHudDictionary[enemyDummy.Value].SetCurrent(EncounterSession.Instance.m_CurrentEnemy == enemyDummy.Key);
				}
				foreach (EncounterSession.AnimEntryID key in m_ATPortraitTable.Keys)
				{
					EncounterSession.AnimEntryID current = key;
					if (current.m_PID.IsEnemy())
					{
						m_ATPortraitTable[current].SetCurrent(EncounterSession.Instance.m_CurrentEnemy == current.m_PID);
					}
				}
			}
			else if (m_PlayerAttacking)
			{
				// Runs only on the change to not attacking, and clears every enemy highlight once.
				m_PlayerAttacking = false;
				foreach (KeyValuePair<FTKPlayerID, EnemyDummy> enemyDummy2 in EncounterSession.Instance.m_EnemyDummies)
				{
					uiEnemyHUD.Instance.m_EnemyHudDictionary[enemyDummy2.Value].SetCurrent(false);
				}
				foreach (EncounterSession.AnimEntryID key2 in m_ATPortraitTable.Keys)
				{
					EncounterSession.AnimEntryID current2 = key2;
					if (current2.m_PID.IsEnemy())
					{
						m_ATPortraitTable[current2].SetCurrent(_cur: false);
					}
				}
			}
		}
	}

	/// <summary>
	/// Only enemy textures are destroyed, because player textures come from GetPortraitTexture and
	/// were not created here.
	/// </summary>
	public void Hide()
	{
		if (m_PortaitTextures != null)
		{
			foreach (FTKPlayerID key in m_PortaitTextures.Keys)
			{
				if (key.IsEnemy())
				{
					Object.Destroy(m_PortaitTextures[key]);
				}
			}
			m_PortaitTextures.Clear();
		}
		// Portraits are deactivated and sorted into caches by side, so the next combat reuses
		// them.
		if (m_ATPortraitTable != null)
		{
			foreach (KeyValuePair<EncounterSession.AnimEntryID, uiActiveTimePortrait> item in m_ATPortraitTable)
			{
				item.Value.gameObject.SetActive(false);
				EncounterSession.AnimEntryID key2 = item.Key;
				if (key2.m_PID.IsEnemy())
				{
					m_ATPortraitCacheEnemy.Add(item.Value);
				}
				else
				{
					m_ATPortraitCachePlayer.Add(item.Value);
				}
			}
			m_ATPortraitTable.Clear();
		}
		base.gameObject.SetActive(false);
	}
}
