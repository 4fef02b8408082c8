/*
 * Wraps a registered COM control so managed code can call it through ordinary methods. The runtime
 * creates the underlying COM object from the class GUID and forwards every method and event
 * subscription to it, so no logic runs in managed code. Each method returns the control's int
 * status and passes any results back through out parameters. Notifications from the control reach
 * managed handlers through the OnDeviceStatus event.
 */
namespace ActProgTypeLib {
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;
	
	/// <summary>
	/// ComImport with this GUID makes constructing the class create the registered COM object, so
	/// construction fails on a machine where that class is not registered.
	/// </summary>
	[ComImport]
	[Guid("78703D55-4042-4046-845D-7BBE83FB2F44")]
	[TypeLibType(TypeLibTypeFlags.FCanCreate | TypeLibTypeFlags.FControl)]
	[ComSourceInterfaces(typeof(_IActProgTypeEvents))]
	[ClassInterface(ClassInterfaceType.None)]
	public class ActProgTypeClass : IActProgType, ActProgType, _IActProgTypeEvents_Event {
		/// <summary>
		/// Each DispId must match the dispatch id the control exposes for that member; the ids run
		/// from 48 to 73 in declaration order, and changing one would route late-bound calls to a
		/// different member.
		/// </summary>
		[DispId(48)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern int Open();
		
		[DispId(49)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern int Close();
		
		[DispId(50)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern int GetCpuType([MarshalAs(UnmanagedType.BStr)] out string szCpuName, out int lplCpuCode);
		
		[DispId(51)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern int SetCpuStatus([In()] int lOperation);
		
		[DispId(52)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern int ReadDeviceBlock([In()] [MarshalAs(UnmanagedType.BStr)] string szDevice, [In()] int lSize, out int lplData);
		
		[DispId(53)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern int WriteDeviceBlock([In()] [MarshalAs(UnmanagedType.BStr)] string szDevice, [In()] int lSize, [In()] ref int lplData);
		
		[DispId(54)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern int ReadDeviceRandom([In()] [MarshalAs(UnmanagedType.BStr)] string szDeviceList, [In()] int lSize, out int lplData);
		
		[DispId(55)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern int WriteDeviceRandom([In()] [MarshalAs(UnmanagedType.BStr)] string szDeviceList, [In()] int lSize, [In()] ref int lplData);
		
		[DispId(56)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern int ReadBuffer([In()] int lStartIO, [In()] int lAddress, [In()] int lSize, out short lpsData);
		
		[DispId(57)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern int WriteBuffer([In()] int lStartIO, [In()] int lAddress, [In()] int lSize, [In()] ref short lpsData);
		
		[DispId(58)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern int GetClockData(out short lpsYear, out short lpsMonth, out short lpsDay, out short lpsDayOfWeek, out short lpsHour, out short lpsMinute, out short lpsSecond);
		
		[DispId(59)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern int SetClockData([In()] short sYear, [In()] short sMonth, [In()] short sDay, [In()] short sDayOfWeek, [In()] short sHour, [In()] short sMinute, [In()] short sSecond);
		
		[DispId(60)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern int SetDevice([In()] [MarshalAs(UnmanagedType.BStr)] string szDevice, [In()] int lData);
		
		[DispId(61)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern int GetDevice([In()] [MarshalAs(UnmanagedType.BStr)] string szDevice, out int lplData);
		
		[DispId(62)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern int CheckDeviceString([In()] [MarshalAs(UnmanagedType.BStr)] string szDevice, [In()] int lCheckType, [In()] int lSize, out int lplDeviceType, [MarshalAs(UnmanagedType.BStr)] out string lpszDeviceName, out int lplDeviceNumber, out int lplDeviceRadix);
		
		[DispId(63)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern int EntryDeviceStatus([In()] [MarshalAs(UnmanagedType.BStr)] string szDeviceList, [In()] int lSize, [In()] int lMonitorCycle, [In()] ref int lplData);
		
		[DispId(64)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern int FreeDeviceStatus();
		
		[DispId(65)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern int ReadDeviceBlock2([In()] [MarshalAs(UnmanagedType.BStr)] string szDevice, [In()] int lSize, out short lpsData);
		
		[DispId(66)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern int WriteDeviceBlock2([In()] [MarshalAs(UnmanagedType.BStr)] string szDevice, [In()] int lSize, [In()] ref short lpsData);
		
		[DispId(67)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern int ReadDeviceRandom2([In()] [MarshalAs(UnmanagedType.BStr)] string szDeviceList, [In()] int lSize, out short lpsData);
		
		[DispId(68)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern int WriteDeviceRandom2([In()] [MarshalAs(UnmanagedType.BStr)] string szDeviceList, [In()] int lSize, [In()] ref short lpsData);
		
		[DispId(69)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern int GetDevice2([In()] [MarshalAs(UnmanagedType.BStr)] string szDevice, out short lpsData);
		
		[DispId(70)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern int SetDevice2([In()] [MarshalAs(UnmanagedType.BStr)] string szDevice, [In()] short sData);
		
		[DispId(71)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern int Connect();
		
		[DispId(72)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern int Disconnect();
		
		[DispId(73)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern int GetCpuListOnEther([In()] int lTimeOut, [In()] int lCpuListSize, out int lplCpuList, out int lplCpuListCount);
		
		/// <summary>
		/// Adding or removing a handler is also done by runtime interop, which connects the handler
		/// to the control's event source.
		/// </summary>
		public virtual extern event _IActProgTypeEvents_OnDeviceStatusEventHandler OnDeviceStatus;
	}
}
