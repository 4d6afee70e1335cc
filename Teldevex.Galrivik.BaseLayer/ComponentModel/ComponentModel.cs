using System;

namespace Teldevex.Galrivik.BaseLayer.ComponentModel
{
	public class EventArgs<T> : EventArgs
	{
		public EventArgs(T argument) => Argument = argument;
		public T Argument { get; }
	}

	public delegate void ExtendedPropertyChangedEventHandler(IUndoablePropertyChanged sender, ExtendedPropertyChangedEventArgs e);

	/// <summary>
	/// An object that tells of each change of a property with its old and new value.
	/// </summary>
	public interface IUndoablePropertyChanged
	{
		event ExtendedPropertyChangedEventHandler ExtendedPropertyChanged;
	}

	public class ExtendedPropertyChangedEventArgs : EventArgs
	{
		public ExtendedPropertyChangedEventArgs(string method, object oldValue, object newValue)
		{
			Method = method;
			OldValue = oldValue;
			NewValue = newValue;
		}

		/// <summary>
		/// The name of the property that changed.
		/// </summary>
		public string Method { get; }
		public object OldValue { get; }
		public object NewValue { get; }
	}
}
