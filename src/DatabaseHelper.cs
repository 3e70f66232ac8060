using System;
using Mono.Data.Sqlite;
using System.Data;
using UnityEngine;

//Helper to deal with the database
public class DatabaseHelper
{
    //DataBase file name
    private static string _dbFileName;

    //Constructor
    static DatabaseHelper()
    {
        // The file lives under Application.persistentDataPath; renaming it starts an empty
        // database, so all settings return to their seeded defaults.
        _dbFileName = "FillerDeluxeDatabase.s3db";
    }
    
    //Return the actual DB command
    public static void GetDBCommand(Action<IDbCommand> callback)
    {
        // A null callback does nothing and no connection is opened.
        if (callback != null)
        {
            //Dispose: free unmanaged objects.
            using (IDbConnection dbConnection = new SqliteConnection("URI=file:" + Application.persistentDataPath + "/" + _dbFileName))
            {
                dbConnection.Open();
                
                using (IDbCommand dbCommand = dbConnection.CreateCommand())
                {
                    // The command is disposed when the callback returns, so any reader must be
                    // read and closed inside the callback.
                    callback(dbCommand);
                }
                
                dbConnection.Close();
            }
        }
    }

    //Create the Test table
    private static void CreateTable()
    {
        GetDBCommand((IDbCommand dbCommand) =>
                     {
            //I don't want to INSERT the record with the ID, because when insert/delete records then it will start auto-increment from the higher ID
            dbCommand.CommandText = "CREATE TABLE IF NOT EXISTS Test (ID INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT UNIQUE, Score INTEGER NOT NULL DEFAULT 0)";
            
            dbCommand.Prepare();
            dbCommand.ExecuteNonQuery();
        });
    }
}
