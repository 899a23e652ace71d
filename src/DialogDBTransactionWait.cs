/*
 * Shows a small modal wait dialog with a looping progress bar during database work, and reports
 * SQL errors. Only one dialog is held at a time, in the static dbdialogwait.
 * CreateDialogDBTransactionWait blocks its calling thread in ShowDialog, and
 * DisposeDialogDBTransactionWait, called from another thread, closes the dialog through Invoke and
 * clears the field.
 */
namespace MShapeGUI
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Data.SqlClient;
   using System.Diagnostics;

	/// <summary>
	/// Summary description for DialogDBTransactionWait.
	/// </summary>
	public class DialogDBTransactionWait : Form
	{
      private ProgressBar progressBarInfinite;
      private Label label2;
      private Label label1;
      private Timer timerProgressive;
      private System.ComponentModel.IContainer components;
      /// <summary>
      /// Single shared instance, null when no dialog exists.
      /// </summary>
      public static DialogDBTransactionWait dbdialogwait;

		public DialogDBTransactionWait()
		{
			InitializeComponent();
		}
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
         this.components = new System.ComponentModel.Container();
         this.progressBarInfinite = new System.Windows.Forms.ProgressBar();
         this.label2 = new System.Windows.Forms.Label();
         this.label1 = new System.Windows.Forms.Label();
         this.timerProgressive = new System.Windows.Forms.Timer(this.components);
         this.SuspendLayout();
         // 
         // progressBarInfinite
         // 
         this.progressBarInfinite.Location = new System.Drawing.Point(4, 68);
         this.progressBarInfinite.Name = "progressBarInfinite";
         this.progressBarInfinite.Size = new System.Drawing.Size(284, 23);
         this.progressBarInfinite.Step = 1;
         this.progressBarInfinite.TabIndex = 5;
         // 
         // label2
         // 
         this.label2.Location = new System.Drawing.Point(4, 12);
         this.label2.Name = "label2";
         this.label2.Size = new System.Drawing.Size(284, 23);
         this.label2.TabIndex = 4;
         this.label2.Text = "DataBase Transaction";
         this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
         // 
         // label1
         // 
         this.label1.Location = new System.Drawing.Point(0, 40);
         this.label1.Name = "label1";
         this.label1.Size = new System.Drawing.Size(292, 23);
         this.label1.TabIndex = 3;
         this.label1.Text = "Please Wait !";
         this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
         // 
         // timerProgressive
         // 
         this.timerProgressive.Enabled = true;
         this.timerProgressive.Tick += new System.EventHandler(this.timerProgressive_Tick);
         // 
         // DialogDBTransactionWait
         // 
         this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
         this.ClientSize = new System.Drawing.Size(292, 98);
         this.Controls.Add(this.label2);
         this.Controls.Add(this.label1);
         this.Controls.Add(this.progressBarInfinite);
         this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
         this.Name = "DialogDBTransactionWait";
         this.ShowInTaskbar = false;
         this.Text = "DialogDBTransactionWait";
         this.Load += new System.EventHandler(this.DialogDBTransactionWait_Load);
         this.Leave += new System.EventHandler(this.DialogDBTransactionWait_Leave);
         this.ResumeLayout(false);

		}
		#endregion
      /// <summary>
      /// Counts from 1 to 100 and wraps: at 100 the value is reset to 0 and then raised to 1, so it
      /// never passes the bar's default maximum of 100.
      /// </summary>
      private void timerProgressive_Tick(object sender, System.EventArgs e) {
         if ( (progressBarInfinite.Value==100) )
            progressBarInfinite.Value=0;
         progressBarInfinite.Value=progressBarInfinite.Value+1;
      }

      private void DialogDBTransactionWait_Load(object sender, System.EventArgs e) {
         timerProgressive.Start();
      }

      private void DialogDBTransactionWait_Leave(object sender, System.EventArgs e) {
         timerProgressive.Stop();
      }

      public static void CreateDialogDBTransactionWait() {
         if (dbdialogwait == null) { 
            // Waits one second before the dialog exists; ShowDialog then blocks this thread until
            // the dialog is closed.
            System.Threading.Thread.Sleep(1000);
            dbdialogwait = new DialogDBTransactionWait();
            dbdialogwait.ShowDialog();
         }
      }
		
      public static void DisposeDialogDBTransactionWait() {
         if (dbdialogwait != null) { 
            // Closed on its own thread, whose ShowDialog then returns, before it is disposed
            if (dbdialogwait.InvokeRequired)
               dbdialogwait.Invoke(new MethodInvoker(dbdialogwait.Close));
            dbdialogwait.Dispose(true);
            dbdialogwait = null;
         }
      }

	   /// <summary>
	   /// Joins each SqlError's index, message, line number, source and procedure into one text,
	   /// writes it to the Windows event log under the source set below and shows it in a message
	   /// box. It always returns true, and callers store that value as their error flag.
	   /// </summary>
	   public static bool Catch_AnchorsDefinitionDBResumeError(SqlException e)
	   {
         int i;
         String stringerror = null;
         EventLog myLogWindows=null;

         stringerror="";
         for (i = 0; i < e.Errors.Count; i++)
         {
            stringerror += "Index #" + i + "\n" +
               "Message: " + e.Errors[i].Message + "\n" +
               "LineNumber: " + e.Errors[i].LineNumber + "\n" +
               "Source: " + e.Errors[i].Source + "\n" +
               "Procedure: " + e.Errors[i].Procedure + "\n";
         }

         myLogWindows= new EventLog();
         myLogWindows.Source = "My Application";
         myLogWindows.WriteEntry(stringerror);
         myLogWindows.Dispose();
         MessageBox.Show(stringerror); 
         return true;
	   }

	}
}
