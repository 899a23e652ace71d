/*
 * Stores and loads one image point (X, Y and owning image id) through stored procedures on the
 * connection given by DBControllerAnchorsDefinition.Instance(). Each call brackets its work with
 * Start_AnchorsDefinitionDBResume and Stop_AnchorsDefinitionDBResume. The insert also runs inside
 * a transaction, and its outcome is written back into the passed object as the new id, or 0 when
 * it fails.
 */
namespace MShapeGUI
{
	using System;
	
	using System.Data.SqlClient;
	
	public class DBControllerImagePoints
	{
		private DBControllerAnchorsDefinition DBController;
    
		public DBControllerImagePoints()
		{
			DBController = DBControllerAnchorsDefinition.Instance();
		}
			  
		/// <summary>
		/// Inserts the point and sets its id from the scalar the procedure returns. Returns false
		/// for null input or when the error handler reports a failure.
		/// </summary>
		public bool SetImagePoints(DataAnchorImagePoints ADefDataImagePoints)
		{
			SqlCommand command=null;
			bool iserror;
			if(ADefDataImagePoints != null)
			{
				DBController.Start_AnchorsDefinitionDBResume();
				DBController.BeginDBConnectionTransaction();
				
				command = new SqlCommand();
				command.CommandText = "dbo.[AT_AddImagePoints]";
				command.CommandType = System.Data.CommandType.StoredProcedure;
								
				command.Parameters.Add("@X",System.Data.SqlDbType.Int,4).Value = ADefDataImagePoints.GetPoint().X;
				command.Parameters.Add("@Y",System.Data.SqlDbType.Int,4).Value = ADefDataImagePoints.GetPoint().Y;
				command.Parameters.Add("@IdImage",System.Data.SqlDbType.Int,4).Value = ADefDataImagePoints.GetIdImage();
				
				command.Connection = DBController.GetAnchorsDefinitionConnection();
				
				DBController.SetToCommandDBConnectionTransaction(command);
				
				iserror = false;
				try
				{
					ADefDataImagePoints.SetId(Convert.ToInt32(command.ExecuteScalar().ToString()));
				}
				catch(SqlException exp)
				{       
					// The handler decides whether the exception counts as an error; only when it
					// returns true is the insert rolled back.
					iserror = DialogDBTransactionWait.Catch_AnchorsDefinitionDBResumeError(exp);
				}
				
				if(!iserror)
				{  
					DBController.CommitDBConnectionTransaction();
				}
				else
				{
					DBController.RollbackDBConnectionTransaction();
					// Resetting to 0 means the object carries no id from the rolled-back insert.
					ADefDataImagePoints.SetId(0);
				}

				DBController.Stop_AnchorsDefinitionDBResume();
				
				return((iserror)?false:true);
				
			}
			return false;
		}
		
		/// <summary>
		/// Fills the passed point from the row for its id. With several rows the last one wins, and
		/// a NULL column leaves the field it maps to unchanged.
		/// </summary>
		public void GetImagePoints(DataAnchorImagePoints ADefDataImagePoints)
		{
			SqlDataReader dtr=null;
			SqlCommand command=null;
			
			dtr = null;
			
			bool iserror;
			
			if(ADefDataImagePoints != null)
			{
				DBController.Start_AnchorsDefinitionDBResume();
				
				command = new SqlCommand();
				command.CommandText = "dbo.[AT_GetImagePoints]";
				command.CommandType = System.Data.CommandType.StoredProcedure;
				
				command.Parameters.Add("@IdImagePoint",System.Data.SqlDbType.Int,4).Value = ADefDataImagePoints.GetId();
				command.Connection = DBController.GetAnchorsDefinitionConnection();
				
				iserror = false;
				try
				{
					dtr = command.ExecuteReader();
				}
				catch(SqlException exp)
				{       
					iserror = DialogDBTransactionWait.Catch_AnchorsDefinitionDBResumeError(exp);
				}
				
				if(!iserror && dtr != null)
				{  
					while (dtr.Read())
					{
					    if (!dtr.IsDBNull(0))
					    {
					        ADefDataImagePoints.GetPoint().X = dtr.GetInt32(0);
					    }
					    if (!dtr.IsDBNull(1))
					    {
					        ADefDataImagePoints.GetPoint().Y = dtr.GetInt32(1);
					    }
					    if (!dtr.IsDBNull(2))
					    {
					        ADefDataImagePoints.SetIdImage(dtr.GetInt32(2));
					    }
					 }
			    }
       
            // The reader is closed whether or not the query failed, before the resume is stopped.
            if(dtr != null)
            {
                dtr.Close();
            }
            DBController.Stop_AnchorsDefinitionDBResume();
		    }
		}
	} 
}
