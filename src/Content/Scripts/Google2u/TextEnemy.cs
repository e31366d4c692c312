using UnityEngine;
using System.Collections.Generic;
using System;

namespace Google2u
{
	// the enemies' display names ("STR_" + enemy ID), in every language
	public sealed partial class TextEnemy : IGoogle2uDB
	{
		class NestedTextEnemy
		{
			static NestedTextEnemy() {}

			internal static readonly TextEnemy instance =
				new TextEnemy();
		}

		public List<TextEnemyRow> Rows = new List<TextEnemyRow>();

		public static TextEnemy Instance
		{
			get
			{
				return NestedTextEnemy.instance;
			}
		}

		public enum rowIds {
			STR_assassinA,
			STR_assassinB,
			STR_assassinC,
			STR_banditA,
			STR_banditB,
			STR_banditC,
			STR_banditD,
			STR_banditE,
			STR_banditF,
			STR_banditG,
			STR_banditH,
			STR_bardA,
			STR_bardB,
			STR_batA,
			STR_batB,
			STR_batC,
			STR_bearA,
			STR_bearB,
			STR_bearC,
			STR_bearmanA,
			STR_bearmanB,
			STR_beastmanA,
			STR_beastmanB,
			STR_beastmanC,
			STR_beastmanD,
			STR_beeA,
			STR_beeB,
			STR_beholderA,
			STR_beholderB,
			STR_birdA,
			STR_bisonA,
			STR_bisonB,
			STR_catmageA,
			STR_catmageB,
			STR_chaosBeast,
			STR_chaosHound,
			STR_cragFire,
			STR_cragHulk,
			STR_cragIce,
			STR_cragLightning,
			STR_crowA,
			STR_crowB,
			STR_crowC,
			STR_cubeA,
			STR_cubeB,
			STR_cubeC,
			STR_cubeD,
			STR_cubeE,
			STR_cultistA,
			STR_cultistA2,
			STR_cultistA3,
			STR_cultistB,
			STR_cultistBoss1,
			STR_cultistBoss2,
			STR_cultistBossA,
			STR_cultistC,
			STR_cultistC2,
			STR_cultistC3,
			STR_cultistCB,
			STR_cultistCB2,
			STR_cultistCB3,
			STR_cultistD,
			STR_cultistD2,
			STR_cultistD3,
			STR_cultistE,
			STR_cyclopsA,
			STR_cyclopsB,
			STR_cyclopsC,
			STR_deathknightA,
			STR_deathknightB,
			STR_deathknightC,
			STR_deathknightDboss,
			STR_demonA,
			STR_demonB,
			STR_demonC,
			STR_demonD,
			STR_demonE,
			STR_dragonflyA,
			STR_dragonflyB,
			STR_dragonflyC,
			STR_drownedCorpseA,
			STR_druidA,
			STR_druidB,
			STR_druidC,
			STR_drycorpseA,
			STR_drycorpseB,
			STR_drycorpseC,
			STR_fairyA,
			STR_fairyB,
			STR_fairyC,
			STR_fairyD,
			STR_fairyE,
			STR_fairyFountain,
			STR_foxFighter,
			STR_foxFighterB,
			STR_foxshamanA,
			STR_frozenCorpseA,
			STR_ghostA,
			STR_ghostB,
			STR_ghostC,
			STR_ghoulA,
			STR_ghoulB,
			STR_goblinA,
			STR_goblinB,
			STR_goblinC,
			STR_goblinD,
			STR_goblinE,
			STR_hagA,
			STR_hagB,
			STR_hagC,
			STR_hagD,
			STR_hawkA,
			STR_hawkB,
			STR_hellhoundA,
			STR_hobgoblinA,
			STR_hobgoblinB,
			STR_hobgoblinC,
			STR_impA,
			STR_impB,
			STR_impC,
			STR_impD,
			STR_koboldA,
			STR_koboldB,
			STR_koboldC,
			STR_krakenHead,
			STR_krakenTentacle,
			STR_krakenTentacleMirror,
			STR_leprechaunA,
			STR_leprechaunB,
			STR_lichA,
			STR_lichB,
			STR_lizardmanA,
			STR_lizardmanB,
			STR_mageA,
			STR_mageImpA,
			STR_mageImpB,
			STR_mimicA,
			STR_mimicB,
			STR_mimicC,
			STR_mindflayerA,
			STR_mindflayerB,
			STR_mindflayerBossA,
			STR_mummyA,
			STR_mummyB,
			STR_mummyBossA,
			STR_mummyBossB,
			STR_mummyBossC,
			STR_ogreA,
			STR_ogreB,
			STR_ogreC,
			STR_owlbearA,
			STR_owlbearB,
			STR_pirateA,
			STR_pirateA03,
			STR_pirateB,
			STR_pirateB03,
			STR_pirateC,
			STR_pirateC02,
			STR_pirateC03,
			STR_pirateD,
			STR_pirateD01,
			STR_pirateE,
			STR_plantA,
			STR_plantB,
			STR_plantC,
			STR_ratthiefA,
			STR_ratthiefB,
			STR_ratthiefC,
			STR_rocA,
			STR_rocB,
			STR_scourgeA,
			STR_scourgeB,
			STR_scourgeC,
			STR_scourgeD,
			STR_scourgeE,
			STR_scourgeF,
			STR_scourgeG,
			STR_scourgeH,
			STR_seagullA,
			STR_seagullB,
			STR_skellyA,
			STR_skellyB,
			STR_skellyBardA,
			STR_skellyC,
			STR_skellyD,
			STR_skellyE,
			STR_skellyF,
			STR_skellyG,
			STR_skellymageA,
			STR_skellymageB,
			STR_skellymageC,
			STR_skellymageD,
			STR_skellymageE,
			STR_skellymageF,
			STR_skullA,
			STR_snowBeastA,
			STR_snowBeastB,
			STR_snowBeastC,
			STR_snowGoblinA,
			STR_snowGoblinB,
			STR_snowGoblinC,
			STR_snowGoblinD,
			STR_snowGoblinE,
			STR_snowmanA,
			STR_snowmanB,
			STR_spiderA,
			STR_spiderB,
			STR_spiderC,
			STR_swampmonsterA,
			STR_thiefA,
			STR_thiefB,
			STR_trollA,
			STR_trollB,
			STR_trollBossA,
			STR_trollCaveA,
			STR_trollCaveB,
			STR_UnknownEnemy,
			STR_vampireA,
			STR_vampireB,
			STR_vexor,
			STR_wildmageA,
			STR_wildmageB,
			STR_wildmageC,
			STR_wispA,
			STR_wispB,
			STR_witchA,
			STR_witchB,
			STR_witchC,
			STR_wolfA,
			STR_wolfB,
			STR_wolfC,
			STR_wolfD,
			STR_wraithA,
			STR_wraithB,
			STR_wraithC,
			STR_yetiA,
			STR_yetiB,
			STR_yetiC,
			STR_crabA,
			STR_crabB,
			STR_crabC,
			STR_crabD,
			STR_wolfE,
			STR_acidBlobA,
			STR_acidBlobB,
			STR_devilA,
			STR_devilB,
			STR_clamA,
			STR_clamB,
			STR_pufferA,
			STR_pufferB,
			STR_wolfF,
			STR_boomerA,
			STR_scourgeK,
			STR_fishA01,
			STR_fishA02,
			STR_fishA03,
			STR_fishB01,
			STR_fishB02,
			STR_fishB03,
			STR_fishC01,
			STR_fishC02,
			STR_fishD01,
			STR_fishD02,
			STR_fishBossA,
			STR_fishBossB,
			STR_fishBossC,
			STR_fishBossD,
			STR_seaKing,
			STR_parrotA,
			STR_parrotB,
			STR_monkeyA,
			STR_monkeyB,
			STR_monkeyC,
			STR_mimicClamA,
			STR_sharkBruteA,
			STR_sharkBruteB,
			STR_thiefC,
			STR_lizardmanC,
			STR_plantD,
			STR_plantE,
			STR_plantF,
			STR_trollC,
			STR_rootA,
			STR_rootB,
			STR_mindflayerC,
			STR_scourgeI,
			STR_scourgeJ,
			STR_mummyC,
			STR_bisonUndead,
			STR_cultistBoss2B,
			STR_minionScourgeH,
			STR_minionScourgeB,
			STR_minionScourgeC,
			STR_minionScourgeF,
			STR_minionScourgeD,
			STR_harazuelBoss1,
			STR_harazuelBoss2,
			STR_harazuelBoss3,
			STR_harazuelBoss4,
			STR_harazuelMinionB,
			STR_harazuelMinionC,
			STR_harazuelMinionD,
			STR_cubeBossD,
			STR_minionScourgeC2,
			STR_bisonUndeadEasy,
			STR_bardC,
			STR_dragonFrost,
			STR_yetiBoss,
			STR_seaKingTentacleA,
			STR_seaKingTentacleB,
			STR_pirateTavernGun,
		};

		public IGoogle2uRow GetGenRow(string in_RowString)
		{
			IGoogle2uRow ret = null;
			try
			{
				ret = (IGoogle2uRow)Rows[(int)System.Enum.Parse(typeof(rowIds), in_RowString)];
			}
			catch(System.ArgumentException)
			{
			}
			return ret;
		}

		public IGoogle2uRow GetGenRow(rowIds in_RowID)
		{
			IGoogle2uRow ret = null;
			try
			{
				ret = (IGoogle2uRow)Rows[(int)in_RowID];
			}
			catch(System.ArgumentException notFound)
			{
				UnityEngine.Debug.LogError(in_RowID + " not found: " + notFound.Message);
			}
			return ret;
		}

		public TextEnemyRow GetRow(rowIds in_RowID)
		{
			TextEnemyRow ret = null;
			try
			{
				ret = Rows[(int)in_RowID];
			}
			catch(System.ArgumentException notFound)
			{
				UnityEngine.Debug.LogError(in_RowID + " not found: " + notFound.Message);
			}
			return ret;
		}

		public TextEnemyRow GetRow(string in_RowString)
		{
			TextEnemyRow ret = null;
			try
			{
				ret = Rows[(int)System.Enum.Parse(typeof(rowIds), in_RowString)];
			}
			catch(System.ArgumentException)
			{
			}
			return ret;
		}
	}
}
