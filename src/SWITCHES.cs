/*
 * Holds numeric identifiers for audio switch groups and their switch values, with one nested class
 * per group that pairs a GROUP value with a nested SWITCH class of named values. Callers read
 * these as plain static fields: a group's GROUP value and one of its SWITCH values. The two are
 * looked up together, because the same switch value recurs under several groups. For example, WOOD
 * is 2058049674U in FLY_FS_HUMAN, FLY_MV_HUM_BODYFALL, WEP_SHIELD_BLOCK and WEP_WHOOSH alike, so a
 * switch value names a state only once the group is known. No methods, instances or state beyond
 * these fields exist here.
 */
namespace AK
{
	/// <summary>
	/// Container only; it has no members of its own besides the nested group classes, so it is
	/// reached by qualified names such as SWITCHES.WEP_IMPACT.GROUP. The fields below are static
	/// and not const, so C# will not accept them as case labels in a switch statement or as
	/// attribute arguments; compare them with if or equality checks instead.
	/// </summary>
	public class SWITCHES
	{
		
		/// <summary>
		/// Group with three switch values whose names differ only in the T1, T2 and T3 suffix.
		/// Nothing in this class ties a suffix to any particular meaning, so a caller choosing
		/// among them must take that mapping from elsewhere.
		/// </summary>
		public class EXP_ENE_APR
		{
			
			/// <summary>
			/// Group identifier paired with the three values in the nested SWITCH class; pass it
			/// with one of them, not with a switch value taken from another group.
			/// </summary>
			public static uint GROUP = 209233095U;
			
			/// <summary>
			/// Each field here is a separate static uint, so there is no collection to iterate.
			/// Code that must pick a value by index or by name needs its own table built from these
			/// fields.
			/// </summary>
			public class SWITCH
			{
				
				/// <summary>
				/// Value for the T1 state of this group. Each suffix has its own distinct value, so
				/// T1, T2 and T3 can be told apart by comparison.
				/// </summary>
				public static uint EXP_ENE_APR_T1 = 2297321311U;
				
				public static uint EXP_ENE_APR_T2 = 2297321308U;
				
				public static uint EXP_ENE_APR_T3 = 2297321309U;
			}
		}
		
		/// <summary>
		/// Surface-type group with six values: DIRT, GRASS, SNOW, STONE, SWAMP and WOOD. Its nested
		/// SWITCH class has exactly the same names and numbers as FLY_MV_HUM_BODYFALL.SWITCH, so a
		/// caller can pick a surface once and reuse that value for both groups, provided each is
		/// sent with its own GROUP value.
		/// </summary>
		public class FLY_FS_HUMAN
		{
			
			/// <summary>
			/// Differs from FLY_MV_HUM_BODYFALL.GROUP even though the two groups share every switch
			/// value. The group value is the only thing that tells the two apart.
			/// </summary>
			public static uint GROUP = 1171054596U;
			
			public class SWITCH
			{
				
				/// <summary>
				/// Same value as FLY_MV_HUM_BODYFALL.SWITCH.DIRT. Changing one without the other
				/// would make a shared surface choice select different states in the two groups.
				/// </summary>
				public static uint DIRT = 2195636714U;
				
				public static uint GRASS = 4248645337U;
				
				public static uint SNOW = 787898836U;
				
				public static uint STONE = 1216965916U;
				
				public static uint SWAMP = 2907906111U;
				
				/// <summary>
				/// Same value as WOOD in FLY_MV_HUM_BODYFALL, WEP_SHIELD_BLOCK and WEP_WHOOSH. This
				/// shows that switch values follow the name and not the group.
				/// </summary>
				public static uint WOOD = 2058049674U;
			}
		}
		
		/// <summary>
		/// Second surface-type group. It mirrors FLY_FS_HUMAN's six switch names and values one for
		/// one, and only its GROUP value differs.
		/// </summary>
		public class FLY_MV_HUM_BODYFALL
		{
			
			/// <summary>
			/// Paired with the six surface values below; sending one of these values with
			/// FLY_FS_HUMAN.GROUP instead would address the other group.
			/// </summary>
			public static uint GROUP = 3561968891U;
			
			public class SWITCH
			{
				
				/// <summary>
				/// Same value as FLY_FS_HUMAN.SWITCH.DIRT, so one surface variable can feed both
				/// groups.
				/// </summary>
				public static uint DIRT = 2195636714U;
				
				public static uint GRASS = 4248645337U;
				
				public static uint SNOW = 787898836U;
				
				public static uint STONE = 1216965916U;
				
				public static uint SWAMP = 2907906111U;
				
				/// <summary>
				/// Last of the six surface values. No DEFAULT or NONE entry exists, so a caller
				/// with an unknown surface has to choose one of these six itself.
				/// </summary>
				public static uint WOOD = 2058049674U;
			}
		}
		
		/// <summary>
		/// Group of thirteen switch values mixing materials such as CHAINMAIL, CLOTH and LEATHER
		/// with creature-like names such as BEE, ROC and SNOWMAN. Several of those names resemble
		/// entries in the VO_* groups but carry different numbers, so the two sets cannot be
		/// swapped.
		/// </summary>
		public class FLY_MV_HUMAN
		{
			
			/// <summary>
			/// Group identifier for the thirteen values below.
			/// </summary>
			public static uint GROUP = 2359875152U;
			
			public class SWITCH
			{
				
				/// <summary>
				/// Different from VO_*.SWITCH.CRT_BEE (3149003163U). Look up each value under its
				/// own group rather than mapping between the two by name.
				/// </summary>
				public static uint BEE = 446279779U;
				
				public static uint CHAINMAIL = 1842129769U;
				
				public static uint CLOTH = 1367384683U;
				
				public static uint DRAGONFLY = 3028993147U;
				
				/// <summary>
				/// Same value as WEP_SHIELD_BLOCK.SWITCH.LEATHER (3624926856U), another case of a
				/// switch value reused across groups under the same name.
				/// </summary>
				public static uint LEATHER = 3624926856U;
				
				/// <summary>
				/// Not equal to CRT_MIMIC in the VO_* groups (1295104960U). Matching the word alone
				/// would give the wrong value.
				/// </summary>
				public static uint MIMIC = 2861713096U;
				
				public static uint PLANT = 114672780U;
				
				/// <summary>
				/// ROC here and ROCK on the next entry have different values. The one-letter gap in
				/// the names makes them easy to swap by mistake.
				/// </summary>
				public static uint ROC = 1081269259U;
				
				public static uint ROCK = 2144363834U;
				
				/// <summary>
				/// Not equal to CRT_SKELLY in the VO_* groups (3461908769U).
				/// </summary>
				public static uint SKELLY = 561952377U;
				
				public static uint SLIME = 3803999823U;
				
				public static uint SNOWMAN = 3259139368U;
				
				/// <summary>
				/// Last of the thirteen values. Unlike the surface groups it shares no full list
				/// with another group.
				/// </summary>
				public static uint WINGS = 691898787U;
			}
		}
		
		/// <summary>
		/// Group of twenty-eight switch values in fourteen HIT and MISS pairs, one pair per prefix
		/// such as ARCHLUTE, FIRE or THEORBO. A caller picks the prefix and then the HIT or MISS
		/// member, so every prefix has exactly two entries.
		/// </summary>
		public class LUTE_GROUPS
		{
			
			/// <summary>
			/// Group identifier used with any of the twenty-eight HIT and MISS values below.
			/// </summary>
			public static uint GROUP = 2551532272U;
			
			/// <summary>
			/// Each HIT and its MISS partner have different, unrelated values, so the outcome
			/// cannot be derived from the HIT value by arithmetic. Select the field by name
			/// instead.
			/// </summary>
			public class SWITCH
			{
				
				/// <summary>
				/// First pair: ARCHLUTE_HIT and ARCHLUTE_MISS. The prefixes run in alphabetical
				/// order through THEORBO.
				/// </summary>
				public static uint ARCHLUTE_HIT = 814260603U;
				
				public static uint ARCHLUTE_MISS = 2636331364U;
				
				public static uint BARBAT_HIT = 518695027U;
				
				public static uint BARBAT_MISS = 3653390380U;
				
				public static uint BONE_HIT = 1986646645U;
				
				public static uint BONE_MISS = 2498849610U;
				
				public static uint FANCY_HIT = 2687354678U;
				
				public static uint FANCY_MISS = 1199521435U;
				
				/// <summary>
				/// FIRE, FROST and ICE are separate prefixes with their own values, so FROST_HIT
				/// and ICE_HIT are not interchangeable.
				/// </summary>
				public static uint FIRE_HIT = 805612059U;
				
				public static uint FIRE_MISS = 1835322500U;
				
				public static uint FROST_HIT = 710502123U;
				
				public static uint FROST_MISS = 1324183636U;
				
				public static uint GOLD_HIT = 863836045U;
				
				public static uint GOLD_MISS = 1344146322U;
				
				public static uint ICE_HIT = 780416136U;
				
				public static uint ICE_MISS = 2591973793U;
				
				public static uint LIGHT_HIT = 3594083121U;
				
				public static uint LIGHT_MISS = 2741328446U;
				
				public static uint ROYAL_HIT = 1134341036U;
				
				public static uint ROYAL_MISS = 1620392765U;
				
				public static uint SILVER_HIT = 2539883444U;
				
				public static uint SILVER_MISS = 1247295093U;
				
				/// <summary>
				/// SIMPLE pair; it has no special role in the code, being just one of the fourteen
				/// prefixes.
				/// </summary>
				public static uint SIMPLE_HIT = 1092628437U;
				
				public static uint SIMPLE_MISS = 260936490U;
				
				public static uint TAMBUR_HIT = 1310565682U;
				
				public static uint TAMBUR_MISS = 1934515679U;
				
				public static uint THEORBO_HIT = 911881862U;
				
				/// <summary>
				/// Last member, THEORBO_MISS. Adding a prefix needs both a HIT and a MISS field to
				/// keep the pairing whole.
				/// </summary>
				public static uint THEORBO_MISS = 42644459U;
			}
		}
		
		/// <summary>
		/// Creature voice group with seventy-nine CRT_ values. The values match the same names in
		/// VO_ATTACK, VO_DAMAGE, VO_DEATH, VO_SPECIAL and VO_TAUNT, so one creature value can be
		/// reused across all six voice groups. This group has no CRT_FERAL_MAGACIAN, which
		/// VO_ATTACK, VO_DAMAGE and VO_DEATH do have.
		/// </summary>
		public class VO_AMB_APPEAR
		{
			
			/// <summary>
			/// Identifier for this voice group. The six VO_* groups differ only in GROUP value and
			/// in which CRT_ names they list.
			/// </summary>
			public static uint GROUP = 3194032267U;
			
			public class SWITCH
			{
				
				/// <summary>
				/// Same value under every VO_* group; pair it with the GROUP value of the group
				/// being set.
				/// </summary>
				public static uint CRT_ASSASSIN = 3704747006U;
				
				public static uint CRT_BANDIT = 2027707607U;
				
				public static uint CRT_BAT = 3216113726U;
				
				public static uint CRT_BEAR = 405534015U;
				
				public static uint CRT_BEARMAN = 488950557U;
				
				public static uint CRT_BEASTMAN = 3286763970U;
				
				public static uint CRT_BEE = 3149003163U;
				
				public static uint CRT_BEHOLDER = 1816022236U;
				
				public static uint CRT_BISON = 2628308890U;
				
				public static uint CRT_BLOWFISH = 553109511U;
				
				public static uint CRT_BOOMER = 873108541U;
				
				public static uint CRT_CATMAGE = 2498484885U;
				
				public static uint CRT_CLAM = 2412963918U;
				
				/// <summary>
				/// CRT_CRAB and CRT_CRAG are distinct entries with distinct values; the names
				/// differ by one letter.
				/// </summary>
				public static uint CRT_CRAB = 2211338355U;
				
				public static uint CRT_CRAG = 2211338358U;
				
				public static uint CRT_CROW = 2110672616U;
				
				public static uint CRT_CUBE = 2193722094U;
				
				public static uint CRT_CULTIST = 439090531U;
				
				public static uint CRT_CYCLOPS = 3939106140U;
				
				public static uint CRT_DEATH_KNIGHT = 2937021435U;
				
				public static uint CRT_DEMON = 1570935362U;
				
				public static uint CRT_DRAGON = 3415271760U;
				
				public static uint CRT_DRAGON_FLY = 776238702U;
				
				public static uint CRT_DRUID = 3769339819U;
				
				public static uint CRT_DRY_CORPSE = 3469792815U;
				
				public static uint CRT_FAIRY = 2769556100U;
				
				public static uint CRT_FATGUY = 2728462171U;
				
				public static uint CRT_FISH = 1366449631U;
				
				public static uint CRT_GHOST = 3885522294U;
				
				public static uint CRT_HAG = 3150577283U;
				
				/// <summary>
				/// Eight numbered female entries, _1 through _8, against nine male entries further
				/// down. A caller picking a random variant needs a separate range for each.
				/// </summary>
				public static uint CRT_HUMAN_FEMALE_1 = 321150159U;
				
				public static uint CRT_HUMAN_FEMALE_2 = 321150156U;
				
				public static uint CRT_HUMAN_FEMALE_3 = 321150157U;
				
				public static uint CRT_HUMAN_FEMALE_4 = 321150154U;
				
				public static uint CRT_HUMAN_FEMALE_5 = 321150155U;
				
				public static uint CRT_HUMAN_FEMALE_6 = 321150152U;
				
				public static uint CRT_HUMAN_FEMALE_7 = 321150153U;
				
				public static uint CRT_HUMAN_FEMALE_8 = 321150150U;
				
				/// <summary>
				/// Male variants run _1 through _9. The values are not in ascending order of the
				/// suffix, so a variant cannot be reached by adding its index to the _1 value.
				/// </summary>
				public static uint CRT_HUMAN_MALE_1 = 514623592U;
				
				public static uint CRT_HUMAN_MALE_2 = 514623595U;
				
				public static uint CRT_HUMAN_MALE_3 = 514623594U;
				
				public static uint CRT_HUMAN_MALE_4 = 514623597U;
				
				public static uint CRT_HUMAN_MALE_5 = 514623596U;
				
				public static uint CRT_HUMAN_MALE_6 = 514623599U;
				
				public static uint CRT_HUMAN_MALE_7 = 514623598U;
				
				public static uint CRT_HUMAN_MALE_8 = 514623585U;
				
				public static uint CRT_HUMAN_MALE_9 = 514623584U;
				
				public static uint CRT_IMP = 3553093221U;
				
				public static uint CRT_KRAKEN = 421792599U;
				
				/// <summary>
				/// CRT_LEG_ASSASSIN appears in this group, VO_ATTACK, VO_DAMAGE and VO_DEATH, but
				/// not in VO_SPECIAL or VO_TAUNT.
				/// </summary>
				public static uint CRT_LEG_ASSASSIN = 4211206605U;
				
				public static uint CRT_LEPRECHAUN = 112422342U;
				
				public static uint CRT_LIZARD_MAN = 3585833728U;
				
				public static uint CRT_MAGE = 861647307U;
				
				public static uint CRT_MIMIC = 1295104960U;
				
				public static uint CRT_MINDFLAYER = 3563651756U;
				
				public static uint CRT_MONKEY = 3826144618U;
				
				public static uint CRT_MUMMY = 3008104466U;
				
				public static uint CRT_OGRE = 1287761496U;
				
				public static uint CRT_OWL_BEAR = 2243096302U;
				
				public static uint CRT_PARROT = 636435777U;
				
				public static uint CRT_PLANT = 4091488772U;
				
				public static uint CRT_RAT_THIEF = 1694456223U;
				
				public static uint CRT_ROC = 3515447891U;
				
				public static uint CRT_ROOT = 980132857U;
				
				/// <summary>
				/// Spelled CRT_SCOURAGE in every VO_* group; callers must use this exact name.
				/// </summary>
				public static uint CRT_SCOURAGE = 4218410352U;
				
				public static uint CRT_SEAGULL = 3839563422U;
				
				public static uint CRT_SHARKMAN = 3005948072U;
				
				public static uint CRT_SKELLY = 3461908769U;
				
				public static uint CRT_SKELLY_MAGE = 1297114974U;
				
				public static uint CRT_SNOWMAN = 1328961920U;
				
				public static uint CRT_SPIDER = 819045958U;
				
				public static uint CRT_THIEF = 3271640039U;
				
				public static uint CRT_TROLL = 749202638U;
				
				public static uint CRT_VEXOR = 187443553U;
				
				public static uint CRT_WILD_MAGE = 2003500446U;
				
				public static uint CRT_WISP = 258081976U;
				
				public static uint CRT_WITCH = 3932073602U;
				
				public static uint CRT_WOLF = 443621573U;
				
				/// <summary>
				/// Last of the seventy-nine entries; the list is in alphabetical order by name.
				/// </summary>
				public static uint CRT_WRAITH = 2693850088U;
			}
		}
		
		/// <summary>
		/// Attack voice group with eighty CRT_ values, the full set seen across the VO_* groups. It
		/// contains every name in VO_AMB_APPEAR plus CRT_FERAL_MAGACIAN.
		/// </summary>
		public class VO_ATTACK
		{
			
			/// <summary>
			/// Identifier for the attack voice group, used with the CRT_ values below.
			/// </summary>
			public static uint GROUP = 3609548939U;
			
			public class SWITCH
			{
				
				public static uint CRT_ASSASSIN = 3704747006U;
				
				public static uint CRT_BANDIT = 2027707607U;
				
				public static uint CRT_BAT = 3216113726U;
				
				public static uint CRT_BEAR = 405534015U;
				
				public static uint CRT_BEARMAN = 488950557U;
				
				public static uint CRT_BEASTMAN = 3286763970U;
				
				public static uint CRT_BEE = 3149003163U;
				
				public static uint CRT_BEHOLDER = 1816022236U;
				
				public static uint CRT_BISON = 2628308890U;
				
				public static uint CRT_BLOWFISH = 553109511U;
				
				public static uint CRT_BOOMER = 873108541U;
				
				public static uint CRT_CATMAGE = 2498484885U;
				
				public static uint CRT_CLAM = 2412963918U;
				
				public static uint CRT_CRAB = 2211338355U;
				
				public static uint CRT_CRAG = 2211338358U;
				
				public static uint CRT_CROW = 2110672616U;
				
				public static uint CRT_CUBE = 2193722094U;
				
				public static uint CRT_CULTIST = 439090531U;
				
				public static uint CRT_CYCLOPS = 3939106140U;
				
				public static uint CRT_DEATH_KNIGHT = 2937021435U;
				
				public static uint CRT_DEMON = 1570935362U;
				
				public static uint CRT_DRAGON = 3415271760U;
				
				public static uint CRT_DRAGON_FLY = 776238702U;
				
				public static uint CRT_DRUID = 3769339819U;
				
				public static uint CRT_DRY_CORPSE = 3469792815U;
				
				public static uint CRT_FAIRY = 2769556100U;
				
				public static uint CRT_FATGUY = 2728462171U;
				
				/// <summary>
				/// Present here, in VO_DAMAGE and in VO_DEATH only. The spelling MAGACIAN is the
				/// field's actual name, so code must refer to it as written.
				/// </summary>
				public static uint CRT_FERAL_MAGACIAN = 2213291337U;
				
				public static uint CRT_FISH = 1366449631U;
				
				public static uint CRT_GHOST = 3885522294U;
				
				public static uint CRT_HAG = 3150577283U;
				
				public static uint CRT_HUMAN_FEMALE_1 = 321150159U;
				
				public static uint CRT_HUMAN_FEMALE_2 = 321150156U;
				
				public static uint CRT_HUMAN_FEMALE_3 = 321150157U;
				
				public static uint CRT_HUMAN_FEMALE_4 = 321150154U;
				
				public static uint CRT_HUMAN_FEMALE_5 = 321150155U;
				
				public static uint CRT_HUMAN_FEMALE_6 = 321150152U;
				
				public static uint CRT_HUMAN_FEMALE_7 = 321150153U;
				
				public static uint CRT_HUMAN_FEMALE_8 = 321150150U;
				
				public static uint CRT_HUMAN_MALE_1 = 514623592U;
				
				public static uint CRT_HUMAN_MALE_2 = 514623595U;
				
				public static uint CRT_HUMAN_MALE_3 = 514623594U;
				
				public static uint CRT_HUMAN_MALE_4 = 514623597U;
				
				public static uint CRT_HUMAN_MALE_5 = 514623596U;
				
				public static uint CRT_HUMAN_MALE_6 = 514623599U;
				
				public static uint CRT_HUMAN_MALE_7 = 514623598U;
				
				public static uint CRT_HUMAN_MALE_8 = 514623585U;
				
				public static uint CRT_HUMAN_MALE_9 = 514623584U;
				
				public static uint CRT_IMP = 3553093221U;
				
				public static uint CRT_KRAKEN = 421792599U;
				
				/// <summary>
				/// Same value as CRT_LEG_ASSASSIN in the other groups that list it.
				/// </summary>
				public static uint CRT_LEG_ASSASSIN = 4211206605U;
				
				public static uint CRT_LEPRECHAUN = 112422342U;
				
				public static uint CRT_LIZARD_MAN = 3585833728U;
				
				public static uint CRT_MAGE = 861647307U;
				
				public static uint CRT_MIMIC = 1295104960U;
				
				public static uint CRT_MINDFLAYER = 3563651756U;
				
				public static uint CRT_MONKEY = 3826144618U;
				
				public static uint CRT_MUMMY = 3008104466U;
				
				public static uint CRT_OGRE = 1287761496U;
				
				public static uint CRT_OWL_BEAR = 2243096302U;
				
				public static uint CRT_PARROT = 636435777U;
				
				public static uint CRT_PLANT = 4091488772U;
				
				public static uint CRT_RAT_THIEF = 1694456223U;
				
				public static uint CRT_ROC = 3515447891U;
				
				public static uint CRT_ROOT = 980132857U;
				
				public static uint CRT_SCOURAGE = 4218410352U;
				
				public static uint CRT_SEAGULL = 3839563422U;
				
				public static uint CRT_SHARKMAN = 3005948072U;
				
				public static uint CRT_SKELLY = 3461908769U;
				
				public static uint CRT_SKELLY_MAGE = 1297114974U;
				
				public static uint CRT_SNOWMAN = 1328961920U;
				
				public static uint CRT_SPIDER = 819045958U;
				
				public static uint CRT_THIEF = 3271640039U;
				
				public static uint CRT_TROLL = 749202638U;
				
				public static uint CRT_VEXOR = 187443553U;
				
				public static uint CRT_WILD_MAGE = 2003500446U;
				
				public static uint CRT_WISP = 258081976U;
				
				public static uint CRT_WITCH = 3932073602U;
				
				public static uint CRT_WOLF = 443621573U;
				
				/// <summary>
				/// Last of the eighty entries in this group.
				/// </summary>
				public static uint CRT_WRAITH = 2693850088U;
			}
		}
		
		/// <summary>
		/// Damage voice group with the same eighty CRT_ names and values as VO_ATTACK; only its
		/// GROUP value differs.
		/// </summary>
		public class VO_DAMAGE
		{
			
			/// <summary>
			/// Identifier for the damage voice group.
			/// </summary>
			public static uint GROUP = 1888875116U;
			
			public class SWITCH
			{
				
				public static uint CRT_ASSASSIN = 3704747006U;
				
				public static uint CRT_BANDIT = 2027707607U;
				
				public static uint CRT_BAT = 3216113726U;
				
				public static uint CRT_BEAR = 405534015U;
				
				public static uint CRT_BEARMAN = 488950557U;
				
				public static uint CRT_BEASTMAN = 3286763970U;
				
				public static uint CRT_BEE = 3149003163U;
				
				public static uint CRT_BEHOLDER = 1816022236U;
				
				public static uint CRT_BISON = 2628308890U;
				
				public static uint CRT_BLOWFISH = 553109511U;
				
				public static uint CRT_BOOMER = 873108541U;
				
				public static uint CRT_CATMAGE = 2498484885U;
				
				public static uint CRT_CLAM = 2412963918U;
				
				public static uint CRT_CRAB = 2211338355U;
				
				public static uint CRT_CRAG = 2211338358U;
				
				public static uint CRT_CROW = 2110672616U;
				
				public static uint CRT_CUBE = 2193722094U;
				
				public static uint CRT_CULTIST = 439090531U;
				
				public static uint CRT_CYCLOPS = 3939106140U;
				
				public static uint CRT_DEATH_KNIGHT = 2937021435U;
				
				public static uint CRT_DEMON = 1570935362U;
				
				public static uint CRT_DRAGON = 3415271760U;
				
				public static uint CRT_DRAGON_FLY = 776238702U;
				
				public static uint CRT_DRUID = 3769339819U;
				
				public static uint CRT_DRY_CORPSE = 3469792815U;
				
				public static uint CRT_FAIRY = 2769556100U;
				
				public static uint CRT_FATGUY = 2728462171U;
				
				/// <summary>
				/// Same value as VO_ATTACK.SWITCH.CRT_FERAL_MAGACIAN, 2213291337U.
				/// </summary>
				public static uint CRT_FERAL_MAGACIAN = 2213291337U;
				
				public static uint CRT_FISH = 1366449631U;
				
				public static uint CRT_GHOST = 3885522294U;
				
				public static uint CRT_HAG = 3150577283U;
				
				public static uint CRT_HUMAN_FEMALE_1 = 321150159U;
				
				public static uint CRT_HUMAN_FEMALE_2 = 321150156U;
				
				public static uint CRT_HUMAN_FEMALE_3 = 321150157U;
				
				public static uint CRT_HUMAN_FEMALE_4 = 321150154U;
				
				public static uint CRT_HUMAN_FEMALE_5 = 321150155U;
				
				public static uint CRT_HUMAN_FEMALE_6 = 321150152U;
				
				public static uint CRT_HUMAN_FEMALE_7 = 321150153U;
				
				public static uint CRT_HUMAN_FEMALE_8 = 321150150U;
				
				public static uint CRT_HUMAN_MALE_1 = 514623592U;
				
				public static uint CRT_HUMAN_MALE_2 = 514623595U;
				
				public static uint CRT_HUMAN_MALE_3 = 514623594U;
				
				public static uint CRT_HUMAN_MALE_4 = 514623597U;
				
				public static uint CRT_HUMAN_MALE_5 = 514623596U;
				
				public static uint CRT_HUMAN_MALE_6 = 514623599U;
				
				public static uint CRT_HUMAN_MALE_7 = 514623598U;
				
				public static uint CRT_HUMAN_MALE_8 = 514623585U;
				
				public static uint CRT_HUMAN_MALE_9 = 514623584U;
				
				public static uint CRT_IMP = 3553093221U;
				
				public static uint CRT_KRAKEN = 421792599U;
				
				public static uint CRT_LEG_ASSASSIN = 4211206605U;
				
				public static uint CRT_LEPRECHAUN = 112422342U;
				
				public static uint CRT_LIZARD_MAN = 3585833728U;
				
				public static uint CRT_MAGE = 861647307U;
				
				public static uint CRT_MIMIC = 1295104960U;
				
				public static uint CRT_MINDFLAYER = 3563651756U;
				
				public static uint CRT_MONKEY = 3826144618U;
				
				public static uint CRT_MUMMY = 3008104466U;
				
				public static uint CRT_OGRE = 1287761496U;
				
				public static uint CRT_OWL_BEAR = 2243096302U;
				
				public static uint CRT_PARROT = 636435777U;
				
				public static uint CRT_PLANT = 4091488772U;
				
				public static uint CRT_RAT_THIEF = 1694456223U;
				
				public static uint CRT_ROC = 3515447891U;
				
				public static uint CRT_ROOT = 980132857U;
				
				public static uint CRT_SCOURAGE = 4218410352U;
				
				public static uint CRT_SEAGULL = 3839563422U;
				
				public static uint CRT_SHARKMAN = 3005948072U;
				
				public static uint CRT_SKELLY = 3461908769U;
				
				public static uint CRT_SKELLY_MAGE = 1297114974U;
				
				public static uint CRT_SNOWMAN = 1328961920U;
				
				public static uint CRT_SPIDER = 819045958U;
				
				public static uint CRT_THIEF = 3271640039U;
				
				public static uint CRT_TROLL = 749202638U;
				
				public static uint CRT_VEXOR = 187443553U;
				
				public static uint CRT_WILD_MAGE = 2003500446U;
				
				public static uint CRT_WISP = 258081976U;
				
				public static uint CRT_WITCH = 3932073602U;
				
				public static uint CRT_WOLF = 443621573U;
				
				/// <summary>
				/// Last entry; VO_DAMAGE.SWITCH and VO_ATTACK.SWITCH list identical names.
				/// </summary>
				public static uint CRT_WRAITH = 2693850088U;
			}
		}
		
		/// <summary>
		/// Death voice group with the same eighty CRT_ names and values as VO_ATTACK and VO_DAMAGE.
		/// </summary>
		public class VO_DEATH
		{
			
			/// <summary>
			/// Identifier for the death voice group.
			/// </summary>
			public static uint GROUP = 2184803899U;
			
			public class SWITCH
			{
				
				public static uint CRT_ASSASSIN = 3704747006U;
				
				public static uint CRT_BANDIT = 2027707607U;
				
				public static uint CRT_BAT = 3216113726U;
				
				public static uint CRT_BEAR = 405534015U;
				
				public static uint CRT_BEARMAN = 488950557U;
				
				public static uint CRT_BEASTMAN = 3286763970U;
				
				public static uint CRT_BEE = 3149003163U;
				
				public static uint CRT_BEHOLDER = 1816022236U;
				
				public static uint CRT_BISON = 2628308890U;
				
				public static uint CRT_BLOWFISH = 553109511U;
				
				public static uint CRT_BOOMER = 873108541U;
				
				public static uint CRT_CATMAGE = 2498484885U;
				
				public static uint CRT_CLAM = 2412963918U;
				
				public static uint CRT_CRAB = 2211338355U;
				
				public static uint CRT_CRAG = 2211338358U;
				
				public static uint CRT_CROW = 2110672616U;
				
				public static uint CRT_CUBE = 2193722094U;
				
				public static uint CRT_CULTIST = 439090531U;
				
				public static uint CRT_CYCLOPS = 3939106140U;
				
				public static uint CRT_DEATH_KNIGHT = 2937021435U;
				
				public static uint CRT_DEMON = 1570935362U;
				
				public static uint CRT_DRAGON = 3415271760U;
				
				public static uint CRT_DRAGON_FLY = 776238702U;
				
				public static uint CRT_DRUID = 3769339819U;
				
				public static uint CRT_DRY_CORPSE = 3469792815U;
				
				public static uint CRT_FAIRY = 2769556100U;
				
				public static uint CRT_FATGUY = 2728462171U;
				
				/// <summary>
				/// One of three groups that list CRT_FERAL_MAGACIAN.
				/// </summary>
				public static uint CRT_FERAL_MAGACIAN = 2213291337U;
				
				public static uint CRT_FISH = 1366449631U;
				
				public static uint CRT_GHOST = 3885522294U;
				
				public static uint CRT_HAG = 3150577283U;
				
				public static uint CRT_HUMAN_FEMALE_1 = 321150159U;
				
				public static uint CRT_HUMAN_FEMALE_2 = 321150156U;
				
				public static uint CRT_HUMAN_FEMALE_3 = 321150157U;
				
				public static uint CRT_HUMAN_FEMALE_4 = 321150154U;
				
				public static uint CRT_HUMAN_FEMALE_5 = 321150155U;
				
				public static uint CRT_HUMAN_FEMALE_6 = 321150152U;
				
				public static uint CRT_HUMAN_FEMALE_7 = 321150153U;
				
				public static uint CRT_HUMAN_FEMALE_8 = 321150150U;
				
				public static uint CRT_HUMAN_MALE_1 = 514623592U;
				
				public static uint CRT_HUMAN_MALE_2 = 514623595U;
				
				public static uint CRT_HUMAN_MALE_3 = 514623594U;
				
				public static uint CRT_HUMAN_MALE_4 = 514623597U;
				
				public static uint CRT_HUMAN_MALE_5 = 514623596U;
				
				public static uint CRT_HUMAN_MALE_6 = 514623599U;
				
				public static uint CRT_HUMAN_MALE_7 = 514623598U;
				
				public static uint CRT_HUMAN_MALE_8 = 514623585U;
				
				public static uint CRT_HUMAN_MALE_9 = 514623584U;
				
				public static uint CRT_IMP = 3553093221U;
				
				public static uint CRT_KRAKEN = 421792599U;
				
				public static uint CRT_LEG_ASSASSIN = 4211206605U;
				
				public static uint CRT_LEPRECHAUN = 112422342U;
				
				public static uint CRT_LIZARD_MAN = 3585833728U;
				
				public static uint CRT_MAGE = 861647307U;
				
				public static uint CRT_MIMIC = 1295104960U;
				
				public static uint CRT_MINDFLAYER = 3563651756U;
				
				public static uint CRT_MONKEY = 3826144618U;
				
				public static uint CRT_MUMMY = 3008104466U;
				
				public static uint CRT_OGRE = 1287761496U;
				
				public static uint CRT_OWL_BEAR = 2243096302U;
				
				public static uint CRT_PARROT = 636435777U;
				
				public static uint CRT_PLANT = 4091488772U;
				
				public static uint CRT_RAT_THIEF = 1694456223U;
				
				public static uint CRT_ROC = 3515447891U;
				
				public static uint CRT_ROOT = 980132857U;
				
				public static uint CRT_SCOURAGE = 4218410352U;
				
				public static uint CRT_SEAGULL = 3839563422U;
				
				public static uint CRT_SHARKMAN = 3005948072U;
				
				public static uint CRT_SKELLY = 3461908769U;
				
				public static uint CRT_SKELLY_MAGE = 1297114974U;
				
				public static uint CRT_SNOWMAN = 1328961920U;
				
				public static uint CRT_SPIDER = 819045958U;
				
				public static uint CRT_THIEF = 3271640039U;
				
				public static uint CRT_TROLL = 749202638U;
				
				public static uint CRT_VEXOR = 187443553U;
				
				public static uint CRT_WILD_MAGE = 2003500446U;
				
				public static uint CRT_WISP = 258081976U;
				
				public static uint CRT_WITCH = 3932073602U;
				
				public static uint CRT_WOLF = 443621573U;
				
				/// <summary>
				/// Last of the eighty entries in this group.
				/// </summary>
				public static uint CRT_WRAITH = 2693850088U;
			}
		}
		
		/// <summary>
		/// Voice group with seventy-seven CRT_ values, the shortest of the six. It lacks CRT_FAIRY,
		/// CRT_FERAL_MAGACIAN and CRT_LEG_ASSASSIN, so a caller that reaches a creature by one
		/// shared name across the VO_* groups will find no field for those three here.
		/// </summary>
		public class VO_SPECIAL
		{
			
			/// <summary>
			/// Identifier for this voice group.
			/// </summary>
			public static uint GROUP = 2952721796U;
			
			public class SWITCH
			{
				
				public static uint CRT_ASSASSIN = 3704747006U;
				
				public static uint CRT_BANDIT = 2027707607U;
				
				public static uint CRT_BAT = 3216113726U;
				
				public static uint CRT_BEAR = 405534015U;
				
				public static uint CRT_BEARMAN = 488950557U;
				
				public static uint CRT_BEASTMAN = 3286763970U;
				
				public static uint CRT_BEE = 3149003163U;
				
				public static uint CRT_BEHOLDER = 1816022236U;
				
				public static uint CRT_BISON = 2628308890U;
				
				public static uint CRT_BLOWFISH = 553109511U;
				
				public static uint CRT_BOOMER = 873108541U;
				
				public static uint CRT_CATMAGE = 2498484885U;
				
				public static uint CRT_CLAM = 2412963918U;
				
				public static uint CRT_CRAB = 2211338355U;
				
				public static uint CRT_CRAG = 2211338358U;
				
				public static uint CRT_CROW = 2110672616U;
				
				public static uint CRT_CUBE = 2193722094U;
				
				public static uint CRT_CULTIST = 439090531U;
				
				public static uint CRT_CYCLOPS = 3939106140U;
				
				public static uint CRT_DEATH_KNIGHT = 2937021435U;
				
				public static uint CRT_DEMON = 1570935362U;
				
				public static uint CRT_DRAGON = 3415271760U;
				
				public static uint CRT_DRAGON_FLY = 776238702U;
				
				public static uint CRT_DRUID = 3769339819U;
				
				public static uint CRT_DRY_CORPSE = 3469792815U;
				
				/// <summary>
				/// Follows CRT_DRY_CORPSE directly, because CRT_FAIRY is not listed in this group.
				/// </summary>
				public static uint CRT_FATGUY = 2728462171U;
				
				public static uint CRT_FISH = 1366449631U;
				
				public static uint CRT_GHOST = 3885522294U;
				
				public static uint CRT_HAG = 3150577283U;
				
				public static uint CRT_HUMAN_FEMALE_1 = 321150159U;
				
				public static uint CRT_HUMAN_FEMALE_2 = 321150156U;
				
				public static uint CRT_HUMAN_FEMALE_3 = 321150157U;
				
				public static uint CRT_HUMAN_FEMALE_4 = 321150154U;
				
				public static uint CRT_HUMAN_FEMALE_5 = 321150155U;
				
				public static uint CRT_HUMAN_FEMALE_6 = 321150152U;
				
				public static uint CRT_HUMAN_FEMALE_7 = 321150153U;
				
				public static uint CRT_HUMAN_FEMALE_8 = 321150150U;
				
				public static uint CRT_HUMAN_MALE_1 = 514623592U;
				
				public static uint CRT_HUMAN_MALE_2 = 514623595U;
				
				public static uint CRT_HUMAN_MALE_3 = 514623594U;
				
				public static uint CRT_HUMAN_MALE_4 = 514623597U;
				
				public static uint CRT_HUMAN_MALE_5 = 514623596U;
				
				public static uint CRT_HUMAN_MALE_6 = 514623599U;
				
				public static uint CRT_HUMAN_MALE_7 = 514623598U;
				
				public static uint CRT_HUMAN_MALE_8 = 514623585U;
				
				public static uint CRT_HUMAN_MALE_9 = 514623584U;
				
				public static uint CRT_IMP = 3553093221U;
				
				public static uint CRT_KRAKEN = 421792599U;
				
				/// <summary>
				/// Follows CRT_KRAKEN directly, because CRT_LEG_ASSASSIN is not listed in this
				/// group.
				/// </summary>
				public static uint CRT_LEPRECHAUN = 112422342U;
				
				public static uint CRT_LIZARD_MAN = 3585833728U;
				
				public static uint CRT_MAGE = 861647307U;
				
				public static uint CRT_MIMIC = 1295104960U;
				
				public static uint CRT_MINDFLAYER = 3563651756U;
				
				public static uint CRT_MONKEY = 3826144618U;
				
				public static uint CRT_MUMMY = 3008104466U;
				
				public static uint CRT_OGRE = 1287761496U;
				
				public static uint CRT_OWL_BEAR = 2243096302U;
				
				public static uint CRT_PARROT = 636435777U;
				
				public static uint CRT_PLANT = 4091488772U;
				
				public static uint CRT_RAT_THIEF = 1694456223U;
				
				public static uint CRT_ROC = 3515447891U;
				
				public static uint CRT_ROOT = 980132857U;
				
				public static uint CRT_SCOURAGE = 4218410352U;
				
				public static uint CRT_SEAGULL = 3839563422U;
				
				public static uint CRT_SHARKMAN = 3005948072U;
				
				public static uint CRT_SKELLY = 3461908769U;
				
				public static uint CRT_SKELLY_MAGE = 1297114974U;
				
				public static uint CRT_SNOWMAN = 1328961920U;
				
				public static uint CRT_SPIDER = 819045958U;
				
				public static uint CRT_THIEF = 3271640039U;
				
				public static uint CRT_TROLL = 749202638U;
				
				public static uint CRT_VEXOR = 187443553U;
				
				public static uint CRT_WILD_MAGE = 2003500446U;
				
				public static uint CRT_WISP = 258081976U;
				
				public static uint CRT_WITCH = 3932073602U;
				
				public static uint CRT_WOLF = 443621573U;
				
				/// <summary>
				/// Last of the seventy-seven entries.
				/// </summary>
				public static uint CRT_WRAITH = 2693850088U;
			}
		}
		
		/// <summary>
		/// Taunt voice group with seventy-eight CRT_ values. It has CRT_FAIRY but lacks
		/// CRT_FERAL_MAGACIAN and CRT_LEG_ASSASSIN.
		/// </summary>
		public class VO_TAUNT
		{
			
			/// <summary>
			/// Identifier for the taunt voice group.
			/// </summary>
			public static uint GROUP = 1606339493U;
			
			public class SWITCH
			{
				
				public static uint CRT_ASSASSIN = 3704747006U;
				
				public static uint CRT_BANDIT = 2027707607U;
				
				public static uint CRT_BAT = 3216113726U;
				
				public static uint CRT_BEAR = 405534015U;
				
				public static uint CRT_BEARMAN = 488950557U;
				
				public static uint CRT_BEASTMAN = 3286763970U;
				
				public static uint CRT_BEE = 3149003163U;
				
				public static uint CRT_BEHOLDER = 1816022236U;
				
				public static uint CRT_BISON = 2628308890U;
				
				public static uint CRT_BLOWFISH = 553109511U;
				
				public static uint CRT_BOOMER = 873108541U;
				
				public static uint CRT_CATMAGE = 2498484885U;
				
				public static uint CRT_CLAM = 2412963918U;
				
				public static uint CRT_CRAB = 2211338355U;
				
				public static uint CRT_CRAG = 2211338358U;
				
				public static uint CRT_CROW = 2110672616U;
				
				public static uint CRT_CUBE = 2193722094U;
				
				public static uint CRT_CULTIST = 439090531U;
				
				public static uint CRT_CYCLOPS = 3939106140U;
				
				public static uint CRT_DEATH_KNIGHT = 2937021435U;
				
				public static uint CRT_DEMON = 1570935362U;
				
				public static uint CRT_DRAGON = 3415271760U;
				
				public static uint CRT_DRAGON_FLY = 776238702U;
				
				public static uint CRT_DRUID = 3769339819U;
				
				public static uint CRT_DRY_CORPSE = 3469792815U;
				
				/// <summary>
				/// Present here, unlike in VO_SPECIAL.
				/// </summary>
				public static uint CRT_FAIRY = 2769556100U;
				
				public static uint CRT_FATGUY = 2728462171U;
				
				public static uint CRT_FISH = 1366449631U;
				
				public static uint CRT_GHOST = 3885522294U;
				
				public static uint CRT_HAG = 3150577283U;
				
				public static uint CRT_HUMAN_FEMALE_1 = 321150159U;
				
				public static uint CRT_HUMAN_FEMALE_2 = 321150156U;
				
				public static uint CRT_HUMAN_FEMALE_3 = 321150157U;
				
				public static uint CRT_HUMAN_FEMALE_4 = 321150154U;
				
				public static uint CRT_HUMAN_FEMALE_5 = 321150155U;
				
				public static uint CRT_HUMAN_FEMALE_6 = 321150152U;
				
				public static uint CRT_HUMAN_FEMALE_7 = 321150153U;
				
				public static uint CRT_HUMAN_FEMALE_8 = 321150150U;
				
				public static uint CRT_HUMAN_MALE_1 = 514623592U;
				
				public static uint CRT_HUMAN_MALE_2 = 514623595U;
				
				public static uint CRT_HUMAN_MALE_3 = 514623594U;
				
				public static uint CRT_HUMAN_MALE_4 = 514623597U;
				
				public static uint CRT_HUMAN_MALE_5 = 514623596U;
				
				public static uint CRT_HUMAN_MALE_6 = 514623599U;
				
				public static uint CRT_HUMAN_MALE_7 = 514623598U;
				
				public static uint CRT_HUMAN_MALE_8 = 514623585U;
				
				public static uint CRT_HUMAN_MALE_9 = 514623584U;
				
				public static uint CRT_IMP = 3553093221U;
				
				public static uint CRT_KRAKEN = 421792599U;
				
				/// <summary>
				/// Follows CRT_KRAKEN directly, because CRT_LEG_ASSASSIN is not listed in this
				/// group.
				/// </summary>
				public static uint CRT_LEPRECHAUN = 112422342U;
				
				public static uint CRT_LIZARD_MAN = 3585833728U;
				
				public static uint CRT_MAGE = 861647307U;
				
				public static uint CRT_MIMIC = 1295104960U;
				
				public static uint CRT_MINDFLAYER = 3563651756U;
				
				public static uint CRT_MONKEY = 3826144618U;
				
				public static uint CRT_MUMMY = 3008104466U;
				
				public static uint CRT_OGRE = 1287761496U;
				
				public static uint CRT_OWL_BEAR = 2243096302U;
				
				public static uint CRT_PARROT = 636435777U;
				
				public static uint CRT_PLANT = 4091488772U;
				
				public static uint CRT_RAT_THIEF = 1694456223U;
				
				public static uint CRT_ROC = 3515447891U;
				
				public static uint CRT_ROOT = 980132857U;
				
				public static uint CRT_SCOURAGE = 4218410352U;
				
				public static uint CRT_SEAGULL = 3839563422U;
				
				public static uint CRT_SHARKMAN = 3005948072U;
				
				public static uint CRT_SKELLY = 3461908769U;
				
				public static uint CRT_SKELLY_MAGE = 1297114974U;
				
				public static uint CRT_SNOWMAN = 1328961920U;
				
				public static uint CRT_SPIDER = 819045958U;
				
				public static uint CRT_THIEF = 3271640039U;
				
				public static uint CRT_TROLL = 749202638U;
				
				public static uint CRT_VEXOR = 187443553U;
				
				public static uint CRT_WILD_MAGE = 2003500446U;
				
				public static uint CRT_WISP = 258081976U;
				
				public static uint CRT_WITCH = 3932073602U;
				
				public static uint CRT_WOLF = 443621573U;
				
				/// <summary>
				/// Last of the seventy-eight entries.
				/// </summary>
				public static uint CRT_WRAITH = 2693850088U;
			}
		}
		
		/// <summary>
		/// Impact group with five values: BOW, BULLET, DAGGER, SWORD and MISS. MISS is an entry of
		/// its own in this same group, so a missed strike is chosen by switch value rather than by
		/// another group.
		/// </summary>
		public class WEP_IMPACT
		{
			
			/// <summary>
			/// Identifier for the impact group.
			/// </summary>
			public static uint GROUP = 2021187276U;
			
			public class SWITCH
			{
				
				public static uint BOW = 546945295U;
				
				public static uint BULLET = 1256513485U;
				
				public static uint DAGGER = 3732162827U;
				
				/// <summary>
				/// Selected the same way as the weapon entries; callers that pick a value from a
				/// weapon type need a separate branch for a miss.
				/// </summary>
				public static uint MISS = 3062523241U;
				
				public static uint SWORD = 2454616260U;
			}
		}
		
		/// <summary>
		/// Shield-block group with three material values: LEATHER, METAL and WOOD.
		/// </summary>
		public class WEP_SHIELD_BLOCK
		{
			
			/// <summary>
			/// Identifier for the shield-block group.
			/// </summary>
			public static uint GROUP = 2433588591U;
			
			public class SWITCH
			{
				
				/// <summary>
				/// Same value as FLY_MV_HUMAN.SWITCH.LEATHER.
				/// </summary>
				public static uint LEATHER = 3624926856U;
				
				/// <summary>
				/// Same value as WEP_WHOOSH.SWITCH.METAL, 2473969246U.
				/// </summary>
				public static uint METAL = 2473969246U;
				
				public static uint WOOD = 2058049674U;
			}
		}
		
		/// <summary>
		/// Whoosh group with only METAL and WOOD. It has no LEATHER entry, so a material value
		/// taken from WEP_SHIELD_BLOCK is valid here only for METAL and WOOD.
		/// </summary>
		public class WEP_WHOOSH
		{
			
			/// <summary>
			/// Identifier for the whoosh group.
			/// </summary>
			public static uint GROUP = 2773459844U;
			
			public class SWITCH
			{
				
				/// <summary>
				/// Same value as WEP_SHIELD_BLOCK.SWITCH.METAL.
				/// </summary>
				public static uint METAL = 2473969246U;
				
				/// <summary>
				/// Same WOOD value as in the surface and shield-block groups.
				/// </summary>
				public static uint WOOD = 2058049674U;
			}
		}
	}
}
