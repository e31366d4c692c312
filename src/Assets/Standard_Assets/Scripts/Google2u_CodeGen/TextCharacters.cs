/*
 * Holds a fixed, in-memory table of game text (character ability lines, character descriptions,
 * haunt activation quotes and sanctum messages), each in ten languages, and looks rows up by key.
 * One shared instance is built lazily the first time Instance is read, and its private constructor
 * fills Rows with 41 rows. The rowIds enum, the rowNames array and the sequence of Rows.Add calls
 * list the same keys in the same order, so an enum member's numeric value is also its row's index
 * in Rows. Lookups either cast a rowIds value straight to that index or first turn a key string
 * into the enum with Enum.Parse. The string lookups return null when the string does not resolve
 * to a row.
 */
using System.Xml.Serialization;
using UnityEngine;
using System.Collections.Generic;
using System;
/*
Rownames:
STR_BlacksmithAbility
STR_BlacksmithFlavor
STR_BuskerAbility
STR_BuskerFlavor
STR_Haunt01Activate
STR_Haunt02Activate
STR_Haunt03Activate
STR_Haunt04Activate
STR_Haunt05Activate
STR_Haunt06Activate
STR_Haunt07Activate
STR_Haunt08Activate
STR_Haunt09Activate
STR_Haunt10Activate
STR_HerbalistAbility
STR_HerbalistFlavor
STR_HoboFlavor
STR_HunterAbility
STR_HunterFlavor
STR_MinstrelAbility
STR_MinstrelFlavor
STR_monkAbility
STR_monkFlavor
STR_Sanctum01Message1
STR_Sanctum02Message1
STR_Sanctum03Message1
STR_Sanctum04Message1
STR_Sanctum05Message1
STR_Sanctum06Message1
STR_Sanctum07Message1
STR_Sanctum08Message1
STR_Sanctum09Message1
STR_ScholarAbility
STR_ScholarFlavor
STR_TrapperAbility
STR_TrapperFlavor
STR_WoodcutterAbility
STR_WoodcutterFlavor
STR_treasureHunterAbility
STR_treasureHunterFlavor
STR_Haunt11Activate
*/


namespace Google2u
{
/// <summary>
/// Sealed and with a private constructor, so the only reachable object is the one Instance returns,
/// shared by every caller for the rest of the run. It offers two lookup families that resolve keys
/// the same way: GetGenRow returns rows as IGoogle2uRow, and GetRow returns the concrete
/// TextCharactersRow. Both take either a rowIds value or a key string.
/// </summary>
public sealed class TextCharacters : IGoogle2uDB
{	
	/// <summary>
	/// Each member's underlying value is its zero-based position, from 0 for STR_BlacksmithAbility
	/// to 40 for STR_Haunt11Activate, and the lookups use that number directly as an index into
	/// Rows. The members are not sorted: STR_Haunt11Activate sits last rather than after
	/// STR_Haunt10Activate. A new key therefore has to be appended at the end here, in rowNames and
	/// in the constructor. Inserting one in the middle would shift every later value and point
	/// existing enum values at the wrong text.
	/// </summary>
	public enum rowIds
	{
		/// <summary>
		/// Value 0, matching the first Rows.Add call and rowNames[0].
		/// </summary>
		STR_BlacksmithAbility,
		STR_BlacksmithFlavor,
		STR_BuskerAbility,
		STR_BuskerFlavor,
		/// <summary>
		/// Values 4 through 13 cover STR_Haunt01Activate to STR_Haunt10Activate.
		/// STR_Haunt11Activate is not in this run but at value 40.
		/// </summary>
		STR_Haunt01Activate,
		STR_Haunt02Activate,
		STR_Haunt03Activate,
		STR_Haunt04Activate,
		STR_Haunt05Activate,
		STR_Haunt06Activate,
		STR_Haunt07Activate,
		STR_Haunt08Activate,
		STR_Haunt09Activate,
		STR_Haunt10Activate,
		/// <summary>
		/// Value 14, so GetRow(rowIds.STR_HerbalistAbility) reads Rows[14], the row built with the
		/// key "STR_HerbalistAbility".
		/// </summary>
		STR_HerbalistAbility,
		STR_HerbalistFlavor,
		/// <summary>
		/// STR_HoboFlavor, value 16, is the only character stem with no matching Ability member.
		/// From here the Ability/Flavor pairs start on odd values: Hunter is 17 and 18, Minstrel 19
		/// and 20.
		/// </summary>
		STR_HoboFlavor,
		STR_HunterAbility,
		STR_HunterFlavor,
		STR_MinstrelAbility,
		STR_MinstrelFlavor,
		/// <summary>
		/// Lowercase after the prefix, as in the two treasureHunter members. Enum.Parse in the
		/// string lookups is case-sensitive, so a caller must pass "STR_monkAbility" exactly;
		/// "STR_MonkAbility" yields null.
		/// </summary>
		STR_monkAbility,
		STR_monkFlavor,
		/// <summary>
		/// Values 23 through 31 cover the nine sanctum messages, one member each.
		/// </summary>
		STR_Sanctum01Message1,
		STR_Sanctum02Message1,
		STR_Sanctum03Message1,
		STR_Sanctum04Message1,
		STR_Sanctum05Message1,
		STR_Sanctum06Message1,
		STR_Sanctum07Message1,
		STR_Sanctum08Message1,
		STR_Sanctum09Message1,
		/// <summary>
		/// Values 32 to 37 hold the Scholar, Trapper and Woodcutter pairs, each Ability at an even
		/// value and its Flavor at the next odd one.
		/// </summary>
		STR_ScholarAbility,
		STR_ScholarFlavor,
		STR_TrapperAbility,
		STR_TrapperFlavor,
		STR_WoodcutterAbility,
		STR_WoodcutterFlavor,
		/// <summary>
		/// Values 38 and 39. Like the monk members, these keep a lowercase stem that string lookups
		/// must match exactly.
		/// </summary>
		STR_treasureHunterAbility,
		STR_treasureHunterFlavor,
		/// <summary>
		/// Value 40, the highest. With 41 rows in Rows, the valid range for any positional lookup
		/// is 0 to 40 inclusive.
		/// </summary>
		STR_Haunt11Activate,		
	}
	/// <summary>
	/// The same 41 keys as rowIds, written as strings and in the same order, so rowNames[(int)id]
	/// equals id.ToString() for every member. It is a public array on the shared instance, so any
	/// change to an element is seen by every caller of Instance. If a key is added, it must go at
	/// the same position here as in the enum.
	/// </summary>
	public string[] rowNames = new string[] {
		 	"STR_BlacksmithAbility",
		 	"STR_BlacksmithFlavor",
		 	"STR_BuskerAbility",
		 	"STR_BuskerFlavor",
		 	"STR_Haunt01Activate",
		 	"STR_Haunt02Activate",
		 	"STR_Haunt03Activate",
		 	"STR_Haunt04Activate",
		 	"STR_Haunt05Activate",
		 	"STR_Haunt06Activate",
		 	"STR_Haunt07Activate",
		 	"STR_Haunt08Activate",
		 	"STR_Haunt09Activate",
		 	"STR_Haunt10Activate",
		 	"STR_HerbalistAbility",
		 	"STR_HerbalistFlavor",
		 	"STR_HoboFlavor",
		 	"STR_HunterAbility",
		 	"STR_HunterFlavor",
		 	"STR_MinstrelAbility",
		 	"STR_MinstrelFlavor",
		 	"STR_monkAbility",
		 	"STR_monkFlavor",
		 	"STR_Sanctum01Message1",
		 	"STR_Sanctum02Message1",
		 	"STR_Sanctum03Message1",
		 	"STR_Sanctum04Message1",
		 	"STR_Sanctum05Message1",
		 	"STR_Sanctum06Message1",
		 	"STR_Sanctum07Message1",
		 	"STR_Sanctum08Message1",
		 	"STR_Sanctum09Message1",
		 	"STR_ScholarAbility",
		 	"STR_ScholarFlavor",
		 	"STR_TrapperAbility",
		 	"STR_TrapperFlavor",
		 	"STR_WoodcutterAbility",
		 	"STR_WoodcutterFlavor",
		 	"STR_treasureHunterAbility",
		 	"STR_treasureHunterFlavor",
		 	"STR_Haunt11Activate",
		 };
	/// <summary>
	/// Filled once by the private constructor, with one element per rowIds member at the index
	/// equal to that member's value. The list is public and shared through Instance, so adding,
	/// removing or reordering elements changes what every positional lookup returns for every
	/// caller.
	/// </summary>
	public List<TextCharactersRow> Rows = new List<TextCharactersRow> ();
	
	/// <summary>
	/// Nested class to gain lazy instantiation capability.
	/// </summary>
	private class NestedTextCharacters
	{
		/// <summary>
		/// Initializes the <see cref="Google2u.TextCharacters/NestedTextCharacters"/> class.
		/// </summary>
		static NestedTextCharacters ()
		{
		}
		
		/// <summary>
		/// The instance.
		/// </summary>
		internal static readonly TextCharacters instance = new TextCharacters ();
	}
	
	/// <summary>
	/// Prevents a default instance of the <see cref="Google2u.TextCharacters"/> class from being created.
	/// </summary>
	private TextCharacters ()
	{
		// Each TextCharactersRow receives eleven strings. The first is the key, and the rest are
		// the text in English, French, Italian, German, Spanish, Portuguese, Russian, simplified
		// Chinese, traditional Chinese and Polish, in that column order in every row. The key
		// repeats the matching rowIds name. No lookup here ever compares it, because rows are
		// found by position only.
		Rows.Add (new TextCharactersRow( "STR_BlacksmithAbility", "Can never break weapon", "Ne peut jamais briser d'arme", "Non può mai rompere l'arma", "Kann Waffe nie zerbrechen", "Nunca puede romper un arma", "Nunca quebra a arma", "Никогда не ломает оружие", "武器不会轻易断裂", "武器不會輕易斷裂", @"Jej broń nigdy się nie zniszczy" ));
		// The simplified Chinese text is a regular literal with \n escapes, so it carries hard
		// line breaks, while the traditional Chinese beside it is a verbatim @ literal with none.
		// Inside a verbatim literal a backslash is not an escape: \n would be stored as a
		// backslash and an n, and a double quote must be written twice.
		Rows.Add (new TextCharactersRow( "STR_BlacksmithFlavor", "Though lacking experience in combat, the Blacksmith knows armor. Sometimes turning toward the enemy lets the armor absorb what would have been a staggering blow.", "Bien qu’elle manquât d’expérience en tant que guerrière lorsqu’elle répondit à l’appel de la Reine, la Forgeronne connait bien les armures. Elle peut parfois se tourner vers une attaque, laissant l’armure absorber ce qui aurait été un coup très puissant.", "Anche se le mancava esperienza come guerriera quando ha risposto all'appello della Regina, da Fabbro conosce bene le armature. A volte riesce a girarsi verso un attacco, lasciando che la sua armatura assorba quello che sarebbe stato un colpo spaventoso.", "Obwohl ihr die Erfahrung als Kämpferin fehlte, als sie auf den Ruf der Königin reagierte, ist der Schmiedin der Umgang mit Rüstung wahrlich nicht fremd. Manchmal wendet sie sich in Richtung eines Angriffs, sodass ihre Rüstung das abfängt, was normalerweise ein niederschmetternder Schlag wäre.", "Aunque le faltaba experiencia como guerrera cuando acudió a la llamada de la reina, la Herrera sabe mucho de armaduras. A veces puede redirigir un ataque y conseguir que su armadura absorba lo que habría sido un golpe espectacular.", "Apesar de não ter tido muita experiência como guerreira quando atendeu ao chamado da Rainha, a ferreira é proficiente em armaduras. Às vezes, ela consegue sofrer um ataque para que sua armadura absorva o que poderia ter sido um golpe fatal.", "Кузнецу не хватало военного опыта, когда она ответила на зов королевы, однако она отлично разбирается в броне. Иногда броня Кузнеца помогает ей справляться с атаками, которые сокрушили бы любого другого.", "尽管铁匠在响应女王的号召之前缺乏战斗的经\n验，但是铁匠对武器以及护甲非常的熟悉，她\n可以利用对护甲的了解毫发无伤地承受敌方的\n攻击。", @"儘管鐵匠在響應女王的號召之前缺乏戰鬥的經驗，但是鐵匠對武器以及護甲非常的熟悉，她可以利用對護甲的了解毫髮無傷地承受敵方的攻擊。", @"Chociaż gdy odpowiadała na wezwanie Królowej, brakowało jej doświadczenia w walce, dobrze zna się na zbrojach. Czasem potrafi wystawić się na cios i pozwolić, by jej zbroja przyjęła cios, który kogoś innego zwaliłby z nóg."));
		Rows.Add (new TextCharactersRow( "STR_BuskerAbility", "Earns small amount of gold when in town", "Gagne quelques pièces d’or en ville", "Guadagna piccole quantità d'Oro quando si trova in città", "Verdient etwas Gold in der Stadt", "Gana una pequeña cantidad de oro en los pueblos", "Obtém pequena quantidade de ouro nas cidades", "В городе получает немного золота", "在镇上可以赚到少量的金币", "在鎮上可以賺到少量的金幣", "Zarabia drobne ilości złota w trakcie pobytu w mieście." ));
		Rows.Add (new TextCharactersRow( "STR_BuskerFlavor", "The Busker might be considered weak, if ever caught in a fair fight. With music by turns entertaining and distracting, if the battle turns the Busker is also fleet of foot. Performing wherever people gather, this rascal is rarely short of coin.", "Le Musicien peut sembler faible au combat. Sa musique est à la fois divertissante et distrayante, et si le combat tourne en sa défaveur, il peut courir très vite. Exerçant son métier partout où les gens se rassemblent, il est rarement à court d'argent.", "L'astuto musico sarebbe considerato debole, se mai dovesse combattere con correttezza. La sua musica una volta intrattiene, l'altra distrae e se la battaglia gli si ritorce contro, dimostra di essere di piede veloce. Mostrando la sua arte ovunque si riunisca la gente, è raramente privo di denaro.", "Der trickreiche Straßenmusiker würde vielleicht als schwach angesehen werden, sollte er jemals fair kämpfen. Seine Musik ist abwechselnd unterhaltend und ablenkend und wenn sich das Blatt im Kampf gegen ihn wendet, erweißt er sich als leichtfüßig. Außerdem mangelt es ihm selten an Geld, da er sein Handwerk immer dort zum Besten gibt, wo sich Leute versammeln.", "El astuto Músico callejero podría considerarse débil si alguna vez jugara limpio. Su música a veces entretiene y otras distrae, y si el combate va mal, sus pies son rápidos. Ejerce su oficio allá donde la gente se reúne, así que no suele ir corto de dinero.", "O embusteiro até poderia ser considerado fraco em uma luta justa. Suas músicas são divertidas e distrativas, e se a luta se virar contra ele, pode ter certeza de que fugirá. Aproveitando-se das aglomerações de pessoas, ele quase nunca fica sem dinheiro.", "Если бы хитрый Бродячий артист сражался честно, его бы посчитали слабым. Его музыка отвлекает и развлекает, а если обстоятельства складываются не в его пользу, он ловко сбегает. Демонстрируя свои трюки при большом скоплении народа, он редко остается без денег.", @"机警的卖艺人绝不会与敌人正面交锋，这并非他的长处。卖艺人的音乐可以愉悦身心也能扰乱敌人的心智，同时如果被敌人盯上，他也能健步如飞地逃离危险。当然，依靠卖艺为生的他，多去城镇与市集内逛逛肯定不会太缺钱。", @"機警的賣藝人絕不會與敵人正面交鋒，這並非他的長處。賣藝人的音樂可以愉悅身心也能擾亂敵人的心智，同時如果被敵人盯上，他也能健步如飛地逃離危險。當然，依靠賣藝為生的他，多去城鎮與市集內逛逛肯定不會太缺錢。", @"Podstępnego Grajka można by uznać za słabego, gdyby kiedykolwiek walczył uczciwie. Jego muzyka jest na zmianę przyjemna i rozpraszająca, a jeśli bitwa nie idzie po jego myśli, potrafi szybko wiać. Gra wszędzie, gdzie zbiorą się ludzie, więc jego sakiewka rzadko jest pusta."));
		Rows.Add (new TextCharactersRow( "STR_Haunt01Activate", "\"Tollgates on all the crossroads. Ambushes on every winding road. No wagon shall reach its destination intact. The highways are mine!\"", "«\u00A0Des barrières de péage à chaque carrefour. Des embuscades sur chaque route sinueuse. Aucun chariot n'atteindra sa destination intacte. Les grandes routes sont à moi !\u00A0»", "\"Pedaggi a tutti i bivi. Imboscate su ogni strada tortuosa. Nessun carro deve raggiungere intatto la propria destinazione. Queste strade sono le mie!\"", "„Schlagbäume an allen Kreuzungen. Ein Hinterhalt auf jeder sich windenden Straße. Kein Fuhrwerk soll heil den Bestimmungsort finden. Die Straßen gehören mir!“", "\"Hay peajes en todas las encrucijadas. Emboscadas en todos los caminos serpenteantes. Ningún carro llegará intacto a su destino. ¡Las carreteras son mías!\".", "\"Pedágios em todas as encruzilhadas. Emboscadas a cada estrada sinuosa. Nenhuma carroça chegará intacta ao seu destino. As estradas são minhas!\"", "«Заставы на всех перекрестках. Засады за каждым поворотом дороги. Ни одна повозка не доберется до места назначения без потерь. Дороги принадлежат мне!»", "“所有十字路口都设立了收费关卡。每条蜿蜒道路上都设有伏击。没有一辆车能完好无损地到达目的地。大路是我的！”", "“所有十字路口都設立了收費關卡。每條蜿蜒道路上都設有伏擊。沒有一輛車能完好無損地到達目的地。大路是我的！”", @"„Rogatki na każdym rozdrożu. Zasadzki na każdej krętej drodze. Żaden wóz nie dotrze do swego celu w jednym kawałki. Gościńce są moje!”" ));
		Rows.Add (new TextCharactersRow( "STR_Haunt02Activate", "\"Tick tock tock tick. The hour hand is ablur and stars wheel above. Watch the moon: up and down, full and gone. Call me old? Call me mad? I've all the time in the world.\"", "«\u00A0Tic tac tic tac. La petite aiguille bouge rapidement et les étoiles tournoient au-dessus. Regardez la lune : elle se lève et se couche, elle est pleine et elle s’en va. Dites que je suis vieux. Dites que je suis fou. J'ai tout le temps du monde.\u00A0»", "\"Tic tac tic tac. La lancetta delle ore è offuscata e le stelle ruotano in alto. Guarda la luna: su e giù, piena e nuova. Vuoi chiamarmi vecchio? Vuoi chiamarmi folle? Io ho tutto il tempo del mondo.\"", "„Tick, tack, tick, tack. Der Stundenzeiger ist verschwommen und die Sterne drehen sich oben. Sieh den Mond: hoch und nieder, voll und leer. Nenn mich alt? Nenn mich verrückt? Ich habe alle Zeit der Welt.“", "\"Tic, tac, tic, tac. Pasan las horas y las estrellas cambian de posición. Observa la luna: arriba y abajo, llena y nueva. ¿Soy viejo? ¿Estoy loco? Tengo todo el tiempo del mundo\".", "\"Tique-taque-tique-taque. O ponteiro está agitado e as estrelas giram no céu. Olhe para a lua: sobe e desce, cheia e nova. Acha que a idade chegou para mim? Acha que enlouqueci? Tive todo o tempo do mundo.\"", "«Тик-так, так-тик. Часовая стрелка расплывается и начинает бешено вертеться по кругу. Смотри на луну: вот она взошла, вот она опять исчезла; вот она полная, вот она превратилась в месяц. Назовешь меня стариком? Назовешь меня безумцем? Я владею временем во всем мире».", "“滴答滴答…时针模糊不清，行星在上面旋转。看月亮：升起又落下，阴晴与圆缺。说我老吗？说我疯了吗？我拥有世界上的所有时间。”", "“滴答滴答…時針模糊不清，行星在上面旋轉。看月亮：升起又落下，陰晴與圓缺。說我老嗎？說我瘋了嗎？我擁有世界上的所有時間。”", @"„Tik-tak, tik-tak. Mała wskazówka nigdy nie ustaje, a gwiazdy ciągle wirują. Obserwuj księżyc: do góry i w dół, pełnia i nów. Jestem stary? Szalony? Mam czas do końca świata.”" ));
		Rows.Add (new TextCharactersRow( "STR_Haunt03Activate", "\"This is going to be hilarious! Well, I'll be laughing anyway.\"", "«\u00A0Ça va être amusant ! Dans tous les cas je vais rigoler.\u00A0»", "\"Sarà esilarante! Beh, io riderò in ogni caso.\"", "„Das wird ein solcher Spaß! Na ja, ich werde auf jeden Fall lachen.“", "\"¡Esto va a ser divertidísimo! Bueno, por lo menos para mí\".", "\"Isso vai ser hilário! Bom, eu vou rir de qualquer forma.\"", "«Будет очень смешно! По крайней мере, я точно буду смеяться».", "“这将会非常有趣！”好吧，反正我会笑的。”", "“這將會非常有趣！”好吧，反正我會笑的。 ”", @"„To będzie przekomiczne! Przynajmniej ja będę się śmiać.”" ));
		// Index 7 of the run of haunt rows added in order at indexes 4 to 13.
		Rows.Add (new TextCharactersRow( "STR_Haunt04Activate", "\"Woe to your godlings rendered powerless, for their Father returns.\"", "«\u00A0Malheur à vos divinités impuissantes, car leur père est de retour.\u00A0»", "\"Sventura ai tuoi miseri Dei resi impotenti, perché il loro Padre è di ritorno.\"", "„Weine um deine niederen Götter, die ihre Macht verloren haben, denn ihr Vater ist zurück.“", "\"Pobres de vuestros dioses de pacotilla que se quedan sin poder, porque su Padre regresa\".", "\"Ai de tuas deidades decaídas, pois o Pai retornará.\"", "«Оплакивайте жалкие силы ваших божков, ибо их Отец возвратился».", "“你们那些所谓的神灵无用且悲哀，现在，见证万神之\n父，真神的降临！”", "“你們那些所謂的神靈無用且悲哀，現在，見證萬神之父，真神的降臨！”", @"„Lamentujcie swoim bezsilnym bożkom, albowiem ich Ojciec powraca.”" ));
		Rows.Add (new TextCharactersRow( "STR_Haunt05Activate", "\"They think they're after me gold, but forsooth I’m after their blood.\"", "«\u00A0Ils pensent en avoir après mon or, mais à vrai dire, j’en ai après leur sang.\u00A0»", "\"Pensano di poter sottrarre il mio Oro, ma invero sono io che sottrarrò loro il sangue.\"", "„Sie glauben, sie sind hinter meinem Gold her, in Wahrheit bin ich hinter ihrem Blut her.“", "\"Creen que van a por mi oro, pero en realidad yo voy a por su sangre\".", "\"Acham que estão atrás do meu ouro, mas, na realidade, eu quem estou atrás do sangue deles.\"", "«Они считают, что пришли за моим золотом, но на самом деле это я пришел за их жизнями».", "“他们都以为他们可以夺走我的财宝，事实上是我盯上了他们的性命。”", "“他們都以為他們可以奪走我的財寶，事實上是我盯上了他们的性命。", @"„Myślą, że wezmą se moje złoto, ale doprawdy, to ja wezmę ich krew.”" ));
		Rows.Add (new TextCharactersRow( "STR_Haunt06Activate", "\"My storms will blot out the sun. In darkness will the ritual be complete.\"", "« Mes tempêtes masqueront le soleil. Le rituel s'achèvera dans les ténèbres. »", "\"Le mie tempeste oscureranno il sole. Così, nell'oscurità, il rituale si completerà.\"", "„Meine Stürme werden die Sonne ausblasen. In der Dunkelheit wird das Ritual vollendet sein.“", "\"Mis tormentas ocultarán el sol. El ritual se completará bajo la oscuridad\".", "“As minhas tempestades obscurecerão o sol. Na escuridão o ritual se completará.”", "«Мои бури затмят солнце. И во тьме ритуал будет завершен.»", "“我的暴风将遮蔽太阳。仪式将在黑暗中完成。”", "“我的暴風將遮蔽太陽。儀式將在黑暗中完成。”", @"„Moje burze zakryją słońce. W mroku dokona się rytuał.”" ));
		Rows.Add (new TextCharactersRow( "STR_Haunt07Activate", "\"Brigandy is rampant in this land. Luckily, I have plenty of rope.\"", "«\u00A0Les brigands infestent cette terre. Heureusement, j'ai beaucoup de corde.\u00A0»", "\"Infuria il brigantaggio in questo luogo. Per fortuna ho fune in abbondanza.\"", "„Räuber und Banditen gibt es in diesem Land zuhauf. Zum Glück hab ich ein langes Seil.“", "\"En esta tierra hay muchos bandidos. Por suerte, tengo cuerda de sobra\".", "\"A bandidagem está desenfreada nestas terras. Felizmente, tenho certa liberdade.\"", "«В этих землях свирепствуют разбойники. К счастью, у меня хватит петель на всех».", "“强盗在这片土地上很猖狂。幸运的是，我有足够的绳子。”", "“強盜在這片土地上很猖狂。幸運的是，我有足夠的繩子。”", @"„Na tych ziemiach panuje rozbójnictwo. Na szczęście mam dużo liny.”" ));
		Rows.Add (new TextCharactersRow( "STR_Haunt08Activate", "\"Fahrul has set itself up like kindling in a hearth and I shall be the spark to set the world ablaze!\"", "«\u00A0Fahrul s’est embrasée d’elle-même dans un âtre et je serai l'étincelle qui enflammera le monde !\u00A0»", "\"Fahrul si è sistemata come gli sterpi in un focolare e io sarò la scintilla che incendierà il mondo intero!\"", "„Fahrul hat sich selbst wie Zunder in einer Feuerstelle arrangiert. Und ich werde der Funken sein, der die Welt lichterloh brennen lässt!“", "\"¡Fahrul es como la leña de la chimenea, y yo seré la chispa que prenda fuego a este mundo!\".", "\"Fahrul acabou se tornando a lenha de uma lareira e eu serei a brasa que incendiará o mundo!\"", "«Фарул считается пристанищем всех, у кого в сердце пылает огонь. Что ж, я буду искрой, которая подожжет весь мир!»", "“法汝像在壁炉里点燃了火一样点燃了自己，我将成为点燃世界的火花!”", "“法汝像在壁爐裡點燃了火一樣點燃了自己，我將成為點燃世界的火花!”", @"„Fahrul stał się podpałką w palenisku, a ja będę iskrą, która podpali świat!”" ));
		Rows.Add (new TextCharactersRow( "STR_Haunt09Activate", "\"When last I walked this land, it was not called Fahrul. Still, I will reign supreme here again.\"", "« Ces terres ne portaient pas le nom de Fahrul la dernière fois que je les ai arpentées. Mais je régnerai à nouveau ici. »", "\"L'ultima volta che ho calpestato questa terra, non si chiamava Fahrul. Ma tornerò di nuovo a regnare sovrano.\"", "„Als ich das letzte Mal auf diesem Land wandelte, nannte man es nicht Fahrul. Dennoch werde ich erneut uneingeschränkt herrschen.“", "\"La última vez que caminé por esta tierra, no se llamaba Fahrul. Aun así, volveré a hacerme con su control\".", "“Quando estive nessas terras da última vez, não se chamava Fahrul. Mas eu reinarei supremamente mesmo assim.”", "«Когда мне в последний раз довелось пройти по этим землям, они еще не назывались Фарулом. Однако я вновь захвачу верховную власть в этих местах.»", "“我上次踏上这片土地时，它还不叫法汝呢。不过，我还是会再次成为这里的至高统领的。”", "“我上次踏上這片土地時，它還不叫法汝呢。不過，我還是會再次成為這裡的至高統領的。”", @"„Gdy ostatnim razem przekraczałem te ziemie, nie nazywały się one Fahrulem. Ale i tak wrócą pod moje rządy.”" ));
		// The English, German, Portuguese and Polish columns use \n to put the three spoken lines
		// on separate lines. The other columns keep them on one line separated by spaces, so these
		// translations render with different line counts.
		Rows.Add (new TextCharactersRow( "STR_Haunt10Activate", "\"My brother and I do everything together.\"\n\"Even kill.\"\n\"Even Die.\"", "« Mon frère et moi sommes inséparables. » « Même quand il s'agit de tuer. » « Même quand il s'agit de mourir. »", "\"Io e mio fratello facciamo tutto insieme.\" \"Persino uccidere.\" \"Persino morire.\"", "„Mein Bruder und ich machen alles gemeinsam.“\n„Selbst töten.“\n„Selbst sterben.“", "\"Mi hermano y yo lo hacemos todo juntos\". \"Incluso matar\". \"Incluso morir\".", "“Meu irmão e eu fazemos tudo juntos.” \n“Até matar.”\n“Até morrer.”", "«Мы с братом всё делаем вместе.» «Даже убиваем.» «Даже умираем.»", "“我和我哥哥什么事都会一起做。” “就算是杀戮。” “就算是死亡。”", "“我和我哥哥什麼事都會一起做。” “就算是殺戮。” “就算是死亡。”", "„Mój brat i ja robimy wszystko razem.”\n„Nawet zabijamy.”\n„Nawet umieramy.”" ));
		Rows.Add (new TextCharactersRow( "STR_HerbalistAbility", "Small chance of finding herbs when in the wilderness", "Petite chance de trouver des herbes dans la jungle", "Piccola probabilità di trovare erbe quando si trova nelle aree selvagge", "Geringe Chance, in der Wildnis Kräuter zu finden", "Pequeña probabilidad de encontrar hierbas en campo abierto", "Chance pequena de encontrar ervas na selva", "Небольшой шанс найти травы, если находится на природе", "小几率在荒野中找到草药", "小機率在荒野中找到草藥", "Mała szansa na znalezienie ziół podczas przemierzania dziczy." ));
		// The Chinese and Polish columns are verbatim @ literals and the rest are regular ones.
		// None of them contains a backslash or a double quote, so the choice does not change the
		// stored text.
		Rows.Add (new TextCharactersRow( "STR_HerbalistFlavor", "Wise in the ways of nature, the Herbalist can make highly effective use of healing items. While travelling, the Herbalist is always watching out for useful herbs and plants.", "Très instruite sur la nature, l’Herboriste peut se servir des objets curatifs de façon très efficace. Pendant ses voyages, elle cherche toujours à trouver des herbes et des plantes utiles.", "L'erborista è un'esperta dei metodi della natura e può fare un uso molto efficace degli oggetti curativi. Quando viaggia cerca sempre eventuali erbe e piante utili.", "Jedes noch so kleine Pflänzchen ist der Herbalistin bekannt und sie kann Heilgegenstände äußerst effektiv einsetzen. Sie hält auf ihren Reisen stets die Augen nach nützlichen Kräutern und Pflanzen offen.", "Gran conocedora de la naturaleza, la Herborista es capaz de hacer un uso muy eficaz de los objetos de curación. Mientras viaja, siempre busca hierbas y plantas útiles.", "Sábia quando se trata da natureza, a herborista consegue aproveitar muito os itens de cura. Durante as viagens, ela sempre está à procura de ervas e plantas úteis.", "Травница изучает природу, поэтому прекрасно знает, как использовать лечебные предметы. Во время путешествий она собирает полезные травы и растения.", @"草药师对大自然了若指掌，同时能够更有效地使用药品。在旅途中她也不忘四处寻找和采摘可用的药草。", @"草藥師對大自然了若指掌，同時能夠更有效地使用藥品。在旅途中她也不忘四處尋找和採摘可用的藥草。", @"Zielarka poznała drogi natury i nikt się nie zna na miksturach tak jak ona. Podczas podróży zawsze szuka przydatnych ziół i roślin."));
		Rows.Add (new TextCharactersRow( "STR_HoboFlavor", "Ignored and forgotten by the world, misfortune has been the only constant in the Hobo's life. But, fires stoked by a recent act of generosity, this wanderer would now defy those who threaten Fahrul.", "Mis à l'écart et oublié du monde, la misère fut la seule et éternelle compagne du mendiant. Mais un geste de générosité à ravivé sa flamme ; il se dresse désormais face à ceux qui menacent Fahrul.", "Il Senzatetto, ignorato e dimenticato dal mondo, ha avuto solo la sfortuna per compagna. Ma un atto di generosità lo ha rianimato e ora sfiderebbe chiunque osi minacciare Fahrul.", "Ignoriert und von der Welt vergessen war Unglück bislang die einzige Konstante im Leben des Landstreichers. Doch eine großzügige Tat hat sein Feuer entfacht, und nun würde er all jenen trotzen, die Fahrul bedrohen.", "Todos han ignorado y olvidado a este vagabundo. Su único compañero constante ha sido el infortunio. Pero un acto de generosidad ha reavivado su fuego interior, y ahora desafiará a aquellos que amenacen Fahrul.", "Ignorado e esquecido pelo mundo, o azar é a única coisa constante na vida do mendigo. Contudo, um ato de generosidade lhe reacendeu a chama e agora ele enfrentará qualquer um que ameaçar Fahrul.", "Невезение\u00A0— единственное, что осталось в жизни Хобо, забытого и покинутого всеми. Но щедрый поступок вновь раздул огонь его духа, и теперь он бросит вызов любому, кто будет угрожать Фарулу.", "一掷千金浑是胆,家徒四壁不知寒，善举惊醒梦中人，怒拳誓卫法汝人。", "一擲千金渾是膽,家徒四壁不知寒，善舉驚醒夢中人，怒拳誓衛法汝人。", @"W życiu zapomnianego i ignorowanego przez świat Nędzarza niezmienne było tylko nieszczęście. Ale akt hojności rozpalił w nim ogień i Nędzarz postanowił sprzeciwić się tym, którzy zagrażają Fahrulowi."));
		Rows.Add (new TextCharactersRow( "STR_HunterAbility", "Can isolate enemies in combat", "Peut isoler les ennemis en combat", "Può isolare i nemici in combattimento", "Kann Feinde im Kampf isolieren", "Puede aislar a los enemigos en combate", "Pode isolar inimigos em combate", "Изолирует врагов во время битвы", "能在战斗中孤立目标", "能在戰鬥中孤立目標", "Może odseparowywać przeciwników w trakcie walki" ));
		Rows.Add (new TextCharactersRow( "STR_HunterFlavor", "The Hunter is fast, precise and watchful. Skilled at avoiding danger while travelling overland or underground, the Hunter attacks with deadly accuracy in combat.", "Le Chasseur est rapide, précis et vigilant. Il est doué pour éviter les dangers aussi bien à l’extérieur qu’en sous-sol. Il attaque avec une précision mortelle.", "Il cacciatore è veloce, preciso e vigile. È abile nell'evitare il pericolo quando si sposta sulla superficie o sottoterra e in combattimento attacca con una precisione letale.", "Der Jäger ist schnell, präzise und wachsam. Er versteht es, auf seiner Reise auf der Ober- und in der Unterwelt Gefahren zu vermeiden und er greift mit tödlicher Genauigkeit an.", "El Cazador es observador, rápido y preciso. Tiene la habilidad de evitar el peligro mientras viaja por el supramundo o el inframundo, y ataca en combate con una precisión mortífera.", "O golpe do caçador é rápido, preciso e vigilante. Ele tem a capacidade de evitar o perigo em viagens na superfície e no subterrâneo e ataca com uma precisão letal em combates.", "Охотник отличается быстротой, точностью и наблюдательностью. Он отлично умеет избегать опасности, путешествуя по земле или под землей, а в битве наносит удары со смертельной точностью.", "经验老道的猎人们往往迅捷，精准，眼观六路，耳听八方。不论身处何地，都可以本能地避开危险，并且准确迅速地展开还击。", "經驗老道的獵人們往往迅捷，精準，眼觀六路，耳聽八方。不論身處何地，都可以本能地避開危險，並且準確迅速地展開還擊。", "Łowca jest szybki, dokładny i czujny. Potrafi unikać niebezpieczeństwa na powierzchni i pod ziemią, ale gdy musi, uderza z zabójczą celnością." ));
		// Ability rows hold only a short effect line. Nothing in this class links an Ability row
		// to its Flavor row beyond the shared key stem and adjacent indexes, here 19 and 20.
		Rows.Add (new TextCharactersRow( "STR_MinstrelAbility", "Gives XP boost to nearby players", "Donne un bonus d’EXP aux joueurs à proximité", "Garantisce PE extra ai giocatori vicini", "Verleiht naheliegenden Spielern EP-Schub", "Mejora la EXP a los jugadores cercanos", "Concede impulso de EXP a jogadores próximos", "Ближайшие к ней игроки получают дополнительные очки опыта", "给附近的玩家带来经验值提升", "給附近的玩家帶來經驗值提升", "Zwiększa zdobywane PD pobliskich graczy" ));
		Rows.Add (new TextCharactersRow( "STR_MinstrelFlavor", "The Minstrel is formally educated in the performance of music and the recitation of great ballads. Such songs inspire companions to strive for excellence in combat, and to ponder well their shared experiences.", "La Ménestrelle sait jouer de la musique et réciter de belles balades. Ses chansons incitent ses compagnons à se battre et à réfléchir à leurs expériences partagées.", "Il menestrello ha ricevuto un'educazione formale nell'esecuzione della musica e nella declamazione di grandi ballate. Le sue canzoni ispirano i suoi compagni a lottare per l'eccellenza nel combattimento e a riflettere bene sulle loro esperienze condivise.", "Die Minnesängerin hat alles was es im Bereich musikalischer Darbietung zu lernen gibt ausführlichst studiert. Ihre Lieder beflügeln ihre Kameraden, im Kampf das Äußerste zu geben und gut über die gemeinsamen Erfahrungen nachzudenken.", "La Juglar se ha formado en el arte de interpretar música y recitar excelentes baladas. Sus canciones inspiran a sus compañeros para superarse en combate y para reflexionar sobre sus experiencias.", "A trovadora tem uma boa formação na execução de peças musicais e recitação de grandes baladas. Suas canções inspiram os companheiros a combater com excelência e a pensar nas experiências compartilhadas.", "Менестрель великолепно играет на музыкальных инструментах и поет баллады. Ее песни вдохновляют остальных на борьбу и разумное использование навыков.", "受过正统礼乐教育的吟游诗人能够记下并演奏\n伟大的民谣。她的歌曲能在战斗中鼓舞自己的\n同伴，同时给予他们启示与灵感。", @"受過正統禮樂教育的吟遊詩人能夠記下並演奏偉大的民謠。她的歌曲能在戰鬥中鼓舞自己的同伴，同時給予他們啟示與靈感。", @"Minstrela odebrała formalną edukację w zakresie gry na instrumentach i recytacji wielkich ballad. Jej pieśni inspirują towarzyszy do dokładania wszelkich wysiłków w walce, a także do rozmyślania nad wspólnymi doświadczeniami."));
		// The key string passed here is never checked against rowIds. A typo in it would go
		// unnoticed by every lookup, since each one goes by position and not by this value.
		Rows.Add (new TextCharactersRow( "STR_monkAbility", "Grants focus to allies after successfully rolling a Crit or Death Blow in combat.", "En combat, confère de la concentration aux alliés après un jet de coup critique ou de coup fatal réussi.", "Fornisce concentrazione agli alleati, dopo aver lanciato un Colpo Critico o Mortale riuscito in combattimento.", "Gewährt Verbündeten Fokus, wenn im Kampf Kritischer Treffer oder Todesschlag gewürfelt wird.", "Otorga Concentración a los aliados tras infligir un golpe crítico o un golpe de la muerte en combate.", "Dá foco a aliados após rolar com sucesso um golpe mortal ou crítico em combate.", "Успешно выбрасывает критический или смертельный удар в битве, после чего восполняет очки фокуса союзников.", "在战斗中成功打出暴击或致命一击后可以给队友增加专注。", "在戰鬥中成功打出暴擊或致命一擊後可以給隊友增加專注。", "Daje punkty skupienia sojusznikom po wyrzuceniu Ciosu krytycznego albo zadaniu Śmiertelnego ciosu." ));
		Rows.Add (new TextCharactersRow( "STR_monkFlavor", "Living a mostly secluded life has allowed the Monk to perfect mystical techniques useful in battle. A boon to allies, the Monk can heal wounds and restore focus in the midst of combat.", "Grâce à une vie de reclus passée à parfaire son corps et son esprit, le moine perfectionna ses techniques mystiques utiles au combat. Il est une bénédiction pour ses alliés, pouvant soigner leurs blessures et restaurer leur concentration en pleine bataille.", "Avendo passato gran parte della sua vita in solitudine ad affinare il suo corpo e la sua mente, il Monaco ha perfezionato delle tecniche mistiche utili in battaglia. È una benedizione per i suoi alleati, è abile nel curare le ferite e ripristinare la concentrazione durante un combattimento.", "Der Mönch hat den Großteil seines Lebens in Abgeschiedenheit verbracht, seinen Körper und Verstand trainiert und dadurch mystische Techniken perfektioniert, die ihm im Kampf zugute kommen. Für seine Verbündeten ist er ein Segen. Er kann ihre Wunden heilen und ihren Fokus mitten im Kampf wiederherstellen.", "Tras pasar la mayor parte de su vida aislado puliendo su cuerpo y su mente, el monje ha conseguido perfeccionar técnicas místicas útiles para la batalla. Es una bendición para sus aliados, pues puede curar sus heridas y restaurar su Concentración en mitad de un combate.", "Ao passar a maioria de sua vida recluso, burilando seu corpo e mente, o monge aperfeiçoou técnicas místicas úteis em batalha. É um benefício a seus aliados, podendo curar feridas e restaurar o foco no meio do combate.", "Монах большую часть жизни провел в уединении, доводя свое тело и разум до совершенства. Он освоил мистические техники, которые будут полезны в битве. Он очень полезный союзник, поскольку может лечить раны и восстанавливать очки фокуса своих товарищей в битве.", @"这位僧侣将大部分的时间都花在了隐修上，以磨炼他的身体和意志。他能在战斗中使用一些非常有用的神秘技能。他能在战斗中给队友加上增益状态，给他们治疗伤口，恢复他们的专注。", @"這位僧侶將大部分的時間都花在了隱修上，以磨煉他的身體和意志。他能在戰鬥中使用一些非常有用的神秘技能。他能在戰鬥中給隊友加上增益狀態，給他們治療傷口，恢復他們的專注。", @"Mnich większość życia spędził w odosobnieniu, trenując swoje ciało i umysł, i doskonale opanował mistyczne techniki przydatne w walce. Jest opoką swoich sojuszników, bo może leczyć ich rany i odnawiać punkty skupienia w trakcie bitwy."));
		// The 24th Add, index 23, matching rowIds.STR_Sanctum01Message1. Each sanctum row holds a
		// single quoted line.
		Rows.Add (new TextCharactersRow( "STR_Sanctum01Message1", "\"Wherever there is light, there is also shadow.\"", "«\u00A0Partout où il y a de la lumière, il y a des ténèbres.\u00A0»", "\"Dove c'è luce, c'è anche ombra.\"", "„Wo Licht ist, ist auch Schatten.“", "\"Donde hay luz también hay sombras\".", "\"Onde há luz, há sombra.\"", "«Без тьмы не будет и света».", "“正气永于心，光暗不相离。”", "“正氣永於心，光暗不相離。”", @"„Tam, gdzie jest światło, jest również cień.”" ));
		// The English column uses curly quotes typed directly, which a regular literal accepts
		// without escaping; other rows escape straight quotes instead.
		Rows.Add (new TextCharactersRow( "STR_Sanctum02Message1", "“I believe we have much to teach each other.”", "«\u00A0Je crois que nous avons beaucoup de choses à apprendre l’un de l'autre.\u00A0»", "\"Credo ci sia molto che possiamo insegnarci l'un l'altro.\"", "„Ich glaube, wir können uns gegenseitig viel beibringen.“", "\"Creo que tenemos muchas cosas que enseñarnos\".", "\"Acredito que temos muito a ensinar um ao outro.\"", "«Я думаю, мы многому сможем научить друг друга».", "“三人行，必有我师焉。”", "“三人行，必有我師焉。”", @"„Uważam, że możemy się od siebie wiele nauczyć.”" ));
		Rows.Add (new TextCharactersRow( "STR_Sanctum03Message1", "\"Purity of body and spirit will determine your fate\"", "«\u00A0La pureté du corps et de l’esprit détermine votre destin.\u00A0»", "\"La purezza del corpo e dello spirito determineranno il tuo destino.\"", "„Die Reinheit von Körper und Seele wird dein Schicksal entscheiden.“", "\"La pureza de cuerpo y espíritu determinará tu destino\".", "\"A pureza do sangue e do espírito determinarão seu destino.\"", "«Твою судьбу определит чистота тела и духа».", "“命数如织，吾当修身净心而求索。”", "“命數如織，吾當修身淨心而求索。”", @"„Czystość ciała i ducha określi twój los.”" ));
		Rows.Add (new TextCharactersRow( "STR_Sanctum04Message1", "\"Excellent, now go and spill the blood of your foes.\"", "«\u00A0Parfait, maintenant, allez faire couler le sang de vos ennemis.\u00A0»", "\"Eccellente, ora va' e versa il sangue dei tuoi nemici.\"", "„Ausgezeichnet, geh jetzt und vergieße das Blut deiner Feinde.“", "\"Excelente, ahora vete y derrama la sangre de tus enemigos\".", "\"Excelente, agora vá derramar o sangue dos seus inimigos.\"", "«Отлично, а теперь иди и пролей кровь своих врагов».", "“锋芒尽已备,饮尽仇雠血。”", "“鋒芒盡已備,飲盡仇讎血。”", @"„Doskonale, a teraz idź i przelej krew swoich wrogów.”" ));
		Rows.Add (new TextCharactersRow( "STR_Sanctum05Message1", "\"Your skin is rock, your mind a fortress. Go forth.\"", "«\u00A0Votre peau est telle une pierre, votre esprit, tel une forteresse. Mettez-vous en route.\u00A0»", "\"La tua pelle è roccia, la tua mente una fortezza. Procedi.\"", "„Deine Haut ist ein Fels, dein Geist eine Festung. Geh jetzt.“", "\"Tu piel es de piedra y tu mente una fortaleza. Márchate\".", "\"Sua pele é rocha, sua mente fortaleza. Siga em frente.\"", "«Твое тело — камень, твой рассудок — крепость. Двигайся только вперед».", "“坚若磐石，稳如泰山。”", "“堅若磐石，穩如泰山。”", @"„Twoja skóra jest kamieniem, twój umysł fortecą. Idź naprzód.”"));
		Rows.Add (new TextCharactersRow( "STR_Sanctum06Message1", "\"Excellent. You and I are going to get rich together.\"", "«\u00A0Excellent. Nous allons devenir riches ensemble.\u00A0»", "\"Eccellente. Io e te insieme diventeremo ricchi.\"", "„Wunderbar. Du und ich, gemeinsam werden wir reich.“", "\"Excelente. Tú y yo nos vamos a hacer ricos juntos\".", "\"Excelente. Enriqueceremos juntos.\"", "«Отлично. Вместе мы разбогатеем».", "“钱非身外物,一生求何苦? ”", "“錢非身外物,一生求何苦? ”", @"„Doskonale. Wzbogacimy się razem.”" ));
		Rows.Add (new TextCharactersRow( "STR_Sanctum07Message1", "“Release the power of your mind and there is nothing you cannot accomplish”", "«\u00A0Libérez le pouvoir de votre esprit, et vous pourrez accomplir tout ce que vous voudrez.\u00A0»", "\"Libera il potere della tua mente e niente per te sarà più impossibile.\"", "„Lass der Kraft deines Geistes freien Lauf und es gibt nichts, das du nicht erreichen kannst.“", "\"Libera el poder de tu mente y no habrá nada que no puedas lograr\".", "\"Libere o poder da sua mente e não haverá nada que não consiga fazer.\"", "«Освободи силу своего разума, и любая цель будет тебе подвластна».", "“顽石之意，岂致无成？”", "“頑石之意，豈致無成？”", @"„Uwolnij moc swojego umysłu, a osiągniesz wszystko!”" ));
		Rows.Add (new TextCharactersRow( "STR_Sanctum08Message1", "“I beg you, help me heal this world.”", "«\u00A0Je vous en supplie, aidez-moi à soigner ce monde.\u00A0»", "\"Ti prego, aiutami a guarire questo mondo.\"", "„Ich bitte dich, hilf mir, diese Welt zu heilen.“", "\"Te lo ruego, ayúdame a curar este mundo\".", "\"Eu lhe imploro! Ajude-me a curar este mundo.\"", "«Умоляю, помоги излечить этот мир».", "“净汝心，除乱世。”", "“淨汝心，除亂世。”", @"„Błagam, pozwól mi uleczyć ten świat.”" ));
		Rows.Add (new TextCharactersRow( "STR_Sanctum09Message1", "\"Go, hero. Let the wind guide you.\"", "«\u00A0Allez-y, héros. Laissez le vent vous porter.\u00A0»", "\"Vai, eroe. Lasciati guidare dal vento.\"", "„Geh, Held. Möge der Wind dich leiten.“", "\"Márchate, héroe. Que el viento te guíe\".", "\"Vai. E que o vento te guie.\"", "«Вперед, герой. Следуй за ветром».", "“风劲角弓鸣,前路见清明。”", "“風勁角弓鳴,前路見清明。”", @"„Idź, bohaterze. Niech niesie cię wiatr.”" ));
		// The 33rd Add, index 32, matching rowIds.STR_ScholarAbility. Later calls continue one
		// index per call up to 40.
		Rows.Add (new TextCharactersRow( "STR_ScholarAbility", "Small chance of gaining focus in the wilderness", "Petite chance de gagner de la concentration dans la jungle", "Piccola probabilità di ottenere concentrazione nelle aree selvagge", "Geringe Chance, in der Wildnis Fokus zu erhalten", "Pequeña probabilidad de obtener Concentración en campo abierto", "Chance pequena de ganhar foco na selva", "Небольшой шанс получения очков фокуса, если находится на природе", "小几率在荒野中获得专注", "小機率在荒野中獲得專注", "Mała szansa na zdobycie punktów skupienia podczas przemierzania dziczy." ));
		Rows.Add (new TextCharactersRow( "STR_ScholarFlavor", "While other heroes are keeping fit or maintaining their weapons, the Scholar’s nose is buried deep in books. Ceaseless study keeps the mind sharp and ever ready to make a sure strike in the tangle of combat.", "Alors que les autres héros s’entraînent ou entretiennent leurs armes, l’Érudit garde le nez plongé dans ses livres. Ses études incessantes lui permettent de garder l’esprit vif, mais il est toujours prêt à placer un bon coup pendant un combat.", "Mentre gli altri eroi si allenano o si prendono cura delle loro armi, lo Studioso ha il naso sprofondato nei libri. Tale dedizione allo studio potenzia notevolmente il suo intelletto. Lo Studioso è sempre pronto a sferrare un colpo preciso e sicuro nel groviglio del combattimento.", "Während sich andere Helden fit halten oder sich um ihre Waffen kümmern, vergräbt der Gelehrte seine Nase tief in seinen Büchern. Seine endlosen Studien sorgen dafür, dass er einen hellwachen Geist besitzt und jederzeit bereit ist, um im Kampfgewirr einen sicheren Angriff zu landen.", "Mientras otros héroes pasan el tiempo poniéndose en forma o arreglando las armas, el Erudito no levanta la mirada de sus libros. Su estudio constante le permite mantener la mente ágil, y siempre está preparado para realizar un ataque certero en medio de la confusión del combate.", "Enquanto outros heróis mantêm a forma ou consertam as armas, o acadêmico enfia a cara nos livros. Os estudos incessantes mantêm sua mente aguçada, o que o deixa sempre pronto para desferir um golpe certeiro em meio ao combate.", "Остальные персонажи стараются держать себя в форме и заботятся о своем оружии, а Ученый корпит над книгами. Он без устали учится, поэтому его ум остер, как клинок, и он всегда готов нанести точный удар в пылу битвы.", "当其他英雄健身或维护武器时，这位学者在埋头苦读。不断的学习使他头脑敏锐，他随时准备在混乱的战斗中做出明确的一击。", "當其他英雄健身或維護武器時，這位學者在埋頭苦讀。不斷的學習使他頭腦敏銳，他隨時準備在混亂的戰鬥中做出明確的一擊。", @"Podczas gdy inni bohaterowie dbają o swoje ciała albo o broń, Uczony trzyma nos głęboko w księgach. Dzięki nieustannej nauce jego umysł pozostaje bystry, i zawsze jest gotowy zadać pewny cios w bitewnym zamęcie."));
		// Both Chinese columns hold the same characters. Each is still passed as its own argument,
		// so the row keeps eleven strings like every other.
		Rows.Add (new TextCharactersRow( "STR_TrapperAbility", "Bonus to disarming traps", "Bonus pour désactiver les pièges", "Bonus al disarmo delle trappole", "Bonus auf das Entschärfen von Fallen", "Bonificación al desarmar trampas", "Bônus para desarme de armadilhas", "Бонус к обезвреживанию ловушек", "更容易解除陷阱", "更容易解除陷阱", @"Bonus do rozbrajania pułapek" ));
		Rows.Add (new TextCharactersRow( "STR_TrapperFlavor", "From years of experience, the Trapper understands not only the mechanisms, but also the mind of the sort of person who would set a trap. When moving on an enemy, the Trapper fears little that the fight will attract additional foes.", "Après avoir passé des années à fabriquer et poser des pièges, la Trappeuse en comprend les mécanismes, mais également la façon de penser de ceux qui les posent. Quand elle avance vers un ennemi, elle se préoccupe peu du fait d’en attirer d'autres.", "Dopo anni trascorsi a costruire e piazzare le proprie trappole, l'esperta di trappole non conosce solo i meccanismi, ma anche la mente del tipo di persona che le piazzerebbe. Quando si muove verso un nemico, non teme che la lotta ne attiri altri.", "Jahrelanges Bauen und Legen von eigenen Fallen machte die Fallenstellerin nicht nur zu einer Expertin für den Mechanismus, sondern auch zu einer Kennerin der Persönlichkeit derer, die hinter einer Falle stecken. Wenn sie sich im Kampf einem Gegner nähert, muss sie sich selten Gedanken machen, dass sich noch weitere Feinde anschließen könnten.", "Después de pasar años fabricando y poniendo trampas, la Trampera no solo entiende los mecanismos, sino también la mente del tipo de personas que las ponen. Cuando se abalanza sobre un enemigo, apenas teme que la lucha atraiga a más contrincantes.", "Após anos criando e preparando armadilhas próprias, a armadilheira não só entende os mecanismos, como também a mente do tipo de pessoa que os prepararia. Ao encontrar um inimigo, ela não se importa se a luta atrairá mais inimigos.", "Ловчая годами создавала и устанавливала ловушки. Теперь она разбирается не только в механизмах, но и в образе мышления людей, которые занимаются тем же. Нападая на врага, она не боится, что в битву вступят другие противники.", @"在经过多年的精心设计和设置陷阱后，设陷者不仅能懂得这些机制，而且还能理解那些设置陷阱之人的想法。当她向敌人进攻时，她不担心战斗会吸引来更多的敌人。", @"在經過多年的精心設計和設置陷阱後，設陷者不僅能懂得這些機制，而且還能理解那些設置陷阱之人的想法。當她向敵人進攻時，她不擔心戰鬥會吸引來更多的敵人。", @"Po latach spędzonych na tworzeniu i stawianiu swoich pułapek, Traperka zna się nie tylko na mechanizmach, ale i na potencjalnych ofiarach. Kiedy rusza na wroga, nie martwi się, czy walka zwabi innych przeciwników."));
		Rows.Add (new TextCharactersRow( "STR_WoodcutterAbility", "Bonus to bashing doors", "Bonus pour enfoncer les portes", "Bonus allo sfondamento delle porte", "Bonus auf das Einschlagen von Türen", "Bonificación al reventar puertas", "Bônus para derrubar portas", "Бонус к опасным дверям", "更容易成功破门", "更容易成功破門", @"Bonus do wyważania drzwi" ));
		Rows.Add (new TextCharactersRow( "STR_WoodcutterFlavor", "The Woodcutter makes for a stalwart ally in combat, swinging weapons with considerable might. Even inanimate objects are swept aside, for an axe can smash as easily through wood and stone as flesh and bone.", "Le Bûcheron est un allié robuste au combat, il manie son arme avec beaucoup de puissance. Même les objets inanimés ne le dissuadent pas, sa hache tranche le bois et la pierre aussi bien que la chair et les os.", "Il taglialegna è un vigoroso alleato in combattimento, quando ruota l'arma con tutta la sua considerevole forza. Perfino gli oggetti inanimati non riescono a scoraggiarlo mentre la sua ascia frantuma legno e pietra con la stessa facilità che se fossero carne e ossa.", "Der Holzfäller gibt einen tüchtigen Verbündeten im Kampf ab, wenn er seine Waffe mit seiner beträchtlichen Stärke schwingt. Selbst leblose Objekte können ihn nicht aufhalten, da sich seine Axt ebenso einfach in Holz und Stein bohrt wie in Fleisch und Knochen.", "El Leñador es un incondicional aliado en combate. Usa su arma con toda su tremenda fuerza. Ni siquiera los objetos inanimados pueden detener su hacha. Es tan eficaz con la carne y el hueso como con la madera y la piedra.", "O lenhador é um aliado vigoroso em combate, golpeando sua arma com toda sua força considerável. Até objetos inanimados não conseguem impedir seus golpes de machado, que retalharão a madeira como se fosse carne e osso.", "Могучий Дровосек — отличный союзник в любой битве. Его не остановить даже неживым врагам, потому что его топор с легкостью сокрушает и дерево, и плоть, и камень.", @"樵夫一定是战斗中最为坚毅可靠的盟友，他强大的力量使他轻松挥舞手中的巨兵，粉碎木头与石块都易如反掌的他，劈开血肉骨骼又有何难。", @"樵夫一定是戰鬥中最為堅毅可靠的盟友，他強大的力量使他輕鬆揮舞手中的巨兵，粉碎木頭與石塊都易如反掌的他，劈開血肉骨骼又有何難。", @"Drwal to krzepki sojusznik, a w walce wymachuje bronią z ogromną siłą. Nawet przedmioty nieożywione mu się nie oprą, bo jego topór tnie drewno i kamień tak samo łatwo jak ciało i kości."));
		// Index 38. String lookups must use this exact lowercase treasureHunter spelling, shared
		// with the rowIds member.
		Rows.Add (new TextCharactersRow( "STR_treasureHunterAbility", "Find a treasure chest once a day in the overworld.", "Trouvez un Coffre au trésor une fois par jour sur la carte du monde.", "Trova uno scrigno del tesoro una volta al giorno nella superficie.", "Finde einmal täglich einen Schatz in der Oberwelt.", "Encuentra un tesoro diario en el supramundo.", "Encontre um baú de tesouro por dia no mundo à superfície.", "Раз в день находит в мире сундук с сокровищами.", "每天都能在世界地图上找到一个宝箱。", "每天都能在世界地圖上找到一個寶箱。", @"Raz dziennie znajduj na powierzchni skrzynię skarbów." ));
		Rows.Add (new TextCharactersRow( "STR_treasureHunterFlavor", "The treasure hunter has a knack for finding hidden treasure where others may have overlooked and worries not about mimics when opening chests.", "Le chasseur de trésor a un don pour trouver des trésors cachés dans des endroits négligés par les autres, il n'a que faire des pièges lorsqu'il ouvre un coffre.", "Il cacciatore di tesori ha un talento nel trovare tesori nascosti laddove gli altri abbiano fallito e non si fa intimidire da repliche, quando apre gli scrigni.", "Der Schatzjäger hat ein Geschick dafür, Schätze zu finden, wo sie von anderen übersehen werden, und wenn er Truhen öffnet, macht er sich keine Sorgen um Imitate.", "El cazador de tesoros tiene un talento para encontrar tesoros ocultos en lugares que otros han pasado por alto y no le preocupan las imitaciones al abrir los cofres.", "O caçador de tesouros tem jeito para encontrar tesouros escondidos que qualquer outro deixaria passar, e não se preocupa com truques ao abrir baús.", "Искатель сокровищ прекрасно умеет отыскивать спрятанные сокровища в таких местах, куда другие и не подумают заглянуть. Ему не страшны мимики: он легко откроет любой сундук.", @"宝藏猎人掌握着诀窍，能够找到别人很可能忽略掉的隐藏宝藏，同时也不必担心模拟宝箱这样的麻烦事。", @"寶藏獵人掌握著訣竅，能夠找到別人可能忽略掉的隱藏寶藏，同時也不必擔心仿製寶箱的麻煩。", @"Łowca skarbów ma talent do znajdowania ukrytych skarbów, które inni mogli przeoczyć. I przy otwieraniu skrzyń nie musi się martwić takimi rzeczami jak mimika."));
		// Appended after STR_treasureHunterFlavor rather than beside the other haunt rows,
		// matching its value 40 in rowIds. This is the final Add, so once the constructor returns,
		// Rows.Count is 41.
		Rows.Add (new TextCharactersRow( "STR_Haunt11Activate", "\"Hear my siren song. Come to me...\"", "« Écoutez mon chant de sirène. Venez à moi. »", "\"Ascolta la mia canzone delle sirene. Vieni da me.\"", "„Höre mein Sirenenlied. Komm zu mir.“", "\"Escucha mi canción de sirena. Ven a mi\".", "\"Ouça minha canção da sirene. Venha até mim.\"", "«Слушайте мою песню сирены. Иди ко мнe».", "“听到我的警笛声。到我这里来。”", "“聽到我的警笛聲。到我這裡來。”", @"„Posłuchaj mojej syreny. Chodź do mnie.”" ));
	}	
	/// <summary>
	/// Reading this property first touches NestedTextCharacters, which runs that class's static
	/// initializer and with it the private constructor. The runtime runs a type initializer once
	/// and makes other threads wait until it finishes, so concurrent first reads all get the same
	/// object. Because the nested class declares an explicit static constructor, C# does not mark
	/// it beforefieldinit. Construction therefore waits until this getter first runs, instead of
	/// happening at an earlier point the runtime picks.
	/// </summary>
	public static TextCharacters Instance {
		get {
			// Every call returns the same reference; the 41 rows are built once and never rebuilt.
			return NestedTextCharacters.instance;
		}
	}
	
	/// <summary>
	/// Resolves a key string in two steps: Enum.Parse maps the name to its rowIds value, and that
	/// value indexes Rows. For example, "STR_BuskerFlavor" parses to 3 and returns Rows[3]. A name
	/// that is not a member, or an empty string, makes Enum.Parse throw ArgumentException. A null
	/// argument makes it throw ArgumentNullException, a subclass of ArgumentException. Both are
	/// caught below, so the method returns null and logs nothing.
	/// </summary>
	public IGoogle2uRow GetGenRow(string in_RowString)
	{
		// Starts as null so that a caught failure in parsing or indexing falls through to return
		// null.
		IGoogle2uRow result = null;
		try
		{
			// Enum.Parse also accepts a numeric string: "5" gives rowIds value 5 and so Rows[5],
			// the STR_Haunt02Activate row. A number with no member, such as "99" or "-1", still
			// parses, and the list indexer then throws ArgumentOutOfRangeException. That exception
			// derives from ArgumentException, so it is caught too and the result stays null.
			result = (IGoogle2uRow)Rows[(int)System.Enum.Parse(typeof(rowIds), in_RowString)];
		}
		catch(System.ArgumentException)
		{
			
		}
		// A null result means the string did not resolve to a row. Callers must check for it
		// before using the row.
		return result;
	}
	/// <summary>
	/// Skips parsing: the enum value is cast to int and used directly as the index, which relies on
	/// Rows being in rowIds order. For example, rowIds.STR_Haunt11Activate is 40 and returns the
	/// last row. The TextCharactersRow element is assigned to IGoogle2uRow without a cast, which
	/// the compiler allows only because that class implements the interface.
	/// </summary>
	public IGoogle2uRow GetGenRow(rowIds in_RowID)
	{
		IGoogle2uRow result = null;
		try 
		{
			// Precondition: in_RowID must be one of the 41 members, 0 to 40. The List indexer
			// throws ArgumentOutOfRangeException for any other index, such as one produced by
			// casting an arbitrary int to rowIds.
			result = Rows[(int)in_RowID];
		} 
		catch (System.Collections.Generic.KeyNotFoundException e) 
		{
			UnityEngine.Debug.LogError(in_RowID +  " not found: " + e.Message);
		}
		return result;
	}
	/// <summary>
	/// The same positional lookup as GetGenRow(rowIds), but typed as the concrete TextCharactersRow
	/// so callers can use its members without casting. Both overloads read the one shared Rows list
	/// and return the same object for the same id. GetRow(rowIds.STR_TrapperAbility) and
	/// GetGenRow(rowIds.STR_TrapperAbility) both give Rows[34].
	/// </summary>
	public TextCharactersRow GetRow(rowIds in_RowID)
	{
		TextCharactersRow result = null;
		try 
		{
			// No conversion is needed, because Rows already holds TextCharactersRow elements.
			result = Rows[(int)in_RowID];
		} 
		catch (System.Collections.Generic.KeyNotFoundException e) 
		{
			UnityEngine.Debug.LogError(in_RowID +  " not found: " + e.Message);
		}
		return result;
	}
	/// <summary>
	/// String counterpart that returns the concrete type. It resolves keys exactly like
	/// GetGenRow(string), with the same case-sensitive match. For example,
	/// "STR_treasureHunterAbility" gives Rows[38], while "STR_TreasureHunterAbility" gives null.
	/// </summary>
	public TextCharactersRow GetRow(string in_RowString)
	{
		TextCharactersRow result = null;
		try
		{
			// The same parse-then-index steps as the interface-typed overload, without the cast,
			// since the list element type already matches the return type.
			result = Rows[(int)System.Enum.Parse(typeof(rowIds), in_RowString)];
		}
		catch(System.ArgumentException)
		{
			
		}
		// The same null contract as GetGenRow(string). A caller cannot tell a misspelt key from an
		// out-of-range numeric string, because both end here as null.
		return result;
	}
}
}
