// Stand-in: the 3D engine's camera controller (the engine is a Direct3D renderer that is not
// rebuilt). The camera orbits Origin: Yaw turns it about the vertical axis, Pitch raises it,
// Distance is how far it stands; a zoom is eased in over the following frames.
using System;
using SlimDX;
using Viewport = Teldevex.Galrivik.BaseLayer.Graphics.UI.Viewport;

namespace Teldevex.Galrivik.BaseLayer.Graphics
{
	public class CameraController
	{
		private const float InitialPitch = 0.8f, MinPitch = 0.05f, MaxPitch = 1.5f, ZoomFactor = 0.8f;
		private readonly Camera _camera;
		private readonly Viewport _viewport;
		private Vector3 _initialOrigin, _origin;
		private float _pitch = InitialPitch, _distance, _zoomTarget;

		public CameraController(Camera camera, Viewport viewport)
		{
			_camera = camera;
			_viewport = viewport;
			Reset();
		}

		public Vector3 Origin
		{
			set => _origin = _initialOrigin = value;
		}

		public float Yaw { get; private set; }
		public float InitialDistance { get; set; } = 1;
		public float MaxDistance { get; set; } = 2;

		/// <summary>
		/// Back to the origin last set, facing +Z, at the initial distance.
		/// </summary>
		public void Reset()
		{
			_origin = _initialOrigin;
			Yaw = 0;
			_pitch = InitialPitch;
			_distance = _zoomTarget = InitialDistance;
			SetView();
		}

		/// <summary>
		/// Turns by yaw and pitch (radians); the camera keeps above the ground and does not roll.
		/// </summary>
		public void Rotate(float yaw, float pitch, float roll)
		{
			Yaw += yaw;
			_pitch = Math.Max(MinPitch, Math.Min(MaxPitch, _pitch + pitch));
		}

		/// <summary>
		/// Each step in brings the camera to 0.8 of its distance, each step out back (at most
		/// MaxDistance).
		/// </summary>
		public void StepwiseZoom(int steps) =>
			_zoomTarget = Math.Max(MaxDistance * 0.02f, Math.Min(MaxDistance, _zoomTarget * (float)Math.Pow(ZoomFactor, steps)));

		/// <summary>
		/// Moves the origin right (X), up (Y) and forward (Z) as the camera faces, in units of its
		/// distance.
		/// </summary>
		public void Move(Vector3 movement)
		{
			var right = new Vector3((float)Math.Cos(Yaw), 0, (float)Math.Sin(Yaw));
			var forward = new Vector3(-(float)Math.Sin(Yaw), 0, (float)Math.Cos(Yaw));
			_origin += (right * movement.X + new Vector3(0, movement.Y, 0) + forward * movement.Z) * _distance;
		}

		/// <summary>
		/// Drags the ground with the mouse from one point of the viewport to another (pixels).
		/// </summary>
		public void Pan(Vector3 from, Vector3 to)
		{
			var drag = (to - from) * (1f / Math.Max(1, _viewport.ClientSize.Height));
			Move(new Vector3(-drag.X, 0, drag.Y));
		}

		public void PerformAnimations(float seconds) => _distance += (_zoomTarget - _distance) * Math.Min(1, seconds * 10);

		public void SetView()
		{
			_camera.Target = _origin;
			_camera.Position = _origin + new Vector3((float)(Math.Sin(Yaw) * Math.Cos(_pitch)), (float)Math.Sin(_pitch), -(float)(Math.Cos(Yaw) * Math.Cos(_pitch))) * _distance;
		}
	}
}
