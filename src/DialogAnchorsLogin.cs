/*
 * Collects the login, database and password settings and keeps them in public fields for the
 * caller to read after the form closes. The password arrives and leaves as Base64 TripleDES
 * ciphertext under a key derived from the login name. It is re-encrypted only when the password
 * box was edited; otherwise the incoming value is returned unchanged.
 */
namespace MShapeGUI
{
	using System;
	using System.ComponentModel;
	using System.Windows.Forms;

	public partial class DialogAnchorsLogin : System.Windows.Forms.Form
	{
		/// <summary>
		/// These fields are public so the caller can read the results after the dialog closes.
		/// Cancel leaves the values the constructor set.
		/// </summary>
		public String				user_id;
		public String				user_login;
		public String				data_source;
		public String				initial_catalog;
		public String				password;
		
		public bool						bdonaskagain;
		
		private	System.Windows.Forms.CheckBox checkBoxDontAskAgain;
		
		private bool passwordmodified;
	
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TextBox textBoxUserId;
		private System.Windows.Forms.TextBox textBoxDataSource;
		private System.Windows.Forms.TextBox textBoxCatalog;
		private System.Windows.Forms.TextBox textBoxPassword;
		private System.Windows.Forms.Button buttonLogin;
		private System.Windows.Forms.Button buttonCancel;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public DialogAnchorsLogin(String _user_login,
							      String _user_id,
							      String _data_source,
							      String _initial_catalog,
							      String _password)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			user_id = _user_id;
			user_login = _user_login;
			data_source = _data_source;
			initial_catalog = _initial_catalog;
			password = _password;
			
			textBoxUserId.Text = user_id;
			textBoxDataSource.Text = data_source; 
			textBoxCatalog.Text = initial_catalog;  
			textBoxPassword.Text = password;  
		
			// Reset after the box text is set, so that any TextChanged raised by that assignment
			// does not count as a user edit.
			passwordmodified = false;
			bdonaskagain = false;
					
			checkBoxDontAskAgain.CheckState = CheckState.Unchecked;
			
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		
		private void buttonLogin_Click(object sender, System.EventArgs e)
		{		
			user_id = textBoxUserId.Text;
			data_source = textBoxDataSource.Text;
			initial_catalog = textBoxCatalog.Text;
						
			AnchorTripleDES td3 = null;
			// The key comes from user_login, which the form never changes, and the IV is fixed, so
			// the same login always produces the same key.
			td3 = new AnchorTripleDES(AnchorTripleDES.Getkey(user_login),
								AnchorTripleDES.Getiv());
							
			if(passwordmodified)
			{
				password = td3.Encrypt(textBoxPassword.Text);
			}
			
			bdonaskagain = (checkBoxDontAskAgain.CheckState == CheckState.Checked) ? true: false;
			
			// Disposing closes the form, and the public fields stay readable afterwards.
			Dispose(true);
		}

		private void buttonCancel_Click(object sender, System.EventArgs e)
		{
			Dispose(true);
		}

		private void textBoxPassword_TextChanged(object sender, System.EventArgs e)
		{
			passwordmodified = true;
		}
	}
}
