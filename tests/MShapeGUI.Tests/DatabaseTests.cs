/*
 * Checks what the anchor-definition controllers store and read back, calling them the way the
 * dialogs do. It runs in the "Anchors" collection, whose AnchorsDatabase fixture has already
 * logged the process-wide controller in. xUnit builds a new instance for each test, so every test
 * gets its own eight-character suffix and its own OpenDBTransaction call before it runs. Records
 * are created through the static Add, which DialogTests also uses, and are then read back through
 * main, DBControllerAnchors or the raw connection. Names carry the suffix so that searches and
 * name checks match only this test's records in the shared database.
 */
using System;
using System.Collections;
using System.Data.SqlClient;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using MShapeGUI;
using Xunit;

namespace MShapeGUI.Tests
{
	/// <summary>
	/// The stored records, through the controllers as the dialogs call them, against the stand-in.
	/// </summary>
	[Collection("Anchors")]
	public class DatabaseTests
	{
		readonly AnchorsDatabase database;
		/// <summary>
		/// The single main controller that Instance returns, shared with the fixture and with every
		/// other test in the collection.
		/// </summary>
		readonly DialogControllerAnchorsMain main;
		/// <summary>
		/// The first eight hex digits of a fresh GUID, appended to every name this test stores, so
		/// a search for it matches only this test's definitions.
		/// </summary>
		readonly string unique = Guid.NewGuid().ToString("N").Substring(0, 8);

		public DatabaseTests(AnchorsDatabase database)
		{
			this.database = database;
			main = DialogControllerAnchorsMain.Instance();
			// Runs before each test; the rights test shows that this call is where the current
			// user's rights are read again.
			main.OpenDBTransaction();
		}

		/// <summary>
		/// A definition built and stored as the edit dialog does it, under parent (1: a new root).
		/// </summary>
		internal static DataAnchorDefinition Add(string name, int parent, string description, Size imageSize, Point male, Point female)
		{
			// One fresh edit controller per definition, so no pending change from an earlier Add
			// carries over.
			DialogControllerAnchorsEdit edit = new DialogControllerAnchorsEdit();
			// Ids above 1 name a stored parent, fetched without its inherited parts. 1 is the
			// root, as the tree path starting at 1 shows; 1 or less starts a new top-level
			// definition.
			if (parent > 1)
				edit.SetCurrentAnchorDefinitionNew(DialogControllerAnchorsMain.Instance().GetAnchorDefinition(parent, false));
			else
				edit.SetCurrentAnchorDefinitionNewRoot();
			edit.SetTypeName(name);
			// A null description leaves it unset, which is how the inheritance tests give a
			// definition nothing of its own.
			if (description != null)
				edit.SetDecription(description);
			// Size.Empty marks no image. Otherwise a blank bitmap of that size is stored under the
			// name plus "-image" with the ".jpg" extension, which the read-back test expects.
			if (!imageSize.IsEmpty)
				edit.SetImageInformations(new Bitmap(imageSize.Width, imageSize.Height), name + "-image", ".jpg", imageSize);
			// Point.Empty, the origin, marks no point, so Add cannot store a point at (0, 0).
			if (!male.IsEmpty)
				edit.SetMaleImagePointsInformations(male);
			if (!female.IsEmpty)
				edit.SetFemaleImagePointsInformations(female);
			// False stores a new definition. It then has an id above the root's 1, and the
			// controller reports nothing unsaved.
			Assert.True(edit.SetAnchorDefinitionToDB(false));
			Assert.True(edit.GetCurrentAnchorDefinitionId() > 1);
			Assert.False(edit.isModified());
			// The returned data carries the new ids, which callers pass on as parent ids.
			return edit.GetCurrentAnchorDefinitionData();
		}

		/// <summary>
		/// A bare definition with no description, image or points, so every part it shows is
		/// inherited.
		/// </summary>
		internal static DataAnchorDefinition Add(string name, int parent)
		{
			return Add(name, parent, null, Size.Empty, Point.Empty, Point.Empty);
		}

		[Fact]
		public void DefinitionWithAllPartsIsReadBackWhole()
		{
			// A child of the root with every part set, so each part can be read back on its own.
			DataAnchorDefinition added = Add("Whole " + unique, 1, "all parts", new Size(40, 30), new Point(5, 6), new Point(30, 20));
			// Read through a separate DBControllerAnchors rather than main, so the values come
			// from storage and not from the edit controller's copy.
			DataAnchorDefinition read = new DBControllerAnchors().GetAllAnchorInformations(added.GetId());

			Assert.Equal("Whole " + unique, read.GetTypeName());
			Assert.Equal("all parts", read.GetDescriptionData().GetString());
			// GetIdAnchor is the parent's id, 1 here because Add was given the root.
			Assert.Equal(1, read.GetIdAnchor());
			Assert.Equal(added.GetImageData().GetId(), read.GetImageData().GetId());
			Assert.Equal("Whole " + unique + "-image", read.GetImageData().GetName());
			Assert.Equal(".jpg", read.GetImageData().GetExtension());
			Assert.Equal(new Size(40, 30), read.GetImageData().GetSize());
			Assert.Equal(new Point(5, 6), read.GetImagePointMaleData().GetPoint());
			Assert.Equal(new Point(30, 20), read.GetImagePointFemaleData().GetPoint());

			// The picture itself comes back from its raw data.
			DataAnchorDefinition shown = main.GetAnchorDefinition(added.GetId(), false);
			// This path decodes the stored raw data into a bitmap, so the blank 40 by 30 image
			// comes back at its size.
			Assert.Equal(new Size(40, 30), shown.GetImage().Size);
			Assert.Equal(added.GetImagePointMaleData().GetId(), shown.GetImagePointMaleData().GetId());

			// Raw data that is no picture leaves the image unset and the connection closed.
			DBControllerAnchorsDefinition controller = DBControllerAnchorsDefinition.Instance();
			// Start and Stop bracket direct use of the controller's shared connection.
			controller.Start_AnchorsDefinitionDBResume();
			SqlCommand command = new SqlCommand("dbo.[AT_UpdateImageRawData]", controller.GetAnchorsDefinitionConnection());
			command.CommandType = System.Data.CommandType.StoredProcedure;
			command.Parameters.Add("@IdImage", System.Data.SqlDbType.Int, 4).Value = added.GetImageData().GetId();
			// Three bytes that form no image, written over the stored picture through the stored
			// procedure.
			command.Parameters.Add("@RawData", System.Data.SqlDbType.VarBinary, int.MaxValue).Value = new byte[] { 1, 2, 3 };
			command.ExecuteNonQuery();
			controller.Stop_AnchorsDefinitionDBResume();
			DataAnchorImage broken = new DataAnchorImage();
			broken.SetId(added.GetImageData().GetId());
			// A record holding only the image id is enough for GetImageRawData to look the data
			// up.
			new DBControllerImages().GetImageRawData(broken);
			Assert.Null(broken.GetImage());
			// Even when decoding fails, the connection ends closed, so the next call can open it
			// again.
			Assert.Equal(System.Data.ConnectionState.Closed, controller.GetAnchorsDefinitionConnection().State);
		}

		[Fact]
		public unsafe void EditedDescriptionAndPointOfAStoredDefinitionAreStored()
		{
			// Stored first through Add, with a description and a male point that the edit then
			// replaces.
			DataAnchorDefinition added = Add("Edited " + unique, 1, "first text", new Size(40, 30), new Point(5, 6), new Point(30, 20));

			// As the edit dialog does it: the stored definition, its description typed over, its
			// male point placed again, then Apply.
			DialogControllerAnchorsEdit edit = new DialogControllerAnchorsEdit();
			// Edit mode on the stored definition, unlike Add, which starts from a new one.
			edit.SetCurrentAnchorDefinitionEdit(main.GetAnchorDefinition(added.GetId(), false));
			edit.SetDecription("second text");
			edit.SetMaleImagePointsInformations(new Point(12, 14));
			// IfUpdateCurrentAnchor writes through two int pointers, which is why the method is
			// unsafe; the values it writes are not checked here.
			int id1 = 0;
			int id2 = 0;
			edit.IfUpdateCurrentAnchor(&id1, &id2);
			// True stores the changes to the existing record rather than inserting a new one.
			Assert.True(edit.SetAnchorDefinitionToDB(true));

			DataAnchorDefinition read = new DBControllerAnchors().GetAllAnchorInformations(added.GetId());
			Assert.Equal("second text", read.GetDescriptionData().GetString());
			Assert.Equal(new Point(12, 14), read.GetImagePointMaleData().GetPoint());
		}

		[Fact]
		public void ChildInheritsTheMissingPartsFromItsNearestAncestors()
		{
			// Three levels: the parent has every part, the child only a description, and the
			// grandchild nothing of its own.
			DataAnchorDefinition parent = Add("Parent " + unique, 1, "parent text", new Size(20, 10), new Point(2, 3), new Point(8, 9));
			DataAnchorDefinition child = Add("Child " + unique, parent.GetId(), "child text", Size.Empty, Point.Empty, Point.Empty);
			DataAnchorDefinition grandchild = Add("Grandchild " + unique, child.GetId());

			DataAnchorDefinition shown = main.GetAnchorDefinition(grandchild.GetId(), false);
			// The grandchild's own description stays null. The inherited one comes from the
			// nearest ancestor that has one, which is the child, not the parent two levels up.
			Assert.Null(shown.GetDescriptionData());
			Assert.Equal("child text", shown.GetInheritDescriptionData().GetString());
			Assert.Equal(child.GetId(), shown.GetIdInheritDescription());
			// Image and male point are missing on the child too, so the walk goes on to the parent
			// for them.
			Assert.Equal(parent.GetId(), shown.GetIdInheritImage());
			Assert.Equal(parent.GetId(), shown.GetIdInheritImageMalePoint());
			Point male = Point.Empty;
			// True because an inherited male point exists; the ref argument receives the parent's
			// (2, 3).
			Assert.True(shown.GetImageMalePoint(ref male));
			Assert.Equal(new Point(2, 3), male);
			Assert.NotNull(shown.GetImage());

			// Without inherit the walk stops at the own parts; with it the parents' are added.
			DataAnchorDefinition own = main.GetAnchorDefinition(child.GetId(), false);
			// With inherit false, the child keeps only its own parts and has no inherited
			// description.
			Assert.Null(own.GetInheritDescriptionData());
			DataAnchorDefinition both = main.GetAnchorDefinition(child.GetId(), true);
			// With inherit true, both are filled: the own "child text" and the parent's "parent
			// text" as the inherited one.
			Assert.Equal("child text", both.GetDescriptionData().GetString());
			Assert.Equal("parent text", both.GetInheritDescriptionData().GetString());

			// The public one-level calls give the same parts.
			DataAnchorDefinition record = new DataAnchorDefinition();
			// GetAnchor needs only the id set and fills in the name and parent id.
			record.SetId(grandchild.GetId());
			new DBControllerAnchors().GetAnchor(record);
			Assert.Equal("Grandchild " + unique, record.GetTypeName());
			Assert.Equal(child.GetId(), record.GetIdAnchor());
			// Reading one level from the child gives its description. The image sits a level
			// higher, on the parent, so it stays null.
			new DBControllerAnchors().GetInheritAnchors(record, child.GetId());
			Assert.Equal("child text", record.GetInheritDescriptionData().GetString());
			Assert.Null(record.GetInheritImageData());
		}

		[Fact]
		public void ChildrenAreListedAndFoundBySearch()
		{
			// Beta is added before Alpha, so the listing order below comes from the names, not
			// from the insertion order.
			DataAnchorDefinition parent = Add("Listing " + unique, 1);
			DataAnchorDefinition beta = Add("Beta " + unique, parent.GetId());
			DataAnchorDefinition alpha = Add("Alpha " + unique, parent.GetId(), "described as SEEK" + unique, Size.Empty, Point.Empty, Point.Empty);

			ArrayList children = main.GetChildAnchors(parent.GetId());
			// GetChildAnchors flattens each child into three entries: id, name and deprecated
			// status. The status is 0 for both here, and Alpha comes first.
			Assert.Equal(new object[] { alpha.GetId(), "Alpha " + unique, 0, beta.GetId(), "Beta " + unique, 0 }, children.ToArray());

			// Lower-case "seek" finds the upper-case "SEEK" in Alpha's description, so the search
			// ignores case and looks at descriptions. Beta has no match.
			ArrayList found = main.SearchAnchors("seek" + unique);
			Assert.Equal(new object[] { alpha.GetId(), "Alpha " + unique, 0 }, found.ToArray());
			// The upper-cased suffix matches the names of Listing, Beta and Alpha. Three
			// definitions of three entries each give 9, with Alpha counted once although both its
			// name and its description match.
			Assert.Equal(9, main.SearchAnchors(unique.ToUpper()).Count);

			ArrayList path = main.GetTreePathFromRootToNode(beta.GetId(), false, true);
			// The path runs from the root 1 through the parent down to beta itself.
			Assert.Equal(new object[] { 1, parent.GetId(), beta.GetId() }, path.ToArray());
		}

		[Fact]
		public void DeprecateApproveAndDeleteActOnTheWholeSubtree()
		{
			DataAnchorDefinition top = Add("Top " + unique, 1);
			DataAnchorDefinition middle = Add("Middle " + unique, top.GetId());
			DataAnchorDefinition bottom = Add("Bottom " + unique, middle.GetId());

			// Deprecating top marks its whole subtree, so bottom, two levels down, reports status
			// 1.
			Assert.True(main.DeprecateAnchorDefinition(top.GetId()));
			Assert.Equal(1, main.GetAnchorDefinition(bottom.GetId(), false).GetDeprecatedStatus());
			// In the flat child list the status sits two entries after the id, so IndexOf of top's
			// id plus 2 reads top's status in the root's listing.
			Assert.NotEqual(0, (int)main.GetChildAnchors(1)[main.GetChildAnchors(1).IndexOf(top.GetId()) + 2]);

			// Approving middle clears middle and everything below it, but top, above it, stays
			// deprecated.
			Assert.True(main.ApproveAnchorDefinition(middle.GetId()));
			Assert.Equal(0, main.GetAnchorDefinition(bottom.GetId(), false).GetDeprecatedStatus());
			Assert.NotEqual(0, main.GetAnchorDefinition(top.GetId(), false).GetDeprecatedStatus());

			// Deleting top removes its descendants too: bottom's id check gives -1, middle reads
			// as null, and a second delete of top fails.
			Assert.True(main.DeleteAnchorDefinition(top.GetId()));
			Assert.Equal(-1, main.CheckAnchorDefinitionId(bottom.GetId()));
			Assert.Null(main.GetAnchorDefinition(middle.GetId(), false));
			Assert.False(main.DeleteAnchorDefinition(top.GetId()));
		}

		[Fact]
		public void MoveCountsItsWarningsThenMovesAndSuppressesThePoints()
		{
			// From and to each have an image and a description but no points; moved, below from,
			// has only its own two points.
			DataAnchorDefinition from = Add("From " + unique, 1, "from text", new Size(20, 20), Point.Empty, Point.Empty);
			DataAnchorDefinition to = Add("To " + unique, 1, "to text", new Size(30, 30), Point.Empty, Point.Empty);
			DataAnchorDefinition moved = Add("Moved " + unique, from.GetId(), null, Size.Empty, new Point(4, 4), new Point(9, 9));

			// Moving under to would suppress two points, male and female; moving under its current
			// parent suppresses none.
			Assert.Equal(2, main.IfMoveAnchorDefinitionPointSupress(moved.GetId(), to.GetId()));
			// Both counts are positive because moved inherits from's image and description, and to
			// has others.
			Assert.True(main.IfMoveAnchorDefinitionImageChanged(moved.GetId(), to.GetId()) > 0);
			Assert.True(main.IfMoveAnchorDefinitionDescriptionChanged(moved.GetId(), to.GetId()) > 0);
			Assert.Equal(0, main.IfMoveAnchorDefinitionPointSupress(moved.GetId(), from.GetId()));

			Assert.True(main.MoveAnchorDefinition(moved.GetId(), to.GetId()));
			// After the move, the points are gone and the description now comes from to.
			DataAnchorDefinition shown = main.GetAnchorDefinition(moved.GetId(), false);
			Assert.Equal(to.GetId(), shown.GetIdAnchor());
			Assert.Null(shown.GetImagePointMaleData());
			Assert.Equal("to text", shown.GetInheritDescriptionData().GetString());
			// With no points left, no move suppresses any.
			Assert.Equal(0, main.IfMoveAnchorDefinitionPointSupress(moved.GetId(), from.GetId()));
		}

		[Fact]
		public void ActionLogListsTheUserAndTheAction()
		{
			DataAnchorDefinition logged = Add("Logged " + unique, 1);
			// Add already logged the insert; this adds one update entry with its own text.
			DBControllerAnchorsDefinition.Instance().Log_DbTransaction(logged.GetId(), "checked " + unique, DBControllerAnchorsDefinition.DBActionsAnchorsDefinition.UPDATE_ANCHOR);

			ArrayList log = main.GetFullInfoActionlogByAnchor(logged.GetId());
			// Two entries, oldest first: the insert, then the update.
			Assert.Equal(2, log.Count);
			DataAnchorLog inserted = (DataAnchorLog)log[0];
			DataAnchorLog noted = (DataAnchorLog)log[1];
			// The third argument makes the user-name comparison ignore case.
			Assert.Equal(main.GetCurrentUserInfos(), inserted.GetUserName(), true);
			Assert.Equal("Insert anchor", inserted.GetCodeActionsLog_Description());
			Assert.Equal(logged.GetId(), inserted.GetIdAnchor());
			Assert.Equal("checked " + unique, noted.GetActionsLog_Description());
			Assert.Equal("Update anchor", noted.GetCodeActionsLog_Description());
			// The date is local time and must lie within five minutes of now.
			Assert.True((DateTime.Now - noted.GetDate()).TotalMinutes < 5);
		}

		[Fact]
		public void UsersAreCreatedOnceAndKeepTheirRights()
		{
			DBControllerAnchorsDefinition controller = DBControllerAnchorsDefinition.Instance();
			string name = "tester-" + unique;

			controller.Start_AnchorsDefinitionDBResume();
			// A users controller on the connection opened just above; a new one is built for each
			// open span.
			DBControllerUsers users = new DBControllerUsers(controller.GetAnchorsDefinitionConnection());
			// An unknown name gives id 0.
			Assert.Equal(0, users.GetIdUser(name));
			int id = users.SetIdUser(name);
			Assert.True(id > 0);
			Assert.Equal(1, users.SetRightUser(id, 1));
			// SetRightUser returns 1 for an existing user and 0 for an id that has no user.
			Assert.Equal(0, users.SetRightUser(999999, 1));
			controller.Stop_AnchorsDefinitionDBResume();

			controller.Start_AnchorsDefinitionDBResume();
			users = new DBControllerUsers(controller.GetAnchorsDefinitionConnection());
			// The same name gives the same id after reopening, so SetIdUser stored it.
			Assert.Equal(id, users.GetIdUser(name));
			Assert.Equal(1, users.GetCurrentRightsUser());
			controller.Stop_AnchorsDefinitionDBResume();

			// The current user's rights, as the browser's status bar switches them.
			main.ResetCurrentRightsUser(1);
			main.OpenDBTransaction();
			Assert.Equal(1, main.GetCurrentRightsUser());
			main.ResetCurrentRightsUser(0);
			main.OpenDBTransaction();
			Assert.Equal(0, main.GetCurrentRightsUser());
		}

		[Fact]
		public void RefusedCallIsReportedWithTheServersTextAndTheCallerGoesOn()
		{
			// Moving top under its own child would make a cycle, which the server refuses.
			DataAnchorDefinition top = Add("Cycle " + unique, 1);
			DataAnchorDefinition below = Add("Below " + unique, top.GetId());
			// Null unless Mono's local event log is configured; in that case the error must also
			// appear in a log file there.
			string logFolder = EventLogFolder();
			bool moved = true;
			int boxes = 0;

			// Every form that shows is counted and closed, so the error box does not block the
			// move call.
			Answer.Dialogs(delegate(Form form)
			{
				// The message box of Catch_AnchorsDefinitionDBResumeError.
				boxes++;
				form.Close();
			}, delegate()
			{
				moved = main.MoveAnchorDefinition(top.GetId(), below.GetId());
			});

			// The refused call returns false instead of throwing, and exactly one box was shown.
			Assert.False(moved);
			Assert.Equal(1, boxes);
			// After the refusal, top is still found in the tree, at the head of its own path.
			Assert.Equal(top.GetId(), main.GetTreePathFromRootToNode(top.GetId(), true, true)[0]);
			if (logFolder != null)
				Assert.Contains(Directory.GetFiles(logFolder, "*.log", SearchOption.AllDirectories), delegate(string file)
				{
					// The log names the stored procedure of the refused call.
					return File.ReadAllText(file).Contains("AT_UpdateAnchorParent");
				});
		}

		/// <summary>
		/// The folder of Mono's local event log, when MONO_EVENTLOG_TYPE sets one.
		/// </summary>
		static string EventLogFolder()
		{
			// For example, "local:/tmp/events" yields the folder "/tmp/events"; any other value,
			// or none, yields null.
			string type = Environment.GetEnvironmentVariable("MONO_EVENTLOG_TYPE");
			if (type == null || !type.StartsWith("local:"))
				return null;
			return type.Substring("local:".Length);
		}
	}
}
