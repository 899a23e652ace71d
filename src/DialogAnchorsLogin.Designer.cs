namespace MShapeGUI
{
	public partial class DialogAnchorsLogin
	{
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.textBoxUserId = new System.Windows.Forms.TextBox();
			this.textBoxDataSource = new System.Windows.Forms.TextBox();
			this.textBoxCatalog = new System.Windows.Forms.TextBox();
			this.textBoxPassword = new System.Windows.Forms.TextBox();
			this.checkBoxDontAskAgain = new System.Windows.Forms.CheckBox();
			this.buttonLogin = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 12);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(88, 20);
			this.label1.TabIndex = 0;
			this.label1.Text = "User id";
			// 
			// textBoxUserId
			// 
			this.textBoxUserId.Location = new System.Drawing.Point(104, 10);
			this.textBoxUserId.Name = "textBoxUserId";
			this.textBoxUserId.Size = new System.Drawing.Size(184, 20);
			this.textBoxUserId.TabIndex = 1;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 40);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(88, 20);
			this.label2.TabIndex = 2;
			this.label2.Text = "Data source";
			// 
			// textBoxDataSource
			// 
			this.textBoxDataSource.Location = new System.Drawing.Point(104, 38);
			this.textBoxDataSource.Name = "textBoxDataSource";
			this.textBoxDataSource.Size = new System.Drawing.Size(184, 20);
			this.textBoxDataSource.TabIndex = 3;
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(8, 68);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(88, 20);
			this.label3.TabIndex = 4;
			this.label3.Text = "Catalog";
			// 
			// textBoxCatalog
			// 
			this.textBoxCatalog.Location = new System.Drawing.Point(104, 66);
			this.textBoxCatalog.Name = "textBoxCatalog";
			this.textBoxCatalog.Size = new System.Drawing.Size(184, 20);
			this.textBoxCatalog.TabIndex = 5;
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(8, 96);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(88, 20);
			this.label4.TabIndex = 6;
			this.label4.Text = "Password";
			// 
			// textBoxPassword
			// 
			this.textBoxPassword.Location = new System.Drawing.Point(104, 94);
			this.textBoxPassword.Name = "textBoxPassword";
			this.textBoxPassword.PasswordChar = '*';
			this.textBoxPassword.Size = new System.Drawing.Size(184, 20);
			this.textBoxPassword.TabIndex = 7;
			this.textBoxPassword.TextChanged += new System.EventHandler(this.textBoxPassword_TextChanged);
			// 
			// checkBoxDontAskAgain
			// 
			this.checkBoxDontAskAgain.Location = new System.Drawing.Point(104, 122);
			this.checkBoxDontAskAgain.Name = "checkBoxDontAskAgain";
			this.checkBoxDontAskAgain.Size = new System.Drawing.Size(184, 20);
			this.checkBoxDontAskAgain.TabIndex = 8;
			this.checkBoxDontAskAgain.Text = "Don't ask again";
			// 
			// buttonLogin
			// 
			this.buttonLogin.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonLogin.Location = new System.Drawing.Point(120, 152);
			this.buttonLogin.Name = "buttonLogin";
			this.buttonLogin.Size = new System.Drawing.Size(80, 24);
			this.buttonLogin.TabIndex = 9;
			this.buttonLogin.Text = "Login";
			this.buttonLogin.Click += new System.EventHandler(this.buttonLogin_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(208, 152);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(80, 24);
			this.buttonCancel.TabIndex = 10;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// DialogAnchorsLogin
			// 
			this.AcceptButton = this.buttonLogin;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(296, 184);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.textBoxUserId);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.textBoxDataSource);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.textBoxCatalog);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.textBoxPassword);
			this.Controls.Add(this.checkBoxDontAskAgain);
			this.Controls.Add(this.buttonLogin);
			this.Controls.Add(this.buttonCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DialogAnchorsLogin";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Anchor definition database login";
			this.ResumeLayout(false);

		}
		#endregion
	}
}
