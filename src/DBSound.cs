using System.Data;
using UnityEngine;

//Dealing with the DB (SQL)
public class DBSound
{
    //Load if play sound or not
    private static bool _playSound;
    
    //Constructor
    static DBSound()
    {
        //Create Table
        CreateTable();

        //If no records found then insert record
        if (SelectCountRecords() == 0)
        {
            // Seeds the single row with PlaySound = 1, so sound starts on for a fresh database;
            // the column default of 0 is never used by this insert.
            InsertRecord();
        }
        // Read once per process; later reads of PlaySound use this cached value and never open the
        // database file.
        _playSound = GetPlaySound();
    }
    
    //Return the numbers of affected rows
    private static int CreateTable()
    {
        int retValue = 0;
        
        DatabaseHelper.GetDBCommand((IDbCommand dbCommand) =>
                                    {
            //I don't want to INSERT the record with the ID, because when insert/delete records then it will start auto-increment from the higher ID
            dbCommand.CommandText = "CREATE TABLE IF NOT EXISTS Sound (ID INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT UNIQUE, PlaySound INTEGER NOT NULL DEFAULT 0)";
            
            dbCommand.Prepare();
            retValue = dbCommand.ExecuteNonQuery();
        });
        
        return retValue;
    }
    
    //Return the numbers of affected rows
    private static int InsertRecord()
    {
        int retValue = 0;
        
        DatabaseHelper.GetDBCommand((IDbCommand dbCommand) =>
                                    {
            dbCommand.CommandText = "INSERT INTO Sound (PlaySound) VALUES (1)";
            
            dbCommand.Prepare();
            retValue = dbCommand.ExecuteNonQuery();
        });

        return retValue;
    }

    //Return the count of the records in the table
    private static int SelectCountRecords()
    {
        int retValue = 0;

        DatabaseHelper.GetDBCommand((IDbCommand dbCommand) =>
                                    {
            string selectStr = "select COUNT(*) from Sound";

            dbCommand.CommandText = selectStr;
            IDataReader reader = dbCommand.ExecuteReader();
            if (reader.Read())
            {
                retValue = reader.GetInt32(0);
            }
            reader.Close();
            reader = null;
        });

        return retValue;
    }
    
    //Return the PlaySound
    private static int SelectPlaySound()
    {
        int retValue = 0;
        
        DatabaseHelper.GetDBCommand((IDbCommand dbCommand) =>
                                    {
            // No WHERE clause, so this reads whichever row comes back first; the static
            // constructor makes sure at least one exists. With no rows it returns 0, which reads
            // as false.
            string selectStr = "select PlaySound from Sound";
            
            dbCommand.CommandText = selectStr;
            IDataReader reader = dbCommand.ExecuteReader();
            if (reader.Read())
            {
                retValue = reader.GetInt32(0);
            }
            reader.Close();
            reader = null;
        });
        
        return retValue;
    }

    //Get PlaySound
    private static bool GetPlaySound()
    {
        // Any stored value other than 1 reads as false.
        return SelectPlaySound() == 1;//0: False, 1: True
    }
    
    //Return PlaySound
    public static bool PlaySound
    {
        get { return _playSound; }
    }

    //Deal the play sound
    public static bool SetPlaySound(bool playSound)
    {
        bool retValue = false;

        //Save the value in memory instead get it from the DB
        _playSound = playSound;
        DatabaseHelper.GetDBCommand((IDbCommand dbCommand) =>
                                    {
            // Updates every row, so this relies on the table holding exactly one. Only the literal
            // 1 or 0 is concatenated, never caller text.
            dbCommand.CommandText = "UPDATE Sound SET PlaySound = " + (playSound ? "1" : "0");

            dbCommand.Prepare();
            // True only if a row changed; the cached value above is already updated even when this
            // returns false.
            retValue = (dbCommand.ExecuteNonQuery() > 0);
        });
        
        return retValue;
    }
}
