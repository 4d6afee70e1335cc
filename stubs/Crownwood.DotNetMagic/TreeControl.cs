// Stand-in: the tree nodes of the Crownwood DotNetMagic library (not served): a node with a check box state, and the event arguments that carry it.
using System;

namespace Crownwood.DotNetMagic.Controls
{
	public class Node
	{
		private bool _checked;

		public Node(string text) => Text = text;

		public string Text { get; set; }
		public object Tag { get; set; }

		/// <summary>
		/// Setting another value raises CheckedChanged.
		/// </summary>
		public bool Checked
		{
			get => _checked;
			set
			{
				if (_checked == value)
					return;
				_checked = value;
				CheckedChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		public event EventHandler CheckedChanged;
	}

	public class NodeEventArgs : EventArgs
	{
		public NodeEventArgs(Node node) => Node = node;
		public Node Node { get; }
	}
}
