// Stand-in: the 3D engine's viewport control (the engine is a Direct3D renderer that is not
// rebuilt). Its renderer is made when its window is, and Render draws the renderer's picture into it.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Teldevex.Galrivik.BaseLayer.Graphics.UI
{
	public class Viewport : Control
	{
		public Renderer Renderer { get; private set; }

		public event Action RendererCreated;

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			if (Renderer != null)
				return;
			Renderer = new Renderer(this);
			RendererCreated?.Invoke();
		}

		// Clicked, it takes the keys.
		protected override void OnMouseDown(MouseEventArgs e)
		{
			Focus();
			base.OnMouseDown(e);
		}

		public void Render()
		{
			if (Renderer == null || !Visible || ClientSize.Width == 0 || ClientSize.Height == 0)
				return;
			using (var graphics = CreateGraphics())
			using (var buffer = BufferedGraphicsManager.Current.Allocate(graphics, ClientRectangle))
			{
				Renderer.Draw(buffer.Graphics, ClientSize);
				buffer.Render();
			}
		}
	}
}
