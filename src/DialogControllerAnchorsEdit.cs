/*
 * Keeps the one anchor definition an edit dialog works on, and hands its loading, storing and
 * checking to the shared main controller. One of the three Set...Current methods must run first:
 * each builds a new working definition and sets the edit mode that SetAnchorDefinitionToDB later
 * uses to choose between adding and updating. The getters read the working copy and return an
 * empty string, 0, -1, null or false while there is none. The type name, description, point and
 * image setters also raise its modified flag. Transactions, user rights and resource texts go
 * straight to the main controller.
 */
using System.Drawing;

namespace MShapeGUI
{   
    public class DialogControllerAnchorsEdit
	{
        /// <summary>
        /// Edit mode of the working copy: EDIT_NEW and EDIT_NEWROOT make a save add a definition,
        /// EDIT_EDIT makes it update one, and EDIT_NONE saves nothing.
        /// </summary>
        enum _EditType  { EDIT_NONE, EDIT_NEW, EDIT_NEWROOT, EDIT_EDIT };

        /// <summary>
        /// Instance always returns the same main controller, so every edit controller sees the same
        /// transaction state and current user name.
        /// </summary>
        DialogControllerAnchorsMain mainController;
        /// <summary>
        /// Null until a Set...Current method runs; each later call replaces it with a new object
        /// rather than refilling it.
        /// </summary>
        DataAnchorDefinition m_CurrentAnchorDefinitionData;
        _EditType type_edit;

		public DialogControllerAnchorsEdit()
		{
			this.m_CurrentAnchorDefinitionData = null;
			this.type_edit = _EditType.EDIT_NONE;
			this.mainController = DialogControllerAnchorsMain.Instance();
			
		}

        /// <summary>
        /// The main controller reads the Windows login name here and keeps it for
        /// CloseDBTransaction and GetCurrentUserNameLogin, so this must run before either of them.
        /// </summary>
        public void OpenDBTransaction()
		{
            mainController.OpenDBTransaction();
		}

		public void CloseDBTransaction()
		{
            mainController.CloseDBTransaction();
		}

		public string GetCurrentUserNameLogin()
		{
            return (mainController.GetCurrentUserNameLogin());
		}
		public int GetCurrentRightsUser()
		{
            return (mainController.GetCurrentRightsUser());
		}

        /// <summary>
        /// Saves the working copy according to the edit mode. After a successful add the mode turns
        /// to EDIT_EDIT, so a second save updates the stored definition instead of adding it again;
        /// a failed add keeps the mode so the add can be retried. pretestdone is only used by the
        /// update.
        /// </summary>
        public bool SetAnchorDefinitionToDB(bool pretestdone)
		{
			bool done = false;
			switch(this.type_edit)
			{
				case DialogControllerAnchorsEdit._EditType.EDIT_NONE:
				// default shares the EDIT_NONE branch, so any mode other than the three listed
				// saves nothing and returns false.
				default:
					break;
				case DialogControllerAnchorsEdit._EditType.EDIT_NEW:
				case DialogControllerAnchorsEdit._EditType.EDIT_NEWROOT:
					done = mainController.AddAnchorDefinition(GetCurrentAnchorDefinitionData());
					if (done == true)
					{
						this.type_edit = DialogControllerAnchorsEdit._EditType.EDIT_EDIT;
					}
					break;
				case DialogControllerAnchorsEdit._EditType.EDIT_EDIT:
					// EditAnchorDefinition updates only when the definition's modified flag is
					// set, so an unchanged working copy returns false here.
					done = mainController.EditAnchorDefinition(GetCurrentAnchorDefinitionData(), pretestdone);
					break;
			}
			return (done);
		}

		/// <summary>
		/// Starts a child of AnchorDefinitionData. The child gets the parent's type name, and for
		/// each of description, image, male point and female point it gets a copy as inherited
		/// data: the parent's own part where there is one, otherwise what the parent itself
		/// inherited. Own parts stay empty, so the inherit getters report true until the user sets
		/// new values.
		/// </summary>
		public void SetCurrentAnchorDefinitionNew(DataAnchorDefinition AnchorDefinitionData)
		{
			type_edit = DialogControllerAnchorsEdit._EditType.EDIT_NEW;

			m_CurrentAnchorDefinitionData = new DataAnchorDefinition();
			m_CurrentAnchorDefinitionData.SetTypeName(AnchorDefinitionData.GetTypeName());
			// Set at once, so isModified reports an unsaved child even before any field is edited.
			m_CurrentAnchorDefinitionData.SetbModified(true);

			if (AnchorDefinitionData.GetDescriptionData() != null)
			{
				m_CurrentAnchorDefinitionData.SetInheritDescriptionData(new DataAnchorDescription(AnchorDefinitionData.GetDescriptionData()));
			}
			else if (AnchorDefinitionData.GetInheritDescriptionData() != null)
			{
				m_CurrentAnchorDefinitionData.SetInheritDescriptionData(new DataAnchorDescription(AnchorDefinitionData.GetInheritDescriptionData()));
			}

			if (AnchorDefinitionData.GetImageData() != null)
			{
				m_CurrentAnchorDefinitionData.SetInheritImageData(new DataAnchorImage(AnchorDefinitionData.GetImageData()));
			}
			else if (AnchorDefinitionData.GetInheritImageData() != null)
			{
				m_CurrentAnchorDefinitionData.SetInheritImageData(new DataAnchorImage(AnchorDefinitionData.GetInheritImageData()));
			}
			
			if (AnchorDefinitionData.GetImagePointMaleData() != null)
			{
				m_CurrentAnchorDefinitionData.SetInheritImagePointMaleData(new DataAnchorImagePoints(AnchorDefinitionData.GetImagePointMaleData()));
			}
			else if (AnchorDefinitionData.GetInheritImagePointMaleData() != null)
			{
				m_CurrentAnchorDefinitionData.SetInheritImagePointMaleData(new DataAnchorImagePoints(AnchorDefinitionData.GetInheritImagePointMaleData()));
			}

			if (AnchorDefinitionData.GetImagePointFemaleData() != null)
			{
				m_CurrentAnchorDefinitionData.SetInheritImagePointFemaleData(new DataAnchorImagePoints(AnchorDefinitionData.GetImagePointFemaleData()));
			}
			else if (AnchorDefinitionData.GetInheritImagePointFemaleData() != null)
			{
				m_CurrentAnchorDefinitionData.SetInheritImagePointFemaleData(new DataAnchorImagePoints(AnchorDefinitionData.GetInheritImagePointFemaleData()));
			}
			// The parent's id goes to SetIdAnchor; the new definition's own id is left as the
			// DataAnchorDefinition constructor sets it.
			m_CurrentAnchorDefinitionData.SetIdAnchor(AnchorDefinitionData.GetId());
		}

		/// <summary>
		/// A root has no parent data to inherit. SetIdAnchor receives the fixed value 1 instead of
		/// a parent's id, and the modified flag is set so the first save adds it.
		/// </summary>
		public void SetCurrentAnchorDefinitionNewRoot()
		{
			type_edit = DialogControllerAnchorsEdit._EditType.EDIT_NEWROOT;

			m_CurrentAnchorDefinitionData = new DataAnchorDefinition();				

			m_CurrentAnchorDefinitionData.SetIdAnchor(1);
			m_CurrentAnchorDefinitionData.SetbModified(true);
		}

		public void SetCurrentAnchorDefinitionEdit(DataAnchorDefinition AnchorDefinitionData)
		{
			type_edit = DialogControllerAnchorsEdit._EditType.EDIT_EDIT;

			// The working copy is a new object built from AnchorDefinitionData. EDIT_EDIT makes
			// the next save an update.
			m_CurrentAnchorDefinitionData = new DataAnchorDefinition(AnchorDefinitionData);
		}
		public int IfUpdateAnchorImage(int num_id, int num_id_Image)
		{
			return mainController.IfUpdateAnchorImage(num_id, num_id_Image);
		}
		/// <summary>
		/// id1 and id2 are raw int pointers passed on with the working copy. They are not
		/// dereferenced here, the caller must keep them valid for the whole call, and any caller
		/// needs an unsafe context.
		/// </summary>
		public unsafe int IfUpdateCurrentAnchor(int *id1, int *id2)
		{
			return (mainController.IfUpdateAnchor(GetCurrentAnchorDefinitionData(), id1, id2));
		}
		/// <summary>
		/// Returns the working copy itself, so a caller's changes go directly into what the next
		/// save stores.
		/// </summary>
		public DataAnchorDefinition GetCurrentAnchorDefinitionData()
		{
			return m_CurrentAnchorDefinitionData;
		}

		/// <summary>
		/// -1 marks that no definition is loaded, unlike the part-id getters below, which return 0.
		/// </summary>
		public int GetCurrentAnchorDefinitionId()
		{
			int id = -1;
			if (GetCurrentAnchorDefinitionData() != null)
			{
				id =GetCurrentAnchorDefinitionData().GetId();
			}
			return id;
		}

		/// <summary>
		/// Like the other text getters, this returns an empty string rather than null while no
		/// definition is loaded.
		/// </summary>
		public string GetTextTypeName()
		{
			string csResult = null;

			csResult = "";

			if (GetCurrentAnchorDefinitionData() != null)
			{
				csResult = GetCurrentAnchorDefinitionData().GetTypeName();
			}

			return (csResult);
		}


		/// <summary>
		/// The id getters return 0 when there is no working copy or no own part of that kind. They
		/// read only own parts, so a part held only as inherited data also gives 0.
		/// </summary>
		public int GetCurrentAnchorImageId()
		{
			if (GetCurrentAnchorDefinitionData() != null &&
				GetCurrentAnchorDefinitionData().GetImageData() != null)
			{
				return (GetCurrentAnchorDefinitionData().GetImageData().GetId());
			}
			return 0;
		}
		public int GetCurrentAnchorMaleImagePointId()
		{
			if (GetCurrentAnchorDefinitionData() != null &&
				GetCurrentAnchorDefinitionData().GetImagePointMaleData() != null)
			{
				return (GetCurrentAnchorDefinitionData().GetImagePointMaleData().GetId());
			}
			return 0;
		}
		public int GetCurrentAnchorFemaleImagePointId()
		{
			if (GetCurrentAnchorDefinitionData() != null &&
				GetCurrentAnchorDefinitionData().GetImagePointFemaleData() != null)
			{
				return (GetCurrentAnchorDefinitionData().GetImagePointFemaleData().GetId());
			}
			return 0;
		}

		/// <summary>
		/// This is the image id stored on the point. AddAnchorDefinition and EditAnchorDefinition
		/// overwrite it with the own image's id before saving.
		/// </summary>
		public int GetCurrentAnchorMaleImagePointImageId()
		{
			if (GetCurrentAnchorDefinitionData() != null &&
				GetCurrentAnchorDefinitionData().GetImagePointMaleData() != null)
			{
				return (GetCurrentAnchorDefinitionData().GetImagePointMaleData().GetIdImage());
			}
			return 0;
		}

		public int GetCurrentAnchorFemaleImagePointImageId()
		{
			if (GetCurrentAnchorDefinitionData() != null &&
				GetCurrentAnchorDefinitionData().GetImagePointFemaleData() != null)
			{
				return (GetCurrentAnchorDefinitionData().GetImagePointFemaleData().GetIdImage());
			}
			return 0;
		}

		/// <summary>
		/// True only when the description comes solely from inheritance. Examples: own null and
		/// inherited set gives true; own set gives false whatever is inherited; both null gives
		/// false. The three getters below apply the same test to the image and to the two points.
		/// </summary>
		public bool GetbInheritDescription()
		{
			bool bResult = false;

			if (GetCurrentAnchorDefinitionData() != null)
			{
				bResult = (((GetCurrentAnchorDefinitionData().GetDescriptionData()== null) && 
					(GetCurrentAnchorDefinitionData().GetInheritDescriptionData() != null))? true : false);

			}

			return bResult;
		}
		public bool GetbInheritImage()
		{
			bool bResult = false;

			if (GetCurrentAnchorDefinitionData() != null)
			{
				bResult = (((GetCurrentAnchorDefinitionData().GetImageData()== null) && 
					(GetCurrentAnchorDefinitionData().GetInheritImageData() != null))? true : false);

			}

			return bResult;
		}
		public bool GetbInheritImagePointMale()
		{
			bool bResult = false;

			if (GetCurrentAnchorDefinitionData() != null)
			{
				bResult = (((GetCurrentAnchorDefinitionData().GetImagePointMaleData()== null) && 
					(GetCurrentAnchorDefinitionData().GetInheritImagePointMaleData() != null))? true : false);

			}

			return bResult;
		}
		public bool GetbInheritImagePointFemale()
		{
			bool bResult = false;

			if (GetCurrentAnchorDefinitionData() != null)
			{
				bResult = (((GetCurrentAnchorDefinitionData().GetImagePointFemaleData()== null) && 
					(GetCurrentAnchorDefinitionData().GetInheritImagePointFemaleData() != null))? true : false);

			}

			return bResult;
		}


		public string GetTextDescription()
		{
			string csResult = null;

			csResult = "";

			if (GetCurrentAnchorDefinitionData() != null &&
				GetCurrentAnchorDefinitionData().GetDescriptionData() != null)
			{
				csResult = GetCurrentAnchorDefinitionData().GetDescriptionData().GetString();
			}

			return (csResult);
		}

		/// <summary>
		/// Reads only the inherited description, even when an own one exists, so both texts can be
		/// read side by side.
		/// </summary>
		public string GetInheritTextDescription()
		{
			string csResult = null;

			csResult = "";

			if (GetCurrentAnchorDefinitionData() != null &&
				GetCurrentAnchorDefinitionData().GetInheritDescriptionData() != null)
			{
				csResult = GetCurrentAnchorDefinitionData().GetInheritDescriptionData().GetString();
			}

			return (csResult);
		}

		public string GetTextImageName()
		{
			string csResult = null;

			csResult = "";

			if (GetCurrentAnchorDefinitionData() != null &&
				GetCurrentAnchorDefinitionData().GetImageData() != null)
			{
				csResult = GetCurrentAnchorDefinitionData().GetImageData().GetName();
			}

			return (csResult);			
		}

		public string GetInheritTextImageName()
		{
			string csResult = null;

			csResult = "";

			if (GetCurrentAnchorDefinitionData() != null &&
				GetCurrentAnchorDefinitionData().GetInheritImageData() != null)
			{
				csResult = GetCurrentAnchorDefinitionData().GetInheritImageData().GetName();
			}

			return (csResult);			
		}

		/// <summary>
		/// Returns null, not an empty image, when there is no own image. GetInheritImage does the
		/// same for the inherited image.
		/// </summary>
		public Image GetImage()
		{
			if (GetCurrentAnchorDefinitionData() != null &&
				GetCurrentAnchorDefinitionData().GetImageData() != null)
			{
				return GetCurrentAnchorDefinitionData().GetImageData().GetImage();
			}
			return null;
		}

		public Image GetInheritImage()
		{
			if (GetCurrentAnchorDefinitionData() != null &&
				GetCurrentAnchorDefinitionData().GetInheritImageData() != null)
			{
				return GetCurrentAnchorDefinitionData().GetInheritImageData().GetImage();
			}
			return null;
		}


		/// <summary>
		/// On a false result the ref argument is left as the caller passed it; the return value
		/// tells whether it was filled.
		/// </summary>
		public bool GetMalePoint(ref Point malePoint)
		{
			bool bResult = false;

			if (GetCurrentAnchorDefinitionData() != null &&
				GetCurrentAnchorDefinitionData().GetImagePointMaleData() != null)
			{
				malePoint = GetCurrentAnchorDefinitionData().GetImagePointMaleData().GetPoint();
				bResult = true;
			}
			return (bResult);
		}

		/// <summary>
		/// An inherited point deprecated by a new own image is not given out, so it is not shown.
		/// The same rule applies to GetInheritFemalePoint.
		/// </summary>
		public bool GetInheritMalePoint(ref Point malePoint)
		{
			bool bResult = false;

			if (GetCurrentAnchorDefinitionData() != null &&
				GetCurrentAnchorDefinitionData().GetInheritImagePointMaleData() != null &&
				GetCurrentAnchorDefinitionData().GetInheritImagePointMaleData().GetbDeprecated() == false)
			{
				malePoint = GetCurrentAnchorDefinitionData().GetInheritImagePointMaleData().GetPoint();
				bResult = true;
			}
			return (bResult);
		}

		public bool GetFemalePoint(ref Point femalePoint)
		{
			bool bResult = false;

			if (GetCurrentAnchorDefinitionData() != null &&
				GetCurrentAnchorDefinitionData().GetImagePointFemaleData() != null)
			{
				femalePoint = GetCurrentAnchorDefinitionData().GetImagePointFemaleData().GetPoint();
				bResult = true;
			}
			return (bResult);
		}

		public bool GetInheritFemalePoint(ref Point femalePoint)
		{
			bool bResult = false;

			if (GetCurrentAnchorDefinitionData() != null &&
				GetCurrentAnchorDefinitionData().GetInheritImagePointFemaleData() != null &&
				GetCurrentAnchorDefinitionData().GetInheritImagePointFemaleData().GetbDeprecated() == false)
			{
				femalePoint = GetCurrentAnchorDefinitionData().GetInheritImagePointFemaleData().GetPoint();
				bResult = true;
			}
			return (bResult);
		}

		/// <summary>
		/// A missing working copy counts as unmodified. Only the definition's own flag is read, not
		/// the flags on its image or points.
		/// </summary>
		public bool isModified()
		{
			bool result = false;
			if (GetCurrentAnchorDefinitionData() != null)
			{	
				result = GetCurrentAnchorDefinitionData().GetbModified();
			}
			return (result);
		}

		public int CheckAnchorDefinitionId(int num_id)
		{
			return (mainController.CheckAnchorDefinitionId(num_id));
		}


		/// <summary>
		/// Replaces the own image. Any old image has ReleaseImage called and is dropped, then a new
		/// DataAnchorImage is filled with myImage, image_size, FileName and Extension. Both the
		/// image and the definition are flagged modified, so AddAnchorImage stores the image on the
		/// next save. Inherited image data is not touched, and nothing happens while no definition
		/// is loaded.
		/// </summary>
		public void SetImageInformations(Image myImage, string FileName, string Extension, Size image_size)
		{
			if (GetCurrentAnchorDefinitionData() != null)
			{
				if (GetCurrentAnchorDefinitionData().GetImageData() != null)
				{
					DataAnchorImage temp = GetCurrentAnchorDefinitionData().GetImageData();
					if (temp != null)
					{
						temp.ReleaseImage();
					}
					GetCurrentAnchorDefinitionData().SetImageData(null);
				}
				if (GetCurrentAnchorDefinitionData().GetImageData() == null)
				{
					GetCurrentAnchorDefinitionData().SetImageData(new DataAnchorImage());
					GetCurrentAnchorDefinitionData().SetbModified(true);
				}
				if (GetCurrentAnchorDefinitionData().GetImageData() != null)
				{
					GetCurrentAnchorDefinitionData().GetImageData().SetbModified(true);

					GetCurrentAnchorDefinitionData().GetImageData().SetImage(myImage);
					// image_size is this method's own copy of the struct, so SetSize taking it by
					// ref cannot change the caller's Size.
					GetCurrentAnchorDefinitionData().GetImageData().SetSize(ref image_size);
					GetCurrentAnchorDefinitionData().GetImageData().SetName(FileName);
					GetCurrentAnchorDefinitionData().GetImageData().SetExtension(Extension);
				}

			}
			return ;
		}

		public void SetTypeName(string TypeName)
		{
			if (GetCurrentAnchorDefinitionData() != null)
			{
				GetCurrentAnchorDefinitionData().SetTypeName(TypeName);
				GetCurrentAnchorDefinitionData().SetbModified(true);
			}
		}
		/// <summary>
		/// Like SetTypeName, the definition's modified flag is set here, so that Apply saves the
		/// change; the point setters below do the same.
		/// </summary>
		public void SetDecription(string Description)
		{
			if (GetCurrentAnchorDefinitionData() != null)
			{
				GetCurrentAnchorDefinitionData().SetDecription(Description);
				GetCurrentAnchorDefinitionData().SetbModified(true);
			}
		}

		public void SetMaleImagePointsInformations(Point malePoint)
		{
			if (GetCurrentAnchorDefinitionData() != null)
			{
				GetCurrentAnchorDefinitionData().SetMaleImagePointsInformations(malePoint);
				GetCurrentAnchorDefinitionData().SetbModified(true);
			}
			return ;
		}

		public void SetFemaleImagePointsInformations(Point femalePoint)
		{
			if (GetCurrentAnchorDefinitionData() != null)
			{
				GetCurrentAnchorDefinitionData().SetFemaleImagePointsInformations(femalePoint);
				GetCurrentAnchorDefinitionData().SetbModified(true);
			}
			return ;
		}
		/// <summary>
		/// The remove, deprecate and approve calls below do not raise the modified flag here; any
		/// flag change is up to DataAnchorDefinition.
		/// </summary>
		public void RemoveTextDescription()
		{
			if (GetCurrentAnchorDefinitionData() != null)
			{
				GetCurrentAnchorDefinitionData().RemoveTextDescription();
			}
		}
		public void RemoveImagePointMaleInformations()
		{
			if (GetCurrentAnchorDefinitionData() != null)
			{
				GetCurrentAnchorDefinitionData().RemoveImagePointMaleInformations();
			}
		}
		public void RemoveImagePointFemaleInformations()
		{
			if (GetCurrentAnchorDefinitionData() != null)
			{
				GetCurrentAnchorDefinitionData().RemoveImagePointFemaleInformations();
			}	
		}
		public void DeprecateInheritedImagePointMaleInformations()
		{
			if (GetCurrentAnchorDefinitionData() != null)
			{
				GetCurrentAnchorDefinitionData().DeprecateInheritedImagePointMaleInformations();
			}
		}
		public void DeprecateInheritedImagePointFemaleInformations()
		{
			if (GetCurrentAnchorDefinitionData() != null)
			{
				GetCurrentAnchorDefinitionData().DeprecateInheritedImagePointFemaleInformations();
			}	
		}
		public void ApproveInheritedImagePointMaleInformations()
		{
			if (GetCurrentAnchorDefinitionData() != null)
			{
				GetCurrentAnchorDefinitionData().ApproveInheritedImagePointMaleInformations();
			}
		}
		public void ApproveInheritedImagePointFemaleInformations()
		{
			if (GetCurrentAnchorDefinitionData() != null)
			{
				GetCurrentAnchorDefinitionData().ApproveInheritedImagePointFemaleInformations();
			}	
		}
		public void RemoveImage()
		{
			if (GetCurrentAnchorDefinitionData() != null)
			{
				GetCurrentAnchorDefinitionData().RemoveImage();
			}
		}

		/// <summary>
		/// Both controllers read their texts from one resource set, held by the main controller.
		/// </summary>
		public string GetResourceText(string name)
		{
			string result = mainController.GetResourceText(name);
			
			return result;
		}

	}
}
