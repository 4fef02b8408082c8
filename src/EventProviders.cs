/*
 * Connects .NET delegates to COM connection-point events for two event interfaces: one passes the
 * device status as a string and two ints, the other as three objects. Each provider keeps only a
 * weak reference to the COM container. On the first handler add it looks up the connection point
 * by the event interface's GUID. Each added handler gets its own sink helper, advised to that
 * connection point, whose cookie is kept for unadvising. Removing the last handler releases the
 * connection point, so a later add looks it up again. The provider locks on itself for every
 * change, and Dispose runs the finalizer body.
 */
namespace ActProgTypeLib
{
    using System.Runtime.InteropServices;
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    public sealed class _IActProgTypeEvents_SinkHelper : _IActProgTypeEvents
    {
        /// <summary>
        /// Set only after Advise has returned, so a callback arriving in between finds it null and
        /// is dropped.
        /// </summary>
        public _IActProgTypeEvents_OnDeviceStatusEventHandler m_OnDeviceStatusDelegate;
        internal _IActProgTypeEvents_SinkHelper()
        {
            // A fresh helper has no cookie and no delegate until add_OnDeviceStatus advises it and
            // then assigns the handler.
            this.m_dwCookie = 0;
            this.m_OnDeviceStatusDelegate = null;
        }
        
        /// <summary>
        /// Cookie that the connection point hands back from Advise; Unadvise needs it to detach
        /// this exact sink.
        /// </summary>
        public int m_dwCookie;

        public void OnDeviceStatus(string szDevice, int lData, int lReturnCode)
        {
            // The null check covers the short window after Advise and before the delegate is
            // assigned, when the COM side could already call in.
            if ((this.m_OnDeviceStatusDelegate != null))
            {
                this.m_OnDeviceStatusDelegate(szDevice, lData, lReturnCode);
                return;
            }
        }
    }
    
    /// <summary>
    /// Owns the connection point and the list of live sink helpers: add creates both on demand and
    /// remove tears them down when the last helper goes.
    /// </summary>
    internal sealed class _IActProgTypeEvents_EventProvider : _IActProgTypeEvents_Event, System.IDisposable
    {
        /// <summary>
        /// Weak, so the provider alone does not keep the COM container alive; it is read only in
        /// Init.
        /// </summary>
        private System.WeakReference m_wkConnectionPointContainer;
        /// <summary>
        /// Null both before the first add and after the last remove; non-null exactly when
        /// m_ConnectionPoint is set.
        /// </summary>
        private System.Collections.ArrayList m_aEventSinkHelpers;
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;
        /// <summary>
        /// Called only under the lock, and only while m_ConnectionPoint is null.
        /// </summary>
        private void Init()
        {
            // The GUID comes from the event interface type and selects which connection point the
            // container returns.
            System.Guid guid = typeof(_IActProgTypeEvents).GUID;
            ((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)(this.m_wkConnectionPointContainer.Target)).FindConnectionPoint(ref guid, out this.m_ConnectionPoint);
            this.m_aEventSinkHelpers = new System.Collections.ArrayList();
        }
        
        public void add_OnDeviceStatus(_IActProgTypeEvents_OnDeviceStatusEventHandler handler)
        {
            bool lockTaken = default(bool);
            _IActProgTypeEvents_SinkHelper eventSinkHelper;
            try
            {
                // Locks on the provider itself; remove and the finalizer take the same lock, so
                // the list and the connection point change together.
                System.Threading.Monitor.Enter(this, ref lockTaken);
                // Lazy setup: the first add, or the first add after the last remove, finds no
                // connection point and runs Init.
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                eventSinkHelper =  new _IActProgTypeEvents_SinkHelper();
                // If Advise throws, the helper is never stored, so the list holds only helpers
                // with a valid cookie.
                this.m_ConnectionPoint.Advise(eventSinkHelper, out eventSinkHelper.m_dwCookie);
                eventSinkHelper.m_OnDeviceStatusDelegate = handler;
                // Each call adds a new helper, so adding one handler twice gives two helpers, and
                // two removes are needed to detach both.
                this.m_aEventSinkHelpers.Add(eventSinkHelper);
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        
        public void remove_OnDeviceStatus(_IActProgTypeEvents_OnDeviceStatusEventHandler handler)
        {
            bool lockTaken = default(bool);
            _IActProgTypeEvents_SinkHelper eventSinkHelper;
            int count;
            int i;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                // Null before any add or after the last remove, in which case removal does
                // nothing.
                if ((this.m_aEventSinkHelpers != null))
                {
                    // Captured once: the loop breaks right after RemoveAt, so the shrunken list is
                    // never indexed with the old count.
                    count = this.m_aEventSinkHelpers.Count;
                    i = 0;
                    while ((i < count))
                    {
                        eventSinkHelper = ((_IActProgTypeEvents_SinkHelper)(this.m_aEventSinkHelpers[i]));
                        // Delegate Equals matches on target and method, and only the first match
                        // is removed per call.
                        if (((eventSinkHelper.m_OnDeviceStatusDelegate != null) && eventSinkHelper.m_OnDeviceStatusDelegate.Equals(handler)))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            this.m_ConnectionPoint.Unadvise(eventSinkHelper.m_dwCookie);
                            // Example: with three helpers, removing one leaves count 3, so the
                            // connection point stays; with one helper, count is 1 and the
                            // connection point and list are released, so the next add calls Init.
                            if ((count == 1))
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                        i = (i + 1);
                    }
                }
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        
        /// <summary>
        /// Explicit interface event that sends += and -= on the COM event interface to the add and
        /// remove methods above.
        /// </summary>
        event _IActProgTypeEvents_OnDeviceStatusEventHandler _IActProgTypeEvents_Event.OnDeviceStatus
        {
            add
            {
                this.add_OnDeviceStatus(value);
            }
            remove
            {
                this.remove_OnDeviceStatus(value);
            }
        }
        
        /// <summary>
        /// Unadvises every sink helper still held and releases the connection point, under the
        /// same lock as add and remove. Dispose runs it through reflection.
        /// </summary>
        ~_IActProgTypeEvents_EventProvider()
        {
            bool lockTaken = default(bool);
            _IActProgTypeEvents_SinkHelper eventSinkHelper;
            int i;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                // A null connection point means no handler is attached, so this is a no-op on a
                // second run.
                if ((this.m_ConnectionPoint != null))
                {
                    i = 0;
                    while ((i < this.m_aEventSinkHelpers.Count))
                    {
                        eventSinkHelper = ((_IActProgTypeEvents_SinkHelper)(this.m_aEventSinkHelpers[i]));
                        this.m_ConnectionPoint.Unadvise(eventSinkHelper.m_dwCookie);
                        i = (i + 1);
                    }
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                    this.m_ConnectionPoint = null;
                    this.m_aEventSinkHelpers = null;
                }
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        
        public _IActProgTypeEvents_EventProvider(object container)
        {
            // The cast requires the container to expose IConnectionPointContainer;
            // trackResurrection false makes the reference go dead once the container is finalized.
            this.m_wkConnectionPointContainer =  new System.WeakReference(((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)(container)), false);
        }
        
        public void Dispose()
        {
            // The destructor compiles to a non-public instance Finalize method, which reflection
            // finds and runs here under the lock.
            this.GetType().GetMethod("Finalize", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(this, null);
            // The finalizer body has already run, so the garbage collector is told not to run it
            // again.
            System.GC.SuppressFinalize(this);
        }
    }
    
    /// <summary>
    /// Same sink pattern as above for the event interface whose arguments all arrive as objects.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public sealed class _IActMLProgTypeEvents_SinkHelper : _IActMLProgTypeEvents
    {
        public _IActMLProgTypeEvents_OnDeviceStatusEventHandler m_OnDeviceStatusDelegate;
        internal _IActMLProgTypeEvents_SinkHelper()
        {
            this.m_dwCookie = 0;
            this.m_OnDeviceStatusDelegate = null;
        }
        
        public int m_dwCookie;

        /// <summary>
        /// Arguments stay as objects; any conversion is left to the handler.
        /// </summary>
        public void OnDeviceStatus(object szDevice, object lData, object lReturnCode)
        {
            if ((this.m_OnDeviceStatusDelegate != null))
            {
                this.m_OnDeviceStatusDelegate(szDevice, lData, lReturnCode);
                return;
            }
        }
    }
    
    /// <summary>
    /// Same lifecycle as the provider above: lazy Init on first add, release on the last remove,
    /// and the same self lock throughout.
    /// </summary>
    internal sealed class _IActMLProgTypeEvents_EventProvider : _IActMLProgTypeEvents_Event, System.IDisposable
    {
        private System.WeakReference m_wkConnectionPointContainer;
        private System.Collections.ArrayList m_aEventSinkHelpers;
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;
        private void Init()
        {
            System.Guid guid = typeof(_IActMLProgTypeEvents).GUID;
            ((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)(this.m_wkConnectionPointContainer.Target)).FindConnectionPoint(ref guid, out this.m_ConnectionPoint);
            this.m_aEventSinkHelpers = new System.Collections.ArrayList();
        }
        
        public void add_OnDeviceStatus(_IActMLProgTypeEvents_OnDeviceStatusEventHandler handler)
        {
            bool lockTaken = default(bool);
            _IActMLProgTypeEvents_SinkHelper eventSinkHelper;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                eventSinkHelper =  new _IActMLProgTypeEvents_SinkHelper();
                // The helper is stored only after Advise succeeds, and the delegate is set
                // afterwards, which is why the sink checks for null.
                this.m_ConnectionPoint.Advise(eventSinkHelper, out eventSinkHelper.m_dwCookie);
                eventSinkHelper.m_OnDeviceStatusDelegate = handler;
                this.m_aEventSinkHelpers.Add(eventSinkHelper);
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        
        public void remove_OnDeviceStatus(_IActMLProgTypeEvents_OnDeviceStatusEventHandler handler)
        {
            bool lockTaken = default(bool);
            _IActMLProgTypeEvents_SinkHelper eventSinkHelper;
            int count;
            int i;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if ((this.m_aEventSinkHelpers != null))
                {
                    // Read once before the loop; the break after the removal keeps the shrunken
                    // list from being indexed past its end.
                    count = this.m_aEventSinkHelpers.Count;
                    i = 0;
                    while ((i < count))
                    {
                        eventSinkHelper = ((_IActMLProgTypeEvents_SinkHelper)(this.m_aEventSinkHelpers[i]));
                        if (((eventSinkHelper.m_OnDeviceStatusDelegate != null) && eventSinkHelper.m_OnDeviceStatusDelegate.Equals(handler)))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            this.m_ConnectionPoint.Unadvise(eventSinkHelper.m_dwCookie);
                            // Only the removal of the last remaining helper releases the
                            // connection point and clears the list.
                            if ((count == 1))
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                        i = (i + 1);
                    }
                }
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        
        event _IActMLProgTypeEvents_OnDeviceStatusEventHandler _IActMLProgTypeEvents_Event.OnDeviceStatus
        {
            add
            {
                this.add_OnDeviceStatus(value);
            }
            remove
            {
                this.remove_OnDeviceStatus(value);
            }
        }
        
        /// <summary>
        /// Unadvises every sink helper still held and releases the connection point, under the
        /// same lock as add and remove. Dispose runs it through reflection.
        /// </summary>
        ~_IActMLProgTypeEvents_EventProvider()
        {
            bool lockTaken = default(bool);
            _IActMLProgTypeEvents_SinkHelper eventSinkHelper;
            int i;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                // Skipped when no handler is attached, so Dispose followed by finalization does no
                // work twice.
                if ((this.m_ConnectionPoint != null))
                {
                    i = 0;
                    while ((i < this.m_aEventSinkHelpers.Count))
                    {
                        eventSinkHelper = ((_IActMLProgTypeEvents_SinkHelper)(this.m_aEventSinkHelpers[i]));
                        this.m_ConnectionPoint.Unadvise(eventSinkHelper.m_dwCookie);
                        i = (i + 1);
                    }
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                    this.m_ConnectionPoint = null;
                    this.m_aEventSinkHelpers = null;
                }
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        
        public _IActMLProgTypeEvents_EventProvider(object container)
        {
            this.m_wkConnectionPointContainer =  new System.WeakReference(((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)(container)), false);
        }
        
        public void Dispose()
        {
            // Runs the finalizer body through reflection, then suppresses the collector's own call
            // to it.
            this.GetType().GetMethod("Finalize", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(this, null);
            System.GC.SuppressFinalize(this);
        }
    }
}
