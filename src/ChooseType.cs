public enum ChooseType
{
    Life,
    Chaos,
    Scourge,
    Lore,
    Item,
    EquipItemCombat,
    LaunchBoatItem
}
