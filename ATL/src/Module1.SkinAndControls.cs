/*
 * Support code for skinned windows and controls, plus a test for whether two segments cross. One
 * global skin object gets its bitmaps and icons at startup and frees them at exit; each bitmap
 * slot is a handle followed by its BITMAP header, and the skinned dialogs size their frame drawing
 * from those headers. The emoticon window keeps a 16-cell grid of colour indices and 16 colour
 * buttons that pick the colour commands paint with. The motor, RGB, servo LED and servo motor
 * windows pass some child commands up to their parent as WM_COMMAND carrying their own control id.
 * The button hover handlers set a flag and repaint, and the remaining helpers free native blocks.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.VisualC;

internal partial class Module1
{
    /// <summary>
    /// Returns 1 when the segments AB and CD cross at a point inside both, 0 when they only touch
    /// (an endpoint on the other segment, or overlapping collinear segments), and -1 when they have
    /// no point in common. All arithmetic is 32-bit int, so the answer holds only while the
    /// products of coordinates and their sums fit in an int.
    /// </summary>
    internal static int SegmentsIntersect(int ax, int ay, int bx, int by, int cx, int cy, int dx, int dy)
    {
        // Each segment is reordered so that its first endpoint has the smaller x, which lets the
        // range tests below use ax <= bx and cx <= dx directly. The y values move with their x
        // values, so y stays unsorted and is handled with Math.Min and Math.Max.
        if (ax > bx)
        {
            int tempX = ax;
            ax = bx;
            bx = tempX;
            int tempY = ay;
            ay = by;
            by = tempY;
        }
        if (cx > dx)
        {
            int tempX = cx;
            cx = dx;
            dx = tempX;
            int tempY = cy;
            cy = dy;
            dy = tempY;
        }
        // areaC is the expanded cross product (B - A) x (C - A). Its sign tells which side of line
        // AB point C is on, and zero means C lies on that line. areaD does the same for D.
        int crossAB = ax * by - ay * bx;
        int axCy = ax * cy;
        int ayCx = ay * cx;
        int areaC = bx * cy - by * cx - axCy + ayCx + crossAB;
        int sideC = areaC > 0 ? 1 : (areaC < 0 ? -1 : 0);
        int axDy = ax * dy;
        int ayDx = ay * dx;
        int areaD = bx * dy - by * dx - axDy + ayDx + crossAB;
        int sideD = areaD > 0 ? 1 : (areaD < 0 ? -1 : 0);
        // areaA is the expanded cross product (D - C) x (A - C), which gives the side of line CD
        // that A lies on. The partial products axCy, ayCx, axDy and ayDx are reused here from the
        // two sums above.
        int areaA = cx * dy - cy * dx - axDy - ayCx + ayDx + axCy;
        int sideA = areaA > 0 ? 1 : (areaA < 0 ? -1 : 0);
        // sideB is the sign CrossProductSign returns for C, D and B, and it is paired with sideA
        // in the test below.
        int sideB = CrossProductSign(cx, cy, dx, dy, bx, by);
        // A proper crossing needs each segment's endpoints strictly on opposite sides of the
        // other's line. For example, with A(0,0), B(4,4), C(0,4) and D(4,0), areaC is 16 and areaD
        // is -16, and areaA is -16. If sideB is positive, the result is 1.
        if (sideD * sideC < 0 && sideB * sideA < 0)
        {
            return 1;
        }
        // From here on, a zero sign means a point lies on the other segment's line. The y range is
        // checked beside the x range, since a vertical segment (equal x) has no x range to test.
        if (sideC == 0)
        {
            // Both C and D lie on line AB, so the segments are collinear. They touch when their x
            // and y ranges overlap, and that case is reported as 0, not as a crossing.
            if (sideD == 0)
            {
                return (cx <= bx && ax <= dx && Math.Min(cy, dy) <= Math.Max(ay, by) && Math.Min(ay, by) <= Math.Max(cy, dy)) ? 0 : -1;
            }
            // C lies on line AB, so it touches only if C is within [ax, bx] and AB's y range.
            return (ax <= cx && cx <= bx && Math.Min(ay, by) <= cy && cy <= Math.Max(ay, by)) ? 0 : -1;
        }
        // At this point C is off line AB but D is on it, so the segments touch only if D lies
        // within AB's x and y ranges.
        if (sideD == 0)
        {
            return (ax <= dx && dx <= bx && Math.Min(ay, by) <= dy && dy <= Math.Max(ay, by)) ? 0 : -1;
        }
        // Here neither C nor D is on line AB, so the remaining touching cases are A or B lying on
        // CD's line inside CD's ranges.
        if (sideA == 0)
        {
            return (cx <= ax && ax <= dx && Math.Min(cy, dy) <= ay && ay <= Math.Max(cy, dy)) ? 0 : -1;
        }
        if (sideB == 0)
        {
            return (cx <= bx && bx <= dx && Math.Min(cy, dy) <= by && by <= Math.Max(cy, dy)) ? 0 : -1;
        }
        // All four signs are nonzero, but the pairs are not both opposite, so one segment lies
        // wholly on one side of the other's line.
        return -1;
    }
    internal static unsafe CRuntimeClass* EmoticonWndGetBaseClass()
    {
        return CWnd_GetThisClass();
    }
    internal static unsafe AFX_MSGMAP* EmoticonWndGetMessageMap(CEmoticonWnd* b)
    {
        return EmoticonWndGetThisMessageMap();
    }
    private static nint emoticonWndMessageMap;
    /// <summary>
    /// Each window class has its own static slot that it passes by reference to GetClassMessageMap.
    /// The same pattern is used for the menu button, motor dialog, RGB, servo and tool button
    /// classes below.
    /// </summary>
    internal static unsafe AFX_MSGMAP* EmoticonWndGetThisMessageMap()
    {
        return GetClassMessageMap(ref emoticonWndMessageMap);
    }
    /// <summary>
    /// If the default creation returns -1, the window is refused and no buttons are made. The
    /// buttons are created first because EmoticonWndSelectColor repaints them through the handles
    /// stored here.
    /// </summary>
    internal static unsafe int EmoticonWndOnCreate(CEmoticonWnd* b, tagCREATESTRUCTW* lpCreateStruct)
    {
        if (CWnd_Default((CWnd*)b) == -1)
        {
            return -1;
        }
        EmoticonWndCreateColorButtons(b);
        EmoticonWndClearGrid(b);
        EmoticonWndSelectFirstColor(b);
        return 0;
    }
    /// <summary>
    /// Creates the 16 colour buttons, whose handles sit 96 bytes apart from offset 2128, with the
    /// ids 200 to 215 that EmoticonWndOnCommand turns into colours 0 to 15.
    /// </summary>
    internal static unsafe void EmoticonWndCreateColorButtons(CEmoticonWnd* b)
    {
        // Every button is created with the handle at offset 32 as its parent, which is the handle
        // this window uses for its own repaints. Button i gets command id 200 + i, so for example
        // button 3 has id 203.
        for (int index = 0; index < 16; index++)
        {
            *(int*)((nint)b + 2128 + index * 96) = CreateHostWindow(*(int*)((nint)b + 32), 200 + index);
        }
    }
    /// <summary>
    /// The grid starts empty.
    /// </summary>
    internal static unsafe void EmoticonWndClearGrid(CEmoticonWnd* b)
    {
        EmoticonWndClearFirstHalf(b);
        EmoticonWndClearSecondHalf(b);
    }
    /// <summary>
    /// Colour 0 starts selected.
    /// </summary>
    internal static unsafe void EmoticonWndSelectFirstColor(CEmoticonWnd* b)
    {
        EmoticonWndSelectColor(b, 0);
    }
    /// <summary>
    /// Zeroes cells 8 to 15 of the grid, the sixteen 4-byte ints at offsets 84 to 144, then
    /// repaints the whole window. Command 100 runs this.
    /// </summary>
    internal static unsafe void EmoticonWndClearSecondHalf(CEmoticonWnd* b)
    {
        *(int*)((nint)b + 116) = 0;
        *(int*)((nint)b + 120) = 0;
        *(int*)((nint)b + 124) = 0;
        *(int*)((nint)b + 128) = 0;
        *(int*)((nint)b + 132) = 0;
        *(int*)((nint)b + 136) = 0;
        *(int*)((nint)b + 140) = 0;
        *(int*)((nint)b + 144) = 0;
        InvalidateRect(*(int*)((nint)b + 32), 0, 0);
    }
    /// <summary>
    /// Zeroes cells 0 to 7, at offsets 84 to 112, then repaints the whole window. Command 101 runs
    /// this.
    /// </summary>
    internal static unsafe void EmoticonWndClearFirstHalf(CEmoticonWnd* b)
    {
        *(int*)((nint)b + 84) = 0;
        *(int*)((nint)b + 88) = 0;
        *(int*)((nint)b + 92) = 0;
        *(int*)((nint)b + 96) = 0;
        *(int*)((nint)b + 100) = 0;
        *(int*)((nint)b + 104) = 0;
        *(int*)((nint)b + 108) = 0;
        *(int*)((nint)b + 112) = 0;
        InvalidateRect(*(int*)((nint)b + 32), 0, 0);
    }
    /// <summary>
    /// Copies the selected colour index at offset 3632 into all 16 grid cells. For example, if
    /// colour 5 is selected, every cell becomes 5, and the window is then repainted once.
    /// </summary>
    internal static unsafe void EmoticonWndFillAll(CEmoticonWnd* b)
    {
        uint remaining;
        CEmoticonWnd* cell;
        CEmoticonWnd* selected = (CEmoticonWnd*)((nint)b + 3632);
        cell = (CEmoticonWnd*)((nint)b + 84);
        remaining = 16u;
        do
        {
            *(int*)cell = *(int*)selected;
            cell = (CEmoticonWnd*)((nint)cell + 4);
            remaining = remaining - 1u;
        }
        while (remaining > 0u);
        InvalidateRect(*(int*)((nint)b + 32), 0, 0);
    }
    /// <summary>
    /// Command 104 clears all 16 cells, as 100 and 101 clear a half each, then repaints.
    /// </summary>
    internal static unsafe void EmoticonWndClearAll(CEmoticonWnd* b)
    {
        for (int index = 0; index < 16; index++)
        {
            *(int*)((nint)b + 84 + index * 4) = 0;
        }
        InvalidateRect(*(int*)((nint)b + 32), 0, 0);
    }
    /// <summary>
    /// The command id is the low word of wParam. Ids 100, 101, 103 and 104 edit the grid and ids
    /// 200 to 215 select a colour. Ids 102 and 105 to 108, and any others, change nothing here.
    /// Every command, handled or not, is then passed on to CDialog_OnCommand.
    /// </summary>
    internal static unsafe int EmoticonWndOnCommand(CEmoticonWnd* b, uint wParam, int lParam)
    {
        ushort id = (ushort)wParam;
        if (100 == id)
        {
            EmoticonWndClearSecondHalf(b);
        }
        else if (101 == id)
        {
            EmoticonWndClearFirstHalf(b);
        }
        else if (102 != id)
        {
            if (103 == id)
            {
                EmoticonWndFillAll(b);
            }
            else if (104 == id)
            {
                EmoticonWndClearAll(b);
            }
            else if (105 != id && 106 != id && 107 != id && 108 != id && (ushort)(id - 200) <= 15u)
            {
                // Subtracting in ushort makes ids below 200 wrap to large values, so only 200 to
                // 215 pass the test. For example, 199 becomes 65535 and is ignored, while 215
                // becomes 15.
                EmoticonWndSelectColor(b, id - 200);
            }
        }
        return CDialog_OnCommand((CWnd*)b, wParam, lParam);
    }
    /// <summary>
    /// Records the selected colour at offset 3632 and moves the checked state to button index. The
    /// index must be 0 to 15; otherwise the flag write lands outside the 16 button blocks. The
    /// command handler guarantees this range.
    /// </summary>
    internal static unsafe void EmoticonWndSelectColor(CEmoticonWnd* b, int index)
    {
        *(int*)((nint)b + 3632) = index;
        uint remaining;
        CEmoticonWnd* button;
        // Each button block is 96 bytes long, starting at 2128 with the handle. The checked flag
        // sits 52 bytes into the block, at 2180 + i * 96. All 16 flags are cleared before one is
        // set, so exactly one stays set.
        CEmoticonWnd* checkedFlag = (CEmoticonWnd*)((nint)b + 2180);
        remaining = 16u;
        do
        {
            *(int*)checkedFlag = 0;
            checkedFlag = (CEmoticonWnd*)((nint)checkedFlag + 96);
            remaining = remaining - 1u;
        }
        while (remaining > 0u);
        *(int*)((nint)b + index * 96 + 2180) = 1;
        // All 16 buttons are repainted, not only the old and new selections, because the old
        // selection is not remembered.
        button = (CEmoticonWnd*)((nint)b + 2128);
        remaining = 16u;
        do
        {
            InvalidateRect(*(int*)button, 0, 0);
            button = (CEmoticonWnd*)((nint)button + 96);
            remaining = remaining - 1u;
        }
        while (remaining > 0u);
    }
    /// <summary>
    /// Loads a 36-byte LED record into the window. Byte 33 and bits 4, 5 and 1 of byte 35 (each as
    /// 0 or 1) are each stored 76 bytes past a child window handle (1568, 1692, 1816 and 1940), and
    /// byte 32 is stored 76 bytes past the handle at 1196. Each of those children is then
    /// repainted.
    /// </summary>
    internal static unsafe void EmoticonWndSetLedData(CEmoticonWnd* b, LedData* data)
    {
        *(int*)((nint)b + 1644) = *(byte*)((nint)data + 33);
        *(int*)((nint)b + 1768) = *(byte*)((nint)data + 35) >>> 4 & 1;
        *(int*)((nint)b + 1892) = *(byte*)((nint)data + 35) >>> 5 & 1;
        *(int*)((nint)b + 2016) = *(byte*)((nint)data + 35) >>> 1 & 1;
        CEmoticonWnd* cell;
        int index = 0;
        cell = (CEmoticonWnd*)((nint)b + 84);
        do
        {
            // Byte 16 + i and byte i each use the levels 0, 16, 64 and 127, which map to 0 to 3.
            // The cell becomes 4 * row + column. For example, levels 64 and 16 give 4 * 2 + 1 = 9.
            // Any other value leaves the cell unchanged.
            byte rowLevel = *(byte*)((nint)data + index + 16);
            if (rowLevel == 0)
            {
                byte level = *(byte*)(index + (nint)data);
                if (level == 0)
                {
                    *(int*)cell = 0;
                }
                else if (level == 16)
                {
                    *(int*)cell = 1;
                }
                else if (level == 64)
                {
                    *(int*)cell = 2;
                }
                else if (level == 127)
                {
                    *(int*)cell = 3;
                }
            }
            else if (rowLevel == 16)
            {
                byte level = *(byte*)(index + (nint)data);
                if (level == 0)
                {
                    *(int*)cell = 4;
                }
                else if (level == 16)
                {
                    *(int*)cell = 5;
                }
                else if (level == 64)
                {
                    *(int*)cell = 6;
                }
                else if (level == 127)
                {
                    *(int*)cell = 7;
                }
            }
            else if (rowLevel == 64)
            {
                byte level = *(byte*)(index + (nint)data);
                if (level == 0)
                {
                    *(int*)cell = 8;
                }
                else if (level == 16)
                {
                    *(int*)cell = 9;
                }
                else if (level == 64)
                {
                    *(int*)cell = 10;
                }
                else if (level == 127)
                {
                    *(int*)cell = 11;
                }
            }
            else if (rowLevel == 127)
            {
                byte level = *(byte*)(index + (nint)data);
                if (level == 0)
                {
                    *(int*)cell = 12;
                }
                else if (level == 16)
                {
                    *(int*)cell = 13;
                }
                else if (level == 64)
                {
                    *(int*)cell = 14;
                }
                else if (level == 127)
                {
                    *(int*)cell = 15;
                }
            }
            index = index + 1;
            cell = (CEmoticonWnd*)((nint)cell + 4);
        }
        while (index < 16);
        *(int*)((nint)b + 1272) = *(byte*)((nint)data + 32);
        // The children are repainted after all the stores, so each one paints the new values. The
        // window itself is repainted last so the grid shows the new cells.
        InvalidateRect(*(int*)((nint)b + 1568), 0, 0);
        InvalidateRect(*(int*)((nint)b + 1692), 0, 0);
        InvalidateRect(*(int*)((nint)b + 1816), 0, 0);
        InvalidateRect(*(int*)((nint)b + 1940), 0, 0);
        InvalidateRect(*(int*)((nint)b + 1196), 0, 0);
        InvalidateRect(*(int*)((nint)b + 32), 0, 0);
    }
    /// <summary>
    /// Frees the block whose pointer is stored in the first field. The block itself is not freed
    /// here.
    /// </summary>
    internal static unsafe void DestroyRawBlock(RawBlock* b)
    {
        delete(*(int*)b);
    }
    /// <summary>
    /// The count is ignored, because delete frees the whole block.
    /// </summary>
    internal static unsafe void PairTagDeallocate(PairTag* b, Gdiplus.Point* _Ptr, uint count)
    {
        delete((void*)_Ptr);
    }
    /// <summary>
    /// Copies both 4-byte coordinates of _Val into the storage at _Ptr. A null _Ptr skips the copy
    /// and still counts as constructed.
    /// </summary>
    internal static unsafe void PairTagConstruct(PairTag* b, Gdiplus.Point* _Ptr, Gdiplus.Point* _Val)
    {
        Gdiplus.Point* target;
        void* memory = (void*)_Ptr;
        target = _Ptr;
        bool constructed = false;
        try
        {
            if (_Ptr != null)
            {
                *(int*)_Ptr = *(int*)_Val;
                *(int*)((nint)_Ptr + 4) = *(int*)((nint)_Val + 4);
            }
            constructed = true;
        }
        finally
        {
            // The flag stays false only if the copy throws. In that case the two-argument delete
            // runs on the same storage before the exception propagates.
            if (!constructed)
            {
                delete((void*)target, memory);
            }
        }
    }
    internal static unsafe CRuntimeClass* EmtColorBtnGetBaseClass()
    {
        return CButton_GetThisClass();
    }
    /// <summary>
    /// Only default processing runs, so nFlags and point are not used.
    /// </summary>
    internal static unsafe void EmtColorBtnOnLButtonDown(CEmtColorBtn* b, uint nFlags, CPoint point)
    {
        CWnd_Default((CWnd*)b);
    }
    /// <summary>
    /// Walks the 12 icon slots at offsets 968 to 1012 as 4 rows of 3. Each nonzero handle is
    /// destroyed and zeroed, so a second call, or the reload in SkinGlobalLoadIcons, does not
    /// destroy a handle twice.
    /// </summary>
    internal static unsafe void SkinGlobalDestroyIcons(CSkinGlobal* b)
    {
        CSkinGlobal* icon;
        uint column, row, handle;
        CSkinGlobal* rowStart = (CSkinGlobal*)((nint)b + 968);
        row = 4u;
        do
        {
            icon = rowStart;
            column = 3u;
            do
            {
                handle = (uint)(*(int*)icon);
                if (handle != 0u)
                {
                    DestroyIcon(handle);
                    *(int*)icon = 0;
                }
                icon = (CSkinGlobal*)((nint)icon + 4);
                column = column - 1u;
            }
            while (column > 0u);
            // The next row starts where the previous row ended, so the nested loops cover one
            // contiguous run of 12 slots.
            rowStart = icon;
            row = row - 1u;
        }
        while (row > 0u);
    }
    /// <summary>
    /// Deletes the bitmaps whose handles sit 28 bytes apart from offset 16 to 940, each before its
    /// BITMAP header, and zeroes each slot, as SkinGlobalDestroyIcons does for the icons.
    /// </summary>
    internal static unsafe void SkinGlobalDeleteBitmaps(CSkinGlobal* b)
    {
        // Offsets 16, 44, ... 940 give 34 slots, each a 4-byte handle followed by a 24-byte
        // BITMAP. The walk covers every slot, whether SkinGlobalLoadBitmaps fills it or not.
        for (nint offset = 16; offset <= 940; offset += 28)
        {
            uint handle = (uint)(*(int*)((nint)b + offset));
            if (handle != 0u)
            {
                DeleteObject((void*)handle);
                *(int*)((nint)b + offset) = 0;
            }
        }
    }
    /// <summary>
    /// Reloads the skin bitmaps from the module's resources. The old handles are deleted first, so
    /// calling this again replaces the handles instead of leaking them.
    /// </summary>
    internal static unsafe void SkinGlobalLoadBitmaps(CSkinGlobal* b)
    {
        SkinGlobalDeleteBitmaps(b);
        int bitmap;
        // The instance handle is read at offset 8 of the module state. Image type 0 is
        // IMAGE_BITMAP, and flags 8256 are LR_CREATEDIBSECTION together with LR_DEFAULTSIZE, so
        // with sizes of 0 the bitmap keeps its resource size.
        bitmap = LoadImageW(*(int*)((nint)AfxGetModuleState() + 8), 142, 0u, 0, 0, 8256u);
        *(int*)((nint)b + 16) = bitmap;
        // GetObjectW fills the BITMAP that follows the handle. In it, bmWidth lands at slot + 8
        // and bmHeight at slot + 12, which is where SkinDialogDrawFrame reads sizes, for example
        // offsets 24 and 28 for the slot at 16.
        GetObjectW(bitmap, 24, (void*)((nint)b + 20));
        bitmap = LoadImageW(*(int*)((nint)AfxGetModuleState() + 8), 141, 0u, 0, 0, 8256u);
        *(int*)((nint)b + 44) = bitmap;
        GetObjectW(bitmap, 24, (void*)((nint)b + 48));
        bitmap = LoadImageW(*(int*)((nint)AfxGetModuleState() + 8), 143, 0u, 0, 0, 8256u);
        *(int*)((nint)b + 72) = bitmap;
        GetObjectW(bitmap, 24, (void*)((nint)b + 76));
        bitmap = LoadImageW(*(int*)((nint)AfxGetModuleState() + 8), 135, 0u, 0, 0, 8256u);
        *(int*)((nint)b + 240) = bitmap;
        GetObjectW(bitmap, 24, (void*)((nint)b + 244));
        bitmap = LoadImageW(*(int*)((nint)AfxGetModuleState() + 8), 132, 0u, 0, 0, 8256u);
        *(int*)((nint)b + 268) = bitmap;
        GetObjectW(bitmap, 24, (void*)((nint)b + 272));
        bitmap = LoadImageW(*(int*)((nint)AfxGetModuleState() + 8), 138, 0u, 0, 0, 8256u);
        *(int*)((nint)b + 296) = bitmap;
        GetObjectW(bitmap, 24, (void*)((nint)b + 300));
        bitmap = LoadImageW(*(int*)((nint)AfxGetModuleState() + 8), 129, 0u, 0, 0, 8256u);
        *(int*)((nint)b + 324) = bitmap;
        GetObjectW(bitmap, 24, (void*)((nint)b + 328));
        bitmap = LoadImageW(*(int*)((nint)AfxGetModuleState() + 8), 136, 0u, 0, 0, 8256u);
        *(int*)((nint)b + 352) = bitmap;
        GetObjectW(bitmap, 24, (void*)((nint)b + 356));
        bitmap = LoadImageW(*(int*)((nint)AfxGetModuleState() + 8), 133, 0u, 0, 0, 8256u);
        *(int*)((nint)b + 380) = bitmap;
        GetObjectW(bitmap, 24, (void*)((nint)b + 384));
        bitmap = LoadImageW(*(int*)((nint)AfxGetModuleState() + 8), 139, 0u, 0, 0, 8256u);
        *(int*)((nint)b + 408) = bitmap;
        GetObjectW(bitmap, 24, (void*)((nint)b + 412));
        bitmap = LoadImageW(*(int*)((nint)AfxGetModuleState() + 8), 130, 0u, 0, 0, 8256u);
        *(int*)((nint)b + 436) = bitmap;
        GetObjectW(bitmap, 24, (void*)((nint)b + 440));
        bitmap = LoadImageW(*(int*)((nint)AfxGetModuleState() + 8), 137, 0u, 0, 0, 8256u);
        *(int*)((nint)b + 464) = bitmap;
        GetObjectW(bitmap, 24, (void*)((nint)b + 468));
        bitmap = LoadImageW(*(int*)((nint)AfxGetModuleState() + 8), 134, 0u, 0, 0, 8256u);
        *(int*)((nint)b + 492) = bitmap;
        GetObjectW(bitmap, 24, (void*)((nint)b + 496));
        bitmap = LoadImageW(*(int*)((nint)AfxGetModuleState() + 8), 140, 0u, 0, 0, 8256u);
        *(int*)((nint)b + 520) = bitmap;
        GetObjectW(bitmap, 24, (void*)((nint)b + 524));
        bitmap = LoadImageW(*(int*)((nint)AfxGetModuleState() + 8), 131, 0u, 0, 0, 8256u);
        *(int*)((nint)b + 548) = bitmap;
        GetObjectW(bitmap, 24, (void*)((nint)b + 552));
        // The loads do not follow offset order. Each writes only its own slot, so the order does
        // not change the result.
        bitmap = LoadImageW(*(int*)((nint)AfxGetModuleState() + 8), 146, 0u, 0, 0, 8256u);
        *(int*)((nint)b + 100) = bitmap;
        GetObjectW(bitmap, 24, (void*)((nint)b + 104));
        bitmap = LoadImageW(*(int*)((nint)AfxGetModuleState() + 8), 147, 0u, 0, 0, 8256u);
        *(int*)((nint)b + 128) = bitmap;
        GetObjectW(bitmap, 24, (void*)((nint)b + 132));
        bitmap = LoadImageW(*(int*)((nint)AfxGetModuleState() + 8), 144, 0u, 0, 0, 8256u);
        *(int*)((nint)b + 156) = bitmap;
        GetObjectW(bitmap, 24, (void*)((nint)b + 160));
        bitmap = LoadImageW(*(int*)((nint)AfxGetModuleState() + 8), 149, 0u, 0, 0, 8256u);
        *(int*)((nint)b + 184) = bitmap;
        GetObjectW(bitmap, 24, (void*)((nint)b + 188));
        bitmap = LoadImageW(*(int*)((nint)AfxGetModuleState() + 8), 148, 0u, 0, 0, 8256u);
        *(int*)((nint)b + 212) = bitmap;
        GetObjectW(bitmap, 24, (void*)((nint)b + 216));
        bitmap = LoadImageW(*(int*)((nint)AfxGetModuleState() + 8), 433, 0u, 0, 0, 8256u);
        *(int*)((nint)b + 632) = bitmap;
        GetObjectW(bitmap, 24, (void*)((nint)b + 636));
        bitmap = LoadImageW(*(int*)((nint)AfxGetModuleState() + 8), 436, 0u, 0, 0, 8256u);
        *(int*)((nint)b + 660) = bitmap;
        GetObjectW(bitmap, 24, (void*)((nint)b + 664));
        bitmap = LoadImageW(*(int*)((nint)AfxGetModuleState() + 8), 430, 0u, 0, 0, 8256u);
        *(int*)((nint)b + 688) = bitmap;
        GetObjectW(bitmap, 24, (void*)((nint)b + 692));
        bitmap = LoadImageW(*(int*)((nint)AfxGetModuleState() + 8), 434, 0u, 0, 0, 8256u);
        *(int*)((nint)b + 716) = bitmap;
        GetObjectW(bitmap, 24, (void*)((nint)b + 720));
        bitmap = LoadImageW(*(int*)((nint)AfxGetModuleState() + 8), 437, 0u, 0, 0, 8256u);
        *(int*)((nint)b + 744) = bitmap;
        GetObjectW(bitmap, 24, (void*)((nint)b + 748));
        bitmap = LoadImageW(*(int*)((nint)AfxGetModuleState() + 8), 431, 0u, 0, 0, 8256u);
        *(int*)((nint)b + 772) = bitmap;
        GetObjectW(bitmap, 24, (void*)((nint)b + 776));
        bitmap = LoadImageW(*(int*)((nint)AfxGetModuleState() + 8), 435, 0u, 0, 0, 8256u);
        *(int*)((nint)b + 800) = bitmap;
        GetObjectW(bitmap, 24, (void*)((nint)b + 804));
        bitmap = LoadImageW(*(int*)((nint)AfxGetModuleState() + 8), 438, 0u, 0, 0, 8256u);
        *(int*)((nint)b + 828) = bitmap;
        GetObjectW(bitmap, 24, (void*)((nint)b + 832));
        bitmap = LoadImageW(*(int*)((nint)AfxGetModuleState() + 8), 432, 0u, 0, 0, 8256u);
        *(int*)((nint)b + 856) = bitmap;
        GetObjectW(bitmap, 24, (void*)((nint)b + 860));
        bitmap = LoadImageW(*(int*)((nint)AfxGetModuleState() + 8), 427, 0u, 0, 0, 8256u);
        *(int*)((nint)b + 884) = bitmap;
        GetObjectW(bitmap, 24, (void*)((nint)b + 888));
        bitmap = LoadImageW(*(int*)((nint)AfxGetModuleState() + 8), 428, 0u, 0, 0, 8256u);
        *(int*)((nint)b + 912) = bitmap;
        GetObjectW(bitmap, 24, (void*)((nint)b + 916));
        bitmap = LoadImageW(*(int*)((nint)AfxGetModuleState() + 8), 429, 0u, 0, 0, 8256u);
        *(int*)((nint)b + 940) = bitmap;
        GetObjectW(bitmap, 24, (void*)((nint)b + 944));
    }
    /// <summary>
    /// Destroys the old icons, then loads icon resource 269 six times into the first six slots (968
    /// to 988), at 16, 24 and 32 pixels twice over. Type 1 is IMAGE_ICON.
    /// </summary>
    internal static unsafe void SkinGlobalLoadIcons(CSkinGlobal* b)
    {
        SkinGlobalDestroyIcons(b);
        int instance;
        instance = *(int*)((nint)AfxGetModuleState() + 8);
        *(int*)((nint)b + 968) = LoadImageW(instance, 269, 1u, 16, 16, 8256u);
        instance = *(int*)((nint)AfxGetModuleState() + 8);
        *(int*)((nint)b + 972) = LoadImageW(instance, 269, 1u, 24, 24, 8256u);
        instance = *(int*)((nint)AfxGetModuleState() + 8);
        *(int*)((nint)b + 976) = LoadImageW(instance, 269, 1u, 32, 32, 8256u);
        instance = *(int*)((nint)AfxGetModuleState() + 8);
        *(int*)((nint)b + 980) = LoadImageW(instance, 269, 1u, 16, 16, 8256u);
        instance = *(int*)((nint)AfxGetModuleState() + 8);
        *(int*)((nint)b + 984) = LoadImageW(instance, 269, 1u, 24, 24, 8256u);
        instance = *(int*)((nint)AfxGetModuleState() + 8);
        *(int*)((nint)b + 988) = LoadImageW(instance, 269, 1u, 32, 32, 8256u);
    }
    /// <summary>
    /// Passes straight through to _vswprintf.
    /// </summary>
    internal static unsafe int vswprintf(char* _String, char* _Format, sbyte* _Ap)
    {
        return _vswprintf(_String, _Format, _Ap);
    }
    internal static unsafe CRuntimeClass* CustomWndGetBaseClass()
    {
        return CWnd_GetThisClass();
    }
    internal static unsafe CRuntimeClass* MenuBtnGetBaseClass()
    {
        return CButton_GetThisClass();
    }
    internal static unsafe AFX_MSGMAP* MenuBtnGetMessageMap(CMenuBtn* b)
    {
        return MenuBtnGetThisMessageMap();
    }
    private static nint menuBtnMessageMap;
    internal static unsafe AFX_MSGMAP* MenuBtnGetThisMessageMap()
    {
        return GetClassMessageMap(ref menuBtnMessageMap);
    }
    /// <summary>
    /// Returning nonzero tells Windows the background is already erased, so the default erase does
    /// not run.
    /// </summary>
    internal static unsafe int MenuBtnOnEraseBkgnd(CMenuBtn* b, CDC* pDC)
    {
        return 1;
    }
    /// <summary>
    /// Sets the hover flag at offset 88 and repaints the button so it is drawn in its hover state.
    /// Default processing then runs.
    /// </summary>
    internal static unsafe void MenuBtnOnMouseMove(CMenuBtn* b, uint nFlags, CPoint point)
    {
        *(int*)((nint)b + 88) = 1;
        InvalidateRect(*(int*)((nint)b + 32), 0, 0);
        CWnd_Default((CWnd*)b);
    }
    /// <summary>
    /// Clears the hover flag and repaints, the reverse of MenuBtnOnMouseMove.
    /// </summary>
    internal static unsafe void MenuBtnOnMouseLeave(CMenuBtn* b)
    {
        *(int*)((nint)b + 88) = 0;
        InvalidateRect(*(int*)((nint)b + 32), 0, 0);
        CWnd_Default((CWnd*)b);
    }
    internal static unsafe CRuntimeClass* MotorTorqueDlgGetBaseClass()
    {
        return CDialog_GetThisClass();
    }
    /// <summary>
    /// No controls are exchanged, so nothing is done.
    /// </summary>
    internal static unsafe void MotorTorqueDlgDoDataExchange(CMotorTorqueDlg* b, CDataExchange* pDX)
    {
    }
    internal static unsafe AFX_MSGMAP* MotorTorqueDlgGetMessageMap(CMotorTorqueDlg* b)
    {
        return MotorTorqueDlgGetThisMessageMap();
    }
    private static nint motorTorqueDlgMessageMap;
    internal static unsafe AFX_MSGMAP* MotorTorqueDlgGetThisMessageMap()
    {
        return GetClassMessageMap(ref motorTorqueDlgMessageMap);
    }
    internal static unsafe int MotorTorqueDlgOnCreate(CMotorTorqueDlg* b, tagCREATESTRUCTW* lpCreateStruct)
    {
        if (CSkinDialog_OnCreate((CSkinDialog*)b, lpCreateStruct) == -1)
        {
            return -1;
        }
        return 0;
    }
    /// <summary>
    /// Ids 100 to 199 and 200 to 299 are forwarded to the parent with the index in their range. For
    /// example, id 137 becomes index 37 and is sent back up as code 137. The base handler runs for
    /// every command, forwarded or not.
    /// </summary>
    internal static unsafe int MotorTorqueDlgOnCommand(CMotorTorqueDlg* b, uint wParam, int lParam)
    {
        ushort id = (ushort)wParam;
        if (id >= 100u && id < 200u)
        {
            MotorTorqueDlgForwardFirstRange(b, id - 100);
        }
        else if (id >= 200u && id < 300u)
        {
            MotorTorqueDlgForwardSecondRange(b, id - 200);
        }
        return CDialog_OnCommand((CWnd*)b, wParam, lParam);
    }
    /// <summary>
    /// The motor's command goes up to the parent as the code, under this dialog's own id: 100 plus
    /// the index for the first range, 200 plus the index for the second.
    /// </summary>
    internal static unsafe void MotorTorqueDlgForwardFirstRange(CMotorTorqueDlg* b, int index)
    {
        CWnd* parent = CWnd_FromHandle(GetParent(*(int*)((nint)b + 32)));
        // The WM_COMMAND wParam (273) holds this dialog's control id in the low word and the
        // notification code in the high word. For example, id 1005 with index 37 gives (137 << 16)
        // | 1005. lParam is 0.
        uint command = (ushort)CWnd_GetDlgCtrlID((CWnd*)b) | (uint)(100 + index) << 16;
        SendMessageW(*(int*)((nint)parent + 32), 273u, command, 0);
    }
    internal static unsafe void MotorTorqueDlgForwardSecondRange(CMotorTorqueDlg* b, int index)
    {
        CWnd* parent = CWnd_FromHandle(GetParent(*(int*)((nint)b + 32)));
        uint command = (ushort)CWnd_GetDlgCtrlID((CWnd*)b) | (uint)(200 + index) << 16;
        SendMessageW(*(int*)((nint)parent + 32), 273u, command, 0);
    }
    internal static unsafe CRuntimeClass* RgbWndGetBaseClass()
    {
        return CWnd_GetThisClass();
    }
    internal static unsafe AFX_MSGMAP* RgbWndGetMessageMap(CRgbWnd* b)
    {
        return RgbWndGetThisMessageMap();
    }
    private static nint rgbWndMessageMap;
    internal static unsafe AFX_MSGMAP* RgbWndGetThisMessageMap()
    {
        return GetClassMessageMap(ref rgbWndMessageMap);
    }
    /// <summary>
    /// The three values are each stored 76 bytes past the handle of a child (116, 240 and 364), and
    /// each child is then repainted so it shows its new value.
    /// </summary>
    internal static unsafe void RgbWndSetColor(CRgbWnd* b, int red, int green, int blue)
    {
        *(int*)((nint)b + 192) = red;
        *(int*)((nint)b + 316) = green;
        *(int*)((nint)b + 440) = blue;
        InvalidateRect(*(int*)((nint)b + 116), 0, 0);
        InvalidateRect(*(int*)((nint)b + 240), 0, 0);
        InvalidateRect(*(int*)((nint)b + 364), 0, 0);
    }
    internal static unsafe int RgbWndOnCommand(CRgbWnd* b, uint wParam, int lParam)
    {
        ushort id = (ushort)wParam;
        // Only ids 9100, 9101 and 9102 pass this wrapped test. The parent receives WM_COMMAND with
        // this window's id and a zero code, so it cannot tell which of the three was pressed.
        if ((ushort)(id - 9100) <= 2u)
        {
            CWnd* parent = CWnd_FromHandle(GetParent(*(int*)((nint)b + 32)));
            uint ownId = (ushort)CWnd_GetDlgCtrlID((CWnd*)b);
            SendMessageW(*(int*)((nint)parent + 32), 273u, ownId, 0);
        }
        return CDialog_OnCommand((CWnd*)b, wParam, lParam);
    }
    internal static unsafe CRuntimeClass* ServoLedWndGetBaseClass()
    {
        return CWnd_GetThisClass();
    }
    internal static unsafe AFX_MSGMAP* ServoLedWndGetMessageMap(CServoLedWnd* b)
    {
        return ServoLedWndGetThisMessageMap();
    }
    private static nint servoLedWndMessageMap;
    internal static unsafe AFX_MSGMAP* ServoLedWndGetThisMessageMap()
    {
        return GetClassMessageMap(ref servoLedWndMessageMap);
    }
    internal static unsafe int ServoLedWndOnCommand(CServoLedWnd* b, uint wParam, int lParam)
    {
        ushort id = (ushort)wParam;
        if (9100 == id)
        {
            ServoLedWndOnToggleAll(b);
        }
        else if (9101 == id)
        {
            ServoLedWndForwardFirst(b);
        }
        else if (9102 == id)
        {
            ServoLedWndForwardSecond(b);
        }
        else if (9103 == id)
        {
            ServoLedWndForwardThird(b);
        }
        return CDialog_OnCommand((CWnd*)b, wParam, lParam);
    }
    /// <summary>
    /// The value at 192 decides the action. When it is nonzero, the other three values are zeroed
    /// and the three child windows at 208, 332 and 456 are shown (5 is SW_SHOW). Otherwise they are
    /// hidden (0 is SW_HIDE) and the values are left alone.
    /// </summary>
    internal static unsafe void ServoLedWndOnToggleAll(CServoLedWnd* b)
    {
        if (*(int*)((nint)b + 192) != 0)
        {
            *(int*)((nint)b + 316) = 0;
            *(int*)((nint)b + 440) = 0;
            *(int*)((nint)b + 564) = 0;
            CWnd_ShowWindow((CWnd*)((nint)b + 208), 5);
            CWnd_ShowWindow((CWnd*)((nint)b + 332), 5);
            CWnd_ShowWindow((CWnd*)((nint)b + 456), 5);
        }
        else
        {
            CWnd_ShowWindow((CWnd*)((nint)b + 208), 0);
            CWnd_ShowWindow((CWnd*)((nint)b + 332), 0);
            CWnd_ShowWindow((CWnd*)((nint)b + 456), 0);
        }
    }
    /// <summary>
    /// Ids 9101 to 9103 each forward the same WM_COMMAND, carrying only this window's id and a zero
    /// code.
    /// </summary>
    internal static unsafe void ServoLedWndForwardFirst(CServoLedWnd* b)
    {
        CWnd* parent = CWnd_FromHandle(GetParent(*(int*)((nint)b + 32)));
        uint ownId = (ushort)CWnd_GetDlgCtrlID((CWnd*)b);
        SendMessageW(*(int*)((nint)parent + 32), 273u, ownId, 0);
    }
    internal static unsafe void ServoLedWndForwardSecond(CServoLedWnd* b)
    {
        CWnd* parent = CWnd_FromHandle(GetParent(*(int*)((nint)b + 32)));
        uint ownId = (ushort)CWnd_GetDlgCtrlID((CWnd*)b);
        SendMessageW(*(int*)((nint)parent + 32), 273u, ownId, 0);
    }
    internal static unsafe void ServoLedWndForwardThird(CServoLedWnd* b)
    {
        CWnd* parent = CWnd_FromHandle(GetParent(*(int*)((nint)b + 32)));
        uint ownId = (ushort)CWnd_GetDlgCtrlID((CWnd*)b);
        SendMessageW(*(int*)((nint)parent + 32), 273u, ownId, 0);
    }
    /// <summary>
    /// Zeroes all four values and hides the three child windows. Only the child whose handle is at
    /// 116 is repainted.
    /// </summary>
    internal static unsafe void ServoLedWndReset(CServoLedWnd* b)
    {
        *(int*)((nint)b + 192) = 0;
        *(int*)((nint)b + 316) = 0;
        *(int*)((nint)b + 440) = 0;
        *(int*)((nint)b + 564) = 0;
        CWnd_ShowWindow((CWnd*)((nint)b + 208), 0);
        CWnd_ShowWindow((CWnd*)((nint)b + 332), 0);
        CWnd_ShowWindow((CWnd*)((nint)b + 456), 0);
        InvalidateRect(*(int*)((nint)b + 116), 0, 0);
    }
    internal static unsafe CRuntimeClass* ServoMotorWndGetBaseClass()
    {
        return CWnd_GetThisClass();
    }
    internal static unsafe AFX_MSGMAP* ServoMotorWndGetMessageMap(CServoMotorWnd* b)
    {
        return ServoMotorWndGetThisMessageMap();
    }
    private static nint servoMotorWndMessageMap;
    internal static unsafe AFX_MSGMAP* ServoMotorWndGetThisMessageMap()
    {
        return GetClassMessageMap(ref servoMotorWndMessageMap);
    }
    internal static unsafe int ServoMotorWndOnCommand(CServoMotorWnd* b, uint wParam, int lParam)
    {
        ushort id = (ushort)wParam;
        // Only ids 9100 and 9101 pass, and they are forwarded like RgbWndOnCommand's.
        if ((ushort)(id - 9100) <= 1u)
        {
            CWnd* parent = CWnd_FromHandle(GetParent(*(int*)((nint)b + 32)));
            uint ownId = (ushort)CWnd_GetDlgCtrlID((CWnd*)b);
            SendMessageW(*(int*)((nint)parent + 32), 273u, ownId, 0);
        }
        return CDialog_OnCommand((CWnd*)b, wParam, lParam);
    }
    /// <summary>
    /// Zeroes the three values at the same offsets RgbWndSetColor uses, shifted by 96, and repaints
    /// their children. It then zeroes the value 76 bytes past the handle at 584 and repaints that
    /// child, and finally zeroes offset 768 and repaints the whole window.
    /// </summary>
    internal static unsafe void ServoMotorWndReset(CServoMotorWnd* b)
    {
        *(int*)((nint)b + 96 + 192) = 0;
        *(int*)((nint)b + 96 + 316) = 0;
        *(int*)((nint)b + 96 + 440) = 0;
        InvalidateRect(*(int*)((nint)b + 96 + 116), 0, 0);
        InvalidateRect(*(int*)((nint)b + 96 + 240), 0, 0);
        InvalidateRect(*(int*)((nint)b + 96 + 364), 0, 0);
        *(int*)((nint)b + 660) = 0;
        InvalidateRect(*(int*)((nint)b + 584), 0, 0);
        *(int*)((nint)b + 768) = 0;
        InvalidateRect(*(int*)((nint)b + 32), 0, 0);
    }
    /// <summary>
    /// Shrinks the rectangle by x on the left and right and by y on the top and bottom. For
    /// example, (0,0,100,50) with x 2 and y 3 becomes (2,3,98,47).
    /// </summary>
    internal static unsafe void DeflateRect(CRect* b, int x, int y)
    {
        InflateRect((tagRECT*)b, -x, -y);
    }
    /// <summary>
    /// Deletes the native GDI+ pen whose handle is stored in the first field.
    /// </summary>
    internal static unsafe void DestroyPen(Gdiplus.Pen* b)
    {
        GdipDeletePen(*(int*)b);
    }
    internal static unsafe void SkinDialogDoDataExchange(CSkinDialog* b, CDataExchange* pDX)
    {
    }
    internal static unsafe AFX_MSGMAP* SkinDialogGetMessageMap(CSkinDialog* b)
    {
        return SkinDialogGetThisMessageMap();
    }
    private static nint skinDialogMessageMap;
    internal static unsafe AFX_MSGMAP* SkinDialogGetThisMessageMap()
    {
        return GetClassMessageMap(ref skinDialogMessageMap);
    }
    /// <summary>
    /// The base OnCreate of the skinned dialogs: -1 when the default creation fails, else 0.
    /// </summary>
    internal static unsafe int CSkinDialog_OnCreate(CSkinDialog* b, tagCREATESTRUCTW* lpCreateStruct)
    {
        if (CWnd_Default((CWnd*)b) == -1)
        {
            return -1;
        }
        return 0;
    }
    /// <summary>
    /// The base OnSize: the default sizing runs, then the skinned frame and client are repainted
    /// at the new size.
    /// </summary>
    internal static unsafe void CSkinDialog_OnSize(CSkinDialog* b, uint nType, int cx, int cy)
    {
        CWnd_Default((CWnd*)b);
        InvalidateWindow((CWnd*)b, 1);
    }
    /// <summary>
    /// Controls whose runtime class derives from CButton's (CButton_GetThisClass) get the dialog's
    /// own brush, kept at offset 124. All other controls get the default brush.
    /// </summary>
    internal static unsafe HBRUSH__* SkinDialogOnCtlColor(CSkinDialog* b, CDC* pDC, CWnd* pWnd, uint nCtlColor)
    {
        CBrush* brush;
        // The base handler always runs first, and its brush is what any control other than a
        // button gets.
        HBRUSH__* defaultBrush = CWnd_OnCtlColor((CWnd*)b, pDC, pWnd, nCtlColor);
        if (CObject_IsKindOf((CObject*)pWnd, CButton_GetThisClass()) != 0)
        {
            brush = (CBrush*)((nint)b + 124);
            int handle;
            if (brush == null)
            {
                handle = 0;
            }
            else
            {
                // The HBRUSH is read from offset 4 of the CBrush object embedded at offset 124,
                // the same object SkinDialogOnDestroy deletes.
                handle = *(int*)((nint)brush + 4);
            }
            return (HBRUSH__*)handle;
        }
        return defaultBrush;
    }
    internal static unsafe void SkinDialogOnDestroy(CSkinDialog* b)
    {
        // The base OnDestroy runs first, then the GDI objects embedded at 124 (the brush handed
        // out for buttons) and 116 are deleted.
        CWnd_OnDestroy((CWnd*)b);
        CGdiObject_DeleteObject((CGdiObject*)((nint)b + 124));
        CGdiObject_DeleteObject((CGdiObject*)((nint)b + 116));
    }
    /// <summary>
    /// The skinned frame, drawn in place of the default one: the title bitmaps of the skin along
    /// the top of the window, the left end (16), the middle stretched across (44) and the right end
    /// (72), each with its size from the BITMAP header that follows its handle.
    /// </summary>
    internal static unsafe void SkinDialogDrawFrame(CSkinDialog* b)
    {
        int hwnd = *(int*)((nint)b + 32);
        byte* skin = (byte*)skinGlobal;
        HDC__* windowDC = GetWindowDC(hwnd);
        var rect = stackalloc int[4];
        GetWindowRect(hwnd, (tagRECT*)rect);
        // Every width is measured from the window rectangle, because drawing goes through the
        // window DC, whose origin is the window's top-left corner. For example, a 400-pixel window
        // with ends 10 and 12 wide gets the middle stretched over 378 pixels starting at x 10, and
        // the right end at x 388.
        int width = rect[2] - rect[0];
        int leftWidth = *(int*)(skin + 24), middleWidth = *(int*)(skin + 52), rightWidth = *(int*)(skin + 80);
        HDC__* memoryDC = CreateCompatibleDC(windowDC);
        // The old bitmap is kept so it can be selected back before the memory DC is deleted.
        // 13369376 is SRCCOPY.
        void* old = SelectObject(memoryDC, (void*)*(int*)(skin + 16));
        BitBlt(windowDC, 0, 0, leftWidth, *(int*)(skin + 28), memoryDC, 0, 0, 13369376u);
        SelectObject(memoryDC, (void*)*(int*)(skin + 44));
        // The source height equals the destination height, so the middle bitmap is stretched only
        // horizontally.
        StretchBlt(windowDC, leftWidth, 0, width - leftWidth - rightWidth, *(int*)(skin + 56), memoryDC, 0, 0, middleWidth, *(int*)(skin + 56), 13369376u);
        SelectObject(memoryDC, (void*)*(int*)(skin + 72));
        BitBlt(windowDC, width - rightWidth, 0, rightWidth, *(int*)(skin + 84), memoryDC, 0, 0, 13369376u);
        SelectObject(memoryDC, old);
        DeleteDC(memoryDC);
        ReleaseDC(hwnd, windowDC);
    }
    internal static unsafe void SkinDialogOnNcPaint(CSkinDialog* b)
    {
        int hwnd;
        if (b == null)
        {
            hwnd = 0;
        }
        else
        {
            hwnd = *(int*)((nint)b + 32);
        }
        // GWL_STYLE (-16) is masked with WS_CAPTION (12582912). The skinned frame is drawn only
        // for windows with a caption. Otherwise nothing is painted here.
        if ((GetWindowLongW(hwnd, -16) & 12582912) != 0)
        {
            SkinDialogDrawFrame(b);
        }
    }
    internal static unsafe int SkinDialogOnNcActivate(CSkinDialog* b, int bActive)
    {
        int hwnd;
        if (b == null)
        {
            hwnd = 0;
        }
        else
        {
            hwnd = *(int*)((nint)b + 32);
        }
        // For a captioned window the skin is redrawn and 1 is returned without default processing,
        // so the default caption is not drawn over it.
        if ((GetWindowLongW(hwnd, -16) & 12582912) != 0)
        {
            SkinDialogDrawFrame(b);
            return 1;
        }
        return CWnd_Default((CWnd*)b);
    }
    internal static unsafe int SkinDialogOnSetCursor(CSkinDialog* b, CWnd* pWnd, uint nHitTest, uint message)
    {
        // Hit-test codes 10 to 17 are the sizing borders and corners (HTLEFT through
        // HTBOTTOMRIGHT). The flag at 144 records whether the cursor is over one of them, for
        // SkinDialogClearHoverUnlessSizing.
        switch (nHitTest)
        {
        case 10:
        case 11:
        case 12:
        case 13:
        case 14:
        case 15:
        case 16:
        case 17:
            *(int*)((nint)b + 144) = 1;
            break;
        default:
            *(int*)((nint)b + 144) = 0;
            break;
        }
        // While the flag at 132 is set, 1 is returned so the cursor is not changed by the default
        // handler.
        if (*(int*)((nint)b + 132) != 0)
        {
            return 1;
        }
        return CWnd_Default((CWnd*)b);
    }
    /// <summary>
    /// Clears the flag at 136 unless the cursor was last over a sizing border. It always returns 0.
    /// </summary>
    internal static unsafe int SkinDialogClearHoverUnlessSizing(CSkinDialog* b, uint wParam, int lParam)
    {
        if (*(int*)((nint)b + 144) != 0)
        {
            return 0;
        }
        *(int*)((nint)b + 136) = 0;
        return 0;
    }
    /// <summary>
    /// Clears the flag at 136 unconditionally and returns 0.
    /// </summary>
    internal static unsafe int SkinDialogClearHover(CSkinDialog* b, uint wParam, int lParam)
    {
        *(int*)((nint)b + 136) = 0;
        return 0;
    }
    /// <summary>
    /// Sends WM_GETFONT (49) to the window's handle and wraps the HFONT it returns.
    /// </summary>
    internal static unsafe CFont* GetWindowFont(CWnd* b)
    {
        return (CFont*)CFont_FromHandle(SendMessageW(*(int*)((nint)b + 32), 49u, 0u, 0));
    }
    /// <summary>
    /// The file-scope skin: made as its constructor would (a 1016-byte block, the bitmaps at
    /// 16..968, the 4x3 icon table at 968), then its destructor is registered for exit.
    /// </summary>
    internal static unsafe void RegisterFileScopeDestructor()
    {
        // Bitmaps are loaded before icons, and the pointer is stored in skinGlobal only after both
        // loads, so dialogs read the skin only once it is filled. The exit destructor is
        // registered last.
        var skin = (CSkinGlobal*)OperatorNew(1016u);
        SkinGlobalLoadBitmaps(skin);
        SkinGlobalLoadIcons(skin);
        skinGlobal = (nint)skin;
        _atexit_m((delegate*<void>)(&DestroySkinGlobal));
    }
    /// <summary>
    /// The skin that the skinned dialogs share.
    /// </summary>
    internal static nint skinGlobal;
    /// <summary>
    /// The skin's destructor, run at exit: its bitmaps and icons are freed.
    /// </summary>
    internal static unsafe void DestroySkinGlobal()
    {
        // If skinGlobal is zero, nothing is freed. The handles are released, but the 1016-byte
        // block itself is not freed here.
        CSkinGlobal* skin = (CSkinGlobal*)skinGlobal;
        if (skin != null)
        {
            SkinGlobalDeleteBitmaps(skin);
            SkinGlobalDestroyIcons(skin);
        }
    }
    internal static unsafe CRuntimeClass* ToolBtnGetBaseClass()
    {
        return CButton_GetThisClass();
    }
    internal static unsafe AFX_MSGMAP* ToolBtnGetMessageMap(CToolBtn* b)
    {
        return ToolBtnGetThisMessageMap();
    }
    private static nint toolBtnMessageMap;
    internal static unsafe AFX_MSGMAP* ToolBtnGetThisMessageMap()
    {
        return GetClassMessageMap(ref toolBtnMessageMap);
    }
    /// <summary>
    /// Same as MenuBtnOnEraseBkgnd: the default erase is suppressed.
    /// </summary>
    internal static unsafe int ToolBtnOnEraseBkgnd(CToolBtn* b, CDC* pDC)
    {
        return 1;
    }
    /// <summary>
    /// Sets the hover flag at 104, repaints and runs default processing. ToolBtnOnMouseLeave clears
    /// the flag the same way.
    /// </summary>
    internal static unsafe void ToolBtnOnMouseMove(CToolBtn* b, uint nFlags, CPoint point)
    {
        *(int*)((nint)b + 104) = 1;
        InvalidateRect(*(int*)((nint)b + 32), 0, 0);
        CWnd_Default((CWnd*)b);
    }
    internal static unsafe void ToolBtnOnMouseLeave(CToolBtn* b)
    {
        *(int*)((nint)b + 104) = 0;
        InvalidateRect(*(int*)((nint)b + 32), 0, 0);
        CWnd_Default((CWnd*)b);
    }
    /// <summary>
    /// No fields are set; the same pointer is returned.
    /// </summary>
    internal static unsafe D3DXMATRIX* D3DXMatrixConstruct(D3DXMATRIX* b)
    {
        return b;
    }
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool VectorPairNotEqual(VectorPair* b, VectorPair* _Right)
    {
        // The first field identifies the container the iterator belongs to. A zero value or a
        // different container calls the CRT invalid-parameter handler.
        uint container = (uint)(*(int*)b);
        if (container == 0u || (int)container != *(int*)_Right)
        {
            _invalid_parameter_noinfo();
        }
        // If the handler returns, the comparison still runs, comparing the position fields at
        // offset 4.
        return *(int*)((nint)b + 4) != *(int*)((nint)_Right + 4);
    }
    /// <summary>
    /// The count is ignored, and the node block is freed whole.
    /// </summary>
    internal static unsafe void NodeHolderDeallocate(NodeHolder* b, std.eg._Node* _Ptr, uint count)
    {
        delete((void*)_Ptr);
    }
    /// <summary>
    /// These four helpers each free the block whose pointer is stored in the first field of their
    /// object.
    /// </summary>
    internal static unsafe void DestroyBufferA(BufferA* b)
    {
        delete(*(int*)b);
    }
    internal static unsafe void DestroyBufferB(BufferB* b)
    {
        delete(*(int*)b);
    }
    internal static unsafe void DestroyBufferC(BufferC* b)
    {
        delete(*(int*)b);
    }
    internal static unsafe void DestroyBufferD(BufferD* b)
    {
        delete(*(int*)b);
    }
}
