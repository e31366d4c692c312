using UnityEngine;
using UnityEngine.UI;

namespace StartGameFE
{
	// One room of the lobby list: its name, players, adventure and difficulty; selecting it shows its
	// adventure and rules in the lobby, its join button joins it.
	public class RoomUI : MonoBehaviour
	{
		public Text m_RoomName;
		public Text m_PlayerCount;
		public Text m_GameDefText;
		public Text m_DifficultyText;
		public Transform m_PasswordIcon;
		public Transform m_Highlight;
		public Button m_JoinButton;

		private Lobby.RoomInfoEntry m_Entry;

		public void Set(RoomInfo _ri, Lobby.RoomInfoEntry _entry)
		{
			m_Entry = _entry;
			string creator = _ri.CustomProperties.ContainsKey("creator") ? _ri.CustomProperties["creator"].ToString() : string.Empty;
			string roomid = _ri.CustomProperties.ContainsKey("roomid") ? _ri.CustomProperties["roomid"].ToString() : string.Empty;
			m_RoomName.text = string.IsNullOrEmpty(roomid) ? creator : creator + " - " + roomid;
			m_PlayerCount.text = _ri.PlayerCount + "/" + _ri.MaxPlayers;
			GameDefinition gd = GetGameDef();
			m_GameDefText.text = gd != null ? gd.GetDisplayName() : string.Empty;
			GameDifficulty diff = GetDifficulty(gd);
			m_DifficultyText.text = diff != null ? diff.GetDisplayName(null) : string.Empty;
			m_PasswordIcon.gameObject.SetActive(_ri.CustomProperties.ContainsKey("pw"));
			m_JoinButton.interactable = _ri.IsOpen;
			m_JoinButton.onClick.RemoveAllListeners();
			m_JoinButton.onClick.AddListener(OnJoin);
		}

		private GameDefinition GetGameDef()
		{
			object name;
			if (m_Entry.m_RoomInfo.CustomProperties.TryGetValue("gamedef", out name) && name != null && GameDefManager.Instance.m_GameDefinitions.ContainsKey(name.ToString()))
			{
				return GameDefManager.Instance.m_GameDefinitions[name.ToString()];
			}
			return null;
		}

		private GameDifficulty GetDifficulty(GameDefinition _gd)
		{
			if (_gd == null || !m_Entry.m_RoomInfo.CustomProperties.ContainsKey("diff2"))
			{
				return null;
			}
			GameDifficulty.DifficultyType type = GameDifficulty.ConvertDiffType(m_Entry.m_RoomInfo.CustomProperties["diff2"].ToString());
			GameDifficulty diff;
			_gd.m_GameDifficulties.TryGetValue(type, out diff);
			return diff;
		}

		public void SetSelected(bool _on)
		{
			m_Highlight.gameObject.SetActive(_on);
			if (!_on)
			{
				return;
			}
			Lobby lobby = uiStartGame.Instance.m_Lobby;
			GameDefinition gd = GetGameDef();
			GameDifficulty diff = GetDifficulty(gd);
			lobby.m_GameRuleRoot.gameObject.SetActive(true);
			lobby.m_GameDefTitleText.text = gd != null ? gd.GetDisplayName() : string.Empty;
			lobby.m_GameDefInfo1Text.text = gd != null ? gd.GetDisplayInfoText() : string.Empty;
			lobby.m_GameDefInfo2Text.text = m_PlayerCount.text;
			lobby.m_GameRuleTitle.text = diff != null ? diff.GetDisplayName(null) : string.Empty;
			lobby.m_GameRuleDescription.text = diff != null && !string.IsNullOrEmpty(diff.m_InfoText) ? FTKHub.Localized<Google2u.TextMenu>(diff.m_InfoText) : string.Empty;
			lobby.m_GameRuleDynamicText.text = m_Entry.m_RoomInfo.CustomProperties.ContainsKey("pw") ? FTKHub.Localized<Google2u.TextMenu>("STR_onlineRequiresPassword") : string.Empty;
		}

		// Selecting a room makes it the lobby's choice.
		public void OnSelect()
		{
			Lobby lobby = uiStartGame.Instance.m_Lobby;
			if (lobby.m_RoomSelected != null && lobby.m_RoomSelected != m_Entry)
			{
				lobby.m_RoomSelected.m_UI.SetSelected(false);
			}
			lobby.m_RoomSelected = m_Entry;
			SetSelected(true);
			lobby.m_JoinGame.m_UnitySelectable.interactable = m_Entry.m_RoomInfo.IsOpen;
		}

		public void OnJoin()
		{
			OnSelect();
			uiStartGame.Instance.m_Lobby.JoinGame();
		}
	}
}
