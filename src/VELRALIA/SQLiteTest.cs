/*
 * Keeps a small high-score table in a SQLite database file under Unity's persistent data path, and
 * logs what each step returns. Start builds the connection string into the shared static dbPath
 * and then creates the table. It must therefore run before InsertScore or GetHighScores, which
 * only read dbPath. Each method opens its own connection and command inside using blocks, so no
 * connection stays open between calls.
 */
using UnityEngine;
using Mono.Data.Sqlite;
using System.Data;

namespace VELRALIA
{
    public class SQLiteTest
    {
        /// <summary>
        /// Connection string shared by every method; it stays null until Start assigns it.
        /// </summary>
        private static string dbPath;
        public SQLiteTest()
        {
        }

        public static void Start()
        {
            // Joins the persistent data path, a save folder and IOSQLtest.db with
            // FileSystemHelper.DirectorySeparator after the URI=file: prefix.
            dbPath = "URI=file:" + Application.persistentDataPath + FileSystemHelper.DirectorySeparator + "save" + FileSystemHelper.DirectorySeparator + "IOSQLtest.db";
            CreateSchema();
        }


        public static void CreateSchema()
        {
            using(var connection = new SqliteConnection(dbPath))
            {
                connection.Open();

                using(var command = connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    // IF NOT EXISTS lets Start run on every launch without failing once the table
                    // exists. id INTEGER PRIMARY KEY aliases the SQLite rowid, so an insert that
                    // omits id gets one assigned.
                    command.CommandText = "CREATE TABLE IF NOT EXISTS 'high_score' (" +
                    "   'id' INTEGER PRIMARY KEY," +
                    "   'name' TEXT NOT NULL," +
                    "   'score' INTEGER NOT NULL);";

                    var result = command.ExecuteNonQuery();
                    Debug.Log("create schema: " + result);
                }
            }
        }

        public static void InsertScore(string highScoreName, int score)
        {
            using(var connection = new SqliteConnection(dbPath))
            {
                connection.Open();

                using(var command = connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    // Name and score go in as parameters rather than being spliced into the SQL
                    // text, so quotes in a name do not alter the statement.
                    command.CommandText = "INSERT INTO high_score (name, score) VALUES (@Name, @Score);";
                    command.Parameters.Add(new SqliteParameter
                    {
                        ParameterName = "Name",
                        Value = highScoreName
                    });
                    command.Parameters.Add(new SqliteParameter
                    {
                        ParameterName = "Score",
                        Value = score
                    });

                    var result = command.ExecuteNonQuery();
                    Debug.Log("insert score: " + result);
                }
            }
        }

        public static void GetHighScores(int limit)
        {
            using(var connection = new SqliteConnection(dbPath))
            {
                connection.Open();

                using(var command = connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    // A limit of 0 yields no rows, so only the begin and end lines are logged; in
                    // SQLite a negative LIMIT means no upper bound.
                    command.CommandText = "SELECT * FROM high_score ORDER BY score DESC LIMIT @Count;";
                    command.Parameters.Add(new SqliteParameter
                    {
                        ParameterName = "Count",
                        Value = limit
                    });

                    Debug.Log("scores (begin)");
                    using(var reader = command.ExecuteReader())
                    {
                        while(reader.Read())
                        {
                            // Ordinals 0, 1 and 2 rely on SELECT * returning id, name and score in
                            // the order CreateSchema declares them.
                            var id = reader.GetInt32(0);
                            var highScoreName = reader.GetString(1);
                            var score = reader.GetInt32(2);

                            // A row with id 3, name Rook and score 120 logs as Rook: 120 [#3].
                            var result = string.Format("{0}: {1} [#{2}]", highScoreName, score, id);
                            Debug.Log(result);
                        }
                    }
                    Debug.Log("scores (end)");
                }
            }
        }
    }
}
