/*
 * Gives the program a SQLite connection to a named database file in Unity's persistent data
 * folder. When that file is missing, it is first read out of the Android package's StreamingAssets
 * and written there, and then a read-write connection that may create the file is opened.
 */
using System.IO;
using UnityEngine;

namespace GIftUnityMonetizationSQLite
{
    public class DataService
    {
        private SQLiteConnection _connection;

        public DataService(string DatabaseName)
        {
            var filepath = string.Format("{0}/{1}", Application.persistentDataPath, DatabaseName);
            if (!File.Exists(filepath))
            {
                Debug.Log("Database not in Persistent path");
                // open StreamingAssets directory and load the db ->

                var loadDb = new WWW("jar:file://" + Application.dataPath + "!/assets/" + DatabaseName);  // this is the path to your StreamingAssets in android
                // Spins until the read finishes, so the bytes written below are complete.
                while (!loadDb.isDone) { }
                                            // then save to Application.persistentDataPath
                File.WriteAllBytes(filepath, loadDb.bytes);
                Debug.Log("Database written");
            }

            var dbPath = filepath;
            _connection = new SQLiteConnection(dbPath, SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create, false);
            Debug.Log("Final PATH: " + dbPath);

        }


    }
}
