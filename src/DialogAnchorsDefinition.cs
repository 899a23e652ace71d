/*
 * Shows a window for browsing, searching and editing a hierarchy of anchor definitions, and for
 * previewing one definition's description, image and male and female attachment points. Every
 * query and change goes through a DialogControllerAnchorsDefinition, which hands back flat (id,
 * name, deprecated) triples; each tree node's Tag holds the integer id used to find that node
 * later. Selecting a node, in the tree or in the search list, makes it the controller's current
 * definition, and the preview, arrows and inheritance highlighting are then read back from the
 * controller. Moves by drag-and-drop, approval, deprecation and deletion are sent to the
 * controller after Yes/No prompts, and the privileged menu items follow the current user rights. A
 * database transaction is opened on load and closed on closing, and an application-wide message
 * filter maps Escape and Enter.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;

namespace MShapeGUI
{
	/// <summary>
	/// Summary description for DialogAnchorsDefinition.
	/// </summary>
	public partial class DialogAnchorsDefinition : System.Windows.Forms.Form, System.Windows.Forms.IMessageFilter
	{
		/// <summary>
		/// contextMenuExpert is shown over a node and contextMenuRoot over empty tree space;
		/// treeView_MouseUp and treeView_KeyUp choose between them.
		/// </summary>
		private System.Windows.Forms.ContextMenu contextMenuExpert;
		private System.Windows.Forms.ContextMenu contextMenuRoot;
		private System.Windows.Forms.MenuItem menuItemNew;
		private System.Windows.Forms.MenuItem menuItemEdit;
		private System.Windows.Forms.MenuItem menuItemDeprecate;
		private System.Windows.Forms.MenuItem menuItemApprove;
		private System.Windows.Forms.MenuItem menuItemNewRoot;
		private System.Windows.Forms.Button buttonOk;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Button buttonHelp;
		private System.Windows.Forms.StatusBar statusBarLogInformation;
		private System.Windows.Forms.MenuItem menuItemInheritColors;
		private System.Windows.Forms.MenuItem menuItemUpdate;
		private System.Windows.Forms.GroupBox groupBoxPreview;
		private System.Windows.Forms.TextBox textBoxImageName;
		private System.Windows.Forms.Label labelImageName;
		private System.Windows.Forms.Label labelDescription;
		private System.Windows.Forms.TextBox textBoxIdAnchorDefinition;
		private System.Windows.Forms.Label labelId;
		private System.Windows.Forms.TextBox textBoxTypeName;
		private System.Windows.Forms.Label labelName;
		private System.Windows.Forms.PictureBox pictureBoxMalePoint;
		private System.Windows.Forms.PictureBox pictureBoxFemalePoint;
		private System.Windows.Forms.Label labelFemale;
		private System.Windows.Forms.Label labelMale;
		private System.Windows.Forms.TextBox textBoxDescriptionType;
		private System.Windows.Forms.PictureBox pictureBoxPreviewImageType;
		private System.Windows.Forms.TreeView treeView;
		private System.Windows.Forms.ListView listViewSearch;
		private System.Windows.Forms.TextBox textBoxSearch;
		private System.Windows.Forms.Button buttonSearch;
		private System.Windows.Forms.Panel panelButton;
		private System.Windows.Forms.Panel panelSearchFill;
		private System.Windows.Forms.Panel panelSearchPanel;
		private System.Windows.Forms.Panel panelTreeSearch;
		private System.Windows.Forms.Panel panelSearch;
		private System.Windows.Forms.Panel panelPreviewAll;
		private System.Windows.Forms.Splitter splitterTreeSearch;
		private System.Windows.Forms.Splitter splitterTreePreview;
		private System.Windows.Forms.Panel panelPreviewImage;
		private System.Windows.Forms.Panel panelPreviewText;
		private System.Windows.Forms.ColumnHeader columnHeaderTypeName;
		private System.Windows.Forms.MenuItem menuItemSeparator;
		private System.Windows.Forms.MenuItem menuItemUpdateAll;
		private System.Windows.Forms.MenuItem menuItemMoveMode;
		private System.Windows.Forms.MenuItem menuItemSeparator2;
		private System.Windows.Forms.Splitter splitterPreview;
		private System.Windows.Forms.MenuItem menuItemHistory;
		private System.Windows.Forms.MenuItem menuItemDelete;
		private System.Windows.Forms.MenuItem menuItemShowDeprecated;
		private System.ComponentModel.IContainer components;

		//Protected Variables
		protected System.Drawing.Point  start_point_Male;
		/// <summary>
		/// The arrow start points, with start_point_Male, are recomputed in every paint so that
		/// they stay at the bottom of the preview, beneath each indicator box.
		/// </summary>
		protected System.Drawing.Point  start_point_Female;
		/// <summary>
		/// The male and female image points, scaled from image pixels into preview-box pixels by
		/// UpdateImagePreview; these are the arrow tips.
		/// </summary>
		protected System.Drawing.Point  picture_Male_point;
		protected System.Drawing.Point  picture_Female_point;

		protected bool bOpenSearch;
		/// <summary>
		/// Gates drag-and-drop moves in ItemDrag, DragOver and DragDrop; toggled by
		/// menuItemMoveMode.
		/// </summary>
		protected bool bModeMove;
		/// <summary>
		/// Decides whether deprecated definitions appear in the tree and in the search list;
		/// UpdatePopupMenu also sets it to match the user rights.
		/// </summary>
		protected bool bModeShowDeprecated;
		/// <summary>
		/// When true, every edit of the search text reruns the search at once.
		/// </summary>
		protected bool bAutoSearch;
		/// <summary>
		/// Each flag is true only while the current image defines that point; it controls arrow
		/// drawing, the indicator colour and the left/right crossing test.
		/// </summary>
		protected bool boktakePaintlineFemale;
		protected bool boktakePaintlineMale;

		/// <summary>
		/// One slot per _inheritNode part, holding the ancestor tree node highlighted for that
		/// part, or null; ResetInheritColors restores and clears the slots.
		/// </summary>
		protected System.Collections.ArrayList inheritNodeArray;
		/// <summary>
		/// The four preview labels in _inheritNode order, coloured to show which ancestor supplies
		/// each part.
		/// </summary>
		protected System.Collections.ArrayList inheritpictureBoxArray;
		/// <summary>
		/// Indexed by _num_color; the entries from num_color_start_inherit onward are the
		/// per-ancestor highlight colours.
		/// </summary>
		protected System.Drawing.Color[] inheritColorArray;

		/// <summary>
		/// Indexes into inheritColorArray for the arrow colours: blue by default, or the ancestor's
		/// colour when a point is inherited and highlighting is on.
		/// </summary>
		protected int DrawLineColorMale;
		protected int DrawLineColorFemale;
		/// <summary>
		/// Toggled by the inherit-colours menu item; while true, each preview refresh also
		/// highlights where the parts come from.
		/// </summary>
		protected bool bshowInheritColors;

		/// <summary>
		/// Set through SetItemIdSelected before the form loads; a value above 0 makes the load
		/// handler open the tree path to that id and select it.
		/// </summary>
		protected int FirstIdToSelect;
		
		/// <summary>
		/// Aliases for whichever male or female label and box currently sit on the left or right,
		/// reassigned by UpdateLeftRightMaleFemale after each swap.
		/// </summary>
		protected System.Windows.Forms.Label		labelLeft;
		protected System.Windows.Forms.Label		labelRight;
		protected System.Windows.Forms.PictureBox	pictureBoxLeft;
		protected System.Windows.Forms.PictureBox	pictureBoxRight;
		/// <summary>
		/// Records the current layout; InvertLeftRight flips it together with the controls'
		/// positions.
		/// </summary>
		protected bool								bMaleOnLeft;

		/// <summary>
		/// Holds data access, the current definition, the user rights and the localized texts; the
		/// form keeps no anchor data of its own beyond node ids.
		/// </summary>
		protected DialogControllerAnchorsDefinition anchorsDC;

		//Constructor
		public DialogAnchorsDefinition()
		{
			int numi;

			// The filter is registered for the whole application, so it sees messages for every
			// window; PreFilterMessage acts only on windows inside this form, and Dispose removes
			// the filter again.
			anchorsDC = new DialogControllerAnchorsDefinition();
			//To Preprocess All Events
			System.Windows.Forms.Application.AddMessageFilter(this);
			InitializeComponent();
			
			bOpenSearch =						false;
			boktakePaintlineFemale =			false;
			boktakePaintlineMale =				false;

			// Keeps the selected node and search hit highlighted after focus moves, so the user
			// can see which definition the preview shows.
			treeView.HideSelection =			false;
			listViewSearch.HideSelection =		false;
			// With OneClick a single click raises ItemActivate, which opens the definition in the
			// tree.
			listViewSearch.Activation =			System.Windows.Forms.ItemActivation.OneClick;

			bshowInheritColors =				false;
			bAutoSearch =						false;
			bModeMove =							false;
			bModeShowDeprecated =				false;

			//Init HighLight Nodes
			inheritNodeArray = new System.Collections.ArrayList();
			// Pre-fills one null slot per part (NodeEnd is 4), so indexes 0 to 3 can be assigned
			// directly later.
			for(numi=0;numi < (int)_inheritNode.NodeEnd;numi++)
				inheritNodeArray.Add(null);

			// Gives eight slots: four fixed colours at 0 to 3 and four ancestor colours at 4 to 7.
			// Four are enough because the four parts can come from at most four different
			// ancestors.
			inheritColorArray = new Color[(int)_num_color.num_color_start_inherit + (int)_num_color.num_color_start_inherit];
			inheritColorArray[(int)_num_color.num_color_no_inherit] = System.Drawing.SystemColors.Control;
			inheritColorArray[(int)_num_color.num_color_no_inherit_tree] = System.Drawing.SystemColors.ControlLightLight;
			inheritColorArray[(int)_num_color.num_color_drawline] = System.Drawing.Color.Blue;
			inheritColorArray[(int)_num_color.num_color_drawpicturebox] = System.Drawing.SystemColors.Control;
			inheritColorArray[(int)_num_color.num_color_start_inherit] = System.Drawing.Color.Cyan;
			inheritColorArray[(int)_num_color.num_color_start_inherit+1] = System.Drawing.Color.Ivory;
			inheritColorArray[(int)_num_color.num_color_start_inherit+2] = System.Drawing.Color.Azure;
			inheritColorArray[(int)_num_color.num_color_start_inherit+3] = System.Drawing.Color.Beige;

			DrawLineColorMale =					(int)_num_color.num_color_drawline;
			DrawLineColorFemale =				(int)_num_color.num_color_drawline;

			// Added in _inheritNode order (description, image, male, female), so one index
			// addresses a part's label, its highlighted node and its inherited id.
			inheritpictureBoxArray = new ArrayList();
			inheritpictureBoxArray.Add(labelDescription);
			inheritpictureBoxArray.Add(labelImageName);
			inheritpictureBoxArray.Add(labelMale);
			inheritpictureBoxArray.Add(labelFemale);

			// Both resets need the arrays built above; they put the labels and indicator boxes in
			// their neutral colours before anything is selected.
			ResetInheritColors();
			ResetPointsPictureColors();
			FirstIdToSelect =					0;

			// Reads the layout from the designer positions, so the left/right aliases match the
			// box that is actually on the left.
			bMaleOnLeft = pictureBoxMalePoint.Left < pictureBoxFemalePoint.Left ? true : false;
			UpdateLeftRightMaleFemale();
		}

		/// <summary>
		/// Removes the message filter first, so no further key messages reach this form once
		/// disposal begins.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			//Remove Events Preprocess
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

		#region events handling for treeView, changing preview
		/// <summary>
		/// Refreshes the node's children and grandchildren so expand glyphs are right, then makes
		/// the node current and redraws the preview. This also runs when code sets SelectedNode,
		/// for example while dragging over the tree.
		/// </summary>
		private void treeView_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			System.Windows.Forms.TreeNode TreeNodeLocal = null;

			TreeNodeLocal = treeView.SelectedNode;
			Convert.ToInt32(TreeNodeLocal.Tag.ToString());

			UpdateOneLevelChildNode(TreeNodeLocal);
			UpdatePreview(TreeNodeLocal);
		}

		private void treeView_AfterExpand(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			System.Windows.Forms.TreeNode	TreeNodeLocal = null;

			// Expansions reported with TreeViewAction.Unknown are skipped; any other expansion
			// loads one level ahead under the expanded node, so its newly visible children show
			// correct glyphs.
			if (e.Action != TreeViewAction.Unknown)
			{
				TreeNodeLocal = e.Node;
				UpdateOneLevelChildNode(TreeNodeLocal);
			}
		}

		private void treeView_Click(object sender, System.EventArgs e)
		{
			System.Windows.Forms.TreeNode TreeNodeLocal = null;

			TreeNodeLocal = treeView.SelectedNode;
		}

		private void treeView_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			System.Windows.Forms.TreeNode TreeNodeLocal = null;

			// A right-click first selects the node under the cursor so the menu commands act on
			// it; a click on empty space clears the selection and shows the root menu.
			if (e.Button == MouseButtons.Right)
			{
				TreeNodeLocal = treeView.GetNodeAt(e.X, e.Y);
				treeView.SelectedNode = TreeNodeLocal;
				System.Drawing.Point p = new Point(e.X, e.Y);
				
				if(TreeNodeLocal != null)
					contextMenuExpert.Show( treeView, p );
				else
					contextMenuRoot.Show( treeView, p );
			}
		}

		private void treeView_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			System.Windows.Forms.TreeNode TreeNodeLocal = null;
			
			// The Apps key opens the same menus from the keyboard, anchored at the bottom-left of
			// the selected node or at the tree's top-left corner.
			if (e.KeyCode == Keys.Apps)
			{
				TreeNodeLocal = treeView.SelectedNode;
				if(TreeNodeLocal != null)
				{
					System.Drawing.Rectangle bounds = treeView.SelectedNode.Bounds;
					Point p = new Point(bounds.Left, bounds.Bottom);

					contextMenuExpert.Show( treeView, p );
				}
				else
				{
					System.Drawing.Rectangle bounds = treeView.Bounds;
					Point p = new Point(bounds.Left, bounds.Top);

					contextMenuRoot.Show( treeView, p );
				}
			}
		}
		#endregion

		#region functions for handling treeNodes
		/// <summary>
		/// Clears and rebuilds the top level, then fills each top-level node either to full depth
		/// and expands everything (recursive) or one level ahead, expanding only that node;
		/// BeginUpdate and EndUpdate batch the redraws.
		/// </summary>
		private void PopulateTree(bool recursive)
		{
			System.Int32 i;
			System.Windows.Forms.TreeNode localNode = null;

			treeView.BeginUpdate();
			treeView.Nodes.Clear();

			// The node objects.
			GetRootChildNodes(treeView.Nodes);
			System.Int32 Count = treeView.Nodes.Count;
			for(i = 0; i < Count; i++)
			{
				localNode = treeView.Nodes[i];
				if(recursive == true)
				{
					UpdateRecursiveChildNode(localNode);
					treeView.ExpandAll();
				}
				else
				{
					UpdateOneLevelChildNode(localNode);
					localNode.Expand();
				}
			}
			treeView.EndUpdate();
		}

		/// <summary>
		/// Puts the children of each root anchor at the tree's top level, not the roots themselves;
		/// UpdateTreePath matches this by skipping path element 0. Controller lists are flat
		/// triples, so the loops step by 3: [3,"A",0, 8,"B",1] yields node 3, plus node 8 only in
		/// show-deprecated mode. Deprecated nodes are checked and orange.
		/// </summary>
		private void GetRootChildNodes(System.Windows.Forms.TreeNodeCollection _NodeRootCollection)
		{
			System.Windows.Forms.TreeNode childnode = null;
			int	k;
			int	numi;
			System.Collections.ArrayList	arrayListChildren = null;
			System.Collections.ArrayList	arrayListRoot = null;
			System.Int32	numidata;
			System.String	strname = null;
			System.Int32	numdeprecated;

			strname =							null;
			arrayListChildren =					null;
			childnode =							null;
			arrayListRoot = anchorsDC.GetRootChildAnchors();

			strname = anchorsDC.GetResourceText("IDS_NONE");
			for(k = 0; k < arrayListRoot.Count; k+=3)
			{
				numidata = Convert.ToInt32(arrayListRoot[k].ToString());
				strname = arrayListRoot[k+1].ToString();
				numdeprecated = Convert.ToInt32(arrayListRoot[k+2].ToString());

				arrayListChildren = anchorsDC.GetChildAnchors(numidata);
				for(numi = 0; numi < arrayListChildren.Count; numi+=3)
				{
					numidata = Convert.ToInt32(arrayListChildren[numi].ToString());
					strname = arrayListChildren[numi+1].ToString();
					numdeprecated = Convert.ToInt32(arrayListChildren[numi+2].ToString());

					childnode = null;
					if(numdeprecated != 0)
					{
						if(bModeShowDeprecated == true)
						{
							childnode = new System.Windows.Forms.TreeNode(strname);
							childnode.Checked = true;
							childnode.ForeColor = System.Drawing.Color.Orange;
						}
					}
					else
					{
						childnode = new System.Windows.Forms.TreeNode(strname);
					}
					if(childnode != null)
					{
						childnode.Tag = numidata;
						AddRootChildNodes(childnode);
					}
				}
			}
		}

		/// <summary>
		/// Reconciles one node's direct children with the controller's list. Unknown ids are added,
		/// existing children are renamed and restyled, and any child missing from the kept list is
		/// removed. Example in hide-deprecated mode: the list is [5,"A",0, 7,"B",1] and the
		/// children are 7 and 9; 5 is added, 7 is restyled orange but not kept, so 7 and 9 are
		/// removed.
		/// </summary>
		private void UpdateChildNodes(System.Windows.Forms.TreeNode pTreeNodeLocalRoot)
		{
			int	numi;
			System.Windows.Forms.TreeNode	childnode = null;
			System.Collections.ArrayList	arrayListupdate = null;
			System.Collections.ArrayList	arrayListToDelete = null;
			System.String	strname = null;
			System.Collections.ArrayList	arrayListChildren = null;
			System.Int32	numidata;
			System.Windows.Forms.TreeNode	childnode3;
			System.Windows.Forms.TreeNode	childnode2 = null;
			int				numchildren;
			bool			bfind;
			int				numii, numi2;
			System.Windows.Forms.TreeNode	childnode4 = null;
			System.String	ptrLocalRoot = null;
			System.Int32	numdeprecated;

			ptrLocalRoot =						null;
			arrayListChildren =					null;
			arrayListupdate =					null;
			strname =							null;
			childnode2 =						null;
			childnode =							null;
			arrayListToDelete =					null;
			childnode4=							null;
			childnode3=							null;

			ptrLocalRoot = pTreeNodeLocalRoot.Tag.ToString();
			numidata = Convert.ToInt32(ptrLocalRoot);
			arrayListChildren = anchorsDC.GetChildAnchors(numidata);

			arrayListupdate = new ArrayList();

			numdeprecated = 0;
			strname = anchorsDC.GetResourceText("IDS_NONE");
			for(numi = 0; numi < arrayListChildren.Count; numi+=3)
			{
				numidata = Convert.ToInt32(arrayListChildren[numi].ToString());
				strname = arrayListChildren[numi+1].ToString();
				numdeprecated = Convert.ToInt32(arrayListChildren[numi+2].ToString());
				// Matches only among the direct children (recursive false), because ids are looked
				// up per parent.
				childnode2 = GetTreeNodeByData(pTreeNodeLocalRoot.Nodes, numidata, false);
				if(childnode2 == null)
				{
					childnode = null;
					if(numdeprecated != 0)
					{
						if(bModeShowDeprecated)
						{
							childnode = new System.Windows.Forms.TreeNode(strname);
							childnode.Checked = true;
							childnode.ForeColor = System.Drawing.Color.Orange;
						}
					}
					else
					{
						childnode = new System.Windows.Forms.TreeNode(strname);
					}
					if(childnode != null)
					{
						childnode.Tag = numidata;
						arrayListupdate.Add(childnode);
						AddChildNode(pTreeNodeLocalRoot, childnode);
					}
				}
				else
				{
					// An existing child is kept unless it is deprecated and deprecated entries are
					// hidden; its checked state and colour follow the flag either way.
					childnode2.Text = strname;
					if(numdeprecated != 0)
					{
						childnode2.Checked = true;
						childnode2.ForeColor = System.Drawing.Color.Orange;
						if(bModeShowDeprecated)
						{
							arrayListupdate.Add(childnode2);
						}
					}
					else
					{
						childnode2.Checked = false;
						childnode2.ForeColor = System.Drawing.Color.Black;
						arrayListupdate.Add(childnode2);
					}
				}
			}
			
			// A second pass collects the children to drop instead of removing them while indexing
			// pTreeNodeLocalRoot.Nodes, so the index-based loop sees a stable collection.
			arrayListToDelete = new ArrayList();

			numchildren = pTreeNodeLocalRoot.Nodes.Count;
			for(numi = 0; numi < numchildren; numi++)
			{
				childnode4 = pTreeNodeLocalRoot.Nodes[numi];
				bfind = false;
				numidata = Convert.ToInt32(childnode4.Tag.ToString());
				for(numii = 0; numii < arrayListupdate.Count && bfind == false; numii ++)
				{
					childnode3 = (System.Windows.Forms.TreeNode)arrayListupdate[numii];
					if(childnode3 != null)
					{
						numi2 = Convert.ToInt32(childnode3.Tag.ToString());
						if(numidata == numi2)
							bfind = true;
					}
				}
				if(!bfind)
				{
					arrayListToDelete.Add(childnode4);
				}
			}
			//Empty ArrayList
			for(numii = 0; numii < arrayListupdate.Count; numii ++)
				arrayListupdate[numii] = null;

			for(numii = 0; numii < arrayListToDelete.Count; numii ++)
			{
				childnode3 = (System.Windows.Forms.TreeNode)arrayListToDelete[numii];
				if(childnode3 != null)
				{
					// Clears the dropped node's own subtree before detaching it from the parent.
					childnode3.Nodes.Clear();
					pTreeNodeLocalRoot.Nodes.Remove(childnode3);
				}
				arrayListToDelete[numii] = null;
			}
		}
 
		/// <summary>
		/// Refreshes the node's children and then each child's children, two levels in all, so
		/// every child that has descendants gets an expand glyph without the whole subtree being
		/// loaded.
		/// </summary>
		private void UpdateOneLevelChildNode(System.Windows.Forms.TreeNode pTreeNodeLocalRoot)
		{
			System.Windows.Forms.TreeNode childNode = null;

			UpdateChildNodes(pTreeNodeLocalRoot);
			childNode = pTreeNodeLocalRoot.FirstNode;
			while(childNode != null)
			{
				UpdateChildNodes(childNode);
				childNode = childNode.NextNode;
			}
		}

		/// <summary>
		/// Refreshes the whole subtree depth-first, with one controller query per node; used after
		/// changes that can affect descendants.
		/// </summary>
		private void UpdateRecursiveChildNode(System.Windows.Forms.TreeNode pTreeNodeLocalRoot)
		{
			System.Windows.Forms.TreeNode childNode = null;
		
			UpdateChildNodes(pTreeNodeLocalRoot);
			childNode = pTreeNodeLocalRoot.FirstNode;
			while(childNode != null)
			{
				UpdateRecursiveChildNode(childNode);
				childNode = childNode.NextNode;
			}
		}

		private void AddRootChildNodes(System.Windows.Forms.TreeNode pTreeNodeLocalRoot)
		{
			if(treeView != null)
				if(treeView.Nodes != null)
					treeView.Nodes.Add(pTreeNodeLocalRoot);
		}

		private void AddChildNode(System.Windows.Forms.TreeNode pTreeNodeLocalRoot, System.Windows.Forms.TreeNode pTreeNodeLocalToAdd)
		{
			if(pTreeNodeLocalRoot != null)
				if(pTreeNodeLocalRoot.Nodes != null)
					if(pTreeNodeLocalToAdd != null)
						pTreeNodeLocalRoot.Nodes.Add(pTreeNodeLocalToAdd);
		}

		/// <summary>
		/// Checks the ids at this level first, then (when recursive) searches each child's subtree
		/// in turn, depth-first; the first match wins. A null collection or no match returns null.
		/// Every Tag must convert to an integer.
		/// </summary>
		private System.Windows.Forms.TreeNode GetTreeNodeByData(TreeNodeCollection NodeRootCollection, int numdata, bool recursive)
		{
			System.Windows.Forms.TreeNode	retNode = null;
			System.Int32	nodenum;
			int	i;
			System.Windows.Forms.TreeNode	childNode = null;
			System.Int32	numCollection;
			System.Windows.Forms.TreeNode	localNode = null;
			string			displayStr = null;

			localNode = null;
			retNode = null;
			if(NodeRootCollection != null)
			{
				numCollection = NodeRootCollection.Count;
				for(i = 0; i < numCollection && retNode == null; i ++)
				{
					localNode = NodeRootCollection[i];
					if(localNode != null)
					{
						displayStr = localNode.Tag.ToString();
						nodenum = System.Convert.ToInt32(displayStr);
						if(numdata == nodenum)
							retNode = localNode;
					}
				}
				if(retNode == null)
					if(recursive == true)
						for(nodenum = 0; nodenum < numCollection && retNode == null; nodenum ++)
						{
							childNode = NodeRootCollection[nodenum];
							retNode = GetTreeNodeByData(childNode.Nodes, numdata, recursive);
						}
			}
			return retNode;
		}

		/// <summary>
		/// Walks up from the child's parent to the top and returns the first ancestor whose id
		/// equals numdata. The child itself is not tested, and the result is null when no ancestor
		/// matches or child is null; it locates the ancestor that supplies an inherited part.
		/// </summary>
		private System.Windows.Forms.TreeNode GetTreeNodeByDataToRoot(System.Windows.Forms.TreeNode child, int numdata)
		{
			System.Windows.Forms.TreeNode	parentNode = null;
			System.Windows.Forms.TreeNode	retNode = null;
			
			parentNode = null;
			retNode = null;
			if(child != null)
			{
				parentNode = child.Parent;
				if(parentNode != null)
				{
					if (System.Convert.ToInt32(parentNode.Tag.ToString()) == numdata)
					{
						retNode = parentNode;
					}
					else
					{
						return GetTreeNodeByDataToRoot(parentNode, numdata);
					}
				}
			}
			return retNode;
		}
		
		/// <summary>
		/// Searches from the tree's top-level collection; an empty tree returns null.
		/// </summary>
		private System.Windows.Forms.TreeNode GetTreeNodeByDataFromRoot(int numdata, bool recursive)
		{
			System.Int32	numi;
			System.Windows.Forms.TreeNode	childNode = null;
			System.Windows.Forms.TreeNodeCollection	nodecollection = null;
			
			nodecollection = treeView.Nodes;
			childNode = null;
			for(numi = 0; numi < nodecollection.Count; numi++)
			{
				childNode = GetTreeNodeByData(nodecollection, numdata, recursive);
			}
			return childNode;
		}

		/// <summary>
		/// Opens the tree along the controller's id path to IdNode and returns the node for the
		/// last id, or null. Element 0 is the root anchor, which is not in the tree, so the walk
		/// starts at 1. For the path [1, 10, 42], node 10 is found at the top level, refreshed and
		/// expanded, then 42 is found among its children and returned.
		/// </summary>
		private System.Windows.Forms.TreeNode UpdateTreePath(int IdNode)
		{
			System.Windows.Forms.TreeNode	localNode = null;
			System.Collections.ArrayList	arrayListSplit = null;
			System.Int32	numi;
			System.Int32	numtag;
			System.Windows.Forms.TreeNodeCollection	localNodeCollection = null;
			
			localNode = null;
			arrayListSplit = anchorsDC.GetTreePathFromRootToNode(IdNode, false, true);
			if(arrayListSplit.Count > 1)
			{
				localNode = GetTreeNodeByDataFromRoot(Convert.ToInt32(arrayListSplit[1].ToString()), false);
				if(localNode != null)
				{
					localNodeCollection = treeView.Nodes;
					UpdateOneLevelChildNode(localNode);
					for(numi = 1; numi < arrayListSplit.Count; numi++)
					{
						numtag = Convert.ToInt32(arrayListSplit[numi].ToString());
						// Each step searches only the collection reached so far; if an id is
						// missing, the next id is searched in the same collection.
						localNode = GetTreeNodeByData(localNodeCollection, numtag, false);
						if(localNode != null)
						{
							UpdateOneLevelChildNode(localNode);
							localNode.Expand();
							localNodeCollection = localNode.Nodes;
						}
					}
				}
			}
			return localNode;
		}

		/// <summary>
		/// Returns false only when CheckAnchorDefinitionId reports -1 and a node with that id is
		/// found in the tree; that node is then selected. In every other case it returns true, and
		/// the callers abort only on false.
		/// </summary>
		private bool isExistingAnchor(int num_id)
		{
			System.Windows.Forms.TreeNode	localNode = null;
			System.Int32	num_id_new;
			System.Boolean	retbool = true;

			num_id_new = anchorsDC.CheckAnchorDefinitionId(num_id);
			if(num_id_new == -1)
			{
				if (num_id != num_id_new)
				{
					localNode = GetTreeNodeByDataFromRoot(num_id, true);
					if (localNode != null)
					{
						treeView.SelectedNode = localNode;
						retbool = false;
					}
				}
			}
			return retbool;
		}

		#endregion

		#region events handling for drag treeView, copying nodes
		private void treeView_ItemDrag(object sender, System.Windows.Forms.ItemDragEventArgs e)
		{
			System.Int32	num_id;
			System.Windows.Forms.TreeNode	node_local = null;
			// Drags start only in move mode with the left button, and only for a node that passes
			// isExistingAnchor.
			if(bModeMove && e.Button == MouseButtons.Left)
			{
				node_local = e.Item as TreeNode;
				num_id = Convert.ToInt32(node_local.Tag.ToString());
				if (isExistingAnchor(num_id))
					DoDragDrop(e.Item, DragDropEffects.Move);
			}
		}
		
		private void treeView_DragDrop(System.Object sender, System.Windows.Forms.DragEventArgs e)
		{
			System.Windows.Forms.TreeNode	sourceNode = null, targetNode = null;
			sourceNode = null;
			int sourceid;
			int targetid;
			int	num_nbmove = 0;
			bool	ok = true;
			string	stringwarningmessage = null;
			
			if(bModeMove)
			{
				// Conversion des coordonnées écran en coordonnées treeview
				// Convert Client position to Treeview Client position
				System.Drawing.Point localpoint = new Point(e.X, e.Y);
				System.Drawing.Point cp = treeView.PointToClient(localpoint);

				// Récupération du node cible
				// Recovery of target node
				targetNode = treeView.GetNodeAt(cp);
				// Récupération de la source du node
				// Recovery of source of node
				sourceNode = (TreeNode)(e.Data.GetData(typeof(TreeNode)));

				// Refuses a drop with no target, onto itself, into its own subtree, or onto its
				// current parent, which would move nothing.
				bool bloc_containsNodeEachOther = targetNode == null || sourceNode == null || sourceNode.Equals(targetNode) || ContainsNodeRecursive(sourceNode, targetNode) || ContainsNodeEachOther(sourceNode, targetNode);
				
				if(!bloc_containsNodeEachOther)
				{
					if( e.Effect == DragDropEffects.Move)
					{
						sourceid = Convert.ToInt32(sourceNode.Tag.ToString());
						targetid = Convert.ToInt32(targetNode.Tag.ToString());
						if(!isExistingAnchor(sourceid))
						{
							return;	
						}
						if(!isExistingAnchor(targetid))
						{
							return;	
						}
						// The warnings are chained: when points would be suppressed the prompt
						// shows their count; otherwise a changed image is asked about. Only when
						// the user has not refused is a changed description asked about. Any No
						// cancels the move.
						num_nbmove = anchorsDC.IfMoveAnchorDefinitionPointSupress(sourceid, targetid);
						ok = true;
						if(num_nbmove > 0)
						{
							stringwarningmessage = String.Format(anchorsDC.GetResourceText("IDS_WARNING_MOVE_POINTS"), num_nbmove);
							ok = System.Windows.Forms.MessageBox.Show(stringwarningmessage,
								anchorsDC.GetResourceText("IDS_WARNING_MESSAGEBOX"),
								System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes ? true : false;
						}
						else
						{
							num_nbmove = anchorsDC.IfMoveAnchorDefinitionImageChanged(sourceid, targetid);
							if(num_nbmove > 0)
							{
								ok = System.Windows.Forms.MessageBox.Show(anchorsDC.GetResourceText("IDS_WARNING_MOVE_IMAGE"),
									anchorsDC.GetResourceText("IDS_WARNING_MESSAGEBOX"),
									System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes ? true : false;
							}
						}
						if(ok)
						{
							num_nbmove = anchorsDC.IfMoveAnchorDefinitionDescriptionChanged(sourceid, targetid);
							if(num_nbmove > 0)
							{
								ok = System.Windows.Forms.MessageBox.Show(anchorsDC.GetResourceText("IDS_WARNING_MOVE_DESCRIPTION"),
									anchorsDC.GetResourceText("IDS_WARNING_MESSAGEBOX"),
									System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes ? true : false;
							}
						}
						if(ok)
						{
							// The controller is updated first and the tree node moved after, so
							// the tree changes only when the move is accepted.
							anchorsDC.MoveAnchorDefinition(sourceid, targetid);
							sourceNode.Remove();
							targetNode.Nodes.Add(sourceNode);
						}
					}
					// The target is expanded even when the effect is not Move or the user refused.
					targetNode.Expand();
				}
			}
		}
		
		private void treeView_DragEnter(System.Object sender, System.Windows.Forms.DragEventArgs e)
		{
			// Accepts whatever effect the source allows; DragDrop checks that it is Move.
			e.Effect = e.AllowedEffect;
		}

		private void treeView_DragLeave(object sender, System.EventArgs e)
		{
		}
		
		private void treeView_DragOver(System.Object sender, System.Windows.Forms.DragEventArgs e)
		{
			if(bModeMove)
			{
				// Conversion des coordonnées écran en coordonnées treeview
				// Convert Client position to Treeview Client position
				System.Drawing.Point localpoint = new Point(e.X, e.Y);
				System.Drawing.Point cp = treeView.PointToClient(localpoint);
		
				// Récupération du node cible
				// Recovery of target node
				treeView.SelectedNode = treeView.GetNodeAt(cp);
			}
		}

		/// <summary>
		/// True when either node is the direct parent of the other.
		/// </summary>
		private bool ContainsNodeEachOther(TreeNode node1, TreeNode node2)
		{
			return node1.Equals(node2.Parent) || node2.Equals(node1.Parent);
		}

		/// <summary>
		/// True when node1 is an ancestor of node2 at any depth; it walks node2's parents until it
		/// reaches the top.
		/// </summary>
		private bool ContainsNodeRecursive(TreeNode node1, TreeNode node2)
		{
			if (node2.Parent == null) 
			{
				return false;
			}
			if (node2.Parent.Equals(node1)) 
			{
				return true;
			}
			else
			{
				return ContainsNodeRecursive(node1, node2.Parent);
			}
		}
		#endregion

		#region events handling for searching, selecting node from search
		private void textBoxSearch_TextChanged(object sender, System.EventArgs e)
		{
			// Each keystroke reruns the search only when auto-search is on.
			if(bAutoSearch)
				buttonSearch_Click(sender, e);
		}

		private void textBoxSearch_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return)
			{
				buttonSearch_Click(sender, e);
			}
		}

		/// <summary>
		/// Acts on the first selected item only. Ids above 0 are opened in the tree through
		/// UpdateTreePath, selected and previewed; the loop stops at that first item whatever its
		/// id.
		/// </summary>
		private void listViewSearch_ItemActivate(object sender, System.EventArgs e)
		{
			System.Windows.Forms.TreeNode localNode = null;
			System.Int32	numi;
			System.Windows.Forms.ListViewItem		listViewItem = null;
			System.Windows.Forms.ListView.ListViewItemCollection	listViewCollection = null;
			
			listViewItem = null;
			localNode = null;
			listViewCollection = listViewSearch.Items;
			for(numi=0;numi < listViewCollection.Count;numi++)
			{
				listViewItem = listViewCollection[numi];
				if(listViewItem.Selected == true)
				{
					System.Int32 num_id = Convert.ToInt32(listViewItem.Tag.ToString());
					if(num_id > 0)
					{
						localNode = UpdateTreePath(num_id);
						if(localNode != null)
						{
							localNode.EnsureVisible();
							treeView.SelectedNode = localNode;
							UpdatePreview(localNode);
						}
					}
					break;
				}
			}
		}

		private void listViewSearch_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Selection changes reuse the activation path, so keyboard moves in the list also open
			// the definition.
			listViewSearch_ItemActivate(sender, e);
		}

		private void buttonSearch_Click(object sender, System.EventArgs e)
		{
			System.Collections.ArrayList	arrayListFound = null;
			System.Windows.Forms.ListViewItem	listViewItem = null;
			System.Int32	k;
			System.Int32	numidata;
			System.Int32	numdeprecated;
			System.String	strname = null;

			// The list is always cleared; an empty search text leaves it empty without querying
			// the controller.
			listViewSearch.BeginUpdate();
			listViewSearch.Items.Clear();
			if(textBoxSearch.Text.Length > 0)
			{
				arrayListFound = anchorsDC.SearchAnchors(textBoxSearch.Text);
				// Results are flat triples like the tree lists, so k steps by 3; the ids go into
				// Tag for listViewSearch_ItemActivate.
				for(k = 0; k < arrayListFound.Count; k+=3)
				{
					numidata = Convert.ToInt32(arrayListFound[k].ToString());
					strname = arrayListFound[k+1].ToString();
					numdeprecated = Convert.ToInt32(arrayListFound[k+2].ToString());
					// Deprecated definitions are listed only while they are shown in the tree.
					if(numdeprecated == 0 || bModeShowDeprecated)
					{
						listViewItem = new System.Windows.Forms.ListViewItem(strname);
						listViewItem.Tag = numidata;
						if(numdeprecated != 0)
							listViewItem.ForeColor = System.Drawing.Color.Orange;
						listViewSearch.Items.Add(listViewItem);
					}
				}
			}
			listViewSearch.EndUpdate();
		}
		#endregion

		#region events handling for updating treenodes
		/// <summary>
		/// Rebuilds the whole subtree of the selected node from the controller and redraws its
		/// preview, after the existence check.
		/// </summary>
		private void menuItemUpdate_Click(object sender, System.EventArgs e)
		{
			System.Windows.Forms.TreeNode localNode = null;
			System.Int32 num_id;

			localNode = treeView.SelectedNode;
			if(localNode != null)
			{
				num_id = Convert.ToInt32(localNode.Tag.ToString());
				if (isExistingAnchor(num_id))
				{
					UpdateRecursiveChildNode(localNode);
					UpdatePreview(localNode);
				}
			}
		}

		private void menuItemUpdateAll_Click(object sender, System.EventArgs e)
		{
			// Discards the tree and rebuilds it one level ahead; expanded branches are not
			// restored.
			PopulateTree(false);
		}

		private void menuItemNew_Click(object sender, System.EventArgs e)
		{
			ShowAnchorDefinitionEditDialog(_EditType.EDIT_NEW);
		}

		private void menuItemNewRoot_Click(object sender, System.EventArgs e)
		{
			ShowAnchorDefinitionEditDialog(_EditType.EDIT_NEWROOT);
		}

		private void menuItemEdit_Click(object sender, System.EventArgs e)
		{
			ShowAnchorDefinitionEditDialog(_EditType.EDIT_EDIT);
		}
		
		/// <summary>
		/// Turning highlighting off restores the neutral colours; turning it on uses the
		/// controller's current definition, which the last UpdatePreview set.
		/// </summary>
		private void menuItemInheritColors_Click(object sender, System.EventArgs e)
		{
			System.Windows.Forms.TreeNode localNode = null;

			bshowInheritColors = !bshowInheritColors;
			menuItemInheritColors.Checked = bshowInheritColors;
			if(!bshowInheritColors)
			{
				ResetInheritColors();
			}
			else
			{
				localNode = treeView.SelectedNode;
				UpdatePreviewInheritColors(localNode);
			}
		}

		private void menuItemMoveMode_Click(object sender, System.EventArgs e)
		{
			bModeMove = !bModeMove;
			// Only flips the mode; ItemDrag, DragOver and DragDrop read it on each event.
			menuItemMoveMode.Checked = bModeMove;
		}

		private void menuItemApprove_Click(object sender, System.EventArgs e)
		{
			System.Windows.Forms.TreeNode localNode = null;
			System.Int32	num_id;
			System.Boolean	okapprove;

			localNode = treeView.SelectedNode;
			if(localNode != null)
			{
				num_id = Convert.ToInt32(localNode.Tag.ToString());
				if (isExistingAnchor(num_id))
				{
					okapprove = false;
					// The prompt wording differs when the node has children, since the change
					// applies to them as well.
					if (localNode.Nodes.Count > 0)
						okapprove = System.Windows.Forms.MessageBox.Show(anchorsDC.GetResourceText("IDS_WARNING_APPROVE_RECURSIVE"),
							 anchorsDC.GetResourceText("IDS_WARNING_MESSAGEBOX"),
							 System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes ? true : false;
					else
						okapprove = System.Windows.Forms.MessageBox.Show(anchorsDC.GetResourceText("IDS_WARNING_APPROVE"),
							 anchorsDC.GetResourceText("IDS_WARNING_MESSAGEBOX"),
							 System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes ? true : false;
					// After approval the node shows as active again and its subtree is reloaded.
					// The selection stays on it in show-deprecated mode and otherwise moves to its
					// parent, which is null for a top-level node.
					if (okapprove)
					{
						anchorsDC.ApproveAnchorDefinition(num_id);
						localNode.Checked = false;
						localNode.ForeColor = System.Drawing.Color.Black;
						UpdateRecursiveChildNode(localNode);
						if(bModeShowDeprecated)
							treeView.SelectedNode = localNode;
						else
							treeView.SelectedNode = localNode.Parent;
					}
				}
			}
		}

		private void menuItemDeprecate_Click(object sender, System.EventArgs e)
		{
			System.Windows.Forms.TreeNode localNode = null;
			System.Int32	num_id;
			System.Boolean	okdeprecate;

			localNode = treeView.SelectedNode;
			if(localNode != null)
			{
				num_id = Convert.ToInt32(localNode.Tag.ToString());
				if (isExistingAnchor(num_id))
				{
					okdeprecate = false;
					if (localNode.Nodes.Count > 0)
						okdeprecate = System.Windows.Forms.MessageBox.Show(anchorsDC.GetResourceText("IDS_WARNING_DEPRECATE_RECURSIVE"),
							 anchorsDC.GetResourceText("IDS_WARNING_MESSAGEBOX"),
							 System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes ? true : false;
					else
						okdeprecate = System.Windows.Forms.MessageBox.Show(anchorsDC.GetResourceText("IDS_WARNING_DEPRECATE"),
							 anchorsDC.GetResourceText("IDS_WARNING_MESSAGEBOX"),
							 System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes ? true : false;
					// Marks the node checked and orange, reloads its subtree so deprecated
					// children follow the display mode, then picks the selection the same way as
					// approval.
					if (okdeprecate)
					{
						anchorsDC.DeprecateAnchorDefinition(num_id);
						localNode.Checked = true;
						localNode.ForeColor = System.Drawing.Color.Orange;
						UpdateRecursiveChildNode(localNode);
						if(bModeShowDeprecated)
							treeView.SelectedNode = localNode;
						else
							treeView.SelectedNode = localNode.Parent;
					}
				}
			}
		}
		
		private void menuItemShowDeprecated_Click(object sender, System.EventArgs e)
		{
			System.Windows.Forms.TreeNode localNode = null;
			System.Windows.Forms.TreeNode localNodeT = null;
			int num_id = 0;

			localNodeT = null;
			bModeShowDeprecated = !bModeShowDeprecated;
			menuItemShowDeprecated.Checked = bModeShowDeprecated;
			// The selected id is taken before the rebuild, because PopulateTree discards every
			// node.
			localNodeT = treeView.SelectedNode;
			if (localNodeT != null)
				num_id = Convert.ToInt32(localNodeT.Tag.ToString());
			// Reruns the search so the list filter for deprecated entries matches the new mode,
			// then rebuilds the tree and reopens the path to the previously selected id.
			buttonSearch_Click(sender, e);
			PopulateTree(false);
			if (num_id > 0)
			{
				localNode = UpdateTreePath(num_id);
				if (localNode != null)
				{
					localNode.EnsureVisible();
					treeView.SelectedNode = localNode;
					UpdatePreview(localNode);
				}
			}
		}
		
		private void menuItemDelete_Click(object sender, System.EventArgs e)
		{
			System.Windows.Forms.TreeNode localNode = null;
			System.Int32	num_id;
			System.Boolean	oksupress;

			localNode = treeView.SelectedNode;
			if(localNode != null)
			{
				num_id = Convert.ToInt32(localNode.Tag.ToString());
				if (isExistingAnchor(num_id))
				{
					oksupress = false;
					if (localNode.Nodes.Count > 0)
						oksupress = System.Windows.Forms.MessageBox.Show(anchorsDC.GetResourceText("IDS_WARNING_DELETE_RECURSIVE"),
							 anchorsDC.GetResourceText("IDS_WARNING_MESSAGEBOX"),
							 System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes ? true : false;
					else
						oksupress = System.Windows.Forms.MessageBox.Show(anchorsDC.GetResourceText("IDS_WARNING_DELETE"),
							 anchorsDC.GetResourceText("IDS_WARNING_MESSAGEBOX"),
							 System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes ? true : false;
					if (oksupress)
					{
						// The node is removed from the tree before the controller deletes the
						// definition and its children, so nothing stays selected on it.
						localNode.Remove();
						localNode = null;
						anchorsDC.DeleteAnchorDefinition(num_id);
					}
				}
			}
		}
		
		private void menuItemMoveExpert_Click(object sender, System.EventArgs e)
		{
			System.Windows.Forms.TreeNode localNode = null;

			localNode = treeView.SelectedNode;
			// Starts a move drag from the menu with the selected node as data; treeView_DragDrop
			// handles it like a mouse drag.
			DoDragDrop(localNode, DragDropEffects.Move);
		}

		private void menuItemHistory_Click(object sender, System.EventArgs e)
		{
			DialogAnchorHistory	dialog = null;
			System.Windows.Forms.TreeNode localNode = null;

			// The history dialog opens only when a node is selected, and it is disposed in both
			// cases.
			dialog = new DialogAnchorHistory();
			if(dialog != null)
			{
				localNode = treeView.SelectedNode;
				if(localNode != null)
				{
					System.Int32 num_id = Convert.ToInt32(localNode.Tag.ToString());
					dialog.SetCurrentAnchorDefinition(num_id);
					dialog.ShowDialog();
				}
				dialog.Dispose();
			}
		}
		#endregion

		#region functions for updating treenodes or preview
		/// <summary>
		/// Opens the edit dialog for a new child, a new top-level entry or the selected definition,
		/// then mirrors the result in the tree. Every path disposes the dialog, including the early
		/// returns.
		/// </summary>
		private void ShowAnchorDefinitionEditDialog(_EditType type_edit)
		{
			System.Windows.Forms.TreeNode			localNode = null;
			System.Windows.Forms.TreeNode			selectedtNode = null;
			DialogAnchorDefinitionEdit	dialog = null;
			DataAnchorDefinition		dataanchor = null;
			System.String	localstring = null;
			System.Int32	numi;
			System.Int32	num_tag;

			dialog = new DialogAnchorDefinitionEdit();
			localNode = treeView.SelectedNode;
			dataanchor = null;

			num_tag = 0;
			if(localNode != null)
			{
				num_tag = Convert.ToInt32(localNode.Tag.ToString());
				// If the check fails, the stale selection is reported as an error and nothing is
				// opened.
				if (!isExistingAnchor(num_tag))
				{
					localstring = anchorsDC.GetResourceText("IDS_ERROR_EDIT_DELETE");
					System.Windows.Forms.MessageBox.Show(localstring,																	
					anchorsDC.GetResourceText("IDS_ERROR_MESSAGEBOX"));
					dialog.Dispose();
					return;
				}
				dataanchor = anchorsDC.GetAnchorDefinition(num_tag, true);
				// A deprecated definition, whether edited or used as the parent of a new one, is
				// refused while GetCurrentRightsUser returns 0.
				if(dataanchor.GetDeprecatedStatus() > 0 && anchorsDC.GetCurrentRightsUser() == 0)
				{
					localstring = anchorsDC.GetResourceText("IDS_ERROR_EDIT_DEPRECATED");
					System.Windows.Forms.MessageBox.Show(localstring,																	
						anchorsDC.GetResourceText("IDS_ERROR_MESSAGEBOX"));
					dialog.Dispose();
					return;
				}
			}
			switch(type_edit)
			{
				case _EditType.EDIT_NEW:
					// A new child is seeded from its parent's data, which is null when nothing is
					// selected; a new root gets no seed.
					dialog.SetCurrentAnchorDefinitionNew(dataanchor);
					break;
				case _EditType.EDIT_NEWROOT:
					dialog.SetCurrentAnchorDefinitionNewRoot();
					break;
				case _EditType.EDIT_EDIT:
					dialog.SetCurrentAnchorDefinitionEdit(dataanchor);
					break;
				default:
					break;
			}
			if(dialog.ShowDialog() == DialogResult.OK)
			{
				// The id and name entered come back from the dialog and become the new node's Tag
				// and text.
				numi = dialog.GetCurrentAnchorDefinitionEditId();
				localstring = dialog.GetCurrentAnchorDefinitionEditName();
				switch(type_edit)
				{
					case _EditType.EDIT_NEW:
						localNode = new System.Windows.Forms.TreeNode(localstring);
						localNode.Tag = numi;
						// The new node goes under the node that is still selected, because the
						// dialog was modal.
						selectedtNode = treeView.SelectedNode;
						AddChildNode(selectedtNode, localNode);
						treeView.SelectedNode = localNode;
						localNode.EnsureVisible();
						break;
					case _EditType.EDIT_NEWROOT:
						localNode = new System.Windows.Forms.TreeNode(localstring);
						localNode.Tag = numi;
						// A new root entry is added to the tree's top level.
						AddRootChildNodes(localNode);
						treeView.SelectedNode = localNode;
						localNode.EnsureVisible();
						break;
					case _EditType.EDIT_EDIT:
						// Editing only renames the selected node; its position in the tree does
						// not change.
						localNode = treeView.SelectedNode;
						localNode.Text = localstring;
						treeView.SelectedNode = localNode;
						localNode.EnsureVisible();
						break;
					default:
						break;
				}
				// Makes the created or edited node the current definition and redraws the preview.
				UpdatePreview(localNode);
			}
			dialog.Dispose();
		}

		private void pictureBoxInheritImage_Click(object sender, System.EventArgs e)
		{
			System.Windows.Forms.TreeNode Node = null;

			// Scrolls to the ancestor recorded for the image part by ColorInherit; the slot is
			// null unless highlighting is on, so the click then does nothing.
			Node = (TreeNode)inheritNodeArray[(int)_inheritNode.NodeImage];
			if(Node != null)
				Node.EnsureVisible();
		}
		
		private void pictureBoxInheritDescription_Click(object sender, System.EventArgs e)
		{
			System.Windows.Forms.TreeNode Node = null;

			// Same as the image click, for the ancestor that supplies the description.
			Node = (TreeNode)inheritNodeArray[(int)_inheritNode.NodeDescription];
			if(Node != null)
				Node.EnsureVisible();
		}

		private void pictureBoxMalePoint_Click(object sender, System.EventArgs e)
		{
			System.Windows.Forms.TreeNode Node = null;

			// Same, for the ancestor that supplies the male point.
			Node = (TreeNode)inheritNodeArray[(int)_inheritNode.NodeImapeMalePoint];
			if(Node != null)
				Node.EnsureVisible();
		}

		private void pictureBoxFemalePoint_Click(object sender, System.EventArgs e)
		{
			System.Windows.Forms.TreeNode Node = null;

			// Same, for the ancestor that supplies the female point.
			Node = (TreeNode)inheritNodeArray[(int)_inheritNode.NodeImapeFemalePoint];
			if(Node != null)
				Node.EnsureVisible();
		}

		/// <summary>
		/// Draws a filled triangular arrowhead at picture_point aimed away from start_point: 20 px
		/// long, with corners 8 px either side of the shaft. Example: start (0,100), tip (0,0),
		/// direction (0,-100), unit (0,-1); the base centre is (0,20), the vertical direction uses
		/// the perpendicular (1,0), so the corners are (8,20) and (-8,20).
		/// </summary>
		private void DrawArrow(System.Drawing.Graphics g, ref System.Drawing.Point start_point, ref System.Drawing.Point picture_point, ref System.Drawing.Color colordrawline)
		{
			double	x, y;
			System.Drawing.PointF[]	points  = null;
			double	DiffX, DiffY;
			double	lenght;

			//Female or Male Point
			float	arrowWidth;
			float	arrowLength;
			System.Drawing.Pen	myPen;
			System.Drawing.SolidBrush	aSolidBrush = null;
			
			myPen = null;
			System.Drawing.Point	direction = picture_point - new Size(start_point);
			System.Drawing.Point	arrowright;
			System.Drawing.Point	arrowleft;
			System.Drawing.Point	pointend;

			lenght = Math.Sqrt(direction.X * direction.X + direction.Y * direction.Y);

			arrowLength = 20;
			arrowWidth = 8;

			if(lenght > 0)
			{
				x = direction.X/lenght;
				y = direction.Y/lenght;
				// Steps back from the tip along the unit direction by arrowLength to find the base
				// centre of the head.
				pointend = new Point(picture_point.X-(int)(x*arrowLength), picture_point.Y-(int)(y*arrowLength));					
				// The perpendicular of (x, y) is (-y/x, 1), normalized below. A vertical direction
				// (x = 0) has no such slope, so (1, 0) is used; for (0.6, 0.8) it becomes about
				// (-0.8, 0.6) times 8.
				if(x == 0F)
				{
					DiffY = 0F;
					DiffX = 1F;
				}
				else
				{
					DiffX = -y/x;
					DiffY = 1F;
				}
				lenght = Math.Sqrt(DiffX*DiffX+DiffY*DiffY);
				if(lenght > 0)
				{
					DiffX = DiffX/lenght*arrowWidth;
					DiffY = DiffY/lenght*arrowWidth;
					arrowleft = new Point(pointend.X + (int)DiffX, pointend.Y + (int)DiffY);
					arrowright = new Point(pointend.X - (int)DiffX, pointend.Y - (int)DiffY);
					points = new PointF[3];
					points[0] = arrowleft;
					points[1] = arrowright;
					points[2] = picture_point;
					aSolidBrush = new System.Drawing.SolidBrush(colordrawline);
					g.FillPolygon(aSolidBrush, points, System.Drawing.Drawing2D.FillMode.Winding);
					aSolidBrush.Dispose();
				}

			}//enf if lenght > 0
			else
			{
				// When start and tip coincide no direction exists, so a small circle marks the
				// point instead of an arrow.
				myPen = new System.Drawing.Pen(colordrawline, 3);
				g.DrawEllipse(myPen, picture_point.X - 2, picture_point.Y - 5, 4, 4);
				myPen.Dispose();
			}
		}

		/// <summary>
		/// Points the left/right aliases at the male or female controls according to bMaleOnLeft;
		/// it must run after every layout change.
		/// </summary>
		private void UpdateLeftRightMaleFemale()
		{
			if(bMaleOnLeft)
			{
				labelLeft = labelMale;
				pictureBoxLeft = pictureBoxMalePoint;
				labelRight = labelFemale;
				pictureBoxRight = pictureBoxFemalePoint;
			}
			else
			{
				labelLeft = labelFemale;
				pictureBoxLeft = pictureBoxFemalePoint;
				labelRight = labelMale;
				pictureBoxRight = pictureBoxMalePoint;
			}
		}
		
		/// <summary>
		/// Swaps the positions and sizes of the male and female labels and indicator boxes, flips
		/// bMaleOnLeft and updates the aliases; the arrow start points follow in the next paint.
		/// </summary>
		private void InvertLeftRight()
		{
			System.Drawing.Point	pointtemp;
			System.Drawing.Size		sizetemp;

			bMaleOnLeft = !bMaleOnLeft;

			pointtemp = labelMale.Location;
			sizetemp = labelMale.Size;
			labelMale.Location = labelFemale.Location;
			labelMale.Size = labelFemale.Size;
			labelFemale.Location = pointtemp;
			labelFemale.Size = sizetemp;

			pointtemp = pictureBoxMalePoint.Location;
			sizetemp = pictureBoxMalePoint.Size;
			pictureBoxMalePoint.Location = pictureBoxFemalePoint.Location;
			pictureBoxMalePoint.Size = pictureBoxFemalePoint.Size;
			pictureBoxFemalePoint.Location = pointtemp;
			pictureBoxFemalePoint.Size = sizetemp;

			UpdateLeftRightMaleFemale();
		}

		/// <summary>
		/// Brings back the default male-left layout, used when no image is shown.
		/// </summary>
		private void SetLeftMale()
		{
			if(!bMaleOnLeft)
				InvertLeftRight();
		}

		/// <summary>
		/// Swaps the boxes when the two arrows, each from its box's start point to its image point,
		/// would cross. The P2 and P4 start points use the paint formula: box centre relative to
		/// the preview's left edge, minus 2, at the preview height minus 5. The test runs only when
		/// both points are drawn.
		/// </summary>
		private void TestLeftRightMaleFemale()
		{
			if(boktakePaintlineMale && boktakePaintlineFemale)
			{
				System.Drawing.Point		P1 = new Point(0,0);
				System.Drawing.Point		P2 = new Point(0,0);
				System.Drawing.Point		P3 = new Point(0,0);
				System.Drawing.Point		P4 = new Point(0,0);

				if(bMaleOnLeft)
				{
					P1 = picture_Male_point;
					P2 = new Point(pictureBoxMalePoint.Width/2+(pictureBoxMalePoint.Left-pictureBoxPreviewImageType.Left)-2, pictureBoxPreviewImageType.Height-5);
					P3 = picture_Female_point;
					P4 = new Point(pictureBoxFemalePoint.Width/2+(pictureBoxFemalePoint.Left-pictureBoxPreviewImageType.Left)-2, pictureBoxPreviewImageType.Height-5);
				}
				else
				{
					P1 = picture_Female_point;
					P2 = new Point(pictureBoxFemalePoint.Width/2+(pictureBoxFemalePoint.Left-pictureBoxPreviewImageType.Left)-2, pictureBoxPreviewImageType.Height-5);
					P3 = picture_Male_point;
					P4 = new Point(pictureBoxMalePoint.Width/2+(pictureBoxMalePoint.Left-pictureBoxPreviewImageType.Left)-2, pictureBoxPreviewImageType.Height-5);
				}
				if(Intersect(P2, P1, P4, P3))
				{
					InvertLeftRight();
				}
			}
		}

		/// <summary>
		/// Tests whether segment P1-P2 meets segment P3-P4 using the parametric forms: t and s are
		/// the positions along each segment. Parallel or collinear segments (diff 0) count as not
		/// crossing. Example: (0,0)-(10,10) and (0,10)-(10,0) give diff -200 and ua = ub = -100, so
		/// t = s = 0.5 and the result is true.
		/// </summary>
		private bool Intersect(System.Drawing.Point P1, System.Drawing.Point P2, System.Drawing.Point P3, System.Drawing.Point P4)
		{
			bool retbool;
			int	diff;
			float t;
			float s;
			float ua;
			float ub;

			diff = (P4.Y-P3.Y)*(P2.X-P1.X) - (P4.X-P3.X) * (P2.Y - P1.Y);
			if(diff != 0)
			{
				ua = (P4.X-P3.X)*(P1.Y-P3.Y) - (P4.Y-P3.Y)*(P1.X-P3.X);
				ub = (P2.X-P1.X)*(P1.Y-P3.Y) - (P2.Y-P1.Y)*(P1.X-P3.X);
				t = ua/diff;
				s = ub/diff;
				// Both parameters must lie in [0,1]; otherwise the lines meet outside at least one
				// segment. Touching at an end point counts as crossing.
				if(t >= 0 && s  >= 0 && t <= 1 && s <= 1)
					retbool = true;
				else
					retbool = false;
			}
			else
			{
				retbool = false;
			}
			return retbool;
		}

		/// <summary>
		/// Declared unsafe because the description and image-name getters report through a bool
		/// pointer whether the value is defined.
		/// </summary>
		private unsafe void UpdatePreview(System.Windows.Forms.TreeNode pTreeNode)
		{
			DataAnchorDefinition	dataanchor = null;
			System.String	localstring = null;
			System.Int32	num_id;
			bool	okdefine;

			dataanchor = null;
			if(pTreeNode != null)
			{
				num_id = Convert.ToInt32(pTreeNode.Tag.ToString());
				// Own parts, and the inherited ones for the parts it lacks.
				dataanchor = anchorsDC.GetAnchorDefinition(num_id, false);
			}
			// Even null is passed on, so with no node the id, name and image getters below
			// describe no definition.
			anchorsDC.SetCurrentAnchorDefinition(dataanchor);

			textBoxIdAnchorDefinition.Text = anchorsDC.GetAnchorDefinitionId().ToString();
			textBoxTypeName.Text = anchorsDC.GetTextTypeName();

			// Without a description or image the getters give the resource key to show.
			okdefine = false;
			localstring = "IDS_NOTHINGDEFINE";
			if(dataanchor != null)
				localstring = dataanchor.GetTextDescription(&okdefine);
			if(okdefine == false)
				localstring = anchorsDC.GetResourceText(localstring);
			textBoxDescriptionType.Text = localstring;

			okdefine = false;
			localstring = "IDS_NOTHINGDEFINE";
			if(dataanchor != null)
				localstring = dataanchor.GetTextImageName(&okdefine);
			if(okdefine == false)
				localstring = anchorsDC.GetResourceText(localstring);
			textBoxImageName.Text = localstring;

			// Order matters: UpdateImagePreview sets the point flags that ResetPointsPictureColors
			// reads to choose the indicator colours, and the inherit highlighting is applied last,
			// over the reset.
			UpdateImagePreview();
			ResetPointsPictureColors();
			ResetInheritColors();
			if(bshowInheritColors)
				UpdatePreviewInheritColors(pTreeNode);
			pictureBoxPreviewImageType.Invalidate(true);
		}

		/// <summary>
		/// Colours every part by its source, using the controller's current definition, so it must
		/// follow a SetCurrentAnchorDefinition. Parts defined by the definition itself get colour
		/// 0; inherited parts get 4 plus the order in which their ancestor first appears. Example:
		/// description from 12, image own, male from 12, female from 7 gives 4, 0, 4, 5.
		/// </summary>
		private void UpdatePreviewInheritColors(System.Windows.Forms.TreeNode pTreeNode)
		{
			System.Int32[]	IdInherits = null;
			System.Collections.ArrayList	IdAncestors = null;
			System.Int32	numi;
			System.Int32	numcolor;
			System.Int32	id_color;

			ResetInheritColors();
			ResetPointsPictureColors();
			if(pTreeNode != null)
			{
				IdInherits = new int[(int)_inheritNode.NodeEnd];
				IdInherits[(int)_inheritNode.NodeDescription] = anchorsDC.GetIdInheritDescription();
				IdInherits[(int)_inheritNode.NodeImage] = anchorsDC.GetIdInheritImage();
				IdInherits[(int)_inheritNode.NodeImapeMalePoint] = anchorsDC.GetIdInheritImageMalePoint();
				IdInherits[(int)_inheritNode.NodeImapeFemalePoint] = anchorsDC.GetIdInheritImageFemalePoint();

				// Parts that come from the same ancestor share its colour.
				IdAncestors = new System.Collections.ArrayList();
				for(numi = 0; numi < (int)_inheritNode.NodeEnd; numi++)
				{
					id_color = -1;
					// Ids that are neither the definition's own nor above 0 keep id_color -1, and
					// ColorInherit leaves that part neutral.
					if(IdInherits[numi] == anchorsDC.GetAnchorDefinitionId())
					{
						id_color = (int)_num_color.num_color_no_inherit;
					}
					else if(IdInherits[numi] > 0)
					{
						numcolor = IdAncestors.IndexOf(IdInherits[numi]);
						if(numcolor < 0)
						{
							IdAncestors.Add(IdInherits[numi]);
							numcolor = IdAncestors.Count - 1;
						}
						id_color = (int)_num_color.num_color_start_inherit + numcolor;
						// Inherited points also recolour their arrow and indicator box to the
						// ancestor's colour.
						if(numi == (int)_inheritNode.NodeImapeMalePoint)
						{
							DrawLineColorMale = id_color;
							pictureBoxMalePoint.BackColor = inheritColorArray[id_color];
						}
						if(numi == (int)_inheritNode.NodeImapeFemalePoint)
						{
							DrawLineColorFemale = id_color;
							pictureBoxFemalePoint.BackColor = inheritColorArray[id_color];
						}
					}
					// Called for every part, so each label and ancestor node is set or left
					// neutral in the same pass.
					ColorInherit(pTreeNode, id_color, IdInherits[numi], numi);
				}
			}
			pictureBoxPreviewImageType.Invalidate(true);
		}

		/// <summary>
		/// Draws each defined point as a 2 px line from the bottom of the preview to the scaled
		/// point, finished with an arrowhead in the same colour; DrawLineColorMale and
		/// DrawLineColorFemale choose the colours.
		/// </summary>
		private void pictureBoxPreviewImageType_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			System.Drawing.Color	colordrawline;
			System.Drawing.Pen	myPen = null;

			// Each arrow starts at the bottom of the preview, under its indicator box.
			start_point_Male = new Point(pictureBoxMalePoint.Width/2+(pictureBoxMalePoint.Left-pictureBoxPreviewImageType.Left)-2, pictureBoxPreviewImageType.Height-5);
			start_point_Female = new Point(pictureBoxFemalePoint.Width/2+(pictureBoxFemalePoint.Left-pictureBoxPreviewImageType.Left)-2, pictureBoxPreviewImageType.Height-5);
			if(boktakePaintlineMale)
			{
				colordrawline = inheritColorArray[DrawLineColorMale];
				myPen = new System.Drawing.Pen(colordrawline, 2);
				e.Graphics.DrawLine(myPen, start_point_Male, picture_Male_point);
				myPen.Dispose();
				DrawArrow(e.Graphics, ref start_point_Male, ref picture_Male_point, ref colordrawline);
			}
			if(boktakePaintlineFemale)
			{
				colordrawline = inheritColorArray[DrawLineColorFemale];
				myPen = new System.Drawing.Pen(colordrawline, 2);
				e.Graphics.DrawLine(myPen, start_point_Female, picture_Female_point);
				myPen.Dispose();
				DrawArrow(e.Graphics, ref start_point_Female, ref picture_Female_point, ref colordrawline);
			}
		}

		/// <summary>
		/// Shows the controller's current image stretched to the preview and maps the male and
		/// female points from image pixels to box pixels. Example: with a 200x100 image in a
		/// 400x300 box, the point (50,20) maps to (100,60). Points and flags are recomputed only
		/// when GetImageSize succeeds.
		/// </summary>
		private void UpdateImagePreview()
		{
			System.Drawing.Image	localimage = null;

			localimage = anchorsDC.GetImage();
			//if local image is found
			if(localimage != null)
			{
				System.Drawing.Size		size;
				System.Drawing.Size		retsize;
				System.Drawing.Size		imagesize;
				System.Drawing.Point		femalepoint;
				System.Drawing.Point		malepoint;

				malepoint = new Point(0, 0);
				femalepoint = new System.Drawing.Point(0,0);
				// local size of image with sizemode StretchImage
				size = localimage.Size;
				// size boundaries of image
				imagesize = new Size(0,0);
				retsize = pictureBoxPreviewImageType.Size;
				if(anchorsDC.GetImageSize(ref imagesize))
				{
					if(anchorsDC.GetImageMalePoint(ref	malepoint))
					{
						// Scales by the image's own size, because StretchImage fills the whole box
						// with it.
						picture_Male_point.X = (malepoint.X * retsize.Width)/size.Width;
						picture_Male_point.Y = (malepoint.Y * retsize.Height)/size.Height;
						boktakePaintlineMale = true;
					}
					else
						boktakePaintlineMale = false;
					if(anchorsDC.GetImageFemalePoint(ref femalepoint))
					{
						picture_Female_point.X = (femalepoint.X * retsize.Width)/size.Width;
						picture_Female_point.Y = (femalepoint.Y * retsize.Height)/size.Height;
						boktakePaintlineFemale = true;
					}
					else
						boktakePaintlineFemale = false;
				}
				// Runs after the points are scaled, so the crossing test uses the current preview
				// size.
				TestLeftRightMaleFemale();
				pictureBoxPreviewImageType.Image = localimage;
				pictureBoxPreviewImageType.SizeMode = PictureBoxSizeMode.StretchImage;
			}
			else
			{//is no image found
				// With no image, the arrows are turned off and the male box goes back to the left.
				SetLeftMale();
				pictureBoxPreviewImageType.Image = null;
				boktakePaintlineFemale = false;
				boktakePaintlineMale = false;
			}
		}

		/// <summary>
		/// For each part, gives the previously highlighted tree node the tree background, forgets
		/// it, and removes the label's colour and border.
		/// </summary>
		private void ResetInheritColors()
		{
			System.Int32	numi;
			System.Windows.Forms.Label localLabel = null;
			System.Windows.Forms.TreeNode treeNode = null;
			Color colorNoInherit = new Color();
			Color colorNoInheritTree = new Color();

			colorNoInherit = inheritColorArray[(int)_num_color.num_color_no_inherit];
			colorNoInheritTree = inheritColorArray[(int)_num_color.num_color_no_inherit_tree];

			for(numi = 0; numi < (int)_inheritNode.NodeEnd; numi++)
			{
				treeNode = (TreeNode)inheritNodeArray[numi];
				if(treeNode != null)
				{
					treeNode.BackColor = colorNoInheritTree;
				}
				inheritNodeArray[numi] = null;

				localLabel = (Label)inheritpictureBoxArray[numi];
				if(localLabel != null)
				{
					localLabel.BackColor = colorNoInherit;
					localLabel.BorderStyle = BorderStyle.None;
				}
			}
		}
		
		/// <summary>
		/// The indicator boxes turn blue when their point is drawn and neutral otherwise, and both
		/// arrow colours go back to blue.
		/// </summary>
		private void ResetPointsPictureColors()
		{
			PictureBox localpictureBox = null;

			localpictureBox = pictureBoxMalePoint;
			if(localpictureBox != null)
			{
				if(boktakePaintlineMale)
					localpictureBox.BackColor = inheritColorArray[(int)_num_color.num_color_drawline];
				else
					localpictureBox.BackColor = inheritColorArray[(int)_num_color.num_color_drawpicturebox];
				localpictureBox.BorderStyle = BorderStyle.FixedSingle;
			}

			localpictureBox = pictureBoxFemalePoint;
			if(localpictureBox != null)
			{
				if(boktakePaintlineFemale)
					localpictureBox.BackColor = inheritColorArray[(int)_num_color.num_color_drawline];
				else
					localpictureBox.BackColor = inheritColorArray[(int)_num_color.num_color_drawpicturebox];
				localpictureBox.BorderStyle = BorderStyle.FixedSingle;
			}

			DrawLineColorMale = (int)_num_color.num_color_drawline;
			DrawLineColorFemale = (int)_num_color.num_color_drawline;
		}
		
		/// <summary>
		/// Colour 0 (the definition's own part) only boxes and tints the label. Any higher index
		/// also finds the supplying ancestor on the path to the root, records it for the
		/// picture-box clicks and paints its background.
		/// </summary>
		private void ColorInherit(System.Windows.Forms.TreeNode pTreeNode, int id_color, int IdInherit, int iinheritNode)
		{
			System.Windows.Forms.TreeNode nodeInherit = null;
			
			nodeInherit = null;
			Label localLabel = (Label)inheritpictureBoxArray[iinheritNode];

			if(id_color >= 0)
			{
				System.Drawing.Color colorInheritDefined = inheritColorArray[id_color];
				if(id_color >0)
				{
					nodeInherit = null;
					nodeInherit = GetTreeNodeByDataToRoot(pTreeNode, IdInherit);
					inheritNodeArray[iinheritNode] = nodeInherit;
					if(nodeInherit != null)
						nodeInherit.BackColor = colorInheritDefined;
				}
				if(localLabel != null)
				{
					localLabel.BorderStyle = BorderStyle.FixedSingle;
					localLabel.BackColor = colorInheritDefined;
				}
			}
		}
		#endregion

		#region events handling for dialog OK and cancel buttons
		private void buttonOk_Click(object sender, System.EventArgs e)
		{
			// OK and Cancel both only close the form; the caller reads the selection afterwards
			// through GetItemIdSelected and GetItemNameSelected.
			this.Close();
		}
		
		private void buttonCancel_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}
		#endregion

		#region events handling for form AnchorsDefinition, Closing, Load, Resize
		private void AnchorsDefinition_Load(object sender, System.EventArgs e)
		{
			System.Windows.Forms.TreeNode localNode = null;
			
			// Opens the transaction before any tree query; AnchorsDefinition_Closing closes it
			// again.
			anchorsDC.OpenDBTransaction();
			statusBarLogInformation.Text = anchorsDC.GetCurrentUserNameLogin();
			PopulateTree(false);
			UpdatePopupMenu();
			// Opens and previews the id the caller asked for through SetItemIdSelected before the
			// form was shown.
			if(FirstIdToSelect > 0)
			{
				localNode = UpdateTreePath(FirstIdToSelect);
				if(localNode != null)
				{
					localNode.EnsureVisible();
					treeView.SelectedNode = localNode;
					UpdatePreview(localNode);
				}
			}
		}
		
		private void AnchorsDefinition_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			anchorsDC.CloseDBTransaction();
		}

		private void DialogAnchorsDefinition_Resize(object sender, System.EventArgs e)
		{
			// The preview box changes size here, so the scaled points and the crossing test are
			// redone before repainting.
			UpdateImagePreview();
			pictureBoxPreviewImageType.Invalidate(true);
		}

		private void splitterTreePreview_SplitterMoved(object sender, System.Windows.Forms.SplitterEventArgs e)
		{
			UpdateImagePreview();
			pictureBoxPreviewImageType.Invalidate(true);
		}

		private void splitterPreview_SplitterMoved(object sender, System.Windows.Forms.SplitterEventArgs e)
		{
			UpdateImagePreview();
			pictureBoxPreviewImageType.Invalidate(true);
		}
		#endregion

		#region Preprocess keyboard messages for browser
		/// <summary>
		/// Handles key-downs for the whole application: Escape closes the form when it is aimed at
		/// the form or any control inside it, and Enter in the search box runs the search.
		/// Returning true consumes the message, so the target window does not process it.
		/// </summary>
		public virtual bool PreFilterMessage(ref Message m)
		{
			bool bret_value = false;
			IntPtr hwndthis;
			IntPtr hwndnew;
			IntPtr	esc;
			IntPtr	enter;

			bret_value = false;
			if(m.Msg == 0x100)//WM_KEYDOWN
			{
				esc = new IntPtr((int)Keys.Escape);
				if(m.WParam == esc)
				{
					hwndthis = this.Handle;
					if(m.HWnd == hwndthis)
					{
						Close();
						bret_value = true;
					}
					else
					{
						hwndnew = m.HWnd;
						// Control.FromHandle maps the target window back to a control, so Escape
						// aimed at windows outside this form passes through unchanged.
						if(this.Contains(Control.FromHandle(hwndnew)) == true)
						{
							Close();
							bret_value = true;
						}
					}
				}
				else
				{
					enter = new IntPtr((int)Keys.Return);
					if(m.WParam == enter)
					{
						hwndnew = m.HWnd;
						if(this.Contains(Control.FromHandle(hwndnew)) == true)
						{
							// Enter is consumed only when it targets the search box; Enter in any
							// other control is left for its normal handling.
							if(textBoxSearch.Handle == hwndnew)
							{
								buttonSearch_Click(null, null);
								bret_value = true;
							}
						}
					}
				}
			}
			return bret_value;
		}
		#endregion

		#region statusbarlog events handling for update usermanagement : login/logout
		private void statusBarLogInformation_Click(object sender, System.EventArgs e)
		{
			System.Windows.Forms.TreeNode localNode = null;
			System.Int32 num_id = 0;

			localNode = null;
			// A Ctrl-click on the status bar switches the user rights between 0 and 1, then
			// refreshes the menus, search results and tree, and reselects the previously selected
			// id.
			if(Control.ModifierKeys == Keys.Control)
			{
				if(anchorsDC.GetCurrentRightsUser() == 0)
					anchorsDC.ResetCurrentRightsUser(1);
				else
					anchorsDC.ResetCurrentRightsUser(0);
				UpdatePopupMenu();
				bshowInheritColors = false;
				statusBarLogInformation.Text = anchorsDC.GetCurrentUserNameLogin();
				localNode = treeView.SelectedNode;
				num_id = 0;
				if(localNode != null)
					num_id = Convert.ToInt32(localNode.Tag.ToString());
				// Reruns the search and rebuilds the tree because the rights change also changes
				// the deprecated-display mode in UpdatePopupMenu.
				buttonSearch_Click(sender, e);
				PopulateTree(false);
				if(num_id > 0)
				{
					localNode = UpdateTreePath(num_id);
					if(localNode != null)
					{
						localNode.EnsureVisible();
						treeView.SelectedNode = localNode;
						UpdatePreview(localNode);
					}
				}
			}
		}

		/// <summary>
		/// Users with rights 0 do not see move, delete, history, inherit colours and
		/// show-deprecated, and move and delete are also disabled for them.
		/// </summary>
		private void UpdatePopupMenu()
		{
			bool okvisible;

			okvisible = (anchorsDC.GetCurrentRightsUser() != 0) ? true : false;
			menuItemMoveMode.Enabled = okvisible;
			menuItemDelete.Enabled = okvisible;
			menuItemDelete.Visible= okvisible;
			menuItemMoveMode.Visible = okvisible;
			menuItemSeparator2.Visible = okvisible;
			menuItemHistory.Visible = okvisible;
			menuItemInheritColors.Visible = okvisible;
			menuItemShowDeprecated.Visible = okvisible;
			// Ties the deprecated display to the rights: privileged users see deprecated entries
			// after every call, the others never do until the rights change.
			bModeShowDeprecated = okvisible;
			menuItemMoveMode.Checked = bModeMove;
			menuItemShowDeprecated.Checked = bModeShowDeprecated;
		}
		#endregion

		#region functions for retrieving id or name from outside the dialog
		/// <summary>
		/// Returns the name of the controller's current definition, the one last previewed, not the
		/// node that happens to be highlighted.
		/// </summary>
		public string GetItemNameSelected()
		{
			System.String	localstring;
			
			localstring = anchorsDC.GetTextTypeName();
			return localstring;
		}

		/// <summary>
		/// Returns the id of the controller's current definition, as set by the last UpdatePreview.
		/// </summary>
		public int GetItemIdSelected()
		{
			System.Int32	retvalue;

			retvalue = anchorsDC.GetAnchorDefinitionId();
			return retvalue;
		}

		/// <summary>
		/// Only records the id; it takes effect in the load handler, so it must be called before
		/// the form is shown.
		/// </summary>
		public void SetItemIdSelected(int idtoselect)
		{
			FirstIdToSelect = idtoselect;
		}
		#endregion

		/// <summary>
		/// Selects how ShowAnchorDefinitionEditDialog seeds the edit dialog and how it places the
		/// result in the tree.
		/// </summary>
		private enum _EditType : int
		{
			EDIT_NEW = 0,
			EDIT_NEWROOT = 1,
			EDIT_EDIT = 2,
		}

		/// <summary>
		/// Indexes the four previewed parts; NodeEnd is their count and sizes inheritNodeArray,
		/// IdInherits and the loops over parts.
		/// </summary>
		protected enum _inheritNode : int
		{
			NodeDescription = 0,
			NodeImage = 1,
			NodeImapeMalePoint = 2,
			NodeImapeFemalePoint = 3,
			NodeEnd = 4,
		}

		/// <summary>
		/// Indexes inheritColorArray; values from num_color_start_inherit onward are the
		/// per-ancestor colours at 4 to 7.
		/// </summary>
		protected enum _num_color : int
		{
			num_color_no_inherit = 0,
			num_color_no_inherit_tree = 1,
			num_color_drawline = 2,
			num_color_drawpicturebox = 3,
			num_color_start_inherit = 4,
		}
	}
}
