/*
 * Debug menu whose public methods act as UI callbacks for cheats and settings. Awake restores the
 * edge-scroll setting from PlayerPrefs and hides the debug panel, and EdgeScroll saves any later
 * change under the same key. The cheat toggles write flags on the GameCheat singleton. The
 * character cheats act only on characters whose PhotonView reports isMine.
 */
using UnityEngine;
using UnityEngine.UI;
using ExitGames.Client.Photon;
using GridEditor;

public class DebugOptionMenu : MonoBehaviour {

	public Transform m_DebugPanel;
	public Toggle m_AlwaysEffect;
	public Toggle m_EnemyNoDamage;

	// Use this for initialization
	void Awake ()
	{
		var rtsCamera = OverworldCamera.Instance.GetComponent<RtsCameraMouse>();
		// A missing key defaults to 1, so edge scrolling stays on until the player turns it off.
		rtsCamera.AllowScreenEdgeMove = PlayerPrefs.GetInt("EdgeScroll", 1) == 1;

		m_DebugPanel.gameObject.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
	}

	void Initialize()
	{
		// Copies the current GameCheat flags into the toggles so they show the live state.
		m_AlwaysEffect.isOn = GameCheat.Instance.m_AlwaysEffect;
		m_EnemyNoDamage.isOn = GameCheat.Instance.m_EnemyNoDamage;
	}

	public void RevealMap()
	{
		GameLogic.Instance.RevealMap();
	}

	public void UnrevealMap()
	{
		GameLogic.Instance.UnrevealMap();
	}

	public void EdgeScroll(bool _on)
	{
		var rtsCamera = OverworldCamera.Instance.GetComponent<RtsCameraMouse>();
		rtsCamera.AllowScreenEdgeMove = _on;
		// Stored as 1 or 0 so that Awake can read it back with its equals-1 test.
		PlayerPrefs.SetInt("EdgeScroll", _on ? 1 : 0);
	}

	public void PartyFullHeal()
	{
		foreach (CharacterOverworld COW in FTKHub.Instance.m_CharacterOverworlds)
		{
			// Heals only locally owned characters that are not waiting to respawn.
			if(COW.m_PhotonView.isMine && !COW.m_WaitForRespawn)
			{
				COW.m_CharacterStats.PlayerFullHealCheat();
			}
		}
	}

	public void OpenBugMenu()
	{
		Debug.Log("[DebugOptionMenu.OpenBugMenu] Entered");
	}

	public void AddTeleportScrolls()
	{
		int amount = 10;
		foreach (CharacterOverworld COW in FTKHub.Instance.m_CharacterOverworlds)
		{
			if (COW.m_PhotonView.isMine)
			{
				// With amount at 10, each owned character gains ten single and ten group teleport
				// scrolls.
				for (int i = 0; i < amount; i++)
				{
					COW.AddItemToBackpack(FTK_itembase.ID.scrollteleport, false);
					COW.AddItemToBackpack(FTK_itembase.ID.scrollgroupteleport, false);
				}
			}
		}
	}

	public void ToggleAlwaysEffect(bool _IsOn)
	{
		GameCheat.Instance.m_AlwaysEffect = _IsOn;
	}
	public void ToggleEnemyNoDamage(bool _IsOn)
	{
		GameCheat.Instance.m_EnemyNoDamage = _IsOn;
	}

	public void CurrentPlayerPoison()
	{
		// Acts only when the character whose turn it is belongs to this client.
		if (GameLogic.Instance.GetCurrentCOW().m_PhotonView.isMine)
			GameLogic.Instance.GetCurrentCOW().m_CharacterStats.SetPoison(1, true, true);
	}

	public void CurrentPlayerCurse()
	{
		if (GameLogic.Instance.GetCurrentCOW().m_PhotonView.isMine)
			GameLogic.Instance.GetCurrentCOW().m_CharacterStats.SetNewCurse(CharacterStats.GetRandomCurse(), false, true);
	}
	public void CurrentPlayerAddAllItems()
	{
		if (GameLogic.Instance.GetCurrentCOW().m_PhotonView.isMine)
			FTKHub.Instance.AddItemsToBackpack(GameLogic.Instance.GetCurrentCOW());
	}
	public void CurrentPlayerAddGold()
	{
		if (GameLogic.Instance.GetCurrentCOW().m_PhotonView.isMine)
			GameLogic.Instance.GetCurrentCOW().m_CharacterStats.ChangeGold(100, true, true, false);
	}
	public void SkipRound()
	{
		FTKHub.Instance.AdvanceRound();
	}
}
