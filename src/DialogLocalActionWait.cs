/*
 * Shows a modal "Please Wait !" form whose progress bar loops while work runs elsewhere. One
 * static instance is kept. CreateDialogLocalAction blocks its calling thread in ShowDialog, so it
 * belongs on a thread of its own, and DisposeDialogLocalAction closes and disposes the form from
 * another thread and clears the reference.
 */
namespace MShapeGUI
{
	using System;
	using System.Threading;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;

	public class DialogLocalActionWait : System.Windows.Forms.Form
	{
        private System.Windows.Forms.Timer timerProgressive;
        private System.Windows.Forms.ProgressBar progressBar1;
		private System.Windows.Forms.Label label1;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		
		public static DialogLocalActionWait waitdialog; 

		public DialogLocalActionWait() 
		{
			//
			// Required for Windows Form Designer support
			//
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
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.timerProgressive = new System.Windows.Forms.Timer(this.components);
			this.progressBar1 = new System.Windows.Forms.ProgressBar();
			this.label1 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// timerProgressive
			// 
			this.timerProgressive.Enabled = true;
			this.timerProgressive.Tick += new System.EventHandler(this.timerProgressive_Tick);
			// 
			// progressBar1
			// 
			this.progressBar1.Location = new System.Drawing.Point(36, 56);
			this.progressBar1.Name = "progressBar1";
			this.progressBar1.Size = new System.Drawing.Size(236, 23);
			this.progressBar1.Step = 1;
			this.progressBar1.TabIndex = 5;
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(60, 20);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(168, 23);
			this.label1.TabIndex = 3;
			this.label1.Text = "Please Wait !";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// DialogLocalActionWait
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(292, 90);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.progressBar1);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DialogLocalActionWait";
			this.ShowInTaskbar = false;
			this.Text = "DialogLocalActionWait";
			this.Load += new System.EventHandler(this.DialogLocalActionWait_Load);
			this.Leave += new System.EventHandler(this.DialogLocalActionWait_Leave);
			this.ResumeLayout(false);

		}
		
		private void timerProgressive_Tick(object sender, System.EventArgs e)
		{
            // The bar cycles: at 100 it drops to 0 and becomes 1 on the same tick, so the value
            // never goes past 100.
            if(progressBar1.Value == 100)
            {
                progressBar1.Value = 0;
            }
            progressBar1.Value = progressBar1.Value + 1;			
		}

		private void DialogLocalActionWait_Load(object sender, System.EventArgs e)
		{
			timerProgressive.Start();			
		}

		private void DialogLocalActionWait_Leave(object sender, System.EventArgs e)
		{
			timerProgressive.Stop();
		}
		
		public static void CreateDialogLocalAction()
		{
			// Only one dialog exists at a time, so a second call while one is showing does
			// nothing. The one-second sleep delays showing it.
			if(DialogLocalActionWait.waitdialog == null)
			{
				Thread.Sleep(1000);
				DialogLocalActionWait.waitdialog = new DialogLocalActionWait();			
				DialogLocalActionWait.waitdialog.ShowDialog();
			}
		}
		
		public static void DisposeDialogLocalAction()
		{
			if(DialogLocalActionWait.waitdialog != null)
			{
				// Closed on its own thread, whose ShowDialog then returns, before it is disposed
				if(DialogLocalActionWait.waitdialog.InvokeRequired)
				{
					DialogLocalActionWait.waitdialog.Invoke(new MethodInvoker(DialogLocalActionWait.waitdialog.Close));
				}
				DialogLocalActionWait.waitdialog.Dispose(true);
				// Cleared so that the next CreateDialogLocalAction builds a new form.
				DialogLocalActionWait.waitdialog = null;			
			}
		}
	}
}
