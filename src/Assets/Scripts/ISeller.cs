// Something the buy menu buys from (a town, a night market, a dungeon merchant).
public interface ISeller
{
}
