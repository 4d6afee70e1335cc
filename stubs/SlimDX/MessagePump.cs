// Stand-in: SlimDX's message pump (SlimDX is not served, and its DirectX is Windows-only): runs the
// form's message loop and calls the main loop whenever the loop is idle, until the form closes.
using System;
using System.Windows.Forms;

namespace SlimDX.Windows
{
	public delegate void MainLoop();

	public static class MessagePump
	{
		public static void Run(Form form, MainLoop mainLoop)
		{
			EventHandler idle = (s, e) => mainLoop();
			// The timer's messages end each idle time, so the main loop runs again at about 60 Hz.
			using (var timer = new Timer { Interval = 16, Enabled = true })
			{
				Application.Idle += idle;
				try
				{
					Application.Run(form);
				}
				finally
				{
					Application.Idle -= idle;
				}
			}
		}
	}
}
