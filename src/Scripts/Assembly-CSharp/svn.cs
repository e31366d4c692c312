/*
 * Reads the highest revision number recorded in a Subversion working copy's SQLite database, which
 * sits one directory above the current directory, and returns 0 when no directory is available or
 * the query yields no rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Mono.Data.Sqlite;

public class svn
{
    public static int GetLatestRevisionNumber()
    {
        int returnValue = 0;

        string directory = FileSystemHelper.GetCurrentDirectory();
        if (directory != null)
        {
            // Appends a Windows-style relative path that points at the .svn folder of the parent
            // directory.
            directory += "\\..\\.svn\\wc.db";

            List<Dictionary<string, object>> rows = null;
            int rowsCount = 0;

            SqliteConnection conn = new SqliteConnection("URI=file:" + directory + ";UTF8Encoding=True;");
            conn.Open();

            using (SqliteCommand cmd = conn.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = "SELECT max(revision) FROM NODES";

                int result = cmd.ExecuteNonQuery();
                using (SqliteDataReader r = cmd.ExecuteReader())
                {
                    if (r.HasRows)
                    {
                        rows = new List<Dictionary<string, object>>();
                        while (r.Read())
                        {
                            var values = new Dictionary<string, object>();
                            // Copies every column of the current row into a dictionary keyed by
                            // column name.
                            for (int i = 0, loopTo = r.FieldCount - 1; i <= loopTo; i++)
                            {
                                values[r.GetName(i)] = r.GetValue(i);
                            }
                            rows.Add(values);
                            rowsCount += 1;
                        }
                        r.Close();
                    }
                    cmd.Dispose();
                }
            }

            conn.Close();
            conn.Dispose();
            conn = null;

            if (rowsCount > 0)
            {
                // Only the first row is used, and the key is the column name SQLite gives the
                // unaliased aggregate in the query.
                returnValue = Convert.ToInt32(rows[0]["max(revision)"]);
            }
        }

        return returnValue;
    }
}
