/*
 * Window, dialog and drawing helpers that work on raw object offsets, with each window object's
 * HWND read at +32. InitInstance starts COM and GDI+, saves the GDI+ token at +232 for
 * ExitInstance, and builds the main dialog with timelines at +6184 and +7856 and a render window
 * at +9628. Three owner slots at +270240 lead to further render windows. Sizing flows through
 * RecalcLayout to both timelines, and the mode setters write each timeline's field at +100 before
 * ApplyTimeLineZoom. Tool and menu controls notify their parent by WM_COMMAND. Masked blits, a
 * byte ring buffer, and progress and video dialogs fill out the rest.
 */
using System;
using System.Runtime.InteropServices;

internal partial class Module1
{
    /// <summary>
    /// WM_COMMAND (273) to the parent window. The low word carries this control's ID from CWnd_GetDlgCtrlID and
    /// the high word carries the notification code.
    /// </summary>
    internal static unsafe void SendMenuCommand(CdrsMenu* b)
    {
        // GetParent is given the HWND at +32 of this control. CWnd_FromHandle turns the parent
        // HWND into a CWnd, and that CWnd's own HWND at +32 receives the message.
        var parent = CWnd_FromHandle(GetParent(*(int*)((nint)b + 32)));
        // The control ID is cut to 16 bits and ORed into the low word, which leaves the fixed code
        // in the high word; for an ID of 0x0412, wParam becomes 0x80830412.
        var command = (ushort)CWnd_GetDlgCtrlID((CWnd*)b) | 0x80830000u;
        // SendMessageW runs the parent's handler before it returns, and lParam 0 carries no
        // control handle.
        SendMessageW(*(int*)((nint)parent + 32), 273u, command, 0);
    }

    /// <summary>
    /// Command 203 takes the code after those of 200 to 202 (0x8080 to 0x8083).
    /// </summary>
    internal static unsafe void SendMenuCommand203(CdrsMenu* b)
    {
        var parent = CWnd_FromHandle(GetParent(*(int*)((nint)b + 32)));
        // Built the same way as SendMenuCommand but with high word 0x8084, so an ID of 7 gives
        // 0x80840007.
        var command = (ushort)CWnd_GetDlgCtrlID((CWnd*)b) | 0x80840000u;
        SendMessageW(*(int*)((nint)parent + 32), 273u, command, 0);
    }

    /// <summary>
    /// Writes x to the first int and y to the second, the layout of a POINT, and returns the same
    /// pointer so the call can sit inside an expression.
    /// </summary>
    internal static unsafe CPoint* InitPoint(CPoint* b, int initX, int initY)
    {
        *(int*)b = initX;
        *(int*)((nint)b + 4) = initY;
        return b;
    }

    /// <summary>
    /// The second timeline is reset through the CTimeLineWnd view of the same object, so the base
    /// timeline's zoom reset acts on it.
    /// </summary>
    internal static unsafe void ResetTimeLine2(CTimeLine2Wnd* b) { ResetTimeLineZoom((CTimeLineWnd*)b); }

    /// <summary>
    /// Registers EmptyExitHandler with _atexit_m so that it is called when the module's exit
    /// handlers run; the handler does nothing when called.
    /// </summary>
    internal static unsafe void RegisterExitHandler()
    {
        _atexit_m((delegate*<void>)(&EmptyExitHandler));
    }
    internal static void EmptyExitHandler() { }

    /// <summary>
    /// The CStringW is built in place at the start of the EmoticonData. DestroyEmoticonData
    /// destroys that same field, so each init needs exactly one matching destroy.
    /// </summary>
    internal static unsafe EmoticonData* InitEmoticonData(EmoticonData* b)
    {
        CStringW_Construct((CStringW*)b);
        return b;
    }
    internal static unsafe void DestroyEmoticonData(EmoticonData* b) { CStringW_Destruct((CStringW*)b); }

    /// <summary>
    /// COM and GDI+ are started first, and the GDI+ token is kept at +232 for ExitInstance. The main
    /// dialog is then created: its own parts, then its OnCreate and OnSize. It returns 0 once the dialog is
    /// done, so no message loop runs and ExitInstance follows.
    /// </summary>
    internal static unsafe int InitInstance(CdrsMotionEditorApp* b)
    {
        CoInitialize(null);
        // GdiplusStartupInput is laid out as four words: version 1, then no debug callback, and
        // both suppress flags off.
        var input = stackalloc uint[4] { 1u, 0u, 0u, 0u };
        // GdiplusStartup writes its token into the app object at +232. ExitInstance passes that
        // same word to GdiplusShutdown, so the offset must match in both places.
        GdiplusStartup((uint*)((nint)b + 232), input, null);
        // The allocation is 270288 bytes, and every dialog field used in this file lies inside it;
        // the last int, at +270284, is the HWND that ShowIfHidden checks (+270252 plus 32, plus 4
        // bytes, gives 270288).
        var dlg = (CdrsMotionEditorDlg*)OperatorNew(270288u);
        *(int*)((nint)dlg + 32) = CreateHostWindow(0, 0);
        // The host window stored at +32 just before this call becomes the dialog's HWND, which
        // InitMotionEditorDlg reads as the parent for the child windows.
        InitMotionEditorDlg(dlg);
        tagCREATESTRUCTW cs;
        // OnSize runs only if OnCreate did not report failure with -1. A client size of 1024 by
        // 768 is passed, and OnSize then lays out both timelines through RecalcLayout.
        if (OnCreate(dlg, &cs) != -1)
            OnSize(dlg, 0u, 1024, 768);
        return 0;
    }

    /// <summary>
    /// What the dialog's constructor and creation make of its own parts: the second timeline's
    /// first word (its class's message map, standing for the vtable), the two timelines as child
    /// windows (ids 1 and 2), and the main render window, made as OnCdrs3dDlgCreate makes its own.
    /// </summary>
    internal static unsafe CdrsMotionEditorDlg* InitMotionEditorDlg(CdrsMotionEditorDlg* b)
    {
        *(int*)((nint)b + 7856) = (int)TimeLine2WndGetThisMessageMap();
        *(int*)((nint)b + 6184 + 32) = CreateHostWindow(*(int*)((nint)b + 32), 1);
        *(int*)((nint)b + 7856 + 32) = CreateHostWindow(*(int*)((nint)b + 32), 2);
        // The timelines' HWNDs have already gone into their own +32 (dialog +6216 and +7888), with
        // the dialog's HWND as parent. The render window is then created at +9628 with the dialog
        // as parent and control id 100; style 1342177280 is WS_CHILD | WS_VISIBLE.
        CRenderWnd_Create((CRenderWnd*)((nint)b + 9628), 0, 0, 400, 400, 1342177280, (CWnd*)b, 100u, 426u, 227u);
        return b;
    }

    internal static unsafe int ExitInstance(CdrsMotionEditorApp* b)
    {
        // Teardown runs in the reverse order of InitInstance: GDI+ is shut down with the token
        // saved at +232, then COM, and last the base CWinAppEx exit, whose result is returned as
        // the exit code.
        GdiplusShutdown(*(uint*)((nint)b + 232));
        CoUninitialize();
        return CWinAppEx_ExitInstance((CWinAppEx*)b);
    }

    /// <summary>
    /// Copies an nWidth by nHeight block from hdcBitmap at (nCoordX, nCoordY) to hdc at (nX, nY),
    /// keeping the destination pixels wherever the source equals cTransparentColor. It builds a
    /// monochrome mask, cuts the opaque shape out of a copy of the destination, blacks out the
    /// transparent parts of the source, ORs the two together, and writes the result to hdc in one
    /// copy.
    /// </summary>
    internal static unsafe void DrawTransparentBitmap(HDC__* hdc, HDC__* hdcBitmap, int nX, int nY, int nWidth, int nHeight, int nCoordX, int nCoordY, uint cTransparentColor)
    {
        // There are four scratch DCs: hdcTrans holds the mask, hdcImage its inverse, hdcOld the
        // composite, and hdcMem a backup of the source.
        var hdcImage = CreateCompatibleDC(hdc);
        var hdcTrans = CreateCompatibleDC(hdc);
        var hdcOld = CreateCompatibleDC(hdc);
        var hdcMem = CreateCompatibleDC(hdc);

        // Both bitmaps are 1-bit monochrome. maskBitmap ends up in hdcImage holding the inverted
        // mask, and transBitmap in hdcTrans holding the mask itself.
        HBITMAP__* maskBitmap = CreateBitmap(nWidth, nHeight, 1u, 1u, 0), transBitmap = CreateBitmap(nWidth, nHeight, 1u, 1u, 0);
        // hbmOldTrans is the colour bitmap for the composite in hdcOld, and hbmOldImage is the
        // colour backup in hdcMem.
        HBITMAP__* hbmOldTrans = CreateCompatibleBitmap(hdc, nWidth, nHeight), hbmOldImage = CreateCompatibleBitmap(hdc, nWidth, nHeight);

        // The bitmap each DC held when it was created is kept, so it can be selected back before
        // the created bitmaps are deleted.
        var hbmImageOld = (HBITMAP__*)SelectObject(hdcImage, maskBitmap);
        var hbmTransOld = (HBITMAP__*)SelectObject(hdcTrans, transBitmap);
        var hbmOld = (HBITMAP__*)SelectObject(hdcOld, hbmOldTrans);
        var hbmMemOld = (HBITMAP__*)SelectObject(hdcMem, hbmOldImage);

        // Save the untouched source rectangle first. The SRCAND below overwrites hdcBitmap, and the
        // last copy puts this back so the caller's source is unchanged afterwards.
        BitBlt(hdcMem, 0, 0, nWidth, nHeight, hdcBitmap, nCoordX, nCoordY, 13369376u);
        var oldBkColor = SetBkColor(hdcBitmap, cTransparentColor);
        // With the background colour set to cTransparentColor, a colour-to-monochrome copy sets
        // mask bits to 1 where the source matches that colour and to 0 everywhere else.
        BitBlt(hdcTrans, 0, 0, nWidth, nHeight, hdcBitmap, nCoordX, nCoordY, 13369376u);
        // Restore the caller's background colour at once, so the only lasting change to hdcBitmap
        // is the one that the last copy undoes.
        SetBkColor(hdcBitmap, oldBkColor);
        // NOTSRCCOPY (3342344) stores the inverted mask, with 1 on opaque pixels and 0 on
        // transparent ones.
        BitBlt(hdcImage, 0, 0, nWidth, nHeight, hdcTrans, 0, 0, 3342344u);
        // SRCCOPY (13369376) takes the current destination pixels as the background layer.
        BitBlt(hdcOld, 0, 0, nWidth, nHeight, hdc, nX, nY, 13369376u);
        // SRCAND (8913094) with the mask keeps the background where the source is transparent and
        // blackens it where the source is opaque. On a new DC's default white background and black
        // text, 1 bits become white and 0 bits black.
        BitBlt(hdcOld, 0, 0, nWidth, nHeight, hdcTrans, 0, 0, 8913094u);
        // The source is ANDed in place with the inverted mask, so transparent pixels go black and
        // opaque ones keep their colour; the hdcMem backup later undoes this change.
        BitBlt(hdcBitmap, nCoordX, nCoordY, nWidth, nHeight, hdcImage, 0, 0, 8913094u);
        // SRCPAINT (15597702) ORs the blacked-out source into the cut-out background, which fills
        // the black holes with source pixels.
        BitBlt(hdcOld, 0, 0, nWidth, nHeight, hdcBitmap, nCoordX, nCoordY, 15597702u);
        // A single copy moves the finished composite to hdc, so the destination is written only
        // once.
        BitBlt(hdc, nX, nY, nWidth, nHeight, hdcOld, 0, 0, 13369376u);
        BitBlt(hdcBitmap, nCoordX, nCoordY, nWidth, nHeight, hdcMem, 0, 0, 13369376u);

        // SelectObject reselects the original bitmap and returns the created one, and only then
        // can DeleteObject free it. The DCs are deleted after all four bitmaps have been freed.
        DeleteObject(SelectObject(hdcImage, hbmImageOld));
        DeleteObject(SelectObject(hdcTrans, hbmTransOld));
        DeleteObject(SelectObject(hdcOld, hbmOld));
        DeleteObject(SelectObject(hdcMem, hbmMemOld));
        DeleteDC(hdcOld);
        DeleteDC(hdcImage);
        DeleteDC(hdcTrans);
        DeleteDC(hdcMem);
    }

    /// <summary>
    /// Same mask sequence as DrawTransparentBitmap, but every step uses StretchBlt. The
    /// intermediate bitmaps are sized to the destination width and height, but the copy that
    /// restores the source is sized to the source.
    /// </summary>
    internal static unsafe void DrawTransparentStretchBit(HDC__* hdc, HDC__* hdcBitmap, int xDest, int yDest, int wDest, int hDest, int xSrc, int ySrc, int wSrc, int hSrc, uint cTransparentColor)
    {
        var hdcImage = CreateCompatibleDC(hdc);
        var hdcTrans = CreateCompatibleDC(hdc);
        var hdcOld = CreateCompatibleDC(hdc);
        var hdcMem = CreateCompatibleDC(hdc);

        HBITMAP__* maskBitmap = CreateBitmap(wDest, hDest, 1u, 1u, 0), transBitmap = CreateBitmap(wDest, hDest, 1u, 1u, 0);
        // hbmOldImage is the source-sized backup for hdcMem, and the other three bitmaps are
        // destination-sized. For a 16 by 16 source drawn at 32 by 32, the mask, inverse and
        // composite are 32 by 32 and the backup is 16 by 16.
        HBITMAP__* hbmOldTrans = CreateCompatibleBitmap(hdc, wDest, hDest), hbmOldImage = CreateCompatibleBitmap(hdc, wSrc, hSrc);

        var hbmImageOld = (HBITMAP__*)SelectObject(hdcImage, maskBitmap);
        var hbmTransOld = (HBITMAP__*)SelectObject(hdcTrans, transBitmap);
        var hbmOld = (HBITMAP__*)SelectObject(hdcOld, hbmOldTrans);
        var hbmMemOld = (HBITMAP__*)SelectObject(hdcMem, hbmOldImage);

        // Keep this step before any change to hdcBitmap. The last step restores the source from
        // this copy.
        StretchBlt(hdcMem, 0, 0, wSrc, hSrc, hdcBitmap, xSrc, ySrc, wSrc, hSrc, 13369376u);
        var oldBkColor = SetBkColor(hdcBitmap, cTransparentColor);
        // The mask is made directly at the destination size by stretching during the
        // colour-to-monochrome copy.
        StretchBlt(hdcTrans, 0, 0, wDest, hDest, hdcBitmap, xSrc, ySrc, wSrc, hSrc, 13369376u);
        SetBkColor(hdcBitmap, oldBkColor);
        StretchBlt(hdcImage, 0, 0, wDest, hDest, hdcTrans, 0, 0, wDest, hDest, 3342344u);
        StretchBlt(hdcOld, 0, 0, wDest, hDest, hdc, xDest, yDest, wDest, hDest, 13369376u);
        StretchBlt(hdcOld, 0, 0, wDest, hDest, hdcTrans, 0, 0, wDest, hDest, 8913094u);
        // The destination-sized inverse mask is scaled back onto the source rectangle before the
        // AND, so the two line up.
        StretchBlt(hdcBitmap, xSrc, ySrc, wSrc, hSrc, hdcImage, 0, 0, wDest, hDest, 8913094u);
        // The blacked-out source is scaled to the destination size as it is ORed into the
        // composite.
        StretchBlt(hdcOld, 0, 0, wDest, hDest, hdcBitmap, xSrc, ySrc, wSrc, hSrc, 15597702u);
        StretchBlt(hdc, xDest, yDest, wDest, hDest, hdcOld, 0, 0, wDest, hDest, 13369376u);
        // Restores the source at its own size from the backup taken in the first step.
        StretchBlt(hdcBitmap, xSrc, ySrc, wSrc, hSrc, hdcMem, 0, 0, wSrc, hSrc, 13369376u);

        DeleteObject(SelectObject(hdcImage, hbmImageOld));
        DeleteObject(SelectObject(hdcTrans, hbmTransOld));
        DeleteObject(SelectObject(hdcOld, hbmOld));
        DeleteObject(SelectObject(hdcMem, hbmMemOld));
        DeleteDC(hdcOld);
        DeleteDC(hdcImage);
        DeleteDC(hdcTrans);
        DeleteDC(hdcMem);
    }

    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void ReleaseFirstGcHandle(PinnedHandle* b)
    {
        // The first int of the holder is a GCHandle stored as a 32-bit value. It is widened to an
        // IntPtr and turned back into a GCHandle, which must still be allocated. The handle is
        // then freed and the field zeroed to mark it as released.
        nint pointer = new IntPtr(*(int*)b);
        System.Runtime.InteropServices.GCHandle handle = (GCHandle)pointer;
        handle.Free();
        *(int*)b = 0;
    }
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void ReleaseSecondGcHandle(PinnedHandleAlt* b)
    {
        // Releases the handle the same way as ReleaseFirstGcHandle, for a PinnedHandleAlt holder.
        nint pointer = new IntPtr(*(int*)b);
        System.Runtime.InteropServices.GCHandle handle = (GCHandle)pointer;
        handle.Free();
        *(int*)b = 0;
    }
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void ReleaseDesignerHeaderHandle(DesignerHeaderHandle* b)
    {
        // Releases the handle the same way as ReleaseFirstGcHandle, for a DesignerHeaderHandle
        // holder.
        nint pointer = new IntPtr(*(int*)b);
        System.Runtime.InteropServices.GCHandle handle = (GCHandle)pointer;
        handle.Free();
        *(int*)b = 0;
    }

    /// <summary>
    /// Both free the 4-byte proxy whose address the matching Allocate method stored in the first
    /// word of b.
    /// </summary>
    internal static unsafe void FreeVectorStorage(VectorProxy* b) { delete(*(int*)b); }
    internal static unsafe void FreeVectorStorageConst(VectorProxyConst* b) { delete(*(int*)b); }

    /// <summary>
    /// Allocates a 4-byte proxy, writes b's address into it, and stores the proxy's address in b's
    /// first word, so owner and proxy point at each other. If OperatorNew returns null, b's first
    /// word becomes 0.
    /// </summary>
    internal static unsafe VectorProxy* AllocateVectorCont(VectorProxy* b, IteratorBaseA* _Al)
    {
        void* memory = OperatorNew(4);
        std._Aux_cont* proxy;
        bool constructed = false;
        try
        {
            // A null allocation leaves proxy null instead of writing through it.
            if (memory != null)
            {
                *(int*)memory = (int)(nint)b;
                proxy = (std._Aux_cont*)memory;
            }
            else
            {
                proxy = null;
            }
            constructed = true;
        }
        finally
        {
            // constructed is set only after the body completes, so the cleanup runs only if an
            // exception left early.
            if (!constructed)
            {
                delete(memory, memory);
            }
        }
        *(int*)b = (int)(nint)proxy;
        return b;
    }
    /// <summary>
    /// Sets up the proxy the same way as AllocateVectorCont, for the const proxy.
    /// </summary>
    internal static unsafe VectorProxyConst* AllocateVectorContConst(VectorProxyConst* b, IteratorBaseB* _Al)
    {
        void* memory = OperatorNew(4);
        std._Aux_cont* proxy;
        bool constructed = false;
        try
        {
            if (memory != null)
            {
                *(int*)memory = (int)(nint)b;
                proxy = (std._Aux_cont*)memory;
            }
            else
            {
                proxy = null;
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete(memory, memory);
            }
        }
        *(int*)b = (int)(nint)proxy;
        return b;
    }

    internal static unsafe void FreeMapNode(MapNodeAllocator* b, MapTree._Node* _Ptr, uint __unnamed001) { delete((void*)_Ptr); }
    internal static unsafe void FreeSetNode(SetNodeAllocator* b, SetTree._Node* _Ptr, uint __unnamed001) { delete((void*)_Ptr); }

    /// <summary>
    /// These app hooks have empty bodies, and IsMainWindowHandled returns 0 for whatever window it
    /// is given.
    /// </summary>
    internal static unsafe void OnBeforeAppExit(CWinAppEx* b) { }
    internal static unsafe void OnAfterAppLoad(CWinAppEx* b) { }
    internal static unsafe void OnPreAppSave(CWinAppEx* b) { }
    internal static unsafe void OnPostAppLoad(CWinAppEx* b) { }
    internal static unsafe int IsMainWindowHandled(CWinAppEx* b, CWnd* i) { return 0; }

    /// <summary>
    /// Two-argument delete with an empty body; the allocators' exception paths call it.
    /// </summary>
    internal static unsafe void delete(void* b, void* i) { }

    /// <summary>
    /// Returns the 90-byte entry at index * 90 from the start of b, or null when the index is
    /// negative or not below the count at +23040. For index 2, the entry starts at b + 180.
    /// </summary>
    internal static unsafe DhfAxisInfo* GetAxisInfo(CDhfData* b, int index)
    {
        if (index >= 0 && index < *(int*)((nint)b + 23040))
        {
            return (DhfAxisInfo*)(index * 90 + (nint)b);
        }
        return null;
    }

    internal static unsafe void OnTimeLineReset(CTimeLine2Wnd* b) { }
    internal static unsafe void DoDataExchange(CdrsMotionEditorDlg* b, CDataExchange* pDX) { }
    /// <summary>
    /// Each window class's message map comes from GetClassMessageMap, given that class's own static
    /// slot.
    /// </summary>
    internal static unsafe AFX_MSGMAP* GetMessageMap(CdrsMotionEditorDlg* b) { return MotionEditorDlgGetThisMessageMap(); }
    private static nint motionEditorDlgMessageMap;
    internal static unsafe AFX_MSGMAP* MotionEditorDlgGetThisMessageMap() { return GetClassMessageMap(ref motionEditorDlgMessageMap); }
    /// <summary>
    /// The dialog's icon handle is read directly from +324.
    /// </summary>
    internal static unsafe HICON__* GetDialogIcon(CdrsMotionEditorDlg* b) { return (HICON__*)*(int*)((nint)b + 324); }
    /// <summary>
    /// The skin dialog handles the new size first, and then RecalcLayout updates both timelines and
    /// repaints.
    /// </summary>
    internal static unsafe void OnSize(CdrsMotionEditorDlg* b, uint nType, int cx, int cy) { CSkinDialog_OnSize((CSkinDialog*)b, nType, cx, cy); RecalcLayout(b); }
    /// <summary>
    /// The timelines recompute their layout, and the dialog is repainted with its children.
    /// </summary>
    internal static unsafe void RecalcLayout(CdrsMotionEditorDlg* b)
    {
        // Both timelines are updated before a single invalidate of the whole dialog.
        UpdateTimeLineLayout((CTimeLineWnd*)((nint)b + 6184));
        UpdateTimeLineLayout((CTimeLineWnd*)((nint)b + 7856));
        InvalidateWindow((CWnd*)b, 1);
    }
    /// <summary>
    /// A nonzero result tells Windows the background is already erased, so no default erase happens
    /// before painting.
    /// </summary>
    internal static unsafe int OnEraseBkgnd(CdrsMotionEditorDlg* b, CDC* pDC) { return 1; }
    /// <summary>
    /// Posts WM_CLOSE (16) to the dialog's own HWND. PostMessageW returns before the close is
    /// handled, so a caller inside a message handler is not re-entered.
    /// </summary>
    internal static unsafe void RequestClose(CdrsMotionEditorDlg* b) { PostMessageW(*(int*)((nint)b + 32), 16u, 0u, 0); }

    /// <summary>
    /// Sets the field at +100 of both timelines to 3 and calls ApplyTimeLineZoom after each write.
    /// CycleTimeLineMode steps this same field through 0 to 5.
    /// </summary>
    internal static unsafe void SetTimeLinesStateThree(CdrsMotionEditorDlg* b)
    {
        var timeLine = (CTimeLineWnd*)((nint)b + 6184);
        *(int*)((nint)timeLine + 100) = 3;
        ApplyTimeLineZoom(timeLine);
        var timeLine2 = (CTimeLineWnd*)((nint)b + 7856);
        *(int*)((nint)timeLine2 + 100) = 3;
        ApplyTimeLineZoom(timeLine2);
    }

    /// <summary>
    /// Works like SetTimeLinesStateThree, with value 2.
    /// </summary>
    internal static unsafe void SetTimeLinesStateTwo(CdrsMotionEditorDlg* b)
    {
        var timeLine = (CTimeLineWnd*)((nint)b + 6184);
        *(int*)((nint)timeLine + 100) = 2;
        ApplyTimeLineZoom(timeLine);
        var timeLine2 = (CTimeLineWnd*)((nint)b + 7856);
        *(int*)((nint)timeLine2 + 100) = 2;
        ApplyTimeLineZoom(timeLine2);
    }

    /// <summary>
    /// Works like SetTimeLinesStateThree, with value 1.
    /// </summary>
    internal static unsafe void SetTimeLinesStateOne(CdrsMotionEditorDlg* b)
    {
        var timeLine = (CTimeLineWnd*)((nint)b + 6184);
        *(int*)((nint)timeLine + 100) = 1;
        ApplyTimeLineZoom(timeLine);
        var timeLine2 = (CTimeLineWnd*)((nint)b + 7856);
        *(int*)((nint)timeLine2 + 100) = 1;
        ApplyTimeLineZoom(timeLine2);
    }

    /// <summary>
    /// The select, refresh, clear and redraw methods act only on the first timeline, at +6184.
    /// </summary>
    internal static unsafe void SelectPrevTimeLine(CdrsMotionEditorDlg* b) { StepTimeLineBack((CTimeLineWnd*)((nint)b + 6184)); }
    internal static unsafe void SelectNextTimeLine(CdrsMotionEditorDlg* b) { StepTimeLineForward((CTimeLineWnd*)((nint)b + 6184)); }
    internal static unsafe void RefreshTimeLine(CdrsMotionEditorDlg* b) { UpdateTimeLineLayout((CTimeLineWnd*)((nint)b + 6184)); }

    /// <summary>
    /// The layout is recomputed before the redraw, so the repaint uses the new layout.
    /// </summary>
    internal static unsafe void RefreshAndRedrawTimeLine(CdrsMotionEditorDlg* b)
    {
        var timeLine = (CTimeLineWnd*)((nint)b + 6184);
        UpdateTimeLineLayout(timeLine);
        InvalidateTimeLine(timeLine);
    }

    internal static unsafe void ClearTimeLine(CdrsMotionEditorDlg* b) { ScrollTimeLineToStart((CTimeLineWnd*)((nint)b + 6184)); }
    internal static unsafe void RedrawTimeLine(CdrsMotionEditorDlg* b) { InvalidateTimeLine((CTimeLineWnd*)((nint)b + 6184)); }
    /// <summary>
    /// Empty playback notifications.
    /// </summary>
    internal static unsafe void OnPlaybackStopped(CdrsMotionEditorDlg* b) { }
    internal static unsafe void OnPlaybackPaused(CdrsMotionEditorDlg* b) { }

    /// <summary>
    /// Each render window keeps a ring of 50 entries with indices at +10284 and +10288. The count
    /// wraps, for example 3 and 48 give 3 - 48 + 50 = 5. RedoViewState is called only when that count exceeds
    /// the value at +10280 by more than one.
    /// </summary>
    internal static unsafe void FlushRenderQueues(CdrsMotionEditorDlg* b)
    {
        var mainWnd = (CRenderWnd*)((nint)b + 9628);
        var head = *(int*)((nint)mainWnd + 10284);
        var tail = *(int*)((nint)mainWnd + 10288);
        // Without wrapping, head 10 and tail 4 give 6 entries.
        var pending = (head >= tail) ? (head - tail) : (head - tail + 50);
        // With 4 at +10280 and 6 pending, 6 - 4 - 1 = 1 > 0, so RedoViewState runs; with 5 pending
        // the result is 0 and it does not run.
        if (pending - *(int*)((nint)mainWnd + 10280) - 1 > 0)
        {
            RedoViewState(mainWnd);
        }
        // The three slots at +270240, +270244 and +270248 each hold an owner address or 0. Each
        // owner's render window sits at owner + 324, and empty slots are skipped.
        var slot = (int*)((nint)b + 270240);
        for (var n = 0; n < 3; n++)
        {
            var owner = (uint)slot[n];
            if (owner != 0u)
            {
                var wnd = (CRenderWnd*)(owner + 324u);
                head = *(int*)((nint)wnd + 10284);
                tail = *(int*)((nint)wnd + 10288);
                pending = (head >= tail) ? (head - tail) : (head - tail + 50);
                if (pending - *(int*)((nint)wnd + 10280) - 1 > 0)
                {
                    RedoViewState(wnd);
                }
            }
        }
    }

    internal static unsafe void ResetAllRenderWindows(CdrsMotionEditorDlg* b)
    {
        // The main render window is reset first, then the render window at +324 of each non-empty
        // owner slot.
        ResetViewHistory((CRenderWnd*)((nint)b + 9628));
        for (nint i = 0; i != 3; i++)
        {
            var owner = *(int*)((nint)b + 270240);
            if (owner != 0)
            {
                ResetViewHistory((CRenderWnd*)(nint)(owner + 324));
            }
            // b is moved forward by 4 on each pass, so the fixed offset +270240 reads the slots at
            // +270240, +270244 and +270248 in turn; b is not used after the loop.
            b = (CdrsMotionEditorDlg*)((nint)b + 4);
        }
    }

    /// <summary>
    /// Both methods here act only on the main render window at +9628.
    /// </summary>
    internal static unsafe void ClearRenderWindow(CdrsMotionEditorDlg* b) { ClearRenderSelection((CRenderWnd*)((nint)b + 9628)); }
    internal static unsafe void ResetMainRenderWindow(CdrsMotionEditorDlg* b) { ResetViewHistory((CRenderWnd*)((nint)b + 9628)); }
    /// <summary>
    /// UpdateLayout and DoUpdateLayout both end in RecalcLayout.
    /// </summary>
    internal static unsafe void UpdateLayout(CdrsMotionEditorDlg* b) { DoUpdateLayout(b); }
    internal static unsafe void DoUpdateLayout(CdrsMotionEditorDlg* b) { RecalcLayout(b); }
    internal static unsafe void OnPreCreateHook(CdrsMotionEditorDlg* b) { }

    /// <summary>
    /// Both timelines step their mode through 0 to 5 and wrap, so 5 becomes 0. Each is redrawn with
    /// ApplyTimeLineZoom after its change.
    /// </summary>
    internal static unsafe void CycleTimeLineMode(CdrsMotionEditorDlg* b)
    {
        // C#'s % keeps the sign of the left operand, so the result stays in 0 to 5 only for a
        // starting value of -1 or more; for example, 4 becomes 5.
        var timeLine = (CTimeLineWnd*)((nint)b + 6184);
        *(int*)((nint)timeLine + 100) = unchecked(*(int*)((nint)timeLine + 100) + 1) % 6;
        ApplyTimeLineZoom(timeLine);
        var timeLine2 = (CTimeLineWnd*)((nint)b + 7856);
        *(int*)((nint)timeLine2 + 100) = unchecked(*(int*)((nint)timeLine2 + 100) + 1) % 6;
        ApplyTimeLineZoom(timeLine2);
    }

    /// <summary>
    /// The command is sent again to the dialog itself as WM_COMMAND with the whole wParam. lParam
    /// is dropped, and 0 is returned whatever the command did.
    /// </summary>
    internal static unsafe int OnCommandHandler(CdrsMotionEditorDlg* b, uint wParam, int lParam)
    {
        SendCommandToSelf(b, (int)wParam);
        return 0;
    }
    /// <summary>
    /// Whatever the message carries, only the main render window's state is updated.
    /// </summary>
    internal static unsafe int OnCommandUpdate(CdrsMotionEditorDlg* b, uint wParam, int lParam)
    {
        UpdateMainRenderState(b);
        return 0;
    }
    /// <summary>
    /// The id in wParam is handled as the command that it names.
    /// </summary>
    internal static unsafe void SendCommandToSelf(CdrsMotionEditorDlg* b, int nID) { SendMessageW(*(int*)((nint)b + 32), 273u, (uint)nID, 0); }
    /// <summary>
    /// The undo and redo states of the main render window are brought up to date.
    /// </summary>
    internal static unsafe void UpdateMainRenderState(CdrsMotionEditorDlg* b) { UpdateScrollState((CRenderWnd*)((nint)b + 9628)); }
    internal static unsafe int OnHelpInfo(CdrsMotionEditorDlg* b, tagHELPINFO* pHelpInfo) { return 0; }
    internal static unsafe void OnMenuSelect(CdrsMotionEditorDlg* b, uint dwData, uint nCmd) { }

    /// <summary>
    /// The HWND at +270284 belongs to the window object at +270252 (its +32), so visibility is
    /// checked and changed on the same window; 5 is SW_SHOW.
    /// </summary>
    internal static unsafe void ShowIfHidden(CdrsMotionEditorDlg* b)
    {
        if (IsWindowVisible(*(int*)((nint)b + 270284)) == 0)
        {
            CWnd_ShowWindow((CWnd*)((nint)b + 270252), 5);
        }
    }
    /// <summary>
    /// Once the skin base creation succeeds, DragAcceptFiles lets files be dropped on the dialog.
    /// On -1 the failure is passed on and the call is skipped.
    /// </summary>
    internal static unsafe int OnCreate(CdrsMotionEditorDlg* b, tagCREATESTRUCTW* lpCreateStruct)
    {
        if (CSkinDialog_OnCreate((CSkinDialog*)b, lpCreateStruct) == -1) { return -1; }
        DragAcceptFiles(*(int*)((nint)b + 32), 1);
        return 0;
    }

    /// <summary>
    /// Empty message hooks.
    /// </summary>
    internal static unsafe void OnDestroyHook(CdrsMotionEditorDlg* b) { }
    internal static unsafe void OnTimerHook(CdrsMotionEditorDlg* b) { }
    internal static unsafe void OnHScrollHook(CdrsMotionEditorDlg* b) { }
    internal static unsafe void OnVScrollHook(CdrsMotionEditorDlg* b) { }
    internal static unsafe void OnMouseMoveHook(CdrsMotionEditorDlg* b) { }
    internal static unsafe void OnLButtonUpHook(CdrsMotionEditorDlg* b) { }
    internal static unsafe void OnLButtonDownHook(CdrsMotionEditorDlg* b) { }
    internal static unsafe void OnKeyDownHook(CdrsMotionEditorDlg* b) { }
    internal static unsafe void OnSetFocusHook(CdrsMotionEditorDlg* b) { }
    internal static unsafe void OnKillFocusHook(CdrsMotionEditorDlg* b) { }
    internal static unsafe void OnActivateHook(CdrsMotionEditorDlg* b) { }

    /// <summary>
    /// Copies the int at +20 of b into +4 of i, and b's first int into i's first int, then returns
    /// i.
    /// </summary>
    internal static unsafe IteratorBaseIter* CopyIteratorPosition(IteratorBase* b, IteratorBaseIter* i)
    {
        *(uint*)((nint)i + 4) = *(uint*)((nint)b + 20);
        *(int*)i = *(int*)b;
        return i;
    }

    /// <summary>
    /// Reads the unsigned value at +24.
    /// </summary>
    internal static unsafe uint GetIteratorSize(IteratorBase* b) { return *(uint*)((nint)b + 24); }

    /// <summary>
    /// Frees the buffer at +0 and zeroes the pointer, so a later ClearQueue or InitQueue sees 0 and
    /// does not free it again; then both size fields are zeroed.
    /// </summary>
    internal static unsafe void ClearQueue(CirQueue* b)
    {
        var buffer = (uint)*(int*)b;
        if (buffer != 0)
        {
            free(buffer);
            *(int*)b = 0;
        }
        *(int*)((nint)b + 8) = 0;
        *(int*)((nint)b + 4) = 0;
    }

    /// <summary>
    /// Any earlier buffer is freed first, so calling this again does not leak. If malloc returns null,
    /// the function returns 0 with both sizes already zeroed.
    /// </summary>
    internal static unsafe int InitQueue(CirQueue* b, int nBufferSize)
    {
        var buffer = (uint)*(int*)b;
        if (buffer != 0)
        {
            free(buffer);
            *(int*)b = 0;
        }
        *(int*)((nint)b + 8) = 0;
        *(int*)((nint)b + 4) = 0;
        // The new pointer is stored before the null test, so after a failure the buffer field is 0
        // and TryReserveSpace returns 0 at once.
        var newBuffer = malloc((uint)nBufferSize);
        *(int*)b = (int)newBuffer;
        if (newBuffer == null)
        {
            return 0;
        }
        *(int*)((nint)b + 8) = nBufferSize;
        *(int*)((nint)b + 4) = nBufferSize;
        return 1;
    }

    /// <summary>
    /// The field at +8 is the wrap length, +12 the end and +16 the start. The free span runs from
    /// start to end and wraps at that length. If the span holds length bytes, start moves forward
    /// modulo the length and 1 is returned; otherwise nothing changes. Example: length 100, start
    /// 90 and end 20 give 10 + 20 = 30, and reserving 15 sets start to 105 % 100 = 5.
    /// </summary>
    internal static unsafe int TryReserveSpace(CirQueue* b, int length)
    {
        // With no buffer there is nothing to reserve.
        if (*(int*)b == 0) { return 0; }
        var end = *(int*)((nint)b + 12);
        var start = *(int*)((nint)b + 16);
        // When end equals start the span is 0, so only a request of 0 or less succeeds.
        var available = (end >= start) ? (end - start) : ((*(int*)((nint)b + 8) - start) + end);
        if (available >= length)
        {
            *(int*)((nint)b + 16) = unchecked((start + length) % *(int*)((nint)b + 8));
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// Computes the same span as TryReserveSpace but skips the buffer check; start 40 and end 70
    /// give 30.
    /// </summary>
    internal static unsafe int GetAvailableBytes(CirQueue* b)
    {
        return (*(int*)((nint)b + 12) >= *(int*)((nint)b + 16))
            ? (*(int*)((nint)b + 12) - *(int*)((nint)b + 16))
            : ((*(int*)((nint)b + 8) - *(int*)((nint)b + 16)) + *(int*)((nint)b + 12));
    }

    /// <summary>
    /// Frees the proxy that AllocateListHolder stored in the first word.
    /// </summary>
    internal static unsafe void FreeListHolder(ListHolder* b) { delete(*(int*)b); }

    /// <summary>
    /// Sets up the proxy the same way as AllocateVectorCont: a 4-byte block holds b's address, and
    /// that block's address goes into b's first word, or 0 if the allocation returned null.
    /// </summary>
    internal static unsafe ListHolder* AllocateListHolder(ListHolder* b, TraitsTag* _Al)
    {
        void* memory = OperatorNew(4);
        std._Aux_cont* proxy;
        bool constructed = false;
        try
        {
            if (memory != null)
            {
                *(int*)memory = (int)(nint)b;
                proxy = (std._Aux_cont*)memory;
            }
            else
            {
                proxy = null;
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete(memory, memory);
            }
        }
        *(int*)b = (int)(nint)proxy;
        return b;
    }

    internal static unsafe void FreeListNode(ListNodeAllocator* b, ListNodeHolder._Node* _Ptr, uint __unnamed001) { delete((void*)_Ptr); }
    internal static unsafe CRuntimeClass* Progress2DlgGetBaseClass() { return CDialog_GetThisClass(); }

    /// <summary>
    /// Control 1064 is bound twice: its text to the CStringW at +120 and the control itself to the
    /// CWnd at +212. The text of 1060 goes to +116, and control 1065 to the CWnd at +124.
    /// </summary>
    internal static unsafe void DoDataExchange(CdrsProgress2Dlg* b, CDataExchange* pDX)
    {
        DDX_Text(pDX, 1060, (CStringW*)((nint)b + 116));
        DDX_Text(pDX, 1064, (CStringW*)((nint)b + 120));
        DDX_Control(pDX, 1065, (CWnd*)((nint)b + 124));
        DDX_Control(pDX, 1064, (CWnd*)((nint)b + 212));
    }
    internal static unsafe int OnInitDialog(CdrsProgress2Dlg* b)
    {
        CDialog_OnInitDialog((CDialog*)b);
        // The CWnd bound to control 1065 sits at +124, so its HWND is at +156. Message 1025
        // carries 0 in the low word of lParam and the low 16 bits of the value at +208 in the high
        // word; 500 at +208 gives 500 << 16 = 32768000.
        SendMessageW(*(int*)((nint)b + 156), 1025u, 0u, (int)(ushort)*(int*)((nint)b + 208) << 16);
        // Returning 1 lets the system set the default focus.
        return 1;
    }
    /// <summary>
    /// For a WM_KEYDOWN (256) of Esc (27) or Enter (13), the function returns 0 and never calls
    /// CDialog_PreTranslateMessage. Other messages go through CDialog_PreTranslateMessage as usual.
    /// </summary>
    internal static unsafe int PreTranslateMessage(CdrsProgress2Dlg* b, tagMSG* pMsg)
    {
        if (*(int*)((nint)pMsg + 4) == 256)
        {
            var key = (uint)*(int*)((nint)pMsg + 8);
            // Because the base handler is skipped, these keys never reach the dialog-manager
            // handling that would turn them into OK or Cancel.
            if (key == 27 || key == 13) { return 0; }
        }
        return CDialog_PreTranslateMessage((CDialog*)b, pMsg);
    }
    /// <summary>
    /// Sends message 1026 to the same control as OnInitDialog, with pos in wParam.
    /// </summary>
    internal static unsafe void SetProgressPosition(CdrsProgress2Dlg* b, int pos) { SendMessageW(*(int*)((nint)b + 156), 1026u, (uint)pos, 0); }
    internal static unsafe CRuntimeClass* ProgressDlgGetBaseClass() { return CDialog_GetThisClass(); }
    internal static unsafe void DoDataExchange(CdrsProgressDlg* b, CDataExchange* pDX) { DDX_Text(pDX, 1060, (CStringW*)((nint)b + 116)); }
    internal static unsafe CRuntimeClass* ServoWndGetBaseClass() { return CWnd_GetThisClass(); }
    internal static unsafe AFX_MSGMAP* GetMessageMap(CdrsServoWnd* b) { return ServoWndGetThisMessageMap(); }
    private static nint servoWndMessageMap;
    internal static unsafe AFX_MSGMAP* ServoWndGetThisMessageMap() { return GetClassMessageMap(ref servoWndMessageMap); }
    internal static unsafe CRuntimeClass* ToolGetBaseClass() { return CWnd_GetThisClass(); }
    internal static unsafe AFX_MSGMAP* GetMessageMap(CdrsTool* b) { return ToolGetThisMessageMap(); }
    private static nint toolMessageMap;
    internal static unsafe AFX_MSGMAP* ToolGetThisMessageMap() { return GetClassMessageMap(ref toolMessageMap); }

    /// <summary>
    /// Only the low word of wParam, the command ID, is compared. Whether or not an ID matched, the
    /// message still reaches the base handler CDialog_OnCommand, and its result is returned.
    /// </summary>
    internal static unsafe int OnCommand(CdrsTool* b, uint wParam, int lParam)
    {
        // The cast keeps the low 16 bits, so a wParam of 0x00012390 gives 0x2390, which is 9104.
        var commandId = (ushort)wParam;
        // IDs 9100 to 9120, except 9110, each send one notification to the parent. Any other ID
        // only reaches the base handler.
        if (9100 == commandId)
        {
            // 9100 is handled inline with high word 0xE101, the same way the ToolCommand methods
            // build theirs.
            var parent = CWnd_FromHandle(GetParent(*(int*)((nint)b + 32)));
            var command = (ushort)CWnd_GetDlgCtrlID((CWnd*)b) | 0xE1010000u;
            SendMessageW(*(int*)((nint)parent + 32), 273u, command, 0);
        }
        else if (9101 == commandId)
        {
            ToolCommandFirst(b);
        }
        else if (9102 == commandId)
        {
            ToolCommandSecond(b);
        }
        else if (9103 == commandId)
        {
            ToolCommandThird(b);
        }
        else if (9104 == commandId)
        {
            ToolCommandFourth(b);
        }
        else if (9105 == commandId)
        {
            ToolCommandFifth(b);
        }
        else if (9106 == commandId)
        {
            ToolCommandSixth(b);
        }
        else if (9107 == commandId)
        {
            ToolCommandSeventh(b);
        }
        else if (9108 == commandId)
        {
            ToolCommandEighth(b);
        }
        else if (9109 == commandId)
        {
            ToolCommandNinth(b);
        }
        else if (9111 == commandId)
        {
            ToolCommandTenth(b);
        }
        else if (9112 == commandId)
        {
            ToolCommandEleventh(b);
        }
        else if (9113 == commandId)
        {
            ToolCommandTwelfth(b);
        }
        else if (9114 == commandId)
        {
            ToolCommandThirteenth(b);
        }
        else if (9115 == commandId)
        {
            ToolCommandFourteenth(b);
        }
        else if (9116 == commandId)
        {
            ToolCommandFifteenth(b);
        }
        else if (9117 == commandId)
        {
            ToolCommandSixteenth(b);
        }
        else if (9118 == commandId)
        {
            ToolCommandSeventeenth(b);
        }
        else if (9119 == commandId)
        {
            ToolCommandEighteenth(b);
        }
        else if (9120 == commandId)
        {
            ToolCommandNineteenth(b);
        }
        return CDialog_OnCommand((CWnd*)b, wParam, lParam);
    }

    /// <summary>
    /// Each ToolCommand method sends WM_COMMAND to the parent with the tool's control ID in the low
    /// word and its own fixed code in the high word. For ID 5, ToolCommandFirst sends 0xE1030005.
    /// </summary>
    internal static unsafe void ToolCommandFirst(CdrsTool* b)
    {
        var parent = CWnd_FromHandle(GetParent(*(int*)((nint)b + 32)));
        var command = (ushort)CWnd_GetDlgCtrlID((CWnd*)b) | 0xE1030000u;
        SendMessageW(*(int*)((nint)parent + 32), 273u, command, 0);
    }
    internal static unsafe void ToolCommandSecond(CdrsTool* b)
    {
        var parent = CWnd_FromHandle(GetParent(*(int*)((nint)b + 32)));
        var command = (ushort)CWnd_GetDlgCtrlID((CWnd*)b) | 0x80350000u;
        SendMessageW(*(int*)((nint)parent + 32), 273u, command, 0);
    }
    internal static unsafe void ToolCommandThird(CdrsTool* b)
    {
        var parent = CWnd_FromHandle(GetParent(*(int*)((nint)b + 32)));
        var command = (ushort)CWnd_GetDlgCtrlID((CWnd*)b) | 0x80360000u;
        SendMessageW(*(int*)((nint)parent + 32), 273u, command, 0);
    }
    internal static unsafe void ToolCommandFourth(CdrsTool* b)
    {
        var parent = CWnd_FromHandle(GetParent(*(int*)((nint)b + 32)));
        var command = (ushort)CWnd_GetDlgCtrlID((CWnd*)b) | 0x803F0000u;
        SendMessageW(*(int*)((nint)parent + 32), 273u, command, 0);
    }
    internal static unsafe void ToolCommandFifth(CdrsTool* b)
    {
        var parent = CWnd_FromHandle(GetParent(*(int*)((nint)b + 32)));
        var command = (ushort)CWnd_GetDlgCtrlID((CWnd*)b) | 0x80400000u;
        SendMessageW(*(int*)((nint)parent + 32), 273u, command, 0);
    }
    internal static unsafe void ToolCommandSixth(CdrsTool* b)
    {
        var parent = CWnd_FromHandle(GetParent(*(int*)((nint)b + 32)));
        var command = (ushort)CWnd_GetDlgCtrlID((CWnd*)b) | 0x80410000u;
        SendMessageW(*(int*)((nint)parent + 32), 273u, command, 0);
    }
    internal static unsafe void ToolCommandSeventh(CdrsTool* b)
    {
        var parent = CWnd_FromHandle(GetParent(*(int*)((nint)b + 32)));
        var command = (ushort)CWnd_GetDlgCtrlID((CWnd*)b) | 0x80420000u;
        SendMessageW(*(int*)((nint)parent + 32), 273u, command, 0);
    }
    internal static unsafe void ToolCommandEighth(CdrsTool* b)
    {
        var parent = CWnd_FromHandle(GetParent(*(int*)((nint)b + 32)));
        var command = (ushort)CWnd_GetDlgCtrlID((CWnd*)b) | 0x80430000u;
        SendMessageW(*(int*)((nint)parent + 32), 273u, command, 0);
    }
    internal static unsafe void ToolCommandNinth(CdrsTool* b)
    {
        var parent = CWnd_FromHandle(GetParent(*(int*)((nint)b + 32)));
        var command = (ushort)CWnd_GetDlgCtrlID((CWnd*)b) | 0x80440000u;
        SendMessageW(*(int*)((nint)parent + 32), 273u, command, 0);
    }
    internal static unsafe void ToolCommandTenth(CdrsTool* b)
    {
        var parent = CWnd_FromHandle(GetParent(*(int*)((nint)b + 32)));
        var command = (ushort)CWnd_GetDlgCtrlID((CWnd*)b) | 0x80460000u;
        SendMessageW(*(int*)((nint)parent + 32), 273u, command, 0);
    }
    internal static unsafe void ToolCommandEleventh(CdrsTool* b)
    {
        var parent = CWnd_FromHandle(GetParent(*(int*)((nint)b + 32)));
        // From this method on, the high words run from 0x2398 to 0x23A0 in steps of one.
        var command = (ushort)CWnd_GetDlgCtrlID((CWnd*)b) | 0x23980000u;
        SendMessageW(*(int*)((nint)parent + 32), 273u, command, 0);
    }
    internal static unsafe void ToolCommandTwelfth(CdrsTool* b)
    {
        var parent = CWnd_FromHandle(GetParent(*(int*)((nint)b + 32)));
        var command = (ushort)CWnd_GetDlgCtrlID((CWnd*)b) | 0x23990000u;
        SendMessageW(*(int*)((nint)parent + 32), 273u, command, 0);
    }
    internal static unsafe void ToolCommandThirteenth(CdrsTool* b)
    {
        var parent = CWnd_FromHandle(GetParent(*(int*)((nint)b + 32)));
        var command = (ushort)CWnd_GetDlgCtrlID((CWnd*)b) | 0x239A0000u;
        SendMessageW(*(int*)((nint)parent + 32), 273u, command, 0);
    }
    internal static unsafe void ToolCommandFourteenth(CdrsTool* b)
    {
        var parent = CWnd_FromHandle(GetParent(*(int*)((nint)b + 32)));
        var command = (ushort)CWnd_GetDlgCtrlID((CWnd*)b) | 0x239B0000u;
        SendMessageW(*(int*)((nint)parent + 32), 273u, command, 0);
    }
    internal static unsafe void ToolCommandFifteenth(CdrsTool* b)
    {
        var parent = CWnd_FromHandle(GetParent(*(int*)((nint)b + 32)));
        var command = (ushort)CWnd_GetDlgCtrlID((CWnd*)b) | 0x239C0000u;
        SendMessageW(*(int*)((nint)parent + 32), 273u, command, 0);
    }
    internal static unsafe void ToolCommandSixteenth(CdrsTool* b)
    {
        var parent = CWnd_FromHandle(GetParent(*(int*)((nint)b + 32)));
        var command = (ushort)CWnd_GetDlgCtrlID((CWnd*)b) | 0x239D0000u;
        SendMessageW(*(int*)((nint)parent + 32), 273u, command, 0);
    }
    internal static unsafe void ToolCommandSeventeenth(CdrsTool* b)
    {
        var parent = CWnd_FromHandle(GetParent(*(int*)((nint)b + 32)));
        var command = (ushort)CWnd_GetDlgCtrlID((CWnd*)b) | 0x239E0000u;
        SendMessageW(*(int*)((nint)parent + 32), 273u, command, 0);
    }
    internal static unsafe void ToolCommandEighteenth(CdrsTool* b)
    {
        var parent = CWnd_FromHandle(GetParent(*(int*)((nint)b + 32)));
        var command = (ushort)CWnd_GetDlgCtrlID((CWnd*)b) | 0x239F0000u;
        SendMessageW(*(int*)((nint)parent + 32), 273u, command, 0);
    }
    internal static unsafe void ToolCommandNineteenth(CdrsTool* b)
    {
        var parent = CWnd_FromHandle(GetParent(*(int*)((nint)b + 32)));
        var command = (ushort)CWnd_GetDlgCtrlID((CWnd*)b) | 0x23A00000u;
        SendMessageW(*(int*)((nint)parent + 32), 273u, command, 0);
    }

    /// <summary>
    /// Default processing runs first, and then the whole tool is repainted after every size change.
    /// </summary>
    internal static unsafe void OnToolSize(CdrsTool* b, uint nType, int cx, int cy) { CWnd_Default((CWnd*)b); RepaintTool(b); }
    /// <summary>
    /// A null rectangle (0) invalidates the whole client area, and 1 asks for the background to be
    /// erased.
    /// </summary>
    internal static unsafe void RepaintTool(CdrsTool* b) { InvalidateRect(*(int*)((nint)b + 32), 0, 1); }
    internal static unsafe CRuntimeClass* VideoDlgGetBaseClass() { return CDialog_GetThisClass(); }
    internal static unsafe void DoDataExchange(CdrsVideoDlg* b, CDataExchange* pDX) { }
    internal static unsafe AFX_MSGMAP* GetMessageMap(CdrsVideoDlg* b) { return VideoDlgGetThisMessageMap(); }
    private static nint videoDlgMessageMap;
    internal static unsafe AFX_MSGMAP* VideoDlgGetThisMessageMap() { return GetClassMessageMap(ref videoDlgMessageMap); }

    internal static unsafe int OnCreate(CdrsVideoDlg* b, tagCREATESTRUCTW* lpCreateStruct)
    {
        if (CSkinDialog_OnCreate((CSkinDialog*)b, lpCreateStruct) == -1) { return -1; }
        // The video dialog is set to 320 by 240 at the origin and then centred; the last argument
        // 1 repaints it at once.
        CWnd_MoveWindow((CWnd*)b, 0, 0, 320, 240, 1);
        CWnd_CenterWindow((CWnd*)b, 0);
        return 0;
    }

    /// <summary>
    /// Two GDI objects at +116 and +124 are released before DetachVideoChild runs.
    /// </summary>
    internal static unsafe void OnDestroy(CdrsVideoDlg* b)
    {
        // The base OnDestroy runs before the objects are released.
        CWnd_OnDestroy((CWnd*)b);
        CGdiObject_DeleteObject((CGdiObject*)((nint)b + 124));
        CGdiObject_DeleteObject((CGdiObject*)((nint)b + 116));
        DetachVideoChild(b);
    }

    internal static unsafe void OnSize(CdrsVideoDlg* b, uint nType, int cx, int cy)
    {
        CSkinDialog_OnSize((CSkinDialog*)b, nType, cx, cy);
        // When a child is attached at +324, it is resized to the full new client area; the dialog
        // is then invalidated without erasing (0).
        var child = (uint)*(int*)((nint)b + 324);
        if (child != 0)
        {
            MoveVideoChild(child, 0, 0, cx, cy);
        }
        InvalidateRect(*(int*)((nint)b + 32), 0, 0);
    }

    internal static unsafe int OnWindowMessage(CdrsVideoDlg* b, uint message, uint wParam, int lParam)
    {
        // Message 32769 (WM_APP + 1) is forwarded to the attached child, then also passed to the
        // base window procedure, whose result is returned.
        if (message == 32769u)
        {
            var child = (uint)*(int*)((nint)b + 324);
            if (child != 0)
            {
                ForwardToVideoChild(child, wParam, lParam);
            }
        }
        return CWnd_WindowProc((CWnd*)b, message, wParam, lParam);
    }

    /// <summary>
    /// The child is detached before the default handling of the current message, so it no longer
    /// receives sizes or frame messages.
    /// </summary>
    internal static unsafe void CloseVideoDialog(CdrsVideoDlg* b) { DetachVideoChild(b); CWnd_Default((CWnd*)b); }
    /// <summary>
    /// The video child at +324 is hidden and let go, so no frame message or size reaches it again.
    /// </summary>
    internal static unsafe void DetachVideoChild(CdrsVideoDlg* b)
    {
        var child = (uint)*(int*)((nint)b + 324);
        if (child != 0)
        {
            CWnd_ShowWindow((CWnd*)child, 0);
            *(int*)((nint)b + 324) = 0;
        }
    }
    /// <summary>
    /// The frame message goes on to the child's window.
    /// </summary>
    internal static unsafe void ForwardToVideoChild(uint child, uint wParam, int lParam) { SendMessageW(*(int*)((nint)child + 32), 32769u, wParam, lParam); }
    /// <summary>
    /// The last argument 1 repaints the moved child.
    /// </summary>
    internal static unsafe void MoveVideoChild(uint child, int x, int y, int cx, int cy) { CWnd_MoveWindow((CWnd*)child, x, y, cx, cy, 1); }
    /// <summary>
    /// Returns 1 after the base init, which lets the system set the default focus.
    /// </summary>
    internal static unsafe int OnInitDialog(CdrsVideoDlg* b) { CDialog_OnInitDialog((CDialog*)b); return 1; }
    /// <summary>
    /// Computes (bx - ax)(cy - ay) - (by - ay)(cx - ax) in expanded form and returns its sign as 1,
    /// 0 or -1. With a (0,0), b (1,0) and c (0,1), only bx * cy = 1 remains, so the result is 1;
    /// collinear points give 0.
    /// </summary>
    internal static int CrossProductSign(int ax, int ay, int bx, int by, int cx, int cy)
    {
        var val = unchecked(((ax * by) - (ay * bx)) - (ax * cy) - (by * cx) + (ay * cx)) + (bx * cy);
        if (val > 0)
        {
            return 1;
        }
        // At this point val is not positive, so val >= 0 means val is exactly 0.
        if (val >= 0)
        {
            return 0;
        }
        return -1;
    }
}
