/*
 * Drive the module's exported entry points with memory laid out by hand. The start-up tests check
 * that each COM, GDI+ and skin resource acquired is released. The bootloader test writes a hex
 * image through a fake device found by handle and reads it back. Design builds the axis table that
 * the pairing, clamping and inverse-kinematics tests read at fixed offsets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using CDaldarexDesignerFunction;
using CDaldarexInverseKinematicsFunction;
using Xunit;

public unsafe class AtlStartAndDeviceTests
{
    [Fact]
    public void StartRunsTheAppAndLeavesComAndGdiplusShutDown()
    {
        // Counting tokens first lets the check hold even if other tests started GDI+.
        uint given = Module1.GdiplusTokensGiven;
        Assert.Equal(0, Module1.Main());
        Assert.True(Module1.GdiplusTokensGiven > given);
        Assert.Empty(Module1.GdiplusTokens);
        Assert.Equal(0, Module1.ComInitializations);
    }

    [Fact]
    public void ModuleStartUpLoadsTheSkinAndTheShutDownFreesIt()
    {
        Module1.InitializeDefaultDomain(); // the module's native start-up, as the default domain runs it
        byte* skin = (byte*)Module1.skinGlobal;
        var bitmaps = new List<int>();
        // 34 bitmap slots lie 28 bytes apart, and two of them are expected to stay zero.
        for (int offset = 16; offset <= 940; offset += 28)
            if (*(int*)(skin + offset) != 0)
                bitmaps.Add(*(int*)(skin + offset));
        var icons = new List<int>();
        // All six icon slots must hold live GDI objects.
        for (int offset = 968; offset <= 988; offset += 4)
            icons.Add(*(int*)(skin + offset));
        Assert.Equal(32, bitmaps.Count);
        Assert.All(bitmaps.Concat(icons), h => Assert.True(Module1.GdiObjects.ContainsKey(h)));

        Module1.RunExitCleanup(null); // the native shut-down
        Assert.All(bitmaps.Concat(icons), h => Assert.False(Module1.GdiObjects.ContainsKey(h)));
    }

    [Fact]
    public void HexImageWrittenThroughThePageBufferReadsBack()
    {
        // The handshake looks up the device by the handle stored at offset 0x10.
        var boot = (CBootloader*)Module1.OperatorNew(32);
        *(nint*)((nint)boot + 0x10) = 0x4242;
        Module1.HandleDevices[0x4242] = new BootloaderDevice();
        Assert.Equal(1, Module1.SendSyncHandshake(boot));
        var hex = new StringBuilder();
        // Byte i is (i*37+11)&0xFF, so the hex starts 0B30.
        for (int i = 0; i < 300; i++)
            hex.Append(((i * 37 + 11) & 0xFF).ToString("X2"));
        var buffer = (byte*)Module1.OperatorNew(256);
        for (int i = 0; i < 300; i++)
            Module1.WriteBufferedByte(boot, Module1.ParseHexByte(boot, (byte)hex[2 * i], (byte)hex[2 * i + 1]), i == 0 ? 0u : 0xFFFFu, buffer);
        Module1.WritePageFromBuffer(boot, buffer);

        var back = (byte*)Module1.OperatorNew(512);
        Module1.SendSetAddress(boot, 0);
        Module1.ReadPageToBuffer(boot, back);
        // Address 128 returns bytes 256 onward, so one address step covers two bytes, and reads
        // past byte 299 give 0xFF.
        Module1.SendSetAddress(boot, 128);
        Module1.ReadPageToBuffer(boot, back + 256);
        for (int i = 0; i < 512; i++)
            Assert.Equal(i < 300 ? (i * 37 + 11) & 0xFF : 0xFF, back[i]);

        *(nint*)((nint)boot + 0x10) = 0x4243;
        // No device is registered for 0x4243, so the handshake fails and the int at 0xC stays
        // zero.
        Assert.Equal(0, Module1.SendSyncHandshake(boot));
        Assert.Equal(0, *(int*)((nint)boot + 0xC));
    }

    /// <summary>
    /// Rows are 90 bytes, with the upper limit at 4, the lower limit at 8 and the group at 88, and
    /// the row count goes to both 23040 and 79380.
    /// </summary>
    static CDhfData* Design()
    {
        // Rows 0-1 the body (group 0), 2-4 the left arm (group 1), 5-7 the right arm (group 2).
        var data = (CDhfData*)Module1.OperatorNew(79400);
        short[] groups = { 0, 0, 1, 1, 1, 2, 2, 2 };
        for (int i = 0; i < groups.Length; i++)
        {
            *(float*)((byte*)data + i * 90 + 4) = 90;
            *(float*)((byte*)data + i * 90 + 8) = -45;
            *(short*)((byte*)data + i * 90 + 88) = groups[i];
        }
        *(int*)((byte*)data + 23040) = *(int*)((byte*)data + 79380) = groups.Length;
        return data;
    }

    [Fact]
    public void MirroredArmsPairBothWaysAndAnglesWrapAndClamp()
    {
        var data = Design();
        // Row 3, first of group 1, and row 6, first of group 2, pair both ways.
        Assert.Equal(6, Module1.FindPairedAxisIndex(data, 3));
        Assert.Equal(3, Module1.FindPairedAxisIndex(data, 6));
        Assert.Equal(-1, Module1.FindPairedAxisIndex(data, 1));
        *(short*)((byte*)data + 90 + 88) = 3;               // row 1 in group 3, whose partner group 4 has no rows
        *(int*)((byte*)data + 79380) = 9;                   // one row counted past the axes
        Assert.Equal(-1, Module1.FindPairedAxisIndex(data, 1));
        // Row 2 allows -45 to 90, so 370 wraps to 10, 120 clamps to 90, and 300 wraps to -60 then
        // clamps to -45.
        Assert.Equal(10f, Module1.ClampAxisAngle(data, 2, 370));
        Assert.Equal(90f, Module1.ClampAxisAngle(data, 2, 120));
        Assert.Equal(-45f, Module1.ClampAxisAngle(data, 2, 300));
    }

    /// <summary>
    /// Packs op, d, a and b into bits 0-15, 16-31, 32-47 and 48-63.
    /// </summary>
    static long C(int op, int d, int a = 0, int b = 0) => op | (long)d << 16 | (long)a << 32 | (long)b << 48;

    [Fact]
    public void SolveWritesTheTwoLinkArmsJointAnglesBack()
    {
        // Links 10 and 10; motors 0 and 1 in slots 0-1, X and Y in slots 2-3.
        var arm = new SDaldarexCode_t
        {
            bInit = true, nMotor_Max = 2, pnMotor_Number = new[] { 0, 1 }, nVar_Max = 2, pnVar_Number = new[] { 0, 1 },
            afOperation_Data = new float[] { 200, 1 }, anOperation_Memory = new float[12], nCnt_Operation = 14,
            alOperation_Cmd = new[] {
                C(3, 4, 2, 2), C(3, 5, 3, 3), C(1, 4, 4, 5), C(0, 5, 0), C(2, 4, 4, 5), C(4, 4, 4, 5),
                C(10, 1, 4),                                                // elbow = acos((x²+y²-200)/200)
                C(0, 6, 1), C(7, 7, 1), C(8, 8, 1), C(1, 8, 6, 8), C(9, 9, 3, 2), C(9, 10, 7, 8),
                C(2, 0, 9, 10),                                             // shoulder = atan2(y,x) - atan2(sin, 1 + cos)
            },
        };
        var designer = new CDaldarexDesignerHeader { pSDaldarexCode = new[] { default(SDaldarexCode_t), arm } };
        var data = Design();
        // The designer's handle at offset 79396 lets the solver reach slot 1, the index passed
        // below.
        var handle = GCHandle.Alloc(designer);
        *(int*)((byte*)data + 79396) = (int)GCHandle.ToIntPtr(handle);
        var pos = stackalloc float[3] { 10, 10, 0 };
        var angle = stackalloc float[3] { 5, 5, 7 };
        Module1.SolveInverseKinematics(data, 1, (Vector3*)pos, angle, 3);
        handle.Free();
        // At (10,10), x²+y² is 200, so the elbow is acos(0) = 90 and the shoulder is 45 - atan2(1,
        // 1) = 0, while the third angle keeps its 7.
        Assert.Equal(0f, angle[0], 3);
        Assert.Equal(90f, angle[1], 3);
        Assert.Equal(7f, angle[2]);
    }
}
