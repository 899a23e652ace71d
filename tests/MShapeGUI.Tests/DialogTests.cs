/*
 * Drives the dialogs through their real controls. Each test shows a dialog modally inside
 * Answer.Dialogs. The answer callback, run for whichever form is newest, uses a step counter to
 * tell which dialog of the sequence it faces, then clicks or types into it. Values read inside the
 * callback are kept in locals and asserted after ShowDialog returns. Controls are found by their
 * names, while private menu items and the history's column handler are reached through reflection.
 * Records come from DatabaseTests.Add, with a per-test suffix in their names.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using MShapeGUI;
using Xunit;

namespace MShapeGUI.Tests
{
	/// <summary>
	/// The dialogs driven as a user drives them: clicks and typed text on the real controls.
	/// </summary>
	[Collection("Anchors")]
	public class DialogTests
	{
		/// <summary>
		/// A new suffix per test, since xUnit creates an instance for each test.
		/// </summary>
		readonly string unique = Guid.NewGuid().ToString("N").Substring(0, 8);

		public DialogTests(AnchorsDatabase database)
		{
			// The same preparation as in DatabaseTests, done before each test.
			DialogControllerAnchorsMain.Instance().OpenDBTransaction();
		}

		/// <summary>
		/// Returns the first control of that name at any depth; if none is found, indexing the
		/// empty array throws.
		/// </summary>
		static T Find<T>(Control parent, string name) where T : Control
		{
			return AnchorsDatabase.Find<T>(parent, name);
		}

		static void Click(Control parent, string name)
		{
			Find<Button>(parent, name).PerformClick();
		}

		/// <summary>
		/// The menu items are private fields of the form: the field is read by name and its click
		/// is raised. An unknown name makes GetField return null, and the call then fails.
		/// </summary>
		static void ClickMenu(Form form, string name)
		{
			((MenuItem)form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form)).PerformClick();
		}

		/// <summary>
		/// Depth-first search by the node's Tag converted to int; the first match wins, and null
		/// means no node anywhere has that id.
		/// </summary>
		static TreeNode Node(TreeNodeCollection nodes, int id)
		{
			foreach (TreeNode node in nodes)
			{
				if (Convert.ToInt32(node.Tag) == id)
					return node;
				TreeNode found = Node(node.Nodes, id);
				if (found != null)
					return found;
			}
			return null;
		}

		/// <summary>
		/// Sets SelectedNode as a user's click would, so the browser reacts to the new selection.
		/// </summary>
		static void Select(Form browser, int id)
		{
			TreeView tree = Find<TreeView>(browser, "treeView");
			tree.SelectedNode = Node(tree.Nodes, id);
		}

		/// <summary>
		/// The list box's lines as strings, in order, for whole-array comparison.
		/// </summary>
		static string[] Lines(Form list)
		{
			ListBox box = Find<ListBox>(list, "listBoxAnchorsType");
			string[] lines = new string[box.Items.Count];
			box.Items.CopyTo(lines, 0);
			return lines;
		}

		[Fact]
		public unsafe void ListDialogHandsTheEditedListBackToTheHost()
		{
			int x = DatabaseTests.Add("List X " + unique, 1).GetId();
			int y = DatabaseTests.Add("List Y " + unique, 1).GetId();
			int z = DatabaseTests.Add("List Z " + unique, 1).GetId();
			// The host's list is a comma-separated id string held in an object; the empty entries
			// after x are not listed, as the first check shows.
			object host = x + ",,";
			int step = 0;

			// Add Y, add X again (already listed: ignored), then OK.
			DialogAnchorsList list = new DialogAnchorsList(&host);
			// Each line reads as a space, the id, " : " and the name.
			Assert.Equal(new string[] { " " + x + " : List X " + unique }, Lines(list));
			// Steps 0 and 2 press Add on the list, steps 1 and 3 pick y and then x in the browser
			// that opens, and step 4 checks the list and presses OK.
			Answer.Dialogs(delegate(Form form)
			{
				if (form is DialogAnchorsList && (step == 0 || step == 2))
				{
					step++;
					Click(form, "buttonAdd");
				}
				else if (form is DialogAnchorsDefinition && (step == 1 || step == 3))
				{
					Select(form, (step == 1) ? y : x);
					step++;
					Click(form, "buttonOk");
				}
				else if (form is DialogAnchorsList && step == 4)
				{
					// x was already listed, so adding it again still leaves two lines.
					Assert.Equal(new string[] { " " + x + " : List X " + unique, " " + y + " : List Y " + unique }, Lines(form));
					step++;
					Click(form, "buttonOk");
				}
			}, delegate() { list.ShowDialog(); });
			// OK writes the list back to the host, now without the trailing empty entries.
			Assert.Equal(x + "," + y, (string)host);

			// Remove then Cancel leaves the host's list alone.
			list = new DialogAnchorsList(&host);
			Answer.Dialogs(delegate(Form form)
			{
				// The first line is removed, but Cancel discards the change.
				Find<ListBox>(form, "listBoxAnchorsType").SelectedIndex = 0;
				Click(form, "buttonRemove");
				Click(form, "buttonCancel");
			}, delegate() { list.ShowDialog(); });
			Assert.Equal(x + "," + y, (string)host);

			// Edit reopens the browser on the code and replaces the line with the chosen one.
			int preselected = 0;
			// Step 0 presses Edit, step 1 records the browser's preselected node and picks z, and
			// step 2 presses OK.
			step = 0;
			list = new DialogAnchorsList(&host);
			Answer.Dialogs(delegate(Form form)
			{
				if (form is DialogAnchorsList && step == 0)
				{
					step++;
					Click(form, "buttonEdit");
				}
				else if (form is DialogAnchorsDefinition && step == 1)
				{
					preselected = Convert.ToInt32(Find<TreeView>(form, "treeView").SelectedNode.Tag);
					Select(form, z);
					step++;
					Click(form, "buttonOk");
				}
				else if (form is DialogAnchorsList && step == 2)
				{
					step++;
					Click(form, "buttonOk");
				}
			}, delegate() { list.ShowDialog(); });
			// The browser opened on x, the line being edited.
			Assert.Equal(x, preselected);
			// z takes x's place at the front, and y stays second.
			Assert.Equal(z + "," + y, (string)host);
		}

		[Fact]
		public void BrowserPreviewsInheritedPartsAndFindsBySearch()
		{
			// The parent has a description, an image and points; the child has none, so the
			// preview must show the parent's parts.
			DataAnchorDefinition parent = DatabaseTests.Add("Preview parent " + unique, 1, "inherited text", new Size(60, 40), new Point(10, 10), new Point(50, 30));
			DataAnchorDefinition child = DatabaseTests.Add("Preview child " + unique, parent.GetId());
			DialogAnchorsDefinition browser = new DialogAnchorsDefinition();
			string[] shown = null;
			Image image = null;
			int found = -1;
			int selected = 0;

			// The browser opens with the child selected, so the preview shows the child's parts.
			browser.SetItemIdSelected(child.GetId());
			Answer.Dialogs(delegate(Form form)
			{
				shown = new string[] {
					Find<TextBox>(form, "textBoxIdAnchorDefinition").Text,
					Find<TextBox>(form, "textBoxTypeName").Text,
					Find<TextBox>(form, "textBoxDescriptionType").Text,
					Find<TextBox>(form, "textBoxImageName").Text,
					Find<StatusBar>(form, "statusBarLogInformation").Text };
				image = Find<PictureBox>(form, "pictureBoxPreviewImageType").Image;

				// Mixed case on purpose: the search ignores case and finds only the parent.
				Find<TextBox>(form, "textBoxSearch").Text = "preview PARENT " + unique;
				Click(form, "buttonSearch");
				ListView results = Find<ListView>(form, "listViewSearch");
				found = results.Items.Count;
				// Selecting a result moves the tree's selection onto that definition, which the
				// next line reads.
				results.Items[0].Selected = true;
				selected = Convert.ToInt32(Find<TreeView>(form, "treeView").SelectedNode.Tag);
				Click(form, "buttonOk");
			}, delegate() { browser.ShowDialog(); });

			// The description and image name are the parent's, inherited; the status bar shows the
			// current user.
			Assert.Equal(new string[] { child.GetId().ToString(), "Preview child " + unique, "inherited text",
				"Preview parent " + unique + "-image", "User: " + DialogControllerAnchorsMain.Instance().GetCurrentUserInfos() }, shown);
			Assert.Equal(new Size(60, 40), image.Size);
			Assert.Equal(1, found);
			Assert.Equal(parent.GetId(), selected);
			// OK hands the last selection, the parent, back through the getters.
			Assert.Equal(parent.GetId(), browser.GetItemIdSelected());
			Assert.Equal("Preview parent " + unique, browser.GetItemNameSelected());
		}

		[Fact]
		public void NewChildAndEditAreStoredFromTheBrowsersMenu()
		{
			// The parent gets only a description, so the new child's edit dialog can be checked
			// for starting from the parent's parts.
			DataAnchorDefinition parent = DatabaseTests.Add("Menu parent " + unique, 1, "parent text", Size.Empty, Point.Empty, Point.Empty);
			DialogAnchorsDefinition browser = new DialogAnchorsDefinition();
			string startName = null;
			string startDescription = null;
			bool emptyNameRefused = false;
			bool applyEnabled = false;
			string treeText = null;
			int step = 0;

			// Steps: 0 New from the menu, 1 fill in the edit dialog, 2 read the tree and choose
			// Edit, 3 rename with Apply then Cancel, 4 OK on the browser.
			browser.SetItemIdSelected(parent.GetId());
			Answer.Dialogs(delegate(Form form)
			{
				if (form is DialogAnchorsDefinition && step == 0)
				{
					step++;
					ClickMenu(form, "menuItemNew");
				}
				else if (form is DialogAnchorDefinitionEdit && step == 1)
				{
					// A child starts from the parent's parts; an empty type name cannot be stored.
					startName = Find<TextBox>(form, "textBoxTypeName").Text;
					startDescription = Find<TextBox>(form, "textBoxDescriptionType").Text;
					Find<TextBox>(form, "textBoxTypeName").Text = "";
					// With an empty type name, OK is disabled, so the name is refused before
					// anything is stored.
					emptyNameRefused = !Find<Button>(form, "buttonOk").Enabled;
					Find<TextBox>(form, "textBoxTypeName").Text = "Menu child " + unique;
					Find<TextBox>(form, "textBoxDescriptionType").Text = "own text";
					step++;
					Click(form, "buttonOk");
				}
				else if (form is DialogAnchorsDefinition && step == 2)
				{
					// After OK, the browser has the new child selected.
					treeText = Find<TreeView>(form, "treeView").SelectedNode.Text;
					step++;
					ClickMenu(form, "menuItemEdit");
				}
				else if (form is DialogAnchorDefinitionEdit && step == 3)
				{
					// Apply stores at once; Cancel then closes without undoing it.
					Find<TextBox>(form, "textBoxTypeName").Text = "Menu edited " + unique;
					// Typing a new name enables Apply.
					applyEnabled = Find<Button>(form, "buttonApply").Enabled;
					Click(form, "buttonApply");
					step++;
					Click(form, "buttonCancel");
				}
				else if (form is DialogAnchorsDefinition && step == 4)
				{
					step++;
					Click(form, "buttonOk");
				}
			}, delegate() { browser.ShowDialog(); });

			Assert.Equal("Menu parent " + unique, startName);
			Assert.Equal("parent text", startDescription);
			Assert.True(emptyNameRefused);
			Assert.Equal("Menu child " + unique, treeText);
			Assert.True(applyEnabled);
			ArrayList children = DialogControllerAnchorsMain.Instance().GetChildAnchors(parent.GetId());
			// One child, listed as three entries; its name shows that Apply stored the rename
			// despite the Cancel.
			Assert.Equal(3, children.Count);
			Assert.Equal("Menu edited " + unique, children[1]);
			DataAnchorDefinition stored = DialogControllerAnchorsMain.Instance().GetAnchorDefinition((int)children[0], false);
			// The description typed over the inherited one is stored as the child's own.
			Assert.Equal("own text", stored.GetDescriptionData().GetString());
		}

		[Fact]
		public void HistoryListsTheAnchorsActionLogAndSortsItsColumns()
		{
			DataAnchorDefinition logged = DatabaseTests.Add("History " + unique, 1);
			// The insert entry from Add plus this update give the history two rows.
			DBControllerAnchorsDefinition.Instance().Log_DbTransaction(logged.GetId(), "second " + unique, DBControllerAnchorsDefinition.DBActionsAnchorsDefinition.UPDATE_ANCHOR);
			DialogAnchorHistory history = new DialogAnchorHistory();
			// The column-click handler is private; invoking it with a column index sorts the list
			// as a header click would.
			MethodInfo columnClick = typeof(DialogAnchorHistory).GetMethod("listViewHistoryNode_ColumnClick", BindingFlags.NonPublic | BindingFlags.Instance);
			string[] row = null;
			string[] descending = null;

			history.SetCurrentAnchorDefinition(logged.GetId());
			Answer.Dialogs(delegate(Form form)
			{
				ListView list = Find<ListView>(form, "listViewHistoryNode");
				// All subitems of the first row, the insert, read before any sorting.
				row = new string[list.Items[0].SubItems.Count];
				for (int i = 0; i < row.Length; i++)
					row[i] = list.Items[0].SubItems[i].Text;
				// Each click turns the order: the image column (all IDS_NONE) ascending, then the
				// id column descending.
				columnClick.Invoke(form, new object[] { list, new ColumnClickEventArgs(5) });
				columnClick.Invoke(form, new object[] { list, new ColumnClickEventArgs(0) });
				// Column 2 holds the logged description; after the descending sort, the update's
				// text comes first.
				descending = new string[] { list.Items[0].SubItems[2].Text, list.Items[1].SubItems[2].Text };
				form.Close();
			}, delegate() { history.ShowDialog(); });

			// Eight columns: the user at 1, the action at 4, the image at 5 and the anchor id at
			// 7.
			Assert.Equal(8, row.Length);
			Assert.Equal(DialogControllerAnchorsMain.Instance().GetCurrentUserInfos(), row[1], true);
			Assert.Equal("Insert anchor", row[4]);
			Assert.Equal("None", row[5]);
			Assert.Equal(logged.GetId().ToString(), row[7]);
			Assert.Equal("second " + unique, descending[0]);
			// The insert row's description, read before sorting, is now second.
			Assert.Equal(row[2], descending[1]);
		}

		[Fact]
		public void HistorySortsTheNoneMarkerApartFromTheNumbersBothWays()
		{
			// Stored with an image, so the insert row's image column holds a number and the update
			// row's holds the none marker.
			DataAnchorDefinition logged = DatabaseTests.Add("History image " + unique, 1, null, new Size(60, 40), Point.Empty, Point.Empty);
			DBControllerAnchorsDefinition.Instance().Log_DbTransaction(logged.GetId(), "no image " + unique, DBControllerAnchorsDefinition.DBActionsAnchorsDefinition.UPDATE_ANCHOR);
			DialogAnchorHistory history = new DialogAnchorHistory();
			MethodInfo columnClick = typeof(DialogAnchorHistory).GetMethod("listViewHistoryNode_ColumnClick", BindingFlags.NonPublic | BindingFlags.Instance);
			string[] ascending = null;
			string[] descending = null;

			history.SetCurrentAnchorDefinition(logged.GetId());
			Answer.Dialogs(delegate(Form form)
			{
				// The image column: the insert row holds the image's id, the logged row IDS_NONE.
				ListView list = Find<ListView>(form, "listViewHistoryNode");
				columnClick.Invoke(form, new object[] { list, new ColumnClickEventArgs(5) });
				// The ascending sort puts the marker first and the image's id second.
				ascending = new string[] { list.Items[0].SubItems[5].Text, list.Items[1].SubItems[5].Text };
				columnClick.Invoke(form, new object[] { list, new ColumnClickEventArgs(5) });
				descending = new string[] { list.Items[0].SubItems[5].Text, list.Items[1].SubItems[5].Text };
				form.Close();
			}, delegate() { history.ShowDialog(); });

			Assert.Equal("None", ascending[0]);
			Assert.NotEqual("None", ascending[1]);
			// The descending sort swaps them: the number comes first and the marker last.
			Assert.Equal(new string[] { ascending[1], "None" }, descending);
		}

		[Fact]
		public void ADefinitionRemovedMeanwhileIsNotEdited()
		{
			// A plain definition that is deleted while the browser shows it.
			DataAnchorDefinition removed = DatabaseTests.Add("Removed " + unique, 1);
			DialogAnchorsDefinition browser = new DialogAnchorsDefinition();
			string shown = null;
			int step = 0;

			// Step 0 deletes and presses Edit, step 1 takes any form and records its title, and
			// step 2 cancels the browser.
			browser.SetItemIdSelected(removed.GetId());
			Answer.Dialogs(delegate(Form form)
			{
				if (form is DialogAnchorsDefinition && step == 0)
				{
					// Another user deletes it while it is shown.
					DialogControllerAnchorsMain.Instance().DeleteAnchorDefinition(removed.GetId());
					step++;
					ClickMenu(form, "menuItemEdit");
				}
				else if (step == 1)
				{
					// Taken from whatever form opens next, edit dialog or not.
					shown = form.Text;
					step++;
					form.Close();
				}
				else if (form is DialogAnchorsDefinition && step == 2)
				{
					step++;
					Click(form, "buttonCancel");
				}
			}, delegate() { browser.ShowDialog(); });

			// Three steps mean the browser came back after the box and was cancelled.
			Assert.Equal(3, step);
			// The error message, not the edit dialog.
			Assert.Equal("Error", shown);
		}

		[Fact]
		public void AFileThatIsNoImageLeavesTheEditDialogAsItWas()
		{
			DataAnchorDefinition edited = DatabaseTests.Add("No image " + unique, 1);
			DialogAnchorsDefinition browser = new DialogAnchorsDefinition();
			// A temporary folder holding only a text file, so the picker offers no picture.
			string folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "no-image-" + unique);
			string text = System.IO.Path.Combine(folder, "notes.txt");
			string imageName = null;
			int step = 0;

			System.IO.Directory.CreateDirectory(folder);
			// Deleted at the end together with the folder.
			System.IO.File.WriteAllText(text, "no image");
			// Mono's picker opens in the folder it showed last: this one, with no picture in it, as the
			// picker's thumbnail thread and a closing picker can wait on each other.
			typeof(Form).Assembly.GetType("System.Windows.Forms.MWFConfig").GetMethod("SetValue").Invoke(null, new object[] { "FileDialog", "LastFolder", folder });
			// Steps: 0 Edit, 1 press Set Image, 2 pick the text file in the picker, 3 cancel the
			// browser.
			browser.SetItemIdSelected(edited.GetId());
			Answer.Dialogs(delegate(Form form)
			{
				if (form is DialogAnchorsDefinition && step == 0)
				{
					step++;
					ClickMenu(form, "menuItemEdit");
				}
				else if (form is DialogAnchorDefinitionEdit && step == 1)
				{
					// The name before the picker opens, to compare with the name after it closes.
					imageName = Find<TextBox>(form, "textBoxImageName").Text;
					// step is raised before the click because the picker opens inside Click. Later
					// ticks answer it as step 2 while this callback waits for Click to return.
					step++;
					Click(form, "buttonSetImage");
					// After the picker returns, the name is unchanged, so the text file was not
					// taken as an image.
					Assert.Equal(imageName, Find<TextBox>(form, "textBoxImageName").Text);
					step++;
					Click(form, "buttonCancel");
				}
				else if (step == 2)
				{
					// The picker: "All files", the text file's name, Open.
					foreach (Control control in form.Controls)
					{
						// The drop-down list is the file-type filter, and index 1 is its second
						// entry; the editable combo box takes the file's full path.
						if (control.GetType() == typeof(ComboBox) && ((ComboBox)control).DropDownStyle == ComboBoxStyle.DropDownList)
							((ComboBox)control).SelectedIndex = 1;
						else if (control.GetType() == typeof(ComboBox))
							control.Text = text;
					}
					((Button)form.AcceptButton).PerformClick();
				}
				else if (form is DialogAnchorsDefinition && step == 3)
				{
					step++;
					Click(form, "buttonCancel");
				}
			}, delegate() { browser.ShowDialog(); });
			// Removed once every dialog of the sequence has closed.
			System.IO.Directory.Delete(folder, true);

			// Four steps mean every dialog in the sequence was reached and closed.
			Assert.Equal(4, step);
		}

		/// <summary>
		/// Waits until the wait dialog runs its own message loop: its progress bar moves.
		/// </summary>
		static bool Running(Form dialog, string progressBar)
		{
			// At most 100 tries, 50 ms apart, about five seconds, before giving up with false.
			for (int i = 0; i < 100; i++)
			{
				// The handle check skips a dialog that is not yet shown; a value above 2 means the
				// bar has advanced several times.
				if (dialog != null && dialog.IsHandleCreated && Find<ProgressBar>(dialog, progressBar).Value > 2)
					return true;
				System.Threading.Thread.Sleep(50);
			}
			return false;
		}

		[Fact]
		public void WaitDialogsShowAndGo()
		{
			DialogControllerAnchorsMain main = DialogControllerAnchorsMain.Instance();
			int closed = 0;

			// The four public calls are made from this thread, as a host makes them.
			main.Start_LocalAction();
			// The dialog is created on another thread, so its static field is polled for up to
			// about five seconds.
			for (int i = 0; i < 100 && DialogLocalActionWait.waitdialog == null; i++)
				System.Threading.Thread.Sleep(50);
			DialogLocalActionWait local = DialogLocalActionWait.waitdialog;
			Assert.True(Running(local, "progressBar1"));
			local.FormClosed += delegate(object sender, FormClosedEventArgs e) { closed++; };
			// The private thread that shows the dialog, kept so its state can be checked after
			// Stop.
			System.Threading.Thread localThread = (System.Threading.Thread)typeof(DialogControllerAnchorsMain).GetField("LocalWaitDialogThread", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(main);
			main.Stop_LocalAction();
			// Stop clears the static field and closes the dialog exactly once.
			Assert.Null(DialogLocalActionWait.waitdialog);
			Assert.Equal(1, closed);
			// The shown dialog's thread left ShowDialog by itself, so it was not aborted
			Assert.Equal(System.Threading.ThreadState.Stopped, localThread.ThreadState);

			// A thread of the test's own, showing the database wait dialog as a host would.
			System.Threading.Thread waiting = new System.Threading.Thread(DialogDBTransactionWait.CreateDialogDBTransactionWait);
			waiting.Start();
			for (int i = 0; i < 100 && DialogDBTransactionWait.dbdialogwait == null; i++)
				System.Threading.Thread.Sleep(50);
			// Polled the same way as the local dialog above.
			DialogDBTransactionWait shown = DialogDBTransactionWait.dbdialogwait;
			Assert.True(Running(shown, "progressBarInfinite"));
			shown.FormClosed += delegate(object sender, FormClosedEventArgs e) { closed++; };
			// Called from this thread while the dialog runs on the other one.
			DialogDBTransactionWait.DisposeDialogDBTransactionWait();
			// Closed on its own thread, whose ShowDialog then returns.
			Assert.True(waiting.Join(5000));
			Assert.Equal(2, closed);
			// The static field is cleared and the form disposed.
			Assert.Null(DialogDBTransactionWait.dbdialogwait);
			Assert.True(shown.IsDisposed);
		}
	}
}
