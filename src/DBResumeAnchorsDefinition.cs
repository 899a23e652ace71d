namespace MShapeGUI
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;

	/// <summary>
	/// Summary description for DBResumeAnchorsDefinition.
	/// </summary>
	public class DBResumeAnchorsDefinition : System.Windows.Forms.Form
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Shared database controller, fetched before InitializeComponent.
		/// </summary>
		private DBControllerAnchorsDefinition DBController;

		public DBResumeAnchorsDefinition()
		{
			//
			// Required for Windows Form Designer support
			//
			DBController = DBControllerAnchorsDefinition.Instance();

			InitializeComponent();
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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(280, 162);
			this.Name = "AnchorsDefinitionDBResume";
			this.Text = "AnchorsDefinitionDBResume";
			this.Load += new System.EventHandler(this.AnchorsDefinitionDBResume_Load);

		}
		#endregion

		/// <summary>
		/// Load handler is wired up by the designer but does nothing.
		/// </summary>
		private void AnchorsDefinitionDBResume_Load(object sender, System.EventArgs e)
		{

		}
	}
}
