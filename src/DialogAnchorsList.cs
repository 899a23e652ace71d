using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data.SqlClient;

using System.Resources;


namespace MShapeGUI
{
	/// <summary>
	/// Description résumée de DialogAnchorsList.
	/// </summary>
	public partial class DialogAnchorsList : System.Windows.Forms.Form
	{
		/// <summary>
		/// Liste des types d'ancres choisis.
		/// </summary>
		protected ArrayList tListAnchorType;
		/// <summary>
		/// Pointeur sur la chaine de caractère référencant la liste d'ancrage.
		/// </summary>
		protected unsafe void* pListAnchor;

		private System.Windows.Forms.Button buttonAdd;
		private System.Windows.Forms.Button buttonRemove;
		private System.Windows.Forms.Button buttonOk;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Button buttonEdit;
		private System.Windows.Forms.ListBox listBoxAnchorsType;
		/// <summary>
		/// Variable nécessaire au concepteur.
		/// </summary>
		private System.ComponentModel.Container components;

		public unsafe DialogAnchorsList(void* _pListAnchor)
		{
			string			tmpStr,
							strItemName;
			bool			bCanOpenConnection;
			string			strType;
			IEnumerator		myEnumerator;

			char[]			charArray;
			int				nAnchorType;
			string			msg;
			string[]		strStrList;
		
			charArray	= null;
			strStrList	= null;
			myEnumerator= null;
			tmpStr		= null;
			strItemName	= null;
			msg			= null;
			//
			// Requis pour la prise en charge du Concepteur Windows Forms
			//
			InitializeComponent();
			


			/* Teste si on peut utiliser ou bien non la base de definition des ancres.
			 */
			bCanOpenConnection	= DBControllerAnchorsDefinition.Instance().CanOpenDBConnection(false);
			// Add and Edit need the definition database, but Remove does not, so only these two
			// buttons follow its availability.
			buttonAdd.Enabled	= bCanOpenConnection;
			buttonEdit.Enabled	= bCanOpenConnection;

			/* Reconstitution de la ListBox.
			 */
			tListAnchorType		= new ArrayList();

			pListAnchor			= _pListAnchor;
			// The pointer must reference an object holding a string of comma-separated integer
			// codes; it is read once here and kept for the dialog's lifetime.
			strType				= (string)(*(object*)pListAnchor);
			charArray			= new char[1];
			charArray[0]		= ',';
			// At most 100 pieces are produced, and any text past the 99th comma stays in the last
			// piece. For example, "12,,7" gives "12", "" and "7".
			strStrList			= strType.Split(charArray, 100);
			myEnumerator		= strStrList.GetEnumerator();
			while(myEnumerator.MoveNext())
			{
				tmpStr	= (string)myEnumerator.Current;

                // Empty pieces are skipped, so an empty string or doubled and trailing commas add
                // no entries.
                if (tmpStr.Length != 0)
                {
				    // Every non-empty piece must be a plain integer.
				    nAnchorType		= System.Convert.ToInt32(tmpStr);

				    strItemName		= "";

				    /* On recupère le nom de l'item si possible.
				     */
				    if (bCanOpenConnection)
				    {
					    strItemName = DialogControllerAnchorsMain.SGetAnchorTypeName(nAnchorType);
				    }

				    msg = String.Format(" {0} : {1}", tmpStr, strItemName);

				    // This list and the ListBox items are filled in the same order, so an index in
				    // one refers to the same entry in the other. Remove and Edit rely on that.
				    tListAnchorType.Add(nAnchorType);
				    listBoxAnchorsType.Items.Add(msg);
                }
            }

            // The first entry is preselected so Edit and Remove work without a click first.
            if (tListAnchorType.Count != 0)
                listBoxAnchorsType.SelectedIndex = 0;
		}

		/// <summary>
		/// Nettoyage des ressources utilisées.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}
		private void buttonRemove_Click(object sender, System.EventArgs e)
		{
			int		ind;

			ind = listBoxAnchorsType.SelectedIndex;
			if (ind >= 0) 
			{
				tListAnchorType.RemoveAt(ind);
				listBoxAnchorsType.Items.RemoveAt(ind);
			}
		}

		private void buttonAdd_Click(object sender, System.EventArgs e)
		{
			DialogAnchorsDefinition		dlg;
			DialogResult				dlgRes;
			int							nCount;
			bool						bFound,
										bCanOpenConnection;
			string						strItemName;
			string						msg;
			dlg			= null;
			msg			= null;
			strItemName	= null;

			/* Teste si on peut utiliser ou bien non la base de definition des ancres.
			 */
			bCanOpenConnection	= DBControllerAnchorsDefinition.Instance().CanOpenDBConnection(true);
			buttonAdd.Enabled	= bCanOpenConnection;
			buttonEdit.Enabled	= bCanOpenConnection;
			if (bCanOpenConnection)
			{
				/* Ajout a la ListBox.
				 */
				dlg = new DialogAnchorsDefinition();
				dlgRes = dlg.ShowDialog();
				if (dlgRes == DialogResult.OK) 
				{

					/* Verifie si l'item n'est pas deja present !!!
					 */
					bFound		= false;
					// The loop stops at the first entry whose code equals the chosen one.
					for (nCount = 0; ((nCount < tListAnchorType.Count) && (bFound == false)); ++nCount) 
					{
						int	cmpItem;

						// Entries are boxed ints, so they are converted back before comparing.
						cmpItem		= System.Convert.ToInt32(tListAnchorType[nCount].ToString());
						bFound		= (cmpItem == dlg.GetItemIdSelected());
					}
				
					strItemName		= dlg.GetItemNameSelected();

					msg				= String.Format(" {0} : {1}", dlg.GetItemIdSelected(), strItemName);

					// A code that is already in the list is ignored without any message.
					if (bFound == false) 
					{
						listBoxAnchorsType.Items.Add(msg);
						tListAnchorType.Add(dlg.GetItemIdSelected());    
					}
				}
				dlg.Dispose();
			}
		}

		private void buttonEdit_Click(object sender, System.EventArgs e)
		{
			DialogAnchorsDefinition		dlg;
			DialogResult				dlgRes;
			int							nSelIndex;
			bool						bCanOpenConnection;
			string						strName;
			string						msg;
			dlg			= null;
			strName		= null;
			msg			= null;
			bCanOpenConnection	= DBControllerAnchorsDefinition.Instance().CanOpenDBConnection(true);
			buttonAdd.Enabled	= bCanOpenConnection;
			buttonEdit.Enabled	= bCanOpenConnection;

			if (bCanOpenConnection == false) 
			{
				return;
			}

			nSelIndex = listBoxAnchorsType.SelectedIndex;
			if (nSelIndex >= 0) 
			{
				int		nSelValue;
			
				// The list entry is used to preselect that code in the definition dialog.
				nSelValue = System.Convert.ToInt32(tListAnchorType[nSelIndex].ToString());
				dlg = new DialogAnchorsDefinition();
				dlg.SetItemIdSelected(nSelValue);
				dlgRes = dlg.ShowDialog();
				if (dlgRes == DialogResult.OK) 
				{
					strName = dlg.GetItemNameSelected();

					msg		= String.Format(" {0} : {1}", dlg.GetItemIdSelected(), strName);

					// The chosen code replaces the entry, so the list handed back follows the line.
					tListAnchorType[nSelIndex] = dlg.GetItemIdSelected();
					listBoxAnchorsType.Items[nSelIndex] = msg;
				}
				dlg.Dispose();
			}
		}

		private void listBoxAnchorsType_DoubleClick(object sender, System.EventArgs e)
		{
			// A double-click only edits while the database is reachable, the same rule as for the
			// Edit button.
			if (buttonEdit.Enabled)
			{
				buttonEdit_Click(sender, e);
			}
		}

		/// <summary>
		/// Ecrit la liste dans l'objet de l'hôte, sous la forme lue : codes séparés par des virgules.
		/// </summary>
		private unsafe void buttonOk_Click(object sender, System.EventArgs e)
		{
			string			strType;
			IEnumerator		myEnumerator;

			strType			= "";
			myEnumerator	= tListAnchorType.GetEnumerator();
			while(myEnumerator.MoveNext())
			{
				if (strType.Length != 0)
				{
					strType += ",";
				}
				strType += myEnumerator.Current.ToString();
			}
			*(object*)pListAnchor	= strType;

			Dispose(true);
		}

		private void buttonCancel_Click(object sender, System.EventArgs e)
		{
			Dispose(true);
		}

		private void DialogAnchorsList_Load(object sender, System.EventArgs e)
		{
		
		}

	}
}
