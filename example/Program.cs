/*
 * Runs one pass against an ActProgType control and prints each call's return code. It opens the
 * control, writes and reads back a device block, two random devices and one single device, then
 * reads the CPU type and the clock. Next it attaches a status handler and sets a watched device to
 * its paired value so the event can fire. It frees the monitor, disposes the event provider and
 * closes the control. Arrays go in as ref or out of element 0, so each count passed has to fit its
 * array.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using ActProgTypeLib;

// Drives the control through the interop library: devices, CPU, clock and one status event.
class Program
{
    static void Main()
    {
        ActProgType plc = new ActProgType();
        Console.WriteLine("Open: " + plc.Open());

        // The interop hands over only element 0 by reference, so 3 is the number of elements
        // written from block and read into blockRead.
        int[] block = { 11, 22, 33 }, blockRead = new int[3];
        Console.WriteLine("WriteDeviceBlock D100..D102 {11, 22, 33}: " + plc.WriteDeviceBlock("D100", 3, ref block[0]));
        Console.WriteLine("ReadDeviceBlock D100..D102: " + plc.ReadDeviceBlock("D100", 3, out blockRead[0]) + " -> " + string.Join(", ", blockRead));

        short[] random = { 1, 0x1F }, randomRead = new short[2];
        // Random forms take device names joined by newlines, and values follow the same order: M5
        // gets 1 and X1F gets 0x1F, which is 31.
        Console.WriteLine("WriteDeviceRandom2 M5, X1F {1, 31}: " + plc.WriteDeviceRandom2("M5\nX1F", 2, ref random[0]));
        Console.WriteLine("ReadDeviceRandom2 M5, X1F: " + plc.ReadDeviceRandom2("M5\nX1F", 2, out randomRead[0]) + " -> " + string.Join(", ", randomRead));

        int single;
        // 123456 does not fit in 16 bits, so this uses the int form of SetDevice and GetDevice.
        Console.WriteLine("SetDevice R10 = 123456: " + plc.SetDevice("R10", 123456));
        Console.WriteLine("GetDevice R10: " + plc.GetDevice("R10", out single) + " -> " + single);

        string cpuName;
        int cpuCode;
        // The CPU code is printed in hex, so a code of 1234 would show as 0x4D2.
        Console.WriteLine("GetCpuType: " + plc.GetCpuType(out cpuName, out cpuCode) + " -> " + cpuName + ", 0x" + cpuCode.ToString("X"));

        short year, month, day, dayOfWeek, hour, minute, second;
        int code = plc.GetClockData(out year, out month, out day, out dayOfWeek, out hour, out minute, out second);
        // The {n:00} formats pad month, day and time to two digits, so year 2024, month 2, day 9
        // prints as 2024-02-09.
        Console.WriteLine("GetClockData: {0} -> {1}-{2:00}-{3:00} {4:00}:{5:00}:{6:00}, day of week {7}", code, year, month, day, hour, minute, second, dayOfWeek);

        // Mono cannot run "plc.OnDeviceStatus += ...", so this takes the CLR's step: it creates the
        // event provider that [ComEventInterface] names, with the control as its argument.
        var attribute = (ComEventInterfaceAttribute)typeof(_IActProgTypeEvents_Event).GetCustomAttributes(typeof(ComEventInterfaceAttribute), false)[0];
        // The binding flags include non-public members so the provider's constructor that takes
        // the control is found even if it is not public.
        var events = (_IActProgTypeEvents_Event)Activator.CreateInstance(attribute.EventProvider,
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { plc }, null);
        events.OnDeviceStatus += (device, value, returnCode) => Console.WriteLine("OnDeviceStatus: {0} = {1}, code {2}", device, value, returnCode);

        int[] paired = { 7 };
        Console.WriteLine("EntryDeviceStatus D500 at 7, every second: " + plc.EntryDeviceStatus("D500", 1, 1, ref paired[0]));
        // Setting D500 to 7 matches the paired value, so the 1.5-second sleep below leaves time
        // for OnDeviceStatus to be printed.
        Console.WriteLine("SetDevice D500 = 7: " + plc.SetDevice("D500", 7));
        Thread.Sleep(1500);
        // Monitoring is freed first, and only then is the provider disposed to detach the handler.
        Console.WriteLine("FreeDeviceStatus: " + plc.FreeDeviceStatus());
        ((IDisposable)events).Dispose();

        Console.WriteLine("Close: " + plc.Close());
    }
}
