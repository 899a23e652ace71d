namespace MShapeGUI
{
	public partial class DialogAnchorHistory
	{
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.listViewHistoryNode = new System.Windows.Forms.ListView();
			this.columnHeaderIdActionLog = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderUserName = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderDescription = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderDate = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderTypeAction = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderIdImage = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderIdPoint = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderIdAnchorParent = new System.Windows.Forms.ColumnHeader();
			this.SuspendLayout();
			// 
			// listViewHistoryNode
			// 
			this.listViewHistoryNode.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																								  this.columnHeaderIdActionLog,
																								  this.columnHeaderUserName,
																								  this.columnHeaderDescription,
																								  this.columnHeaderDate,
																								  this.columnHeaderTypeAction,
																								  this.columnHeaderIdImage,
																								  this.columnHeaderIdPoint,
																								  this.columnHeaderIdAnchorParent});
			this.listViewHistoryNode.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listViewHistoryNode.FullRowSelect = true;
			this.listViewHistoryNode.GridLines = true;
			this.listViewHistoryNode.Location = new System.Drawing.Point(0, 0);
			this.listViewHistoryNode.Name = "listViewHistoryNode";
			this.listViewHistoryNode.Size = new System.Drawing.Size(720, 320);
			this.listViewHistoryNode.TabIndex = 0;
			this.listViewHistoryNode.View = System.Windows.Forms.View.Details;
			this.listViewHistoryNode.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listViewHistoryNode_ColumnClick);
			// 
			// columnHeaderIdActionLog
			// 
			this.columnHeaderIdActionLog.Text = "Id";
			this.columnHeaderIdActionLog.Width = 40;
			// 
			// columnHeaderUserName
			// 
			this.columnHeaderUserName.Text = "User";
			this.columnHeaderUserName.Width = 90;
			// 
			// columnHeaderDescription
			// 
			this.columnHeaderDescription.Text = "Description";
			this.columnHeaderDescription.Width = 200;
			// 
			// columnHeaderDate
			// 
			this.columnHeaderDate.Text = "Date";
			this.columnHeaderDate.Width = 130;
			// 
			// columnHeaderTypeAction
			// 
			this.columnHeaderTypeAction.Text = "Action";
			this.columnHeaderTypeAction.Width = 100;
			// 
			// columnHeaderIdImage
			// 
			this.columnHeaderIdImage.Text = "Image";
			this.columnHeaderIdImage.Width = 50;
			// 
			// columnHeaderIdPoint
			// 
			this.columnHeaderIdPoint.Text = "Point";
			this.columnHeaderIdPoint.Width = 50;
			// 
			// columnHeaderIdAnchorParent
			// 
			this.columnHeaderIdAnchorParent.Text = "Anchor";
			this.columnHeaderIdAnchorParent.Width = 55;
			// 
			// DialogAnchorHistory
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(720, 320);
			this.Controls.Add(this.listViewHistoryNode);
			this.MinimizeBox = false;
			this.Name = "DialogAnchorHistory";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Anchor definition history";
			this.Load += new System.EventHandler(this.DialogAnchorHistory_Load);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
