/*
 * Checks that the interop structs marshal with the layout the native side uses. Each test either
 * builds raw bytes in unmanaged memory with Marshal writes or marshals a managed value there, then
 * reads the result back field by field. A GrabHandler is invoked through a native function pointer
 * to mimic a driver callback. Every unmanaged block is freed in a finally.
 */
namespace Velbevik.VceExpress.Tests
{
	using System;
	using System.Runtime.InteropServices;
	using Xunit;

	public class VelbevikVCEXTests
	{
		[Fact]
		public void SnapDataLandsInDeclarationOrderWithSignedYOffset()
		{
			var snap = new SnapData { xOffset = 2, xActive = 3, xPixels = 4, yOffset = -5, yActive = 6, yPixels = 7, interlaced = 8, monochrome = 9 };
			snap.cbSize = (uint)Marshal.SizeOf<SnapData>();
			// 36 bytes is nine 4-byte fields with no padding between them.
			Assert.Equal( 36u, snap.cbSize );
			IntPtr p = Marshal.AllocHGlobal( 36 );
			try
			{
				Marshal.StructureToPtr( snap, p, false );
				// cbSize comes first, then each field at offset 4 times its position; the value -5
				// checks that yOffset is signed.
				int[] expected = { 36, 2, 3, 4, -5, 6, 7, 8, 9 };
				for( int i = 0; i < expected.Length; i++ )
				{
					Assert.Equal( expected[i], Marshal.ReadInt32( p, 4 * i ) );
				}
				Assert.Equal( -5, Marshal.PtrToStructure<SnapData>( p ).yOffset );
			}
			finally
			{
				Marshal.FreeHGlobal( p );
			}
		}

		[Fact]
		public void GrabStatReadsCountersInOrder()
		{
			IntPtr p = Marshal.AllocHGlobal( 20 );
			try
			{
				for( int i = 0; i < 5; i++ )
				{
					Marshal.WriteInt32( p, 4 * i, 10 + i );
				}
				GrabStat stat = Marshal.PtrToStructure<GrabStat>( p );
				Assert.Equal( new uint[] { 10, 11, 12, 13, 14 }, new[] { stat.frameRate, stat.grabRate, stat.grabCount, stat.dropCount, stat.overrunCount } );
			}
			finally
			{
				Marshal.FreeHGlobal( p );
			}
		}

		[Fact]
		public unsafe void GrabHandlerReceivesDriverFrameRecord()
		{
			// Offsets after lpRawBuffer shift by the pointer width: on 64-bit the block is 28
			// bytes and dmaStatus sits at offset 20.
			int ptr = IntPtr.Size;
			IntPtr frame = Marshal.AllocHGlobal( 20 + ptr );
			try
			{
				Marshal.WriteInt32( frame, 0, 42 );
				Marshal.WriteInt32( frame, 4, 1000 );
				Marshal.WriteIntPtr( frame, 8, (IntPtr)0x1234 );
				Marshal.WriteInt32( frame, 8 + ptr, 4096 );
				Marshal.WriteInt32( frame, 12 + ptr, (int)DMAStatus.FIFOOverrun );
				Marshal.WriteByte( frame, 16 + ptr, (byte)FieldID.Even );
				Marshal.WriteByte( frame, 17 + ptr, 0x7f );
				Marshal.WriteInt16( frame, 18 + ptr, 0 );

				FrameInfo received = default;
				IntPtr user = IntPtr.Zero;
				GrabHandler handler = ( IntPtr lpUserData, ref FrameInfo frameInfo ) =>
				{
					user = lpUserData;
					received = frameInfo;
				};
				// Passing the frame as a plain pointer exercises the ref FrameInfo marshaling that
				// a native caller would trigger.
				var call = (delegate* unmanaged<IntPtr, IntPtr, void>)Marshal.GetFunctionPointerForDelegate( handler );
				call( (IntPtr)7, frame );
				// Keeps the delegate reachable until the native call returns, because the function
				// pointer alone does not root it.
				GC.KeepAlive( handler );

				Assert.Equal( (IntPtr)7, user );
				Assert.Equal( 42u, received.number );
				Assert.Equal( (IntPtr)0x1234, received.lpRawBuffer );
				Assert.Equal( DMAStatus.FIFOOverrun, received.dmaStatus );
				Assert.Equal( FieldID.Even, received.fieldID );
			}
			finally
			{
				Marshal.FreeHGlobal( frame );
			}
		}

		[Fact]
		public void EnumDataLeadsToDevicePath()
		{
			const string path = @"\\?\vce#0";
			// The path is written in the platform's default character width.
			IntPtr text = Marshal.SystemDefaultCharSize == 2 ? Marshal.StringToHGlobalUni( path ) : Marshal.StringToHGlobalAnsi( path );
			IntPtr device = Marshal.AllocHGlobal( 4 + IntPtr.Size );
			IntPtr record = Marshal.AllocHGlobal( 8 + 2 * IntPtr.Size );
			try
			{
				// Each record starts with its own byte size; the slot is 3 and the trailing
				// pointer is left zero.
				Marshal.WriteInt32( device, 0, 4 + IntPtr.Size );
				Marshal.WriteIntPtr( device, 4, text );
				Marshal.WriteInt32( record, 0, 8 + 2 * IntPtr.Size );
				Marshal.WriteInt32( record, 4, 3 );
				Marshal.WriteIntPtr( record, 8, device );
				Marshal.WriteIntPtr( record, 8 + IntPtr.Size, IntPtr.Zero );

				EnumData entry = Marshal.PtrToStructure<EnumData>( record );
				Assert.Equal( 3u, entry.dwSlot );
				Assert.Equal( path, Marshal.PtrToStructure<DeviceData>( entry.pDeviceData ).devicePath );
			}
			finally
			{
				Marshal.FreeHGlobal( record );
				Marshal.FreeHGlobal( device );
				Marshal.FreeHGlobal( text );
			}
		}

		[Fact]
		public void ProtectionWithModifierGivesAllocationValue()
		{
			MemoryProtection protect = MemoryProtection.READWRITE | MemoryProtection.NOCACHE_Modifierflag;
			// 0x204 is the two flag values ORed together; ToString lists both names only because
			// the enum carries the Flags attribute.
			Assert.Equal( 0x204u, (uint)protect );
			Assert.Equal( "READWRITE, NOCACHE_Modifierflag", protect.ToString() );
		}
	}
}
