/*
 * Looks up, creates and updates users through stored procedures, and caches the id, rights and
 * name of the current user. GetIdUser and SetIdUser fill that cache from the database, and the
 * getters only read it, so until one of those has run they return 0, 0 and null. SetRightUser
 * changes rights in the database, and also in the cache when the target is the current user. Every
 * SqlException goes to DialogDBTransactionWait.Catch_AnchorsDefinitionDBResumeError, and the
 * method then returns its cached or failure value instead of throwing.
 */
namespace MShapeGUI
{
	using System;
	using System.Data;
	using System.Data.SqlClient;
	using System.Windows.Forms;

	/// <summary>
	/// Summary description for DBControllerUsers.
	/// </summary>
	public class DBControllerUsers
	{
		private SqlConnection sqlConnectionAnchorsDefinition;
		private DBControllerActionsLog DBControllerActionsLog;

		/// <summary>
		/// Cached current user: id and rights are 0 until a lookup or creation succeeds.
		/// </summary>
		private int m_currentiduser;
		private int m_RightsUser;
		private String m_CurrentUserName;
		
		public DBControllerUsers(SqlConnection _sqlConnectionAnchorsDefinition)
		{
			m_currentiduser=0;
			m_RightsUser=0;
			sqlConnectionAnchorsDefinition=_sqlConnectionAnchorsDefinition;
		
			DBControllerActionsLog = new DBControllerActionsLog(sqlConnectionAnchorsDefinition);
		}

	

		public int GetCurrentIdUser() 
		{
			return (m_currentiduser);
		}

		public int GetCurrentRightsUser() 
		{
			return (m_RightsUser);
		}

		public string GetCurrentUserName() 
		{
			return (m_CurrentUserName);
		} 
	
		public int GetIdUser (string user)
		{
			SqlDataReader dataGet=null;
			SqlCommand command = null;
			bool transactionerror;
			SqlException transactionexception;
      
			command = new SqlCommand();	
			command.CommandText= "dbo.AT_GetIdUser";
			command.CommandType = CommandType.StoredProcedure;
			command.Parameters.Add("@UserName", SqlDbType.NVarChar, 255).Value=user;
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

			if ( !transactionerror )
			{    			
				// Every row overwrites the cache, so with several rows the last one wins; with no
				// rows the cache keeps its earlier values and the previous id is returned.
				while(dataGet.Read())
				{					
					// Column 0 is the user id and column 1 the rights; a NULL id sets the id to 0
					// but keeps the old name.
					if (dataGet.IsDBNull(0)==false) 
					{
						m_currentiduser = dataGet.GetInt32(0);
						m_CurrentUserName=user;
					}
					else
						m_currentiduser=0;
					if (dataGet.IsDBNull(1)==false)
						m_RightsUser = dataGet.GetInt32(1);
					else 
						m_RightsUser=0;
				}
				dataGet.Close();
			}

			return (m_currentiduser);
		}

		public int SetIdUser (string user)
		{
			SqlCommand command = null;
			bool transactionerror;
			SqlException transactionexception;
		
			command = new SqlCommand();	
			command.Parameters.Add("@UserName", SqlDbType.NVarChar, 255).Value=user;
			command.CommandText= "dbo.AT_CreateUser";
			command.CommandType = CommandType.StoredProcedure;
			
			command.Connection = sqlConnectionAnchorsDefinition;
			transactionerror=false;
			try
			{   
				// The first column of the first row is turned into text and then parsed, so it
				// must hold a whole number; a newly created user starts with rights 0.
				m_currentiduser =System.Convert.ToInt32(command.ExecuteScalar().ToString());
				m_RightsUser = 0;
				m_CurrentUserName=user; 
			}
			catch (SqlException exc)
			{
				transactionexception=exc;
				transactionerror=DialogDBTransactionWait.Catch_AnchorsDefinitionDBResumeError(transactionexception);
			}
			// After a SqlException the cache is untouched, so the previous id comes back.
			return (m_currentiduser);
		}

		public int SetRightUser(int num_id, int Rights)
		{
			SqlCommand command = null;
			bool transactionerror;
			int SucessInUpdate;
			SqlException transactionexception;

			// The cache changes first, even when num_id is 0 or less or the update below fails.
			if(num_id==m_currentiduser)
				m_RightsUser=Rights;

			SucessInUpdate=0;
			if (num_id > 0)
			{   
				command = new SqlCommand();	
				command.Parameters.Add("@IdUser", SqlDbType.Int, 4).Value=num_id;
				command.Parameters.Add("@Rights", SqlDbType.Int, 4).Value=Rights;
				command.CommandText= "dbo.AT_UpdateUserRights";
				command.CommandType = CommandType.StoredProcedure;
				command.Connection = sqlConnectionAnchorsDefinition;
				transactionerror=false;
				try
				{   
					SucessInUpdate = command.ExecuteNonQuery();
				}
				catch (SqlException exc)
				{
					transactionexception=exc;
					transactionerror=DialogDBTransactionWait.Catch_AnchorsDefinitionDBResumeError(transactionexception);
			
				}
			}
			// Returns 1 when the procedure reports at least one affected row, and 0 otherwise,
			// including when num_id is not positive or the call threw.
			if (SucessInUpdate>0)
				return (1);
			return (0);
		}
	

	}
}
