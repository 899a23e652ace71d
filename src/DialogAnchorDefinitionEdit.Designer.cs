namespace MShapeGUI
{
	public partial class DialogAnchorDefinitionEdit
	{
		#region Code généré par le Concepteur Windows Form
		/// <summary>
		/// Méthode requise pour la prise en charge du concepteur.
		/// </summary>
		private void InitializeComponent()
		{
			this.contextMenuInherit = new System.Windows.Forms.ContextMenu();
			this.menuItemReset = new System.Windows.Forms.MenuItem();
			this.statusBarLogInformation = new System.Windows.Forms.StatusBar();
			this.panelButton = new System.Windows.Forms.Panel();
			this.buttonOk = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.buttonApply = new System.Windows.Forms.Button();
			this.buttonHelp = new System.Windows.Forms.Button();
			this.panel4 = new System.Windows.Forms.Panel();
			this.panelImage = new System.Windows.Forms.Panel();
			this.groupBoxImageDescription = new System.Windows.Forms.GroupBox();
			this.pictureBoxPreviewImage = new System.Windows.Forms.PictureBox();
			this.radioButtonMale = new System.Windows.Forms.RadioButton();
			this.pictureBoxMalePoint = new System.Windows.Forms.PictureBox();
			this.pictureBoxFemalePoint = new System.Windows.Forms.PictureBox();
			this.radioButtonFemale = new System.Windows.Forms.RadioButton();
			this.panel5 = new System.Windows.Forms.Panel();
			this.labelImageName = new System.Windows.Forms.Label();
			this.textBoxImageName = new System.Windows.Forms.TextBox();
			this.buttonSetImage = new System.Windows.Forms.Button();
			this.splitter2 = new System.Windows.Forms.Splitter();
			this.panelText = new System.Windows.Forms.Panel();
			this.labelIdAnchorDefinition = new System.Windows.Forms.Label();
			this.textBoxIdAnchorDefinition = new System.Windows.Forms.TextBox();
			this.labelName = new System.Windows.Forms.Label();
			this.textBoxTypeName = new System.Windows.Forms.TextBox();
			this.labelDescription = new System.Windows.Forms.Label();
			this.textBoxDescriptionType = new System.Windows.Forms.TextBox();
			this.panelButton.SuspendLayout();
			this.panel4.SuspendLayout();
			this.panelImage.SuspendLayout();
			this.groupBoxImageDescription.SuspendLayout();
			this.panel5.SuspendLayout();
			this.panelText.SuspendLayout();
			this.SuspendLayout();
			// 
			// contextMenuInherit
			// 
			this.contextMenuInherit.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																							   this.menuItemReset});
			// 
			// menuItemReset
			// 
			this.menuItemReset.Index = 0;
			this.menuItemReset.Text = "Reset to inherited";
			this.menuItemReset.Click += new System.EventHandler(this.menuItemReset_Click);
			// 
			// statusBarLogInformation
			// 
			this.statusBarLogInformation.Location = new System.Drawing.Point(0, 518);
			this.statusBarLogInformation.Name = "statusBarLogInformation";
			this.statusBarLogInformation.Size = new System.Drawing.Size(600, 22);
			this.statusBarLogInformation.TabIndex = 2;
			// 
			// panelButton
			// 
			this.panelButton.Controls.Add(this.buttonOk);
			this.panelButton.Controls.Add(this.buttonCancel);
			this.panelButton.Controls.Add(this.buttonApply);
			this.panelButton.Controls.Add(this.buttonHelp);
			this.panelButton.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panelButton.Location = new System.Drawing.Point(0, 478);
			this.panelButton.Name = "panelButton";
			this.panelButton.Size = new System.Drawing.Size(600, 40);
			this.panelButton.TabIndex = 1;
			// 
			// buttonOk
			// 
			this.buttonOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOk.Location = new System.Drawing.Point(248, 8);
			this.buttonOk.Name = "buttonOk";
			this.buttonOk.Size = new System.Drawing.Size(80, 24);
			this.buttonOk.TabIndex = 0;
			this.buttonOk.Text = "OK";
			this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(336, 8);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(80, 24);
			this.buttonCancel.TabIndex = 1;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// buttonApply
			// 
			this.buttonApply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonApply.Location = new System.Drawing.Point(424, 8);
			this.buttonApply.Name = "buttonApply";
			this.buttonApply.Size = new System.Drawing.Size(80, 24);
			this.buttonApply.TabIndex = 2;
			this.buttonApply.Text = "Apply";
			this.buttonApply.Click += new System.EventHandler(this.buttonApply_Click);
			// 
			// buttonHelp
			// 
			this.buttonHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonHelp.Location = new System.Drawing.Point(512, 8);
			this.buttonHelp.Name = "buttonHelp";
			this.buttonHelp.Size = new System.Drawing.Size(80, 24);
			this.buttonHelp.TabIndex = 3;
			this.buttonHelp.Text = "Help";
			// 
			// panel4
			// 
			this.panel4.Controls.Add(this.panelImage);
			this.panel4.Controls.Add(this.splitter2);
			this.panel4.Controls.Add(this.panelText);
			this.panel4.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel4.Location = new System.Drawing.Point(0, 0);
			this.panel4.Name = "panel4";
			this.panel4.Size = new System.Drawing.Size(600, 478);
			this.panel4.TabIndex = 0;
			// 
			// panelImage
			// 
			this.panelImage.Controls.Add(this.groupBoxImageDescription);
			this.panelImage.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelImage.Location = new System.Drawing.Point(0, 133);
			this.panelImage.Name = "panelImage";
			this.panelImage.Size = new System.Drawing.Size(600, 345);
			this.panelImage.TabIndex = 2;
			// 
			// groupBoxImageDescription
			// 
			this.groupBoxImageDescription.Controls.Add(this.pictureBoxPreviewImage);
			this.groupBoxImageDescription.Controls.Add(this.radioButtonMale);
			this.groupBoxImageDescription.Controls.Add(this.pictureBoxMalePoint);
			this.groupBoxImageDescription.Controls.Add(this.pictureBoxFemalePoint);
			this.groupBoxImageDescription.Controls.Add(this.radioButtonFemale);
			this.groupBoxImageDescription.Controls.Add(this.panel5);
			this.groupBoxImageDescription.Dock = System.Windows.Forms.DockStyle.Fill;
			this.groupBoxImageDescription.Location = new System.Drawing.Point(0, 0);
			this.groupBoxImageDescription.Name = "groupBoxImageDescription";
			this.groupBoxImageDescription.Size = new System.Drawing.Size(600, 345);
			this.groupBoxImageDescription.TabIndex = 0;
			this.groupBoxImageDescription.TabStop = false;
			this.groupBoxImageDescription.Text = "Image";
			// 
			// pictureBoxPreviewImage
			// 
			this.pictureBoxPreviewImage.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.pictureBoxPreviewImage.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pictureBoxPreviewImage.Location = new System.Drawing.Point(8, 52);
			this.pictureBoxPreviewImage.Name = "pictureBoxPreviewImage";
			this.pictureBoxPreviewImage.Size = new System.Drawing.Size(584, 250);
			this.pictureBoxPreviewImage.TabIndex = 1;
			this.pictureBoxPreviewImage.TabStop = false;
			this.pictureBoxPreviewImage.Click += new System.EventHandler(this.pictureBox_Click);
			this.pictureBoxPreviewImage.Paint += new System.Windows.Forms.PaintEventHandler(this.pictureBoxPreviewImage_Paint);
			this.pictureBoxPreviewImage.MouseLeave += new System.EventHandler(this.pictureBox_MouseLeave);
			this.pictureBoxPreviewImage.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pictureBox_MouseMove);
			this.pictureBoxPreviewImage.Resize += new System.EventHandler(this.DialogAnchorDefinitionEdit_Resize);
			// 
			// radioButtonMale
			// 
			this.radioButtonMale.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.radioButtonMale.Appearance = System.Windows.Forms.Appearance.Button;
			this.radioButtonMale.AutoCheck = false;
			this.radioButtonMale.ContextMenu = this.contextMenuInherit;
			this.radioButtonMale.Location = new System.Drawing.Point(8, 312);
			this.radioButtonMale.Name = "radioButtonMale";
			this.radioButtonMale.Size = new System.Drawing.Size(64, 24);
			this.radioButtonMale.TabIndex = 2;
			this.radioButtonMale.Text = "Male";
			this.radioButtonMale.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.radioButtonMale.Click += new System.EventHandler(this.radioButtonMale_Click);
			// 
			// pictureBoxMalePoint
			// 
			this.pictureBoxMalePoint.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.pictureBoxMalePoint.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pictureBoxMalePoint.Location = new System.Drawing.Point(80, 316);
			this.pictureBoxMalePoint.Name = "pictureBoxMalePoint";
			this.pictureBoxMalePoint.Size = new System.Drawing.Size(16, 16);
			this.pictureBoxMalePoint.TabIndex = 3;
			this.pictureBoxMalePoint.TabStop = false;
			// 
			// pictureBoxFemalePoint
			// 
			this.pictureBoxFemalePoint.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.pictureBoxFemalePoint.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pictureBoxFemalePoint.Location = new System.Drawing.Point(504, 316);
			this.pictureBoxFemalePoint.Name = "pictureBoxFemalePoint";
			this.pictureBoxFemalePoint.Size = new System.Drawing.Size(16, 16);
			this.pictureBoxFemalePoint.TabIndex = 4;
			this.pictureBoxFemalePoint.TabStop = false;
			// 
			// radioButtonFemale
			// 
			this.radioButtonFemale.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.radioButtonFemale.Appearance = System.Windows.Forms.Appearance.Button;
			this.radioButtonFemale.AutoCheck = false;
			this.radioButtonFemale.ContextMenu = this.contextMenuInherit;
			this.radioButtonFemale.Location = new System.Drawing.Point(528, 312);
			this.radioButtonFemale.Name = "radioButtonFemale";
			this.radioButtonFemale.Size = new System.Drawing.Size(64, 24);
			this.radioButtonFemale.TabIndex = 5;
			this.radioButtonFemale.Text = "Female";
			this.radioButtonFemale.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.radioButtonFemale.Click += new System.EventHandler(this.radioButtonFemale_Click);
			// 
			// panel5
			// 
			this.panel5.Controls.Add(this.labelImageName);
			this.panel5.Controls.Add(this.textBoxImageName);
			this.panel5.Controls.Add(this.buttonSetImage);
			this.panel5.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel5.Location = new System.Drawing.Point(3, 16);
			this.panel5.Name = "panel5";
			this.panel5.Size = new System.Drawing.Size(594, 32);
			this.panel5.TabIndex = 0;
			// 
			// labelImageName
			// 
			this.labelImageName.Location = new System.Drawing.Point(5, 8);
			this.labelImageName.Name = "labelImageName";
			this.labelImageName.Size = new System.Drawing.Size(84, 20);
			this.labelImageName.TabIndex = 0;
			this.labelImageName.Text = "Image name";
			// 
			// textBoxImageName
			// 
			this.textBoxImageName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.textBoxImageName.Location = new System.Drawing.Point(93, 6);
			this.textBoxImageName.Name = "textBoxImageName";
			this.textBoxImageName.ReadOnly = true;
			this.textBoxImageName.Size = new System.Drawing.Size(405, 20);
			this.textBoxImageName.TabIndex = 1;
			// 
			// buttonSetImage
			// 
			this.buttonSetImage.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonSetImage.ContextMenu = this.contextMenuInherit;
			this.buttonSetImage.Location = new System.Drawing.Point(506, 4);
			this.buttonSetImage.Name = "buttonSetImage";
			this.buttonSetImage.Size = new System.Drawing.Size(80, 24);
			this.buttonSetImage.TabIndex = 2;
			this.buttonSetImage.Text = "Image...";
			this.buttonSetImage.Click += new System.EventHandler(this.buttonSetImage_Click);
			// 
			// splitter2
			// 
			this.splitter2.Dock = System.Windows.Forms.DockStyle.Top;
			this.splitter2.Location = new System.Drawing.Point(0, 130);
			this.splitter2.Name = "splitter2";
			this.splitter2.Size = new System.Drawing.Size(600, 3);
			this.splitter2.TabIndex = 1;
			this.splitter2.TabStop = false;
			this.splitter2.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.splitter2_SplitterMoved);
			// 
			// panelText
			// 
			this.panelText.Controls.Add(this.labelIdAnchorDefinition);
			this.panelText.Controls.Add(this.textBoxIdAnchorDefinition);
			this.panelText.Controls.Add(this.labelName);
			this.panelText.Controls.Add(this.textBoxTypeName);
			this.panelText.Controls.Add(this.labelDescription);
			this.panelText.Controls.Add(this.textBoxDescriptionType);
			this.panelText.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelText.Location = new System.Drawing.Point(0, 0);
			this.panelText.Name = "panelText";
			this.panelText.Size = new System.Drawing.Size(600, 130);
			this.panelText.TabIndex = 0;
			// 
			// labelIdAnchorDefinition
			// 
			this.labelIdAnchorDefinition.Location = new System.Drawing.Point(8, 10);
			this.labelIdAnchorDefinition.Name = "labelIdAnchorDefinition";
			this.labelIdAnchorDefinition.Size = new System.Drawing.Size(84, 20);
			this.labelIdAnchorDefinition.TabIndex = 0;
			this.labelIdAnchorDefinition.Text = "Id";
			// 
			// textBoxIdAnchorDefinition
			// 
			this.textBoxIdAnchorDefinition.Location = new System.Drawing.Point(96, 8);
			this.textBoxIdAnchorDefinition.Name = "textBoxIdAnchorDefinition";
			this.textBoxIdAnchorDefinition.ReadOnly = true;
			this.textBoxIdAnchorDefinition.Size = new System.Drawing.Size(80, 20);
			this.textBoxIdAnchorDefinition.TabIndex = 1;
			this.textBoxIdAnchorDefinition.TabStop = false;
			// 
			// labelName
			// 
			this.labelName.Location = new System.Drawing.Point(8, 36);
			this.labelName.Name = "labelName";
			this.labelName.Size = new System.Drawing.Size(84, 20);
			this.labelName.TabIndex = 2;
			this.labelName.Text = "Type name";
			// 
			// textBoxTypeName
			// 
			this.textBoxTypeName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.textBoxTypeName.Location = new System.Drawing.Point(96, 34);
			this.textBoxTypeName.Name = "textBoxTypeName";
			this.textBoxTypeName.Size = new System.Drawing.Size(496, 20);
			this.textBoxTypeName.TabIndex = 3;
			this.textBoxTypeName.TextChanged += new System.EventHandler(this.textBoxTypeName_TextChanged);
			// 
			// labelDescription
			// 
			this.labelDescription.Location = new System.Drawing.Point(8, 62);
			this.labelDescription.Name = "labelDescription";
			this.labelDescription.Size = new System.Drawing.Size(84, 20);
			this.labelDescription.TabIndex = 4;
			this.labelDescription.Text = "Description";
			// 
			// textBoxDescriptionType
			// 
			this.textBoxDescriptionType.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.textBoxDescriptionType.Location = new System.Drawing.Point(96, 60);
			this.textBoxDescriptionType.Multiline = true;
			this.textBoxDescriptionType.Name = "textBoxDescriptionType";
			this.textBoxDescriptionType.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.textBoxDescriptionType.Size = new System.Drawing.Size(496, 62);
			this.textBoxDescriptionType.TabIndex = 5;
			this.textBoxDescriptionType.TextChanged += new System.EventHandler(this.textBoxDescriptionType_TextChanged);
			this.textBoxDescriptionType.MouseUp += new System.Windows.Forms.MouseEventHandler(this.textBoxDescriptionType_MouseUp);
			// 
			// DialogAnchorDefinitionEdit
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(600, 540);
			this.Controls.Add(this.panel4);
			this.Controls.Add(this.panelButton);
			this.Controls.Add(this.statusBarLogInformation);
			this.MinimizeBox = false;
			this.Name = "DialogAnchorDefinitionEdit";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Anchor definition";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.AnchorsDefinitionEdit_Closing);
			this.Load += new System.EventHandler(this.AnchorDefinitionEdit_Load);
			this.Resize += new System.EventHandler(this.DialogAnchorDefinitionEdit_Resize);
			this.panelButton.ResumeLayout(false);
			this.panel4.ResumeLayout(false);
			this.panelImage.ResumeLayout(false);
			this.groupBoxImageDescription.ResumeLayout(false);
			this.panel5.ResumeLayout(false);
			this.panelText.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
