/*
 * Acts as the single shared gateway between the anchor dialogs and four database controllers: one
 * for anchors, one for images, one for image points, and one for transactions, user rights and
 * user ids. Instance creates it on first use, and the edit controller and the static
 * SGetAnchorTypeName reach it through Instance. GetAnchorDefinition assembles a definition from
 * its path toward the root, filling gaps with copies of ancestors' parts. AddAnchorDefinition and
 * EditAnchorDefinition store the image, then the points carrying the image's id, then the
 * definition, clearing modified flags as parts are saved. The class also shows and closes a wait
 * dialog on its own thread.
 */
using System.Drawing;
using System.Resources;
using System.Data;
using System.Reflection;
using System.Security.Principal;
using System.Threading;
using System.Collections;

namespace MShapeGUI
{
	/// <summary>
	/// Description résumée de DialogControllerAnchorsMain.
	/// </summary>
	public class DialogControllerAnchorsMain
	{
		/// <summary>
		/// Set by the first Instance call and returned by every later one. The protected
		/// constructor leaves Instance as the only way in for code outside subclasses.
		/// </summary>
		static DialogControllerAnchorsMain _instance;
		
		// Resources strings
		ResourceManager ResourcesText;

		public static DialogControllerAnchorsMain Instance()
		{
			if(DialogControllerAnchorsMain._instance == null)
			{
				DialogControllerAnchorsMain._instance = new DialogControllerAnchorsMain();
			}
			return DialogControllerAnchorsMain._instance;
		}

		// Display of "hand" wait until Dialog begin
		Thread LocalWaitDialogThread;
		/// <summary>
		/// Stop_LocalAction acts only while this is true and a thread is held.
		/// </summary>
		bool m_bInLocalActionShow;

		protected DialogControllerAnchorsMain()
		{
			this.m_bInLocalActionShow = false;
			this.LocalWaitDialogThread = null;

			// The definitions controller comes from its own Instance call, while the other three
			// are created new for this controller.
			DBController = DBControllerAnchorsDefinition.Instance();
			AnchorsDBC = new DBControllerAnchors();
			ImagesDBC = new DBControllerImages();
			PointsDBC = new DBControllerImagePoints();

			ResourcesText = new ResourceManager("Resources", Assembly.GetExecutingAssembly());

		}

		DBControllerAnchors			 AnchorsDBC;
		DBControllerImages			 ImagesDBC;
		DBControllerImagePoints      PointsDBC;
		DBControllerAnchorsDefinition  DBController;
		/// <summary>
		/// Set only by OpenDBTransaction and null before the first open; CloseDBTransaction and
		/// GetCurrentUserNameLogin use whatever value it holds.
		/// </summary>
		string m_CurrentUserName;

		public void OpenDBTransaction()
		{
			m_CurrentUserName = GetCurrentUserInfos();
			DBController.OpenDBTransaction(m_CurrentUserName);
		}

		public  void CloseDBTransaction()
		{
			DBController.CloseDBTransaction(m_CurrentUserName);
		}

		public int GetCurrentRightsUser()
		{
			return (DBController.GetCurrentRightsUser());
		}
		public int ResetCurrentRightsUser(int rights)
		{
			return(DBController.ResetCurrentRightsUser(rights));
		}

		public ArrayList GetRootChildAnchors()
		{
			return AnchorsDBC.GetRootChildAnchors();
		}
		public ArrayList GetChildAnchors(int num_id)
		{
			return AnchorsDBC.GetChildAnchors(num_id);
		}
		/// <summary>
		/// CheckAnchorDefinitionId and GetAnchorDefinition call this with reverse true and
		/// first_column false, cast each entry to DataAnchorDefinition, and treat entry 0 as
		/// num_id's own definition.
		/// </summary>
		public ArrayList GetTreePathFromRootToNode(int num_id, bool reverse, bool first_column)
		{
			return AnchorsDBC.GetTreePathFromRootToNode(num_id, reverse, first_column);
		}
		public ArrayList SearchAnchors(string expression)
		{
			return AnchorsDBC.SearchAnchors(expression);
		}

		/// <summary>
		/// Returns the id of entry 0 of that reversed path, the same entry GetAnchorDefinition
		/// builds on, or -1 when the path is empty.
		/// </summary>
		public int CheckAnchorDefinitionId(int num_id)
		{
			DataAnchorDefinition AnchorDefinitionData = null;
			ArrayList AnchorDefinitionList = null;
			AnchorDefinitionData = null;

			int Id = -1;
			
			AnchorDefinitionList = GetTreePathFromRootToNode(num_id, true, false);

			if (AnchorDefinitionList.Count > 0)
			{
				AnchorDefinitionData = (DataAnchorDefinition) AnchorDefinitionList[0];
				if (AnchorDefinitionData != null)
				{
					Id = AnchorDefinitionData.GetId();
				}
			}
			return Id;
		}

		
		/// <summary>
		/// Copies entry 0 of the reversed path and loads its own image and points. Each later
		/// entry, walking toward the root, then fills still-empty inherited parts from that
		/// ancestor's own parts until the chosen completeness test holds. With bwithinherit true,
		/// inheritance also fills parts the definition already owns, and IsCompleteWithInherit is
		/// the test. Returns null for an empty path.
		/// </summary>
		public DataAnchorDefinition GetAnchorDefinition(int num_id, bool bwithinherit)
		{
			DataAnchorDefinition AnchorDefinitionDataInherit = null;
			DataAnchorDefinition AnchorDefinitionData = null;
			ArrayList AnchorDefinitionList = null;
			AnchorDefinitionDataInherit = null;
			AnchorDefinitionData = null;
						
			AnchorDefinitionList = GetTreePathFromRootToNode(num_id, true, false);

			// Description

			if (AnchorDefinitionList.Count > 0)
			{
				AnchorDefinitionDataInherit = (DataAnchorDefinition) AnchorDefinitionList[0];

				if (AnchorDefinitionDataInherit != null)
				{
					AnchorDefinitionData = new DataAnchorDefinition(AnchorDefinitionDataInherit);

					if (AnchorDefinitionData != null)
					{
						ImagesDBC.GetImageInformations(AnchorDefinitionData.GetImageData());
				
						PointsDBC.GetImagePoints(AnchorDefinitionData.GetImagePointMaleData());
				
						PointsDBC.GetImagePoints(AnchorDefinitionData.GetImagePointFemaleData());
						// Example: when IsComplete already holds for a definition with all its own
						// parts and bwithinherit false, the loop below never runs and no ancestor
						// is read.
						bool bcont = ( (bwithinherit == false) ? 
							AnchorDefinitionData.IsComplete() : 
						AnchorDefinitionData.IsCompleteWithInherit() );

						// Starts at 1 because entry 0 is the definition itself. The test at the
						// end of each pass stops the walk as soon as the copy counts as complete.
						for(int i = 1; i < AnchorDefinitionList.Count && bcont == false; i++)
						{
							AnchorDefinitionDataInherit = (DataAnchorDefinition) AnchorDefinitionList[i];

							// Description
							if (AnchorDefinitionData.GetDescriptionData() == null || bwithinherit == true)
							{
								// An inherited part, once set, is never replaced, so the first
								// ancestor in the list that has the part supplies it.
								if (AnchorDefinitionData.GetInheritDescriptionData() == null && AnchorDefinitionDataInherit.GetDescriptionData() != null)
								{
									AnchorDefinitionData.SetInheritDescriptionData(new DataAnchorDescription(AnchorDefinitionDataInherit.GetDescriptionData()));
									AnchorDefinitionData.GetInheritDescriptionData().SetIdAnchor(AnchorDefinitionDataInherit.GetId());
								}
							}

							// ImagePointMale
							if (AnchorDefinitionData.GetImagePointMaleData() == null || bwithinherit == true)
							{
								if (AnchorDefinitionData.GetInheritImagePointMaleData() == null && AnchorDefinitionDataInherit.GetImagePointMaleData() != null)
								{
									// Points are inherited only while there is neither an own nor
									// an inherited image. The image is checked after the points in
									// each pass, so points can come from the ancestor that
									// supplies the image, but not from any ancestor after it, and
									// never when the definition has its own image.
									if (AnchorDefinitionData.GetImageData() == null && AnchorDefinitionData.GetInheritImageData() == null)
									{
										AnchorDefinitionData.SetInheritImagePointMaleData(new DataAnchorImagePoints(AnchorDefinitionDataInherit.GetImagePointMaleData()));
										
										if (AnchorDefinitionData.GetInheritImagePointMaleData().IsComplete() == false)
										{
											// Load points
											PointsDBC.GetImagePoints(AnchorDefinitionData.GetInheritImagePointMaleData());

											AnchorDefinitionData.GetInheritImagePointMaleData().SetIdAnchor(AnchorDefinitionDataInherit.GetId());
										}
									}
								}
							}

							// ImagePointFemale
							if (AnchorDefinitionData.GetImagePointFemaleData() == null || bwithinherit == true)
							{
								if (AnchorDefinitionData.GetInheritImagePointFemaleData() == null && AnchorDefinitionDataInherit.GetImagePointFemaleData() != null)
								{
									if (AnchorDefinitionData.GetImageData() == null && AnchorDefinitionData.GetInheritImageData() == null)
									{
										AnchorDefinitionData.SetInheritImagePointFemaleData(new DataAnchorImagePoints(AnchorDefinitionDataInherit.GetImagePointFemaleData()));
										
										if (AnchorDefinitionData.GetInheritImagePointFemaleData().IsComplete() == false)
										{
											// Load points
											PointsDBC.GetImagePoints(AnchorDefinitionData.GetInheritImagePointFemaleData());

											AnchorDefinitionData.GetInheritImagePointFemaleData().SetIdAnchor(AnchorDefinitionDataInherit.GetId());
										}
									}
								}
							}

							// Image
							if (AnchorDefinitionData.GetImageData() == null || bwithinherit == true)
							{
								if (AnchorDefinitionData.GetInheritImageData() == null && AnchorDefinitionDataInherit.GetImageData() != null)
								{
									AnchorDefinitionData.SetInheritImageData(new DataAnchorImage(AnchorDefinitionDataInherit.GetImageData()));

									if (AnchorDefinitionData.GetInheritImageData().IsComplete() == false)
									{
										// Load image
										ImagesDBC.GetImageInformations(AnchorDefinitionData.GetInheritImageData());

										AnchorDefinitionData.GetInheritImageData().SetIdAnchor(AnchorDefinitionDataInherit.GetId());
									}
								}
							}
							// Check if complete :
							bcont = ( (bwithinherit == false) ? 
								AnchorDefinitionData.IsComplete() : 
							AnchorDefinitionData.IsCompleteWithInherit() );
						}
					}
				}
			}
			return AnchorDefinitionData;
		}


		/// <summary>
		/// Type name of the definition num_id, read from the database, for a caller that holds
		/// only the code; null when no such definition is stored.
		/// </summary>
		public static string SGetAnchorTypeName(int num_id)
		{
			DataAnchorDefinition AnchorDefinitionData = null;

			AnchorDefinitionData = new DataAnchorDefinition();
			AnchorDefinitionData.SetId(num_id);
			// Goes through Instance, so this static call also creates the controller and its
			// database controllers if none exists yet.
			Instance().AnchorsDBC.GetAnchor(AnchorDefinitionData);

			return AnchorDefinitionData.GetTypeName();
		}

		/// <summary>
		/// Non-zero rights pick IDS_LOGINPROMPTADMIN and zero picks IDS_LOGINPROMPT. The prompt is
		/// formatted with the stored user name, so a {0} in the text is replaced by that name. If
		/// the prompt resource is missing, the bare name is returned.
		/// </summary>
		public string GetCurrentUserNameLogin()
		{
			string LoginPrompt = null;
			LoginPrompt = null;

			if (GetCurrentRightsUser() != 0)
			{
				LoginPrompt = this.GetResourceText("IDS_LOGINPROMPTADMIN");
			}
			else
			{
				LoginPrompt = this.GetResourceText("IDS_LOGINPROMPT");
			}
			if (LoginPrompt != null)
			{
				return (string.Format(LoginPrompt, m_CurrentUserName));
			}
			return (m_CurrentUserName);
		}

		public string GetCurrentUserInfos()
		{
			// WindowsIdentity.GetCurrent gives the account the process runs as, by its qualified
			// account name. The identity is disposed once the name is read.
			using (System.Security.Principal.WindowsIdentity user = System.Security.Principal.WindowsIdentity.GetCurrent())
			{
				return (user.Name);
			}
		}

		public ArrayList GetFullInfoActionlogByAnchor(int num_id)
		{
			return DBController.GetFullInfoActionlogByAnchor(num_id);
		}

		public int IfMoveAnchorDefinitionPointSupress(int num_id_from, int num_id_to)
		{
			return AnchorsDBC.IfMoveAnchorDefinitionPointSupress(num_id_from, num_id_to);
		}
		public int IfMoveAnchorDefinitionImageChanged(int num_id_from, int num_id_to)
		{
			return AnchorsDBC.IfMoveAnchorDefinitionImageChanged(num_id_from, num_id_to);
		}
		public int IfMoveAnchorDefinitionDescriptionChanged(int num_id_from, int num_id_to)
		{
			return AnchorsDBC.IfMoveAnchorDefinitionDescriptionChanged(num_id_from, num_id_to);
		}
		public int IfUpdateAnchorImage(int num_id, int num_id_Image)
		{
			return AnchorsDBC.IfUpdateAnchorImage(num_id, num_id_Image);
		}
		/// <summary>
		/// Adds the current user's id from the definitions controller. id1 and id2 are passed on
		/// without being read here.
		/// </summary>
		public unsafe int IfUpdateAnchor(DataAnchorDefinition ADefData,  int* id1, int* id2)
		{
			int result;
			result =AnchorsDBC.IfUpdateAnchor(ADefData, this.DBController.GetCurrentIdUser(), id1, id2);
			return (result);
		}

		/// <summary>
		/// Saves in a fixed order: the image first, then the image's id is written into both
		/// points, then the points, then the definition itself. AddAnchorImage and
		/// AddAnchorImagePoints skip null or unmodified parts. A failed image or point save does
		/// not stop the definition from being added, and only that add decides the result.
		/// </summary>
		public bool AddAnchorDefinition(DataAnchorDefinition CurrentAnchorDefinitionData)
		{
			bool done = false;

			if (CurrentAnchorDefinitionData != null)
			{
				AddAnchorImage(CurrentAnchorDefinitionData.GetImageData());

				// Adding point male anyway
				// Change id image if new added
				if (CurrentAnchorDefinitionData.GetImageData() != null)
				{
					if(CurrentAnchorDefinitionData.GetImagePointMaleData() != null)
					{
						CurrentAnchorDefinitionData.GetImagePointMaleData().SetIdImage(CurrentAnchorDefinitionData.GetImageData().GetId());
					}
					if(CurrentAnchorDefinitionData.GetImagePointFemaleData() != null)
					{
						CurrentAnchorDefinitionData.GetImagePointFemaleData().SetIdImage(CurrentAnchorDefinitionData.GetImageData().GetId());
					}
				}
				AddAnchorImagePoints(CurrentAnchorDefinitionData.GetImagePointMaleData());
				AddAnchorImagePoints(CurrentAnchorDefinitionData.GetImagePointFemaleData());

				if(AnchorsDBC.AddAnchor(CurrentAnchorDefinitionData, this.DBController.GetCurrentIdUser()) == true)
				{
					// Stored, as EditAnchorDefinition marks it, so the dialog no longer reports it modified.
					CurrentAnchorDefinitionData.SetbModified(false);
					done = true;
				}
			}
			
			return(done);

		}
		/// <summary>
		/// Returns false for a null or unmodified image. Otherwise it writes the info record and
		/// then the raw data. The result is the raw-data write's outcome, and the flag is cleared
		/// once the info write succeeds.
		/// </summary>
		public bool AddAnchorImage(DataAnchorImage CurrentAnchorImageData)
		{
			bool done = false;

			if (CurrentAnchorImageData != null && CurrentAnchorImageData.GetbModified() == true)
			{
				if(ImagesDBC.AddImageInfo(CurrentAnchorImageData) == true)
				{
					done = ImagesDBC.UpdateImageRawData(CurrentAnchorImageData);
					CurrentAnchorImageData.SetbModified(false);
				}
			}

			return(done);

		}
		/// <summary>
		/// Returns false for null points, unmodified points or a failed write. The flag is cleared
		/// only on success, so points that failed are written again on the next save.
		/// </summary>
		public bool AddAnchorImagePoints(DataAnchorImagePoints CurrentAnchorImagePointsData)
		{
			bool done = false;

			if (CurrentAnchorImagePointsData != null)
			{
				if (CurrentAnchorImagePointsData.GetbModified() == true)
				{
					if(PointsDBC.SetImagePoints(CurrentAnchorImagePointsData) == true)
					{
						done = true;
						CurrentAnchorImagePointsData.SetbModified(false);
					}
				}
			}
			
			return(done);

		}

		/// <summary>
		/// Follows the same order as AddAnchorDefinition, but the definition is updated, and only
		/// when its own flag is set. An unchanged definition therefore returns false even when its
		/// image or points were just saved. pretestdone is passed to UpdateAnchor unchanged.
		/// </summary>
		public bool EditAnchorDefinition(DataAnchorDefinition CurrentAnchorDefinitionData, bool pretestdone)
		{
			bool done = false;

			if (CurrentAnchorDefinitionData != null)
			{
				AddAnchorImage(CurrentAnchorDefinitionData.GetImageData());
							
				// Adding point male and female anyway
				// Change id image if new added
				if (CurrentAnchorDefinitionData.GetImageData() != null)
				{
					if(CurrentAnchorDefinitionData.GetImagePointMaleData() != null)
					{
						CurrentAnchorDefinitionData.GetImagePointMaleData().SetIdImage(CurrentAnchorDefinitionData.GetImageData().GetId());
					}
					if(CurrentAnchorDefinitionData.GetImagePointFemaleData() != null)
					{
						CurrentAnchorDefinitionData.GetImagePointFemaleData().SetIdImage(CurrentAnchorDefinitionData.GetImageData().GetId());
					}
				}
				AddAnchorImagePoints(CurrentAnchorDefinitionData.GetImagePointMaleData());
				AddAnchorImagePoints(CurrentAnchorDefinitionData.GetImagePointFemaleData());

				if(CurrentAnchorDefinitionData.GetbModified() == true)
				{
					if (AnchorsDBC.UpdateAnchor(CurrentAnchorDefinitionData, this.DBController.GetCurrentIdUser(), pretestdone) == true)
					{
						CurrentAnchorDefinitionData.SetbModified(false);
						done = true;
					}
				}

			}
			
			return(done);

		}

		/// <summary>
		/// This call and the three below pass the current user's id from the definitions controller
		/// along with the definition ids.
		/// </summary>
		public bool DeprecateAnchorDefinition(int num_id)
		{

			return AnchorsDBC.DeprecateAnchorInformations(num_id, this.DBController.GetCurrentIdUser());
		}
		public bool ApproveAnchorDefinition(int num_id)
		{

			return AnchorsDBC.ApproveAnchorInformations(num_id, this.DBController.GetCurrentIdUser());
		}
		public bool MoveAnchorDefinition(int num_id_from, int num_id_to)
		{

			return AnchorsDBC.MoveAnchorDefinition(num_id_from, num_id_to, this.DBController.GetCurrentIdUser());
		}
		public bool DeleteAnchorDefinition(int num_id)
		{

			return AnchorsDBC.DeleteAnchorDefinition(num_id, this.DBController.GetCurrentIdUser());
		}

		// Local wait action starter and stopper
		public void Start_LocalAction()
		{
			// While a thread is held, a second start does nothing, so at most one wait thread is
			// held here at a time.
			if(this.LocalWaitDialogThread == null)
			{
				ThreadStart MyDialogLocalActionWait = new ThreadStart(DialogLocalActionWait.CreateDialogLocalAction);
				 
				// Create the thread object, passing in the 
				// DialogLocalActionWait.CreateDialogLocalAction method
				// via a ThreadStart delegate. This does not start the thread.
				LocalWaitDialogThread = new Thread(MyDialogLocalActionWait);
     
				// Start the thread
				LocalWaitDialogThread.Start();
			
				this.m_bInLocalActionShow = true;
			}
		}
		public void Stop_LocalAction()
		{
			// The dialog is asked to close, and its thread is let leave ShowDialog by itself, so
			// that the window goes; a thread that does not show it yet (still in its sleep), or
			// that does not end in time, is aborted. m_bInLocalActionShow is never reset, so the
			// null thread field alone lets Start_LocalAction run again.
			if (m_bInLocalActionShow == true && this.LocalWaitDialogThread != null)
			{
				bool bShown = DialogLocalActionWait.waitdialog != null;
				
				DialogLocalActionWait.DisposeDialogLocalAction();
				
				// Join(5000) blocks the calling thread for up to five seconds. When the dialog was
				// never shown, the short-circuit skips that wait and aborts the thread at once.
				if (bShown == false || LocalWaitDialogThread.Join(5000) == false)
				{
					LocalWaitDialogThread.Abort();
				}
				
				LocalWaitDialogThread = null;
			}
		}

		/// <summary>
		/// ResourceManager.GetString returns null for a name with no entry; GetCurrentUserNameLogin
		/// then falls back to the bare user name.
		/// </summary>
		public string GetResourceText(string name)
		{
			string result = ResourcesText.GetString(name);
			
			return result;
		}
	}
}
