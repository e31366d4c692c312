/*
 * Builds a fixed in-memory table of item-description text, one row per identifier, each row
 * holding ten localized strings, and hands it out through one lazily created shared instance. The
 * private constructor appends one TextItemsDescriptionRow per rowIds member in the enum's
 * declaration order, so a member's integer value is also its position in Rows. Lookups either cast
 * a rowIds value straight to that position or first turn a name string into a rowIds value with
 * Enum.Parse. The rowIds enum, the rowNames array and the sequence of Rows.Add calls must stay
 * aligned: moving an entry in one of them without the others makes every lookup after that point
 * return a neighbouring row's text.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
namespace Google2u {
	/// <summary>
	/// Sealed, and creatable only from inside its own declaration, so callers reach the table
	/// through Instance. Rows and rowNames are public fields, so other code can still change them
	/// after construction; inserting into or removing from Rows shifts every later position away
	/// from its rowIds value.
	/// </summary>
	public sealed class TextItemsDescription : IGoogle2uDB {
		/// <summary>
		/// Members take implicit int values from 0 upward in declaration order, 109 members in all,
		/// so STR_boat is 0 and STR_conRum is 108. These values are used directly as positions in
		/// Rows. Appending a member at the end keeps existing values stable. Inserting one in the
		/// middle renumbers every member after it, and the constructor's Add calls must then move
		/// the same way.
		/// </summary>
		public enum rowIds : int {
			/// <summary>
			/// Value 0; the constructor's first Rows.Add must build the row for this key, because
			/// GetRow(STR_boat) reads Rows[0].
			/// </summary>
			STR_boat,
			STR_candyBlack,
			STR_candyBrew,
			STR_candyHoney,
			STR_candyJawbreaker,
			STR_candyTaffy,
			STR_ChanceToBurn,
			STR_ChanceToFreeze,
			STR_ChanceToShock,
			STR_coins,
			STR_CombatOnly,
			STR_conCarnivalTicket,
			STR_conCausticInk,
			STR_conChaosRelic,
			STR_conCookie,
			STR_conCurePotion,
			STR_conFahrulMule,
			STR_conFairyDust,
			STR_conGildedCoupon,
			STR_conGolfwaxit,
			STR_conLockpicks,
			STR_conMead,
			STR_conMeadPoison,
			STR_conMirror,
			STR_conMushroom,
			STR_conMushroomPoison,
			STR_conPrismaticFish,
			STR_conRootsworth,
			STR_conTinderbox,
			STR_conTreasureMap,
			STR_CureAilments,
			STR_DirectDmg,
			STR_DungeonCavekey,
			STR_DungeonCellarkey,
			STR_DungeonFortresskey,
			STR_DungeonHarazuelkey,
			STR_DungeonMazekey,
			STR_DungeonMinekey,
			STR_DungeonTemplekey,
			STR_DungeonTombkey,
			STR_fourleafclover,
			STR_goldNugget,
			STR_helmetGoldCrown,
			STR_herbAction1,
			STR_herbCowardsClover,
			STR_herbDeadLotus,
			STR_herbFiresilk,
			STR_herbFocus1,
			STR_herbGodsbeard1,
			STR_herbHagsBane,
			STR_herbHermitgrass,
			STR_herbPanax1,
			STR_herbPurple,
			STR_herbXp1,
			/// <summary>
			/// Value 54. Positions matter more than spelling here: STR_lockedRubbish sits at 54
			/// because 54 members come before it, and the constructor must add its row as the 55th.
			/// </summary>
			STR_lockedRubbish,
			STR_lorebook,
			STR_PlusPartyArmor,
			STR_PlusPartyAttackDmg,
			STR_PlusPartyEvade,
			STR_PlusPartyResist,
			STR_prismaticFish,
			STR_questBalloon1,
			STR_questBalloon2,
			STR_questBalloon3,
			STR_questCaseMead,
			STR_questDeathCert,
			STR_questDiary,
			STR_questKeyArmory,
			STR_questKeyComplete,
			STR_questKeyFragment,
			STR_questKeyFragment02,
			STR_questKeyFragment03,
			STR_questKingsMazeMap,
			STR_questLeatherPouch,
			STR_questLedger,
			STR_questLocalMap,
			STR_questLockedBox,
			STR_questLoveLetter,
			STR_questMysteriousPotion,
			STR_questPartyLife,
			STR_questSealedLetter,
			STR_questSealedScroll,
			STR_questShovel,
			STR_questSupplyList,
			STR_ReplenishAllFocus,
			STR_royalJewel,
			STR_scrollidentify,
			STR_scrollportal,
			STR_scrollpurify,
			STR_scrollteleport,
			STR_scrollgroupteleport,
			STR_scrollvision,
			STR_TargetsAllEnemies,
			STR_TargetsEntireParty,
			STR_TargetsSingleEnemy,
			STR_UsedAsCombatAction,
			STR_UsesCombatTurn,
			/// <summary>
			/// Value 97. This member and the ones after it do not follow the name ordering of the
			/// earlier members, so only position decides their values, not the spelling.
			/// </summary>
			STR_conWine,
			STR_loreArmorPumpkin,
			STR_loreHelmetPumpkin,
			STR_loreBackpackPumpkin,
			STR_boatRepairKit,
			STR_boatA,
			STR_boatB,
			STR_boatC,
			STR_boatD,
			STR_boatE,
			STR_townTeleport,
			/// <summary>
			/// Last member, value 108, written without a trailing comma; a member appended after it
			/// needs a comma added here, and its row must be added after the STR_conRum row in the
			/// constructor.
			/// </summary>
			STR_conRum
		}

		/// <summary>
		/// Same 109 identifiers as rowIds, written as strings in the same order, so for a declared
		/// member rowNames[(int)id] equals id.ToString(); for example rowNames[9] is "STR_coins",
		/// matching STR_coins = 9. Any member added to the enum needs its string at the same
		/// position here.
		/// </summary>
		public string[] rowNames = new string[]{
			"STR_boat",
			"STR_candyBlack",
			"STR_candyBrew",
			"STR_candyHoney",
			"STR_candyJawbreaker",
			"STR_candyTaffy",
			"STR_ChanceToBurn",
			"STR_ChanceToFreeze",
			"STR_ChanceToShock",
			"STR_coins",
			"STR_CombatOnly",
			"STR_conCarnivalTicket",
			"STR_conCausticInk",
			"STR_conChaosRelic",
			"STR_conCookie",
			"STR_conCurePotion",
			"STR_conFahrulMule",
			"STR_conFairyDust",
			"STR_conGildedCoupon",
			"STR_conGolfwaxit",
			"STR_conLockpicks",
			"STR_conMead",
			"STR_conMeadPoison",
			"STR_conMirror",
			"STR_conMushroom",
			"STR_conMushroomPoison",
			"STR_conPrismaticFish",
			"STR_conRootsworth",
			"STR_conTinderbox",
			"STR_conTreasureMap",
			"STR_CureAilments",
			"STR_DirectDmg",
			"STR_DungeonCavekey",
			"STR_DungeonCellarkey",
			"STR_DungeonFortresskey",
			"STR_DungeonHarazuelkey",
			"STR_DungeonMazekey",
			"STR_DungeonMinekey",
			"STR_DungeonTemplekey",
			"STR_DungeonTombkey",
			"STR_fourleafclover",
			"STR_goldNugget",
			"STR_helmetGoldCrown",
			"STR_herbAction1",
			"STR_herbCowardsClover",
			"STR_herbDeadLotus",
			"STR_herbFiresilk",
			"STR_herbFocus1",
			"STR_herbGodsbeard1",
			"STR_herbHagsBane",
			"STR_herbHermitgrass",
			"STR_herbPanax1",
			"STR_herbPurple",
			"STR_herbXp1",
			"STR_lockedRubbish",
			"STR_lorebook",
			"STR_PlusPartyArmor",
			"STR_PlusPartyAttackDmg",
			"STR_PlusPartyEvade",
			"STR_PlusPartyResist",
			"STR_prismaticFish",
			"STR_questBalloon1",
			"STR_questBalloon2",
			"STR_questBalloon3",
			"STR_questCaseMead",
			"STR_questDeathCert",
			"STR_questDiary",
			"STR_questKeyArmory",
			"STR_questKeyComplete",
			"STR_questKeyFragment",
			"STR_questKeyFragment02",
			"STR_questKeyFragment03",
			"STR_questKingsMazeMap",
			"STR_questLeatherPouch",
			"STR_questLedger",
			"STR_questLocalMap",
			"STR_questLockedBox",
			"STR_questLoveLetter",
			"STR_questMysteriousPotion",
			"STR_questPartyLife",
			"STR_questSealedLetter",
			"STR_questSealedScroll",
			"STR_questShovel",
			"STR_questSupplyList",
			"STR_ReplenishAllFocus",
			"STR_royalJewel",
			"STR_scrollidentify",
			"STR_scrollportal",
			"STR_scrollpurify",
			"STR_scrollteleport",
			"STR_scrollgroupteleport",
			"STR_scrollvision",
			"STR_TargetsAllEnemies",
			"STR_TargetsEntireParty",
			"STR_TargetsSingleEnemy",
			"STR_UsedAsCombatAction",
			"STR_UsesCombatTurn",
			"STR_conWine",
			"STR_loreArmorPumpkin",
			"STR_loreHelmetPumpkin",
			"STR_loreBackpackPumpkin",
			"STR_boatRepairKit",
			"STR_boatA",
			"STR_boatB",
			"STR_boatC",
			"STR_boatD",
			"STR_boatE",
			"STR_townTeleport",
			"STR_conRum"
		};

		/// <summary>
		/// Filled by the constructor with one row per rowIds member, so Rows.Count is 109 once
		/// construction ends. The list position is the lookup key; no dictionary by name is kept,
		/// and the key string stored inside each row is never compared with the enum.
		/// </summary>
		public List<TextItemsDescriptionRow> Rows = new List<TextItemsDescriptionRow>();
		
		/// <summary>
		/// Private, so only code inside this class declaration, such as the nested holder below,
		/// can create an instance. Each Add passes eleven strings: the key, then ten localized
		/// texts. Nothing here verifies that a row's key matches the enum member at the same
		/// position, so the order of these calls is the only thing tying the two together.
		/// </summary>
		private TextItemsDescription() {
			// Position 0. Judging by the strings, the ten text columns run English, French,
			// Italian, German, Spanish, Portuguese, Russian, Simplified Chinese, Traditional
			// Chinese and Polish, and the rows below keep that column order; a new row must supply
			// all ten texts in the same order. This row's texts are identical to STR_boatC's at
			// position 104.
			Rows.Add( new TextItemsDescriptionRow(
				"STR_boat"
				,"Exchange this deed at any port to receive a Merchant Boat."
				,"Échangez ces papiers dans un port pour recevoir un Bateau de marchand"
				,"Scambia questo atto di proprietà in qualsiasi porto per ricevere una Barca mercantile."
				,"Tausche diese Urkunde in einem beliebigen Hafen gegen ein Handelsschiff ein."
				,"Intercambia esta escritura en cualquier puerto para recibir un barco mercante."
				,"Troque esse título em qualquer porto para receber um barco mercantil."
				,"Обменяйте эту купчую на купеческий корабль в любом порту."
				,"可用该船契在任意港口兑换一艘商船。"
				,"可用該船契在任意港口兌換一艘商船。"
				,"W każdym porcie możesz wymienić ten akt na nową łódź kupiecką!"
				)
			);
			
			// Position 1. Each column holds one {0} composite-format item, so a caller that runs
			// the text through string.Format must pass at least one argument; formatting the
			// English text with 3 gives "Permanent +3 to Physical Damage".
			Rows.Add( new TextItemsDescriptionRow(
				"STR_candyBlack"
				,"Permanent +{0} to Physical Damage"
				,"+{0} point(s) de dégâts physiques (permanent)"
				,"+{0} permanente al Danno Fisico"
				,"Dauerhaft +{0} auf körperlichen Schaden"
				,"+{0} de daño físico permanente"
				,"+{0} de dano físico permanente"
				,"Навсегда добавляет +{0} к физическому урону"
				,"物理伤害 永久+{0}"
				,"物理傷害 永久+{0}"
				,"Stałe +{0} do obrażeń fizycznych"
				)
			);
			
			// Position 2. One {0} per column; the French text writes "point(s)" so the same
			// wording fits any value, e.g. 1 gives "+1 point(s) d'esquive (permanent)".
			Rows.Add( new TextItemsDescriptionRow(
				"STR_candyBrew"
				,"Permanent +{0} to Evasion"
				,"+{0} point(s) d'esquive (permanent)"
				,"+{0} permanente all'Elusione"
				,"Dauerhaft +{0} auf Ausweichen"
				,"+{0} de Evasión permanente"
				,"+{0} de esquiva permanente"
				,"Навсегда добавляет +{0} к уклонению"
				,"闪避 永久 +{0}"
				,"閃避 永久 +{0}"
				,"Stałe +{0} do unikania"
				)
			);
			
			// Position 3. One {0} per column; in this row the Simplified and Traditional Chinese
			// columns carry the same characters.
			Rows.Add( new TextItemsDescriptionRow(
				"STR_candyHoney"
				,"Permanent +{0} to Resistance"
				,"+{0} point(s) de résistance (permanent)"
				,"+{0} permanente alla Resistenza"
				,"Dauerhaft +{0} auf Widerstand"
				,"+{0} de Resistencia permanente"
				,"+{0} de resistência permanente"
				,"Навсегда добавляет +{0} к сопротивлению"
				,"魔抗 永久 +{0}"
				,"魔抗 永久 +{0}"
				,"Stałe +{0} do odporności"
				)
			);
			
			// Position 4. One {0} per column, with the plus sign written as literal text before
			// it, so formatting with 2 gives "Permanent +2 to Armor".
			Rows.Add( new TextItemsDescriptionRow(
				"STR_candyJawbreaker"
				,"Permanent +{0} to Armor"
				,"+{0} point(s) d'armure (permanent)"
				,"+{0} permanente all'Armatura"
				,"Dauerhaft +{0} auf Rüstung"
				,"+{0} de Armadura permanente"
				,"+{0} de armadura permanente"
				,"Навсегда добавляет +{0} к броне"
				,"护甲 永久 +{0}"
				,"護甲 永久 +{0}"
				,"Stałe +{0} do pancerza"
				)
			);
			
			// Position 5. One {0} per column; the last of the five candy rows at positions 1 to 5,
			// each describing a permanent bonus to a different stat.
			Rows.Add( new TextItemsDescriptionRow(
				"STR_candyTaffy"
				,"Permanent +{0} to Magic Damage"
				,"+{0} point(s) de dégâts magiques (permanent)"
				,"+{0} permanente al Danno Magico"
				,"Dauerhaft +{0} auf magischen Schaden"
				,"+{0} de daño mágico permanente"
				,"+{0} de dano mágico permanente"
				,"Навсегда добавляет +{0} к магическому урону"
				,"魔法伤害 永久 +{0}"
				,"魔法傷害 永久 +{0}"
				,"Stałe +{0} obrażeń magicznych"
				)
			);
			
			// Position 6. {0} is followed by a literal percent sign, so the argument is the plain
			// number: formatting the English text with 25 gives "25% chance to enflame", while the
			// French, German and Spanish texts put a space before the sign, giving "25 % de chance
			// d'enflammer".
			Rows.Add( new TextItemsDescriptionRow(
				"STR_ChanceToBurn"
				,"{0}% chance to enflame"
				,"{0} % de chance d'enflammer"
				,"{0}% possibilità di incendio"
				,"{0} % Chance auf Entflammen"
				,"{0} % de probabilidad de prender fuego"
				,"{0}% de chance de inflamar"
				,"{0}% шанс на воспламенение"
				,"{0}% 几率导致灼烧"
				,"{0}% 機率導致灼燒"
				,"{0}% na podpalenie"
				)
			);
			
			// Position 7. Same layout as position 6: one {0} followed by a percent sign, e.g. 10
			// gives "10% chance to freeze".
			Rows.Add( new TextItemsDescriptionRow(
				"STR_ChanceToFreeze"
				,"{0}% chance to freeze"
				,"{0} % de chance de geler"
				,"{0}% possibilità di congelamento"
				,"{0} % Chance auf Gefrieren"
				,"{0} % de probabilidad de congelación"
				,"{0}% de chance de congelar"
				,"{0}% шанс заморозить"
				,"{0}% 几率导致冻结"
				,"{0}% 機率導致凍結"
				,"{0}% na zamrożenie"
				)
			);
			
			// Position 8. Same layout as positions 6 and 7; the three chance rows differ only in
			// the status effect they name.
			Rows.Add( new TextItemsDescriptionRow(
				"STR_ChanceToShock"
				,"{0}% chance to shock"
				,"{0} % de chance d'étourdir"
				,"{0}% possibilità di scossa"
				,"{0} % Chance auf Schock"
				,"{0} % de probabilidad de causar conmoción"
				,"{0}% de chance de eletrocutar"
				,"{0}% шанс оглушить"
				,"{0}% 几率导致麻痹"
				,"{0}% 機率導致麻痺"
				,"{0}% na porażenie"
				)
			);
			
			// Position 9. No format items in any column, so passing it through string.Format with
			// any arguments returns the text unchanged.
			Rows.Add( new TextItemsDescriptionRow(
				"STR_coins"
				,"Currency of Fahrul. Each coin worth its weight in gold."
				,"La monnaie de Fahrul. Chaque pièce vaut son pesant d'or."
				,"La moneta di Fahrul. Ogni moneta vale tanto oro quanto pesa."
				,"Währung von Fahrul. Jede Münze ist ihr Gewicht in Gold wert."
				,"Moneda de Fahrul. Cada moneda vale su peso en oro."
				,"Moeda de Fahrul. Cada moeda vale seu peso em ouro."
				,"Деньги Фарула. Каждая монета ценится на вес золота."
				,"纯金铸造的法汝货币，沉甸甸的重量证明其价值不菲。"
				,"純金鑄造的法汝貨幣，沉甸甸的重量證明其價值不菲。"
				,"Fahrulska waluta. Każda moneta jest warta swojej wagi w złocie."
				)
			);
			
			// Position 10. A short label with no format items, in a different style from the
			// sentence-length descriptions around it.
			Rows.Add( new TextItemsDescriptionRow(
				"STR_CombatOnly"
				,"Combat use only"
				,"Uniquement pour utilisation au combat"
				,"Solo per uso in combattimento"
				,"Nur für den Kampf"
				,"Solo en combates"
				,"Uso apenas em combate"
				,"Только для использования в бою"
				,"仅战斗使用"
				,"僅戰鬥使用"
				,"Do użycia tylko w walce"
				)
			);
			
			// Position 11. No format items; plain descriptive text in every column.
			Rows.Add( new TextItemsDescriptionRow(
				"STR_conCarnivalTicket"
				,"This will grant one person access into the Dark Carnival"
				,"Ceci donnera l'accès à une personne à la Foire des ténèbres"
				,"Permette l'accesso al Carnevale Oscuro a una persona"
				,"Das garantiert einer Person Zugang zum Dunklen Jahrmarkt."
				,"Garantiza el acceso a la Feria oscura a una persona"
				,"Concederá a uma pessoa o acesso à Feira Sombria."
				,"Позволяет одному человеку попасть на Темный карнавал"
				,"进入黑暗嘉年华的入场券"
				,"進入黑暗嘉年華的入場券"
				,"Zapewnia wstęp na Mroczny Festyn dla jednej osoby"
				)
			);
			
			// Position 12. One {0} per column for a count of turns; the Polish text moves {0} to
			// the end of the sentence after a colon, so the argument appears last there, e.g. 3
			// gives "...o dodatkowe tury: 3".
			Rows.Add( new TextItemsDescriptionRow(
				"STR_conCausticInk"
				,"Use of this liquid will keep the Kraken at bay for +{0} turns"
				,"Utilisez ce liquide pour tenir le Kraken éloigné pendant {0} tours"
				,"Questo liquido terrà il Kraken a bada per +{0} turni"
				,"Das Benutzen dieser Flüssigkeit wird den Kraken für +{0} Züge im Zaum halten"
				,"El uso de este líquido mantendrá a raya al Kraken durante +{0} turnos"
				,"O uso deste líquido espantará o Kraken por +{0} turnos."
				,"С помощью этой жидкости можно удерживать кракена в бухте в течение +{0} ходов"
				,"使用这种液体会使海怪在 +{0} 回合内困于海湾中"
				,"使用這種液體會使海怪在 +{0} 回合內困於海灣中"
				,"Użycie tego płynu przedłuży ochronę przed Krakenem o dodatkowe tury: {0}"
				)
			);
			
			// Position 13. The whitespace before the German string sits outside the quotes, so it
			// changes neither the string nor the argument order; it is still the fourth text
			// column.
			Rows.Add( new TextItemsDescriptionRow(
				"STR_conChaosRelic"
				,"Using this relic will fully heal the entire party but increase Chaos."
				,"Utiliser cette relique soigne le groupe, mais augmente le Chaos."
				,"Questa reliquia guarirà completamente l'intero gruppo, ma farà aumentare il Caos."
				,	"Dieses Relikt heilt die gesamte Gruppe, aber erhöht Chaos."
				,"Esta reliquia sanará por completo a todo el grupo pero aumenta el Caos."
				,"Use esta relíquia para curar totalmente todo o grupo, o que, por sua vez, aumenta o caos."
				,"Эта святыня позволяет вылечить всю группу, однако она увеличивает уровень Хаоса."
				,"使用这个遗物将使整个队伍完全恢复，但是会增加混沌。"
				,"使用這個遺物將使整個隊伍完全恢復，但是會增加混沌。"
				,"Użycie tej relikwii całkowicie wyleczy drużynę, ale zwiększy poziom Chaosu."
				)
			);
			
			// Position 14. One {0} per column for the hit points restored; formatting the English
			// text with 50 gives "...this cookie will replenish +50 HP".
			Rows.Add( new TextItemsDescriptionRow(
				"STR_conCookie"
				,"Delicious and nutritious, this cookie will replenish +{0} HP"
				,"Délicieux et nutritif, ce gâteau vous rendra {0} PV"
				,"Gustoso e nutriente, questo biscotto ripristina +{0} PS."
				,"Dieser leckere und nahrhafte Keks heilt +{0} LP"
				,"Esta deliciosa y nutritiva galleta restaura +{0} de PS"
				,"Delicioso e nutritivo, este biscoito recuperará +{0} de PV."
				,"Это вкусное и питательное печенье пополняет ОЖ на +{0}"
				,"这块美味又营养的饼干能够恢复 +{0} 生命值"
				,"這塊美味又營養的餅乾能夠恢復 +{0} 生命值"
				,"Smaczne i pożywne, to ciasto przywróci {0} pkt. zdrowia."
				)
			);
			
			// Position 15. No format items; a longer flavour text in every column.
			Rows.Add( new TextItemsDescriptionRow(
				"STR_conCurePotion"
				,"Inititally created as a powerful antidote to cure all ailments, this sugary beverage is now consumed just for the taste."
				,"Créée à l'origine comme antidote puissant pour guérir toutes les afflictions, cette boisson sucrée est désormais simplement bue pour son goût."
				,"Creata inizialmente come potente antidoto per tutte le anomalie, questa bevanda zuccherata viene ora consumata solo per il suo sapore."
				,"Ursprünglich wurde dieses süße Getränk als potentes Gegenmittel gegen alle Leiden entwickelt, heute wird es aber nur noch des Geschmacks wegen getrunken."
				,"Esta bebida azucarada era inicialmente un poderoso antídoto para curar todas las aflicciones, pero ahora también se toma por su sabor."
				,"Criada inicialmente como um antídoto potente para curar todos os males, essa bebida açucarada agora é consumida pelo seu sabor."
				,"Этот сладкий напиток изначально создавался в качестве мощного средства от всех недугов, а теперь его пьют только из-за вкуса."
				,"这是一种最初为了治愈所有的疾病所研发的强有力解毒剂，可是现在只是作为一种甜饮料被大众消费着。"
				,"這是一種最初為了治愈所有的疾病所研發的強有力解毒劑，可是現在只是作為一種甜飲料被大眾消費著。"
				,"Ten słodki napój najpierw był potężnym antidotum na wszystkie dolegliwości, a teraz pije się go dla smaku."
				)
			);
			
			// Position 16. {0} is written between "+" and "%", so the argument is a bare number:
			// 20 gives "+20%" in the English text and "+20 %" in the French and German texts.
			Rows.Add( new TextItemsDescriptionRow(
				"STR_conFahrulMule"
				,"Drinking this mysterious concoction will temporarily boost attack damage by +{0}%."
				,"Buvez cette mystérieuse concoction pour augmenter temporairement vos dégâts d'attaque de +{0} %."
				,"Bevendo questo misterioso intruglio, i danni attacco saranno temporaneamente incrementati di +{0}%."
				,"Trink dieses mysteriöse Gebräu und dein Angriffsschaden erhöht sich vorübergehend um +{0} %."
				,"Beber este misterioso brebaje mejorará temporalmente el daño de tus ataques en +{0}%."
				,"Beber esta misteriosa mistura aumentará temporariamente a o dano de ataque em +{0}%."
				,"Выпейте эту загадочную смесь, чтобы урон от ваших атак временно возрос на +{0}%."
				,"喝下这种神秘的调和品将会暂时让战斗伤害提高+{0}%!"
				,"喝下這種神秘的調和品將會暫時讓戰鬥傷害提高+{0}%!"
				,"Wypicie tej tajemniczej mikstury tymczasowo zwiększy zadawane obrażenia o {0}%."
				)
			);
			
			// Position 17. No format items.
			Rows.Add( new TextItemsDescriptionRow(
				"STR_conFairyDust"
				,"Use to attract enemies in combat for a short time"
				,"À utiliser pour attirer les ennemis au combat pendant une courte durée"
				,"Può essere usata per attirare i nemici e combatterli per un breve lasso di tempo"
				,"Benutze das, um Feinde in der Schlacht für kurze Zeit anzulocken"
				,"Úsalo para atraer a los enemigos al combate durante un periodo corto de tiempo"
				,"Use para atrair inimigos em combate por um curto período."
				,"Ненадолго привлечет врагов в бою."
				,"用于在战斗中短时间内吸引敌人"
				,"用於在戰鬥中短時間內吸引敵人"
				,"Używany do chwilowego zwabiania wrogów w trakcie walki."
				)
			);
			
			// Position 18. No format items.
			Rows.Add( new TextItemsDescriptionRow(
				"STR_conGildedCoupon"
				,"These ornate coupons are redeemable through-out Fahrul for goods and services"
				,"Ces coupons décorés peuvent être échangés dans tout Fahrul contre des biens et des services"
				,"Questi coupon decorati sono spendibili in tutta Fahrul in cambio di beni e servizi"
				,"Diese dekorierten Coupons können in ganz Fahrul gegen Güter und Dienste eingelöst werden."
				,"Estos cupones decorados pueden canjearse por todo Fahrul a cambio de bienes y servicios"
				,"Estes cupons adornados valem mercadorias e serviços em Fahrul."
				,"Эти узорчатые купоны можно обменивать на товары и услуги по всему Фарулу."
				,"这些华丽的优惠券可以拿来兑换一些法汝的商品和服务"
				,"這些華麗的優惠券可以拿來兌換一些法汝的商品和服務"
				,"Te zdobione kupony można wymieniać na dobra i usługi w całym Fahrulu."
				)
			);
			
			// Position 19. No format items.
			Rows.Add( new TextItemsDescriptionRow(
				"STR_conGolfwaxit"
				,"Crushing this glowing orb will disarm any traps in the immediate vicinity."
				,"Écrasez cet orbe rayonnant pour désactiver les pièges à proximité."
				,"Frantumando questa sfera brillante, ogni trappola nelle vicinanze verrà neutralizzata."
				,"Zerstöre diese leuchtende Kugel und entschärfe somit jede Falle in der unmittelbaren Umgebung."
				,"Aplastando este orbe brillante se desmantelarán las trampas de la zona."
				,"Esmague este orbe brilhante para desarmar todas as armadilhas próximas."
				,"Разбейте эту сияющую сферу, чтобы обезвредить все ближайшие ловушки."
				,"粉碎这个发光的球体将会解除附近的所有陷阱。"
				,"粉碎這個發光的球體將會解除附近的所有陷阱。"
				,"Zgniecenie tej świecącej kuli rozbroi wszystkie pułapki w pobliżu."
				)
			);
			
			// Position 20. No format items.
			Rows.Add( new TextItemsDescriptionRow(
				"STR_conLockpicks"
				,"Necessary tools for opening most locks"
				,"Outils nécessaires pour ouvrir la plupart des cadenas"
				,"Arnesi necessari per aprire la maggior parte delle serrature"
				,"Benötigte Werkzeuge, um die meisten Schlösser zu öffnen"
				,"Herramientas necesarias para abrir la mayoría de cerrojos"
				,"Ferramentas necessárias para abrir a maioria das fechaduras."
				,"Инструменты, которые могут открыть почти любой замок"
				,"用于打开大多数锁的必要工具"
				,"用於打開大多數鎖的必要工具"
				,"Narzędzia konieczne do otwarcia większości zamków."
				)
			);
			
			// Position 21. Every column here is identical to the row at position 22, so code that
			// shows only this text cannot tell the two items apart; the difference must come from
			// the key or from other data.
			Rows.Add( new TextItemsDescriptionRow(
				"STR_conMead"
				,"Consuming this drink temporarily numbs pain and fully negates all damage from the next attack."
				,"Consommer cette boisson rend temporairement insensible à la douleur et annule tous les dégâts de la prochaine attaque."
				,"Il consumo di questa bevanda riduce temporaneamente il dolore e annulla tutti i danni del prossimo attacco."
				,"Dieses Getränk lindert vorübergehend Schmerzen und negiert den kompletten Schaden des nächsten Angriffs."
				,"Consumir esta bebida alivia el dolor de forma temporal y niega completamente el daño del próximo ataque."
				,"Consumir esta bebida aliviará a dor temporariamente e negará todo o dano do próximo ataque."
				,"Выпивший этот напиток временно теряет чувствительность к боли и не получает урона от следующей атаки."
				,"喝下该饮品就能暂时忘却痛苦，完全抵消下次攻击受到的所有伤害。"
				,"喝下該飲品就能暫時忘卻痛苦，完全抵消下次攻擊受到的所有傷害。"
				,"Wypicie tego napoju chwilowo zagłusza ból i całkowicie neguje wszystkie obrażenia, jakie zada kolejny atak."
				)
			);
			
			// Position 22. Same texts as position 21, column for column.
			Rows.Add( new TextItemsDescriptionRow(
				"STR_conMeadPoison"
				,"Consuming this drink temporarily numbs pain and fully negates all damage from the next attack."
				,"Consommer cette boisson rend temporairement insensible à la douleur et annule tous les dégâts de la prochaine attaque."
				,"Il consumo di questa bevanda riduce temporaneamente il dolore e annulla tutti i danni del prossimo attacco."
				,"Dieses Getränk lindert vorübergehend Schmerzen und negiert den kompletten Schaden des nächsten Angriffs."
				,"Consumir esta bebida alivia el dolor de forma temporal y niega completamente el daño del próximo ataque."
				,"Consumir esta bebida aliviará a dor temporariamente e negará todo o dano do próximo ataque."
				,"Выпивший этот напиток временно теряет чувствительность к боли и не получает урона от следующей атаки."
				,"喝下该饮品就能暂时忘却痛苦，完全抵消下次攻击受到的所有伤害。"
				,"喝下該飲品就能暫時忘卻痛苦，完全抵消下次攻擊受到的所有傷害。"
				,"Wypicie tego napoju chwilowo zagłusza ból i całkowicie neguje wszystkie obrażenia, jakie zada kolejny atak."
				)
			);
			
			// Position 23. No format items.
			Rows.Add( new TextItemsDescriptionRow(
				"STR_conMirror"
				,"An enchanted mirror used to reflect combat damage"
				,"Un miroir enchanté capable de renvoyer les dégâts au combat"
				,"Uno specchio incantato usato per riflettere i danni in combattimento"
				,"Ein verzauberter Spiegel, der Kampfschaden reflektiert"
				,"Un espejo encantado que se usa para reflejar el daño en combate"
				,"Espelho encantado usado para refletir dano de combate."
				,"Зачарованное зеркало, которое отражает урон в бою"
				,"用来反射战斗伤害的魔术镜"
				,"用來反射戰鬥傷害的魔術鏡"
				,"Zaczarowane lustro używane do odbijania obrażeń w walce."
				)
			);
			
			// Position 24. The row at position 25 repeats these texts except in the English and
			// Polish columns, where the wording changes from "perfectly safe" to "usually safe".
			Rows.Add( new TextItemsDescriptionRow(
				"STR_conMushroom"
				,"Not to be mistaken with their poisonous counterparts, cave mushrooms are perfectly safe and have the ability to stave off death when consumed."
				,"À ne pas confondre avec leurs équivalents vénéneux, les Champignons de grotte sont sans danger et ont la capacité de conjurer la mort quand ils sont consommés."
				,"Da non confondere con la loro controparte velenosa, questi funghi delle caverne sono totalmente sicuri e, quando consumati, sono in grado di salvare dalla morte."
				,"Nicht zu verwechseln mit ihren giftigen Gegenstücken, sind Höhlenpilze vollkommen sicher und haben die Fähigkeit, beim Verzehr den Tod abzuwehren."
				,"Las setas de la cueva son totalmente seguras y tienen la capacidad de prevenir la muerte al ser consumidas; no deben confundirse con sus equivalentes venenosas."
				,"Diferente dos seus semelhantes venenosos, os cogumelos da caverna são perfeitamente seguros e, quando ingeridos, têm a capacidade de postergar a morte."
				,"Пещерные грибы не следует путать с их ядовитыми родственниками: первые абсолютно безопасны и защищают от смерти, если их съесть."
				,"不要将它们与有毒的同类相混淆，洞穴蘑菇是绝对安全的，并且使用后能够抵御死亡。"
				,"不要將它們與有毒的同類相混淆，洞穴蘑菇是絕對安全的，並且使用後能夠抵禦死亡。"
				,"W przeciwieństwie do swoich trujących kuzynów, grzyby jaskiniowe są całkowicie niegroźne, a ich spożycie może powstrzymać śmierć."
				)
			);
			
			// Position 25. Differs from position 24 only in the English and Polish columns; the
			// other eight columns are copies of that row.
			Rows.Add( new TextItemsDescriptionRow(
				"STR_conMushroomPoison"
				,"Not to be mistaken with their poisonous counterparts, cave mushrooms are usually safe and have the ability to stave off death when consumed."
				,"À ne pas confondre avec leurs équivalents vénéneux, les Champignons de grotte sont sans danger et ont la capacité de conjurer la mort quand ils sont consommés."
				,"Da non confondere con la loro controparte velenosa, questi funghi delle caverne sono totalmente sicuri e, quando consumati, sono in grado di salvare dalla morte."
				,"Nicht zu verwechseln mit ihren giftigen Gegenstücken, sind Höhlenpilze vollkommen sicher und haben die Fähigkeit, beim Verzehr den Tod abzuwehren."
				,"Las setas de la cueva son totalmente seguras y tienen la capacidad de prevenir la muerte al ser consumidas; no deben confundirse con sus equivalentes venenosas."
				,"Diferente dos seus semelhantes venenosos, os cogumelos da caverna são perfeitamente seguros e, quando ingeridos, têm a capacidade de postergar a morte."
				,"Пещерные грибы не следует путать с их ядовитыми родственниками: первые абсолютно безопасны и защищают от смерти, если их съесть."
				,"不要将它们与有毒的同类相混淆，洞穴蘑菇是绝对安全的，并且使用后能够抵御死亡。"
				,"不要將它們與有毒的同類相混淆，洞穴蘑菇是絕對安全的，並且使用後能夠抵禦死亡。"
				,"W przeciwieństwie do swoich trujących kuzynów, grzyby jaskiniowe są zazwyczaj niegroźne, a ich spożycie może powstrzymać śmierć."
				)
			);
			
			// Position 26. A separate key and a different text from STR_prismaticFish at position
			// 60; the two rows are not interchangeable.
			Rows.Add( new TextItemsDescriptionRow(
				"STR_conPrismaticFish"
				,"This beautiful prismatic fish is certainly of great value to someone."
				,"Ce superbe poisson prismatique a forcément de la valeur pour quelqu'un."
				,"Questo splendido pesce prismatico ha di certo un grande valore per qualcuno."
				,"Dieser schöne Spektralfisch ist gewiss für jemanden besonders wertvoll."
				,"Seguro que este bonito pez prismático es de gran valor para alguien."
				,"Este belo peixe prismático certamente vale muito para alguém."
				,"Эта прекрасная рыба-призма очень кому-то нужна."
				,"应该有人会对这条美丽的棱鱼出一个好价格。"
				,"應該有人會對這條美麗的棱魚出一個好價格。"
				,"Ktoś na pewno uzna tę pryzmatyczną rybę za drogocenną."
				)
			);
			
			// Position 27. One {0} per column, but the surrounding literal text differs by
			// language: the English text reads "by {0}." while the Spanish, Portuguese and Russian
			// texts read "+{0}%", so an argument of 10 renders as "by 10." in English and "+10%"
			// in Spanish.
			Rows.Add( new TextItemsDescriptionRow(
				"STR_conRootsworth"
				,"Drinking this delicious tea temporarily increases combat speed by {0}."
				,"Buvez ce thé délicieux pour augmenter temporairement votre vitesse d'attaque de {0}."
				,"Bevendo questo delizioso tè, la tua velocità di combattimento sarà temporaneamente incrementata di {0}."
				,"Dieser köstliche Tee erhöht die Kampfgeschwindigkeit vorübergehend um {0}."
				,"Beber este delicioso té aumenta temporalmente la velocidad de combate en +{0}%."
				,"Beber este chá delicioso aumenta temporariamente a velocidade do combate em +{0}%."
				,"Выпейте этот чудесный чай, и ваша скорость боя увеличится на +{0}%."
				,"喝下该美味的茶就能暂时让战斗速度提高{0} 。"
				,"喝下該美味的茶就能暫時讓戰鬥速度提高{0} 。"
				,"Wypicie tej pysznej herbaty tymczasowo zwiększa prędkość w walce o {0}."
				)
			);
			
			// Position 28. Several columns end with "\n", so the formatted text ends in a line
			// break in those languages; the Polish text also has a "\n" inside the sentence.
			Rows.Add( new TextItemsDescriptionRow(
				"STR_conTinderbox"
				,"Use to create a camp at which all party members may heal and regain focus\n"
				,"À utiliser pour créer un campement où tous les membres du groupe pourront regagner leurs points de vie et de concentration"
				,"Si può utilizzare per creare un accampamento dove tutti i membri del gruppo possono curarsi e ripristinare la propria concentrazione\n"
				,"Benutze das, um ein Lager zu schaffen, in dem alle Gruppenmitglieder geheilt werden und Fokus wiedererlangen können.\n"
				,"Crea un área en la que todos los miembros del grupo pueden curarse y recuperar Concentración\n"
				,"Use para criar um acampamento onde todos os membros do grupo possam se curar e recuperar o foco.\n"
				,"С его помощью можно развернуть лагерь, где вся группа вылечится и восстановит очки фокуса\n"
				,"扎营的必要工具，扎营可以让队伍所有成员短暂休息以恢复生命值和专注。"
				,"紮營的必要工具，紮營可以讓隊伍所有成員短暫休息以恢復生命值和專注。"
				,"Użyj jej zawartości, żeby rozbić obóz,\nw którym wszyscy członkowie drużyny mogą się uleczyć i odzyskać skupienie.\n"
				)
			);
			
			// Position 29. No format items.
			Rows.Add( new TextItemsDescriptionRow(
				"STR_conTreasureMap"
				,"This old map seems to point out the location of hidden treasure"
				,"Cette vieille carte semble indiquer l'emplacement d'un trésor caché"
				,"Questa antica mappa sembra indicare la posizione di un tesoro nascosto"
				,"Diese alte Karte scheint auf den Standort eines versteckten Schatzes hinzudeuten."
				,"Este antiguo mapa parece señalar la localización de un tesoro escondido"
				,"Este velho mapa parece mostrar a localização de um tesouro escondido."
				,"Похоже, на этой старой карте указан путь к сокровищу"
				,"这张旧地图似乎指出了隐藏宝藏的位置"
				,"這張舊地圖似乎指出了隱藏寶藏的位置"
				,"Ta stara mapa chyba prowadzi do ukrytego skarbu."
				)
			);
			
			// Position 30. A short effect label; the two Chinese columns hold the same characters
			// here.
			Rows.Add( new TextItemsDescriptionRow(
				"STR_CureAilments"
				,"Cures all ailments"
				,"Guérit toutes les afflictions"
				,"Cura tutte le anomalie"
				,"Kuriert alle Leiden"
				,"Cura todas las aflicciones"
				,"Remove todas as penalidades"
				,"Исцеляет все недуги"
				,"治愈所有疾病"
				,"治愈所有疾病"
				,"Leczy wszystkie dolegliwości."
				)
			);
			
			// Position 31. One {0} per column with a literal "+" before it in most columns; 40
			// gives "Deals +40 direct damage".
			Rows.Add( new TextItemsDescriptionRow(
				"STR_DirectDmg"
				,"Deals +{0} direct damage"
				,"Inflige +{0} de dégâts directs"
				,"Infligge +{0} danni diretti"
				,"Fügt +{0} direkten Schaden zu"
				,"Inflige +{0} de daño directo"
				,"Causa +{0} de dano direto"
				,"Наносит +{0} прямого урона"
				,"造成 +{0} 的直接伤害"
				,"造成 +{0} 的直接傷害"
				,"Zadaje {0} pkt. bezpośrednich obrażeń."
				)
			);
			
			// Position 32. This row and the rows at 33, 34, 35, 36, 38 and 39 share identical
			// texts; the row at 37 is the only key row in this run with its own wording.
			Rows.Add( new TextItemsDescriptionRow(
				"STR_DungeonCavekey"
				,"This key will unlock a passageway to the Underworld"
				,"Cette clé ouvrira un passage vers les Enfers"
				,"Questa chiave aprirà un passaggio per il Mondo Sotterraneo"
				,"Dieser Schlüssel wird einen Gang zur Unterwelt freischalten"
				,"Esta llave desbloquea un pasadizo al inframundo"
				,"Esta chave abrirá uma passagem para o subterrâneo"
				,"Этот ключ откроет проход в подземный мир"
				,"这把钥匙将打开通往地下世界的通道"
				,"這把鑰匙將打開通往地下世界的通道"
				,"Ten klucz otworzy wejście do Podziemi"
				)
			);
			
			// Position 33. Same texts as position 32.
			Rows.Add( new TextItemsDescriptionRow(
				"STR_DungeonCellarkey"
				,"This key will unlock a passageway to the Underworld"
				,"Cette clé ouvrira un passage vers les Enfers"
				,"Questa chiave aprirà un passaggio per il Mondo Sotterraneo"
				,"Dieser Schlüssel wird einen Gang zur Unterwelt freischalten"
				,"Esta llave desbloquea un pasadizo al inframundo"
				,"Esta chave abrirá uma passagem para o subterrâneo"
				,"Этот ключ откроет проход в подземный мир"
				,"这把钥匙将打开通往地下世界的通道"
				,"這把鑰匙將打開通往地下世界的通道"
				,"Ten klucz otworzy wejście do Podziemi"
				)
			);
			
			// Position 34. Same texts as position 32.
			Rows.Add( new TextItemsDescriptionRow(
				"STR_DungeonFortresskey"
				,"This key will unlock a passageway to the Underworld"
				,"Cette clé ouvrira un passage vers les Enfers"
				,"Questa chiave aprirà un passaggio per il Mondo Sotterraneo"
				,"Dieser Schlüssel wird einen Gang zur Unterwelt freischalten"
				,"Esta llave desbloquea un pasadizo al inframundo"
				,"Esta chave abrirá uma passagem para o subterrâneo"
				,"Этот ключ откроет проход в подземный мир"
				,"这把钥匙将打开通往地下世界的通道"
				,"這把鑰匙將打開通往地下世界的通道"
				,"Ten klucz otworzy wejście do Podziemi"
				)
			);
			
			// Position 35. Same texts as position 32.
			Rows.Add( new TextItemsDescriptionRow(
				"STR_DungeonHarazuelkey"
				,"This key will unlock a passageway to the Underworld"
				,"Cette clé ouvrira un passage vers les Enfers"
				,"Questa chiave aprirà un passaggio per il Mondo Sotterraneo"
				,"Dieser Schlüssel wird einen Gang zur Unterwelt freischalten"
				,"Esta llave desbloquea un pasadizo al inframundo"
				,"Esta chave abrirá uma passagem para o subterrâneo"
				,"Этот ключ откроет проход в подземный мир"
				,"这把钥匙将打开通往地下世界的通道"
				,"這把鑰匙將打開通往地下世界的通道"
				,"Ten klucz otworzy wejście do Podziemi"
				)
			);
			
			// Position 36. Same texts as position 32.
			Rows.Add( new TextItemsDescriptionRow(
				"STR_DungeonMazekey"
				,"This key will unlock a passageway to the Underworld"
				,"Cette clé ouvrira un passage vers les Enfers"
				,"Questa chiave aprirà un passaggio per il Mondo Sotterraneo"
				,"Dieser Schlüssel wird einen Gang zur Unterwelt freischalten"
				,"Esta llave desbloquea un pasadizo al inframundo"
				,"Esta chave abrirá uma passagem para o subterrâneo"
				,"Этот ключ откроет проход в подземный мир"
				,"这把钥匙将打开通往地下世界的通道"
				,"這把鑰匙將打開通往地下世界的通道"
				,"Ten klucz otworzy wejście do Podziemi"
				)
			);
			
			// Position 37. Unlike its neighbours, this key row has its own wording and is in the
			// past tense, describing a passage already opened.
			Rows.Add( new TextItemsDescriptionRow(
				"STR_DungeonMinekey"
				,"This mysterious key has unlocked the passage to the underworld through the Glittering Mines"
				,"Cette clé mystérieuse a ouvert un passage vers les Enfers dans les Mines scintillantes"
				,"Questa chiave misteriosa ha aperto il passaggio per il mondo sotterraneo attraverso le Miniere scintillanti"
				,"Dieser mysteriöse Schlüssel hat den Gang zur Unterwelt durch die Glitzernden Stollen freigeschaltet."
				,"Esta misteriosa llave ha desbloqueado el pasadizo al inframundo a través de las Minas rutilantes"
				,"Esta chave misteriosa abriu a passagem para o subterrâneo pelas Minas Brilhantes."
				,"Этот таинственный ключ открыл проход в подземный мир через сверкающие шахты"
				,"有了这把神秘的钥匙就可以深入闪金矿井进入地下世界"
				,"有了這把神秘的鑰匙就可以深入閃金礦井進入地下世界"
				,"Ten tajemniczy klucz otworzył przejście do podziemi w Migocących Kopalniach"
				)
			);
			
			// Position 38. Same texts as position 32.
			Rows.Add( new TextItemsDescriptionRow(
				"STR_DungeonTemplekey"
				,"This key will unlock a passageway to the Underworld"
				,"Cette clé ouvrira un passage vers les Enfers"
				,"Questa chiave aprirà un passaggio per il Mondo Sotterraneo"
				,"Dieser Schlüssel wird einen Gang zur Unterwelt freischalten"
				,"Esta llave desbloquea un pasadizo al inframundo"
				,"Esta chave abrirá uma passagem para o subterrâneo"
				,"Этот ключ откроет проход в подземный мир"
				,"这把钥匙将打开通往地下世界的通道"
				,"這把鑰匙將打開通往地下世界的通道"
				,"Ten klucz otworzy wejście do Podziemi"
				)
			);
			
			// Position 39. Same texts as position 32; the last of the eight key rows at positions
			// 32 to 39.
			Rows.Add( new TextItemsDescriptionRow(
				"STR_DungeonTombkey"
				,"This key will unlock a passageway to the Underworld"
				,"Cette clé ouvrira un passage vers les Enfers"
				,"Questa chiave aprirà un passaggio per il Mondo Sotterraneo"
				,"Dieser Schlüssel wird einen Gang zur Unterwelt freischalten"
				,"Esta llave desbloquea un pasadizo al inframundo"
				,"Esta chave abrirá uma passagem para o subterrâneo"
				,"Этот ключ откроет проход в подземный мир"
				,"这把钥匙将打开通往地下世界的通道"
				,"這把鑰匙將打開通往地下世界的通道"
				,"Ten klucz otworzy wejście do Podziemi"
				)
			);
			
			// Position 40. Most columns end with a trailing space, but the Traditional Chinese
			// text does not, so the lengths of otherwise parallel strings differ by one character.
			Rows.Add( new TextItemsDescriptionRow(
				"STR_fourleafclover"
				,"These rare charms have been known to bring good luck. "
				,"On raconte que ces breloques rares portent chance. "
				,"Questi rari quadrifogli sono noti per portare fortuna. "
				,"Diese seltenen Amulette sind dafür bekannt, viel Glück zu bringen. "
				,"Se dice que estos amuletos únicos dan buena suerte. "
				,"Estes amuletos raros são conhecidos por trazer boa sorte. "
				,"Говорят, что эти редкие чары приносят удачу. "
				,"大家都知道这些稀有的小饰物能带来好运气。 "
				,"大家都知道這些稀有的小飾物能帶來好運氣。"
				,"Ta rzadka roślina przynosi szczęście. "
				)
			);
			
			// Position 41. No format items.
			Rows.Add( new TextItemsDescriptionRow(
				"STR_goldNugget"
				,"Surely this would fetch a fair price at the market."
				,"On pourrait sûrement en tirer un bon prix sur le marché."
				,"Con questo si può senz'altro incassare un bel gruzzolo al mercato."
				,"Das würde auf dem Markt sicher einen netten Preis erzielen."
				,"Seguro que esto se vendería por una buena cantidad en el mercado."
				,"Certamente isto renderia uma boa grana no mercado."
				,"За это на рынке наверняка неплохо заплатят."
				,"这东西在市场上一定能卖个好价钱。"
				,"這東西在市場上一定能賣個好價錢。"
				,"Na rynku na pewno ktoś za niego sowicie zapłaci."
				)
			);
			
			// Position 42. No format items.
			Rows.Add( new TextItemsDescriptionRow(
				"STR_helmetGoldCrown"
				,"Surely this once adorned a great King."
				,"Elle ornait sûrement le crâne d'un grand roi de naguère."
				,"Un tempo, questa corona adornava di certo il capo di un grande re."
				,"Sicher schmückte diese einst einen großen König."
				,"Esta tuvo que pertenecer a algún gran rey."
				,"Este certamente adornou um grande rei."
				,"Когда-то украшала великого короля древности."
				,"想都不用想就知道这是曾经的国王戴过的。"
				,"想都不用想就知道這是曾經的國王戴過的。"
				,"Na pewno kiedyś zdobiła głowę wielkiego króla."
				)
			);
			
			// Position 43. The only row here with two format items, {0} for movement and {1} for
			// speed; string.Format needs at least two arguments, and formatting with only one
			// throws FormatException on reaching {1}. With 2 and 5 the English text reads "...gain
			// +2 Movement. Use it during combat to gain +5 Speed".
			Rows.Add( new TextItemsDescriptionRow(
				"STR_herbAction1"
				,"Use this herb while traveling to gain +{0} Movement. Use it during combat to gain +{1} Speed"
				,"Utilisez cette herbe pendant vos voyages pour obtenir +{0} points de mouvement. Utilisez-la pendant le combat pour obtenir +{1} points de vitesse"
				,"Usa quest'erba durante il viaggio per ottenere +{0} Movimento. Usala durante il combattimento per ottenere +{1} Velocità"
				,"Benutze dieses Kraut auf Reisen, um +{0} Bewegung zu erhalten. Benutze es im Kampf, um +{1} Geschwindigkeit zu erhalten."
				,"Usa esta hierba mientras viajas para ganar +{0} de movimiento. Úsala en combate para ganar +{1} de velocidad"
				,"Use esta erva durante uma viagem para ganhar +{0} de movimento. Use-a durante o combate para ganhar {1} de velocidade"
				,"Эта трава поможет получить +{0} передвижения во время путешествия. Увеличивает скорость на +{1} во время битвы."
				,"在旅行时使用这种草药，可以获得 +{0} 移动点数。在战斗中使用可以获得 +{1} 敏捷"
				,"在旅行時使用這種草藥，可以獲得 +{0} 移動點數。在戰鬥中使用可以獲得 +{1} 敏捷"
				,"Użyj tego zioła w podróży, by zyskać +{0} pkt. ruchu. Użyj w trakcie walki, by zyskać {1} pkt. prędkości"
				)
			);
			
			// Position 44. No format items.
			Rows.Add( new TextItemsDescriptionRow(
				"STR_herbCowardsClover"
				,"Use this clover to immediately flee any combat, but skip your next turn"
				,"Consommez ce trèfle pour fuir immédiatement un combat et passer votre prochain tour."
				,"Consuma questo trifoglio per fuggire immediatamente da qualsiasi combattimento. Salterai il turno successivo."
				,"Verspeise diesen Klee, um sofort aus jedem Kampf zu fliehen, aber setze im nächsten Zug aus."
				,"Consume este trébol para huir inmediatamente de cualquier combate, pero perderás el siguiente turno."
				,"Consuma este trevo para fugir imediatamente de qualquer combate e pular seu próximo turno."
				,"Используйте этот клевер, чтобы избежать любой битвы. При этом придется пропустить свой ход."
				,"吃了这朵三叶草能立即逃离任何战斗，但会跳过你的下一回合。"
				,"吃了這朵三葉草能立即逃離任何戰鬥，但會跳過你的下一回合。"
				,"Dzięki tej koniczynie uciekniesz z każdej walki, ale stracisz przy tym kolejną turę."
				)
			);
			
			// Position 45. No format items.
			Rows.Add( new TextItemsDescriptionRow(
				"STR_herbDeadLotus"
				,"This plant will curse those who use it but also stave off death for a short time"
				,"Cette plante maudira ses utilisateurs mais peut également éloigner la mort pendant une courte durée"
				,"Questa pianta maledirà coloro che la utilizzano, ma impedirà la morte per un breve lasso di tempo"
				,"Diese Pflanze wird jene verfluchen, die sie benutzen, aber auch für kurze Zeit den Tod aufhalten."
				,"Esta planta maldecirá a aquellos que la usen, pero también mantendrá a raya a la muerte durante un tiempo"
				,"Esta planta amaldiçoará quem a usar, mas protelará a morte por um curto período."
				,"Тот, кто использует это растение, будет проклят, но ненадолго спасен от смерти"
				,"这种植物会诅咒那些使用它的人，但也会使你在短时间内抵御死亡。"
				,"這種植物會詛咒那些使用它的人，但也會使你在短時間內抵禦死亡。"
				,"Ta roślina rzuci klątwę na każdego użytkownika, ale potrafi powstrzymać na chwilę śmierć."
				)
			);
			
			// Position 46. No format items; describes a full heal with no number in the text.
			Rows.Add( new TextItemsDescriptionRow(
				"STR_herbFiresilk"
				,"Use this herb to be fully restored to perfect health"
				,"Utilisez cette herbe pour regagner toute votre vie"
				,"Usa quest’erba per un recupero totale della salute"
				,"Benutze dieses Kraut, um die Gesundheit vollständig wiederherzustellen"
				,"Usa esta hierba para restaurar por completo toda la salud"
				,"Use esta erva para restaurar sua vida por completo"
				,"Эта трава поможет полностью восстановить идеальное здоровье"
				,"使用这种草药可以完全恢复生命值"
				,"使用這種草藥可以完全恢復生命值"
				,"Użyj tego zioła, by wrócić do pełnego zdrowia."
				)
			);
			
			// Position 47. One {0} per column for the focus restored; 10 gives "Use this herb to
			// replenish +10 Focus".
			Rows.Add( new TextItemsDescriptionRow(
				"STR_herbFocus1"
				,"Use this herb to replenish +{0} Focus"
				,"Utilisez cette herbe pour récupérer +{0} points de concentration"
				,"Usa quest’erba per rigenerare +{0} Concentrazione"
				,"Benutze dieses Kraut, um +{0} Fokus wiederherzustellen"
				,"Usa esta hierba para reponer +{0} de concentración"
				,"Use esta erva para recuperar {0} de foco"
				,"Эта трава поможет пополнить фокус на +{0}"
				,"使用这种草药可以恢复 +{0} 专注值"
				,"使用這種草藥可以恢復 +{0} 專注值"
				,"Użyj tego zioła, by odzyskać {0} pkt. skupienia."
				)
			);
			
			// Position 48. Same shape as position 47 with hit points instead of focus; 25 gives
			// "...replenish +25 HP".
			Rows.Add( new TextItemsDescriptionRow(
				"STR_herbGodsbeard1"
				,"Use this herb to replenish +{0} HP"
				,"Utilisez cette herbe pour récupérer +{0} PV"
				,"Usa quest’erba per rigenerare +{0} PS"
				,"Benutze dieses Kraut, um +{0} LP wiederherzustellen"
				,"Usa esta hierba para reponer +{0} de PS"
				,"Use esta erva para recuperar {0} de PV"
				,"Эта трава поможет пополнить ОЖ на +{0}"
				,"使用这种草药可以恢复 +{0} 生命值"
				,"使用這種草藥可以恢復 +{0} 生命值"
				,"Użyj tego zioła, by odzyskać {0} pkt. zdrowia."
				)
			);
			
			// Position 49. The English and Polish texts end with "\n" while the other columns do
			// not, so only those two carry a trailing line break.
			Rows.Add( new TextItemsDescriptionRow(
				"STR_herbHagsBane"
				,"Use this herb to be relieved of all curses\n"
				,"Utilisez cette herbe pour faire disparaître toutes vos malédictions"
				,"Usa quest’erba per guarire da tutte le maledizioni"
				,"Benutze dieses Kraut, um von allen Flüchen befreit zu werden"
				,"Usa esta hierba para liberarte de todas las maldiciones"
				,"Use esta erva para se livrar de todas as maldições"
				,"Эта трава избавляет от всех проклятий"
				,"使用这种草药可以解除所有诅咒"
				,"使用這種草藥可以解除所有詛咒"
				,"Użyj tego zioła, by zdjąć z siebie wszystkie klątwy.\n"
				)
			);
			
			// Position 50. In most columns a "\n" splits the travel sentence from the combat
			// sentence, placing them on separate lines; the German text has no "\n" and stays on
			// one line. One {0} per column for the evasion bonus.
			Rows.Add( new TextItemsDescriptionRow(
				"STR_herbHermitgrass"
				,"Use this herb while traveling to become undetectable.\nUse it during combat to gain +{0} Evasion\n"
				,"Utilisez cette herbe pendant vos voyages pour devenir indétectable.\nUtilisez-la pendant le combat pour obtenir +{0} points d'esquive"
				,"Usa quest'erba durante il viaggio per non essere individuabile.\nUsala durante il combattimento per ottenere +{0} Elusione"
				,"Benutze dieses Kraut beim Reisen, um unauffindbar zu werden. Benutze es im Kampf, um +{0} Ausweichen zu erhalten"
				,"Usa esta hierba mientras viajas para ser indetectable.\nUsa esta hierba en combate para ganar +{0} de evasión"
				,"Use esta erva durante uma viagem para ficar indetectável.\nUse-a durante o combate para ganhar {0} de esquiva"
				,"Эта трава поможет стать невидимым во время путешествия.\nУвеличивает уклонение на +{0} во время битвы."
				,"在旅行时使用这种草药能让使用者无法被察觉。\n在战斗中使用可以获得 +{0} 闪避"
				,"在旅行時使用這種草藥能讓使用者無法被察覺。\n在戰鬥中使用可以獲得 +{0} 閃避"
				,"Użyj tego zioła w podróży, by stać się niewykrywalnym.\nUżyj w trakcie walki, by zyskać {0} pkt. unikania.\n"
				)
			);
			
			// Position 51. One {0} per column, but its place in the sentence varies: the English
			// text puts it before "poison", while the French and Portuguese texts put it at the
			// end, so the same number attaches to different words in different languages.
			Rows.Add( new TextItemsDescriptionRow(
				"STR_herbPanax1"
				,"Use this herb to cure {0} poison, bleeding, and all elemental effects"
				,"Utilisez cette herbe pour guérir le poison, les saignements et tous les effets élémentaires de {0}"
				,"Usa quest’erba per curare {0} Veleno, Sanguinamento e tutti gli effetti elementali"
				,"Benutze dieses Kraut, um {0} Gift, Blutung und alle Elementareffekte zu kurieren"
				,"Usa esta hierba para curar {0} de veneno, sangrado y todos los efectos elementales"
				,"Use esta erva para remover veneno, sangramento e todos os efeitos elementais de {0}"
				,"Эта трава исцеляет {0} отравления, кровотечения и все стихийные повреждения"
				,"使用这种草药可以治愈 {0} 中毒、流血和元素伤害带来的效果。"
				,"使用這種草藥可以治愈 {0} 中毒、流血和元素傷害帶來的效果。"
				,"Użyj tego zioła, by wyleczyć trucizny ({0}), krwawienie i wszystkie efekty żywiołowe."
				)
			);
			
			// Position 52. The 5 here is literal text, not a format item, so no argument changes
			// it; the English, German, Spanish, Chinese and Polish texts state 5, while the
			// French, Italian, Portuguese and Russian texts describe the loss without a number.
			Rows.Add( new TextItemsDescriptionRow(
				"STR_herbPurple"
				,"Using this herb will fully restore a character to perfect health but reduce Max HP by 5."
				,"Utiliser cette herbe permet de soigner complètement son utilisateur, mais réduit légèrement les PV max."
				,"Chi usa quest'erba otterrà un recupero totale, ma i suoi PS massimi saranno leggermente ridotti."
				,"Dieses Kraut stellt die Gesundheit eines Charakters vollständig wieder her, reduziert aber die max. LP um 5."
				,"Usar esta hierba restaurará por completo toda la vida, pero reduce los PS máximos en 5."
				,"Use esta erva para restaurar-se completamente, mas com uma redução do máximo de PV."
				,"Используйте эту траву, чтобы полностью вылечиться. Однако она слегка уменьшает макс. ОЖ."
				,"这种草药能够完全恢复使用者的生命值，但是会令其最大生命值减少5点。"
				,"這種草藥能夠完全恢復使用者的生命值，但是會令其最大生命值減少5點。"
				,"Użycie tego zioła przywróci postać do pełnego zdrowia, ale obniży maks. pkt. zdrowia o 5."
				)
			);
			
			// Position 53. One {0} per column for experience gained; 100 gives "Use this herb to
			// gain +100 XP".
			Rows.Add( new TextItemsDescriptionRow(
				"STR_herbXp1"
				,"Use this herb to gain +{0} XP"
				,"Utilisez cette herbe pour obtenir +{0} points d'EXP"
				,"Usa quest'erba per ottenere +{0} PE"
				,"Benutze dieses Kraut, um +{0} EP zu erhalten"
				,"Usa esta hierba para ganar +{0} de EXP"
				,"Use esta erva para ganhar {0} de EXP"
				,"Эта трава поможет получить +{0} ОЖ"
				,"使用这种草药可以获得 +{0} 经验值"
				,"使用這種草藥可以獲得 +{0} 經驗值"
				,"Użyj tego zioła, by zdobyć {0} PD."
				)
			);
			
			// Position 54. Most columns end with a trailing space; the two Chinese texts do not.
			Rows.Add( new TextItemsDescriptionRow(
				"STR_lockedRubbish"
				,"To the untrained eye this appears to be rubbish. Unlock items in the Lore Store to see their true value. "
				,"À première vue, ce sont des déchets. Débloquez des objets dans la Boutique du savoir pour découvrir leur véritable valeur. "
				,"A un occhio inesperto potrebbe sembrare spazzatura. Sblocca gli oggetti nel Negozio del Folklore per scoprire il loro vero valore. "
				,"Für das ungeübte Auge sieht das wie Abfall aus. Schalte Gegenstände im Wissensladen frei, um ihren wahren Wert zu sehen. "
				,"A simple vista, esto solo parece basura. Desbloquea objetos en la Tienda de Saber para conocer su verdadero valor. "
				,"Aos olhos leigos, isto pode parecer inútil. Para ver o verdadeiro valor, desbloqueie itens na Loja de História. "
				,"Неподготовленному человеку покажется, что это просто мусор. Открывайте предметы в Лавке открытий, чтобы узнать их истинную ценность. "
				,"对于外行来说，这些东西无异于垃圾。获取更多的学识以解锁他们的真实面貌。"
				,"對於外行來說，這些東西無異於垃圾，解鎖更多的學識以了解他們的真實面貌。"
				,"Niewyćwiczone oko widzi w tym tylko śmieci. Odblokuj przedmioty w Sklepie wiedzy, aby poznać ich prawdziwą wartość. "
				)
			);
			
			// Position 55. No format items.
			Rows.Add( new TextItemsDescriptionRow(
				"STR_lorebook"
				,"A rare manuscript of Fahrul's storied history. Can be used to unlock secrets throughout the land."
				,"Un manuscrit rare de l'illustre histoire de Fahrul. Peut être utilisé pour dévoiler des secrets dans tout le pays."
				,"Un raro manoscritto sull'epica storia di Fahrul. Può essere usato per sbloccare dei segreti in tutta l'area."
				,"Ein seltenes Manuskript über Fahruls geschichtenumwobene Vergangenheit. Kann benutzt werden, um Geheimnisse im ganzen Land freizuschalten."
				,"Un manuscrito único sobre la historia legendaria de Fahrul. Puede usarse para desbloquear secretos por todo el territorio."
				,"Manuscrito raro da história registrada de Fahrul. Útil para desvendar os segredos dessa terra."
				,"Редкий манускрипт, в котором описана легендарная история Фарула. Открывает секреты."
				,"法汝传奇历史的罕见手稿。可以用来解开整片大地的秘密。"
				,"法汝傳奇歷史的罕見手稿。可以用來解開整片大地的秘密。"
				,"Rzadki manuskrypt opisujący historię Fahrulu. Można go użyć do odkrywania sekretów."
				)
			);
			
			// Position 56. One {0} per column with a literal "+" before it; 3 gives "+3 Party
			// Armor".
			Rows.Add( new TextItemsDescriptionRow(
				"STR_PlusPartyArmor"
				,"+{0} Party Armor"
				,"+{0} à l'armure du groupe"
				,"+{0} Armatura gruppo"
				,"+{0} Gruppenrüstung"
				,"+{0} de armadura de grupo"
				,"+{0} de armadura do grupo"
				,"+{0} к броне группы"
				,"+{0} 队伍护甲"
				,"+{0} 隊伍護甲"
				,"+{0} pkt. pancerza drużyny"
				)
			);
			
			// Position 57. {0} between "+" and "%", so 15 gives "+15% Party Attack Damage".
			Rows.Add( new TextItemsDescriptionRow(
				"STR_PlusPartyAttackDmg"
				,"+{0}% Party Attack Damage"
				,"+{0} % aux dégâts d'attaque du groupe"
				,"+{0}% Danni attacco del gruppo"
				,"+{0}% Gruppenangriffsschaden"
				,"+{0} % de daño de ataque de grupo"
				,"+{0}% de dano de ataque do grupo"
				,"+{0}% к урону от атаки группы"
				,"+{0}% 队伍攻击伤害"
				,"+{0}% 隊伍攻擊傷害"
				,"+{0}% zadawanych obrażeń drużyny"
				)
			);
			
			// Position 58. The English, Portuguese and Polish texts show {0} without a percent
			// sign, while the French, Italian, German, Spanish, Russian and Chinese texts add "%",
			// so an argument of 5 renders as "+5 Party Evasion" in English and "+5 % à l'esquive
			// du groupe" in French.
			Rows.Add( new TextItemsDescriptionRow(
				"STR_PlusPartyEvade"
				,"+{0} Party Evasion"
				,"+{0} % à l'esquive du groupe"
				,"+{0}% Schivata gruppo"
				,"+{0} % Gruppenausweichen"
				,"+{0} % de evasión de grupo"
				,"+{0} de esquiva do grupo"
				,"+{0}% к уклонению группы"
				,"+{0}% 队伍闪避"
				,"+{0}% 隊伍閃避"
				,"+{0} pkt. unikania drużyny"
				)
			);
			
			Rows.Add( new TextItemsDescriptionRow(
				"STR_PlusPartyResist"
				,"+{0} Party Resistance"
				,"+{0} à la résistance du groupe"
				,"+{0} Resistenza gruppo"
				,"+{0} Gruppenwiderstand"
				,"+{0} de resistencia de grupo"
				,"+{0} de resistência do grupo"
				,"+{0}\u00A0к сопротивлению группы"
				,"+{0} 队伍魔抗"
				,"+{0} 隊伍魔抗"
				,"+{0} pkt. odporności drużyny"
				)
			);
			
			// Position 60. No format items; distinct from STR_conPrismaticFish at position 26.
			Rows.Add( new TextItemsDescriptionRow(
				"STR_prismaticFish"
				,"This is the most beautiful creature you have ever seen but you are unsure of its use"
				,"La plus belle créature que vous n'ayez jamais vue, mais vous ne savez qu'en faire"
				,"Questa è la creatura più bella che tu abbia mai visto, ma non sai come potresti usarla"
				,"Das ist das schönste Wesen, das du je gesehen hast, aber du bist dir über dessen Nutzen unsicher."
				,"Es la criatura más bella que has visto jamás, pero no sabes muy bien para qué sirve"
				,"Esta é a criatura mais bela já vista, mas sua utilidade não é clara."
				,"Это самое прекрасное создание, которое вы когда-либо видели, однако неизвестно, можно ли его использовать"
				,"这是你见过的最美丽的生物，但你不确定它的用途"
				,"這是你見過的最美麗的生物，但你不確定它的用途"
				,"To najpiękniejsze zwierze, które dane było ci zobaczyć, ale nie wiesz, do czego może ci się przydać."
				)
			);
			
			// Position 61. This row and the rows at 62 and 63 share identical texts in every
			// column.
			Rows.Add( new TextItemsDescriptionRow(
				"STR_questBalloon1"
				,"This undying ember can be used to power an Airship."
				,"Cette braise éternelle peut être utilisée pour alimenter un aéronef."
				,"Questa brace perenne può essere usata per alimentare un Velivolo."
				,"Diese unsterbliche Glut kann benutzt werden, um ein Luftschiff anzutreiben."
				,"Esta ascua eterna puede usarse para poner en marcha una aeronave."
				,"Esta brasa persistente pode abastecer um balão."
				,"Этот вечный янтарь можно использовать в качестве топлива для корабля."
				,"这个不灭的灰烬可用来给飞艇提供动力。"
				,"這個不滅的灰燼可用來給飛艇提供動力。"
				,"Tego niegasnącego żaru można użyć do napędzania statku powietrznego."
				)
			);
			
			// Position 62. Same texts as position 61.
			Rows.Add( new TextItemsDescriptionRow(
				"STR_questBalloon2"
				,"This undying ember can be used to power an Airship."
				,"Cette braise éternelle peut être utilisée pour alimenter un aéronef."
				,"Questa brace perenne può essere usata per alimentare un Velivolo."
				,"Diese unsterbliche Glut kann benutzt werden, um ein Luftschiff anzutreiben."
				,"Esta ascua eterna puede usarse para poner en marcha una aeronave."
				,"Esta brasa persistente pode abastecer um balão."
				,"Этот вечный янтарь можно использовать в качестве топлива для корабля."
				,"这个不灭的灰烬可用来给飞艇提供动力。"
				,"這個不滅的灰燼可用來給飛艇提供動力。"
				,"Tego niegasnącego żaru można użyć do napędzania statku powietrznego."
				)
			);
			
			// Position 63. Same texts as position 61.
			Rows.Add( new TextItemsDescriptionRow(
				"STR_questBalloon3"
				,"This undying ember can be used to power an Airship."
				,"Cette braise éternelle peut être utilisée pour alimenter un aéronef."
				,"Questa brace perenne può essere usata per alimentare un Velivolo."
				,"Diese unsterbliche Glut kann benutzt werden, um ein Luftschiff anzutreiben."
				,"Esta ascua eterna puede usarse para poner en marcha una aeronave."
				,"Esta brasa persistente pode abastecer um balão."
				,"Этот вечный янтарь можно использовать в качестве топлива для корабля."
				,"这个不灭的灰烬可用来给飞艇提供动力。"
				,"這個不滅的灰燼可用來給飛艇提供動力。"
				,"Tego niegasnącego żaru można użyć do napędzania statku powietrznego."
				)
			);
			
			// Position 64. No format items.
			Rows.Add( new TextItemsDescriptionRow(
				"STR_questCaseMead"
				,"A crate holding several bottles of luke warm mead."
				,"Une caisse contenant plusieurs bouteilles d'hydromel tiède."
				,"Una cassa contenente diverse bottiglie di idromele tiepido."
				,"Eine Kiste mit einigen Flaschen lauwarmen Mets."
				,"Un contenedor con varias botellas de hidromiel templado."
				,"Um caixote com várias garrafas de hidromel morno."
				,"Ящик с несколькими бутылками теплой медовухи."
				,"一个装着几瓶暖暖的蜜酒的板条箱。"
				,"一個裝著幾瓶暖暖的蜜酒的板條箱。"
				,"Skrzynia w której stoi kilka butli z ciepławym miodem."
				)
			);
			
			// Position 65. No format items.
			Rows.Add( new TextItemsDescriptionRow(
				"STR_questDeathCert"
				,"A hastily written letter addressed to the unfortunate family of a recently deceased adventurer."
				,"Une lettre rédigée à la hâte et adressée à la malheureuse famille d'un aventurier récemment décédé."
				,"Una lettera scritta in tutta fretta alla sfortunata famiglia di un avventuriero recentemente trapassato."
				,"Ein hastig geschriebener Brief an die glücklose Familie eines kürzlich verstorbenen Abenteurers."
				,"Una carta escrita con rapidez dirigida a la desafortunada familia de un aventurero fallecido recientemente."
				,"Uma carta escrita às pressas, endereçada à infeliz família de um aventureiro morto recentemente."
				,"Поспешно написанное письмо, адресованное несчастной семье недавно погибшего путешественника."
				,"一封匆忙写就的信件，寄给某位最近不幸身亡的冒险者的家人。"
				,"一封匆忙寫就的信件，寄給某位最近不幸身亡的冒險者的家人。"
				,"Pospiesznie napisany list adresowany do nieszczęsnej rodziny niedawno zmarłego poszukiwacza przygód."
				)
			);
			
			// Position 66. Two commas here end a line instead of starting the next one; C# ignores
			// the line break, so the call still passes eleven strings in the usual column order.
			Rows.Add( new TextItemsDescriptionRow(
				"STR_questDiary"
				,"A small book filled with someones intimate secrets. It smells of rose petals."
				,"Un petit livre rempli des secrets intimes d'un inconnu. Il sent les pétales de rose."
				,"Un piccolo quaderno pieno dei segreti più intimi di una persona. Profuma di petali di rose."
				,"Ein kleines Buch, dass mit den intimen Geheimnissen von jemandem gefüllt ist. Es riecht nach Rosenblüten.",
				"Un pequeño libro repleto de los secretos e intimidades de alguien. Huele a pétalos de rosa."
				,"Um pequeno livro cheio de segredos de alguém. Tem perfume de rosas.",
				"Маленькая книжка, полная чьих-то тайн. Она пахнет лепестками роз."
				,"一本写满了亲密秘密的小书。闻起来像玫瑰花瓣。"
				,"一本寫滿了親密秘密的小書。聞起來像玫瑰花瓣。"
				,"Książeczka wypełniona czyimiś sekretami. Pachnie płatkami róż."
				)
			);
			
			// Position 67. No format items.
			Rows.Add( new TextItemsDescriptionRow(
				"STR_questKeyArmory"
				,"An easily misplaced yet seemingly invaluable key to an ancient armory."
				,"Une clé d'une valeur inestimable donnant accès à une armurerie antique, mais qui se perd facilement."
				,"Una chiave certamente mal riposta ma apparentemente preziosissima di un'antica armeria."
				,"Ein leicht zu verlegender und doch beinahe unersetzlicher Schlüssel zu einer uralten Rüstkammer."
				,"Una llave fácil de perder pero aparentemente de valor incalculable que abre una armería antigua."
				,"Uma chave valiosa para um arsenal antigo, que é fácil de se perder."
				,"Этот ключ, который легко потерять, с первого взгляда кажется ненужным. Он открывает древнюю оружейную."
				,"一把容易放错地方却又异常珍贵的古代军械库钥匙。"
				,"一把容易放錯地方卻又異常珍貴的古代軍械庫鑰匙。"
				,"Bezcenny klucz do starożytnej zbrojowni, który nadzwyczaj łatwo zgubić."
				)
			);
			
			// Position 68. No format items.
			Rows.Add( new TextItemsDescriptionRow(
				"STR_questKeyComplete"
				,"The completed key to the King's Maze"
				,"La clé reconstituée du Labyrinthe du roi"
				,"La chiave completa per il Labirinto del re"
				,"Der vollständige Schlüssel zum Königslabyrinth"
				,"La llave completa para el Laberinto del rey"
				,"A chave completa do Labirinto do Rei"
				,"Целый ключ от Королевского лабиринта"
				,"进入国王迷宫的完整钥匙"
				,"進入國王迷宮的完整鑰匙"
				,"Złożony klucz do Królewskiego Labiryntu"
				)
			);
			
			// Position 69. This row and the rows at 70 and 71 share identical texts; only their
			// keys differ.
			Rows.Add( new TextItemsDescriptionRow(
				"STR_questKeyFragment"
				,"A large piece of a shattered key"
				,"Un grand morceau d'une clé brisée"
				,"Un grosso pezzo di una chiave distrutta"
				,"Ein großes Stück eines zerbrochenen Schlüssels"
				,"Un trozo grande de una llave hecha añicos"
				,"Grande pedaço de uma chave estilhaçada."
				,"Большой осколок разбитого ключа"
				,"一大块钥匙碎片"
				,"一大塊鑰匙碎片"
				,"Duża część rozbitego klucza."
				)
			);
			
			// Position 70. Same texts as position 69.
			Rows.Add( new TextItemsDescriptionRow(
				"STR_questKeyFragment02"
				,"A large piece of a shattered key"
				,"Un grand morceau d'une clé brisée"
				,"Un grosso pezzo di una chiave distrutta"
				,"Ein großes Stück eines zerbrochenen Schlüssels"
				,"Un trozo grande de una llave hecha añicos"
				,"Grande pedaço de uma chave estilhaçada."
				,"Большой осколок разбитого ключа"
				,"一大块钥匙碎片"
				,"一大塊鑰匙碎片"
				,"Duża część rozbitego klucza."
				)
			);
			
			// Position 71. Same texts as position 69.
			Rows.Add( new TextItemsDescriptionRow(
				"STR_questKeyFragment03"
				,"A large piece of a shattered key"
				,"Un grand morceau d'une clé brisée"
				,"Un grosso pezzo di una chiave distrutta"
				,"Ein großes Stück eines zerbrochenen Schlüssels"
				,"Un trozo grande de una llave hecha añicos"
				,"Grande pedaço de uma chave estilhaçada."
				,"Большой осколок разбитого ключа"
				,"一大块钥匙碎片"
				,"一大塊鑰匙碎片"
				,"Duża część rozbitego klucza."
				)
			);
			
			// Position 72. No format items.
			Rows.Add( new TextItemsDescriptionRow(
				"STR_questKingsMazeMap"
				,"Anyone entering the infamous King's Maze better bring this."
				,"Quiconque entrera dans le tristement célèbre Labyrinthe du roi aura intérêt à emporter ceci."
				,"Chiunque entri nel famigerato Labirinto del re farà bene ad averla con sé."
				,"Jeder, der das berüchtigte Königslabyrinth betritt, hat diesen besser dabei."
				,"Cualquiera que entre en el infame Laberinto del rey debería llevar esto."
				,"Recomenda-se levar esta chave ao entrar no famoso Labirinto do Rei."
				,"Лучше взять ее с собой, если направляетесь в печально известный Королевский лабиринт."
				,"任何进入臭名昭著的国王迷宫的人最好都带着它。"
				,"任何進入臭名昭著的國王迷宮的人最好都帶著它。"
				,"Lepiej, żeby każdy, kto wchodzi do otoczonego złą sławą Królewskiego Labiryntu, miał ją ze sobą."
				)
			);
			
			// Position 73. No format items.
			Rows.Add( new TextItemsDescriptionRow(
				"STR_questLeatherPouch"
				,"A small but full leather pouch, its contents unknown."
				,"Une petite bourse en cuir remplie ; qui sait ce qu'elle contient."
				,"Un sacchetto di pelle piccolo ma pieno. Il suo contenuto non è noto."
				,"Eine kleine, aber volle Ledertasche, von unbekanntem Inhalt."
				,"Un morral de cuero pequeño pero lleno; se desconoce su contenido."
				,"Algibeira de couro pequena, mas cheia de conteúdo desconhecido."
				,"Маленькая, но туго набитая неизвестно чем кожаная сумка."
				,"一个小而完整的皮囊，不知道里面装着什么。"
				,"一個小而完整的皮囊，不知道裡面裝著什麼。"
				,"Mała sakiewka pełna nieznanej zawartości."
				)
			);
			
			// Position 74. No format items.
			Rows.Add( new TextItemsDescriptionRow(
				"STR_questLedger"
				,"An old dusty book used to track gold transactions."
				,"Un vieux livre poussiéreux servant à consigner les transactions d'or."
				,"Un vecchio libro impolverato usato per tenere il conto delle transazioni in oro."
				,"Ein altes verstaubtes Buch, mit dem Goldtransaktionen verfolgt werden."
				,"Un viejo y polvoriento libro que se usa para seguir las transacciones de oro."
				,"Um livro velho e empoeirado usado para transações com ouro."
				,"Старая запыленная книга, которая нужна для записи операций с золотом."
				,"一本落满灰尘的旧书，是用来记录黄金交易的。"
				,"一本落滿灰塵的舊書，是用來記錄黃金交易的。"
				,"Stara i zakurzona księga używana do zapisywania transakcji złotem."
				)
			);
			
			// Position 75. No format items.
			Rows.Add( new TextItemsDescriptionRow(
				"STR_questLocalMap"
				,"A well detailed map of the local area. No doubt this would be quite useful to someone."
				,"Une carte très détaillée de la région. Elle sera certainement très utile à quelqu'un."
				,"Una mappa dettagliata dell'area circostante. Sarà sicuramente molto utile per qualcuno."
				,"Eine sehr detaillierte Karte der örtlichen Gegend. Sie ist zweifellos nützlich für jemanden."
				,"Un mapa muy detallado de la zona local. Sin duda puede ser muy útil para alguien."
				,"Mapa bem detalhado da área local. Não há dúvidas de que isto seria útil para alguém."
				,"Подробная карта местности. Обязательно кому-нибудь пригодится."
				,"一张很详细的局部区域地图。毫无疑问，这对某人来说非常有用。"
				,"一張很詳細的局部區域地圖。毫無疑問，這對某人來說非常有用。"
				,"Szczegółowa mapa okolicy. Niewątpliwie komuś może się przydać."
				)
			);
			
			// Position 76. No format items.
			Rows.Add( new TextItemsDescriptionRow(
				"STR_questLockedBox"
				,"Surely there's something of importance inside this small box."
				,"Cette petite boîte contient certainement quelque chose d'important."
				,"Di certo c'è qualcosa di importante in questa piccola scatola."
				,"In dieser kleinen Kiste befindet sich bestimmt etwas Wichtiges."
				,"Seguro que hay algo de gran importancia dentro de esta cajita."
				,"Certamente há algo de importante nesta caixinha."
				,"Внутри этой маленькой коробочки наверняка находится что-то важное."
				,"可以肯定的是这个小盒子里有一些重要的东西。"
				,"可以肯定的是這個小盒子裡有一些重要的東西。"
				,"W tym pudełeczku na pewno jest coś ważnego."
				)
			);
			
			// Position 77. No format items.
			Rows.Add( new TextItemsDescriptionRow(
				"STR_questLoveLetter"
				,"A deeply personal and sentimental letter, best left unread."
				,"Une lettre profondément personnelle et affectueuse, mais qui n'a jamais trouvé son destinataire."
				,"Una lettera molto personale e romantica, meglio evitare di leggerla."
				,"Ein sehr persönlicher und sentimentaler Brief, der am besten ungelesen bleibt."
				,"Una carta muy personal y sensiblera, será mejor no leerla."
				,"Uma carta muito pessoal e sentimental — é melhor nem ler."
				,"Очень личное сентиментальное письмо. Лучше его не читать."
				,"这是一封非常私人和伤感的信，最好不要读。"
				,"這是一封非常私人和傷感的信，最好不要讀。"
				,"Bardzo osobisty i uczuciowy list, którego lepiej nie czytać."
				)
			);
			
			// Position 78. No format items.
			Rows.Add( new TextItemsDescriptionRow(
				"STR_questMysteriousPotion"
				,"A mysterious liquid sloshes around in this sealed bottle."
				,"Un liquide mystérieux clapote dans cette bouteille fermée."
				,"In questa bottiglia sigillata è contenuto un liquido misterioso."
				,"Eine mysteriöse Flüssigkeit schwappt in dieser versiegelten Flasche."
				,"Hay un líquido misterioso chapoteando en esta botella sellada."
				,"Este frasco lacrado contém um líquido misterioso."
				,"В этой запечатанной бутылке плещется загадочная жидкость."
				,"神秘的液体在这个密封的瓶子里晃动。"
				,"神秘的液體從這個密封的瓶子裡晃動。"
				,"Tajemniczy płyn chlupocze w zapieczętowanej butli."
				)
			);
			
			// Position 79. The 1 in each column is literal text, not a format item, so the shown
			// amount stays 1 whatever arguments are passed.
			Rows.Add( new TextItemsDescriptionRow(
				"STR_questPartyLife"
				,"Increases the Life Pool by 1."
				,"Le total de vie augmente de 1."
				,"Aumenta il totale delle vite di 1."
				,"Erhöht den Lebensvorrat um 1."
				,"Aumenta la Reserva de vida en 1."
				,"O Reservatório de Vida aumenta em 1."
				,"Повышает жизненную силу на 1."
				,"生命池提高1 。"
				,"生命池提高1 。"
				,"Zwiększa liczbę żyć o 1."
				)
			);
			
			// Position 80. No format items.
			Rows.Add( new TextItemsDescriptionRow(
				"STR_questSealedLetter"
				,"An official looking letter, stamped with a wax seal."
				,"Une lettre officielle, cachetée par un sceau de cire."
				,"Una lettera dall'aria ufficiale, con un sigillo in ceralacca."
				,"Ein offiziell aussehender Brief, mit einem Wachssiegel versehen."
				,"Parece una carta oficial, con un sello lacrado."
				,"Carta de aparência oficial, com selo de cera carimbado."
				,"Официальное письмо, запечатанное воском."
				,"一封看起来很正式的信件，盖有蜡封。"
				,"一封看起來很正式的信件，蓋有蠟封。"
				,"Oficjalny list z woskową pieczęcią."
				)
			);
			
			// Position 81. No format items.
			Rows.Add( new TextItemsDescriptionRow(
				"STR_questSealedScroll"
				,"A scroll bearing the royal seal."
				,"Un parchemin marqué du sceau royal."
				,"Una pergamena con il sigillo reale."
				,"Eine Schriftrolle mit dem königlichen Siegel."
				,"Un pergamino con el sello real."
				,"Pergaminho com um selo real."
				,"Свиток с королевской печатью."
				,"一个有皇家印章的卷轴。"
				,"一個有皇家印章的捲軸。"
				,"Zwój z królewską pieczęcią."
				)
			);
			
			// Position 82. No format items.
			Rows.Add( new TextItemsDescriptionRow(
				"STR_questShovel"
				,"Recently caked with fresh dirt and showing signs of wear and tear, this shovel has seen better days."
				,"Cette pelle couverte de terre fraîche et pleine de marques d'usure n'est plus toute neuve."
				,"Recentemente imbrattata di terra fresca e sfoggiante segni di usura, questa vanga ha visto giorni migliori."
				,"Zeigt Zeichen von Abnutzung und wurde erst vor kurzem mit frischer Erde beschmutzt. Diese Schaufel hat schon bessere Tage gesehen."
				,"Esta pala ha visto días mejores, está cubierta con tierra fresca y muestra signos de desgaste."
				,"Coberta de sujeira recente e mostrando sinais de deterioração, esta pá já teve dias melhores."
				,"Когда-то и эта лопата была новой, а сейчас она покрыта свежей грязью и явно не раз побывала в деле."
				,"上面有结块的新鲜泥土，有磨损破坏的痕迹，这把铲子以前肯定比现在好些。"
				,"上面有結塊的新鮮泥土，有磨損破壞的痕跡，這把鏟子以前肯定比現在好些。"
				,"Widać ślady zużycia i świeżej ziemi: ta łopata najlepsze dni ma już za sobą."
				)
			);
			
			// Position 83. No format items.
			Rows.Add( new TextItemsDescriptionRow(
				"STR_questSupplyList"
				,"A small ledger with a list of supplies."
				,"Un petit carnet contenant une liste de provisions."
				,"Una lista di provviste."
				,"Ein kleiner Lieferschein mit einer Liste an Vorräten."
				,"Un pequeño registro con una lista de suministros."
				,"Livro de registros com uma lista de suprimentos."
				,"Небольшой список припасов."
				,"一个有供应品列表的小账簿。"
				,"一個有供應品列表的小賬簿。"
				,"Mała książka z listą zaopatrzenia."
				)
			);
			
			// Position 84. A short effect label with no format items, like the label rows at
			// positions 30 and 92 to 96.
			Rows.Add( new TextItemsDescriptionRow(
				"STR_ReplenishAllFocus"
				,"Replenishes all Focus"
				,"Remplit toute la concentration"
				,"Rigenera tutta la Concentrazione"
				,"Stellt sämtlichen Fokus wieder her"
				,"Recupera toda la concentración"
				,"Recupera todo o foco"
				,"Восполняет весь Фокус"
				,"恢复所有专注值"
				,"恢復所有專注值"
				,"Odnawia wszystkie punkty skupienia."
				)
			);
			
			// Position 85. No format items; the German text puts a space before its final
			// ellipsis, unlike the other Latin-script columns.
			Rows.Add( new TextItemsDescriptionRow(
				"STR_royalJewel"
				,"This highly decorative orb emits an overwhelming feeling of peace and tranquility. It must have a great purpose..."
				,"Cet orbe extrêmement décoratif émet un sentiment irrésistible de paix et de tranquillité. Il doit avoir un noble but..."
				,"Questa sfera decorativa trasmette una travolgente sensazione di pace e tranquillità. Il suo scopo deve essere importante..."
				,"Diese stark verzierte Kugel gibt ein überwältigendes Gefühl des Friedens und der Ruhe frei. Sie muss einen wichtigen Zweck haben ..."
				,"Este orbe tan decorativo emite un aura embriagadora de paz y tranquilidad. Debe de tener una función importante..."
				,"Este orbe altamente decorativo emite uma sensação profunda de paz e serenidade. Deve ter um grande propósito..."
				,"Эта украшенная сфера дарует чувство спокойствия и умиротворения. Должно быть, у нее своя цель..."
				,"这个极具装饰性的球体释放出一股势不可挡的平静与安宁之感。这东西的用途肯定不一般……"
				,"這個極具裝飾性的球體釋放出一股勢不可擋的平靜與安寧之感。這東西的用途肯定不一般……"
				,"Od tej pięknie zdobionej kuli bije ogromne poczucie spokoju. Musi mieć wielki cel..."
				)
			);
			
			// Position 86. Several columns end with "\n", so those texts end in a line break; the
			// French and Chinese columns do not.
			Rows.Add( new TextItemsDescriptionRow(
				"STR_scrollidentify"
				,"Reveals the identity of any unknown landmark. Can also be used to identify Mimics.\n"
				,"Révèle l'identité d'un monument inconnu. Peut également être utilisé pour identifier les coffres piégés."
				,"Può rivelare l'identità di qualsiasi luogo sconosciuto. Si può usare anche per identificare le Repliche.\n"
				,"Verrät die Identität eines unbekannten Wahrzeichens. Kann auch benutzt werden, um Mimiks zu identifizieren.\n"
				,"Revela la identidad de cualquier lugar de referencia desconocido. También puede usarse para identificar imitaciones.\n"
				,"Revela a identidade de qualquer marco desconhecido. Também pode identificar imitações.\n"
				,"Помогает опознать любое неизвестное место на карте. Также может использоваться для опознания мимиков.\n"
				,"这个卷轴可以揭示任何未知遭遇的本质，同时也可以用来鉴别某些仿制品。"
				,"這個捲軸可以揭示任何未知遭遇的本質，同時也可以用來鑑別某些仿製品。"
				,"Odkrywa nieznane miejsce. Można go również użyć do identyfikowania Mimików.\n"
				)
			);
			
			// Position 87. The comma after the English string ends its line instead of starting
			// the next; the argument list is still the key plus ten texts.
			Rows.Add( new TextItemsDescriptionRow(
				"STR_scrollportal"
				,"Creates a magic portal at your current location to a destination of your choosing within a small radius (determined by the user's intelligence).",
				"Créé un portail magique entre l'endroit où vous vous trouvez et la destination de votre choix dans un rayon donné (déterminé par l'intelligence de l'utilisateur)."
				,"Crea un portale magico nella tua posizione attuale per una destinazione vicina a tua scelta (determinata dall'intelligenza dell'utilizzatore)."
				,"Schafft ein magisches Portal an deinem aktuellen Standort zu einem Zielort deiner Wahl innerhalb eines kleinen Radius (wird von der Intelligenz des Nutzers bestimmt)."
				,"Crea un portal mágico desde tu ubicación actual al destino que elijas dentro de un pequeño radio (determinado por la inteligencia de quien lo use)."
				,"Cria um portal mágico na localização atual para um destino de sua escolha dentro de um pequeno raio (determinado pela inteligência do usuário)."
				,"Создает рядом с вами магический портал, через который можно попасть в определенное место неподалеку (расстояние зависит от интеллекта персонажа)."
				,"开启一个从当前位置通往目标位置（最大距离与智力正相关）的双向传送门。"
				,"開啟一個從當前位置通往目標位置（最大距離與智力正相關）的雙向傳送門。"
				,"Tworzy magiczny portal do wybranego miejsca w niewielkiej odległości (zależnej od inteligencji korzystającego ze zwoju)."
				)
			);
			
			// Position 88. No format items.
			Rows.Add( new TextItemsDescriptionRow(
				"STR_scrollpurify"
				,"Clears all corrupted hexes within the given radius on the overworld map."
				,"Élimine toutes les cases corrompues dans un certain rayon sur la carte du monde."
				,"Libera tutti gli esagoni corrotti entro il raggio indicato sulla mappa della superficie."
				,"Räumt alle verdorbenen Sechsecke innerhalb des entsprechenden Radius auf der Oberweltkarte."
				,"Elimina todos los hexágonos corruptos dentro de un radio determinado del mapa del supramundo."
				,"Elimina todos os hexágonos corrompidos no raio especificado no mundo à superfície."
				,"Очищает все испорченные шестиугольники на карте мира в определенных пределах."
				,"可以移除世界地图上指定范围内的所有被腐蚀的地格。"
				,"可以移除世界地圖上指定範圍內的所有被腐蝕的地格。"
				,"Oczyszcza wszystkie pola na danym obszarze na mapie świata."
				)
			);
			
			// Position 89. Same comma placement as position 87; the English string is still the
			// second argument and the French the third.
			Rows.Add( new TextItemsDescriptionRow(
				"STR_scrollteleport"
				,"Allows the user to instantly travel to an empty land hex within a given distance (determined by the user's intelligence).",
				"Permet à l'utilisateur de se rendre instantanément sur une case de terrain vide dans un rayon donné (déterminé par l'intelligence de l'utilisateur)."
				,"Consente all'utilizzatore di viaggiare istantaneamente in un'area vuota entro una certa distanza (determinata dall'intelligenza dell'utilizzatore)."
				,"Ermöglicht dem Nutzer, sofort zu einem leeren Landsechseck innerhalb einer vorgegeben Entfernung zu reisen (wird von der Intelligenz des Nutzers bestimmt)."
				,"Permite a quien lo use viajar instantáneamente a un hexágono de tierra vacío dentro de una distancia específica (determinada por la inteligencia de quien lo use)."
				,"Permite que o usuário viaje instantaneamente para um hexágono vazio dentro de certa distância (determinada pela inteligência do usuário)."
				,"С его помощью игрок может мгновенно переместиться на определенное расстояние (зависящее от интеллекта персонажа)."
				,"允许用户立即移动到给定距离内（取决于用户的智力）的空地六边格。"
				,"允許用戶立即移動到給定距離內（取決於用戶的智力）的空地六邊格。"
				,"Pozwala użytkownikowi na teleportację do pustego pola ziemi w pewnej odległości (zależnej od inteligencji korzystającego ze zwoju)."
				)
			);
			
			// Position 90. Only the English column has text; the other nine arguments are
			// string.Empty, written on one line, which still makes eleven arguments in total.
			Rows.Add( new TextItemsDescriptionRow(
				"STR_scrollgroupteleport"
				,"Teleports your entire party anywhere on the map, you little cheater you."
				,string.Empty,string.Empty,string.Empty,string.Empty,string.Empty,string.Empty,string.Empty,string.Empty,string.Empty
				)
			);
			
			// Position 91. No format items.
			Rows.Add( new TextItemsDescriptionRow(
				"STR_scrollvision"
				,"Removes clouds and finds all hidden locations within the given radius on the overworld map."
				,"Dissipe les nuages et révèle tous les lieux cachés situés dans un certain rayon sur la carte du monde."
				,"Rimuove le nuvole e trova tutti i luoghi nascosti entro il raggio indicato sulla mappa della superficie."
				,"Entfernt Wolken und findet alle versteckten Orte innerhalb des entsprechenden Radius auf der Oberweltkarte."
				,"Elimina las nubes y encuentra todas las ubicaciones ocultas dentro de un radio determinado del mapa del supramundo."
				,"Remove nuvens e encontra todos os locais escondidos no raio especificado no mundo à superfície."
				,"Разгоняет тучи и обнаруживает все скрытые места на карте мира в определенных пределах."
				,"可以移除世界地图上指定范围内的所有云雾，同时显示隐藏地点。"
				,"可以移除世界地圖上指定範圍內的所有云霧，同時顯示隱藏地點。"
				,"Usuwa chmury i odkrywa wszystkie ukryte miejsca na danym obszarze na mapie świata."
				)
			);
			
			// Position 92. First of three targeting labels at positions 92 to 94; no format items.
			Rows.Add( new TextItemsDescriptionRow(
				"STR_TargetsAllEnemies"
				,"Targets all enemies"
				,"Cible tous les ennemis"
				,"Bersaglia tutti i nemici"
				,"Visiert alle Gegner an"
				,"Apunta a todos los enemigos"
				,"Mira em todos os inimigos"
				,"Действует против всех врагов"
				,"以所有敌人为目标"
				,"以所有敵人為目標"
				,"Cel: wszyscy przeciwnicy"
				)
			);
			
			// Position 93. Targeting label with no format items.
			Rows.Add( new TextItemsDescriptionRow(
				"STR_TargetsEntireParty"
				,"Targets party"
				,"Cible le groupe"
				,"Bersaglia il gruppo"
				,"Visiert Gruppe an"
				,"Apunta al grupo"
				,"Mira o grupo"
				,"Действует против группы"
				,"以己方全队为目标"
				,"以己方全隊為目標"
				,"Cel: drużyna"
				)
			);
			
			// Position 94. Targeting label with no format items.
			Rows.Add( new TextItemsDescriptionRow(
				"STR_TargetsSingleEnemy"
				,"Targets single enemy"
				,"Cible un seul ennemi"
				,"Bersaglia un solo nemico"
				,"Visiert einen Gegner an"
				,"Apunta a un enemigo"
				,"Mira um inimigo"
				,"Действует против одного врага"
				,"以单个敌人为目标"
				,"以單個敵人為目標"
				,"Cel: pojedynczy przeciwnik"
				)
			);
			
			// Position 95. No format items.
			Rows.Add( new TextItemsDescriptionRow(
				"STR_UsedAsCombatAction"
				,"Used as a combat action"
				,"Compte comme une action de combat"
				,"Utilizzato come azione di combattimento"
				,"Als Kampfaktion nutzbar"
				,"Se usa como una acción de combate"
				,"Usado como ação de combate"
				,"Использовано в качестве боевого действия"
				,"将作为战斗动作来使用"
				,"將作為戰鬥動作來使用"
				,"Używane jako akcja walki"
				)
			);
			
			// Position 96. No format items.
			Rows.Add( new TextItemsDescriptionRow(
				"STR_UsesCombatTurn"
				,"Uses full combat turn"
				,"Utilise tout le tour de combat"
				,"Utilizza turno di combattimento completo"
				,"Dauert einen ganzen Kampfzug"
				,"Usa un turno de combate completo"
				,"Usa o turno de combate por completo"
				,"Использует полный боевой разворот"
				,"消耗完整战斗回合"
				,"消耗完整戰鬥回合"
				,"Zużywa pełną turę walki"
				)
			);
			
			Rows.Add( new TextItemsDescriptionRow(
				"STR_conWine"
				,"Drinking this fine wine will temporarily boost attack damage by +{0}% and cause confusion."
				,"Le fait de boire cet excellent vin renforcera temporairement les dégâts d'attaque de +{0}\u00A0% et provoquera de la confusion."
				,"Bere quest'ottimo vino potenzierà momentaneamente i danni attacco di un +{0}% causando confusione."
				,"Durch Trinken dieses erlesenen Weins erhöht sich der Angriffsschaden vorübergehend um +{0}% und Verwirrung wird gestiftet."
				,"Beber este excelente vino aumenta el daño de ataque un {0} % y causa confusión."
				,"Beber esse bom vinho irá aumentar seu ataque de dano temporariamente por +{0}% e causará confusão"
				,"Глоток этого прекрасного вина временно увеличит уорн от атаки на {0}% и вызовет легкое опьянение."
				,"喝了这款佳酿，会暂时加强{0}%的攻击伤害，并引起混乱。"
				,"飲下這罐佳釀，攻擊傷害會暫時加強{0}%，並引起混亂。"
				,"Wypicie tego wybornego wina tymczasowo zwiększa zadawane obrażenia o +{0}% i powoduje dezorientację."
				)
			);
			
			// Position 98. No format items.
			Rows.Add( new TextItemsDescriptionRow(
				"STR_loreArmorPumpkin"
				,"Tired of the same old tunic? Change the appearance of your character's starting armor with this special armor skin."
				,"Marre de porter la même tunique ? Modifiez l'apparence de l'armure de départ de votre personnage grâce à cette apparence d'armure spéciale."
				,"La tua solita vecchia tunica non ti va più? Cambia l'aspetto dell’armatura iniziale del tuo personaggio con questa skin armatura speciale."
				,"Du hast genug von der immer gleichen Tunika? Ändere mit diesem besonderen Rüstung-Skin das Aussehen der Startrüstung deines Charakters."
				,"¿Cansado de la túnica de siempre? Cambia la apariencia de la armadura inicial de cualquier personaje con esta apariencia de armadura especial."
				,"Cansado da mesma túnica de sempre? Mude o visual da armadura de iniciante do seu personagem com essa aparência de armadura especial."
				,"Вам надоела одна и та же старая туника? Смените внешний вид начальной брони своего персонажа с помощью особого образа брони."
				,"厌恶老是穿着同样的衣服了？这件特殊的角色护甲皮肤可以更改任意角色的护甲外观。"
				,"厭惡老是穿著同樣的衣服了？這件特殊的角色護甲皮膚可以更改任意角色的護甲外觀。"
				,"Masz dość starej tuniki? Zmień wygląd początkowego pancerza postaci dzięki tej specjalnej skórce pancerza."
				)
			);
			
			// Position 99. No format items.
			Rows.Add( new TextItemsDescriptionRow(
				"STR_loreHelmetPumpkin"
				,"Adventure in style! Begin the game with a special default helmet, available for all characters."
				,"L'aventure avec style ! Débutez le jeu avec un casque spécial par défaut, disponible pour tous les personnages."
				,"All'avventura con stile! Inizia il gioco con un elmo predefinito speciale, disponibile per tutti i personaggi."
				,"Abenteuer mit Stil! Beginne das Spiel mit einem besonderen Helm, der für alle Charaktere verfügbar ist."
				,"¡Una aventura con estilo! Comienza el juego con un casco predeterminado especial, disponible para todos los personajes."
				,"Aventura com estilo! Inicie o jogo com um capacete padrão especial, disponível para todos os personagens."
				,"Приключения в стильном образе! Начните игру в особом шлеме, доступном по умолчанию любому персонажу."
				,"让冒险更有型！戴着特殊的默认头盔开始游戏吧，适用于所有角色。"
				,"讓冒險更有型！戴著特殊的默認頭盔開始遊戲吧，適用於所有角色。"
				,"Przygoda w wielkim stylu! Zacznij grę ze specjalnym hełmem domyślnym dla każdej z postaci."
				)
			);
			
			// Position 100. The English and Polish texts end with a trailing space; the others do
			// not.
			Rows.Add( new TextItemsDescriptionRow(
				"STR_loreBackpackPumpkin"
				,"Pack your bags! Change the appearance of any character's backpack with this special backpack skin. "
				,"Faites vos bagages ! Changez le sac à dos de n'importe quel personnage grâce à cette apparence spéciale pour sac à dos."
				,"Prepara i bagagli! Cambia l'aspetto dello zaino di qualsiasi personaggio con questa skin zaino speciale."
				,"Pack deine Taschen! Ändere mit diesem besonderen Rucksack-Skin das Aussehen eines Rucksacks deiner Charaktere."
				,"¡Haz las maletas! Cambia la apariencia de la mochila de cualquier personaje con esta apariencia de mochila especial."
				,"Faça as malas! Mude o visual da mochila de qualquer personagem com essa customização especial para mochilas."
				,"Собирайте сумки! Этот особый образ изменит внешний вид рюкзака любого героя."
				,"给你的包换换样吧！这件特殊的角色背包皮肤可以更改任意角色的背包外观。"
				,"給你的包換換樣吧！這件特殊的角色背包皮膚可以更改任意角色的背包外觀。"
				,"Pakujcie plecaki! Zmień wygląd plecaka dowolnej postaci dzięki specjalnej skórce plecaka. "
				)
			);
			
			// Position 101. One {0} per column for the amount repaired; 20 gives "Can be used when
			// on a boat to repair 20 boat health."
			Rows.Add( new TextItemsDescriptionRow(
				"STR_boatRepairKit"
				,"Can be used when on a boat to repair {0} boat health."
				,"Peut être utilisé sur un bateau pour réparer {0} de la santé du bateau."
				,"Può essere usato su un’imbarcazione per ripararne {0} punti integrità."
				,"Kann auf einem Boot benutzt werden, um {0} Bootsgesundheit zu reparieren."
				,"Se puede utilizar en un barco para restituir {0} de fortaleza del barco."
				,"Pode ser usado para reparar {0} de vida de um barco."
				,"Можно использовать на лодке, чтобы восстановить {0} от ее целостности."
				,"可在船只上使用，修补 {0} 点船只生命值。"
				,"可在船隻上使用，修補 {0} 點船隻生命值。"
				,"Można użyć na łodzi, aby naprawiać {0} pkt jej sprawności."
				)
			);
			
			// Position 102. First of five deed rows at positions 102 to 106 sharing one sentence
			// shape that differs only in the boat named.
			Rows.Add( new TextItemsDescriptionRow(
				"STR_boatA"
				,"Exchange this deed at any port to receive a Raft."
				,"Échangez ces papiers dans un port pour recevoir un Radeau."
				,"Scambia questo atto di proprietà in qualsiasi porto per ricevere una Zattera."
				,"Tausche diese Urkunde in einem beliebigen Hafen gegen ein Floß ein."
				,"Intercambia esta escritura en cualquier puerto para recibir una balsa."
				,"Troque esse título em qualquer porto para receber uma balsa."
				,"Обменяйте эту купчую на плот в любом порту."
				,"可用该船契在任意港口兑换一艘木筏。"
				,"可用該船契在任意港口兌換一艘木筏。"
				,"W każdym porcie możesz wymienić ten akt na nową tratwę!"
				)
			);
			
			// Position 103. Same sentence shape as position 102, naming a different boat.
			Rows.Add( new TextItemsDescriptionRow(
				"STR_boatB"
				,"Exchange this deed at any port to receive a Fishing Boat."
				,"Échangez ces papiers dans un port pour recevoir un Bateau de pêche"
				,"Scambia questo atto di proprietà in qualsiasi porto per ricevere un Peschereccio."
				,"Tausche diese Urkunde in einem beliebigen Hafen gegen ein Fischerboot ein."
				,"Intercambia esta escritura en cualquier puerto para recibir un barco pesquero."
				,"Troque esse título em qualquer porto para receber um barco de pesca."
				,"Обменяйте эту купчую на рыбацкую лодку в любом порту."
				,"可用该船契在任意港口兑换一艘渔船。"
				,"可用該船契在任意港口兌換一艘漁船。"
				,"W każdym porcie możesz wymienić ten akt na nową łódź rybacką!"
				)
			);
			
			// Position 104. Identical in every column to STR_boat at position 0, so those two keys
			// show the same text.
			Rows.Add( new TextItemsDescriptionRow(
				"STR_boatC"
				,"Exchange this deed at any port to receive a Merchant Boat."
				,"Échangez ces papiers dans un port pour recevoir un Bateau de marchand"
				,"Scambia questo atto di proprietà in qualsiasi porto per ricevere una Barca mercantile."
				,"Tausche diese Urkunde in einem beliebigen Hafen gegen ein Handelsschiff ein."
				,"Intercambia esta escritura en cualquier puerto para recibir un barco mercante."
				,"Troque esse título em qualquer porto para receber um barco mercantil."
				,"Обменяйте эту купчую на купеческий корабль в любом порту."
				,"可用该船契在任意港口兑换一艘商船。"
				,"可用該船契在任意港口兌換一艘商船。"
				,"W każdym porcie możesz wymienić ten akt na nową łódź kupiecką!"
				)
			);
			
			// Position 105. Same sentence shape as position 102.
			Rows.Add( new TextItemsDescriptionRow(
				"STR_boatD"
				,"Exchange this deed at any port to receive an Armored Boat."
				,"Échangez ces papiers dans un port pour recevoir un Bateau blindé"
				,"Scambia questo atto di proprietà in qualsiasi porto per ricevere una Barca con armatura."
				,"Tausche diese Urkunde in einem beliebigen Hafen gegen ein gepanzertes Schiff."
				,"Intercambia esta escritura en cualquier puerto para recibir un barco blindado."
				,"Troque esse título em qualquer porto para receber um barco blindado."
				,"Обменяйте эту купчую на бронированную лодку в любом порту."
				,"可用该船契在任意港口兑换一艘武装船只。"
				,"可用該船契在任意港口兌換一艘武裝船隻。"
				,"W każdym porcie możesz wymienić ten akt na nową opancerzoną łódź!"
				)
			);
			
			// Position 106. Last of the deed rows; no format items.
			Rows.Add( new TextItemsDescriptionRow(
				"STR_boatE"
				,"Exchange this deed at any port to receive a Pirate Ship!"
				,"Échangez ces papiers dans un port pour recevoir un Bateau Pirate !"
				,"Scambia questo atto di proprietà in qualsiasi porto per ricevere una Nave pirata!"
				,"Tausche diese Urkunde in einem beliebigen Hafen gegen ein Piratenschiff ein."
				,"¡Intercambia esta escritura en cualquier puerto para recibir un barco pirata!"
				,"Troque esse título em qualquer porto para receber um navio pirata!"
				,"Обменяйте эту купчую на пиратский корабль в любом порту!"
				,"可用该船契在任意港口兑换一艘海盗船！"
				,"可用該船契在任意港口兌換一艘海盜船！"
				,"W każdym porcie możesz wymienić ten akt na nowy statek piracki!"
				)
			);
			
			// Position 107. "\n\n" leaves a blank line before the penalty line in most columns,
			// and {0} ends each text, so -2 gives "...All Stats Penalized -2". The French text has
			// no line breaks and follows the first sentence directly. The comma after the English
			// string ends its line, which leaves the argument order unchanged.
			Rows.Add( new TextItemsDescriptionRow(
				"STR_townTeleport"
				,"This item will provide instant travel to a nearby town but at a significant cost.\n\nAll Stats Penalized {0}",
				"Cet objet permet un voyage rapide vers un village proche mais à un coût élevé.Tous les attributs pénalisés de {0}"
				,"Questo oggetto consente di teletrasportarsi immediatamente in una città vicina, ma a caro prezzo.\n\nPenalizzazione di tutte le statistiche: {0}"
				,"Dieser Gegenstand bietet eine sofortige Reise zu einer Stadt in der Nähe, aber zu beträchtlichen Kosten.\n\nAlle Werte vermindert: {0}"
				,"Este objeto permite viajar de forma instantánea a una ciudad cercana, pero a un coste sustancial.\n\nTodos los valores penalizados {0}"
				,"Por um custo significativo, este item fornece uma viagem instantânea a uma aldeia próxima.\n\nTodos os atributos penalizados em {0}"
				,"Этот предмет позволит мгновенно перенестись в ближайший город, но за это придется дорого заплатить.\n\nШтраф в {0} ко всем характеристикам"
				,"这件物品能够让你立刻前往附近的城镇，但成本不低。\n\n所有属性惩罚{0}"
				,"這件物品能夠讓你立刻前往附近的城鎮，但成本不低。\n\n所有屬性懲罰{0}"
				,"Ten przedmiot zapewnia natychmiastową podróż do pobliskiego miasta, ale odbywa się to znacznym kosztem.\n\nWszystkie statystyki otrzymują karę {0}"
				)
			);
			
			// Position 108, the last row, so Rows.Count is 109 after this call; a row for a member
			// appended after STR_conRum belongs after this call. One {0} per column for the armor
			// and resistance bonus.
			Rows.Add( new TextItemsDescriptionRow(
				"STR_conRum"
				,"Drinking this tasty rum will temporarily boost armor and resistance by +{0} and cause confusion.",
				"Buvez ce succulent rhum pour augmenter temporairement votre armure et votre résistance de +{0} et semer la confusion."
				,"Bere questo rum delizioso aumenta temporaneamente l'armatura e la resistenza di {0} e provoca confusione."
				,"Trink diesen leckeren Rum und deine Rüstung und dein Widerstand erhöhen sich vorübergehend um +{0}. Sorgt außerdem für Verwirrung."
				,"Beber este sabroso ron potenciará momentáneamente tu armadura y tu resistencia en +{0} y producirá confusión."
				,"Este rum saboroso temporariamente aumentará em +{0} a armadura e resistência e causará confusão."
				,"Выпейте этот вкусный ром, чтобы временно повысить броню и сопротивление урону на {0}, а также дезориентировать врага."
				,"喝这种美味的朗姆酒会暂时令护甲和抗性+{0}，但是会让自己混乱。"
				,"喝下如此美味的朗姆酒會讓你的護甲和抵抗力+{0}，但是會讓自己混亂。"
				,"Wypicie tego smacznego rumu spowoduje chwilowe zwiększenie pancerza i odporności o +{0} oraz wywoła dezorientację."
				)
			);
			
		}
		
		/// <summary>
		/// Holder type for the lazily created shared table; its only job is to own the single
		/// instance until the first read of Instance.
		/// </summary>
		private class NestedTextItemsDescription {
			/// <summary>
			/// An explicit static constructor, even an empty one, keeps the compiler from marking
			/// this type beforefieldinit, so the instance field below is initialised when the type
			/// is first used, which is the first read of Instance, and not earlier. The runtime
			/// runs a type initializer once, so concurrent first reads still produce a single
			/// instance.
			/// </summary>
			static NestedTextItemsDescription() {}
			
			/// <summary>
			/// Nested types can call private members of the enclosing type, which is how this line
			/// reaches the private constructor; the 109 rows are built here, once.
			/// </summary>
			internal static readonly TextItemsDescription instance = new TextItemsDescription();
		}
		
		/// <summary>
		/// Entry point for all callers; every read returns the same object, and the first read pays
		/// the cost of building all the rows.
		/// </summary>
		public static TextItemsDescription Instance {
			get {
				// Touching this field triggers the holder's type initializer on first use;
				// afterwards it is a plain static field read.
				return NestedTextItemsDescription.instance;
			}
		}
		
		/// <summary>
		/// Looks a row up by its key text and returns it through the interface type, or null when
		/// the text does not resolve to a row.
		/// </summary>
		public IGoogle2uRow GetGenRow( string in_RowString ) {
			// Stays null unless the lookup below succeeds, so every failure handled by the catch
			// returns null.
			IGoogle2uRow ret = null;
			// ArgumentException is the base type of both ArgumentNullException and
			// ArgumentOutOfRangeException, so this catch also covers a null name and an index
			// outside Rows.
			try {
				// Enum.Parse is case-sensitive in this overload, so "str_coins" throws and yields
				// null while "STR_coins" maps to 9 and returns Rows[9]. It also accepts numeric
				// text: "9" returns the same row, while "500" parses to an undeclared value, the
				// indexer rejects position 500 with ArgumentOutOfRangeException, and the method
				// returns null. Comma-separated names are OR-combined, so "STR_boat, STR_coins"
				// becomes 0 | 9 = 9.
				ret = Rows[( int )( System.Enum.Parse( typeof ( rowIds ),in_RowString ) )];
			} catch ( ArgumentException ) {
			}
			// Either the matched row or null; callers must check for null before using it.
			return ret;
		}

		/// <summary>
		/// Typed lookup by enum value with no parsing; for any declared member the cast value lies
		/// between 0 and 108, inside the 109 rows.
		/// </summary>
		public IGoogle2uRow GetGenRow( rowIds in_RowID ) {
			// Starts as null and changes only if the indexer returns a row.
			IGoogle2uRow ret = null;
			try {
				// The cast to int is the whole mapping from key to row, which is why the Add order
				// in the constructor must match the enum order.
				ret = Rows[( int )( in_RowID )];
			} catch ( KeyNotFoundException ex ) {
				// string.Concat formats the enum value by its member name, giving a message such
				// as "STR_coins not found: " followed by the exception text, written through
				// Unity's Debug.LogError.
				Debug.LogError( string.Concat( in_RowID, " not found: ", ex.Message ) );
			}
			return ret;
		}
		
		/// <summary>
		/// Same lookup as the rowIds overload of GetGenRow, but returns the concrete row type, so
		/// callers can use members that the interface does not expose.
		/// </summary>
		public TextItemsDescriptionRow GetRow( rowIds in_RowID ) {
			// Null unless the indexer below yields a row.
			TextItemsDescriptionRow ret = null;
			try {
				// Position equals the enum value, e.g. STR_herbAction1 is 43, so this reads
				// Rows[43], the row with the {0} and {1} texts.
				ret = Rows[( int )( in_RowID )];
			} catch ( KeyNotFoundException ex ) {
				// Logs the member name and the exception message through Unity's Debug.LogError,
				// in the same format as the GetGenRow overload above.
				Debug.LogError( string.Concat( in_RowID, " not found: ", ex.Message ) );
			}
			return ret;
		}

		/// <summary>
		/// String-keyed counterpart of GetRow(rowIds), with the same parsing rules as
		/// GetGenRow(string): exact-case names or numeric text resolve to a row, anything else
		/// returns null.
		/// </summary>
		public TextItemsDescriptionRow GetRow( string in_RowString ) {
			// Null unless parsing and indexing both succeed.
			TextItemsDescriptionRow ret = null;
			try {
				// Enum.Parse maps the text to a rowIds value, and the cast turns it into the
				// position; "STR_conRum" becomes 108, the last row.
				ret = Rows[( int )( System.Enum.Parse( typeof ( rowIds ),in_RowString ) )];
			} catch ( ArgumentException ) {
			}
			// Null for an unknown, mis-cased, null or out-of-range name; no error is logged in
			// those cases, unlike the logging in the rowIds overloads.
			return ret;
		}
	}
}
