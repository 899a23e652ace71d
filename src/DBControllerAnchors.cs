/*
 * Wraps the stored procedures for the anchor-definition tree in a SQL Server database: reading
 * root and child nodes, searching, loading an anchor's full record or inherited parts, adding,
 * updating, deprecating, approving, moving and deleting anchors, and checks that run before an
 * update or move. Every method follows the same pattern: call Start_AnchorsDefinitionDBResume on
 * the shared controller, build a stored-procedure command on the controller's connection, run it,
 * and call Stop_AnchorsDefinitionDBResume. Any SqlException is passed to DialogDBTransactionWait,
 * and the boolean it returns decides whether results are read. Add, update and the pre-update
 * check run inside the controller's transaction, committing on success and rolling back on
 * failure.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections;

namespace MShapeGUI
{
	public class DBControllerAnchors
	{
		/// <summary>
		/// Database controller obtained once in the constructor; it supplies the connection and the
		/// transaction for every command in this class, and each method brackets its work with its
		/// Start and Stop calls.
		/// </summary>
		private DBControllerAnchorsDefinition DBController;
		
		public DBControllerAnchors ()
		{
			DBController = DBControllerAnchorsDefinition.Instance();
		}

		/// <summary>
		/// Returns the top-level anchors as a flat list of triples (id, type name, description
		/// flag) rather than objects. For example, rows (5, "Bolt", 1) and (7, "Nut", NULL) give
		/// [5, "Bolt", 1, 7, "Nut", 0], so callers must step through the list three items at a
		/// time. An empty list is returned when there are no rows or the error handler flags the
		/// failure.
		/// </summary>
		public ArrayList GetRootChildAnchors()
		{
			SqlDataReader DataReader = null;
			SqlCommand DataCommand = null;
			ArrayList numid_list = null;
			bool DBException;
			string nametype = null;
			int numid = -1;
			int hasDescription = 0;
			SqlException errex = null;
			
			numid_list = new ArrayList();
			// Start must come before the connection is taken from the controller, and the matching
			// Stop at the end runs on both the success and the failure path.
			DBController.Start_AnchorsDefinitionDBResume();
			DataCommand = new SqlCommand();
			DataCommand.CommandText = "dbo.AT_GetAnchorsRootNode";
			DataCommand.CommandType = System.Data.CommandType.StoredProcedure;
			DataCommand.Connection = DBController.GetAnchorsDefinitionConnection();
			numid = -1;
			hasDescription = 0;
			nametype = "none";
			DBException = false;
			try
			{
				DataReader = DataCommand.ExecuteReader();
			}
			catch (SqlException e)
			{
				errex = e;
				// The handler's return value, not the exception itself, decides whether the reader
				// below is consumed.
				DBException = DialogDBTransactionWait.Catch_AnchorsDefinitionDBResumeError(errex);
			}
			if(DBException == false)
			{
				while (DataReader.Read())
				{
					numid = DataReader.GetInt32(0);
					nametype = DataReader.GetString(1);
					// Reset for each row so a NULL third column yields 0 instead of carrying over
					// the previous row's flag.
					hasDescription = 0;
					if(DataReader.IsDBNull(2) == false)
					{
						hasDescription = DataReader.GetInt32(2);
					}
					// Three Add calls per row keep the triple layout that callers index by
					// multiples of three.
					numid_list.Add(numid);
					numid_list.Add(nametype);
					numid_list.Add(hasDescription);
				}
				// The reader is closed before Stop so the controller's connection is not left with
				// an open reader.
				DataReader.Close();
			}
			DBController.Stop_AnchorsDefinitionDBResume();
			return(numid_list);
		}

		/// <summary>
		/// Returns anchors matched by the stored search procedure, in the same flat triple layout
		/// as GetRootChildAnchors. The expression is sent as a parameter of up to 1024 characters.
		/// </summary>
		public ArrayList SearchAnchors(string expression)
		{
			SqlDataReader DataReader = null;
			SqlCommand DataCommand = null;
			ArrayList numid_list = null;
			bool DBException;
			string nametype = null;
			int numid;
			int hasDescription;
			SqlException errex = null;
			
			numid_list = new ArrayList();
			DBController.Start_AnchorsDefinitionDBResume();
			DataCommand = new SqlCommand();
			DataCommand.Parameters.Add("@Expression", System.Data.SqlDbType.NVarChar, 1024).Value = expression;
			DataCommand.CommandText = "dbo.AT_SearchAnchor";
			DataCommand.CommandType = System.Data.CommandType.StoredProcedure;
			DataCommand.Connection = DBController.GetAnchorsDefinitionConnection();
			// Starts as "none" and is only overwritten when column 1 is non-NULL, so a row with a
			// NULL name repeats the name of the previous row, or "none" for the first row.
			nametype = "none";
			DBException = false;
			try
			{
				DataReader = DataCommand.ExecuteReader();
			}
			catch (SqlException e)
			{
				errex = e;
				DBException = DialogDBTransactionWait.Catch_AnchorsDefinitionDBResumeError(errex);
			}
			if(DBException == false)
			{
				while (DataReader.Read())
				{
					// A NULL id is reported as -1 in the triple; the id is reset per row so a NULL
					// never inherits the previous row's id.
					numid = -1;
					if(DataReader.IsDBNull(0) == false)
					{
						numid = DataReader.GetInt32(0);
					}
					if(DataReader.IsDBNull(1) == false)
					{
						nametype = DataReader.GetString(1);
					}
					hasDescription = 0;
					if(DataReader.IsDBNull(2) == false)
					{
						hasDescription = DataReader.GetInt32(2);
					}
					numid_list.Add(numid);
					numid_list.Add(nametype);
					numid_list.Add(hasDescription);
				}
				DataReader.Close();
			}
			DBController.Stop_AnchorsDefinitionDBResume();
			return(numid_list);
		}

		/// <summary>
		/// Returns the direct children of the anchor num_id as flat triples (id, type name,
		/// description flag), the same layout as GetRootChildAnchors, so the tree can be expanded
		/// one level at a time.
		/// </summary>
		public ArrayList GetChildAnchors(int num_id)
		{
			SqlDataReader DataReader = null;
			SqlCommand DataCommand = null;
			ArrayList numid_list = null;
			bool DBException;
			string nametype = null;
			int numid;
			int hasDescription;
			SqlException errex = null;
			
			numid_list = new ArrayList();
			DBController.Start_AnchorsDefinitionDBResume();
			DataCommand = new SqlCommand();
			DataCommand.Parameters.Add("@IdAnchor", System.Data.SqlDbType.Int, 4).Value = num_id;
			DataCommand.CommandText = "dbo.AT_GetAnchorsChildNode";
			DataCommand.CommandType = System.Data.CommandType.StoredProcedure;
			DataCommand.Connection = DBController.GetAnchorsDefinitionConnection();
			numid = -1;
			nametype = "none";
			DBException = false;
			try
			{
				DataReader = DataCommand.ExecuteReader();
			}
			catch (SqlException e)
			{
				errex = e;
				DBException = DialogDBTransactionWait.Catch_AnchorsDefinitionDBResumeError(errex);
			}
			if(DBException == false)
			{
				while (DataReader.Read())
				{
					numid = DataReader.GetInt32(0);
					nametype = DataReader.GetString(1);
					hasDescription = 0;
					if(DataReader.IsDBNull(2) == false)
					{
						hasDescription = DataReader.GetInt32(2);
					}
					numid_list.Add(numid);
					numid_list.Add(nametype);
					numid_list.Add(hasDescription);
				}
				DataReader.Close();
			}
			DBController.Stop_AnchorsDefinitionDBResume();
			return(numid_list);
		}

		/// <summary>
		/// Returns the chain of anchors between the root and num_id. invert picks which procedure
		/// runs: the node-to-root path when true, the root-to-node path otherwise. first_column
		/// chooses the shape of the result: a list of boxed ids only, or a list of fully built
		/// DataAnchorDefinition objects.
		/// </summary>
		public ArrayList GetTreePathFromRootToNode(int num_id, bool invert, bool first_column)
		{
			int i;
			SqlDataReader DataReader = null;
			DataAnchorDefinition data_anchor = null;
			SqlCommand DataCommand = null;
			ArrayList nods_list = null;
			bool DBException;
			SqlException errex = null;
			data_anchor = null;
			
			nods_list = new ArrayList();
			DBController.Start_AnchorsDefinitionDBResume();
			DataCommand = new SqlCommand();
			DataCommand.Parameters.Add("@IdAnchor", System.Data.SqlDbType.Int, 4).Value = num_id;
			if(invert == true)
			{
				DataCommand.CommandText = "dbo.AT_GetAnchorsHierarchyPathNodeToRoot";
			}
			else
			{
				DataCommand.CommandText = "dbo.AT_GetAnchorsHierarchyPathRootToNode";
			}
			DataCommand.CommandType = System.Data.CommandType.StoredProcedure;
			DataCommand.Connection = DBController.GetAnchorsDefinitionConnection();
			DBException = false;
			try
			{
				DataReader = DataCommand.ExecuteReader();
			}
			catch (SqlException e)
			{
				errex = e;
				DBException = DialogDBTransactionWait.Catch_AnchorsDefinitionDBResumeError(errex);
			}
			if(DBException == false)
			{
				// Id-only mode reads just column 0; a NULL id is stored as -1. The parameter
				// num_id is reused as the row variable here, which is fine because the command
				// parameter was already set.
				if(first_column == true)
				{
					while (DataReader.Read())
					{
						num_id = -1;
						if(DataReader.IsDBNull(0) == false)
						{
							num_id = DataReader.GetInt32(0);
						}
						nods_list.Add(num_id);
					}
				}
				else
				{
					// Object mode expects eight columns in order: id, type name, description text,
					// image id, male point id, female point id, parent id, deprecated status. The
					// index i is advanced after every column, so a new column must be inserted at
					// the matching position in the procedure's output.
					while (DataReader.Read())
					{
						i = 0;
						data_anchor = new DataAnchorDefinition();
						// The object is added to the list before its fields are filled; the list
						// holds the reference, so the filled values are visible to the caller.
						nods_list.Add(data_anchor);
						
						if(DataReader.IsDBNull(i) == false)
						{
							data_anchor.SetId(DataReader.GetInt32(i));
						}
						i++;
						if(DataReader.IsDBNull(i) == false)
						{
							data_anchor.SetTypeName(DataReader.GetString(i));
						}
						i++;
						if(DataReader.IsDBNull(i) == false)
						{
							// The description gets the anchor's own id, read from column 0 above,
							// so this step must stay after SetId; if column 0 was NULL it gets
							// whatever GetId returns by default.
							data_anchor.SetDescriptionData(new DataAnchorDescription());
							data_anchor.GetDescriptionData().SetId(data_anchor.GetId());
							data_anchor.GetDescriptionData().SetString(DataReader.GetString(i));
						}
						i++;
						if(DataReader.IsDBNull(i) == false)
						{
							// Only the image id is set here; name, size and other image details
							// are loaded by GetAllAnchorInformations, not by this path.
							data_anchor.SetImageData(new DataAnchorImage());
							data_anchor.GetImageData().SetId(DataReader.GetInt32(i));
						}	
						i++;
						if(DataReader.IsDBNull(i) == false)
						{
							data_anchor.SetImagePointMaleData(new DataAnchorImagePoints());
							data_anchor.GetImagePointMaleData().SetId(DataReader.GetInt32(i));
						}
						i++;
						if(DataReader.IsDBNull(i) == false)
						{
							data_anchor.SetImagePointFemaleData(new DataAnchorImagePoints());
							data_anchor.GetImagePointFemaleData().SetId(DataReader.GetInt32(i));
						}
						i++;
						if(DataReader.IsDBNull(i) == false)
						{
							// Column 6 is the parent anchor id, stored through SetIdAnchor, not
							// the anchor's own id.
							data_anchor.SetIdAnchor(DataReader.GetInt32(i));
						}
						i++;
						if(DataReader.IsDBNull(i) == false)
						{
							data_anchor.SetDeprecatedStatus(DataReader.GetInt32(i));
						}
					}
				}
				DataReader.Close();
			}
			DBController.Stop_AnchorsDefinitionDBResume();
			return(nods_list);
		}
		
		/// <summary>
		/// Loads the full record of one anchor, including image details and point coordinates, into
		/// a new DataAnchorDefinition. Returns null only when the error handler flags the failure;
		/// with no rows it returns an empty object whose id is not set, since num_id is never
		/// passed to SetId here.
		/// </summary>
		public DataAnchorDefinition GetAllAnchorInformations(int num_id)
		{
			SqlDataReader DataReader = null;
			DataAnchorDefinition ADefData = null;
			SqlCommand DataCommand = null;
			bool DBException;
			SqlException errex = null;
			ADefData = null;
			DBController.Start_AnchorsDefinitionDBResume();
			DataCommand = new SqlCommand();
			// The brackets around the procedure name are SQL quoting and name the same procedure
			// as without them.
			DataCommand.CommandText = "dbo.[AT_GetAllAnchorsInformations]";
			DataCommand.CommandType = System.Data.CommandType.StoredProcedure;
			DataCommand.Parameters.Add("@IdAnchor", System.Data.SqlDbType.Int, 4).Value = num_id;
			DataCommand.Connection = DBController.GetAnchorsDefinitionConnection();
			DBException = false;
			try
			{
				DataReader = DataCommand.ExecuteReader();
			}
			catch (SqlException e)
			{
				errex = e;
				DBException = DialogDBTransactionWait.Catch_AnchorsDefinitionDBResumeError(errex);
			}
			if(DBException == false)
			{
				// Created before reading, so a query that succeeds with zero rows still returns a
				// non-null object. If several rows come back, each later row overwrites the fields
				// set by earlier ones.
				ADefData = new DataAnchorDefinition();	
				while (DataReader.Read())
				{
					// Column layout: 0 type name, 1 description, 2 image id, 3 male point id, 4
					// female point id, 5 parent id, 6-7 male X/Y, 8-9 female X/Y, 10 image name,
					// 11 extension, 12 width, 13 height, 14 raw size.
					if(DataReader.IsDBNull(0) == false)
					{
						ADefData.SetTypeName(DataReader.GetString(0));
					}
					if(DataReader.IsDBNull(1) == false)
					{
						ADefData.SetDescriptionData(new DataAnchorDescription());
						// The description is keyed by the requested num_id because this result set
						// does not carry the anchor's own id.
						ADefData.GetDescriptionData().SetId(num_id);
						ADefData.GetDescriptionData().SetString(DataReader.GetString(1));
					}
					if(DataReader.IsDBNull(2) == false)
					{
						ADefData.SetImageData(new DataAnchorImage());
						ADefData.GetImageData().SetId(DataReader.GetInt32(2));
						// Image details in columns 10 to 14 are read only when an image id exists;
						// without one, no image object is created and those columns are ignored
						// even if they hold values.
						if(DataReader.IsDBNull(10) == false)
						{
							ADefData.GetImageData().SetName(DataReader.GetString(10));
						}
						if(DataReader.IsDBNull(11) == false)
						{
							ADefData.GetImageData().SetExtension(DataReader.GetString(11));
						}
						if(DataReader.IsDBNull(12) == false)
						{
							ADefData.GetImageData().GetSize().Width = DataReader.GetInt32(12);
						}
						if(DataReader.IsDBNull(13) == false)
						{
							ADefData.GetImageData().GetSize().Height = DataReader.GetInt32(13);
						}
						if(DataReader.IsDBNull(14) == false)
						{
							ADefData.GetImageData().m_RawSize = DataReader.GetInt32(14);
						}
					}	
					if(DataReader.IsDBNull(3) == false)
					{
						ADefData.SetImagePointMaleData(new DataAnchorImagePoints());
						ADefData.GetImagePointMaleData().SetId(DataReader.GetInt32(3));
						// Coordinates are written into the point object returned by GetPoint, so
						// they are stored only if GetPoint returns the object held by the point
						// data.
						if(DataReader.IsDBNull(6) == false)
						{
							ADefData.GetImagePointMaleData().GetPoint().X = DataReader.GetInt32(6);
						}
						if(DataReader.IsDBNull(7) == false)
						{
							ADefData.GetImagePointMaleData().GetPoint().Y = DataReader.GetInt32(7);
						}
					}
					if(DataReader.IsDBNull(4) == false)
					{
						ADefData.SetImagePointFemaleData(new DataAnchorImagePoints());
						ADefData.GetImagePointFemaleData().SetId(DataReader.GetInt32(4));
						if(DataReader.IsDBNull(8) == false)
						{
							ADefData.GetImagePointFemaleData().GetPoint().X = DataReader.GetInt32(8);
						}
						if(DataReader.IsDBNull(9) == false)
						{
							ADefData.GetImagePointFemaleData().GetPoint().Y = DataReader.GetInt32(9);
						}
					}
					if(DataReader.IsDBNull(5) == false)
					{
						ADefData.SetIdAnchor(DataReader.GetInt32(5));
					}
				}
				DataReader.Close();
			}
			DBController.Stop_AnchorsDefinitionDBResume();
			return(ADefData);
		}
		
		/// <summary>
		/// Fills the inherited parts of ADefData from the anchor IdAnchorParent, using the same
		/// procedure and column layout as GetAnchor. A part is inherited only when the anchor has
		/// neither its own value nor an already inherited one. So when this is called for
		/// successive ancestors, nearest first, the first ancestor that supplies a part wins and
		/// later calls leave it alone.
		/// </summary>
		public void GetInheritAnchors(DataAnchorDefinition ADefData, int IdAnchorParent)
		{
			int i;
			SqlDataReader DataReader = null;
			SqlCommand DataCommand = null;
			bool DBException;
			SqlException errex = null;
			DBController.Start_AnchorsDefinitionDBResume();
			DataCommand = new SqlCommand();
			DataCommand.CommandText = "dbo.AT_GetAnchor";
			DataCommand.CommandType = System.Data.CommandType.StoredProcedure;
			DataCommand.Parameters.Add("@IdAnchor", System.Data.SqlDbType.Int, 4).Value = IdAnchorParent;
			DataCommand.Connection = DBController.GetAnchorsDefinitionConnection();
			DBException = false;
			try
			{
				DataReader = DataCommand.ExecuteReader();
			}
			catch (SqlException e)
			{
				errex = e;
				DBException = DialogDBTransactionWait.Catch_AnchorsDefinitionDBResumeError(errex);
			}
			if(DBException == false)
			{
				while (DataReader.Read())
				{
					// Column 0, the type name, is never inherited; the increment skips it so that
					// i points at the description.
					i = 0;
					//TypeName
					i++;
					if(ADefData.GetDescriptionData() == null && ADefData.GetInheritDescriptionData() == null && DataReader.IsDBNull(i) == false)
					{
						ADefData.SetInheritDescriptionData(new DataAnchorDescription());
						// Both SetIdAnchor and SetId are given the parent's id, recording which
						// ancestor the inherited description came from.
						ADefData.GetInheritDescriptionData().SetIdAnchor(IdAnchorParent);
						ADefData.GetInheritDescriptionData().SetString(DataReader.GetString(i));
						ADefData.GetInheritDescriptionData().SetId(IdAnchorParent);
					}
					i++;
					if(ADefData.GetImageData() == null && ADefData.GetInheritImageData() == null && DataReader.IsDBNull(i) == false)
					{
						ADefData.SetInheritImageData(new DataAnchorImage());
						ADefData.GetInheritImageData().SetId(DataReader.GetInt32(i));
						ADefData.GetInheritImageData().SetIdAnchor(IdAnchorParent);
					}	
					i++;
					if(ADefData.GetImagePointMaleData() == null && ADefData.GetInheritImagePointMaleData() == null && DataReader.IsDBNull(i) == false)
					{
						ADefData.SetInheritImagePointMaleData(new DataAnchorImagePoints());
						ADefData.GetInheritImagePointMaleData().SetId(DataReader.GetInt32(i));
						ADefData.GetInheritImagePointMaleData().SetIdAnchor(IdAnchorParent);
					}
					i++;
					if(ADefData.GetImagePointFemaleData() == null && ADefData.GetInheritImagePointFemaleData() == null && DataReader.IsDBNull(i) == false)
					{
						ADefData.SetInheritImagePointFemaleData(new DataAnchorImagePoints());
						ADefData.GetInheritImagePointFemaleData().SetId(DataReader.GetInt32(i));
						ADefData.GetInheritImagePointFemaleData().SetIdAnchor(IdAnchorParent);
					}
					// Columns 5 (parent id) and 6 (deprecated status) are skipped; the parent's
					// own parent and status are not copied to the child.
					i++;
					//IdAnchorParent
					i++;
					//DeprecatedStatus
				}
				DataReader.Close();
			}
			DBController.Stop_AnchorsDefinitionDBResume();
		}

		/// <summary>
		/// Fills ADefData in place from its stored record; the caller must set the id first, since
		/// GetId supplies the procedure's parameter. Fields whose column is NULL are left
		/// untouched, so values from an earlier call persist unless they are overwritten.
		/// </summary>
		public void GetAnchor(DataAnchorDefinition ADefData)
		{
			int i;
			SqlDataReader DataReader = null;
			SqlCommand DataCommand = null;
			bool DBException;
			SqlException errex = null;
			DBController.Start_AnchorsDefinitionDBResume();
			DataCommand = new SqlCommand();
			DataCommand.CommandText = "dbo.AT_GetAnchor";
			DataCommand.CommandType = System.Data.CommandType.StoredProcedure;
			DataCommand.Parameters.Add("@IdAnchor", System.Data.SqlDbType.Int, 4).Value = ADefData.GetId();
			DataCommand.Connection = DBController.GetAnchorsDefinitionConnection();
			DBException = false;
			try
			{
				DataReader = DataCommand.ExecuteReader();
			}
			catch (SqlException e)
			{
				errex = e;
				DBException = DialogDBTransactionWait.Catch_AnchorsDefinitionDBResumeError(errex);
			}
			if(DBException == false)
			{
				while (DataReader.Read())
				{
					// Columns in order: type name, description, image id, male point id, female
					// point id, parent id, deprecated status. This layout is shared with
					// GetInheritAnchors, and a change in the procedure affects both.
					i = 0;
					if(DataReader.IsDBNull(i) == false)
					{
						ADefData.SetTypeName(DataReader.GetString(i));
					}
					i++;
					if(DataReader.IsDBNull(i) == false)
					{
						ADefData.SetDescriptionData(new DataAnchorDescription());
						// The description object takes the anchor's own id, the same key
						// GetTreePathFromRootToNode uses.
						ADefData.GetDescriptionData().SetId(ADefData.GetId());
						ADefData.GetDescriptionData().SetString(DataReader.GetString(i));
					}
					i++;
					if(DataReader.IsDBNull(i) == false)
					{
						ADefData.SetImageData(new DataAnchorImage());
						ADefData.GetImageData().SetId(DataReader.GetInt32(i));
					}	
					i++;
					if(DataReader.IsDBNull(i) == false)
					{
						ADefData.SetImagePointMaleData(new DataAnchorImagePoints());
						ADefData.GetImagePointMaleData().SetId(DataReader.GetInt32(i));
					}
					i++;
					if(DataReader.IsDBNull(i) == false)
					{
						ADefData.SetImagePointFemaleData(new DataAnchorImagePoints());
						ADefData.GetImagePointFemaleData().SetId(DataReader.GetInt32(i));
					}
					i++;
					if(DataReader.IsDBNull(i) == false)
					{
						ADefData.SetIdAnchor(DataReader.GetInt32(i));
					}
					i++;
					if(DataReader.IsDBNull(i) == false)
					{
						ADefData.SetDeprecatedStatus(DataReader.GetInt32(i));
					}
				}
				DataReader.Close();
			}
			DBController.Stop_AnchorsDefinitionDBResume();
		}
			
		/// <summary>
		/// Inserts a new anchor and writes the id returned by the database back into ADefData.
		/// Returns true on success; on failure the transaction is rolled back and the id is reset
		/// to 0. A null ADefData returns false without touching the database.
		/// </summary>
		public bool AddAnchor(DataAnchorDefinition ADefData, int iduser)
		{
			bool DBException;
			SqlCommand DataCommand = null;
			SqlException errex = null;
			if(ADefData != null)
			{
				DBController.Start_AnchorsDefinitionDBResume();
				// The transaction begins before the command exists, and
				// SetToCommandDBConnectionTransaction attaches it; without that step the command
				// would not be enlisted in the transaction that is committed or rolled back below.
				DBController.BeginDBConnectionTransaction();
				DataCommand = new SqlCommand();
				DBController.SetToCommandDBConnectionTransaction(DataCommand);
				DataCommand.CommandText = "dbo.AT_AddAnchor";
				DataCommand.CommandType = System.Data.CommandType.StoredProcedure;
				DataCommand.Parameters.Add("@TypeName", System.Data.SqlDbType.VarChar, 255).Value = ADefData.GetTypeName();
				// Optional parts are added as parameters only when they are present, so an absent
				// part uses the procedure's default for that parameter rather than an explicit
				// NULL sent from here.
				if(ADefData.GetDescriptionData() != null)
				{
					DataCommand.Parameters.Add("@Description", System.Data.SqlDbType.VarChar, int.MaxValue).Value = ADefData.GetDescriptionData().GetString();
				}	
				if(ADefData.GetImageData() != null)
				{
					DataCommand.Parameters.Add("@IdImage", System.Data.SqlDbType.Int, 4).Value = ADefData.GetImageData().GetId();
				}	
				if(ADefData.GetImagePointMaleData() != null)
				{
					DataCommand.Parameters.Add("@IdImageMalePoint", System.Data.SqlDbType.Int, 4).Value = ADefData.GetImagePointMaleData().GetId();
				}	
				if(ADefData.GetImagePointFemaleData() != null)
				{
					DataCommand.Parameters.Add("@IdImageFemalePoint", System.Data.SqlDbType.Int, 4).Value = ADefData.GetImagePointFemaleData().GetId();
				}
				// Only a positive parent id is sent; 0 or a negative value omits @IdAnchorParent,
				// which is how a top-level anchor is added.
				if(ADefData.GetIdAnchor() > 0)
				{
					DataCommand.Parameters.Add("@IdAnchorParent", System.Data.SqlDbType.Int, 4).Value = ADefData.GetIdAnchor();
				}
				DataCommand.Parameters.Add("@IdUser", System.Data.SqlDbType.Int, 4).Value = iduser;
				DataCommand.Connection = DBController.GetAnchorsDefinitionConnection();
				DBException = false;
				try
				{
					// The procedure's single scalar result is the new id; it is turned into a
					// string and then parsed, so a result such as 42 (or 42 as a decimal) becomes
					// the int 42.
					ADefData.SetId(System.Convert.ToInt32(DataCommand.ExecuteScalar().ToString()));
				}
				catch (SqlException e)
				{
					errex = e;
					DBException = DialogDBTransactionWait.Catch_AnchorsDefinitionDBResumeError(errex);
				}

				if(DBException == false)
				{
					DBController.CommitDBConnectionTransaction();
				}
				else
				{
					DBController.RollbackDBConnectionTransaction();
					// Resetting to 0 on rollback tells callers that no row exists for this object.
					ADefData.SetId(0);
				}
				DBController.Stop_AnchorsDefinitionDBResume();
				return(!DBException);
			}
			else
			{
				return(false);
			}
		}
		
		/// <summary>
		/// Updates an existing anchor by its id inside a transaction, sending the same optional
		/// parameters as AddAnchor plus the pretestdone flag. Returns true when the command ran
		/// without a flagged error; it does not report how many rows changed.
		/// </summary>
		public bool UpdateAnchor(DataAnchorDefinition ADefData, int iduser, bool pretestdone)
		{
			bool DBException;
			SqlCommand DataCommand = null;
			SqlException errex = null;
			if(ADefData != null)
			{
				DBController.Start_AnchorsDefinitionDBResume();
				DBController.BeginDBConnectionTransaction();
				DataCommand = new SqlCommand();
				DBController.SetToCommandDBConnectionTransaction(DataCommand);
				DataCommand.CommandText = "dbo.AT_UpdateAnchor";
				DataCommand.CommandType = System.Data.CommandType.StoredProcedure;
				DataCommand.Parameters.Add("@IdAnchor", System.Data.SqlDbType.Int, 4).Value = ADefData.GetId();
				DataCommand.Parameters.Add("@TypeName", System.Data.SqlDbType.VarChar, 255).Value = ADefData.GetTypeName();
				if(ADefData.GetDescriptionData() != null)
				{
					DataCommand.Parameters.Add("@Description", System.Data.SqlDbType.VarChar, int.MaxValue).Value = ADefData.GetDescriptionData().GetString();
				}	
				if(ADefData.GetImageData() != null)
				{
					DataCommand.Parameters.Add("@IdImage", System.Data.SqlDbType.Int, 4).Value = ADefData.GetImageData().GetId();
				}	
				if(ADefData.GetImagePointMaleData() != null)
				{
					DataCommand.Parameters.Add("@IdImageMalePoint", System.Data.SqlDbType.Int, 4).Value = ADefData.GetImagePointMaleData().GetId();
				}	
				if(ADefData.GetImagePointFemaleData() != null)
				{
					DataCommand.Parameters.Add("@IdImageFemalePoint", System.Data.SqlDbType.Int, 4).Value = ADefData.GetImagePointFemaleData().GetId();
				}
				if(ADefData.GetIdAnchor() > 0)
				{
					DataCommand.Parameters.Add("@IdAnchorParent", System.Data.SqlDbType.Int, 4).Value = ADefData.GetIdAnchor();
				}
				DataCommand.Parameters.Add("@IdUser", System.Data.SqlDbType.Int, 4).Value = iduser;
				// The boolean flag is given as the value of an Int-typed parameter, so the
				// provider converts it to 1 or 0.
				DataCommand.Parameters.Add("@PreTestDone", System.Data.SqlDbType.Int, 4).Value = pretestdone;
				DataCommand.Connection = DBController.GetAnchorsDefinitionConnection();
				DBException = false;
				try
				{
					DataCommand.ExecuteNonQuery();
				}
				catch (SqlException e)
				{
					errex = e;
					DBException = DialogDBTransactionWait.Catch_AnchorsDefinitionDBResumeError(errex);
				}
				if(DBException == false)
				{
					DBController.CommitDBConnectionTransaction();
				}
				else
				{
					DBController.RollbackDBConnectionTransaction();
				}
				DBController.Stop_AnchorsDefinitionDBResume();
				return(!DBException);
			}
			else
			{
				return(false);
			}
		}
		
		public bool DeprecateAnchorInformations(int num_id, int iduser)
		{
			int rows_affected;
			SqlCommand DataCommand = null;
			SqlException errex = null;
			bool DBException;
			rows_affected = 0;

			if(num_id > 0)
			{
				DBController.Start_AnchorsDefinitionDBResume();
				DataCommand = new SqlCommand();
				DataCommand.CommandText = "dbo.AT_UpdateAnchorDeprecated";
				DataCommand.CommandType = System.Data.CommandType.StoredProcedure;
				DataCommand.Parameters.Add("@IdAnchor", System.Data.SqlDbType.Int, 4).Value = num_id;
				DataCommand.Parameters.Add("@Deprecated", System.Data.SqlDbType.Int, 4).Value = 1;
				DataCommand.Parameters.Add("@IdUser", System.Data.SqlDbType.Int, 4).Value = iduser;
				DataCommand.Connection = DBController.GetAnchorsDefinitionConnection();
				DBException = false;
				try
				{
					// ExecuteNonQuery returns -1 when the procedure suppresses row counts, and
					// that case reports false here even if the update took place.
					rows_affected = DataCommand.ExecuteNonQuery();
				}
				catch (SqlException e)
				{
					errex = e;
					DBException = DialogDBTransactionWait.Catch_AnchorsDefinitionDBResumeError(errex);
				}
				DBController.Stop_AnchorsDefinitionDBResume();
			}
			return(rows_affected > 0);
		}
		
		/// <summary>
		/// Marks an anchor approved; it follows the same rules as DeprecateAnchorInformations: no
		/// transaction, false for a non-positive id or an error, and true only when a row count
		/// above zero comes back.
		/// </summary>
		public bool ApproveAnchorInformations(int num_id, int iduser)
		{
			int rows_affected;
			SqlCommand DataCommand = null;
			SqlException errex = null;
			bool DBException;
			rows_affected = 0;
		
			if(num_id > 0)
			{
				DBController.Start_AnchorsDefinitionDBResume();
				DataCommand = new SqlCommand();
				DataCommand.CommandText = "dbo.AT_UpdateAnchorApproved";
				DataCommand.CommandType = System.Data.CommandType.StoredProcedure;
				DataCommand.Parameters.Add("@IdAnchor", System.Data.SqlDbType.Int, 4).Value = num_id;
				DataCommand.Parameters.Add("@IdUser", System.Data.SqlDbType.Int, 4).Value = iduser;
				DataCommand.Connection = DBController.GetAnchorsDefinitionConnection();
				DBException = false;
				try
				{
					rows_affected = DataCommand.ExecuteNonQuery();
				}
				catch (SqlException e)
				{
					errex = e;
					DBException = DialogDBTransactionWait.Catch_AnchorsDefinitionDBResumeError(errex);
				}
				DBController.Stop_AnchorsDefinitionDBResume();
			}
			return(rows_affected > 0);
		}

		/// <summary>
		/// Moves anchor num_id_from under num_id_to by changing its parent. Only the source id is
		/// checked to be positive; the target is passed as is, and the procedure decides what a
		/// target of 0 means. The IfMove checks below report what such a move would affect.
		/// </summary>
		public bool MoveAnchorDefinition(int num_id_from, int num_id_to, int iduser)
		{
			int rows_affected;
			SqlCommand DataCommand = null;
			SqlException errex = null;
			bool DBException;
			rows_affected = 0;
			
			if(num_id_from > 0)
			{
				DBController.Start_AnchorsDefinitionDBResume();
				DataCommand = new SqlCommand();
				DataCommand.CommandText = "dbo.AT_UpdateAnchorParent";
				DataCommand.CommandType = System.Data.CommandType.StoredProcedure;
				DataCommand.Parameters.Add("@IdAnchor", System.Data.SqlDbType.Int, 4).Value = num_id_from;
				DataCommand.Parameters.Add("@IdAnchorParent", System.Data.SqlDbType.Int, 4).Value = num_id_to;
				DataCommand.Parameters.Add("@IdUser", System.Data.SqlDbType.Int, 4).Value = iduser;
				DataCommand.Connection = DBController.GetAnchorsDefinitionConnection();
				DBException = false;
				try
				{
					rows_affected = DataCommand.ExecuteNonQuery();
				}
				catch (SqlException e)
				{
					errex = e;
					DBException = DialogDBTransactionWait.Catch_AnchorsDefinitionDBResumeError(errex);
				}
				DBController.Stop_AnchorsDefinitionDBResume();
			}
			return(rows_affected > 0);
		}
		
		/// <summary>
		/// Deletes one anchor by id; false for a non-positive id, a flagged error, or zero reported
		/// rows.
		/// </summary>
		public bool DeleteAnchorDefinition(int num_id, int iduser)
		{
			int rows_affected;
			SqlCommand DataCommand = null;
			SqlException errex = null;
			bool DBException;
			rows_affected = 0;

			if(num_id > 0)
			{
				DBController.Start_AnchorsDefinitionDBResume();
				DataCommand = new SqlCommand();
				DataCommand.CommandText = "dbo.AT_DeleteAnchor";
				DataCommand.CommandType = System.Data.CommandType.StoredProcedure;
				DataCommand.Parameters.Add("@IdAnchor", System.Data.SqlDbType.Int, 4).Value = num_id;
				DataCommand.Parameters.Add("@IdUser", System.Data.SqlDbType.Int, 4).Value = iduser;
				DataCommand.Connection = DBController.GetAnchorsDefinitionConnection();
				DBException = false;
				try
				{
					rows_affected = DataCommand.ExecuteNonQuery();
				}
				catch (SqlException e)
				{
					errex = e;
					DBException = DialogDBTransactionWait.Catch_AnchorsDefinitionDBResumeError(errex);
				}
				DBController.Stop_AnchorsDefinitionDBResume();
			}
			return(rows_affected > 0);
		}
		
		/// <summary>
		/// Runs the pre-update check for ADefData and reports the conflict through a result code
		/// and the two pointers, which the caller must supply as valid writable int addresses (for
		/// example fixed or stack variables). Codes: 0 means no conflict, no rows, an error or a
		/// null ADefData; 1 means column 0 was set and its value goes to *id1; 2 means column 1 was
		/// set; 3 means column 2 was set into *id1 and column 3, when present, into *id2; 4 means
		/// column 2 was set and column 4 into *id2. Pointers are written only when a code above 0
		/// is set.
		/// </summary>
		public unsafe int IfUpdateAnchor(DataAnchorDefinition ADefData, int iduser, int *id1, int *id2)
		{
			bool DBException;
			SqlCommand DataCommand = null;
			SqlDataReader DataReader = null;
			int result_code = 0;
			SqlException errex = null;
			result_code = 0;
			if(ADefData != null)
			{
				DBController.Start_AnchorsDefinitionDBResume();
				DBController.BeginDBConnectionTransaction();
				DataCommand = new SqlCommand();
				DBController.SetToCommandDBConnectionTransaction(DataCommand);
				DataCommand.CommandText = "dbo.AT_IfUpdateAnchor";
				DataCommand.CommandType = System.Data.CommandType.StoredProcedure;
				DataCommand.Parameters.Add("@IdAnchor", System.Data.SqlDbType.Int, 4).Value = ADefData.GetId();
				DataCommand.Parameters.Add("@TypeName", System.Data.SqlDbType.VarChar, 255).Value = ADefData.GetTypeName();
				if(ADefData.GetDescriptionData() != null)
				{
					DataCommand.Parameters.Add("@Description", System.Data.SqlDbType.VarChar, int.MaxValue).Value = ADefData.GetDescriptionData().GetString();
				}	
				if(ADefData.GetImageData() != null)
				{
					DataCommand.Parameters.Add("@IdImage", System.Data.SqlDbType.Int, 4).Value = ADefData.GetImageData().GetId();
				}	
				if(ADefData.GetImagePointMaleData() != null)
				{
					DataCommand.Parameters.Add("@IdImageMalePoint", System.Data.SqlDbType.Int, 4).Value = ADefData.GetImagePointMaleData().GetId();
				}	
				if(ADefData.GetImagePointFemaleData() != null)
				{
					DataCommand.Parameters.Add("@IdImageFemalePoint", System.Data.SqlDbType.Int, 4).Value = ADefData.GetImagePointFemaleData().GetId();
				}
				if(ADefData.GetIdAnchor() > 0)
				{
					DataCommand.Parameters.Add("@IdAnchorParent", System.Data.SqlDbType.Int, 4).Value = ADefData.GetIdAnchor();
				}
				DataCommand.Parameters.Add("@IdUser", System.Data.SqlDbType.Int, 4).Value = iduser;
				DataCommand.Connection = DBController.GetAnchorsDefinitionConnection();
				DBException = false;
				try
				{
					DataReader = DataCommand.ExecuteReader();
				}
				catch (SqlException e)
				{
					errex = e;
					DBException = DialogDBTransactionWait.Catch_AnchorsDefinitionDBResumeError(errex);
				}
				if(DBException == false)
				{
					// With several rows each later row can overwrite *id1, *id2 and the code, so
					// the last row that matches decides the result. A row whose first three
					// columns are NULL leaves the code as it was.
					while (DataReader.Read())
					{
						if(DataReader.IsDBNull(0) == false)
						{
							*id1 = DataReader.GetInt32(0);
							result_code = 1;
						}
						else if (DataReader.IsDBNull(1) == false)
						{
							*id1 = DataReader.GetInt32(1);
							result_code = 2;
						}
						else if (DataReader.IsDBNull(2) == false)
						{
							*id1 = DataReader.GetInt32(2);
							result_code = 3;
							// Column 3 is tested before column 4: when both are non-NULL, column 3
							// goes to *id2 and the code stays 3; code 4 is used only when column 3
							// is NULL.
							if (DataReader.IsDBNull(3) == false)
							{
								*id2 = DataReader.GetInt32(3);
							}
							else if (DataReader.IsDBNull(4) == false)
							{
								*id2 = DataReader.GetInt32(4);
								result_code = 4;
							}
						}
					}
					// The reader is closed before the commit, since the transaction's connection
					// still holds the open reader until then.
					DataReader.Close();
					DBController.CommitDBConnectionTransaction();
				}
				else
				{
					DBController.RollbackDBConnectionTransaction();
				}
				DBController.Stop_AnchorsDefinitionDBResume();
			}
			return(result_code);
		}
		
		/// <summary>
		/// Counts how many non-NULL values the points-suppression check returns in columns 0 and 1,
		/// across all rows, for moving num_id_from under num_id_to. For example, rows (7, NULL),
		/// (8, 9) and (NULL, NULL) give 3. A non-positive source id or a flagged error returns 0.
		/// Callers can treat a count above zero as points that would be affected.
		/// </summary>
		public int IfMoveAnchorDefinitionPointSupress(int num_id_from, int num_id_to)
		{
			SqlCommand DataCommand = null;
			int rows_affected;
			SqlDataReader DataReader = null;
			bool DBException;
			SqlException errex = null;
			rows_affected = 0;
			if(num_id_from > 0)
			{
				DBController.Start_AnchorsDefinitionDBResume();
				DataCommand = new SqlCommand();
				DataCommand.CommandText = "dbo.AT_PointsSuppressIfUpdateAnchorParent";
				DataCommand.CommandType = System.Data.CommandType.StoredProcedure;
				DataCommand.Parameters.Add("@IdAnchor", System.Data.SqlDbType.Int, 4).Value = num_id_from;
				DataCommand.Parameters.Add("@IdAnchorParent", System.Data.SqlDbType.Int, 4).Value = num_id_to;
				DataCommand.Connection = DBController.GetAnchorsDefinitionConnection();
				DBException = false;
				try
				{
					DataReader = DataCommand.ExecuteReader();
				}
				catch (SqlException e)
				{
					errex = e;
					DBException = DialogDBTransactionWait.Catch_AnchorsDefinitionDBResumeError(errex);
				}
				if(DBException == false)
				{
					while (DataReader.Read())
					{
						if(DataReader.IsDBNull(0) == false)
						{
							rows_affected += 1;
						}
						if(DataReader.IsDBNull(1) == false)
						{
							rows_affected += 1;
						}
					}
					DataReader.Close();
				}
				DBController.Stop_AnchorsDefinitionDBResume();
			}
			return(rows_affected);
		}

		/// <summary>
		/// Same counting rule as IfMoveAnchorDefinitionPointSupress, applied to the image-change
		/// check for a move: each non-NULL value in column 0 or 1 adds one, so two rows with both
		/// columns set give 4.
		/// </summary>
		public int IfMoveAnchorDefinitionImageChanged(int num_id_from, int num_id_to)
		{
			SqlCommand DataCommand = null;
			int rows_affected;
			SqlDataReader DataReader = null;
			bool DBException;
			SqlException errex = null;
			rows_affected = 0;
			if(num_id_from > 0)
			{
				DBController.Start_AnchorsDefinitionDBResume();
				DataCommand = new SqlCommand();
				DataCommand.CommandText = "dbo.AT_ImageChangeIfUpdateAnchorParent";
				DataCommand.CommandType = System.Data.CommandType.StoredProcedure;
				DataCommand.Parameters.Add("@IdAnchor", System.Data.SqlDbType.Int, 4).Value = num_id_from;
				DataCommand.Parameters.Add("@IdAnchorParent", System.Data.SqlDbType.Int, 4).Value = num_id_to;
				DataCommand.Connection = DBController.GetAnchorsDefinitionConnection();
				DBException = false;
				try
				{
					DataReader = DataCommand.ExecuteReader();
				}
				catch (SqlException e)
				{
					errex = e;
					DBException = DialogDBTransactionWait.Catch_AnchorsDefinitionDBResumeError(errex);
				}
				if(DBException == false)
				{
					while (DataReader.Read())
					{
						if(DataReader.IsDBNull(0) == false)
						{
							rows_affected += 1;
						}
						if(DataReader.IsDBNull(1) == false)
						{
							rows_affected += 1;
						}
					}
					DataReader.Close();
				}
				DBController.Stop_AnchorsDefinitionDBResume();
			}
			return(rows_affected);
		}
		
		/// <summary>
		/// Same counting rule again, applied to the description-change check for a move; 0 for a
		/// non-positive source id, no rows, or a flagged error.
		/// </summary>
		public int IfMoveAnchorDefinitionDescriptionChanged(int num_id_from, int num_id_to)
		{
			SqlCommand DataCommand = null;
			int rows_affected;
			SqlDataReader DataReader = null;
			bool DBException;
			SqlException errex = null;
			rows_affected = 0;
			if(num_id_from > 0)
			{
				DBController.Start_AnchorsDefinitionDBResume();
				DataCommand = new SqlCommand();
				DataCommand.CommandText = "dbo.AT_DescriptionChangeIfUpdateAnchorParent";
				DataCommand.CommandType = System.Data.CommandType.StoredProcedure;
				DataCommand.Parameters.Add("@IdAnchor", System.Data.SqlDbType.Int, 4).Value = num_id_from;
				DataCommand.Parameters.Add("@IdAnchorParent", System.Data.SqlDbType.Int, 4).Value = num_id_to;
				DataCommand.Connection = DBController.GetAnchorsDefinitionConnection();
				DBException = false;
				try
				{
					DataReader = DataCommand.ExecuteReader();
				}
				catch (SqlException e)
				{
					errex = e;
					DBException = DialogDBTransactionWait.Catch_AnchorsDefinitionDBResumeError(errex);
				}
				if(DBException == false)
				{
					while (DataReader.Read())
					{
						if(DataReader.IsDBNull(0) == false)
						{
							rows_affected += 1;
						}
						if(DataReader.IsDBNull(1) == false)
						{
							rows_affected += 1;
						}
					}
					DataReader.Close();
				}
				DBController.Stop_AnchorsDefinitionDBResume();
			}
			return(rows_affected);
		}		
		
		/// <summary>
		/// Counts the non-NULL values in columns 0 and 1 returned by the points-suppression check
		/// for giving anchor num_id a new image, using the same rule as the move checks.
		/// </summary>
		public int IfUpdateAnchorImage(int num_id, int num_id_Image)
		{
			SqlCommand DataCommand = null;
			int rows_affected;
			SqlDataReader DataReader = null;
			bool DBException;
			SqlException errex = null;
			rows_affected = 0;

			if(num_id > 0)
			{
				DBController.Start_AnchorsDefinitionDBResume();
				DataCommand = new SqlCommand();
				DataCommand.CommandText = "dbo.AT_PointsSuppressIfUpdateAnchorImage";
				DataCommand.CommandType = System.Data.CommandType.StoredProcedure;
				DataCommand.Parameters.Add("@IdAnchor", System.Data.SqlDbType.Int, 4).Value = num_id;
				// A non-positive image id leaves @IdImage out entirely, so the procedure runs with
				// its default for that parameter.
				if(num_id_Image > 0)
				{
					DataCommand.Parameters.Add("@IdImage", System.Data.SqlDbType.Int, 4).Value = num_id_Image;
				}
				DataCommand.Connection = DBController.GetAnchorsDefinitionConnection();
				DBException = false;
				try
				{
					DataReader = DataCommand.ExecuteReader();
				}
				catch (SqlException e)
				{
					errex = e;
					DBException = DialogDBTransactionWait.Catch_AnchorsDefinitionDBResumeError(errex);
				}
				if(DBException == false)
				{
					while (DataReader.Read())
					{
						if(DataReader.IsDBNull(0) == false)
						{
							rows_affected += 1;
						}
						if(DataReader.IsDBNull(1) == false)
						{
							rows_affected += 1;
						}
					}
					DataReader.Close();
				}
				DBController.Stop_AnchorsDefinitionDBResume();
			}
			return(rows_affected);
		}
		
		/// <summary>
		/// Only tells the runtime not to run a finalizer for this object; it neither stops nor
		/// releases the shared database controller.
		/// </summary>
		public void Release()
		{
			System.GC.SuppressFinalize(this);
		}		
	}
}
