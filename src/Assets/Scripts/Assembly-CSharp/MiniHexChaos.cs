/*
 * Runs a chaos hazard hex. The first entry while the hex is not decaying starts a very fast decay.
 * On the client that owns the entering character, unless it is loading, one randomly chosen effect
 * is then applied. The effects are curses, poison, gold loss, focus loss or a stolen pack item.
 */
using GridEditor;
using System;
using UnityEngine;

public class MiniHexChaos : MiniHexHazard {
    private ChaosEffects m_LastEffect = ChaosEffects.COUNT;

    protected override void Awake() {
        base.Awake();
    }

    public void UpdateRound() {
    }

    public override void OnPlayerEnter(CharacterOverworld _cow) {
        base.OnPlayerEnter(_cow);

        // Once decay has started, later entries apply no effect.
        if (m_Decaying) {
            return;
        }

        DecayHexRPC(FTK_hexDecayTime.ID.VeryFast);

        if (_cow.IsOwner == true && _cow.m_IsLoading == false) {
            // Random.Range with int arguments excludes the upper bound, so roll is 0 to 4 and each
            // of the five effects can be chosen.
            int roll = UnityEngine.Random.Range(0, (int)ChaosEffects.COUNT);
            ChaosEffects effect = (ChaosEffects)roll;
            int tries = 0;

            while (effect == m_LastEffect) {
                ++tries;

                if (tries > 10) {
                    break;
                }

                roll = UnityEngine.Random.Range(0, (int)ChaosEffects.COUNT);
                effect = (ChaosEffects)roll;
            }

            switch (effect) {
                case ChaosEffects.Curse:
                    // Adds 1 to 3 random curses, since the upper bound 4 is excluded.
                    int numCurses = UnityEngine.Random.Range(1, 4);

                    for (int i = 0; i < numCurses; ++i) {
                        _cow.m_CharacterStats.SetNewCurse(CharacterStats.GetRandomCurse());
                    }
                    break;

                case ChaosEffects.Poison:
                    _cow.m_CharacterStats.SetPoison(1);
                    break;

                case ChaosEffects.Gold:
                    // Takes the high-tier gold reward for the current game stage and passes it
                    // through CapMaxGold by reference. Gold is removed only if the adjusted amount
                    // is above 0.
                    int amt = GameDefinition.Instance.GetGameStage().GetGoldReward(GameStage.GenericRewardTier.High);
                    _cow.m_CharacterStats.CapMaxGold(ref amt);

                    if (amt > 0) {
                        _cow.m_CharacterStats.ChangeGold(-amt, false);
                    }
                    break;

                case ChaosEffects.Focus:
                    _cow.m_CharacterStats.UpdateFocusPoints(-1);
                    break;

                case ChaosEffects.StealPackItem:
                    // Picks a random pack item. None means there is nothing to take, so no text is
                    // shown and nothing is stolen.
                    GridEditor.FTK_itembase.ID item = _cow.m_CharacterStats.GetRandomPackItem(new FTKRandom(), true);

                    if (item != FTK_itembase.ID.None) {
                        string costString = "-" + FTKHub.Instance.GetItemDisplayName(item);
                        _cow.SpawnHudText(costString, string.Empty, false);
                        _cow.m_CharacterStats.StealPackItem(item);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// COUNT serves both as the exclusive upper bound for the roll and as the starting value of
    /// m_LastEffect.
    /// </summary>
    public enum ChaosEffects {
        Poison,
        Focus,
        Curse,
        Gold,
        StealPackItem,
        COUNT
    }
}
