/*
 * Writes entries to, and reads entries from, an action log kept in the database, through two
 * stored procedures on a connection handed in at construction. Log_DbTransaction adds one entry
 * for an anchor, a user and an action code. GetFullInfoActionlogByAnchor returns every entry for
 * one anchor as DataAnchorLog objects, filled column by column. Both methods pass any SqlException
 * to DialogDBTransactionWait.Catch_AnchorsDefinitionDBResumeError, which reports it and returns
 * true, so a failed read yields an empty list instead of an exception.
 */
using System;
using System.Collections;
using System.Data.SqlClient;
using System.Data;

namespace MShapeGUI
{
   //! The class manages all actions made on Puzzlepieces.
   /*! Any actions made are saved in a log which can be reviewed.
    * */
   public class DBControllerActionsLog
   {
      /// <summary>
      /// Connection shared with the caller; this class neither opens nor closes it, so it must be
      /// open before either query method runs.
      /// </summary>
      private SqlConnection sqlConnectionAnchorsDefinition;

      //! Constructor of the class.
      /*!
      * /param The sql connecting object
      */
      public DBControllerActionsLog(SqlConnection _sqlConnectionAnchorsDefinition)
      {
         sqlConnectionAnchorsDefinition=_sqlConnectionAnchorsDefinition;
      }


      //! Call database to Log a database transaction
      /*!
      * \param	IdAnchor puzzle piece code
      * \param  description some description
      * \param  CodeAction the kind of action
      * \param  currentiduser the current user who does the modification
      */
      public void Log_DbTransaction(int IdAnchor, string description, int CodeAction, int currentiduser)
      {
         SqlCommand command = null;
         bool transactionerror;
         SqlException transactionexception;
      		
         command = new SqlCommand();	
         command.CommandText= "AT_AddActionLog";
         // -1 means no anchor, and @IdAnchor is then left out of the call entirely rather than
         // sent as -1.
         if (IdAnchor!=-1) 
            command.Parameters.Add("@IdAnchor", SqlDbType.Int, 4).Value=IdAnchor;		
         command.CommandType = CommandType.StoredProcedure;	
         command.Parameters.Add("@IdUser", SqlDbType.Int, 4).Value=currentiduser;	
         command.Parameters.Add("@Description", SqlDbType.NVarChar, 1073741823).Value=description;
         command.Parameters.Add("@IdCodeAction", SqlDbType.Int, 4).Value=CodeAction;	
         command.Connection = sqlConnectionAnchorsDefinition;		
         transactionerror=false;
         try
         {   
            // ExecuteNonQuery needs an open connection; a closed one throws
            // InvalidOperationException, which is not caught here.
            command.ExecuteNonQuery();
         }
         catch (SqlException exc)
         {
            transactionexception=exc;
            // After the handler has logged and shown the error, the method returns normally, so
            // the entry is not written and the caller is not told.
            transactionerror=DialogDBTransactionWait.Catch_AnchorsDefinitionDBResumeError(transactionexception);
         
         }
      }

      //! Call database to retrieve all the actions made on the model.
      /*!
      * \param IdAnchor the int telling the puzzle component in the database.
      * \return the list of actions
      */
      public ArrayList GetFullInfoActionlogByAnchor (int IdAnchor)
      {
         int  Pos;
         SqlDataReader dataGet=null;
			DataAnchorLog dataresult;
         SqlCommand command = null;
         bool transactionerror;
		  ArrayList theList = null;
         SqlException transactionexception;
         dataresult=null;
      	
		  theList=new ArrayList();
      
         // Ids of zero or below skip the database and return the empty list.
         if (IdAnchor>0) { 
            command = new SqlCommand();	
            command.CommandText= "AT_GetFullInfoActionLogByAnchor";
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.Add("@IdAnchor", SqlDbType.Int, 4).Value=IdAnchor;
               
            command.Connection = sqlConnectionAnchorsDefinition;
            transactionerror=false;
            try
            {   
               dataGet=command.ExecuteReader();
            }
            catch (SqlException exc)
            {
               transactionexception=exc;
               transactionerror=DialogDBTransactionWait.Catch_AnchorsDefinitionDBResumeError(transactionexception);
            }

            // The handler always returns true, so after a SqlException dataGet stays null and
            // reading is skipped.
            if ( !transactionerror )
            {    			
               // Each row becomes one DataAnchorLog, added to the list first and filled
               // afterwards; the list holds the same reference, so the later setters still reach
               // it.
               while(dataGet.Read())
               {								
                  dataresult=new DataAnchorLog();						
                  theList.Add(dataresult);
                  // Columns are read by position, 0 to 8: id, image id, point id, anchor id, user
                  // id, user name, description, date, action description; this order must match
                  // the stored procedure's result set. A NULL column skips its setter and leaves
                  // that field at the value the new object starts with.
                  Pos=0;
                  if (dataGet.IsDBNull(Pos)==false)
                     dataresult.SetId(dataGet.GetInt32(Pos));
                  Pos++;
                  if (dataGet.IsDBNull(Pos)==false)
                     dataresult.SetIdImage(dataGet.GetInt32(Pos));
                  Pos++;
                  if (dataGet.IsDBNull(Pos)==false)
                     dataresult.SetIdPoint(dataGet.GetInt32(Pos));
                  Pos++;
                  if (dataGet.IsDBNull(Pos)==false)
                     dataresult.SetIdAnchor(dataGet.GetInt32(Pos));
                  Pos++;
                  if (dataGet.IsDBNull(Pos)==false)
                     dataresult.SetIdUser(dataGet.GetInt32(Pos));
                  Pos++;
                  if (dataGet.IsDBNull(Pos)==false)
                     dataresult.SetUserName(dataGet.GetString(Pos));
                  Pos++;
                  if (dataGet.IsDBNull(Pos)==false)
                     dataresult.SetActionsLog_Description(dataGet.GetString(Pos));
                  Pos++;
                  if (dataGet.IsDBNull(Pos)==false)
                  {
                     DateTime MyDate=dataGet.GetDateTime(Pos);
                     dataresult.SetDate(ref MyDate);
                  }
                  Pos++;
                  if (dataGet.IsDBNull(Pos)==false)
                     dataresult.SetCodeActionsLog_Description(dataGet.GetString(Pos));
               }
            }
            // Closing the reader frees the shared connection for the next command; dataGet is null
            // only when ExecuteReader failed.
            if (dataGet!=null)
               dataGet.Close();
         }
         return (theList);
      }


      //! Releases the object.
      public void Destroy()
      {
         // Only stops the finalizer from running; the connection is not closed here.
         System.GC.SuppressFinalize(this); 
      }

   }
}
