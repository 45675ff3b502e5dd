/*
 * Drives the motion editor's functions in Module1 against raw memory blocks. Each block gets a
 * host window whose handle sits at +32, and results are checked in two ways: by reading fields at
 * fixed byte offsets, and by looking at the messages each host window records in Sent and Posted.
 * Block, Window and Host are the shared steps every test uses: allocate a block, attach a window
 * to it, then find that window again. Each test builds its own blocks and windows and shares no
 * state with the others.
 */
using Xunit;

// The motion editor's jobs, on blocks laid out as its code reads them (handles at +32).
public unsafe class AtlEditorJobsTests
{
    /// <summary>
    /// Returns raw memory from Module1.OperatorNew. Each size must cover the largest offset a test
    /// touches. For example, the dialog block holds the render window at +9628, and that window
    /// reads up to +10280, so the furthest field is at 19908, well inside 270288 bytes.
    /// </summary>
    static byte* Block(uint size) => (byte*)Module1.OperatorNew(size);

    /// <summary>
    /// Creates a host window and writes its handle to offset 32, where the tested functions look
    /// for it. The assignment's value is also returned as the handle.
    /// </summary>
    static int Window(byte* w, int parent, int id) => *(int*)(w + 32) = Module1.CreateHostWindow(parent, id);

    /// <summary>
    /// Looks up the recorded host window by the handle stored at the given offset. The emoticon
    /// test passes a child button's offset instead of 32.
    /// </summary>
    static Module1.HostWindow Host(byte* w, int offset = 32) => Module1.HostWindows[*(int*)(w + offset)];

    [Fact]
    public void TimeLine_MapsFramesToPixels_Scrolls_AndKeepsTheCenterFrameOnAModeChange()
    {
        // The two timelines are embedded in the dialog block at +6184 and +7856. The dialog's own
        // window is created before InitMotionEditorDlg runs.
        byte* dlg = Block(270288u);
        byte* line = dlg + 6184, line2 = dlg + 7856;
        Window(dlg, 0, 0);
        Module1.InitMotionEditorDlg((CdrsMotionEditorDlg*)dlg);
        // Gives the first timeline a 400-pixel width. The value 200 checked at +108 below is half
        // of that width.
        Module1.OnSizeTimeLine((CTimeLineWnd*)line, 0u, 400, 100);
        // State one sets 10 pixels per frame at +104, so FrameToScreenX(3) gives 3 × 10 = 30, and
        // ScreenXToFrame maps 30 back to frame 3.
        Module1.SetTimeLinesStateOne((CdrsMotionEditorDlg*)dlg);
        Assert.Equal(10, *(int*)(line + 104));
        Assert.Equal(200, *(int*)(line + 108)); // scroll position 0: frame 0 at the left edge
        Assert.Equal(30, Module1.FrameToScreenX((CTimeLineWnd*)line, 3));
        Assert.Equal(3, Module1.ScreenXToFrame((CTimeLineWnd*)line, 30));

        Module1.OnHScrollTimeLine((CTimeLineWnd*)line, 1u, 0u, null); // SB_LINERIGHT
        // One line to the right shifts the view by exactly one frame, so frame 3 moves from x 30
        // to x 20.
        Assert.Equal(20, Module1.FrameToScreenX((CTimeLineWnd*)line, 3));
        Module1.OnHScrollTimeLine((CTimeLineWnd*)line, 0u, 0u, null); // SB_LINELEFT twice: kept at the start
        Module1.OnHScrollTimeLine((CTimeLineWnd*)line, 0u, 0u, null);
        // Two steps left from one step right would pass the start, but the value at +108 is held
        // at its starting 200.
        Assert.Equal(200, *(int*)(line + 108));

        Module1.OnHScrollTimeLine((CTimeLineWnd*)line, 5u, 100u, null); // SB_THUMBTRACK: frame 30 at the center
        // After the thumb moves to 100, x = 200, the middle of the 400-pixel strip, maps to frame
        // 30.
        Assert.Equal(30, Module1.ScreenXToFrame((CTimeLineWnd*)line, 200));
        // Clears the recorded posts so the check below only sees what the mode change posts.
        Host(line).Posted.Clear();
        Module1.SetTimeLinesStateTwo((CdrsMotionEditorDlg*)dlg);
        // State two widens frames to 13 pixels. Frame 30 must still sit at x 200, so frame 0 now
        // lies 30 × 13 = 390 pixels to its left.
        Assert.Equal(13, *(int*)(line + 104));
        Assert.Equal(200, Module1.FrameToScreenX((CTimeLineWnd*)line, 30));
        // Message 15 (WM_PAINT) shows the mode change asked for a repaint.
        Assert.Contains(Host(line).Posted, m => m.Msg == 15u);
        Assert.Equal(2, *(int*)(line2 + 104)); // the second timeline's own frame width
    }

    [Fact]
    public void ListBoxCountAsksTheListBoxForItsItemCount()
    {
        byte* list = Block(64u);
        Window(list, 0, 1000);
        // The count query is sent, not posted, to the handle at +32, so it shows up first in Sent.
        Module1.GetListBoxCount((CListBox*)list);
        Assert.Equal(0x18Bu, Host(list).Sent[0].Msg);   // LB_GETCOUNT
    }

    [Fact]
    public void RenderWindow_MouseWheelMovesTheEyeAlongTheViewAndRepaints()
    {
        byte* w = Block(64000u);
        Window(w, 0, 100);
        // Camera parameters are floats starting at offset 188. The test sets only pan and
        // distance, then checks the eye position in elements 0 and 2.
        float* camera = (float*)(w + 188);
        camera[9] = 90f; // pan
        camera[11] = 100f; // distance
        Module1.OnMouseWheelRender((CRenderWnd*)w, 0u, -120, default);
        // With pan at 90, the eye moves only along x. A delta of −120 puts x at 220 and keeps z at
        // 0, and the opposite delta brings x back to 100.
        Assert.Equal(220f, camera[0], 3);
        Assert.Equal(0f, camera[2], 3);
        Assert.Contains(Host(w).Posted, m => m.Msg == 15u);
        Module1.OnMouseWheelRender((CRenderWnd*)w, 0u, 120, default);
        Assert.Equal(100f, camera[0], 3);
    }

    [Fact]
    public void RenderWindow_UndoRing_BacksUpTheView_StepsForward_AndDropsTheOldestWhenFull()
    {
        byte* dlg = Block(270288u);
        byte* w = dlg + 9628;
        Window(w, 0, 100);
        float* distance = (float*)(w + 188 + 44);
        *distance = 100f;
        // The first backup stores distance 100 as the only entry, so both flags read 1.
        Module1.RefreshView((CRenderWnd*)w, 1);
        Assert.Equal(1, *(int*)(w + 7096)); // nothing to redo
        Assert.Equal(1, *(int*)(w + 7100)); // nothing to undo
        *distance = 200f;
        // A second backup, with distance 200, makes the first entry undoable: +7100 drops to 0,
        // while +7096 still shows nothing to redo.
        Module1.RefreshView((CRenderWnd*)w, 1);
        Assert.Equal(1, *(int*)(w + 7096));
        Assert.Equal(0, *(int*)(w + 7100));

        *(int*)(w + 10280) = 0; // back at the first entry
        *distance = 150f;
        // With the index at +10280 rewound to the first entry, a later entry exists, so the redo
        // flag at +7096 is cleared.
        Module1.UpdateScrollState((CRenderWnd*)w);
        Assert.Equal(0, *(int*)(w + 7096));
        // The flush works on the whole dialog. For this render window it steps forward, so the
        // unsaved 150 is replaced by the stored 200 and the redo flag returns to 1.
        Module1.FlushRenderQueues((CdrsMotionEditorDlg*)dlg);
        Assert.Equal(200f, *distance);
        Assert.Equal(1, *(int*)(w + 7096));

        for (int i = 0; i < 60; i++)
            Module1.RefreshView((CRenderWnd*)w, 1);
        // Sixty more backups leave the index at 48 instead of growing past it, so older entries
        // are dropped while undo stays available.
        Assert.Equal(48, *(int*)(w + 10280));
        Assert.Equal(0, *(int*)(w + 7100));
    }

    [Fact]
    public void ConfigDialog_SwitchesWifiAndSerialControls_AndClampsTheMpsuId()
    {
        byte* dlg = Block(1800u);
        int parent = Module1.CreateHostWindow(0, 0);
        Window(dlg, parent, 1200);
        int[] serial = { 988, 1072 }, wifi = { 1324, 1408, 1492, 1576 };
        // Each control gets a window whose id equals its offset and whose parent is the dialog's
        // window, so Host(dlg + o) finds it.
        foreach (int offset in new[] { 1156, 988, 1072, 1324, 1408, 1492, 1576 })
            Window(dlg + offset, *(int*)(dlg + 32), offset);
        // Showing the Wi-Fi group first makes the hiding done by ApplyCheckboxState observable.
        Module1.UpdateWifiControls((CConfigDlg*)dlg, true);
        Assert.All(wifi, o => Assert.True(Host(dlg + o).Visible));
        Module1.ApplyCheckboxState((CConfigDlg*)dlg); // the checkbox at 1156 is unchecked: serial
        Assert.All(serial, o => Assert.True(Host(dlg + o).Visible));
        Assert.All(wifi, o => Assert.False(Host(dlg + o).Visible));

        *(int*)(dlg + 0x6E0) = 300;
        // 0x6E0 is offset 1760, past the last control at 1576. ClampConfigValue brings the
        // out-of-range 300 down to 253.
        Module1.ClampConfigValue((CConfigDlg*)dlg);
        Assert.Equal(253, *(int*)(dlg + 0x6E0));
        // Init copies the clamped value into the global g_mpsuId and sends WM_COMMAND (273) to the
        // dialog's parent.
        Module1.OnConfigInitDialog((CConfigDlg*)dlg);
        Assert.Equal(253, Module1.g_mpsuId);
        // The wParam has the dialog's id 1200 in the low word and 0x66 in the high word.
        Assert.Contains(Module1.HostWindows[parent].Sent, m => m.Msg == 273u && m.WParam == (1200u | 0x660000u));
    }

    [Fact]
    public void ToggleButton_FlipsItsStateAndSendsWmCommandToItsParent()
    {
        byte* button = Block(128u);
        int parent = Module1.CreateHostWindow(0, 0);
        Window(button, parent, 55);
        *(int*)(button + 104) = 1; // toggle mode
        // In toggle mode the state at +108 becomes 1, and the parent gets WM_COMMAND with wParam
        // 55: the button's id, with a zero high word.
        Module1.ToggleButtonState((CHButton*)button, 0u, default);
        Assert.Equal(1, *(int*)(button + 108));
        Assert.Contains(Module1.HostWindows[parent].Sent, m => m.Msg == 273u && m.WParam == 55u);
    }

    [Fact]
    public void Menu_CommandsSendTheirCodesToTheParent()
    {
        byte* menu = Block(1000u);
        int parent = Module1.CreateHostWindow(0, 0);
        Window(menu, parent, 7);
        Module1.OnCdrsMenuCommand((CdrsMenu*)menu, 201u, 0);
        Module1.OnCdrsMenuCommand((CdrsMenu*)menu, 101u, 0);
        Module1.OnCdrsMenuCommand((CdrsMenu*)menu, 203u, 0);
        // Every wParam carries the menu window's id 7 in its low word. The high word depends on
        // the command (201 gives 0x8082, 101 gives 0x0001, 203 gives 0x8084), and the values
        // appear in call order.
        Assert.Equal(new uint[] { 0x80820007u, 0x00010007u, 0x80840007u }, Module1.HostWindows[parent].Sent.ConvertAll(m => m.WParam).ToArray());
    }

    [Fact]
    public void EmoticonGrid_ColourButtons_FillClearHalvesAndLedData()
    {
        byte* w = Block(3700u);
        Window(w, 0, 1);
        Assert.Equal(0, Module1.EmoticonWndOnCreate((CEmoticonWnd*)w, null));
        // OnCreate makes colour buttons whose handles lie 96 bytes apart from +2128. Button 5, at
        // 2128 + 5 × 96 = 2608, has id 205.
        Assert.Equal(205, Host(w, 2128 + 5 * 96).Id);
        Module1.EmoticonWndOnCommand((CEmoticonWnd*)w, 205u, 0); // colour 5
        Module1.EmoticonWndOnCommand((CEmoticonWnd*)w, 103u, 0); // fill
        Module1.EmoticonWndOnCommand((CEmoticonWnd*)w, 100u, 0); // clear the second half
        int* cells = (int*)(w + 84);
        // Cells are ints from +84. After fill then clear-second-half, cell 7 keeps colour 5 and
        // cell 8 is 0, so the halves split between cells 7 and 8.
        Assert.Equal(5, cells[7]);
        Assert.Equal(0, cells[8]);
        // Command 101 clears the first half, including cell 0.
        Module1.EmoticonWndOnCommand((CEmoticonWnd*)w, 101u, 0);
        Assert.Equal(0, cells[0]);

        // The LED record is 36 bytes. Only bytes 3, 19 and 35 are set, and SetLedData turns them
        // into cell 3 = 9 and a 1 at +1768.
        byte* led = Block(36u);
        led[3] = 16;
        led[16 + 3] = 64;
        led[35] = 0x10;
        Module1.EmoticonWndSetLedData((CEmoticonWnd*)w, (LedData*)led);
        Assert.Equal(9, cells[3]);
        Assert.Equal(1, *(int*)(w + 1768));
        Module1.EmoticonWndOnCommand((CEmoticonWnd*)w, 104u, 0); // clear all
        Assert.Equal(0, cells[3]);
    }
}
