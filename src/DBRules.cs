using System.Data;
using UnityEngine;

//Dealing with the DB (SQL)
public class DBRules
{
    //Constructor
    static DBRules()
    {
        //Create Table
        CreateTable();
        
        //If no records found then insert record
        if (SelectCountRecords() == 0)
        {
            // Seeds the single row with HideRules = 0, so a fresh database shows the rules.
            InsertRecord();
        }
    }
    
    //Return the numbers of affected rows
    private static int CreateTable()
    {
        int retValue = 0;
        
        DatabaseHelper.GetDBCommand((IDbCommand dbCommand) =>
                                    {
            //I don't want to INSERT the record with the ID, because when insert/delete records then it will start auto-increment from the higher ID
            dbCommand.CommandText = "CREATE TABLE IF NOT EXISTS Rules (ID INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT UNIQUE, HideRules INTEGER NOT NULL DEFAULT 0)";
            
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
            dbCommand.CommandText = "INSERT INTO Rules (HideRules) VALUES (0)";
            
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
            string selectStr = "select COUNT(*) from Rules";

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
    
    //Return the HideRules
    private static int SelectHideRules()
    {
        int retValue = 0;
        
        DatabaseHelper.GetDBCommand((IDbCommand dbCommand) =>
                                    {
            // No WHERE clause, so this reads whichever row comes back first. With no rows it
            // returns 0, meaning rules are not hidden.
            string selectStr = "select HideRules from Rules";
            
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

    //Get HideRules
    public static bool GetHideRules()
    {
        // Unlike music and sound this is not cached: every call opens the database file and any
        // value other than 1 reads as false.
        return SelectHideRules() == 1;//0: False, 1: True
    }

    //Deal the hide rules
    public static bool SetHideRules(bool hideRules)
    {
        bool retValue = false;

        DatabaseHelper.GetDBCommand((IDbCommand dbCommand) =>
                                    {
            // Updates every row, so this relies on the table holding exactly one. Only the literal
            // 1 or 0 is concatenated.
            dbCommand.CommandText = "UPDATE Rules SET HideRules = " + (hideRules ? "1" : "0");

            dbCommand.Prepare();
            // True only if at least one row was updated.
            retValue = (dbCommand.ExecuteNonQuery() > 0);
        });
        
        return retValue;
    }
}
