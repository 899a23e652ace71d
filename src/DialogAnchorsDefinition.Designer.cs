namespace MShapeGUI
{
	public partial class DialogAnchorsDefinition
	{
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.contextMenuExpert = new System.Windows.Forms.ContextMenu();
			this.menuItemNew = new System.Windows.Forms.MenuItem();
			this.menuItemEdit = new System.Windows.Forms.MenuItem();
			this.menuItemDeprecate = new System.Windows.Forms.MenuItem();
			this.menuItemApprove = new System.Windows.Forms.MenuItem();
			this.menuItemSeparator = new System.Windows.Forms.MenuItem();
			this.menuItemUpdate = new System.Windows.Forms.MenuItem();
			this.menuItemUpdateAll = new System.Windows.Forms.MenuItem();
			this.menuItemSeparator2 = new System.Windows.Forms.MenuItem();
			this.menuItemMoveMode = new System.Windows.Forms.MenuItem();
			this.menuItemDelete = new System.Windows.Forms.MenuItem();
			this.menuItemHistory = new System.Windows.Forms.MenuItem();
			this.menuItemInheritColors = new System.Windows.Forms.MenuItem();
			this.menuItemShowDeprecated = new System.Windows.Forms.MenuItem();
			this.contextMenuRoot = new System.Windows.Forms.ContextMenu();
			this.menuItemNewRoot = new System.Windows.Forms.MenuItem();
			this.statusBarLogInformation = new System.Windows.Forms.StatusBar();
			this.panelButton = new System.Windows.Forms.Panel();
			this.buttonOk = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.buttonHelp = new System.Windows.Forms.Button();
			this.panelTreeSearch = new System.Windows.Forms.Panel();
			this.treeView = new System.Windows.Forms.TreeView();
			this.splitterTreeSearch = new System.Windows.Forms.Splitter();
			this.panelSearch = new System.Windows.Forms.Panel();
			this.panelSearchFill = new System.Windows.Forms.Panel();
			this.listViewSearch = new System.Windows.Forms.ListView();
			this.columnHeaderTypeName = new System.Windows.Forms.ColumnHeader();
			this.panelSearchPanel = new System.Windows.Forms.Panel();
			this.textBoxSearch = new System.Windows.Forms.TextBox();
			this.buttonSearch = new System.Windows.Forms.Button();
			this.splitterTreePreview = new System.Windows.Forms.Splitter();
			this.panelPreviewAll = new System.Windows.Forms.Panel();
			this.groupBoxPreview = new System.Windows.Forms.GroupBox();
			this.panelPreviewImage = new System.Windows.Forms.Panel();
			this.pictureBoxPreviewImageType = new System.Windows.Forms.PictureBox();
			this.labelMale = new System.Windows.Forms.Label();
			this.pictureBoxMalePoint = new System.Windows.Forms.PictureBox();
			this.pictureBoxFemalePoint = new System.Windows.Forms.PictureBox();
			this.labelFemale = new System.Windows.Forms.Label();
			this.splitterPreview = new System.Windows.Forms.Splitter();
			this.panelPreviewText = new System.Windows.Forms.Panel();
			this.labelId = new System.Windows.Forms.Label();
			this.textBoxIdAnchorDefinition = new System.Windows.Forms.TextBox();
			this.labelName = new System.Windows.Forms.Label();
			this.textBoxTypeName = new System.Windows.Forms.TextBox();
			this.labelDescription = new System.Windows.Forms.Label();
			this.textBoxDescriptionType = new System.Windows.Forms.TextBox();
			this.labelImageName = new System.Windows.Forms.Label();
			this.textBoxImageName = new System.Windows.Forms.TextBox();
			this.panelButton.SuspendLayout();
			this.panelTreeSearch.SuspendLayout();
			this.panelSearch.SuspendLayout();
			this.panelSearchFill.SuspendLayout();
			this.panelSearchPanel.SuspendLayout();
			this.panelPreviewAll.SuspendLayout();
			this.groupBoxPreview.SuspendLayout();
			this.panelPreviewImage.SuspendLayout();
			this.panelPreviewText.SuspendLayout();
			this.SuspendLayout();
			// 
			// contextMenuExpert
			// 
			this.contextMenuExpert.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																							  this.menuItemNew,
																							  this.menuItemEdit,
																							  this.menuItemDeprecate,
																							  this.menuItemApprove,
																							  this.menuItemSeparator,
																							  this.menuItemUpdate,
																							  this.menuItemUpdateAll,
																							  this.menuItemSeparator2,
																							  this.menuItemMoveMode,
																							  this.menuItemDelete,
																							  this.menuItemHistory,
																							  this.menuItemInheritColors,
																							  this.menuItemShowDeprecated});
			// 
			// menuItemNew
			// 
			this.menuItemNew.Index = 0;
			this.menuItemNew.Text = "New...";
			this.menuItemNew.Click += new System.EventHandler(this.menuItemNew_Click);
			// 
			// menuItemEdit
			// 
			this.menuItemEdit.Index = 1;
			this.menuItemEdit.Text = "Edit...";
			this.menuItemEdit.Click += new System.EventHandler(this.menuItemEdit_Click);
			// 
			// menuItemDeprecate
			// 
			this.menuItemDeprecate.Index = 2;
			this.menuItemDeprecate.Text = "Deprecate";
			this.menuItemDeprecate.Click += new System.EventHandler(this.menuItemDeprecate_Click);
			// 
			// menuItemApprove
			// 
			this.menuItemApprove.Index = 3;
			this.menuItemApprove.Text = "Approve";
			this.menuItemApprove.Click += new System.EventHandler(this.menuItemApprove_Click);
			// 
			// menuItemSeparator
			// 
			this.menuItemSeparator.Index = 4;
			this.menuItemSeparator.Text = "-";
			// 
			// menuItemUpdate
			// 
			this.menuItemUpdate.Index = 5;
			this.menuItemUpdate.Text = "Update";
			this.menuItemUpdate.Click += new System.EventHandler(this.menuItemUpdate_Click);
			// 
			// menuItemUpdateAll
			// 
			this.menuItemUpdateAll.Index = 6;
			this.menuItemUpdateAll.Text = "Update all";
			this.menuItemUpdateAll.Click += new System.EventHandler(this.menuItemUpdateAll_Click);
			// 
			// menuItemSeparator2
			// 
			this.menuItemSeparator2.Index = 7;
			this.menuItemSeparator2.Text = "-";
			// 
			// menuItemMoveMode
			// 
			this.menuItemMoveMode.Index = 8;
			this.menuItemMoveMode.Text = "Move mode";
			this.menuItemMoveMode.Click += new System.EventHandler(this.menuItemMoveMode_Click);
			// 
			// menuItemDelete
			// 
			this.menuItemDelete.Index = 9;
			this.menuItemDelete.Text = "Delete";
			this.menuItemDelete.Click += new System.EventHandler(this.menuItemDelete_Click);
			// 
			// menuItemHistory
			// 
			this.menuItemHistory.Index = 10;
			this.menuItemHistory.Text = "History...";
			this.menuItemHistory.Click += new System.EventHandler(this.menuItemHistory_Click);
			// 
			// menuItemInheritColors
			// 
			this.menuItemInheritColors.Index = 11;
			this.menuItemInheritColors.Text = "Inherit colors";
			this.menuItemInheritColors.Click += new System.EventHandler(this.menuItemInheritColors_Click);
			// 
			// menuItemShowDeprecated
			// 
			this.menuItemShowDeprecated.Index = 12;
			this.menuItemShowDeprecated.Text = "Show deprecated";
			this.menuItemShowDeprecated.Click += new System.EventHandler(this.menuItemShowDeprecated_Click);
			// 
			// contextMenuRoot
			// 
			this.contextMenuRoot.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																							this.menuItemNewRoot});
			// 
			// menuItemNewRoot
			// 
			this.menuItemNewRoot.Index = 0;
			this.menuItemNewRoot.Text = "New root...";
			this.menuItemNewRoot.Click += new System.EventHandler(this.menuItemNewRoot_Click);
			// 
			// statusBarLogInformation
			// 
			this.statusBarLogInformation.Location = new System.Drawing.Point(0, 518);
			this.statusBarLogInformation.Name = "statusBarLogInformation";
			this.statusBarLogInformation.Size = new System.Drawing.Size(760, 22);
			this.statusBarLogInformation.TabIndex = 3;
			this.statusBarLogInformation.Click += new System.EventHandler(this.statusBarLogInformation_Click);
			// 
			// panelButton
			// 
			this.panelButton.Controls.Add(this.buttonOk);
			this.panelButton.Controls.Add(this.buttonCancel);
			this.panelButton.Controls.Add(this.buttonHelp);
			this.panelButton.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panelButton.Location = new System.Drawing.Point(0, 478);
			this.panelButton.Name = "panelButton";
			this.panelButton.Size = new System.Drawing.Size(760, 40);
			this.panelButton.TabIndex = 2;
			// 
			// buttonOk
			// 
			this.buttonOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOk.Location = new System.Drawing.Point(496, 8);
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
			this.buttonCancel.Location = new System.Drawing.Point(584, 8);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(80, 24);
			this.buttonCancel.TabIndex = 1;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// buttonHelp
			// 
			this.buttonHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonHelp.Location = new System.Drawing.Point(672, 8);
			this.buttonHelp.Name = "buttonHelp";
			this.buttonHelp.Size = new System.Drawing.Size(80, 24);
			this.buttonHelp.TabIndex = 2;
			this.buttonHelp.Text = "Help";
			// 
			// panelTreeSearch
			// 
			this.panelTreeSearch.Controls.Add(this.treeView);
			this.panelTreeSearch.Controls.Add(this.splitterTreeSearch);
			this.panelTreeSearch.Controls.Add(this.panelSearch);
			this.panelTreeSearch.Dock = System.Windows.Forms.DockStyle.Left;
			this.panelTreeSearch.Location = new System.Drawing.Point(0, 0);
			this.panelTreeSearch.Name = "panelTreeSearch";
			this.panelTreeSearch.Size = new System.Drawing.Size(300, 478);
			this.panelTreeSearch.TabIndex = 0;
			// 
			// treeView
			// 
			this.treeView.AllowDrop = true;
			this.treeView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.treeView.Location = new System.Drawing.Point(0, 0);
			this.treeView.Name = "treeView";
			this.treeView.Size = new System.Drawing.Size(300, 275);
			this.treeView.TabIndex = 0;
			this.treeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView_AfterSelect);
			this.treeView.AfterExpand += new System.Windows.Forms.TreeViewEventHandler(this.treeView_AfterExpand);
			this.treeView.Click += new System.EventHandler(this.treeView_Click);
			this.treeView.MouseUp += new System.Windows.Forms.MouseEventHandler(this.treeView_MouseUp);
			this.treeView.KeyUp += new System.Windows.Forms.KeyEventHandler(this.treeView_KeyUp);
			this.treeView.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.treeView_ItemDrag);
			this.treeView.DragDrop += new System.Windows.Forms.DragEventHandler(this.treeView_DragDrop);
			this.treeView.DragEnter += new System.Windows.Forms.DragEventHandler(this.treeView_DragEnter);
			this.treeView.DragLeave += new System.EventHandler(this.treeView_DragLeave);
			this.treeView.DragOver += new System.Windows.Forms.DragEventHandler(this.treeView_DragOver);
			// 
			// splitterTreeSearch
			// 
			this.splitterTreeSearch.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.splitterTreeSearch.Location = new System.Drawing.Point(0, 275);
			this.splitterTreeSearch.Name = "splitterTreeSearch";
			this.splitterTreeSearch.Size = new System.Drawing.Size(300, 3);
			this.splitterTreeSearch.TabIndex = 1;
			this.splitterTreeSearch.TabStop = false;
			// 
			// panelSearch
			// 
			this.panelSearch.Controls.Add(this.panelSearchFill);
			this.panelSearch.Controls.Add(this.panelSearchPanel);
			this.panelSearch.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panelSearch.Location = new System.Drawing.Point(0, 278);
			this.panelSearch.Name = "panelSearch";
			this.panelSearch.Size = new System.Drawing.Size(300, 200);
			this.panelSearch.TabIndex = 2;
			// 
			// panelSearchFill
			// 
			this.panelSearchFill.Controls.Add(this.listViewSearch);
			this.panelSearchFill.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelSearchFill.Location = new System.Drawing.Point(0, 28);
			this.panelSearchFill.Name = "panelSearchFill";
			this.panelSearchFill.Size = new System.Drawing.Size(300, 172);
			this.panelSearchFill.TabIndex = 1;
			// 
			// listViewSearch
			// 
			this.listViewSearch.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																							 this.columnHeaderTypeName});
			this.listViewSearch.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listViewSearch.FullRowSelect = true;
			this.listViewSearch.Location = new System.Drawing.Point(0, 0);
			this.listViewSearch.MultiSelect = false;
			this.listViewSearch.Name = "listViewSearch";
			this.listViewSearch.Size = new System.Drawing.Size(300, 172);
			this.listViewSearch.TabIndex = 0;
			this.listViewSearch.View = System.Windows.Forms.View.Details;
			this.listViewSearch.ItemActivate += new System.EventHandler(this.listViewSearch_ItemActivate);
			this.listViewSearch.SelectedIndexChanged += new System.EventHandler(this.listViewSearch_SelectedIndexChanged);
			// 
			// columnHeaderTypeName
			// 
			this.columnHeaderTypeName.Text = "Found definitions";
			this.columnHeaderTypeName.Width = 280;
			// 
			// panelSearchPanel
			// 
			this.panelSearchPanel.Controls.Add(this.textBoxSearch);
			this.panelSearchPanel.Controls.Add(this.buttonSearch);
			this.panelSearchPanel.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelSearchPanel.Location = new System.Drawing.Point(0, 0);
			this.panelSearchPanel.Name = "panelSearchPanel";
			this.panelSearchPanel.Size = new System.Drawing.Size(300, 28);
			this.panelSearchPanel.TabIndex = 0;
			// 
			// textBoxSearch
			// 
			this.textBoxSearch.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.textBoxSearch.Location = new System.Drawing.Point(4, 4);
			this.textBoxSearch.Name = "textBoxSearch";
			this.textBoxSearch.Size = new System.Drawing.Size(212, 20);
			this.textBoxSearch.TabIndex = 0;
			this.textBoxSearch.TextChanged += new System.EventHandler(this.textBoxSearch_TextChanged);
			this.textBoxSearch.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxSearch_KeyDown);
			// 
			// buttonSearch
			// 
			this.buttonSearch.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonSearch.Location = new System.Drawing.Point(220, 2);
			this.buttonSearch.Name = "buttonSearch";
			this.buttonSearch.Size = new System.Drawing.Size(76, 24);
			this.buttonSearch.TabIndex = 1;
			this.buttonSearch.Text = "Search";
			this.buttonSearch.Click += new System.EventHandler(this.buttonSearch_Click);
			// 
			// splitterTreePreview
			// 
			this.splitterTreePreview.Location = new System.Drawing.Point(300, 0);
			this.splitterTreePreview.Name = "splitterTreePreview";
			this.splitterTreePreview.Size = new System.Drawing.Size(3, 478);
			this.splitterTreePreview.TabIndex = 1;
			this.splitterTreePreview.TabStop = false;
			this.splitterTreePreview.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.splitterTreePreview_SplitterMoved);
			// 
			// panelPreviewAll
			// 
			this.panelPreviewAll.Controls.Add(this.groupBoxPreview);
			this.panelPreviewAll.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelPreviewAll.Location = new System.Drawing.Point(303, 0);
			this.panelPreviewAll.Name = "panelPreviewAll";
			this.panelPreviewAll.Size = new System.Drawing.Size(457, 478);
			this.panelPreviewAll.TabIndex = 2;
			// 
			// groupBoxPreview
			// 
			this.groupBoxPreview.Controls.Add(this.panelPreviewImage);
			this.groupBoxPreview.Controls.Add(this.splitterPreview);
			this.groupBoxPreview.Controls.Add(this.panelPreviewText);
			this.groupBoxPreview.Dock = System.Windows.Forms.DockStyle.Fill;
			this.groupBoxPreview.Location = new System.Drawing.Point(0, 0);
			this.groupBoxPreview.Name = "groupBoxPreview";
			this.groupBoxPreview.Size = new System.Drawing.Size(457, 478);
			this.groupBoxPreview.TabIndex = 0;
			this.groupBoxPreview.TabStop = false;
			this.groupBoxPreview.Text = "Preview";
			// 
			// panelPreviewImage
			// 
			this.panelPreviewImage.Controls.Add(this.pictureBoxPreviewImageType);
			this.panelPreviewImage.Controls.Add(this.labelMale);
			this.panelPreviewImage.Controls.Add(this.pictureBoxMalePoint);
			this.panelPreviewImage.Controls.Add(this.pictureBoxFemalePoint);
			this.panelPreviewImage.Controls.Add(this.labelFemale);
			this.panelPreviewImage.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelPreviewImage.Location = new System.Drawing.Point(3, 179);
			this.panelPreviewImage.Name = "panelPreviewImage";
			this.panelPreviewImage.Size = new System.Drawing.Size(451, 296);
			this.panelPreviewImage.TabIndex = 2;
			// 
			// pictureBoxPreviewImageType
			// 
			this.pictureBoxPreviewImageType.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.pictureBoxPreviewImageType.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pictureBoxPreviewImageType.Location = new System.Drawing.Point(8, 8);
			this.pictureBoxPreviewImageType.Name = "pictureBoxPreviewImageType";
			this.pictureBoxPreviewImageType.Size = new System.Drawing.Size(435, 248);
			this.pictureBoxPreviewImageType.TabIndex = 0;
			this.pictureBoxPreviewImageType.TabStop = false;
			this.pictureBoxPreviewImageType.Paint += new System.Windows.Forms.PaintEventHandler(this.pictureBoxPreviewImageType_Paint);
			this.pictureBoxPreviewImageType.Resize += new System.EventHandler(this.DialogAnchorsDefinition_Resize);
			// 
			// labelMale
			// 
			this.labelMale.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.labelMale.Location = new System.Drawing.Point(8, 266);
			this.labelMale.Name = "labelMale";
			this.labelMale.Size = new System.Drawing.Size(56, 20);
			this.labelMale.TabIndex = 1;
			this.labelMale.Text = "Male";
			this.labelMale.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// pictureBoxMalePoint
			// 
			this.pictureBoxMalePoint.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.pictureBoxMalePoint.Location = new System.Drawing.Point(72, 268);
			this.pictureBoxMalePoint.Name = "pictureBoxMalePoint";
			this.pictureBoxMalePoint.Size = new System.Drawing.Size(16, 16);
			this.pictureBoxMalePoint.TabIndex = 2;
			this.pictureBoxMalePoint.TabStop = false;
			this.pictureBoxMalePoint.Click += new System.EventHandler(this.pictureBoxMalePoint_Click);
			// 
			// pictureBoxFemalePoint
			// 
			this.pictureBoxFemalePoint.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.pictureBoxFemalePoint.Location = new System.Drawing.Point(363, 268);
			this.pictureBoxFemalePoint.Name = "pictureBoxFemalePoint";
			this.pictureBoxFemalePoint.Size = new System.Drawing.Size(16, 16);
			this.pictureBoxFemalePoint.TabIndex = 3;
			this.pictureBoxFemalePoint.TabStop = false;
			this.pictureBoxFemalePoint.Click += new System.EventHandler(this.pictureBoxFemalePoint_Click);
			// 
			// labelFemale
			// 
			this.labelFemale.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.labelFemale.Location = new System.Drawing.Point(387, 266);
			this.labelFemale.Name = "labelFemale";
			this.labelFemale.Size = new System.Drawing.Size(56, 20);
			this.labelFemale.TabIndex = 4;
			this.labelFemale.Text = "Female";
			this.labelFemale.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// splitterPreview
			// 
			this.splitterPreview.Dock = System.Windows.Forms.DockStyle.Top;
			this.splitterPreview.Location = new System.Drawing.Point(3, 176);
			this.splitterPreview.Name = "splitterPreview";
			this.splitterPreview.Size = new System.Drawing.Size(451, 3);
			this.splitterPreview.TabIndex = 1;
			this.splitterPreview.TabStop = false;
			this.splitterPreview.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.splitterPreview_SplitterMoved);
			// 
			// panelPreviewText
			// 
			this.panelPreviewText.Controls.Add(this.labelId);
			this.panelPreviewText.Controls.Add(this.textBoxIdAnchorDefinition);
			this.panelPreviewText.Controls.Add(this.labelName);
			this.panelPreviewText.Controls.Add(this.textBoxTypeName);
			this.panelPreviewText.Controls.Add(this.labelDescription);
			this.panelPreviewText.Controls.Add(this.textBoxDescriptionType);
			this.panelPreviewText.Controls.Add(this.labelImageName);
			this.panelPreviewText.Controls.Add(this.textBoxImageName);
			this.panelPreviewText.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelPreviewText.Location = new System.Drawing.Point(3, 16);
			this.panelPreviewText.Name = "panelPreviewText";
			this.panelPreviewText.Size = new System.Drawing.Size(451, 160);
			this.panelPreviewText.TabIndex = 0;
			// 
			// labelId
			// 
			this.labelId.Location = new System.Drawing.Point(8, 8);
			this.labelId.Name = "labelId";
			this.labelId.Size = new System.Drawing.Size(84, 20);
			this.labelId.TabIndex = 0;
			this.labelId.Text = "Id";
			// 
			// textBoxIdAnchorDefinition
			// 
			this.textBoxIdAnchorDefinition.Location = new System.Drawing.Point(96, 6);
			this.textBoxIdAnchorDefinition.Name = "textBoxIdAnchorDefinition";
			this.textBoxIdAnchorDefinition.ReadOnly = true;
			this.textBoxIdAnchorDefinition.Size = new System.Drawing.Size(80, 20);
			this.textBoxIdAnchorDefinition.TabIndex = 1;
			// 
			// labelName
			// 
			this.labelName.Location = new System.Drawing.Point(8, 34);
			this.labelName.Name = "labelName";
			this.labelName.Size = new System.Drawing.Size(84, 20);
			this.labelName.TabIndex = 2;
			this.labelName.Text = "Type name";
			// 
			// textBoxTypeName
			// 
			this.textBoxTypeName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.textBoxTypeName.Location = new System.Drawing.Point(96, 32);
			this.textBoxTypeName.Name = "textBoxTypeName";
			this.textBoxTypeName.ReadOnly = true;
			this.textBoxTypeName.Size = new System.Drawing.Size(347, 20);
			this.textBoxTypeName.TabIndex = 3;
			// 
			// labelDescription
			// 
			this.labelDescription.Location = new System.Drawing.Point(8, 60);
			this.labelDescription.Name = "labelDescription";
			this.labelDescription.Size = new System.Drawing.Size(84, 20);
			this.labelDescription.TabIndex = 4;
			this.labelDescription.Text = "Description";
			this.labelDescription.Click += new System.EventHandler(this.pictureBoxInheritDescription_Click);
			// 
			// textBoxDescriptionType
			// 
			this.textBoxDescriptionType.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.textBoxDescriptionType.Location = new System.Drawing.Point(96, 58);
			this.textBoxDescriptionType.Multiline = true;
			this.textBoxDescriptionType.Name = "textBoxDescriptionType";
			this.textBoxDescriptionType.ReadOnly = true;
			this.textBoxDescriptionType.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.textBoxDescriptionType.Size = new System.Drawing.Size(347, 66);
			this.textBoxDescriptionType.TabIndex = 5;
			// 
			// labelImageName
			// 
			this.labelImageName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.labelImageName.Location = new System.Drawing.Point(8, 134);
			this.labelImageName.Name = "labelImageName";
			this.labelImageName.Size = new System.Drawing.Size(84, 20);
			this.labelImageName.TabIndex = 6;
			this.labelImageName.Text = "Image";
			this.labelImageName.Click += new System.EventHandler(this.pictureBoxInheritImage_Click);
			// 
			// textBoxImageName
			// 
			this.textBoxImageName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.textBoxImageName.Location = new System.Drawing.Point(96, 132);
			this.textBoxImageName.Name = "textBoxImageName";
			this.textBoxImageName.ReadOnly = true;
			this.textBoxImageName.Size = new System.Drawing.Size(347, 20);
			this.textBoxImageName.TabIndex = 7;
			// 
			// DialogAnchorsDefinition
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(760, 540);
			this.Controls.Add(this.panelPreviewAll);
			this.Controls.Add(this.splitterTreePreview);
			this.Controls.Add(this.panelTreeSearch);
			this.Controls.Add(this.panelButton);
			this.Controls.Add(this.statusBarLogInformation);
			this.MinimizeBox = false;
			this.Name = "DialogAnchorsDefinition";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Anchor definitions";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.AnchorsDefinition_Closing);
			this.Load += new System.EventHandler(this.AnchorsDefinition_Load);
			this.Resize += new System.EventHandler(this.DialogAnchorsDefinition_Resize);
			this.panelButton.ResumeLayout(false);
			this.panelTreeSearch.ResumeLayout(false);
			this.panelSearch.ResumeLayout(false);
			this.panelSearchFill.ResumeLayout(false);
			this.panelSearchPanel.ResumeLayout(false);
			this.panelPreviewAll.ResumeLayout(false);
			this.groupBoxPreview.ResumeLayout(false);
			this.panelPreviewImage.ResumeLayout(false);
			this.panelPreviewText.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
