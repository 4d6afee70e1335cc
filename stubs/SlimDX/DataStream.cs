// Stand-in: SlimDX's DataStream (SlimDX is not served): a growing buffer of the bytes of the values
// written to it, read back in the same order from Position.
using System.IO;
using System.Runtime.InteropServices;

namespace SlimDX
{
	public class DataStream
	{
		private readonly MemoryStream _stream = new MemoryStream();

		public long Position
		{
			get => _stream.Position;
			set => _stream.Position = value;
		}

		public void Write<T>(T value) where T : struct
		{
			var bytes = new byte[Marshal.SizeOf(typeof(T))];
			var handle = GCHandle.Alloc(bytes, GCHandleType.Pinned);
			try
			{
				Marshal.StructureToPtr(value, handle.AddrOfPinnedObject(), false);
			}
			finally
			{
				handle.Free();
			}
			_stream.Write(bytes, 0, bytes.Length);
		}

		public T Read<T>() where T : struct
		{
			var bytes = new byte[Marshal.SizeOf(typeof(T))];
			_stream.Read(bytes, 0, bytes.Length);
			var handle = GCHandle.Alloc(bytes, GCHandleType.Pinned);
			try
			{
				return (T)Marshal.PtrToStructure(handle.AddrOfPinnedObject(), typeof(T));
			}
			finally
			{
				handle.Free();
			}
		}
	}
}
