/*
 * A Windows Forms dialog edits one anchor definition: its type name, its description, a preview
 * image and a male and a female point on that image, each of which is either the definition's own
 * or inherited. All data is read from and written to the controller in anchorsEditC, and
 * UpdateDisplay copies it back into the controls after each larger change. A point is placed by
 * clicking its radio button, which starts a tracking mode where an arrow follows the mouse, then
 * clicking the image, which stores the point in image pixels. Load opens a database transaction
 * through the controller and Closing closes it, so every controller call made while the form is
 * shown runs inside that transaction.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Data.SqlClient;
using System.Resources;

namespace MShapeGUI
{
	/// <summary>
	/// Description résumée de DialogAnchorDefinitionEdit.
	/// </summary>
	public partial class DialogAnchorDefinitionEdit : System.Windows.Forms.Form,IMessageFilter
	{
		/// <summary>
		/// Win32 key-press message number, compared against each message that passes through
		/// PreFilterMessage.
		/// </summary>
		private const int WM_KEYDOWN = 0x0100;

		/// <summary>
		/// True while the male point is being placed (tracking mode). At most one of this and
		/// bradioButtonFemale is true, because enabling either one cancels the other first.
		/// </summary>
		protected bool bradioButtonMale;
		protected bool bradioButtonFemale;
		/// <summary>
		/// True once a male point is known in display coordinates; the paint handler then draws its
		/// arrow and the indicator box turns blue.
		/// </summary>
		protected bool bMaleDefined;
		protected bool bFemaleDefined;

		protected bool bDataModified;
		/// <summary>
		/// Current arrow tip while tracking. It is reset to the arrow origin when tracking starts
		/// or the mouse leaves the image, and it follows the mouse otherwise.
		/// </summary>
		protected Point mouse_move_point;
		/// <summary>
		/// Committed male point, in preview display coordinates rather than image pixels.
		/// </summary>
		protected Point mouse_Male_point;
		protected Point mouse_Female_point;
		/// <summary>
		/// Arrow origin under the male indicator box. The paint handler recomputes it on every
		/// repaint, so it follows the box after a left/right swap.
		/// </summary>
		protected Point start_point_Male;
		protected Point start_point_Female;
		/// <summary>
		/// Pixel size of the loaded image, used as the divisor or multiplier when converting
		/// between image and display coordinates.
		/// </summary>
		protected Size image_size;
		/// <summary>
		/// True when the preview holds an image. Without one, no point can be placed or drawn and
		/// both radio buttons are disabled.
		/// </summary>
		protected bool bimageset;

		/// <summary>
		/// Aliases for whichever radio button and indicator box currently sit on the left or right,
		/// reassigned by UpdateLeftRightMaleFemale after each swap.
		/// </summary>
		protected RadioButton buttonLeft;
		protected RadioButton buttonRight;
		protected PictureBox pictureBoxLeft;
		protected PictureBox pictureBoxRight;
		/// <summary>
		/// True when the male indicator box is left of the female one. InvertLeftRight toggles it
		/// whenever the two arrows would cross.
		/// </summary>
		protected bool bMaleOnLeft;

		/// <summary>
		/// While true, the text-changed handlers do not push text into the controller; it is set
		/// around filling the boxes from the controller.
		/// </summary>
		protected bool bNotSetModified;
		/// <summary>
		/// Each of these is true when the definition has its own value for that item and false when
		/// the inherited value is shown.
		/// </summary>
		protected bool bNotInheritDescription;
		protected bool bNotInheritImage;
		protected bool bNotInheritImagePointMale;
		protected bool bNotInheritImagePointFemale;
		protected bool bgenerictype;
		/// <summary>
		/// Set for a new definition so that Load selects the whole type name text; Load clears it
		/// afterwards.
		/// </summary>
		protected bool bhightlighttextBoxTypeName;

		/// <summary>
		/// Controller that holds the edited definition and performs the database work; the form
		/// keeps no data of its own beyond display state.
		/// </summary>
		protected DialogControllerAnchorsEdit anchorsEditC;

		private System.Windows.Forms.Button buttonSetImage;
		private System.Windows.Forms.Label labelName;
		private System.Windows.Forms.Label labelIdAnchorDefinition;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Button buttonOk;
		private System.Windows.Forms.Label labelDescription;
		private System.Windows.Forms.PictureBox pictureBoxMalePoint;
		private System.Windows.Forms.PictureBox pictureBoxFemalePoint;
		private System.Windows.Forms.PictureBox pictureBoxPreviewImage;
		private System.Windows.Forms.Button buttonHelp;
		private System.Windows.Forms.Button buttonApply;
		private System.Windows.Forms.TextBox textBoxTypeName;
		private System.Windows.Forms.TextBox textBoxIdAnchorDefinition;
		private System.Windows.Forms.StatusBar statusBarLogInformation;
		private System.Windows.Forms.TextBox textBoxDescriptionType;
		private System.Windows.Forms.RadioButton radioButtonFemale;
		private System.Windows.Forms.RadioButton radioButtonMale;
		private System.Windows.Forms.GroupBox groupBoxImageDescription;
		private System.Windows.Forms.TextBox textBoxImageName;
		private System.Windows.Forms.Label labelImageName;
		private System.Windows.Forms.Panel panel4;
		private System.Windows.Forms.Splitter splitter2;
		private System.Windows.Forms.Panel panel5;
		private System.Windows.Forms.Panel panelButton;
		private System.Windows.Forms.Panel panelText;
		private System.Windows.Forms.Panel panelImage;
		private System.Windows.Forms.ContextMenu contextMenuInherit;
		private System.Windows.Forms.MenuItem menuItemReset;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Called for every message of the application before dispatch, so the target is checked to
		/// be this form or one of its children. Escape cancels the point being placed, or closes
		/// the form if none is; returning true swallows the key.
		/// </summary>
		public virtual bool PreFilterMessage(ref Message m)
		{
			bool bresult = false;

			if(m.Msg == WM_KEYDOWN)
			{
				if(m.WParam == new IntPtr((int)Keys.Escape))
				{
					if(m.HWnd==this.Handle || this.Contains(Control.FromHandle(m.HWnd))==true)
					{
						if( this.bradioButtonMale==true ) 
						{
							CancelMaleTracking();
							EndTracking();
							bresult = true;
						}
						else if( this.bradioButtonFemale==true ) 
						{
							CancelFemaleTracking();
							EndTracking();
							bresult = true;
						}
						else
						{
							//Close the Form
							Close();
							bresult = true;
						}
					}
				}
			}

			return(bresult);
		}


		/// <summary>
		/// Construction dialog box
		/// </summary>
		public DialogAnchorDefinitionEdit()
		{
			// The controller is created first because UpdateDisplay, called further down, reads
			// everything from it.
			anchorsEditC = new DialogControllerAnchorsEdit();

			//Intercept Escape key pressed
			Application.AddMessageFilter(this);

			//
			// Requis pour la prise en charge du Concepteur Windows Forms
			//
			InitializeComponent();


			// The image is stretched to the box, which is why every point is scaled between image
			// pixels and the box size.
			pictureBoxPreviewImage.SizeMode = PictureBoxSizeMode.StretchImage;


			bNotInheritDescription = false;
			bNotInheritImage = false;
			bNotInheritImagePointMale = false;
			bNotInheritImagePointFemale = false;
			bgenerictype = false;
			bhightlighttextBoxTypeName = false;
			bMaleDefined = false;
			bFemaleDefined = false;
			bimageset = false;
			bNotSetModified = false;

			// Only a designer-supplied image gives image_size a value here; otherwise it is set
			// later by SetImage.
			if(pictureBoxPreviewImage.Image != null)
			{
				image_size = pictureBoxPreviewImage.Image.Size;
			}

			//Set data
			bDataModified = false;

			//Update display
			CancelMaleTracking();
			CancelFemaleTracking();
			// No image is set yet, so point placement starts disabled.
			radioButtonMale.Enabled = bimageset;
			radioButtonFemale.Enabled = bimageset;

			UpdateDisplay();

			// The starting left/right order is read from the designer layout of the two indicator
			// boxes.
			bMaleOnLeft = (pictureBoxMalePoint.Left < pictureBoxFemalePoint.Left) ? true:false;
			UpdateLeftRightMaleFemale();
		}

		/// <summary>
		/// Nettoyage des ressources utilisées.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			//StopIntercept Escape Key
			Application.RemoveMessageFilter(this);

			// The message filter is removed before the disposing check so that it is dropped on
			// both dispose paths.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}


		//*************************************************************************
		//
		//		UPDATE DISPLAY FUNCTIONS
		//
		//*************************************************************************

		//Update type name and id
		private void UpdateAnchorData()
		{
			// Filled from the controller, so the type name is not marked modified here.
			bNotSetModified = true;
			textBoxTypeName.Text = anchorsEditC.GetTextTypeName();
			textBoxIdAnchorDefinition.Text = anchorsEditC.GetCurrentAnchorDefinitionId().ToString();
			bNotSetModified = false;
		}

		//Update description
		private void UpdateDescriptionData()
		{
			//Update description component
			bNotSetModified = true;
			// A value of true means the definition has its own description; otherwise the parent's
			// text is shown.
			if(bNotInheritDescription == true)
			{
				textBoxDescriptionType.Text = anchorsEditC.GetTextDescription();
			}
			else
			{
				textBoxDescriptionType.Text = anchorsEditC.GetInheritTextDescription();
			}
			bNotSetModified = false;
		}

		//Update image name
		private void UpdateImageData()
		{
			if(bNotInheritImage == true)
			{
				textBoxImageName.Text = anchorsEditC.GetTextImageName();
			}
			else
			{
				textBoxImageName.Text = anchorsEditC.GetInheritTextImageName();
			}
		}

		//Update image point male data
		private void UpdateImagePointMaleData()
		{
			// Converts the stored male point from image pixels to preview coordinates. Example:
			// image 400x300 shown at 200x150, point (100,60) becomes (100*200/400, 60*150/300) =
			// (50,30); integer division truncates.
			if( bimageset == true )
			{
				bool bresultMale;

				Point inheritpointmale;
				Point newpointmale;
				Size dispSize;

				inheritpointmale = new Point();
				dispSize  = pictureBoxPreviewImage.Size;
				bresultMale = false;
				if(bNotInheritImagePointMale == true)
				{
					bresultMale = anchorsEditC.GetMalePoint(ref inheritpointmale);
				}
				else
				{
					bresultMale = anchorsEditC.GetInheritMalePoint(ref inheritpointmale);
				}

				// When neither the own nor the inherited point exists, the arrow is hidden by
				// clearing bMaleDefined.
				if( bresultMale == true)
				{
					newpointmale = new Point();
					newpointmale.X = inheritpointmale.X*dispSize.Width/image_size.Width;
					newpointmale.Y = inheritpointmale.Y*dispSize.Height/image_size.Height;
					
					UpdateMalePoint(ref newpointmale);
				}
				else
				{
					bMaleDefined = false;
				}
			}
		}

		//Update image point female data
		private void UpdateImagePointFemaleData()
		{
			// Same image-to-display scaling as the male version, applied to the female point.
			if( bimageset == true )
			{
				bool bresultFemale;

				Point inheritpointfemale;
				Point newpointfemale;
				Size dispSize;

				inheritpointfemale = new Point();
				dispSize  = pictureBoxPreviewImage.Size;
				bresultFemale = false;
				if(bNotInheritImagePointFemale == true)
				{
					bresultFemale = anchorsEditC.GetFemalePoint(ref inheritpointfemale);
				}
				else
				{
					bresultFemale = anchorsEditC.GetInheritFemalePoint(ref inheritpointfemale);
				}

				if( bresultFemale == true)
				{
					newpointfemale = new Point();
					newpointfemale.X = inheritpointfemale.X*dispSize.Width/image_size.Width;
					newpointfemale.Y = inheritpointfemale.Y*dispSize.Height/image_size.Height;
					
					UpdateFemalePoint(ref newpointfemale);
				}
				else
				{
					bFemaleDefined = false;
				}
			}
		}

		//Update all display control about data
		private void UpdateDisplay()
		{
			//Update Anchors
			UpdateAnchorData();

			//Update Description display
			UpdateDescriptionData();

			//Update Image Display
			UpdateImageData();

			//Update Image Point Male Display
			UpdateImagePointMaleData();

			//Update Image Point Female Display
			UpdateImagePointFemaleData();

			//reset tracking mode
			CancelFemaleTracking();
			CancelMaleTracking();
			EndTracking();
			radioButtonMale.Enabled = bimageset;
			radioButtonFemale.Enabled = bimageset;

			//Update Enable data
			buttonOk.Enabled = (this.textBoxTypeName.Text != null && this.textBoxTypeName.Text != "")? true:false;
			buttonApply.Enabled = anchorsEditC.isModified();

		}

		
		//*************************************************************************
		//
		//		PUBLIC ACCESSOR
		//
		//*************************************************************************


		/// <summary>
		/// Set Current Anchor Definition to Edit before show dialog
		/// </summary>
		public void SetCurrentAnchorDefinitionNew(DataAnchorDefinition AnchorDefinitionData)
		{
			string ctitle = null;

			//Send to Controller
			anchorsEditC.SetCurrentAnchorDefinitionNew(AnchorDefinitionData);

			//Update View
			bNotInheritDescription = (anchorsEditC.GetbInheritDescription()==false) ? true:false;
			bNotInheritImage = (anchorsEditC.GetbInheritImage()==false) ? true:false;
			bNotInheritImagePointMale = (anchorsEditC.GetbInheritImagePointMale()==false) ? true:false;
			bNotInheritImagePointFemale = (anchorsEditC.GetbInheritImagePointFemale()==false) ? true:false;

			// The image is set before UpdateDisplay because point scaling there needs bimageset
			// and image_size.
			if(bNotInheritImage == true)
			{
				SetImage(anchorsEditC.GetImage());
			}
			else
			{
				SetImage(anchorsEditC.GetInheritImage());
			}
			UpdateDisplay();
			

			//Ligth text type name
			bhightlighttextBoxTypeName = true;


			//Set Title
			ctitle = anchorsEditC.GetResourceText("IDS_NEWANCHORDEFINITIONTITLE");

			// The resource string is a format string that receives the type name and the id.
			Text = String.Format(ctitle,
				AnchorDefinitionData.GetTypeName(),
				AnchorDefinitionData.GetId());

		}

		/// <summary>
		/// Set new root Anchor Definition  before show dialog
		/// </summary>
		public void SetCurrentAnchorDefinitionNewRoot()
		{
			string ctitle = null;

			//Send to Controller
			anchorsEditC.SetCurrentAnchorDefinitionNewRoot();

			//Update View
			UpdateDisplay();
							
			//Set Title
			ctitle = anchorsEditC.GetResourceText("IDS_NEWROOTANCHORDEFINITIONTITLE");

			Text = ctitle;

		}

		//Edit Anchor Definition
		public void SetCurrentAnchorDefinitionEdit(DataAnchorDefinition AnchorDefinitionData)
		{
			string ctitle = null;

			//Send to Controller
			anchorsEditC.SetCurrentAnchorDefinitionEdit(AnchorDefinitionData);

			//Update View
			bNotInheritDescription = (anchorsEditC.GetbInheritDescription()==false) ? true:false;
			bNotInheritImage = (anchorsEditC.GetbInheritImage()==false) ? true:false;
			bNotInheritImagePointMale = (anchorsEditC.GetbInheritImagePointMale()==false) ? true:false;
			bNotInheritImagePointFemale = (anchorsEditC.GetbInheritImagePointFemale()==false) ? true:false;
			
			if(bNotInheritImage == true)
			{
				SetImage(anchorsEditC.GetImage());
			}
			else
			{
				SetImage(anchorsEditC.GetInheritImage());
			}
			UpdateDisplay();


			//Set Title
			ctitle = anchorsEditC.GetResourceText("IDS_EDITANCHORDEFINITIONTITLE");

			Text = String.Format(ctitle,
				AnchorDefinitionData.GetTypeName(),
				AnchorDefinitionData.GetId());

		}

		//Get current Anchor Definition
		public int GetCurrentAnchorDefinitionEditId()
		{
			int returnvalue;
			
			// Read from the controller, so after Apply this reflects whatever id the controller
			// then holds.
			returnvalue = anchorsEditC.GetCurrentAnchorDefinitionId();

			return(returnvalue);
		}

		//Get current Anchor Definition
		public string GetCurrentAnchorDefinitionEditName()
		{
			string returnvalue;
			
			returnvalue = anchorsEditC.GetTextTypeName();

			return(returnvalue);
		}

		//*************************************************************************
		//
		//		DIALOG INTERNAL ACTIONS
		//
		//*************************************************************************
		//Action on radio button male
		private void radioButtonMale_Click(object sender, System.EventArgs e)
		{
			// Ctrl+click reverts to the inherited male point instead of toggling placement.
			if(Control.ModifierKeys == Keys.Control)
			{
				//Reset Ihnerit Male Point Image 
				ResetIhneritImagePointMale();
			}
			else if( this.bradioButtonMale == false )
			{

				// Female placement is cancelled first so that only one point is tracked at a time.
				if(this.bradioButtonFemale == true)
				{
					CancelFemaleTracking();
				}
				//set male tracking Mode
				EnableMaleTracking();

				EnableTracking();

				//Update mouse move point
				mouse_move_point = start_point_Male;
				

			}
			else
			{
				// A second click on an active button leaves placement without changing the stored
				// point.
				CancelMaleTracking();
		
				EndTracking();
			}
		}

		//Action on radio button female
		private void radioButtonFemale_Click(object sender, System.EventArgs e)
		{
			if(Control.ModifierKeys == Keys.Control)
			{
				//Reset Ihnerit Female Point Image 
				ResetIhneritImagePointFemale();
			}
			else
			{
				if( this.bradioButtonFemale == false )
				{

					if(this.bradioButtonMale == true)
					{
						CancelMaleTracking();
					}
					//set female tracking Mode
					EnableFemaleTracking();

					EnableTracking();

					//Update mouse move point
					mouse_move_point = start_point_Female;
				

				}
				else
				{
					CancelFemaleTracking();
		
					EndTracking();
				}
				// Unlike the male handler, this repaint runs after every non-Ctrl click.
				pictureBoxPreviewImage.Invalidate(true);
			}
		}

		//Action on picturebox for select directly point clicked
		private void pictureBox_Click(object sender, System.EventArgs e)
		{
			//Managed footprint point 
			if(bimageset==false)
			{
				// A click on an empty preview opens the image picker first; after that the
				// tracking flags decide what the click does.
				buttonSetImage_Click(sender,e);
			}

			// The tracked tip is stored twice: UpdateFemalePoint keeps it in display coordinates
			// and marks it defined, while SetFemalePoint converts it to image pixels and sends it
			// to the controller.
			if(bradioButtonFemale==true)
			{
				//Update current point
				UpdateFemalePoint(ref mouse_move_point);

				//Set Point
				SetFemalePoint(ref mouse_move_point);

				//stop color on female button
				CancelFemaleTracking();
			}
			else if(bradioButtonMale==true)
			{
				//Update current point
				UpdateMalePoint(ref mouse_move_point);

				//Set Point
				SetMalePoint(ref mouse_move_point);

				//stop color on male button
				CancelMaleTracking();
			}
			//Stop all tracking
			EndTracking();
			// Apply follows the controller's modified state, since a point was possibly just
			// stored.
			buttonApply.Enabled = anchorsEditC.isModified();
		}

		//Action on mouse move on image
		private void pictureBox_MouseMove( object sender, MouseEventArgs e)
		{
			// Mouse moves change nothing unless a point is being placed.
			bool btracking = ((bradioButtonFemale ==true || bradioButtonMale ==true) ? true:false);

			if(btracking==true)
			{
				mouse_move_point.X = e.X;
				mouse_move_point.Y = e.Y;

				// Swaps the indicator boxes at once if the moving arrow would cross the other one.
				TestLeftRightMaleFemale();

				pictureBoxPreviewImage.Invalidate(true);
			}
		}

		//Action on mouse leave 
		private void pictureBox_MouseLeave(object sender, System.EventArgs e)
		{
			// When the mouse leaves, the arrow collapses back to its origin, so no stale tip stays
			// on the image.
			if(bradioButtonFemale==true)
			{
				mouse_move_point = start_point_Female;
			}
			if(bradioButtonMale==true)
			{
				mouse_move_point = start_point_Male;
			}
			pictureBoxPreviewImage.Invalidate(true);
		}

		//Action on button set image
		private void buttonSetImage_Click(object sender, System.EventArgs e)
		{
			OpenFileDialog openFileDialog;
			int idimage;
			Image newimage;
			string cfilename;
			int limagePointResultNum;
			int idfemalepoint;
			int idmalepoint;
			int ideditedAnchorDefinition;
			bool bresult;
			string cmsg = null;

			openFileDialog = null;
			cfilename = null;
			newimage = null;

			// Ctrl+click reverts to the inherited image instead of picking a file.
			if(Control.ModifierKeys == Keys.Control)
			{
				//Reset Ihnerit Image
				ResetIhneritImage();
			}
			else
			{
				bresult = true;
				ideditedAnchorDefinition = anchorsEditC.GetCurrentAnchorDefinitionId();
				idimage = anchorsEditC.GetCurrentAnchorImageId();
				idmalepoint = anchorsEditC.GetCurrentAnchorMaleImagePointId();
				idfemalepoint = anchorsEditC.GetCurrentAnchorFemaleImagePointId();

				// Only a stored definition (id above 0) with an image or a point can lose points
				// below it, so only then is the user asked.
				if(ideditedAnchorDefinition > 0)
				{
					if(idimage > 0 || idmalepoint > 0 || idfemalepoint > 0)
					{
						// With no own image id, the image id is taken from whichever point exists,
						// male first.
						if(idimage == 0)
						{
							if(idmalepoint > 0)
							{
								idimage = anchorsEditC.GetCurrentAnchorMaleImagePointImageId();
							}
							else if(idfemalepoint > 0)
							{
								idimage = anchorsEditC.GetCurrentAnchorFemaleImagePointImageId();
							}
						}

						limagePointResultNum = anchorsEditC.IfUpdateAnchorImage(
							ideditedAnchorDefinition,
							idimage);

						// A positive result is the number of points that would be deleted. They
						// are listed in the warning, and answering No stops the image change.
						if(limagePointResultNum > 0)
						{
							cmsg = String.Format(anchorsEditC.GetResourceText("IDS_WARNING_DELETE_POINTS_RECURSIVE"),limagePointResultNum);
							bresult = (MessageBox.Show(cmsg,
								anchorsEditC.GetResourceText("IDS_WARNING_MESSAGEBOX"),MessageBoxButtons.YesNo) == DialogResult.Yes ? true:false);
						}
					}
				}

				if(bresult == true)
				{
					openFileDialog = new OpenFileDialog();
					openFileDialog.InitialDirectory = "c:\\";
					openFileDialog.Filter = "images files (*.jpg)|*.jpg|All files (*.*)|*.*";
					openFileDialog.FilterIndex = 1;
					openFileDialog.RestoreDirectory = true;

					if(openFileDialog.ShowDialog() == DialogResult.OK)
					{
						cfilename = openFileDialog.FileName;
						try
						{
							// A file picked through the All files filter that is not an image
							// makes Image.FromFile throw OutOfMemoryException.
							newimage = Image.FromFile(cfilename, true);
						}
						catch(OutOfMemoryException)
						{
							// Not an image (picked through "All files"): left as a cancelled pick.
							UpdateDisplay();
							return;
						}
						// image_size is updated before the points are cleared, so later scaling
						// uses the new image.
						image_size = newimage.Size;

						//Remove old points informations
						anchorsEditC.RemoveImagePointMaleInformations();
						anchorsEditC.RemoveImagePointFemaleInformations();
						anchorsEditC.DeprecateInheritedImagePointMaleInformations();
						anchorsEditC.DeprecateInheritedImagePointFemaleInformations();

						//Set new image informations
						anchorsEditC.SetImageInformations(newimage,
							Path.GetFileNameWithoutExtension(cfilename),
							Path.GetExtension(cfilename),
							image_size);

						bDataModified = true;
						bNotInheritImage = true;
						SetImage(newimage);
						pictureBoxPreviewImage.Invalidate(true);
					}
					// Also runs when the file dialog is cancelled, which resets tracking.
					UpdateDisplay();
				}
			}
		}

		//Draw an arrow from start point to picture point
		private void DrawArrow(Graphics g, ref Point start_point, ref Point picture_point, ref Color colordrawline)
		{
			double dnormaly;
			double dnormalx;
			PointF[] arrowpoints = null;
			double dnormallength;
			double ddirectionx;
			double dlength;
			double ddirectiony;
			float farrowwidth;
			float farrowlength;
			Pen pen = null;
			SolidBrush brush = null;
			Point arrowleft;
			Point arrowright;
			Point basepoint;
			Point vector = picture_point - new Size(start_point);

			// Arrow head: 20 px long and 16 px wide (8 px each side), its tip at picture_point.
			dlength = Math.Sqrt(vector.X*vector.X + vector.Y*vector.Y);
			farrowlength = 20f;
			farrowwidth = 8f;

			if(dlength > 0)
			{
				ddirectionx = vector.X/dlength;
				ddirectiony = vector.Y/dlength;

				basepoint = new Point();
				// Base of the head is 20 px back from the tip along the unit direction.
				basepoint.X = picture_point.X - (int)(ddirectionx*farrowlength);
				basepoint.Y = picture_point.Y - (int)(ddirectiony*farrowlength);

				// The normal (-dy/dx, 1) is perpendicular because dx*(-dy/dx) + dy*1 = 0. When dx
				// is 0 the line is vertical and (1,0) is used. Example: start (0,0), tip (30,40):
				// direction (0.6,0.8), base (18,24), normal scaled to (-6,4) after truncation,
				// corners (12,28) and (24,20).
				if(ddirectionx != 0)
				{
					dnormalx = -ddirectiony/ddirectionx;
					dnormaly = 1;
				}
				else
				{
					dnormalx = 1;
					dnormaly = 0;
				}

				dnormallength = Math.Sqrt(dnormalx*dnormalx + dnormaly*dnormaly);
				if(dnormallength > 0)
				{
					dnormalx = dnormalx/dnormallength*farrowwidth;
					dnormaly = dnormaly/dnormallength*farrowwidth;

					arrowright = new Point(basepoint.X + (int)dnormalx, basepoint.Y + (int)dnormaly);
					arrowleft = new Point(basepoint.X - (int)dnormalx, basepoint.Y - (int)dnormaly);

					arrowpoints = new PointF[3];
					arrowpoints[0] = arrowright;
					arrowpoints[1] = arrowleft;
					arrowpoints[2] = picture_point;

					brush = new SolidBrush(colordrawline);
					g.FillPolygon(brush, arrowpoints, FillMode.Winding);
					brush.Dispose();
				}
			}
			else
			{
				// A zero-length arrow (tip at its origin) is drawn as a small circle instead.
				pen = new Pen(colordrawline, 3f);
				g.DrawEllipse(pen, picture_point.X - 2, picture_point.Y - 5, 4, 4);
				pen.Dispose();
			}
		}

		//Paint the arrows to the male and female points
		private void pictureBoxPreviewImage_Paint(object sender, PaintEventArgs e)
		{
			Color colordrawline;
			Pen pen = null;
			Point endpoint;

			// Each arrow starts at the bottom of the preview, centred under its indicator box, and
			// takes the indicator's colour. A point being placed follows the mouse.
			start_point_Male = new Point(pictureBoxMalePoint.Width/2 + (pictureBoxMalePoint.Left - pictureBoxPreviewImage.Left) - 2,
				pictureBoxPreviewImage.Height - 5);
			start_point_Female = new Point(pictureBoxFemalePoint.Width/2 + (pictureBoxFemalePoint.Left - pictureBoxPreviewImage.Left) - 2,
				pictureBoxPreviewImage.Height - 5);

			// An arrow is drawn while its point is being placed, ending at the mouse, or when a
			// point is defined, ending at the stored point.
			if(bimageset == true && (bradioButtonMale == true || bMaleDefined == true))
			{
				endpoint = (bradioButtonMale == true) ? mouse_move_point : mouse_Male_point;
				colordrawline = pictureBoxMalePoint.BackColor;
				pen = new Pen(colordrawline, 2f);
				e.Graphics.DrawLine(pen, start_point_Male, endpoint);
				pen.Dispose();
				DrawArrow(e.Graphics, ref start_point_Male, ref endpoint, ref colordrawline);
			}
			if(bimageset == true && (bradioButtonFemale == true || bFemaleDefined == true))
			{
				endpoint = (bradioButtonFemale == true) ? mouse_move_point : mouse_Female_point;
				colordrawline = pictureBoxFemalePoint.BackColor;
				pen = new Pen(colordrawline, 2f);
				e.Graphics.DrawLine(pen, start_point_Female, endpoint);
				pen.Dispose();
				DrawArrow(e.Graphics, ref start_point_Female, ref endpoint, ref colordrawline);
			}
		}

		//Cancel male tracking
		private void CancelMaleTracking()
		{
			// Cancelling restores the box colour: blue if a point exists, the default control
			// colour otherwise. Red means the point is being placed.
			StopMaleTracking();
			if(bMaleDefined == true)
			{
				pictureBoxMalePoint.BackColor = Color.Blue;
			}
			else
			{
				pictureBoxMalePoint.BackColor = SystemColors.Control;
			}
		}

		//Stop male tracking
		private void StopMaleTracking()
		{
			// Checked is set by code to mirror the flag, so the radio button never shows a state
			// different from the tracking mode.
			bradioButtonMale = false;
			radioButtonMale.Checked = bradioButtonMale;
		}

		//Cancel female tracking
		private void CancelFemaleTracking()
		{
			StopFemaleTracking();
			if(bFemaleDefined == true)
			{
				pictureBoxFemalePoint.BackColor = Color.Blue;
			}
			else
			{
				pictureBoxFemalePoint.BackColor = SystemColors.Control;
			}
		}

		//Stop female tracking
		private void StopFemaleTracking()
		{
			bradioButtonFemale = false;
			radioButtonFemale.Checked = bradioButtonFemale;
		}

		//End tracking
		private void EndTracking()
		{
			pictureBoxPreviewImage.Cursor = Cursors.Default;
			// The crossing check runs again at the end of tracking because the arrow ends have
			// just settled.
			TestLeftRightMaleFemale();
			pictureBoxPreviewImage.Invalidate(true);
		}

		//Enable male tracking
		private void EnableMaleTracking()
		{
			bradioButtonMale = true;
			radioButtonMale.Checked = bradioButtonMale;
			pictureBoxMalePoint.BackColor = Color.Red;
		}

		//Enable female tracking
		private void EnableFemaleTracking()
		{
			bradioButtonFemale = true;
			radioButtonFemale.Checked = bradioButtonFemale;
			pictureBoxFemalePoint.BackColor = Color.Red;
		}

		//Enable tracking
		private void EnableTracking()
		{
			pictureBoxPreviewImage.Cursor = Cursors.Cross;
			pictureBoxPreviewImage.Invalidate(true);
		}

		//Update female point display
		private void UpdateFemalePoint(ref Point setpoint)
		{
			mouse_Female_point = setpoint;
			bFemaleDefined = true;
		}

		//Set female point in image coordinates
		private void SetFemalePoint(ref Point setpoint)
		{
			// Converts display coordinates back to image pixels. Example: box 200x150, image
			// 400x300, click (50,30) gives (100,60). Only with an image does this reach the
			// controller and make the point the definition's own.
			mouse_Female_point = setpoint;
			if(bimageset == true)
			{
				Point imagepoint;
				Size dispSize;

				imagepoint = new Point();
				dispSize = pictureBoxPreviewImage.Size;
				imagepoint.X = mouse_Female_point.X*image_size.Width/dispSize.Width;
				imagepoint.Y = mouse_Female_point.Y*image_size.Height/dispSize.Height;

				anchorsEditC.SetFemaleImagePointsInformations(imagepoint);
				bDataModified = true;
				bNotInheritImagePointFemale = true;
			}
		}

		//Update male point display
		private void UpdateMalePoint(ref Point setpoint)
		{
			mouse_Male_point = setpoint;
			bMaleDefined = true;
		}

		//Set male point in image coordinates
		private void SetMalePoint(ref Point setpoint)
		{
			mouse_Male_point = setpoint;
			if(bimageset == true)
			{
				Point imagepoint;
				Size dispSize;

				imagepoint = new Point();
				dispSize = pictureBoxPreviewImage.Size;
				imagepoint.X = mouse_Male_point.X*image_size.Width/dispSize.Width;
				imagepoint.Y = mouse_Male_point.Y*image_size.Height/dispSize.Height;

				anchorsEditC.SetMaleImagePointsInformations(imagepoint);
				bDataModified = true;
				bNotInheritImagePointMale = true;
			}
		}

		//Set preview image
		private void SetImage(Image myImage)
		{
			pictureBoxPreviewImage.Image = myImage;
			// A null image clears bimageset but keeps the old image_size.
			if(myImage != null)
			{
				bimageset = true;
				image_size = myImage.Size;
				pictureBoxPreviewImage.SizeMode = PictureBoxSizeMode.StretchImage;
			}
			else
			{
				bimageset = false;
			}
		}

		//Update left and right controls
		private void UpdateLeftRightMaleFemale()
		{
			if(bMaleOnLeft == true)
			{
				buttonLeft = radioButtonMale;
				pictureBoxLeft = pictureBoxMalePoint;
				buttonRight = radioButtonFemale;
				pictureBoxRight = pictureBoxFemalePoint;
			}
			else
			{
				buttonLeft = radioButtonFemale;
				pictureBoxLeft = pictureBoxFemalePoint;
				buttonRight = radioButtonMale;
				pictureBoxRight = pictureBoxMalePoint;
			}
		}

		//Invert male and female controls
		private void InvertLeftRight()
		{
			Point savelocation;
			Size savesize;

			// The flag is toggled first; the two radio buttons then swap location and size, and so
			// do the two indicator boxes.
			bMaleOnLeft = (bMaleOnLeft == false) ? true:false;

			//Swap radio buttons
			savelocation = radioButtonMale.Location;
			savesize = radioButtonMale.Size;
			radioButtonMale.Location = radioButtonFemale.Location;
			radioButtonMale.Size = radioButtonFemale.Size;
			radioButtonFemale.Location = savelocation;
			radioButtonFemale.Size = savesize;

			//Swap picture boxes
			savelocation = pictureBoxMalePoint.Location;
			savesize = pictureBoxMalePoint.Size;
			pictureBoxMalePoint.Location = pictureBoxFemalePoint.Location;
			pictureBoxMalePoint.Size = pictureBoxFemalePoint.Size;
			pictureBoxFemalePoint.Location = savelocation;
			pictureBoxFemalePoint.Size = savesize;

			UpdateLeftRightMaleFemale();
		}

		//Invert male and female if the lines cross
		private void TestLeftRightMaleFemale()
		{
			// Both arrows must exist, placed or being placed, before a crossing can be tested.
			if(bMaleDefined == true || bradioButtonMale == true)
			{
				if(bFemaleDefined == true || bradioButtonFemale == true)
				{
					Point leftpoint = new Point();
					Point rightpoint = new Point();
					Point leftstart = new Point();
					Point rightstart = new Point();

					// Each segment runs from its indicator box's arrow origin to its tip; the tip
					// is the mouse while tracking, else the stored point.
					if(bMaleOnLeft == true)
					{
						if(bradioButtonMale == true)
						{
							leftpoint = mouse_move_point;
						}
						else if(bMaleDefined == true)
						{
							leftpoint = mouse_Male_point;
						}
						leftstart = new Point(pictureBoxMalePoint.Width/2 + (pictureBoxMalePoint.Left - pictureBoxPreviewImage.Left) - 2,
							pictureBoxPreviewImage.Height - 5);

						if(bradioButtonFemale == true)
						{
							rightpoint = mouse_move_point;
						}
						else if(bFemaleDefined == true)
						{
							rightpoint = mouse_Female_point;
						}
						rightstart = new Point(pictureBoxFemalePoint.Width/2 + (pictureBoxFemalePoint.Left - pictureBoxPreviewImage.Left) - 2,
							pictureBoxPreviewImage.Height - 5);
					}
					else
					{
						if(bradioButtonFemale == true)
						{
							leftpoint = mouse_move_point;
						}
						else if(bFemaleDefined == true)
						{
							leftpoint = mouse_Female_point;
						}
						leftstart = new Point(pictureBoxFemalePoint.Width/2 + (pictureBoxFemalePoint.Left - pictureBoxPreviewImage.Left) - 2,
							pictureBoxPreviewImage.Height - 5);

						if(bradioButtonMale == true)
						{
							rightpoint = mouse_move_point;
						}
						else if(bMaleDefined == true)
						{
							rightpoint = mouse_Male_point;
						}
						rightstart = new Point(pictureBoxMalePoint.Width/2 + (pictureBoxMalePoint.Left - pictureBoxPreviewImage.Left) - 2,
							pictureBoxPreviewImage.Height - 5);
					}

					// Crossing arrows are uncrossed by swapping which side each indicator box sits
					// on; the arrows then start from the swapped origins.
					if(Intersect(leftstart, leftpoint, rightstart, rightpoint) == true)
					{
						InvertLeftRight();
					}
				}
			}
		}

		//Test if segment P1P2 intersects segment P3P4
		private bool Intersect(Point P1, Point P2, Point P3, Point P4)
		{
			bool bresult;
			float ua;
			float ub;
			// Parametric segment test: ua and ub are the positions of the crossing along each
			// segment, and both must lie in [0,1]. Example: (0,0)-(10,10) against (0,10)-(10,0)
			// gives denominator -200, ua = ub = 0.5, so true. Parallel or collinear segments give
			// denominator 0 and false.
			int denominator = (P4.Y - P3.Y)*(P2.X - P1.X) - (P4.X - P3.X)*(P2.Y - P1.Y);
			int numeratora = (P4.X - P3.X)*(P1.Y - P3.Y) - (P4.Y - P3.Y)*(P1.X - P3.X);
			int numeratorb = (P2.X - P1.X)*(P1.Y - P3.Y) - (P2.Y - P1.Y)*(P1.X - P3.X);

			if(denominator != 0)
			{
				ua = (float)numeratora/(float)denominator;
				ub = (float)numeratorb/(float)denominator;
				bresult = (ua >= 0 && ub >= 0 && ua <= 1 && ub <= 1) ? true:false;
			}
			else
			{
				bresult = false;
			}

			return(bresult);
		}


		//Action on TextBox to modify text data
		private void textBoxTypeName_TextChanged(object sender, System.EventArgs e)
		{
			// Text set from the controller is not written back. Ok and Apply are refreshed in both
			// cases.
			if(bNotSetModified==false)
			{
				anchorsEditC.SetTypeName(textBoxTypeName.Text);

				bDataModified = true;
			}

			//Update Enable data
			buttonOk.Enabled = (this.textBoxTypeName.Text != null && this.textBoxTypeName.Text != "") ? true:false;
			buttonApply.Enabled = anchorsEditC.isModified();
		}

		//Action on description text box
		private void textBoxDescriptionType_TextChanged(object sender, System.EventArgs e)
		{
			string cinheritdescription;
			string cdescription ;

			cinheritdescription = null;
			cdescription = null;
			cinheritdescription = anchorsEditC.GetInheritTextDescription();
			cdescription = this.textBoxDescriptionType.Text;

			// Typing exactly the inherited text removes the own description, so the definition
			// inherits again. This check also runs while the box is being filled from the
			// controller.
			if(cdescription != null && String.Compare(cdescription,cinheritdescription) == 0)
			{
				//remove description, inherit it !
				anchorsEditC.RemoveTextDescription();

				bDataModified = true;
				bNotInheritDescription = false;
			}
			else
			{
				if(bNotSetModified == false)
				{
					anchorsEditC.SetDecription(cdescription);

					bDataModified = true;
				}
				bNotInheritDescription = true;
			}
			buttonApply.Enabled = anchorsEditC.isModified();
		}


		//Action on Selection Menu reset
		private void menuItemReset_Click(object sender, System.EventArgs e)
		{
			// One context menu serves four controls; the control that opened it decides which item
			// is reset.
			if(contextMenuInherit.SourceControl == buttonSetImage)
			{
				ResetIhneritImage();
			}
			else if(contextMenuInherit.SourceControl == textBoxDescriptionType)
			{
				ResetIhneritDescription();
			}
			else if(contextMenuInherit.SourceControl == radioButtonMale)
			{
				ResetIhneritImagePointMale();
			}
			else if(contextMenuInherit.SourceControl == radioButtonFemale)
			{
				ResetIhneritImagePointFemale();
			}
		}

		//Action on mouse up on Text box description
		private void textBoxDescriptionType_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(e.Button == MouseButtons.Left)
			{
				// Ctrl+left click reverts to the inherited description.
				if(Control.ModifierKeys == Keys.Control)
				{
					ResetIhneritDescription();
				}
			}
			else if(e.Button == MouseButtons.Right)
			{
				// Each right button release switches the box between the inherit menu and no
				// context menu.
				if(textBoxDescriptionType.ContextMenu == contextMenuInherit)
				{
					textBoxDescriptionType.ContextMenu = null;
				}
				else
				{
					textBoxDescriptionType.ContextMenu = contextMenuInherit;
				}
			}
		}


		//Reset ineherit Male image point informations
		private void ResetIhneritImagePointMale()
		{
			//Set Modify
			if(bNotInheritImagePointMale == true)
			{
				bDataModified = true;
				bNotInheritImagePointMale = false;

				//remove image informations
				anchorsEditC.RemoveImagePointMaleInformations();
				UpdateDisplay();

				//Paint
				pictureBoxPreviewImage.Invalidate(true);
			}
		}

		//Reset ineherit Female image point informations
		private void ResetIhneritImagePointFemale()
		{
			//Set Modify
			if(bNotInheritImagePointFemale == true)
			{
				bDataModified = true;
				bNotInheritImagePointFemale = false;

				//remove image informations
				anchorsEditC.RemoveImagePointFemaleInformations();
				UpdateDisplay();

				//Paint
				pictureBoxPreviewImage.Invalidate(true);
			}
		}

		//Reset ineherit Image informations
		private void ResetIhneritImage()
		{
			int ideditedAnchorDefinition;
			int limagePointResultNum;
			bool bresult;
			string cmsg = null;

			if(bNotInheritImage == true)
			{
				bresult = true;
				ideditedAnchorDefinition = anchorsEditC.GetCurrentAnchorDefinitionId();

				if(ideditedAnchorDefinition > 0)
				{
					// Image id 0 asks how many points below would be deleted if the own image were
					// removed; with points at stake, the user must confirm.
					limagePointResultNum = anchorsEditC.IfUpdateAnchorImage(
						ideditedAnchorDefinition,
						0);

					if(limagePointResultNum > 0)
					{
						cmsg = String.Format(anchorsEditC.GetResourceText("IDS_WARNING_DELETE_POINTS_RECURSIVE"),limagePointResultNum);
						bresult = (MessageBox.Show(cmsg,
							anchorsEditC.GetResourceText("IDS_WARNING_MESSAGEBOX"),MessageBoxButtons.YesNo) == DialogResult.Yes ? true:false);
					}
				}

				if(bresult == true)
				{
					bDataModified = true;
					bNotInheritImage = false;
					// The own image is removed and the inherited one is shown. The inherited
					// points, marked as no longer applying when an own image was picked, are
					// approved again.
					anchorsEditC.RemoveImage();
					SetImage(anchorsEditC.GetInheritImage());

					//Approve Point Male informations
					anchorsEditC.ApproveInheritedImagePointMaleInformations();
					//Approve Point Female informations
					anchorsEditC.ApproveInheritedImagePointFemaleInformations();

					UpdateDisplay();
				}
			}
		}

		//Reset ineherit description
		private void ResetIhneritDescription()
		{
			//Set Modify
			if(bNotInheritDescription == true)
			{
				// Only the description controls are refreshed; the rest of the display is
				// unchanged.
				bDataModified = true;
				bNotInheritDescription = false;

				//remove description informations
				anchorsEditC.RemoveTextDescription();
				UpdateDescriptionData();
			}
		}

		//Action on Button Ok
		private void buttonOk_Click(object sender, System.EventArgs e)
		{
			// Apply runs first. Either way the form then closes: through the Cancel handler if the
			// controller still reports changes, and directly otherwise.
			buttonApply_Click(sender,e);

			//Not Quit if not possible to apply
			if(anchorsEditC.isModified() == true)
			{
				buttonCancel_Click(sender,e);
				return;
			}
			Close();
		}

		//Action on Button Apply
		private unsafe void buttonApply_Click(object sender, System.EventArgs e)
		{
			int id1;
			int id2;
			bool pretestdone;

			if(anchorsEditC.isModified() == true)
			{
				// A stored definition is tested first for what the update would change below it;
				// the points that would be lost were confirmed when the image was changed.
				pretestdone = false;
				// For a stored definition (id above 0), the update is pre-tested first, and the
				// save is told that the test was done.
				if(anchorsEditC.GetCurrentAnchorDefinitionId() > 0)
				{
					id1 = 0;
					id2 = 0;
					anchorsEditC.IfUpdateCurrentAnchor(&id1, &id2);
					pretestdone = true;
				}
				if(anchorsEditC.SetAnchorDefinitionToDB(pretestdone) == true)
				{
					bDataModified = false;
				}
				// The type name and id are reloaded from the controller after the save attempt.
				UpdateAnchorData();
			}
			buttonApply.Enabled = anchorsEditC.isModified();
		}

		//Action Button Cancel
		private void buttonCancel_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		//Action on Load
		private void AnchorDefinitionEdit_Load(object sender, System.EventArgs e)
		{
			//Open Data base
			anchorsEditC.OpenDBTransaction();
			statusBarLogInformation.Text = anchorsEditC.GetCurrentUserNameLogin();

			// For a new definition, the proposed type name is fully selected so that typing
			// replaces it.
			if(bhightlighttextBoxTypeName == true && textBoxTypeName.TextLength >0)
			{
				textBoxTypeName.Focus();
				textBoxTypeName.SelectionStart = 0;
				textBoxTypeName.SelectionLength = textBoxTypeName.TextLength;
			}
			bhightlighttextBoxTypeName = false;

		}

		//Action on anchor definition quit
		private void AnchorsDefinitionEdit_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			//Close data base
			anchorsEditC.CloseDBTransaction();
		}

		//Action on resize
		private void DialogAnchorDefinitionEdit_Resize(object sender, System.EventArgs e)
		{
			// The preview size changes with the form, so the stored image-pixel points are
			// rescaled to the new display size and repainted.
			UpdateImagePointMaleData();
			UpdateImagePointFemaleData();
			pictureBoxPreviewImage.Invalidate(true);
		}

		//Action on splitter move
		private void splitter2_SplitterMoved(object sender, System.Windows.Forms.SplitterEventArgs e)
		{
			// Moving the splitter resizes the preview, so the same rescaling as on resize is
			// needed.
			UpdateImagePointMaleData();
			UpdateImagePointFemaleData();
			pictureBoxPreviewImage.Invalidate(true);
		}

	}
}
