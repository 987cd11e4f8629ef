/*
 * Declares the enums, structs, interface and delegate shared with a native video-capture library
 * through platform invoke. Most structs use sequential layout with 4-byte packing, so their field
 * order and sizes must stay in step with the native records. FrameInfo, DeviceData, EnumData and
 * GrabHandler are internal and surface only through other code in the assembly. Enum values are
 * fixed numbers, not ordinals, so new members must not shift them.
 */
namespace Velbevik.VceExpress
{
	using System;
	using System.Runtime.InteropServices;

	/// <summary>
	/// The low byte holds one base protection value, and each _Modifierflag bit sits above it to be
	/// ORed in: READWRITE | GUARD_Modifierflag gives 0x104.
	/// </summary>
	[Flags]
	public enum MemoryProtection : uint
	{
		EXECUTE =           0x00000010,
		EXECUTE_READ =      0x00000020,
		EXECUTE_READWRITE = 0x00000040,
		EXECUTE_WRITECOPY = 0x00000080,
		NOACCESS =          0x00000001,
		READONLY =          0x00000002,
		READWRITE =         0x00000004,
		WRITECOPY =         0x00000008,
		GUARD_Modifierflag =            0x00000100,
		NOCACHE_Modifierflag =          0x00000200,
		WRITECOMBINE_Modifierflag =     0x00000400
	}

	[Flags]
	public enum FreeType:uint
	{
		DECOMMIT = 0x00004000,
		RELEASE =  0x00008000
	}

	public enum GainType:uint
	{
		Automatic,
		Manual
	}

	public enum TriggerMode:uint
	{
		Software,
		Hardware
	}

	public enum FieldID:byte
	{
		Odd,
		Even
	}

	/// <summary>
	/// Each range enum names the minimum, default and maximum of one setting rather than distinct
	/// states, and HueRange alone is signed, spanning -128 to 127.
	/// </summary>
	public enum ContrastRange:int
	{
		ContrastMax = 127,
		ContrastDef = 68,
		ContrastMin = 0
	}

	public enum SaturationRange:int
	{
		SaturationMax = 127,
		SaturationDef = 64,
		SaturationMin = 0
	}

	public enum HueRange:int
	{
		HueMax = 127,
		HueDef = 0,
		HueMin = -128
	}

	public enum SignalType:int
	{
		Unused = -1,
		Composite = 0,
		SVideo = 1
	}

	public enum VideoFrequency:int
	{
		Unused = -1,
		Hz50 = 0,
		Hz60 = 1
	}

	public enum VideoStandard:int
	{
		Unused = -1,
		NoSignal = 0,
		NTSC = 1,
		PAL = 2,
		SECAM = 3
	}

	[StructLayout( LayoutKind.Sequential, Pack = 4 )]
	public struct SnapData
	{
		public uint cbSize;

		public uint xOffset;
		public uint xActive;
		public uint xPixels;

		public int yOffset;
		public uint yActive;
		public uint yPixels;

		public uint interlaced;
		public uint monochrome;
	}

	/// <summary>
	/// The values 0, 1, 2, 16 and 32 are not marked [Flags], so a combination of them has no name
	/// of its own.
	/// </summary>
	public enum DMAStatus: int
	{
		Ok = 0,
		FràìåDropped = 1,
		FIFOOverrun = 2,
		Aborted = 16,
		Disconnected = 32
	}

	public enum OutputFormat:int
	{
		YCrCb422 = 0,
		YCrCb444 = 1,
		RGB = 2
	}

	public enum DeviceType:int
	{
		VCEPro = 0,
		VCEEx = 1,
		Unknown = 0xff
	}

	[StructLayout( LayoutKind.Sequential, Pack = 4 )]
	internal struct DeviceData
	{
		public uint cbSize;

		/// <summary>
		/// LPTStr marshals the string as a pointer to a null-terminated string in the platform's
		/// default character width.
		/// </summary>
		[MarshalAs(UnmanagedType.LPTStr)]
		public string devicePath;
	}

	/// <summary>
	/// Without StructLayout a C# struct still gets sequential layout, and its IntPtr fields are 4
	/// or 8 bytes depending on process bitness.
	/// </summary>
	internal struct EnumData
	{
		public uint cbSize;

		public uint dwSlot;

		public IntPtr pDeviceData;

		public IntPtr pSlotName;
	}

	public enum TransferMode:int
	{
		Frames = 0,
		Fields = 1
	}

	public enum QueueMode:int
	{
		DropNew = 0,
		RemoveOldest = 1
	}

	[StructLayout( LayoutKind.Sequential, Pack = 4 )]
	public struct GrabStat
	{
		public uint frameRate;

		public uint grabRate;

		public uint grabCount;

		public uint dropCount;

		public uint overrunCount;
	}

	public enum Result:int
	{
		Success = 0,
		NoDevicePresent = 1,
		DeviceBusy = 2,
		NotInitialized = 3,
		NoMemory = 4,
		BadArgument = 5,
		NotPrepared = 6,
		NotGrabbed = 7,
		BufferBusy = 8,
		DeviceTimeout = 9,
		NoVideoSource = 10,
		AdjustAspectRatio = 11,
		NotSupported = 0xfe,
		UnknownError = 0xff
	}

	public interface IVersion
	{
		uint[] LibraryVersion{
			get;
		}

		uint[] DriverVersion{
			get;
		}

		uint[] FirmwareVersion{
			get;
		}

		char ImageIDVersion{
			get;
		}

		string VersionToString();
	}

	[StructLayout( LayoutKind.Sequential, Pack = 4 )]
	internal struct FrameInfo
	{
		public uint number;

		public uint timestamp;

		/// <summary>
		/// lpRawBuffer and bufferSize together describe the frame's raw data.
		/// </summary>
		public IntPtr lpRawBuffer;

		public uint bufferSize;

		public DMAStatus dmaStatus;

		public FieldID fieldID;
	}

	/// <summary>
	/// lpUserData is passed as an opaque pointer, and frameInfo arrives by reference.
	/// </summary>
	internal delegate void GrabHandler( IntPtr lpUserData, ref FrameInfo frameInfo );
}
