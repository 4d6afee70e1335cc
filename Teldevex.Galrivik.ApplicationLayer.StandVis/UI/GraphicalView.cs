/*
 * A Windows Forms control that shows a 3D stand of trees on a terrain inside a Viewport and lets
 * the user steer the camera. Tree changes from the VisualForestManager are queued per tree by
 * VisualTreeEventHandler, merged, and applied at the start of each Render call, before input
 * handling and drawing. Mouse and keyboard handlers only record state, and handleInput turns it
 * into camera motion once per frame using stopwatch time. OnRendererCreated has to run before
 * Render, because it creates the camera controller and text that Render and setTerrainDimensions
 * use. Replacing the treatment unit resizes the terrain to the unit's polygon envelope and drops
 * any loaded height map.
 */
#region

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Teldevex.Galrivik.ApplicationLayer.StandVis.Drawable;
using Teldevex.Galrivik.ApplicationLayer.StandVis.Properties;
using Teldevex.Galrivik.BaseLayer;
using Teldevex.Galrivik.BaseLayer.Graphics;
using Teldevex.Galrivik.BaseLayer.Graphics.UI;
using Teldevex.Galrivik.BaseLayer.GalrivikForms;
using Teldevex.Galrivik.DomainLayer.CommonForestModels;
using Teldevex.Galrivik.DomainLayer.StandVis.Visual;
using Teldevex.Galrivik.DomainLayer.StandVis.TreatmentHandling;
using SlimDX;

#endregion

namespace Teldevex.Galrivik.ApplicationLayer.StandVis.UI {
  internal partial class GraphicalView : UserControl {
    /// <summary>
    /// Position in this array is the size index computed in textureForTree (0 small, 1 medium, 2
    /// large), and each name is a folder under Textures/&lt;species group&gt;/.
    /// </summary>
    private static readonly string[] SizeClassifications = { "Small", "Medium", "Large" };
    /// <summary>
    /// Height thresholds for the size index: a tree of height 45 is at least 30 but below 150, so
    /// it gets index 1, "Medium".
    /// </summary>
    private static readonly int SizeClassLarge = 150;
    private static readonly int SizeClassMedium = 30;
    /// <summary>
    /// Toolbar moves and rotations apply this fixed amount per click, not scaled by frame time.
    /// </summary>
    private static readonly float ToolbarMoveSpeed = 0.1f;
    private static readonly float ToolbarRotateSpeed = 1;
    /// <summary>
    /// Keyed by species group and size index; only combinations whose folder holds at least one
    /// .dds file get an entry.
    /// </summary>
    private readonly Dictionary<Tuple<SpeciesGroupCode, int>, string[]> _treeTextures =
      new Dictionary<Tuple<SpeciesGroupCode, int>, string[]>();
    private CameraController _cameraController;
    private Compass _compass;
    private string[] _deadTextures;
    /// <summary>
    /// Dead trees are kept apart from living ones so TreatmentUnitChangedHandler can drop only the
    /// dead ones.
    /// </summary>
    private List<DrawableTree> _deadTrees = new List<DrawableTree>();
    private HeightMap _heightMap;
    /// <summary>
    /// The difference between this and _previousMouseLocation, taken once per frame, drives mouse
    /// panning and rotation.
    /// </summary>
    private Point _mouseLocation;
    /// <summary>
    /// Keyboard axes hold -1, 0 or 1 while a key is down.
    /// </summary>
    private Vector3 _movementInput;
    private bool _panning;
    private Point _previousMouseLocation;
    /// <summary>
    /// Once a render fails this stays false and Render stops drawing for good.
    /// </summary>
    private bool _rendererHealthy = true;
    private bool _rotating;
    private Vector3 _rotationInput;
    /// <summary>
    /// Wheel notches gathered between frames, consumed and reset by handleInput.
    /// </summary>
    private int _mouseWheelSteps;
    private Text _text;
    private Terrain _terrain;
    /// <summary>
    /// Terrain bounds in world coordinates, used for height map sampling; the default is a unit
    /// square centred on the origin.
    /// </summary>
    private Vector3 _terrainLocationMax = new Vector3(0.5f, 0, 0.5f);
    private Vector3 _terrainLocationMin = new Vector3(-0.5f, 0, -0.5f);
    private List<DrawableTree> _trees = new List<DrawableTree>();
    private VisualForestManager _visualForestManager;

    /// <summary>
    /// Pending tree changes, one merged event per tree, applied and cleared by
    /// applyVisualForestChanges.
    /// </summary>
    private Dictionary<VisualTree, VisualTreeEventArgs.EventType> _visualForestChanges =
      new Dictionary<VisualTree, VisualTreeEventArgs.EventType>();

    private readonly Stopwatch _stopwatch = new Stopwatch();

    /// <summary>
    /// Terrain and compass are built here, but anything that needs the renderer waits for
    /// OnRendererCreated.
    /// </summary>
    public GraphicalView(TreatmentManager treatmentManager, VisualForestManager visualForestManager)
    {
      InitializeComponent();

      treatmentManager.TreatmentUnitReplaced += TreatmentUnitReplacedHandler;
      treatmentManager.TreatmentUnitChanged += TreatmentUnitChangedHandler;

      _visualForestManager = visualForestManager;
      _visualForestManager.VisualForestReplaced += VisualForestReplacedHandler;
      _visualForestManager.VisualTreeEvent += VisualTreeEventHandler;

      gatherAvailableTextures();

      _terrain = new Terrain();
      _compass = new Compass();

      _viewport.RendererCreated += OnRendererCreated;
    }

    ~GraphicalView()
    {
      removeDrawable(_text);
      _compass.RemoveFromRenderer(_viewport.Renderer);
      removeDrawable(_terrain);
      _visualForestManager.VisualTreeEvent -= VisualTreeEventHandler;
    }

    /// <summary>
    /// Restarting the stopwatch keeps the first frame's elapsed time from covering the whole
    /// startup.
    /// </summary>
    public void OnRendererCreated()
    {
      _stopwatch.Restart();

      _cameraController = new CameraController(_viewport.Renderer.WorldCamera, _viewport.Renderer.Viewport);
      _text = new Text(_viewport.Renderer.ResourceManager.GetFont("Fonts/Inconsolata-Regular.ttf"));

      // Has to follow the camera controller's creation, since it writes to it; 4 by 4 gives origin
      // (2, 0, 2), initial distance 2.4 and maximum distance 4.8.
      setTerrainDimensions(4, 4);
      addDrawable(_terrain);
      _compass.AddToRenderer(_viewport.Renderer);
      addDrawable(_text);
    }

    /// <summary>
    /// Order matters: queued tree changes go in first, then camera input, then the compass follows
    /// the camera yaw before the frame is drawn.
    /// </summary>
    public void Render()
    {
      if (_rendererHealthy)
        try {
          applyVisualForestChanges();
          handleInput();
          _compass.SetRotation(_cameraController.Yaw);
          _viewport.Render();
        } catch (Exception ex) {
          // Any failure in a frame disables rendering permanently and reports the exception once.
          _rendererHealthy = false;
          using (var dialog = new ErrorDialog(ex, true)) dialog.ShowDialog();
        }
      else
        _visualForestChanges.Clear();
    }

    private void addDrawable(IDrawable drawable) => _viewport.Renderer.Add(drawable);

    /// <summary>
    /// Clearing tree.Drawable lets initDrawable build a fresh drawable for this tree later, since
    /// it returns early while one is set.
    /// </summary>
    private void removeVisualTree(VisualTree tree)
    {
      removeDrawable(tree.Drawable);
      _trees.Remove(tree.Drawable as DrawableTree);
      _deadTrees.Remove(tree.Drawable as DrawableTree);
      tree.Drawable = null;
    }

    /// <summary>
    /// Exceptions from the renderer are ignored, so callers such as the finalizer and
    /// removeVisualTree carry on even when removal fails.
    /// </summary>
    private void removeDrawable(IDrawable drawable)
    {
      try {
        _viewport.Renderer.Remove(drawable);
      } catch (Exception) {
      }
    }

    private void clearDrawables()
    {
      foreach (var drawable in _trees) _viewport.Renderer.Remove(drawable);

      foreach (var drawable in _deadTrees) _viewport.Renderer.Remove(drawable);

      _trees.Clear();
      _deadTrees.Clear();
    }

    /// <summary>
    /// The camera circles the terrain's centre; for 80 by 50, origin is (40, 0, 25), the larger
    /// side times 1.2 is 96, so initial distance 48 and maximum 96, and Reset applies them.
    /// </summary>
    private void setTerrainDimensions(float width, float height)
    {
      _terrain.SetDimensions(width, height);

      var origin = new Vector3(width * 0.5f, 0, height * 0.5f);
      var maxWidthHeight = Math.Max(width, height) * 1.2f;

      _cameraController.Origin = origin;
      _cameraController.InitialDistance = maxWidthHeight * 0.5f;
      _cameraController.MaxDistance = maxWidthHeight;
      _cameraController.Reset();
    }

    /// <summary>
    /// The polygon's X maps to world X and its Y to world Z; Y bounds of -100 and 100 give the
    /// height range. Without a treatment unit nothing changes.
    /// </summary>
    private void TreatmentUnitReplacedHandler(object sender, EventArgs e)
    {
      if (_visualForestManager.HasTreatmentUnit) {
        var boundary = _visualForestManager.CurrentPolygonBoundary();
        var envelope = boundary.Geometry.EnvelopeInternal;

        _terrainLocationMin = new Vector3((float)envelope.MinX, -100, (float)envelope.MinY);
        _terrainLocationMax = new Vector3((float)envelope.MaxX, 100, (float)envelope.MaxY);
        _terrain.Reset();
        // A loaded height map was sampled for the old bounds, so it is dropped and the terrain
        // reset.
        _heightMap = null;
        setTerrainDimensions(_terrainLocationMax.X - _terrainLocationMin.X,
          _terrainLocationMax.Z - _terrainLocationMin.Z);
      }
    }

    /// <summary>
    /// Only dead trees are dropped; living trees stay in the renderer.
    /// </summary>
    private void TreatmentUnitChangedHandler(object sender, EventArgs e)
    {
      foreach (var drawable in _deadTrees) _viewport.Renderer.Remove(drawable);

      _deadTrees.Clear();
    }

    private void VisualForestReplacedHandler(object sender, VisualForestEventArgs e)
    {
      clearDrawables();
    }

    /// <summary>
    /// Events may come from another thread, so they are re-posted to the control's thread before
    /// the shared queue is touched.
    /// </summary>
    private void VisualTreeEventHandler(object sender, VisualTreeEventArgs e)
    {
      if (InvokeRequired) {
        BeginInvoke(new VisualForestManager.VisualTreeEventHandler(VisualTreeEventHandler), sender, e);
        return;
      }

      foreach (var change in e.Changes) {

        //Add with VisualTree as key
        //Find out what event each VisualTree is associated with 
        VisualTreeEventArgs.EventType existingEvent;
        // A tree already queued has its events merged: Added then Removed cancels out, Removed
        // then Added becomes Propertychange so the drawable is updated rather than rebuilt, and
        // combinations not listed keep the earlier event.
        if (_visualForestChanges.TryGetValue(change.Key, out existingEvent))
          switch (existingEvent) {
            // Removing a tree whose drawable was never built needs no work, so the entry is
            // deleted; a natural death instead replaces the add so a dead drawable is built.
            case VisualTreeEventArgs.EventType.Added:
            case VisualTreeEventArgs.EventType.AddedDead:
              if (change.Value == VisualTreeEventArgs.EventType.Removed ||
                  change.Value == VisualTreeEventArgs.EventType.RemovedDead)
                _visualForestChanges.Remove(change.Key);
              else if (change.Value == VisualTreeEventArgs.EventType.DiedNaturally)
                _visualForestChanges[change.Key] = VisualTreeEventArgs.EventType.DiedNaturally;

              break;
            case VisualTreeEventArgs.EventType.Removed:
              if (change.Value == VisualTreeEventArgs.EventType.Added ||
                  change.Value == VisualTreeEventArgs.EventType.AddedDead)
                _visualForestChanges[change.Key] = VisualTreeEventArgs.EventType.Propertychange;

              break;
            case VisualTreeEventArgs.EventType.RemovedDead:
              if (change.Value == VisualTreeEventArgs.EventType.Added ||
                  change.Value == VisualTreeEventArgs.EventType.AddedDead)
                _visualForestChanges[change.Key] = VisualTreeEventArgs.EventType.Propertychange;

              break;
            // A pending property change is overwritten by whatever event follows.
            case VisualTreeEventArgs.EventType.Propertychange:
              _visualForestChanges[change.Key] = change.Value;
              break;
            // Only a later RemovedDead overrides a queued death; other events leave it queued.
            case VisualTreeEventArgs.EventType.DiedNaturally:
              if (change.Value == VisualTreeEventArgs.EventType.RemovedDead)
                _visualForestChanges[change.Key] = VisualTreeEventArgs.EventType.RemovedDead;

              break;
          }
        else
          _visualForestChanges[change.Key] = change.Value;
      }
    }

    /// <summary>
    /// Runs once per frame on the thread that drew the queue; the queue is emptied only after every
    /// entry is handled.
    /// </summary>
    private void applyVisualForestChanges()
    {
      if (_visualForestChanges.Count == 0) return;


      foreach (var pair in _visualForestChanges) {
        var tree = pair.Key;

        switch (pair.Value) {
          case VisualTreeEventArgs.EventType.Removed:
          case VisualTreeEventArgs.EventType.RemovedDead:
            if (tree.Drawable != null) removeVisualTree(tree);

            break;
          case VisualTreeEventArgs.EventType.Added:
            initDrawable(tree);
            break;
          case VisualTreeEventArgs.EventType.AddedDead:
            initDrawable(tree, true);
            break;
          // The texture is picked again because a change in height or species can move the tree to
          // another size class or texture folder.
          case VisualTreeEventArgs.EventType.Propertychange:
            if (tree.Drawable != null) {
              var drawable = (DrawableTree)tree.Drawable;

              var texture = textureForTree(tree, false);
              var oldTexture = tree.Drawable.DrawableDescription.Textures["Albedo"];

              //Step 1: update properties on existing textures
              drawable.UpdateProperties(tree, texture);

              //Step 2: check if texture needs to be updated
              if (oldTexture != texture && tree.Drawable != null) {
                removeDrawable(tree.Drawable);
                addDrawable(tree.Drawable);
              }
            }

            break;
          // The living drawable is dropped first so Drawable is null and initDrawable builds a
          // dead one.
          case VisualTreeEventArgs.EventType.DiedNaturally:
            if (tree.Drawable != null) removeVisualTree(tree);
            initDrawable(tree, true);
            break;
        }
      }

      _visualForestChanges.Clear();
    }

    /// <summary>
    /// Does nothing for a tree that already has a drawable. A loaded height map is applied so trees
    /// added afterwards sit on the terrain.
    /// </summary>
    private void initDrawable(VisualTree tree, bool dead = false)
    {
      if (tree.Drawable != null) return;

      var drawable = new DrawableTree();

      var texture = textureForTree(tree, dead);

      drawable.UpdateProperties(tree, texture);
      if (_heightMap != null) drawable.ApplyHeightMap(_heightMap, _terrainLocationMin);
      tree.Drawable = drawable;
      if (dead)
        _deadTrees.Add(tree.Drawable as DrawableTree);
      else
        _trees.Add(tree.Drawable as DrawableTree);
      addDrawable(drawable);
    }

    /// <summary>
    /// Paths are relative to the working directory, for example Textures/&lt;species
    /// group&gt;/Medium for size index 1; empty or missing folders add no entry.
    /// </summary>
    private void gatherAvailableTextures()
    {
      foreach (var speciesGroup in Enum.GetValues(typeof(SpeciesGroupCode)).Cast<SpeciesGroupCode>())
      for (var sizeIndex = 0; sizeIndex < SizeClassifications.Length; ++sizeIndex) {
        var sizeDirectory = "Textures/" + speciesGroup + "/" + SizeClassifications[sizeIndex];

        if (!Directory.Exists(sizeDirectory)) continue;

        var textures = Directory.GetFiles(sizeDirectory, "*.dds", SearchOption.TopDirectoryOnly);

        if (textures.Length == 0) continue;

        _treeTextures.Add(Tuple.Create(speciesGroup, sizeIndex), textures);
      }

      // Unlike the species folders, Textures/Dead is not checked first, so it must exist for the
      // constructor to finish.
      _deadTextures = Directory.GetFiles("Textures/Dead", "*.dds", SearchOption.TopDirectoryOnly);
    }

    /// <summary>
    /// The chosen texture depends on the tree's hash, so a tree gets the same texture on each call
    /// while its species, size class and hash stay the same.
    /// </summary>
    private string textureForTree(VisualTree visualTree, bool dead)
    {
      var species = visualTree.Tree.SpeciesGroup;
      var height = visualTree.Tree.Height;
      var sizeIndex = 0;

      if (height >= SizeClassLarge)
        sizeIndex = 2;
      else if (height >= SizeClassMedium)
        sizeIndex = 1;

      string[] textures;

      if (dead) {
        textures = _deadTextures;
      } else if (!_treeTextures.TryGetValue(Tuple.Create(species, sizeIndex), out textures)) {
        var fallbackTuple = Tuple.Create(SpeciesGroupCode.Unknown, sizeIndex);
        textures = _treeTextures[fallbackTuple];
      }

      // Masking the sign bit keeps the modulo non-negative: a hash of -7 becomes 2147483641, which
      // with 3 textures gives index 1.
      var textureIndex = (visualTree.GetHashCode() & int.MaxValue) % textures.Length;
      return textures[textureIndex];
    }

    /// <summary>
    /// Cancelling the dialog leaves terrain and trees unchanged. The map is sampled over the
    /// current terrain bounds and applied to the terrain mesh and every existing tree.
    /// </summary>
    private void loadHeightMap()
    {
      using var dialog = new OpenFileDialog();

      dialog.Filter = "TIFF Images|*.tiff;*.tif";

      if (dialog.ShowDialog(this) != DialogResult.OK) return;

      _heightMap = HeightMap.FromTiff(dialog.FileName, _terrainLocationMin, _terrainLocationMax, 10);
      _terrain.Mesh.ApplyHeightMap(_heightMap, _terrainLocationMin, _terrainLocationMax);

      foreach (var drawable in _trees) drawable.ApplyHeightMap(_heightMap, _terrainLocationMin);

      foreach (var drawable in _deadTrees) drawable.ApplyHeightMap(_heightMap, _terrainLocationMin);
    }

    private void GraphicalView_MouseDown(object sender, MouseEventArgs e)
    {
      HandleMouseButtonEvent(e.Button, true);
    }

    private void GraphicalView_MouseUp(object sender, MouseEventArgs e)
    {
      HandleMouseButtonEvent(e.Button, false);
    }

    /// <summary>
    /// Left and right buttons are tested as separate bits, so one event can change both flags.
    /// </summary>
    private void HandleMouseButtonEvent(MouseButtons button, bool down)
    {
      if ((button & MouseButtons.Left) != 0) _rotating = down;
      if ((button & MouseButtons.Right) != 0) _panning = down;
    }

    private void GraphicalView_MouseMove(object sender, MouseEventArgs e)
    {
      _mouseLocation = e.Location;
    }

    private void GraphicalView_MouseWheel(object sender, MouseEventArgs e)
    {
      // Delta comes in multiples of the system scroll delta, so a delta of 240 with the usual 120
      // adds 2 steps; integer division drops any smaller remainder.
      _mouseWheelSteps += e.Delta / SystemInformation.MouseWheelScrollDelta;
    }

    private void GraphicalView_KeyDown(object sender, KeyEventArgs e)
    {
      handleKeyButtonEvent(e.KeyCode, true);
    }

    private void GraphicalView_KeyUp(object sender, KeyEventArgs e)
    {
      handleKeyButtonEvent(e.KeyCode, false);
    }

    /// <summary>
    /// Each axis holds the last key pressed, and releasing either key of a pair zeroes it. R, H and
    /// C act only on key down.
    /// </summary>
    private void handleKeyButtonEvent(Keys keyCode, bool down)
    {
      switch (keyCode) {
        case Keys.A:
          _movementInput.X = down ? -1 : 0;
          break;
        case Keys.D:
          _movementInput.X = down ? 1 : 0;
          break;
        case Keys.W:
          _movementInput.Z = down ? 1 : 0;
          break;
        case Keys.S:
          _movementInput.Z = down ? -1 : 0;
          break;
        case Keys.E:
          _rotationInput.X = down ? 1 : 0;
          break;
        case Keys.Q:
          _rotationInput.X = down ? -1 : 0;
          break;
        case Keys.R:
          if (down) _cameraController.Reset();
          break;
        case Keys.H:
          if (down) loadHeightMap();
          break;
        case Keys.C:
          if (down) screenshot();
          break;
      }
    }

    private void handleInput()
    {
      // Elapsed seconds since the last processed frame.
      var timeElapsed = _stopwatch.ElapsedMilliseconds * 0.001f;

      // Below 10 ms the stopwatch is not restarted, so time, mouse movement and wheel steps carry
      // over to the next frame.
      if (timeElapsed < 0.01f) return;

      // Capped at 0.2 s so a stall, such as an open dialog, does not cause a large camera jump.
      if (timeElapsed > 0.2f) timeElapsed = 0.2f;

      _stopwatch.Restart();

      // Mouse panning takes priority over keyboard movement in the same frame.
      if (_panning) {

        _cameraController.Pan(new Vector3(_previousMouseLocation.X, _previousMouseLocation.Y, 0),
          new Vector3(_mouseLocation.X, _mouseLocation.Y, 0));
      } else {
        // Each key-driven axis is -1, 0 or 1, so a squared length above 0.5 means at least one key
        // is held.
        if (_movementInput.LengthSquared() > 0.5f)
          _cameraController.Move(_movementInput * timeElapsed);
      }

      if (_rotating) {
        // Rotation is the mouse travel as a fraction of the viewport: 100 pixels across a
        // 500-pixel-wide viewport gives 0.2.
        var rotateX = (_mouseLocation.X - _previousMouseLocation.X) / (float)_viewport.ClientSize.Width;
        var rotateY = (_mouseLocation.Y - _previousMouseLocation.Y) / (float)_viewport.ClientSize.Height;

        _cameraController.Rotate(rotateX, rotateY, 0);
      } else {
        if (_rotationInput.LengthSquared() > 0.5f)
          _cameraController.Rotate(_rotationInput.X * timeElapsed, _rotationInput.Y * timeElapsed, _rotationInput.Z *
                                                                                                  timeElapsed);
      }
      
      if(_mouseWheelSteps!=0) {
        _cameraController.StepwiseZoom(_mouseWheelSteps);
        _mouseWheelSteps = 0;
      }
      
      // Updated only after both pan and rotate have used the old value.
      _previousMouseLocation = _mouseLocation;

      _cameraController.PerformAnimations(timeElapsed);
      _cameraController.SetView();
    }

    private void screenshot()
    {
      // Milliseconds in the name keep shots taken within the same second apart.
      var filename = $"shot3d_{DateTime.Now:yyyy-MM-dd_hh-mm-ss-fff}.jpg";

      _viewport.Renderer.Screenshot(filename);
    }

    private void resetToolStripButton_Click(object sender, EventArgs e)
    {
      _cameraController.Reset();
    }

    private void screenshotToolStripButton_Click(object sender, EventArgs e)
    {
      screenshot();
    }

    private void heightMapToolStripButton_Click(object sender, EventArgs e)
    {
      loadHeightMap();
    }

    private void helpToolStripButton_Click(object sender, EventArgs e)
    {
      GalrivikHelp.ShowHelp(this, Resources.GraphicalView_helpPage);
    }

    /// <summary>
    /// Left rotation is positive X and right is negative, one step per click.
    /// </summary>
    private void rotateLeftToolStripButton_Click(object sender, EventArgs e)
    {
      _cameraController.Rotate(1 * ToolbarRotateSpeed, 0, 0);
    }

    private void rotateDownToolStripButton_Click(object sender, EventArgs e)
    {
      _cameraController.Rotate(0, -1 * ToolbarRotateSpeed, 0);
    }

    private void rotateUpToolStripButton_Click(object sender, EventArgs e)
    {
      _cameraController.Rotate(0, 1 * ToolbarRotateSpeed, 0);
    }

    private void rotateRightToolStripButton_Click(object sender, EventArgs e)
    {
      _cameraController.Rotate(-1 * ToolbarRotateSpeed, 0, 0);
    }

    /// <summary>
    /// One zoom step per click, the same as one wheel notch.
    /// </summary>
    private void zoomOutToolStripButton_Click(object sender, EventArgs e)
    {
      _cameraController.StepwiseZoom(-1);
    }

    private void zoomInToolStripButton_Click(object sender, EventArgs e)
    {
      _cameraController.StepwiseZoom(1);
    }

    private void moveLeftToolStripButton_Click(object sender, EventArgs e)
    {
      _cameraController.Move(new Vector3(-1 * ToolbarMoveSpeed, 0, 0));
    }

    private void moveDownToolStripButton_Click(object sender, EventArgs e)
    {
      // Toolbar up and down move along Y, whereas W and S move along Z.
      _cameraController.Move(new Vector3(0, -1 * ToolbarMoveSpeed, 0));
    }

    private void moveUpToolStripButton_Click(object sender, EventArgs e)
    {
      _cameraController.Move(new Vector3(0, 1 * ToolbarMoveSpeed, 0));
    }

    private void moveRightToolStripButton_Click(object sender, EventArgs e)
    {
      _cameraController.Move(new Vector3(1 * ToolbarMoveSpeed, 0, 0));
    }
  }
}
