// Stand-in for SQLite4Unity3d (SQLiteConnection): sqlite-net under Unity's namespace, handed on to sqlite-net-pcl.
namespace SQLite4Unity3d
{
	public class SQLiteConnection : SQLite.SQLiteConnection
	{
		public SQLiteConnection(string databasePath) : base(databasePath)
		{
		}
	}
}
