/*
 * Declares the managed side of a native acquisition library for one PCIe card, loaded from
 * PCIE9759C_32.DLL: integer code constants, two sequentially laid out structs, and extern
 * functions. The constants are plain Int32 codes that go into the PARA_AD fields; none are checked
 * here. Each function except CreateDevice and the system-event pair takes the IntPtr handle that
 * CreateDevice returns. Program calls them in this order: CreateDevice, InitDeviceAD,
 * StartDeviceAD, repeated ReadDeviceAD, StopDeviceAD, ReleaseDeviceAD, then ReleaseDevice. Field
 * order, types and array sizes in the structs set the native layout, so they must not be
 * reordered.
 */
using System;
using System.Runtime.InteropServices;
namespace Sys
{
    public class PCIE9759C
    {
        /// <summary>
        /// Per-channel arrays in PARA_AD are marshaled at exactly this length, and Program sizes
        /// its arrays and its channel loops by it.
        /// </summary>
        public const int PCIE9759C_AD_MAX_CHANNELS = 4;
        /// <summary>
        /// Range codes 0 to 3, stored per channel in InputRange. Program uses the code returned by
        /// SelectInputRange both here and as the selector of its millivolt scaling switch, so these
        /// values and that switch must stay in step.
        /// </summary>
        public const Int32 PCIE9759C_INPUT_N10000_P10000mV = 0;
        public const Int32 PCIE9759C_INPUT_N5000_P5000mV = 1;
        public const Int32 PCIE9759C_INPUT_N2500_P2500mV = 2;
        public const Int32 PCIE9759C_INPUT_N1250_P1250mV = 3;

        public const Int32 PCIE9759C_REFGND_RSE = 0;
        public const Int32 PCIE9759C_REFGND_DIFF = 1;

        public const Int32 PCIE9759C_TRIGMODE_SOFT = 0;
        public const Int32 PCIE9759C_TRIGMODE_POST = 1;

        public const Int32 PCIE9759C_TRIGTYPE_EDGE = 0;
        public const Int32 PCIE9759C_TRIGTYPE_PULSE = 1;

        public const Int32 PCIE9759C_TRIGDIR_NEGATIVE = 0;
        public const Int32 PCIE9759C_TRIGDIR_POSITIVE = 1;
        public const Int32 PCIE9759C_TRIGDIR_POSIT_NEGAT = 2;

        public const Int32 PCIE9759C_TRIGSRC_DTR = 0;
        public const Int32 PCIE9759C_TRIGSRC_ATR = 1;
        public const Int32 PCIE9759C_TRIGSRC_TRIG = 2;

        public const Int32 PCIE9759C_REFCLKSRC_IN = 0;
        public const Int32 PCIE9759C_REFCLKSRC_10M = 1;

        public const Int32 PCIE9759C_CNVCLKSRC_IN = 0;
        public const Int32 PCIE9759C_CNVCLKSRC_EXT = 1;

        public const Int32 PCIE9759C_SYNCTRIGSRC_TRIGGER0 = 0;
        public const Int32 PCIE9759C_SYNCTRIGSRC_TRIGGER1 = 1;
        public const Int32 PCIE9759C_SYNCTRIGSRC_TRIGGER2 = 2;
        public const Int32 PCIE9759C_SYNCTRIGSRC_TRIGGER3 = 3;
        public const Int32 PCIE9759C_SYNCTRIGSRC_TRIGGER4 = 4;
        public const Int32 PCIE9759C_SYNCTRIGSRC_TRIGGER5 = 5;
        public const Int32 PCIE9759C_SYNCTRIGSRC_TRIGGER6 = 6;
        public const Int32 PCIE9759C_SYNCTRIGSRC_TRIGGER7 = 7;

        /// <summary>
        /// Lengths double from 1024 up to 32768. Program sizes its sample buffer and its read
        /// request by the largest.
        /// </summary>
        public const Int32 FIFO_IDT7202_LENGTH = 1024;
        public const Int32 FIFO_IDT7203_LENGTH = 2048;
        public const Int32 FIFO_IDT7204_LENGTH = 4096;
        public const Int32 FIFO_IDT7205_LENGTH = 8192;
        public const Int32 FIFO_IDT7206_LENGTH = 16384;
        public const Int32 FIFO_IDT7207_LENGTH = 32768;

        /// <summary>
        /// Sequential layout with twelve Int32 fields after three 4-element Int32 arrays gives 48 +
        /// 48 = 96 bytes, passed by ref to InitDeviceAD, SaveParaAD, LoadParaAD and ResetParaAD.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
		public struct PCIE9759C_PARA_AD 
	    {
            /// <summary>
            /// ByValArray inlines exactly SizeConst elements into the struct. The managed array
            /// must be allocated before the struct is passed, because a new struct leaves it null.
            /// </summary>
            [MarshalAsAttribute(UnmanagedType.ByValArray, SizeConst = PCIE9759C_AD_MAX_CHANNELS)]
			public Int32[] bChannelArray;
            [MarshalAsAttribute(UnmanagedType.ByValArray, SizeConst = PCIE9759C_AD_MAX_CHANNELS)]
            public Int32[] InputRange;
            [MarshalAsAttribute(UnmanagedType.ByValArray, SizeConst = PCIE9759C_AD_MAX_CHANNELS)]
            public Int32[] RefGround;
			public Int32	Frequency;
			public Int32	TriggerMode;
			public Int32	TriggerType;
			public Int32	TriggerDir;
			public Int32	TriggerSource;
			public Int32	TrigLevelVolt;
			public Int32	TrigWindow;
			public Int32	RefClkSrc;
			public Int32	CnvClkSrc;
			public Int32	bClockOutput;
			public Int32	SyncTrigSrc;
            public Int32    bMasterEn;
	    }

        /// <summary>
        /// Four Int32 flags in sequence. No function declared in this class takes this struct.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct PCIE9759C_STATUS_AD 
        {
            public	Int32	bNotEmpty;
            public	Int32	bHalf;
            public	Int32	bDynamic_Overflow;
            public	Int32	bStatic_Overflow;
        }

        /// <summary>
        /// Returns a device handle. Program treats an IntPtr of -1 as failure.
        /// </summary>
        [DllImport("PCIE9759C_32.DLL")]
        public static extern IntPtr PCIE9759C_CreateDevice(Int32 DeviceLgcID);

        [DllImport("PCIE9759C_32.DLL")]
        public static extern Int32 PCIE9759C_GetDeviceCount(IntPtr hDevice);

        /// <summary>
        /// Default bool return marshaling reads a 4-byte Win32 BOOL. The same holds for every
        /// bool-returning import here.
        /// </summary>
        [DllImport("PCIE9759C_32.DLL")]
        public static extern bool PCIE9759C_GetDeviceCurrentID(IntPtr hDevice, ref Int32 DeviceLgcID, ref Int32 DevicePhysID);

        [DllImport("PCIE9759C_32.DLL")]
        public static extern bool PCIE9759C_ListDeviceDlg(IntPtr hDevice);

        [DllImport("PCIE9759C_32.DLL")]
        public static extern bool PCIE9759C_ReleaseDevice(IntPtr hDevice);

        [DllImport("PCIE9759C_32.DLL")]
        public static extern bool PCIE9759C_ADCalibration(IntPtr hDevice);

	    /// <summary>
	    /// The struct goes by ref, so the native side may write back into the caller's copy,
	    /// including the inlined arrays.
	    /// </summary>
	    [DllImport("PCIE9759C_32.DLL")]
        public static extern bool PCIE9759C_InitDeviceAD(IntPtr hDevice, ref PCIE9759C_PARA_AD pADPara);

	    [DllImport("PCIE9759C_32.DLL")]
        public static extern bool PCIE9759C_StartDeviceAD(IntPtr hDevice);

        /// <summary>
        /// ADBuffer is a blittable UInt16 array passed directly. nSizePoints must not exceed its
        /// length. Program treats pRetPoints above zero as data to print, and passes 1 as fTimeout.
        /// </summary>
        [DllImport("PCIE9759C_32.DLL")]
        public static extern bool PCIE9759C_ReadDeviceAD(IntPtr hDevice, UInt16[] ADBuffer, UInt32 nSizePoints, ref UInt32 pRetPoints, ref UInt32 pAvailSampsPoints, double fTimeout);

        [DllImport("PCIE9759C_32.DLL")]
        public static extern bool PCIE9759C_StopDeviceAD(IntPtr hDevice);

        [DllImport("PCIE9759C_32.DLL")]
        public static extern bool PCIE9759C_ReleaseDeviceAD(IntPtr hDevice);

        [DllImport("PCIE9759C_32.DLL")]
        public static extern bool PCIE9759C_SaveParaAD(IntPtr hDevice, ref PCIE9759C_PARA_AD pADPara);

        [DllImport("PCIE9759C_32.DLL")]
        public static extern bool PCIE9759C_LoadParaAD(IntPtr hDevice, ref PCIE9759C_PARA_AD pADPara);

        [DllImport("PCIE9759C_32.DLL")]
        public static extern bool PCIE9759C_ResetParaAD(IntPtr hDevice, ref PCIE9759C_PARA_AD pADPara);

        /// <summary>
        /// No array length is passed to this or the other UInt32[] line functions. The caller must
        /// size the array to match what the native side reads or writes.
        /// </summary>
        [DllImport("PCIE9759C_32.DLL")]
        public static extern bool PCIE9759C_SetDir(IntPtr hDevice, UInt32[] bLineDirArray);

        [DllImport("PCIE9759C_32.DLL")]
        public static extern bool PCIE9759C_GetDir(IntPtr hDevice, UInt32[] bLineDirArray);

        [DllImport("PCIE9759C_32.DLL")]
        public static extern bool PCIE9759C_ReadPort(IntPtr hDevice, ref UInt32 pPortData);

        [DllImport("PCIE9759C_32.DLL")]
        public static extern bool PCIE9759C_WritePort(IntPtr hDevice, UInt32 nPortData);

        [DllImport("PCIE9759C_32.DLL")]
        public static extern bool PCIE9759C_ReadLines(IntPtr hDevice, UInt32[] bLineDataArray);

        [DllImport("PCIE9759C_32.DLL")]
        public static extern bool PCIE9759C_WriteLines(IntPtr hDevice, UInt32[] bLineDataArray);

        [DllImport("PCIE9759C_32.DLL")]
        public static extern bool PCIE9759C_ReadLine(IntPtr hDevice, UInt32 nLine, ref UInt32 pLineData);

        [DllImport("PCIE9759C_32.DLL")]
        public static extern bool PCIE9759C_WriteLine(IntPtr hDevice, UInt32 nLine, UInt32 bLineData);

        /// <summary>
        /// Fills a caller-supplied Int64 array. The register and port calls below take addresses of
        /// that same Int64 type.
        /// </summary>
        [DllImport("PCIE9759C_32.DLL")]
        public static extern bool PCIE9759C_GetDeviceBar(IntPtr hDevice, Int64[] pbPCIBar);

        [DllImport("PCIE9759C_32.DLL")]
        public static extern bool PCIE9759C_GetDevVersion(IntPtr hDevice, ref UInt32 pulFmwVersion, ref UInt32 pulDriverVersion);

        /// <summary>
        /// Register writes take a base address plus a byte offset. Each of the three widths has a
        /// matching read below.
        /// </summary>
        [DllImport("PCIE9759C_32.DLL")]
        public static extern bool PCIE9759C_WriteRegisterByte(IntPtr hDevice, Int64 pbLinearAddr, UInt32 OffsetBytes, byte Value);

        [DllImport("PCIE9759C_32.DLL")]
        public static extern bool PCIE9759C_WriteRegisterWord(IntPtr hDevice, Int64 pbLinearAddr, UInt32 OffsetBytes, UInt16 Value);

        [DllImport("PCIE9759C_32.DLL")]
        public static extern bool PCIE9759C_WriteRegisterUInt32(IntPtr hDevice, Int64 pbLinearAddr, UInt32 OffsetBytes, UInt32 Value);

        [DllImport("PCIE9759C_32.DLL")]
        public static extern byte PCIE9759C_ReadRegisterByte(IntPtr hDevice, Int64 pbLinearAddr, UInt32 OffsetBytes);

        [DllImport("PCIE9759C_32.DLL")]
        public static extern UInt16 PCIE9759C_ReadRegisterWord(IntPtr hDevice, Int64 pbLinearAddr, UInt32 OffsetBytes);

        [DllImport("PCIE9759C_32.DLL")]
        public static extern UInt32 PCIE9759C_ReadRegisterUInt32(IntPtr hDevice, Int64 pbLinearAddr, UInt32 OffsetBytes);

        /// <summary>
        /// Port writes and reads take one Int64 port address, with no separate offset.
        /// </summary>
        [DllImport("PCIE9759C_32.DLL")]
        public static extern bool PCIE9759C_WritePortByte(IntPtr hDevice, Int64 pPort, byte Value);

        [DllImport("PCIE9759C_32.DLL")]
        public static extern bool PCIE9759C_WritePortWord(IntPtr hDevice, Int64 pPort, UInt16 Value);

        [DllImport("PCIE9759C_32.DLL")]
        public static extern bool PCIE9759C_WritePortUInt32(IntPtr hDevice, Int64 pPort, UInt32 Value);

        [DllImport("PCIE9759C_32.DLL")]
        public static extern byte PCIE9759C_ReadPortByte(IntPtr hDevice, Int64 pPort);

        [DllImport("PCIE9759C_32.DLL")]
        public static extern UInt16 PCIE9759C_ReadPortWord(IntPtr hDevice, Int64 pPort);

        [DllImport("PCIE9759C_32.DLL")]
        public static extern UInt32 PCIE9759C_ReadPortUInt32(IntPtr hDevice, Int64 pPort);

        /// <summary>
        /// Returns an event handle that is freed by passing it to ReleaseSystemEvent.
        /// </summary>
        [DllImport("PCIE9759C_32.DLL")]
        public static extern IntPtr PCIE9759C_CreateSystemEvent();

        [DllImport("PCIE9759C_32.DLL")]
        public static extern bool PCIE9759C_ReleaseSystemEvent(IntPtr hEvent);
	} 
    
 }
