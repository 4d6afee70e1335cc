/*
 * Exercises the 3D view page of a shown MainForm through reflection. Private fields of the form
 * and view are read by name, toolbar items are clicked by their text, and the forest manager's
 * event delegate is invoked directly. Each test makes its changes and calls Render before it reads
 * the _trees or _deadTrees lists. In the last test the first Render has to show an ErrorDialog,
 * and later renders have to leave the view untouched.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SlimDX;
using Teldevex.Galrivik.BaseLayer.GalrivikForms;
using Teldevex.Galrivik.BaseLayer.Graphics;
using Teldevex.Galrivik.DomainLayer.StandVis.Visual;
using Xunit;
using EventType = Teldevex.Galrivik.DomainLayer.StandVis.Visual.VisualTreeEventArgs.EventType;

namespace StandVis.Tests
{
	// The 3D view page as MainForm opens it and renders it each idle tick. U1's 0.04 ha hold 4 pines
	// and 2 birches (10 m high).
	public partial class JobTests
	{
		/// <summary>
		/// Reads a private instance field declared on the object's runtime type. GetField with
		/// these flags does not return private fields of a base class, and an unknown name gives
		/// null, so GetValue then throws.
		/// </summary>
		private static object member(object owner, string name) => owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);

		private Control view => (Control)member(_form, "_graphicalView");

		/// <summary>
		/// Casts every element of the named list field to IDrawable, so any other element type
		/// throws InvalidCastException.
		/// </summary>
		private List<IDrawable> drawn(string list) => ((IEnumerable)member(view, list)).Cast<IDrawable>().ToList();

		/// <summary>
		/// Unlike JobTests.item, this matches the exact Text, with no '&amp;' stripping, in the
		/// view's first ToolStrip. Single needs exactly one such item.
		/// </summary>
		private void toolbar(string text) => find<ToolStrip>(view).Items.Cast<ToolStripItem>().Single(i => i.Text == text).PerformClick();

		/// <summary>
		/// Calls the delegate stored in the VisualTreeEvent field, with the manager as sender. Its
		/// subscribers get the changes without any method of the manager being called.
		/// </summary>
		private void raise(VisualForestManager manager, Dictionary<VisualTree, EventType> changes) =>
			((Delegate)member(manager, "VisualTreeEvent")).DynamicInvoke(manager, new VisualTreeEventArgs(changes));

		[Fact]
		public void AUnitsVisualTreesBecomeDrawablesAndAThinningRemovesSome()
		{
			choose("U1");
			_form.Render();
			Assert.Equal(6, drawn("_trees").Count);
			// Y 5 selects the 2 birches, which are 10 m high. The pines are 20 m high and end up
			// at 110 on the 100 m terrain, so a tree's Y is half its height above the ground.
			Assert.Equal(2, drawn("_trees").Count(t => t.World.TranslationComponent().Y == 5));

			click("Thin (30 % of the stems)");
			_form.Render();
			// A thinning of 30 % is expected to leave 4 of the 6 drawables (6 × 0.7 = 4.2).
			Assert.Equal(4, drawn("_trees").Count);
		}

		[Fact]
		public void ARotateButtonTurnsTheCamerasYaw()
		{
			var camera = (CameraController)member(view, "_cameraController");
			toolbar("Rotate Left");
			Assert.Equal(1, camera.Yaw);
		}

		[Fact]
		public void AHeightMapLiftsTheTerrainAndTheTrees()
		{
			choose("U1");
			_form.Render();
			string tiff = Path.Combine(_dir, "white.tif");
			using (var image = new Bitmap(4, 4))
			{
				using (var graphics = Graphics.FromImage(image))
					graphics.Clear(Color.White);
				image.Save(tiff, ImageFormat.Tiff);
			}

			Assert.True(dialog<Form>(() => toolbar("Load height map"), d =>
			{
				// The file name box is the ComboBox with the editable DropDown style. Typing the
				// TIFF's path there and pressing Open loads it.
				all(d).OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = tiff;
				press(d, "Open");
			}));

			// White is the top of the unit's terrain, 100 m up.
			var terrain = member(view, "_terrain");
			Assert.All(((TerrainMesh)terrain.GetType().GetField("Mesh").GetValue(terrain)).Heights.Cast<float>(), h => Assert.Equal(100, h));
			Assert.Equal(2, drawn("_trees").Count(t => t.World.TranslationComponent().Y == 105));

			// Stems that come back stand on it too.
			click("Thin (30 % of the stems)");
			_form.Render();
			click("Back");
			_form.Render();
			Assert.Equal(new[] { 105f, 105, 110, 110, 110, 110 }, drawn("_trees").Select(t => t.World.TranslationComponent().Y).OrderBy(y => y));
		}

		[Fact]
		public void AScreenshotWritesAJpegOfTheViewsSize()
		{
			choose("U1");
			_form.Render();
			// The shot3d_*.jpg files that exist before the click are listed, so Except leaves only
			// the new shot. Single fails if none or several appeared in the working folder.
			var before = Directory.GetFiles(".", "shot3d_*.jpg");
			toolbar("Screenshot");
			string shot = Directory.GetFiles(".", "shot3d_*.jpg").Except(before).Single();
			try
			{
				using (var image = Image.FromFile(shot))
				{
					Assert.Equal(ImageFormat.Jpeg, image.RawFormat);
					Assert.Equal(find<Teldevex.Galrivik.BaseLayer.Graphics.UI.Viewport>(view).ClientSize, image.Size);
				}
			}
			finally
			{
				File.Delete(shot);
			}
		}

		[Fact]
		public void DeadTreesAreDrawnFromTheDeadTextures()
		{
			choose("U1");
			_form.Render();
			var manager = (VisualForestManager)member(_form, "_visualForestManager");
			var trees = manager.VisualForest.VisualTrees.GetVisualTrees(unit.Trees[0]).ToList();
			// trees[0] dies where it stands, and a new dead stem is added at (1, 1). Both are
			// expected in _deadTrees.
			raise(manager, new Dictionary<VisualTree, EventType> { [trees[0]] = EventType.DiedNaturally, [new VisualTree(trees[0].Tree, new Stem(new PointF(1, 1)))] = EventType.AddedDead });
			// Dying and then removed before a frame: the tree is gone.
			raise(manager, new Dictionary<VisualTree, EventType> { [trees[1]] = EventType.DiedNaturally });
			raise(manager, new Dictionary<VisualTree, EventType> { [trees[1]] = EventType.RemovedDead });
			_form.Render();

			// Removing trees[0] and trees[1] leaves 4 of the 6 live drawables.
			Assert.Equal(4, drawn("_trees").Count);
			Assert.Equal(2, drawn("_deadTrees").Count);
			Assert.All(drawn("_deadTrees"), t => Assert.StartsWith("Textures/Dead/", t.DrawableDescription.Textures["Albedo"]));
			Assert.Null(trees[1].Drawable);
		}

		[Fact]
		public void AnUnhealthyViewStopsAfterItsError()
		{
			// Without its art the renderer can't add the trees.
			string folder = Environment.CurrentDirectory;
			// Switching to the empty test folder means the art can't be found. The finally
			// restores the folder even when the dialog assertion fails.
			Environment.CurrentDirectory = _dir;
			try
			{
				choose("U1");
				Assert.True(dialog<ErrorDialog>(_form.Render, d =>
				{
					Assert.Contains("Art file not found", find<TextBox>(d).Text);
					d.Close();
				}));
			}
			finally
			{
				Environment.CurrentDirectory = folder;
			}

			// After the error, a thinning followed by another Render must show no dialog and
			// change no drawables. It must also leave no queued visual forest changes.
			int trees = drawn("_trees").Count;
			click("Thin (30 % of the stems)");
			Assert.False(dialog<ErrorDialog>(_form.Render, d => d.Close()));
			Assert.Equal(trees, drawn("_trees").Count);
			Assert.Empty((IDictionary)member(view, "_visualForestChanges"));
		}
	}
}
