/*
 * Checks the control through its return codes, where 0 means success. xUnit creates a new
 * ControlTests for each test, so every test starts from the constructor's successful Open and ends
 * with Close in Dispose. The tests cover the order of open, close, connect and disconnect, and
 * device access in block, random and single forms with int and short values. They also cover
 * buffers kept per module, CPU type and state, the clock, device-name parsing and the CPU list.
 * Refused calls must leave both device data and the caller's array as they were.
 */
using System;
using ActProgTypeLib;
using Xunit;

public class ControlTests : IDisposable
{
    readonly ActProgType plc = new ActProgType();

    public ControlTests()
    {
        Assert.Equal(0, plc.Open());
    }

    public void Dispose()
    {
        plc.Close();
    }

    [Fact]
    public void OpensClosesConnectsAndDisconnects()
    {
        int value;
        // A second Open on an open control is refused, and after Close device access fails until
        // Open runs again.
        Assert.NotEqual(0, plc.Open());
        Assert.Equal(0, plc.Close());
        Assert.NotEqual(0, plc.GetDevice("D0", out value));
        Assert.Equal(0, plc.Open());
        // Connect and Disconnect succeed on an open control, but a second Disconnect in a row is
        // refused.
        Assert.Equal(0, plc.Connect());
        Assert.Equal(0, plc.Disconnect());
        Assert.NotEqual(0, plc.Disconnect());
    }

    [Fact]
    public void DeviceWritesReadBackInBothForms()
    {
        // ints is reused: the random read fills only its first two entries, so entry 2 keeps 3
        // from the block read and the result is {4, 5, 3}.
        int[] block = { 1, 2, 3 }, random = { 4, 5 }, ints = new int[3];
        short[] block2 = { 6, 7 }, random2 = { 8, 9 }, shorts = new short[2];
        Assert.Equal(0, plc.WriteDeviceBlock("D1000", 3, ref block[0]));
        Assert.Equal(0, plc.ReadDeviceBlock("D1000", 3, out ints[0]));
        Assert.Equal(block, ints);
        Assert.Equal(0, plc.WriteDeviceRandom("M10\nX1A", 2, ref random[0]));
        Assert.Equal(0, plc.ReadDeviceRandom("M10\nX1A", 2, out ints[0]));
        Assert.Equal(new[] { 4, 5, 3 }, ints);
        Assert.Equal(0, plc.WriteDeviceBlock2("D1010", 2, ref block2[0]));
        // The random write puts 9 into D1011, the second word of the block just written, so the
        // block read returns {6, 9}.
        Assert.Equal(0, plc.WriteDeviceRandom2("R5\nD1011", 2, ref random2[0]));
        Assert.Equal(0, plc.ReadDeviceBlock2("D1010", 2, out shorts[0]));
        Assert.Equal(new short[] { 6, 9 }, shorts);
        // Values come back in name order: 8 from the random write to R5, then 6 from the block
        // write to D1010.
        Assert.Equal(0, plc.ReadDeviceRandom2("R5\nD1010", 2, out shorts[0]));
        Assert.Equal(new short[] { 8, 6 }, shorts);

        int single;
        short single2;
        // 70000 is above the short maximum 32767, so this proves the int form keeps the full
        // value; the short form then round-trips a negative value.
        Assert.Equal(0, plc.SetDevice("D1020", 70000));
        Assert.Equal(0, plc.GetDevice("D1020", out single));
        Assert.Equal(70000, single);
        Assert.Equal(0, plc.SetDevice2("D1021", -2));
        Assert.Equal(0, plc.GetDevice2("D1021", out single2));
        Assert.Equal(-2, single2);
    }

    [Fact]
    public void BufferMemoryIsKeptPerModule()
    {
        short[] words = { 10, 20, 30 }, read = new short[3];
        // The first argument picks the module: 0x10 receives the words, and reading address 100
        // from 0x20 returns zeros, so modules do not share buffers.
        Assert.Equal(0, plc.WriteBuffer(0x10, 100, 3, ref words[0]));
        Assert.Equal(0, plc.ReadBuffer(0x10, 100, 3, out read[0]));
        Assert.Equal(words, read);
        Assert.Equal(0, plc.ReadBuffer(0x20, 100, 3, out read[0]));
        Assert.Equal(new short[3], read);
    }

    [Fact]
    public void ReadsTheCpuTypeAndSetsItsState()
    {
        string name;
        int code;
        Assert.Equal(0, plc.GetCpuType(out name, out code));
        Assert.NotEmpty(name);
        // State 1 is accepted and 3 is refused.
        Assert.Equal(0, plc.SetCpuStatus(1));
        Assert.NotEqual(0, plc.SetCpuStatus(3));
    }

    [Fact]
    public void ClockRunsFromTheTimeSet()
    {
        short year, month, day, dayOfWeek, hour, minute, second;
        // Day of week is passed as 0 but reads back as 4, so the weekday follows the date: 29
        // February 2024 is a Thursday, counting Sunday as 0.
        Assert.Equal(0, plc.SetClockData(2024, 2, 29, 0, 12, 30, 0));
        Assert.Equal(0, plc.GetClockData(out year, out month, out day, out dayOfWeek, out hour, out minute, out second));
        Assert.Equal(new[] { 2024, 2, 29, 4, 12, 30 }, new int[] { year, month, day, dayOfWeek, hour, minute });
        // The clock keeps running after it is set, so seconds are checked against a small range
        // instead of an exact 0.
        Assert.InRange(second, 0, 5);
        // Month 13 and 29 February of the non-leap year 2023 are both refused.
        Assert.NotEqual(0, plc.SetClockData(2024, 13, 1, 0, 0, 0, 0));
        Assert.NotEqual(0, plc.SetClockData(2023, 2, 29, 0, 0, 0, 0));
    }

    [Fact]
    public void CheckDeviceStringSplitsTheName()
    {
        int hexType, decimalType, number, radix;
        string name;
        // X numbers are hex, so X1F gives 31 with radix 16, while SD100 is decimal 100; the two
        // names also report different device types.
        Assert.Equal(0, plc.CheckDeviceString("X1F", 0, 1, out hexType, out name, out number, out radix));
        Assert.Equal(("X", 31, 16), (name, number, radix));
        Assert.Equal(0, plc.CheckDeviceString("SD100", 0, 1, out decimalType, out name, out number, out radix));
        Assert.Equal(("SD", 100, 10), (name, number, radix));
        Assert.NotEqual(hexType, decimalType);
    }

    [Fact]
    public void CpuListHoldsThisCpu()
    {
        int[] list = new int[4];
        int count, code;
        string name;
        Assert.Equal(0, plc.GetCpuType(out name, out code));
        // With room for four entries, only the first is filled, with the code GetCpuType returned;
        // count is 1 and the rest stay 0.
        Assert.Equal(0, plc.GetCpuListOnEther(1000, 4, out list[0], out count));
        Assert.Equal(1, count);
        Assert.Equal(new[] { code, 0, 0, 0 }, list);
    }

    [Fact]
    public void RefusedCallsLeaveDevicesAndTheCallersArray()
    {
        int[] data = { -1, -1 };
        int type, number, radix;
        string name;
        // An unknown name, a two-point block starting at D12287, a bad name in a random list and a
        // count of 3 for two names are all refused without touching data.
        Assert.NotEqual(0, plc.ReadDeviceBlock("Q5", 2, out data[0]));
        Assert.NotEqual(0, plc.ReadDeviceBlock("D12287", 2, out data[0]));
        Assert.NotEqual(0, plc.ReadDeviceRandom("D0\nQ5", 2, out data[0]));
        Assert.NotEqual(0, plc.ReadDeviceRandom("D0\nD1", 3, out data[0]));
        Assert.Equal(new[] { -1, -1 }, data);
        // A random write with one bad name is refused as a whole, so D1100, listed first, still
        // reads 0 rather than -1.
        Assert.NotEqual(0, plc.WriteDeviceRandom("D1100\nQ5", 2, ref data[0]));
        Assert.Equal(0, plc.GetDevice("D1100", out data[0]));
        Assert.Equal(0, data[0]);
        Assert.NotEqual(0, plc.CheckDeviceString("Q5", 0, 1, out type, out name, out number, out radix));
    }
}
