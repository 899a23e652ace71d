/*
 * Serves the anchor-definition dialog as a thin layer over the DialogControllerAnchorsMain
 * singleton. It forwards transactions, user rights, tree queries, search, approve, deprecate, move
 * and delete operations, and resource text to that singleton unchanged. It also holds one current
 * DataAnchorDefinition that the dialog reads through its getters. When no definition is current,
 * those getters return fixed defaults: 0 for the id and deprecated status, -1 for the inherit ids,
 * null for the image, false for sizes and points, and the IDS_NOTHINGDEFINE text for the type
 * name. Replacing the current definition calls Destroy on the old one.
 */
namespace MShapeGUI
{
	using System.Drawing;
	using System.Collections;

	/// <summary>
	/// Controller Dialog des points de reperes en mode definition
	/// </summary>
	public class DialogControllerAnchorsDefinition
	{
		/// <summary>
		/// Singleton fetched in the constructor, which creates it if it does not exist yet.
		/// </summary>
		private DialogControllerAnchorsMain mainController;
		
		/// <summary>
		/// Owned here: SetCurrentAnchorDefinition destroys it when it is replaced.
		/// </summary>
		DataAnchorDefinition m_CurrentAnchorDefinitionData;

		public DialogControllerAnchorsDefinition()
		{
			m_CurrentAnchorDefinitionData = null;
			
			// si le controller n'est pas instancie, on l'instancie d'abord!
			mainController = DialogControllerAnchorsMain.Instance();
		}

		/// <summary>
		/// Both transaction calls forward to the main controller with no state kept here.
		/// </summary>
		public void OpenDBTransaction()
		{
			mainController.OpenDBTransaction();
		}

		public void CloseDBTransaction()
		{
			mainController.CloseDBTransaction();
		}

		public int GetCurrentRightsUser()
		{
			int par_GetCurrentRightsUser;
			
			par_GetCurrentRightsUser = mainController.GetCurrentRightsUser();
			
			return par_GetCurrentRightsUser;
		}

		/// <summary>
		/// Returns the main controller's result as is.
		/// </summary>
		public int ResetCurrentRightsUser(int rights)
		{
			int par_ResetCurrentRights;
			
			par_ResetCurrentRights = mainController.ResetCurrentRightsUser(rights);
			
			return par_ResetCurrentRights;
		}

		public string GetCurrentUserNameLogin()
		{
			string par_GetCurrentUserNameLogin;
			
			par_GetCurrentUserNameLogin = mainController.GetCurrentUserNameLogin();
			
			return par_GetCurrentUserNameLogin;
		}

		public ArrayList GetRootChildAnchors()
		{
			return mainController.GetRootChildAnchors();
		}

		public ArrayList GetChildAnchors(int num_id)
		{
			return mainController.GetChildAnchors(num_id);
		}

		/// <summary>
		/// The reverse and first_column flags are passed through unchanged.
		/// </summary>
		public ArrayList GetTreePathFromRootToNode(int num_id, bool reverse, bool first_column)
		{
			return mainController.GetTreePathFromRootToNode(num_id, reverse, first_column);
		}

		public ArrayList SearchAnchors(string expression)
		{
			return mainController.SearchAnchors(expression);
		}

		public int CheckAnchorDefinitionId(int num_id)
		{
			int par_CheckAnchorDefinitionId;
			
			par_CheckAnchorDefinitionId = mainController.CheckAnchorDefinitionId(num_id);
			
			return par_CheckAnchorDefinitionId;
		}

		/// <summary>
		/// Fetches a separate definition and does not touch the current one held here.
		/// </summary>
		public DataAnchorDefinition GetAnchorDefinition(int num_id, bool bwithinherit)
		{
			DataAnchorDefinition par_AnchorDefinition;
			
			par_AnchorDefinition = mainController.GetAnchorDefinition(num_id, bwithinherit);
			return par_AnchorDefinition;
		}

		public DataAnchorDefinition GetCurrentAnchorDefinition()
		{
			DataAnchorDefinition par_AnchorDefinition;
			
			par_AnchorDefinition = m_CurrentAnchorDefinitionData;
			
			return par_AnchorDefinition;
		}

		/// <summary>
		/// Returns 0 when nothing is current.
		/// </summary>
		public int GetAnchorDefinitionId()
		{
			int par_AnchorDefinitionId = 0;
			
			if(GetCurrentAnchorDefinition() != null)
			{
				par_AnchorDefinitionId = GetCurrentAnchorDefinition().GetId();
			}
			return par_AnchorDefinitionId;
		}

		/// <summary>
		/// The placeholder text is looked up even when a definition is current, and is then
		/// replaced by its type name.
		/// </summary>
		public string GetTextTypeName()
		{
			string par_TextTypeName = null;
			
			par_TextTypeName = mainController.GetResourceText("IDS_NOTHINGDEFINE");
			
			if(GetCurrentAnchorDefinition() != null)
			{
				par_TextTypeName = GetCurrentAnchorDefinition().GetTypeName();
			}
			return par_TextTypeName;
		}

		/// <summary>
		/// Returns 0 when nothing is current.
		/// </summary>
		public int GetDeprecatedStatus()
		{
			int par_DeprecatedStatus = 0;
			
			if(GetCurrentAnchorDefinition() != null)
			{
				par_DeprecatedStatus = GetCurrentAnchorDefinition().GetDeprecatedStatus();
			}
			return par_DeprecatedStatus;
		}

		/// <summary>
		/// Returns null when nothing is current.
		/// </summary>
		public Image GetImage()
		{
			Image par_img = null;
			par_img = null;
			if(GetCurrentAnchorDefinition() != null)
			{
				par_img = GetCurrentAnchorDefinition().GetImage();
			}
			return par_img;
		}

		/// <summary>
		/// When nothing is current, Size is left as the caller passed it and false is returned.
		/// </summary>
		public bool GetImageSize(ref Size Size)
		{
			bool par_GetImageProperties = false;

			if(GetCurrentAnchorDefinition() != null)
			{
				par_GetImageProperties = GetCurrentAnchorDefinition().GetImageSize(ref Size);
			}
			return par_GetImageProperties;
		}

		/// <summary>
		/// When nothing is current, Point is left unchanged and false is returned.
		/// </summary>
		public bool GetImageMalePoint(ref Point Point)
		{
			bool par_GetImageMalePoint = false;
			
			if(GetCurrentAnchorDefinition() != null)
			{
				par_GetImageMalePoint = GetCurrentAnchorDefinition().GetImageMalePoint(ref Point);
			}
			return par_GetImageMalePoint;
		}

		/// <summary>
		/// When nothing is current, Point is left unchanged and false is returned.
		/// </summary>
		public bool GetImageFemalePoint(ref Point Point)
		{
			bool par_GetImageFemalePoint = false;
			
			if(GetCurrentAnchorDefinition() != null)
			{
				par_GetImageFemalePoint = GetCurrentAnchorDefinition().GetImageFemalePoint(ref Point);
			}
			return par_GetImageFemalePoint;
		}

		/// <summary>
		/// The inherit getters return -1 when nothing is current, unlike GetAnchorDefinitionId,
		/// which returns 0.
		/// </summary>
		public int GetIdInheritDescription()
		{
			int par_IdInherits = -1;
			
			if(GetCurrentAnchorDefinition() != null)
			{
				par_IdInherits = GetCurrentAnchorDefinition().GetIdInheritDescription();
			}
			return par_IdInherits;
		}

		public int GetIdInheritImage()
		{
			int par_IdInherits = -1;
			
			if(GetCurrentAnchorDefinition() != null)
			{
				par_IdInherits = GetCurrentAnchorDefinition().GetIdInheritImage();
			}
			return par_IdInherits;
		}

		public int GetIdInheritImageMalePoint()
		{
			int par_IdInherits = -1;
			
			if(GetCurrentAnchorDefinition() != null)
			{
				par_IdInherits = GetCurrentAnchorDefinition().GetIdInheritImageMalePoint();
			}
			return par_IdInherits;
		}

		public int GetIdInheritImageFemalePoint()
		{
			int par_IdInherits = -1;
			
			if(GetCurrentAnchorDefinition() != null)
			{
				par_IdInherits = GetCurrentAnchorDefinition().GetIdInheritImageFemalePoint();
			}
			return par_IdInherits;
		}

		/// <summary>
		/// Destroy() is called on the outgoing definition before the reference is replaced; the new
		/// value may be null, which clears the selection.
		/// </summary>
		public void SetCurrentAnchorDefinition(DataAnchorDefinition CurrentAnchorDefinitionData)
		{
			// Passing the object already held still destroys it before storing it again.
			if (m_CurrentAnchorDefinitionData != null)
			{
				if (m_CurrentAnchorDefinitionData != null)
				{
					m_CurrentAnchorDefinitionData.Destroy();
				}
			}

			m_CurrentAnchorDefinitionData = null;
			
			m_CurrentAnchorDefinitionData = CurrentAnchorDefinitionData;
		}

		/// <summary>
		/// Returns the main controller's flag and leaves the definition cached here as it was.
		/// </summary>
		public bool ApproveAnchorDefinition(int num_id)
		{
			bool par_ApproveAnchorDefinition;
			
			par_ApproveAnchorDefinition = mainController.ApproveAnchorDefinition(num_id);
			
			return par_ApproveAnchorDefinition;
		}

		/// <summary>
		/// Returns the main controller's flag and leaves the definition cached here as it was.
		/// </summary>
		public bool DeprecateAnchorDefinition(int num_id)
		{
			bool par_DeprecateAnchorDefinition;
			
			par_DeprecateAnchorDefinition = mainController.DeprecateAnchorDefinition(num_id);
			
			return par_DeprecateAnchorDefinition;
		}

		/// <summary>
		/// Forwards the source and target ids; the current definition is not updated here.
		/// </summary>
		public void MoveAnchorDefinition(int num_id_from, int num_id_to)
		{
			mainController.MoveAnchorDefinition(num_id_from, num_id_to);
		}

		public void DeleteAnchorDefinition(int num_id)
		{
			mainController.DeleteAnchorDefinition(num_id);
		}

		/// <summary>
		/// This call and the next two return whatever int the main controller gives for the
		/// proposed move from num_id_from to num_id_to.
		/// </summary>
		public int IfMoveAnchorDefinitionPointSupress(int num_id_from, int num_id_to)
		{
			int par_IfMoveAnchorDefinitionPointSupress;
			
			par_IfMoveAnchorDefinitionPointSupress = mainController.IfMoveAnchorDefinitionPointSupress(num_id_from, num_id_to);													
			return par_IfMoveAnchorDefinitionPointSupress;
		}

		public int IfMoveAnchorDefinitionImageChanged(int num_id_from, int num_id_to)
		{
			int par_IfMoveAnchorDefinitionImageChanged;
			
			par_IfMoveAnchorDefinitionImageChanged = mainController.IfMoveAnchorDefinitionImageChanged(num_id_from, num_id_to);													
			return par_IfMoveAnchorDefinitionImageChanged;
		}

		public int IfMoveAnchorDefinitionDescriptionChanged(int num_id_from, int num_id_to)
		{
			int par_IfMoveAnchorDefinitionDescriptionChanged;
			
			par_IfMoveAnchorDefinitionDescriptionChanged = mainController.IfMoveAnchorDefinitionDescriptionChanged(num_id_from, num_id_to);													
			return par_IfMoveAnchorDefinitionDescriptionChanged;
		}

		/// <summary>
		/// Looks up a named resource string through the main controller.
		/// </summary>
		public string GetResourceText(string name)
		{
			string par_GetResourceText;
			
			par_GetResourceText = mainController.GetResourceText(name);
			
			return par_GetResourceText;
		}
	}
}
