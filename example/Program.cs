/*
 * Fills a SnapData for a 720 by 576 interlaced frame, marshals it into unmanaged memory, and
 * prints its size and raw bytes as hex.
 */
namespace Velbevik.VceExpress.Example
{
	using System;
	using System.Runtime.InteropServices;

	internal static class Program
	{
		private static void Main()
		{
			var snap = new SnapData { xActive = 720, xPixels = 720, yActive = 576, yPixels = 576, interlaced = 1 };
			// cbSize is set before marshaling, so the bytes written out carry the struct's own
			// marshaled size.
			snap.cbSize = (uint)Marshal.SizeOf<SnapData>();
			IntPtr p = Marshal.AllocHGlobal( (int)snap.cbSize );
			try
			{
				Marshal.StructureToPtr( snap, p, false );
				var bytes = new byte[snap.cbSize];
				Marshal.Copy( p, bytes, 0, bytes.Length );
				Console.WriteLine( "SnapData: {0} bytes", snap.cbSize );
				Console.WriteLine( BitConverter.ToString( bytes ) );
			}
			finally
			{
				Marshal.FreeHGlobal( p );
			}
		}
	}
}
