/*
 * Tests delivery of OnDeviceStatus through event providers built by reflection. The constructor
 * opens the control and attaches a handler that releases round, so OneRound can block until the
 * round's event arrives. Each test then adds its own providers and handlers and counts calls over
 * one or more rounds. Every provider is recorded so Dispose can detach them all before the control
 * is closed.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using ActProgTypeLib;
using Xunit;

public class EventTests : IDisposable
{
    readonly ActProgType plc = new ActProgType();
    /// <summary>
    /// Providers are kept here and disposed in Dispose, which removes their handlers before Close.
    /// </summary>
    readonly List<IDisposable> providers = new List<IDisposable>();
    /// <summary>
    /// Starts at 0, so Wait in OneRound blocks until the constructor's handler has released it for
    /// an event.
    /// </summary>
    readonly SemaphoreSlim round = new SemaphoreSlim(0);

    public EventTests()
    {
        Assert.Equal(0, plc.Open());
        Provider<_IActProgTypeEvents_Event>().OnDeviceStatus += (device, value, code) => round.Release();
    }

    public void Dispose()
    {
        providers.ForEach(provider => provider.Dispose());
        plc.Close();
    }

    // Takes the CLR's step that Mono lacks: the provider that [ComEventInterface] names, over the control.
    T Provider<T>()
    {
        var attribute = (ComEventInterfaceAttribute)typeof(T).GetCustomAttributes(typeof(ComEventInterfaceAttribute), false)[0];
        object provider = Activator.CreateInstance(attribute.EventProvider,
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { plc }, null);
        providers.Add((IDisposable)provider);
        return (T)provider;
    }

    // One monitor round with the device at its paired value 1. FreeDeviceStatus returns once the
    // stand-in's thread has stopped, so every handler of that round has run.
    void OneRound(string device)
    {
        // The device is set to 1 before registering, so it already equals the paired value and the
        // round raises the event without a further write.
        int[] paired = { 1 };
        Assert.Equal(0, plc.SetDevice(device, 1));
        Assert.Equal(0, plc.EntryDeviceStatus(device, 1, 1, ref paired[0]));
        // The five-second bound makes a missing event fail the test instead of hanging it.
        Assert.True(round.Wait(5000));
        Assert.Equal(0, plc.FreeDeviceStatus());
    }

    [Fact]
    public void StatusReachesTheHandler()
    {
        var seen = new List<string>();
        Provider<_IActProgTypeEvents_Event>().OnDeviceStatus += (device, value, code) => seen.Add(device + "=" + value + "," + code);
        OneRound("D900");
        Assert.Equal(new[] { "D900=1,0" }, seen);
    }

    [Fact]
    public void StatusReachesTheMLHandlerAsObjects()
    {
        var seen = new List<object[]>();
        // The ML interface passes its arguments as objects, so the expected array holds the
        // string, the boxed int 1 and the code 0.
        Provider<_IActMLProgTypeEvents_Event>().OnDeviceStatus += (device, value, code) => seen.Add(new[] { device, value, code });
        OneRound("D901");
        Assert.Equal(new object[] { "D901", 1, 0 }, Assert.Single(seen));
    }

    [Fact]
    public void HandlersAreAddedAndRemovedOneSinkAtATime()
    {
        var events = Provider<_IActProgTypeEvents_Event>();
        int calls = 0;
        _IActProgTypeEvents_OnDeviceStatusEventHandler handler = (device, value, code) => calls++;
        // Removing a handler that was never added, through a second provider, must neither throw
        // nor affect later counts.
        Provider<_IActProgTypeEvents_Event>().OnDeviceStatus -= handler;
        events.OnDeviceStatus += handler;
        events.OnDeviceStatus += handler;
        // Removing an unrelated delegate leaves both copies of handler, so the first round counts
        // 2.
        events.OnDeviceStatus -= (device, value, code) => { };
        OneRound("D902");
        Assert.Equal(2, calls);
        // Each removal takes off one copy: the next round brings calls to 3, a second removal
        // leaves none so it stays 3, and adding again gives 4.
        events.OnDeviceStatus -= handler;
        OneRound("D902");
        Assert.Equal(3, calls);
        events.OnDeviceStatus -= handler;
        OneRound("D902");
        Assert.Equal(3, calls);
        events.OnDeviceStatus += handler;
        OneRound("D902");
        Assert.Equal(4, calls);
    }

    [Fact]
    public void DisposeUnadvisesEverySink()
    {
        var events = Provider<_IActProgTypeEvents_Event>();
        int calls = 0;
        events.OnDeviceStatus += (device, value, code) => calls++;
        events.OnDeviceStatus += (device, value, code) => calls++;
        var mlEvents = Provider<_IActMLProgTypeEvents_Event>();
        mlEvents.OnDeviceStatus += (device, value, code) => calls++;
        ((IDisposable)events).Dispose();
        ((IDisposable)mlEvents).Dispose();
        OneRound("D903");
        Assert.Equal(0, calls);
    }
}
