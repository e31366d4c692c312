/*
 * Fills a town's quest board. EnableMenu clears the previous rows, then for each quest ID in the
 * town's list creates a list row and a matching detail panel whose text combines the localized
 * description, the objective line and the reward. An empty list instead shows a message that
 * SetNoQuestMessage picks from the remaining side quests and the realm's stage. In peek mode each
 * Accept button is hidden, and the town's new-quest counter and the player's remote info text are
 * left alone. Closing the menu also closes the item card if this list opened it.
 */
using Google2u;

using UnityEngine;
using UnityEngine.UI;

public class uiGetQuestMenu : GeneralMenuBase {
    public QuestListItem m_QuestItemPrefab;
    public uiQuestDetail m_QuestDetailPrefab;
    public Button m_BackButton;
    static uiGetQuestMenu guiGetQuestMenu;
    public Text m_NoQuestDisplay;

    /// <summary>
    /// Returns the instance cached by Awake, and falls back to a scene search if Awake has not run
    /// yet.
    /// </summary>
    public static uiGetQuestMenu Instance {
        get {
            if (guiGetQuestMenu == null) {
                guiGetQuestMenu = FindObjectOfType<uiGetQuestMenu>();
            }
            return guiGetQuestMenu;
        }
    }

    protected override void Awake() {
        base.Awake();
        guiGetQuestMenu = this;
        m_Cancel = DisableMenu;
    }

    public override void EnableMenu(string _header, ContinueFSM _cfsm, MiniHexInfo _hex, FTKPlayerID _fid) {
        base.EnableMenu(_header, _cfsm, _hex, _fid);
        if (!uiLocationMenuDisplay.Instance.m_IsPeep && m_CurrentCow.m_FTKPlayerID.IsLocal()) {
            m_CurrentCow.UpdateRemoteInfoText(CharacterOverworld.RemoteInfoText.GetQuest);
        }
        if (!uiLocationMenuDisplay.Instance.m_IsPeep && _hex.m_MiniHexType == MiniHexInfo.MiniHexType.Town) {
            MiniHexTown hexTown = (MiniHexTown)_hex;
            hexTown.m_NewQuestCounter = 0;
        }

        // The quest item prefab can sit under m_ListRoot as a template, so it is skipped while the
        // rows and detail panels from the previous opening are destroyed.
        foreach (Transform child in m_ListRoot) {
            if (child.gameObject != m_QuestItemPrefab.gameObject) {
                Destroy(child.gameObject);
            }
        }

        m_NoQuestDisplay.text = string.Empty;
        // The hex is cast to MiniHexTown with no type check, so this method expects a town hex.
        MiniHexTown town = (MiniHexTown)_hex;
        if (town.m_QuestList.Count == 0) {
            SetNoQuestMessage(_hex);
        }
        else {
            foreach (int questID in town.m_QuestList) {
                Quest quest = GameLogic.Instance.m_QuestTable[questID];
                // Each quest gets a list item and a hidden detail panel, both under m_ListRoot and
                // each holding a reference to the other.
                QuestListItem item = Instantiate(m_QuestItemPrefab);
                uiQuestDetail detail = Instantiate(m_QuestDetailPrefab);
                if (uiLocationMenuDisplay.Instance.m_IsPeep) {
                    detail.m_AcceptButton.gameObject.SetActive(false);
                }
                item.m_Quest = quest;
                item.m_Town = (MiniHexTown)_hex;
                item.m_Text.text = quest.GetTypeString();
                item.m_RewardText.text = quest.GetRewardTypeString();
                item.transform.SetParent(m_ListRoot, false);
                item.gameObject.SetActive(true);
                item.m_QuestDetail = detail;
                detail.m_QuestListItem = item;
                detail.transform.SetParent(m_ListRoot, false);
                detail.gameObject.SetActive(false);

                string desc = FTKHub.Localized<TextQuest>(item.m_Quest.m_SideQuestDescriptionID);
                string objectivesTitle = FTKHub.Localized<TextMisc>(FTK.TextMisc.STR_QuestObjectives);
                string objective = item.m_Quest.GetLocalizedOneLineDesc();
                if (quest.m_Type == Quest.Type.Delivery || quest.m_Type == Quest.Type.Fetch || quest.m_Type == Quest.Type.Fetch2 || quest.m_Type == Quest.Type.Escort) {
                    // For these quest types, the objective is tagged as hidden when either
                    // destination's point of interest is still hidden.
                    if (quest.m_Destination.GetHexLand().m_POI.m_Hidden || quest.m_Destination2.GetHexLand().m_POI.m_Hidden) {
                        objective += string.Format(" ({0})", FTKHub.Localized<TextMenu>("STR_hidden"));
                    }
                }
                desc = FTKUI.GetPortraitMessageObjectiveString(desc, objectivesTitle, objective);
                // The message parameters are applied after the objective is merged in, so
                // placeholders in the objective line are filled as well.
                desc = string.Format(desc, quest.m_MessageParams);
                desc += "\n\n<b>" + FTKHub.Localized<TextMenu>("STR_Reward") + "</b>\n" + item.m_Quest.GetRewardString();
                detail.m_Text.text = desc;
            }
        }
    }

    /// <summary>
    /// With no side quests left anywhere, a realm whose stage index is below the current one (say 1
    /// against 2) gets the no-more-quests text and any other realm gets the none-currently text.
    /// Otherwise a realm behind the game or an empty town list gives no-more-quests.
    /// </summary>
    void SetNoQuestMessage(MiniHexInfo _hex) {
        MiniHexTown town = (MiniHexTown)_hex;
        string message = string.Empty;
        GameStage realmStage = GameDefinition.Instance.GetRealmStage(town.m_HexLand.m_HexInfo.m_Realm);
        GameStage gameStage = GameDefinition.Instance.GetGameStage();
        if (GameEventManager.Instance.m_SideQuestIDs.Count == 0) {
            if (realmStage.m_StageIndex < gameStage.m_StageIndex) {
                message = FTKHub.Localized<TextMenu>("STR_NoMoreQuests");
            }
            else {
                message = FTKHub.Localized<TextMenu>("STR_NoQuestCurrently");
            }
        }
        else if (realmStage.m_StageIndex < gameStage.m_StageIndex || town.m_QuestList.Count == 0) {
            message = FTKHub.Localized<TextMenu>("STR_NoMoreQuests");
        }
        else {
            message = FTKHub.Localized<TextMenu>("STR_PartyHasQuest");
        }
        m_NoQuestDisplay.text = message;
    }

    public override void OnClose() {
        base.OnClose();
        uiInventoryItemDisplay itemCard = FTKUI.Instance.m_ItemCardDisplay;
        // The shared item card is closed only if it was opened from this quest list and is still
        // showing.
        if (itemCard.m_LastOwner == m_ListRoot && itemCard.gameObject.activeInHierarchy) {
            itemCard.CloseImmediately();
        }
    }
}
