/*
 * Declares how .NET code sees a COM control through runtime interop. IActProgType is its call
 * interface, and ActProgType pairs those calls with the OnDeviceStatus event. Two dispinterfaces
 * describe the outgoing OnDeviceStatus notification, one with typed arguments and one with VARIANT
 * arguments. Each has a matching delegate and a .NET event interface. No member has a managed
 * body: the runtime's COM marshaller supplies each call, passing strings as BSTRs, ints and shorts
 * as 32- and 16-bit values, and out or ref parameters as pointers.
 */
namespace ActProgTypeLib {
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// With no InterfaceType attribute the runtime binds this interface as dual. Calls go through
    /// vtable slots taken in declaration order after the IDispatch methods, not through the
    /// DispIds. Adding, removing or reordering members here shifts every later slot and sends calls
    /// to the wrong native method. ActProgType below carries this same GUID.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("C63A7DDA-64FD-4B97-B167-D31C3CC04E3E")]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FDual | System.Runtime.InteropServices.TypeLibTypeFlags.FNonExtensible | System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    public interface IActProgType {
        
        /// <summary>
        /// No PreserveSig attribute is present, so the HRESULT stays hidden: a failing HRESULT
        /// surfaces as a COMException, and the int returned is the method's [out, retval] value.
        /// That holds for every int-returning member here. DispIds run from 48 here up by one per
        /// member to 73, and late-bound callers use those numbers.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(48)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int Open();

        /// <summary>
        /// Takes no arguments. The control's status comes back only in the returned int, separate
        /// from an HRESULT failure, which throws instead.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(49)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int Close();

        /// <summary>
        /// Both outputs come back by reference. The BStr marshalling turns the control's BSTR into
        /// a managed string and releases the native copy, while the code is written straight into
        /// the caller's int.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(50)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int GetCpuType([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] out string szCpuName, out int lplCpuCode);

        /// <summary>
        /// lOperation passes by value as a 32-bit int; the values the control accepts are not set
        /// by this declaration.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(51)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int SetCpuStatus([System.Runtime.InteropServices.InAttribute()] int lOperation);

        /// <summary>
        /// The out int is marshalled as a pointer to one 32-bit slot, and lSize travels separately
        /// by value. Nothing in this signature links lSize to the storage behind that pointer.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(52)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int ReadDeviceBlock([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string szDevice, [System.Runtime.InteropServices.InAttribute()] int lSize, out int lplData);

        /// <summary>
        /// Same arguments as ReadDeviceBlock, but the data slot is ref, so the caller's current
        /// value is sent in; the In attribute marks it as input to the control.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(53)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int WriteDeviceBlock([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string szDevice, [System.Runtime.InteropServices.InAttribute()] int lSize, [System.Runtime.InteropServices.InAttribute()] ref int lplData);

        /// <summary>
        /// szDeviceList is a single BSTR, so any list travels inside one string. Data again goes
        /// through one out int pointer, with lSize given separately.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(54)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int ReadDeviceRandom([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string szDeviceList, [System.Runtime.InteropServices.InAttribute()] int lSize, out int lplData);

        /// <summary>
        /// Mirror of ReadDeviceRandom with the 32-bit slot passed by ref as input instead of out.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(55)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int WriteDeviceRandom([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string szDeviceList, [System.Runtime.InteropServices.InAttribute()] int lSize, [System.Runtime.InteropServices.InAttribute()] ref int lplData);

        /// <summary>
        /// Unlike the device calls, the location is given as two by-value ints, lStartIO and
        /// lAddress, instead of a string, and data travels through a 16-bit out slot.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(56)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int ReadBuffer(
                        [System.Runtime.InteropServices.InAttribute()] int lStartIO, 
                        [System.Runtime.InteropServices.InAttribute()] int lAddress, 
                        [System.Runtime.InteropServices.InAttribute()] int lSize, 
                        out short lpsData);

        /// <summary>
        /// Counterpart of ReadBuffer with the same three by-value ints in the same order; the
        /// 16-bit data is passed by ref as input.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(57)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int WriteBuffer(
                        [System.Runtime.InteropServices.InAttribute()] int lStartIO, 
                        [System.Runtime.InteropServices.InAttribute()] int lAddress, 
                        [System.Runtime.InteropServices.InAttribute()] int lSize, 
                        [System.Runtime.InteropServices.InAttribute()] ref short lpsData);

        /// <summary>
        /// Each of the seven date and time parts returns through its own 16-bit out parameter.
        /// Every call must name all seven outputs, using discards for unwanted ones.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(58)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int GetClockData(
                        out short lpsYear, 
                        out short lpsMonth, 
                        out short lpsDay, 
                        out short lpsDayOfWeek, 
                        out short lpsHour, 
                        out short lpsMinute, 
                        out short lpsSecond);

        /// <summary>
        /// Takes the same seven parts as GetClockData, by value and in the same order, so values
        /// read there can be passed back field for field.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(59)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int SetClockData(
                        [System.Runtime.InteropServices.InAttribute()] short sYear, 
                        [System.Runtime.InteropServices.InAttribute()] short sMonth, 
                        [System.Runtime.InteropServices.InAttribute()] short sDay, 
                        [System.Runtime.InteropServices.InAttribute()] short sDayOfWeek, 
                        [System.Runtime.InteropServices.InAttribute()] short sHour, 
                        [System.Runtime.InteropServices.InAttribute()] short sMinute, 
                        [System.Runtime.InteropServices.InAttribute()] short sSecond);

        /// <summary>
        /// Sends one 32-bit value by value together with one device string; SetDevice2 below is the
        /// 16-bit form.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(60)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int SetDevice(
                        [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string szDevice, 
                        [System.Runtime.InteropServices.InAttribute()] int lData);

        /// <summary>
        /// Returns one 32-bit value through lplData; GetDevice2 below uses a 16-bit slot instead.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(61)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int GetDevice(
                        [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string szDevice, 
                        out int lplData);

        /// <summary>
        /// Takes a device string plus two by-value ints and returns four results through out
        /// parameters: three ints and one string. The string is marshalled from a BSTR as in
        /// GetCpuType.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(62)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int CheckDeviceString(
                        [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string szDevice, 
                        [System.Runtime.InteropServices.InAttribute()] int lCheckType, 
                        [System.Runtime.InteropServices.InAttribute()] int lSize, 
                        out int lplDeviceType, 
                        [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] out string lpszDeviceName, 
                        out int lplDeviceNumber, 
                        out int lplDeviceRadix);

        /// <summary>
        /// Unlike the read calls, lplData here is ref with In, so the int's current value is sent
        /// to the control. lMonitorCycle is an extra by-value int beside the list and size.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(63)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int EntryDeviceStatus(
                        [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string szDeviceList, 
                        [System.Runtime.InteropServices.InAttribute()] int lSize, 
                        [System.Runtime.InteropServices.InAttribute()] int lMonitorCycle, 
                        [System.Runtime.InteropServices.InAttribute()] ref int lplData);

        [System.Runtime.InteropServices.DispIdAttribute(64)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int FreeDeviceStatus();

        /// <summary>
        /// The 2 variants keep the string and size arguments of their 32-bit counterparts but carry
        /// data in a short, so the data slot is 16 bits wide instead of 32.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(65)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int ReadDeviceBlock2(
                        [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string szDevice, 
                        [System.Runtime.InteropServices.InAttribute()] int lSize, 
                        out short lpsData);

        /// <summary>
        /// Block write with a 16-bit ref slot sent as input, matching WriteDeviceBlock in every
        /// other argument.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(66)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int WriteDeviceBlock2(
                        [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string szDevice, 
                        [System.Runtime.InteropServices.InAttribute()] int lSize, 
                        [System.Runtime.InteropServices.InAttribute()] ref short lpsData);

        /// <summary>
        /// List read with a 16-bit out slot, matching ReadDeviceRandom in every other argument.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(67)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int ReadDeviceRandom2(
                        [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string szDeviceList, 
                        [System.Runtime.InteropServices.InAttribute()] int lSize, 
                        out short lpsData);

        /// <summary>
        /// List write with a 16-bit ref slot sent as input, matching WriteDeviceRandom in every
        /// other argument.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(68)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int WriteDeviceRandom2(
                        [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string szDeviceList, 
                        [System.Runtime.InteropServices.InAttribute()] int lSize, 
                        [System.Runtime.InteropServices.InAttribute()] ref short lpsData);

        /// <summary>
        /// Single-device read returning a short; the device string is marshalled as a BSTR as in
        /// GetDevice.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(69)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int GetDevice2(
                        [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string szDevice, 
                        out short lpsData);

        /// <summary>
        /// Single-device send taking a short by value; its vtable slot immediately precedes
        /// Connect's.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(70)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int SetDevice2(
                        [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string szDevice, 
                        [System.Runtime.InteropServices.InAttribute()] short sData);

        /// <summary>
        /// Declared after the 2 variants, so its vtable slot follows SetDevice2. Its place in this
        /// list matters for the dual binding even though its DispId is 71.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(71)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int Connect();

        [System.Runtime.InteropServices.DispIdAttribute(72)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int Disconnect();

        /// <summary>
        /// lTimeOut and lCpuListSize go in by value. Results come back through two separate out
        /// ints: lplCpuList, a pointer to one 32-bit slot, and lplCpuListCount.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(73)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int GetCpuListOnEther(
                        [System.Runtime.InteropServices.InAttribute()] int lTimeOut, 
                        [System.Runtime.InteropServices.InAttribute()] int lCpuListSize, 
                        out int lplCpuList, 
                        out int lplCpuListCount);
    }
    
    /// <summary>
    /// Coclass interface of the control. "new ActProgType()" creates ActProgTypeClass.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("C63A7DDA-64FD-4B97-B167-D31C3CC04E3E")]
    [System.Runtime.InteropServices.CoClassAttribute(typeof(ActProgTypeClass))]
    public interface ActProgType : IActProgType, _IActProgTypeEvents_Event {
    }
    
    /// <summary>
    /// InterfaceIsIDispatch makes this a pure dispinterface. The control raises its event through
    /// IDispatch::Invoke with DispId 1, so the id, not member order, must match the source.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("1DA9A278-2C46-4EDE-8D65-7D3BC9592816")]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    public interface _IActProgTypeEvents {
        
        /// <summary>
        /// Arguments arrive already converted: the BSTR as a string and the two 32-bit values as
        /// ints. The void return means the sink sends nothing back to the control.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void OnDeviceStatus(
                        [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string szDevice, 
                        [System.Runtime.InteropServices.InAttribute()] int lData, 
                        [System.Runtime.InteropServices.InAttribute()] int lReturnCode);
    }
    
    /// <summary>
    /// Handler type for the typed event; its parameter order matches OnDeviceStatus on
    /// _IActProgTypeEvents, and ComVisible(false) keeps this delegate out of COM's view.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void _IActProgTypeEvents_OnDeviceStatusEventHandler(string szDevice, int lData, int lReturnCode);
    
    /// <summary>
    /// .NET event view of _IActProgTypeEvents. The provider named here turns add and remove into
    /// Advise and Unadvise on the control's connection point.
    /// </summary>
    [System.Runtime.InteropServices.ComEventInterfaceAttribute(typeof(_IActProgTypeEvents), typeof(_IActProgTypeEvents_EventProvider))]
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    public interface _IActProgTypeEvents_Event {
        
        /// <summary>
        /// ActProgType inherits this event, so handlers are attached with += directly on an
        /// ActProgType reference.
        /// </summary>
        event _IActProgTypeEvents_OnDeviceStatusEventHandler OnDeviceStatus;
    }
    
    /// <summary>
    /// Same notification as _IActProgTypeEvents, with each argument carried as a VARIANT.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("8CA3FFF9-D42E-4782-8F74-6AEAE7F353EC")]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    public interface _IActMLProgTypeEvents {
        
        /// <summary>
        /// Shares DispId 1 with the typed interface. Here every argument is an object, so the
        /// runtime delivers each VARIANT as its boxed managed value.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void OnDeviceStatus(
                        [System.Runtime.InteropServices.InAttribute()] object szDevice, 
                        [System.Runtime.InteropServices.InAttribute()] object lData, 
                        [System.Runtime.InteropServices.InAttribute()] object lReturnCode);
    }
    
    /// <summary>
    /// Handlers receive object arguments and must test or convert each one, for example with
    /// Convert.ToInt32, before using it as a string or number.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void _IActMLProgTypeEvents_OnDeviceStatusEventHandler(object szDevice, object lData, object lReturnCode);
    
    /// <summary>
    /// ActProgType does not derive from this interface, so an ActProgType reference does not expose
    /// this VARIANT form of the event.
    /// </summary>
    [System.Runtime.InteropServices.ComEventInterfaceAttribute(typeof(_IActMLProgTypeEvents), typeof(_IActMLProgTypeEvents_EventProvider))]
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    public interface _IActMLProgTypeEvents_Event {
        
        /// <summary>
        /// Same name as the typed event but with the object-based delegate. A class implementing
        /// both event interfaces would need explicit implementation to tell them apart.
        /// </summary>
        event _IActMLProgTypeEvents_OnDeviceStatusEventHandler OnDeviceStatus;
    }
}
