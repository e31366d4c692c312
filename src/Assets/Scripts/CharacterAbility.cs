/// <summary>
/// Static chance checks for character skills, each rolling UnityEngine.Random.value against a
/// probability built from the character's stats. The overworld abilities (FindHerb, Entertain,
/// Refocus, Inspire, FindTreasure, GetEnergyBoost) first reject the character by location, weather
/// or condition, and all but GetEnergyBoost also by skill flag. On success they apply the reward
/// directly: an item, gold, focus, XP, extra energy or a spawned chest. Most play an ability event
/// on the combat dummy when one exists and on the character otherwise. The combat checks (Justice,
/// CalledShot, Discipline, CriticalStrike) instead set fields on the current dummy. Justice,
/// CalledShot and Discipline only fire while that dummy's m_SpecialAttack is still 0, so whichever
/// of them succeeds first claims the attack.
/// </summary>
public class CharacterAbility : UnityEngine.MonoBehaviour
{
    public CharacterAbility()
    {
    }

    /// <summary>
    /// Returns true only when a herb was added to the backpack. Success also sets the shared round
    /// cooldown flag in GameFlow, which is checked below, so later calls fail while that flag stays
    /// set.
    /// </summary>
    public static bool FindHerb(CharacterOverworld _cow)
    {
        if (!_cow.m_CharacterStats.m_CharacterSkills.m_FindHerb)
        {
            return false;
        }
        if (GameFlow.Instance.m_FindHerbRoundCoolDown)
        {
            return false;
        }
        // Outside dungeons a herb can only be found on open ground in daytime, with neither rain
        // nor chaos weather. Inside a dungeon none of these checks apply.
        if (!_cow.IsInDungeon())
        {
            if (_cow.IsInAir())
            {
                return false;
            }
            if (_cow.IsInBoat())
            {
                return false;
            }
            if (_cow.GetIsInPOI())
            {
                return false;
            }
            if (FTKHub.Instance.m_TimeOfDayProperties.IsItNight())
            {
                return false;
            }
            if (GameLogic.Instance.m_WeatherManager.IsItRaining())
            {
                return false;
            }
            if (GameLogic.Instance.m_WeatherManager.IsItChaosWeather())
            {
                return false;
            }
        }
        // The chance is half of Fortitude, split among the living players in the dungeon. For
        // example, Fortitude 0.6 with three players inside gives 0.3 / 3 = 0.1.
        var val = _cow.m_CharacterStats.Fortitude / 2f;
        var isEndDungeon = false;
        if (_cow.IsInDungeon())
        {
            var poi = (MiniHexDungeon)_cow.GetPOI();
            val /= poi.GetAlivePlayersInside().Count;
            // Records whether this dungeon is the game definition's end dungeon. The flag is only
            // forwarded to GetWeightedDropItem.
            isEndDungeon = GameDefinition.Instance.m_EndDungeon == poi.m_ID;
        }
        // Random.value lies in [0, 1], so a chance above 1 always succeeds and a chance of 0 or
        // below never does.
        if (!(UnityEngine.Random.value < val))
        {
            return false;
        }
        // The herb is drawn from the weighted herb drops at the current game stage's item level.
        var itemLvl = GameDefinition.Instance.GetGameStage().GetItemLevel();
        var herb = FTKHub.Instance.GetWeightedDropItem(GridEditor.FTK_itembase.ObjectType.herb, itemLvl, isEndDungeon);
        _cow.AddItemToBackpack(herb, true);
        var animEvent = "Play_exp_abi_find_herb";
        // In combat the event plays on the combat dummy with the ItemUse trigger and no message.
        // Otherwise it plays on the overworld character.
        if (_cow.GetCurrentDummy())
        {
            _cow.GetCurrentDummy().PlayCharacterAbilityEvent(CharacterEventListener.CombatAnimTrigger.ItemUse, false, string.Empty, animEvent);
        }
        else
        {
            _cow.PlayCharacterAbilityEvent(string.Empty, animEvent);
        }
        GameFlow.Instance.UpdateFindHerbRoundCoolDown(true);
        return true;
    }

    /// <summary>
    /// Awards gold when the character has an audience nearby. In a dungeon that is the merchant
    /// room just left. In the overworld it is an adjacent town by day, a night market by night, or
    /// a dark carnival at any time. Returns whether gold was given.
    /// </summary>
    public static bool Entertain(CharacterOverworld _cow)
    {
        if (!_cow.m_CharacterStats.m_CharacterSkills.m_Entertain)
        {
            return false;
        }
        // Unlike FindHerb, any poison level above 0 blocks this. The rain and chaos checks that
        // follow apply even inside dungeons.
        if (_cow.IsInAir() || _cow.IsInBoat() || _cow.m_CharacterStats.m_PoisonLvl > 0)
        {
            return false;
        }
        if (GameLogic.Instance.m_WeatherManager.IsItRaining() || GameLogic.Instance.m_WeatherManager.IsItChaosWeather())
        {
            return false;
        }
        var entertain = false;
        if (_cow.IsInDungeon())
        {
            var currPOI = (MiniHexDungeon)_cow.GetPOI();
            var prevRoom = currPOI.GetPreviousRoom();
            if (prevRoom != null && prevRoom.m_Type == MiniHexDungeon.EncounterType.DungeonMiniEncounter)
            {
                // Only the first encounter object of the previous room is compared with the
                // merchant ID.
                var id = prevRoom.m_EncounterObjects[0];
                var type = GridEditor.FTK_dungeonMiniEncounter.GetEnum(id);
                if (type == GridEditor.FTK_dungeonMiniEncounter.ID.DungeonMerchant)
                {
                    entertain = true;
                }
            }
        }
        else
        {
            var adjacentHexes = new System.Collections.Generic.List<HexLand>();
            // Fills adjacentHexes with the land hexes at range 1 of the character's hex. Hexes
            // without a point of interest are skipped in the loop.
            _cow.m_HexLand.GetRange(1, HexLand.SelectType.Land, adjacentHexes);
            var isNight = FTKHub.Instance.m_TimeOfDayProperties.IsItNight();
            foreach (var adjacentHex in adjacentHexes)
            {
                if (!adjacentHex.m_POI)
                {
                    continue;
                }
                // A point of interest with a siege quest never counts, whatever its type.
                if (adjacentHex.m_POI.HasSiegeQuest())
                {
                    continue;
                }
                // Towns count only by day. The loop stops at the first qualifying hex, so the
                // result does not depend on how many qualify.
                if (adjacentHex.m_POI is MiniHexTown && !isNight)
                {
                    entertain = true;
                    break;
                }
                if (adjacentHex.m_POI is MiniHexUtility)
                {
                    var utility = (MiniHexUtility)adjacentHex.m_POI;
                    if (utility.m_ID == GridEditor.FTK_utility.ID.NightMarket && isNight)
                    {
                        entertain = true;
                        break;
                    }
                }
                else if (adjacentHex.m_POI is MiniEncounter)
                {
                    var miniEncounter = (MiniEncounter)adjacentHex.m_POI;
                    if (miniEncounter.GetDBEntry().m_ID == GridEditor.FTK_miniEncounter.ID.DarkCarnival.ToString())
                    {
                        entertain = true;
                        break;
                    }
                }
            }
        }
        if (entertain)
        {
            var animEvent = "Play_exp_abi_entertain";
            var message = FTKHub.Localized<Google2u.TextMisc>("STR_HudEntertain");
            if (_cow.GetCurrentDummy())
            {
                _cow.GetCurrentDummy().PlayCharacterAbilityEvent(CharacterEventListener.CombatAnimTrigger.ItemUse, false, message, animEvent);
            }
            else
            {
                _cow.PlayCharacterAbilityEvent(message, animEvent);
            }
            // Random.Range with int arguments excludes the upper bound, so the base is 2 to 4
            // times (level + 1). For example, a level 3 character rolling 4 gets 16, and with a
            // GoldModifier of 1.25 that rounds to 20.
            var gold = UnityEngine.Random.Range(2, 5) * (_cow.m_CharacterStats.m_PlayerLevel + 1);
            gold = FTKUtil.RoundToInt(gold * _cow.m_CharacterStats.GoldModifier);
            _cow.m_CharacterStats.ChangeGold(gold, false, true, false);
        }
        return entertain;
    }

    /// <summary>
    /// Grants one focus point, with no effect and no event on failure. It fails while the character
    /// awaits respawn, is poisoned, or already has focus at or above MaxFocus.
    /// </summary>
    public static bool Refocus(CharacterOverworld _cow)
    {
        if (!_cow.m_CharacterStats.m_CharacterSkills.m_Refocus)
        {
            return false;
        }
        if (_cow.m_WaitForRespawn)
        {
            return false;
        }
        if (_cow.m_CharacterStats.IsPoisoned)
        {
            return false;
        }
        if (_cow.m_CharacterStats.m_FocusPoints >= _cow.m_CharacterStats.MaxFocus)
        {
            return false;
        }
        var validRefocusPlace = false;
        // Dungeons always qualify. In the overworld only rain blocks it; night and chaos weather
        // do not.
        if (_cow.IsInDungeon())
        {
            validRefocusPlace = true;
        }
        else if (!GameLogic.Instance.m_WeatherManager.IsItRaining())
        {
            validRefocusPlace = true;
        }
        if (validRefocusPlace)
        {
            // The chance is 0.65 times Fortitude, split among the living dungeon players. For
            // example, Fortitude 0.5 gives 0.325 alone, or 0.1625 with two players inside.
            var per = _cow.m_CharacterStats.Fortitude * 0.65f;
            if (_cow.IsInDungeon())
            {
                var poi = (MiniHexDungeon)_cow.GetPOI();
                per /= poi.GetAlivePlayersInside().Count;
            }
            if (UnityEngine.Random.value < per)
            {
                var focusGain = 1;
                _cow.m_CharacterStats.UpdateFocusPoints(focusGain, true);
                var animEvent = "Play_exp_abi_refocus";
                var message = FTKHub.Localized<Google2u.TextMisc>("STR_HudRefocus");
                if (_cow.GetCurrentDummy())
                {
                    _cow.GetCurrentDummy().PlayCharacterAbilityEvent(CharacterEventListener.CombatAnimTrigger.ItemUse, false, message, animEvent);
                }
                else
                {
                    _cow.PlayCharacterAbilityEvent(message, animEvent);
                }
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns 1 extra energy with chance Quickness / 2, or 0 otherwise; Quickness 0.4 gives 0.2.
    /// Unlike the other abilities it checks no skill flag. It is blocked inside any POI, in the
    /// air, on a boat, when poisoned, or when m_SkipTurnHistory holds any entry.
    /// </summary>
    public static int GetEnergyBoost(CharacterOverworld _cow)
    {
        if (_cow.GetIsInPOI())
        {
            return 0;
        }
        if (_cow.IsInAir())
        {
            return 0;
        }
        if (_cow.IsInBoat())
        {
            return 0;
        }
        if (_cow.m_CharacterStats.IsPoisoned)
        {
            return 0;
        }
        if (_cow.m_SkipTurnHistory.Count > 0)
        {
            return 0;
        }
        var quicknessPer = _cow.m_CharacterStats.Quickness / 2f;
        if (UnityEngine.Random.value < quicknessPer)
        {
            var extraEnergy = 1;
            _cow.PlayCharacterAbilityEvent(FTKHub.Localized<Google2u.TextMisc>("STR_HudEnergyBoost"), string.Empty);
            return extraEnergy;
        }
        return 0;
    }

    /// <summary>
    /// Marks the dummy's attack as the Justice special. This needs a two-handed weapon whose type
    /// is axe, blunt, spear or the enum's 0 value, and at least one splash target around the
    /// current enemy.
    /// </summary>
    public static bool Justice(CharacterOverworld _cow)
    {
        if (!_cow.m_CharacterStats.m_CharacterSkills.m_Justice)
        {
            return false;
        }
        // A special attack already chosen for this attack blocks Justice. The same check guards
        // CalledShot and Discipline.
        if (_cow.m_CurrentDummy.m_SpecialAttack != 0)
        {
            return false;
        }
        if (_cow.m_CurrentDummy.Shocked)
        {
            return false;
        }
        if (_cow.m_CurrentDummy)
        {
            if (_cow.m_CurrentDummy.m_EventListener)
            {
                Weapon weapon = null;
                weapon = _cow.m_CurrentDummy.m_EventListener.m_Weapon;
                if (!weapon)
                {
                    UnityEngine.Debug.LogError("Function not used correctly");
                    return false;
                }
                // The slot comes from the weapon database entry for m_WeaponID, while the type
                // comes from the weapon on the dummy's event listener.
                var weaponEntry = GridEditor.FTK_weaponStats2DB.GetDB().GetEntry(_cow.m_WeaponID);
                if (weaponEntry.m_ObjectSlot == GridEditor.FTK_itembase.ObjectSlot.twoHands)
                {
                    if (weapon.m_WeaponType == Weapon.WeaponType.axe || weapon.m_WeaponType == Weapon.WeaponType.blunt || weapon.m_WeaponType == 0 || weapon.m_WeaponType == Weapon.WeaponType.spear)
                    {
                        var aoeTargetType = CharacterDummy.TargetType.Splash;
                        var aoeTarget = EncounterSession.Instance.GetCurrentEnemy();
                        var aoeTargetList = EncounterSession.Instance.GetAoeTargets(aoeTarget, aoeTargetType, null);
                        if (aoeTargetList.Count > 0)
                        {
                            // The chance is 0.15 plus 0.03 per spent focus point, so two spent
                            // focus gives 0.21.
                            var procPer = 0.15f;
                            procPer += 0.03f * _cow.m_CharacterStats.SpentFocus;
                            if (UnityEngine.Random.value < procPer)
                            {
                                _cow.m_CurrentDummy.m_SpecialAttack = CharacterDummy.SpecialAttack.Justice;
                                return true;
                            }
                        }
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Forces a critical strike and the CalledShot special with a flat 10% chance. It only applies
    /// to ranged weapons whose database entry uses focus, and only when no focus was spent on this
    /// attack.
    /// </summary>
    public static bool CalledShot(CharacterOverworld _cow)
    {
        if (_cow.m_CurrentDummy.m_SpecialAttack != 0)
        {
            return false;
        }
        if (_cow.m_CurrentDummy.Shocked)
        {
            return false;
        }
        var weaponEntry = GridEditor.FTK_weaponStats2DB.GetDB().GetEntry(_cow.m_WeaponID);
        if (weaponEntry.m_NoFocus)
        {
            return false;
        }
        if (_cow.m_CharacterStats.SpentFocus > 0)
        {
            return false;
        }
        if (!_cow.m_CharacterStats.m_CharacterSkills.m_CalledShot)
        {
            return false;
        }
        if (_cow.m_CurrentDummy.m_EventListener.m_Weapon.m_WeaponType != Weapon.WeaponType.ranged)
        {
            return false;
        }
        if (!(UnityEngine.Random.value < 0.1f))
        {
            return false;
        }
        _cow.m_CurrentDummy.m_CriticalStrike = true;
        _cow.m_CurrentDummy.m_SpecialAttack = CharacterDummy.SpecialAttack.CalledShot;
        return true;
    }

    /// <summary>
    /// Has no random roll. It fires when the attack is a kill shot or already critical, and at
    /// least one other combat player has exactly zero focus. m_CriticalStrike is read here, so this
    /// only sees crits that CriticalStrike or CalledShot already set on this dummy.
    /// </summary>
    public static bool Discipline(CharacterOverworld _cow, bool _killshot = false)
    {
        if (_cow.m_CurrentDummy.m_SpecialAttack != 0)
        {
            return false;
        }
        if (_cow.m_CharacterStats.m_CharacterSkills.m_Discipline)
        {
            if (_killshot || _cow.m_CurrentDummy.m_CriticalStrike)
            {
                System.Collections.Generic.List<CharacterDummy> listOtherPlayers = EncounterSession.Instance.GetOtherCombatPlayerMembers(_cow.m_CurrentDummy);
                foreach (var player in listOtherPlayers)
                {
                    if (player.m_CharacterOverworld.m_CharacterStats.m_FocusPoints == 0)
                    {
                        _cow.m_CurrentDummy.m_SpecialAttack = CharacterDummy.SpecialAttack.Discipline;
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// First rolls against Talent, split among the living players when in a dungeon. On success it
    /// gives XP to linked players other than the caster. Returns true only if at least one player
    /// was inspired.
    /// </summary>
    public static bool Inspire(CharacterOverworld _cow)
    {
        if (!_cow.m_CharacterStats.m_CharacterSkills.m_Inspire)
        {
            return false;
        }
        if (_cow.IsInAir())
        {
            return false;
        }
        if (_cow.IsInBoat())
        {
            return false;
        }
        if (!_cow.IsInDungeon())
        {
            // Outside dungeons, being in a POI, rain or chaos weather blocks the ability. Air and
            // boat travel block it everywhere.
            if (_cow.GetIsInPOI() || GameLogic.Instance.m_WeatherManager.IsItRaining() || GameLogic.Instance.m_WeatherManager.IsItChaosWeather())
            {
                return false;
            }
        }
        var talentPer = _cow.m_CharacterStats.Talent;
        if (_cow.IsInDungeon())
        {
            var currPOI = (MiniHexDungeon)_cow.GetPOI();
            talentPer /= currPOI.GetAlivePlayersInside().Count;
        }
        if (UnityEngine.Random.value < talentPer)
        {
            var inspire = false;
            var listOtherPlayers = _cow.GetLinkedPlayers(true);
            foreach (var player in listOtherPlayers)
            {
                if (player == _cow)
                {
                    continue;
                }
                // Each further player needs another 50% roll, and the first failure ends the loop.
                // With three other players, the chance that all three are inspired is 0.125.
                if (UnityEngine.Random.value >= 0.5f)
                {
                    break;
                }
                if (player.GetCurrentDummy())
                {
                    player.GetCurrentDummy().PlayCharacterAbilityEvent(CharacterEventListener.CombatAnimTrigger.ItemUse, false, string.Empty, string.Empty);
                }
                else
                {
                    player.PlayCharacterAbilityEvent(string.Empty, string.Empty);
                }
                // The XP amount comes from GetXpLevelPercent with 0.1 and the caster's level, not
                // the receiver's level.
                player.m_CharacterStats.UpdateXP(GameFlow.Instance.GetXpLevelPercent(0.1f, _cow.m_CharacterStats.m_PlayerLevel), true, true);
                player.PlayCharacterAbilityEvent(string.Empty, string.Empty);
                inspire = true;
            }
            if (inspire)
            {
                var message = FTKHub.Localized<Google2u.TextMisc>("STR_HudInspire");
                var animEvent = "Play_exp_abi_inspire";
                if (_cow.GetCurrentDummy())
                {
                    _cow.GetCurrentDummy().PlayCharacterAbilityEvent(CharacterEventListener.CombatAnimTrigger.ItemUse, false, message, animEvent);
                }
                else
                {
                    _cow.PlayCharacterAbilityEvent(message, animEvent);
                }
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Enemy dummies use their combat crit chance unchanged. Players add 0.05 per spent focus
    /// point, so a base of 0.1 with three spent gives 0.25. A shocked dummy never crits. Success
    /// sets m_CriticalStrike, which Discipline later reads.
    /// </summary>
    public static bool CriticalStrike(CharacterDummy _dummy)
    {
        if (_dummy.Shocked)
        {
            return false;
        }
        var critPer = 0f;
        if (_dummy is EnemyDummy)
        {
            var enemyDummy = (EnemyDummy)_dummy;
            critPer = enemyDummy.m_EnemyCombat.m_ChanceToCrit;
        }
        else
        {
            critPer = _dummy.m_CharacterOverworld.m_CharacterStats.ChanceToCrit;
            critPer += 0.05f * _dummy.m_CharacterOverworld.m_CharacterStats.SpentFocus;
        }
        if (UnityEngine.Random.value < critPer)
        {
            _dummy.m_CriticalStrike = true;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Works in the overworld only, with a 10% chance per call. It asks GetRandomHexNearPlayers for
    /// a hex, and if one comes back, sends SpawnTreasureMapChest with that hex's ID through
    /// RPCAllSelf. It returns false when no hex is found.
    /// </summary>
    public static bool FindTreasure(CharacterOverworld _cow)
    {
        if (!_cow.m_CharacterStats.m_CharacterSkills.m_FindTreasure)
        {
            return false;
        }
        if (_cow.IsInDungeon())
        {
            return false;
        }
        if (UnityEngine.Random.value < 0.1f)
        {
            var hexLandAvailable = FTKHex.Instance.GetRandomHexNearPlayers(8f, 4f, true, false, false, true, true);
            if (hexLandAvailable)
            {
                var args = new object[1] { hexLandAvailable.GetHexLandID() };
                GameFlow.Instance.RPCAllSelf("SpawnTreasureMapChest", args);
                _cow.PlayCharacterAbilityEvent(FTKHub.Localized<Google2u.TextMisc>("STR_HudFindTreasure"), "Play_exp_abi_find_herb");
                return true;
            }
        }
        return false;
    }
}
