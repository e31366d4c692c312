/*
 * Saves one player's character as a name, network instantiation data and two state strings, and
 * rebuilds it on load. Serialize finds the character by player ID and copies these values.
 * Deserialize creates a new character from the instantiation data with the given network ID, then
 * replays both state strings through RPCAllSelf.
 */
using UnityEngine;

public class PlayerSerialize
{
    public object[] m_InstData;
    public FTKPlayerID m_PlayerID;
    public string m_CharacterName;
    public string m_StateCOWData;
    public string m_StateCSData;

    public void Serialize(FTKPlayerID _playerID)
    {
        m_PlayerID = _playerID;
		
		CharacterOverworld cow = FTKHub.Instance.GetCharacterOverworldByFID(_playerID);

        m_CharacterName =cow.m_PlayerName;
        m_InstData = cow.m_PhotonView.instantiationData;
        m_StateCOWData = cow.StateDataSerialize(true);
        m_StateCSData = cow.m_CharacterStats.StateDataSerialize(true);
    }

    public void Deserialize(int _photonID, bool _onlyLocalPlayer)
    {
        GridEditor.FTK_playerGameStart.SkinType skinType = GridEditor.FTK_playerGameStart.SkinType.None;
        GridEditor.FTK_customizeHelmet.ID helmetID = GridEditor.FTK_customizeHelmet.ID.None;
        GridEditor.FTK_customizeBackpack.ID backpackID = GridEditor.FTK_customizeBackpack.ID.None;
        GridEditor.FTK_customizeArmor.ID armorID = GridEditor.FTK_customizeArmor.ID.None;

        // Avoid old save getting crashed
        if (m_InstData.Length > 11)
        {
            skinType = (GridEditor.FTK_playerGameStart.SkinType)m_InstData[11];
            helmetID = (GridEditor.FTK_customizeHelmet.ID)m_InstData[12];
            backpackID = (GridEditor.FTK_customizeBackpack.ID)m_InstData[13];

            if (m_InstData.Length > 14)
                armorID = (GridEditor.FTK_customizeArmor.ID)m_InstData[14];
        }

        // Indices 1 and 3 to 9 must hold the exact types cast here, or the unboxing casts throw.
        CharacterOverworld newCOW = FTKHub.Instance.CreatePlayerDeserialize((int)m_InstData[1], _photonID, (string)m_InstData[3], (int)m_InstData[4], (int)m_InstData[5], (int)m_InstData[6], (Color)m_InstData[7], (Color)m_InstData[8], (Color)m_InstData[9], _onlyLocalPlayer
            , skinType, helmetID, backpackID, armorID);

        newCOW.RPCAllSelf("StateDataDeserialize", m_StateCOWData, true);
        newCOW.m_CharacterStats.RPCAllSelf("StateDataDeserialize", m_StateCSData, true);
    }
}
