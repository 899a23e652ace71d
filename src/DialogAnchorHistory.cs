/*
 * Shows the action-log history of one anchor in a ListView that the user can sort by any column.
 * DialogControllerAnchorHistory fetches the log from the shared main controller, and
 * DialogAnchorHistory fills the list from it in its Load handler. Because of that,
 * SetCurrentAnchorDefinition must be called before the form is shown, or the list stays empty. A
 * column click flips the sort direction and installs a DialoganchorHistoryItemSorter. The sorter
 * compares columns 0, 5, 6 and 7 as integers and keeps the IDS_NONE placeholder apart from the
 * numbers. The form also registers itself as an application message filter so that Escape closes
 * it.
 */
namespace MShapeGUI
{
	using System;
	using System.Collections;
	using System.Windows.Forms;

	/// <summary>
	/// AnchorDefinitionHistory에 대한 controller
	/// </summary>
	public class DialogControllerAnchorHistory
	{
		/// <summary>
		/// Singleton from DialogControllerAnchorsMain, fetched once in the constructor; the log and
		/// resource lookups go through it.
		/// </summary>
		private DialogControllerAnchorsMain mainController;

		/// <summary>
		/// Null until SetCurrentAnchorDefinition runs; the form then shows an empty list instead of
		/// failing.
		/// </summary>
		private ArrayList currentAnchorLog;

		public DialogControllerAnchorHistory()
		{
			// main controller에 pointer를 얻는다.
			mainController = DialogControllerAnchorsMain.Instance();
		}

		/// <summary>
		/// Returns the cached ArrayList reference itself, so the caller and this controller share
		/// one list.
		/// </summary>
		public ArrayList GetCurrentAnchorDefinition()
		{
			ArrayList par_ArrayListActionLog = currentAnchorLog;
			
			return par_ArrayListActionLog;
		}

		/// <summary>
		/// Replaces the cache with the full action log of anchor num_id; the list on screen is only
		/// rebuilt when the form loads.
		/// </summary>
		public void SetCurrentAnchorDefinition(int num_id)
		{
			currentAnchorLog = mainController.GetFullInfoActionlogByAnchor(num_id);
		}

		public string GetResourceText(string name)
		{
			string par_GetResourceText;
			
			par_GetResourceText = mainController.GetResourceText(name);
			
			return par_GetResourceText;
		}
	}
	/// <summary>
	/// Summary description for anchorHistoryItemSorter.
	/// </summary>
	public class DialoganchorHistoryItemSorter : System.Collections.IComparer
	{
		/// <summary>
		/// Index of the subitem compared, where 0 is the item's own text.
		/// </summary>
		int col;
		SortOrder sortOrder;
		/// <summary>
		/// True selects integer comparison, false selects text comparison.
		/// </summary>
		bool bisint;
		/// <summary>
		/// Cell text that stands for "no value" and is sorted apart from the numbers in integer
		/// mode.
		/// </summary>
		string intexception;
		public DialoganchorHistoryItemSorter(int column, SortOrder s, bool isint, string sintexception)
		{
			col = column;
			sortOrder = s;
			bisint = isint;
			intexception = sintexception;
		}
		/// <summary>
		/// Leaves intexception null, so no cell matches the placeholder and every cell in integer
		/// mode is converted with Convert.ToInt32.
		/// </summary>
		public DialoganchorHistoryItemSorter(int column, SortOrder s, bool isint)
		{
			col = column;
			sortOrder = s;
			bisint = isint;
		}
		/// <summary>
		/// Text comparison in ascending order on the given column.
		/// </summary>
		public DialoganchorHistoryItemSorter(int column)
		{
			col = column;
			bisint = false;
			this.sortOrder = System.Windows.Forms.SortOrder.Ascending;
		}
		public DialoganchorHistoryItemSorter()
		{
			col = 0;
			bisint = false;
			this.sortOrder = System.Windows.Forms.SortOrder.Ascending;
		}
		public virtual int Compare(object x, object y)
			// Test the data type of the two comparison values and fork to the appropriate comparison method.
		{            
			if(bisint == true)
			{
				return CompareInt(x, y);
			}
			else
			{
				return CompareText(x, y);
			}
		}
		/// <summary>
		/// Descending order is made by swapping the operands. Text order puts "10" before "9",
		/// which is why the id columns use CompareInt instead.
		/// </summary>
		public int CompareText (object x, object y)
		{
			if (this.sortOrder == System.Windows.Forms.SortOrder.Ascending)
			{
				return string.Compare((x as System.Windows.Forms.ListViewItem).SubItems[this.col].Text, (y as System.Windows.Forms.ListViewItem).SubItems[this.col].Text);
			}
			else
			{
				return string.Compare((y as System.Windows.Forms.ListViewItem).SubItems[this.col].Text, (x as System.Windows.Forms.ListViewItem).SubItems[this.col].Text);
			}
		}
		/// <summary>
		/// Every cell that is not the placeholder must parse as an Int32. For example, ascending
		/// with x=3 and y=12 gives flag 1 and returns -1; descending sets flag to -1 and returns 1.
		/// </summary>
		public int CompareInt (object x, object y)
		{
			bool par_isx_exception = (string.Compare((x as System.Windows.Forms.ListViewItem).SubItems[this.col].Text, intexception) == 0);
			bool par_isy_exception = (string.Compare((y as System.Windows.Forms.ListViewItem).SubItems[this.col].Text, intexception) == 0);
			
			// Two exception cells compare equal, while in a mixed pair the exception cell comes
			// before the number when ascending and after it otherwise.
			if ((par_isx_exception == true) || (par_isy_exception == true))
			{
				if (par_isx_exception == par_isy_exception)
				{
					return 0;
				}
				else if (par_isx_exception == (this.sortOrder == System.Windows.Forms.SortOrder.Ascending))
				{
					return -1;
				}
				else
				{
					return 1;
				}
			}
			int par_xIntValue;
			int par_yIntValue;
			par_xIntValue = Convert.ToInt32((x as System.Windows.Forms.ListViewItem).SubItems[this.col].Text);
			par_yIntValue = Convert.ToInt32((y as System.Windows.Forms.ListViewItem).SubItems[this.col].Text);
			if (par_xIntValue == par_yIntValue)
			{
				return 0;
			}
			// Sign applied to the "x is greater" result, and negated when x is smaller.
			int par_flag = 1;
			
			if (this.sortOrder != System.Windows.Forms.SortOrder.Ascending)
			{
				par_flag = -1;
			}
			
			if (par_xIntValue < par_yIntValue)
			{
				return (par_flag * (-1));
			}
			
			return par_flag;
		}
	}
	
	/// <summary>
	/// Summary description for DialogAnchorHistory.
	/// </summary>
	public partial class DialogAnchorHistory : System.Windows.Forms.Form, IMessageFilter
	{
		/// <summary>
		/// Each form creates its own controller, but all of them share the main controller
		/// singleton.
		/// </summary>
		private DialogControllerAnchorHistory anchorsHistoryDC;
		private System.Windows.Forms.ListView listViewHistoryNode;
		private System.Windows.Forms.ColumnHeader columnHeaderIdActionLog;
		private System.Windows.Forms.ColumnHeader columnHeaderUserName;
		private System.Windows.Forms.ColumnHeader columnHeaderDescription;
		private System.Windows.Forms.ColumnHeader columnHeaderDate;
		private System.Windows.Forms.ColumnHeader columnHeaderTypeAction;
		private System.Windows.Forms.ColumnHeader columnHeaderIdImage;
		private System.Windows.Forms.ColumnHeader columnHeaderIdPoint;
        private System.Windows.Forms.ColumnHeader columnHeaderIdAnchorParent;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// The filter is added before the controls exist and sees every queued message of the
		/// application while it stays registered.
		/// </summary>
		public DialogAnchorHistory()
		{
			//
			// Required for Windows Form Designer support
			//
			System.Windows.Forms.Application.AddMessageFilter(this);
			anchorsHistoryDC=new DialogControllerAnchorHistory();
			
			InitializeComponent();			
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Removed on every Dispose call, whatever the value of disposing, so the filter does
			// not outlive the form.
			System.Windows.Forms.Application.RemoveMessageFilter(this);
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Must come before Load for the rows to appear.
		/// </summary>
		public void SetCurrentAnchorDefinition(int num_id)
		{
			anchorsHistoryDC.SetCurrentAnchorDefinition(num_id);
		}

		private void DialogAnchorHistory_Load(object sender, System.EventArgs e)
		{
			UpdateListViewHistoryNode();
		}

		/// <summary>
		/// One row per log entry, one column per header. An id that is missing (0) shows the
		/// IDS_NONE text, which the numeric sorter treats apart.
		/// </summary>
		private void UpdateListViewHistoryNode()
		{
			ArrayList par_ArrayListActionLog = anchorsHistoryDC.GetCurrentAnchorDefinition();
			string par_none = anchorsHistoryDC.GetResourceText("IDS_NONE");
			DataAnchorLog par_Log;
			ListViewItem par_Item;

			listViewHistoryNode.BeginUpdate();
			listViewHistoryNode.Items.Clear();
			if (par_ArrayListActionLog != null)
			{
				for (int i = 0; i < par_ArrayListActionLog.Count; i++)
				{
					par_Log = (DataAnchorLog)par_ArrayListActionLog[i];
					par_Item = new ListViewItem(par_Log.GetId().ToString());
					par_Item.SubItems.Add(par_Log.GetUserName());
					par_Item.SubItems.Add(par_Log.GetActionsLog_Description());
					par_Item.SubItems.Add(par_Log.GetDate().ToString("yyyy-MM-dd HH:mm:ss"));
					par_Item.SubItems.Add(par_Log.GetCodeActionsLog_Description());
					par_Item.SubItems.Add((par_Log.GetIdImage() != 0) ? par_Log.GetIdImage().ToString() : par_none);
					par_Item.SubItems.Add((par_Log.GetIdPoint() != 0) ? par_Log.GetIdPoint().ToString() : par_none);
					par_Item.SubItems.Add((par_Log.GetIdAnchor() != 0) ? par_Log.GetIdAnchor().ToString() : par_none);
					listViewHistoryNode.Items.Add(par_Item);
				}
			}
			listViewHistoryNode.EndUpdate();
		}

		/// <summary>
		/// The direction flips on every click, including a click on a different column, so a new
		/// column can start in descending order.
		/// </summary>
		private void listViewHistoryNode_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e)
		{
			// Determine if clicked column is already the column that is being sorted.
			if ( listViewHistoryNode.Sorting == System.Windows.Forms.SortOrder.Ascending )
				listViewHistoryNode.Sorting = System.Windows.Forms.SortOrder.Descending;
			else
				listViewHistoryNode.Sorting = System.Windows.Forms.SortOrder.Ascending;
			
			bool par_isint;
			par_isint = false;
			// These indices are the id, image, point and anchor columns that
			// UpdateListViewHistoryNode fills with numbers or the IDS_NONE text.
			if ((e.Column == 0) || (e.Column == 5) || (e.Column == 6) || (e.Column == 7))
			{
				par_isint = true;
			}
			
			// Create the sorter and associate it with the ListView to run it.
			listViewHistoryNode.ListViewItemSorter = new DialoganchorHistoryItemSorter(e.Column, listViewHistoryNode.Sorting, par_isint, anchorsHistoryDC.GetResourceText("IDS_NONE"));
		}
		
		/// <summary>
		/// Returning true consumes the message, which happens only for Escape aimed at this form;
		/// every other message passes through unchanged.
		/// </summary>
		public virtual bool PreFilterMessage(ref Message m)
		{
			bool par_processed = false;
			if (m.Msg == 0x0100)//WM_KEYDOWN
			{
				if (m.WParam== new System.IntPtr((int)Keys.Escape))//escape
				{
					// Close only if the message targets this form or one of its controls.
					if ((m.HWnd == this.Handle) || (this.Contains(Control.FromHandle(m.HWnd)) == true))
					{
						this.Close();
						par_processed = true;
					}
				}
			}
			return par_processed;
		}
	}
}
