/*
 * Checks how DataAnchorDefinition chooses between its own and inherited image size, image points
 * and description, and how DialogControllerAnchorsEdit shows a parent's parts to a new child
 * definition. Two static helpers build the image and point parts that the tests pass to the
 * definition's setters. Each test asserts after every setter call, so the order of calls inside a
 * test is part of what is checked.
 */
using System.Drawing;
using MShapeGUI;
using Xunit;

namespace MShapeGUI.Tests
{
	/// <summary>
	/// The rules the browser's preview and the edit dialog show: an own part wins, an inherited
	/// part is the fallback, and an inherited point deprecated by a new own image is not shown.
	/// </summary>
	[Collection("Anchors")]
	public class InheritanceRulesTests
	{
		/// <summary>
		/// Builds a point part holding (x, y); SetPoint takes its argument by ref, so the point
		/// goes through a local first.
		/// </summary>
		static DataAnchorImagePoints ImagePoint(int x, int y)
		{
			DataAnchorImagePoints point = new DataAnchorImagePoints();
			Point p = new Point(x, y);
			point.SetPoint(ref p);
			return point;
		}

		/// <summary>
		/// Builds an image part of the given size, using a local for the same ref reason as
		/// ImagePoint.
		/// </summary>
		static DataAnchorImage Image(int width, int height)
		{
			DataAnchorImage image = new DataAnchorImage();
			Size size = new Size(width, height);
			image.SetSize(ref size);
			return image;
		}

		[Fact]
		public void OwnPartWinsAndInheritedPartIsTheFallback()
		{
			DataAnchorDefinition definition = new DataAnchorDefinition();
			Size size = Size.Empty;
			Point male = Point.Empty;
			Point female = Point.Empty;

			// A fresh definition has neither own nor inherited parts, so the getters return false.
			Assert.False(definition.GetImageSize(ref size));
			Assert.False(definition.GetImageMalePoint(ref male));

			definition.SetInheritImageData(Image(40, 30));
			definition.SetInheritImagePointMaleData(ImagePoint(1, 2));
			definition.SetInheritImagePointFemaleData(ImagePoint(3, 4));
			// Only the female point gets an own value, so the male point should come from the
			// inherited (1, 2) and the female from the own (5, 6).
			definition.SetImagePointFemaleData(ImagePoint(5, 6));

			Assert.True(definition.GetImageSize(ref size));
			Assert.Equal(new Size(40, 30), size);
			Assert.True(definition.GetImageMalePoint(ref male));
			Assert.Equal(new Point(1, 2), male);
			Assert.True(definition.GetImageFemalePoint(ref female));
			Assert.Equal(new Point(5, 6), female);

			// An own image set after the inherited one wins: 80x60 replaces 40x30.
			definition.SetImageData(Image(80, 60));
			Assert.True(definition.GetImageSize(ref size));
			Assert.Equal(new Size(80, 60), size);
		}

		[Fact]
		public unsafe void DescriptionFallsBackToInheritedThenToTheNothingDefinedKey()
		{
			DataAnchorDefinition definition = new DataAnchorDefinition();
			DataAnchorDescription inherited = new DataAnchorDescription();
			bool okdefine;

			// With no own or inherited description, the getter returns this key and clears the
			// flag.
			Assert.Equal("IDS_NOTHINGDEFINE", definition.GetTextDescription(&okdefine));
			Assert.False(okdefine);

			inherited.SetString("from the parent");
			definition.SetInheritDescriptionData(inherited);
			Assert.Equal("from the parent", definition.GetTextDescription(&okdefine));
			Assert.True(okdefine);

			definition.SetDecription("own");
			Assert.Equal("own", definition.GetTextDescription(&okdefine));
			// Removing the own text brings back the inherited description.
			definition.RemoveTextDescription();
			Assert.Equal("from the parent", definition.GetTextDescription(&okdefine));
		}

		[Fact]
		public void EditDialogHidesAnInheritedPointDeprecatedByANewImage()
		{
			DataAnchorDefinition parent = new DataAnchorDefinition();
			DialogControllerAnchorsEdit controller = new DialogControllerAnchorsEdit();
			Point male = Point.Empty;
			Point female = Point.Empty;

			parent.SetId(7);
			parent.SetTypeName("Parent");
			parent.SetImageData(Image(40, 30));
			parent.SetImagePointMaleData(ImagePoint(10, 20));
			parent.SetImagePointFemaleData(ImagePoint(30, 25));

			// A new child starts from the parent's parts, as inherited ones only.
			controller.SetCurrentAnchorDefinitionNew(parent);
			// The flag and the two getters show the parent's male point as inherited only, not as
			// the child's own.
			Assert.True(controller.GetbInheritImagePointMale());
			Assert.False(controller.GetMalePoint(ref male));
			Assert.True(controller.GetInheritMalePoint(ref male));
			Assert.Equal(new Point(10, 20), male);
			Assert.Equal(7, controller.GetCurrentAnchorDefinitionData().GetIdAnchor());

			// An own image deprecates the inherited points; resetting it brings them back.
			controller.DeprecateInheritedImagePointMaleInformations();
			controller.DeprecateInheritedImagePointFemaleInformations();
			Assert.False(controller.GetInheritMalePoint(ref male));
			Assert.False(controller.GetInheritFemalePoint(ref female));
			// After the deprecation, the own male point (3, 4) is what the own getter returns.
			controller.SetMaleImagePointsInformations(new Point(3, 4));
			Assert.True(controller.GetMalePoint(ref male));
			Assert.Equal(new Point(3, 4), male);

			// Approving the female point alone makes the parent's (30, 25) visible again.
			controller.ApproveInheritedImagePointFemaleInformations();
			Assert.True(controller.GetInheritFemalePoint(ref female));
			Assert.Equal(new Point(30, 25), female);
		}
	}
}
