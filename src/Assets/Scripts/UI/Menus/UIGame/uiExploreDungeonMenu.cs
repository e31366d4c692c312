/*
 * Shows the dungeon prompt for the current character. Show finds the dungeon on the hex's POI, or
 * failing that on an air POI with an air dock, titles the menu with the character's name, hides
 * all four buttons and then branches. A cleared dungeon is marked clear here and on the other
 * clients, and the menu offers Leave. Otherwise the menu starts an encounter session whose
 * continuation, UseInventoryContinue, calls OnExplore. The action handlers hide the menu through
 * DisableMenu and send the stair decision or the explore event, while the select handlers fill in
 * the option text.
 */
using UnityEngine;
using UnityEngine.UI;
using GridEditor;

public class uiExploreDungeonMenu : FTKInputFocus
{
    public Text m_TextTitle;
    public Text m_TextPrompt;
    public Text m_TextOption;
    public Transform m_PortraitRoot;
    public RawImage m_Portrait;
    public Button m_BtnExplore;
    public Button m_BtnLeave;
    public Button m_BtnIgnore;
    public Button m_BtnDescend;
    MiniHexDungeon m_ThisDungeon;

    void Awake()
    {
        m_ResetNavigationHistory = true;
        m_TextOption.text = string.Empty;
    }

    void SetStairs()
    {
        m_TextOption.gameObject.SetActive(false);
        m_TextPrompt.text = FTKHub.Localized<Google2u.TextMenu>("STR_dungeonComeToStairwell");
        m_BtnDescend.gameObject.SetActive(true);

        string buttonText = FTKHub.Localized<Google2u.TextMenu>("STR_buttonDescend");

        // A dungeon entry that goes up turns the descend button into an ascend button.
        if (m_ThisDungeon.GetDBEntry().m_GoesUp)
        {
            buttonText = FTKHub.Localized<Google2u.TextMenu>("STR_buttonAscend");
        }

        m_BtnDescend.GetComponentInChildren<Text>().text = buttonText;

    }

    void SetLockedChest()
    {
        m_TextOption.gameObject.SetActive(false);
        m_TextPrompt.text = FTKHub.Localized<Google2u.TextMenu>("STR_dungeonCantOpenChest");
        m_BtnExplore.gameObject.SetActive(true);
    }

    void SetCleared()
    {
        m_TextOption.gameObject.SetActive(false);
        m_TextPrompt.text = FTKHub.Localized<Google2u.TextMenu>("STR_dungeonDungeonClear");
        m_BtnLeave.gameObject.SetActive(true);
    }

    void SetProceed()
    {
        m_TextOption.gameObject.SetActive(false);
        m_TextPrompt.text = FTKHub.Localized<Google2u.TextMenu>("STR_dungeonDeepUnderground");
        m_BtnExplore.gameObject.SetActive(true);
    }

    public void Show()
    {
        FTKHelp.FTKTutorial.Instance.ShowTutorial(FTKHelp.FTKTutorial.Type.Trading);

        gameObject.SetActive(true);
        CharacterOverworld cow = GameLogic.Instance.GetCurrentCOW();

        // If neither branch matches, m_ThisDungeon keeps the dungeon it held before. Both casts
        // assume the POI is a MiniHexDungeon.
        if (cow.m_HexLand.m_POI)
        {
            m_ThisDungeon = (MiniHexDungeon)cow.m_HexLand.m_POI;
        }
        else if (cow.m_HexLand.m_AirPOI && cow.m_HexLand.m_AirPOI.m_AirDock)
        {
            m_ThisDungeon = (MiniHexDungeon)cow.m_HexLand.m_AirPOI;
        }
        m_TextTitle.text = string.Format(FTKHub.Localized<Google2u.TextMisc>("STR_playersTurn"), cow.m_CharacterStats.m_CharacterName);

        m_BtnExplore.gameObject.SetActive(false);
        m_BtnLeave.gameObject.SetActive(false);
        m_BtnIgnore.gameObject.SetActive(false);
        m_BtnDescend.gameObject.SetActive(false);

        // playerTurn becomes true only on the branch for a dungeon that is not yet cleared.
        bool playerTurn = false;

        if (m_ThisDungeon.IsDungeonCleared())
        {
            m_ThisDungeon.SetClear();

            // The dungeon is cleared locally first, then on every other client, so all clients
            // agree before Leave is offered.
            m_ThisDungeon.RPCAllButSelf("SetClear", null);

            SetCleared();
        }
        else
        {
            SetProceed();
            playerTurn = true;
        }

        m_Portrait.texture = cow.m_UIPlayMainHud.m_Portrait.texture;

        if (playerTurn)
        {
            // On this branch the prompt and Explore button that SetProceed just set are
            // overridden: the text changes and Explore is hidden again. Progress then continues
            // through the encounter session, whose continuation leads to OnExplore.
            m_TextPrompt.text = FTKHub.Localized<Google2u.TextMenu>("STR_dungeonUseInventory");

            m_BtnExplore.gameObject.SetActive(false);

            EncounterSessionMC.Instance.InitiateCombateSession(
                cow.m_FTKPlayerID,
                EncounterSession.Instance.m_Players,
                string.Empty,
                EncounterSessionMC.EncounterLocation.Dungeon,
                string.Empty,
                MiniHexDungeon.EncounterType.Ready,
                0,
                new string[0],
                new HexLandID[1] { cow.m_HexLand.GetHexLandID() },
                GameFlow.CombatType.Fight,
                null,
                0,
                0,
                0,
                0,
                0,
                string.Empty,
                string.Empty,
                HexLandID.NullHexLandID,
                new ContinueFSM(UseInventoryContinue, ContinueFSM.WaitClients.Self)
            );
        }
        else
        {
            // Only the cleared branch takes input focus here, leaving Leave as the only visible
            // choice.
            FTKInput.Instance.SetFocus(this);
        }


        // Because && binds before ||, the character vibrates in any local multiplayer game, or in
        // online multiplayer only when this client owns its view.
        if (cow.m_PhotonView.isMine && GameLogic.Instance.IsMultiplayer() || GameLogic.Instance.IsLocalMultiplayer())
        {
            cow.Vibrate();
        }
    }

    public void UseInventoryContinue()
    {
        OnExplore();
    }
	
    public void OnExplore()
    {	
        DisableMenu();
        
        // A stair encounter sends the same stair decision (true) as OnDescend; any other encounter
        // type fires the exploreDungeon event on the turn state machine.
        if (m_ThisDungeon.m_EncounterType == MiniHexDungeon.EncounterType.Stair)
        {
            GameLogic.Instance.GetCurrentCOW().RPCAllSelf("DungeonStairDecision", true);
        }
        else
        {
            GameLogic.Instance.GetCurrentCOW().m_TurnEngage.SendEvent("exploreDungeon");
        }
    }

    public void OnIgnore()
    {
        // Unlike the other action handlers, this one ends the encounter by RPC without calling
        // DisableMenu.
        EncounterSessionMC.Instance.RPC("EncounterFinished", true, false);

    }

    public void OnLeave()
    {
        DisableMenu();
        // The same RPC carries the choice: false leaves, true descends.
        GameLogic.Instance.GetCurrentCOW().RPCAllSelf("DungeonStairDecision", false);

    }

    public void OnDescend()
    {
        DisableMenu();
        GameLogic.Instance.GetCurrentCOW().RPCAllSelf("DungeonStairDecision", true);
    }

    public void OnDescendSelect()
    {
        m_TextOption.text = FTKHub.Localized<Google2u.TextMenu>("STR_dungeonDescendNextLevel");
    }

    public void OnExploreSelect()
    {
        m_TextOption.text = FTKHub.Localized<Google2u.TextMenu>("STR_dungeonProceedFurther");
    }


    public void OnLeaveSelect()
    {
        m_TextOption.text = FTKHub.Localized<Google2u.TextMenu>("STR_dungeonSafelyLeave");
    }

    /// <summary>
    /// This hides every player HUD on all clients, deactivates the menu and clears the option text,
    /// so the next Show starts with a blank option line.
    /// </summary>
    void DisableMenu()
    {
        EncounterSession.Instance.RPCAllSelf("TurnOffAllPlayerHuds", null);
        gameObject.SetActive(false);
        m_TextOption.text = string.Empty;
    }

}
