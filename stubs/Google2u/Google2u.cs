// Stand-in for Google2u (runtime interfaces): a generated table (IGoogle2uDB) hands out its rows (IGoogle2uRow) by name.
namespace Google2u
{
	public interface IGoogle2uRow
	{
		string GetStringData(string colID);
	}

	public interface IGoogle2uDB
	{
		IGoogle2uRow GetGenRow(string in_RowString);
	}
}
