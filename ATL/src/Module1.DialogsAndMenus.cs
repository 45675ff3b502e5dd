internal partial class Module1 {
    /// <summary>
    /// Toggles two groups of child controls stored inside the dialog at fixed offsets. When bWifi
    /// is true, the controls at 988 and 1072 are hidden (show flag 0) and the four at 1324, 1408,
    /// 1492 and 1576 are shown (flag 1). When bWifi is false, each of the six controls gets the
    /// opposite flag. The six offsets are spaced by multiples of 84.
    /// </summary>
    internal static unsafe void UpdateWifiControls(CConfigDlg* dialog, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bWifi) {
        if (bWifi == true)
        {
            CWnd_ShowWindow((CWnd*)((nint)dialog + 988), 0);
            CWnd_ShowWindow((CWnd*)((nint)dialog + 1072), 0);
            CWnd_ShowWindow((CWnd*)((nint)dialog + 1324), 1);
            CWnd_ShowWindow((CWnd*)((nint)dialog + 1408), 1);
            CWnd_ShowWindow((CWnd*)((nint)dialog + 1492), 1);
            CWnd_ShowWindow((CWnd*)((nint)dialog + 1576), 1);
        }
        else
        {
            CWnd_ShowWindow((CWnd*)((nint)dialog + 988), 1);
            CWnd_ShowWindow((CWnd*)((nint)dialog + 1072), 1);
            CWnd_ShowWindow((CWnd*)((nint)dialog + 1324), 0);
            CWnd_ShowWindow((CWnd*)((nint)dialog + 1408), 0);
            CWnd_ShowWindow((CWnd*)((nint)dialog + 1492), 0);
            CWnd_ShowWindow((CWnd*)((nint)dialog + 1576), 0);
        }
        // The int at offset 32 is passed as the window handle in every Win32 call in this file. A
        // null rectangle invalidates the whole client area, and erase 1 makes the next paint clear
        // the background, so controls that were just hidden leave nothing behind.
        InvalidateRect(*(int*)((nint)dialog + 32), null, 1);
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool StringsEqual(char* psz1, ATL.CStringW* str2) {
        return CStringW_Compare(str2, psz1) == 0;
    }
    /// <summary>
    /// Each of the four Unwrap helpers reads the interface pointer held in the first field of its
    /// smart pointer. On null, it reports E_POINTER through _com_issue_error, which in the COM
    /// support library throws. A caller therefore gets back a pointer it can call through, not a
    /// null to test.
    /// </summary>
    internal static unsafe MSXML2.IXMLDOMNode* UnwrapXmlNode(XmlNodePtr* pointer) {
        MSXML2.IXMLDOMNode* node = *(MSXML2.IXMLDOMNode**)pointer;
        if (node == null)
        {
            _com_issue_error(-2147467261);
        }
        return node;
    }
    internal static unsafe MSXML2.IXMLDOMNodeList* UnwrapXmlNodeList(XmlNodeListPtr* pointer) {
        MSXML2.IXMLDOMNodeList* nodeList = *(MSXML2.IXMLDOMNodeList**)pointer;
        if (nodeList == null)
        {
            _com_issue_error(-2147467261);
        }
        return nodeList;
    }
    internal static unsafe MSXML2.IXMLDOMDocument* UnwrapXmlDocument(XmlDocumentPtr* pointer) {
        MSXML2.IXMLDOMDocument* document = *(MSXML2.IXMLDOMDocument**)pointer;
        if (document == null)
        {
            _com_issue_error(-2147467261);
        }
        return document;
    }
    internal static unsafe MSXML2.IXMLHTTPRequest* UnwrapXmlHttpRequest(XmlHttpRequestPtr* pointer) {
        MSXML2.IXMLHTTPRequest* request = *(MSXML2.IXMLHTTPRequest**)pointer;
        if (request == null)
        {
            _com_issue_error(-2147467261);
        }
        return request;
    }
    /// <summary>
    /// A null rectangle marks the whole client area. A nonzero bErase also marks the background for
    /// erasing before the next paint.
    /// </summary>
    internal static unsafe void InvalidateWindow(CWnd* window, int bErase) {
        InvalidateRect(*(int*)((nint)window + 32), null, bErase);
    }
    internal static unsafe CWnd* GetParentWindow(CWnd* window) {
        // The parent handle is wrapped as an MFC CWnd, so callers can use CWnd helpers on it.
        return CWnd_FromHandle(GetParent(*(int*)((nint)window + 32)));
    }
    internal static unsafe int SendWindowMessage(CWnd* window, uint message, uint wParam, int lParam) {
        return SendMessageW(*(int*)((nint)window + 32), message, wParam, lParam);
    }
    internal static unsafe int SelectComboItem(CComboBox* comboBox, int nSelect) {
        // Message 334 is CB_SETCURSEL. The index goes in wParam; an index of -1 clears the
        // selection. The result is the selected index, or CB_ERR when nSelect is out of range.
        return SendMessageW(*(int*)((nint)comboBox + 32), 334u, (uint)nSelect, 0);
    }
    /// <summary>
    /// Turns a RECT (left, top, right, bottom at offsets 0, 4, 8 and 12) into the position and size
    /// that MoveWindow takes. For example, {10, 20, 110, 70} becomes x 10, y 20, width 100, height
    /// 50.
    /// </summary>
    internal static unsafe void MoveWindowToRect(CWnd* window, tagRECT* lpRect, int bRepaint) {
        int left;
        int top = *(int*)((nint)lpRect + 4);
        left = *(int*)lpRect;
        CWnd_MoveWindow(window, left, top, *(int*)((nint)lpRect + 8) - left, *(int*)((nint)lpRect + 12) - top, bRepaint);
    }
    /// <summary>
    /// Writes the same four-int layout that MoveWindowToRect reads. It returns the same pointer, so
    /// the call can be used inline as an argument.
    /// </summary>
    internal static unsafe CRect* SetRectValues(CRect* rect, int left, int top, int right, int bottom) {
        *(int*)rect = left;
        *(int*)((nint)rect + 4) = top;
        *(int*)((nint)rect + 8) = right;
        *(int*)((nint)rect + 12) = bottom;
        return rect;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe _bstr_t* CopyBstr(_bstr_t* target, _bstr_t* source) {
        int data = *(int*)source;
        *(int*)target = data;
        // A null data pointer is shared as null, with no count to raise.
        if (data != 0)
        {
            InterlockedIncrement((int*)((nint)data + 8));
        }
        return target;
    }
    /// <summary>
    /// Builds a new 12-byte Data_t and stores it in target. Offset 0 holds the wide BSTR, offset 4
    /// the narrow text (starts as 0) and offset 8 the reference count (starts at 1). These are the
    /// three fields that ReleaseBstrData frees.
    /// </summary>
    internal static unsafe _bstr_t* AssignBstrFromString(_bstr_t* target, char* source) {
        _bstr_t.Data_t* allocated = (_bstr_t.Data_t*)OperatorNew(12u);
        bool constructed = false;
        _bstr_t.Data_t* data;
        try
        {
            if (allocated != null)
            {
                *(int*)((nint)allocated + 4) = 0;
                *(int*)((nint)allocated + 8) = 1;
                // SysAllocString copies the text, so the caller keeps ownership of source. A null
                // source gives a null BSTR, which is accepted.
                char* text = SysAllocString(source);
                *(char**)allocated = text;
                // Only a failed copy of a non-null source is an allocation error. It is reported
                // as E_OUTOFMEMORY.
                if (text == null && source != null)
                {
                    _com_issue_error(-2147024882);
                }
                data = allocated;
            }
            else
            {
                data = null;
            }
            // This flag is reached only when no error was raised above. The finally block can
            // therefore tell a throw from normal completion.
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                // On a throw, the half-built block is freed so it does not leak. Its BSTR field is
                // null in that case, so there is nothing else to free.
                OperatorDelete(allocated);
            }
        }
        *(_bstr_t.Data_t**)target = data;
        // When the allocation itself returned null, target is left holding null and E_OUTOFMEMORY
        // is reported.
        if (data == null)
        {
            _com_issue_error(-2147024882);
        }
        return target;
    }
    /// <summary>
    /// Unwraps the GDI+ wrapper objects into the flat-API handles that GdipDrawString takes. The
    /// brush handle sits at offset 4 of its wrapper; the font and format handles sit at offset 0. A
    /// null wrapper is passed on as a null handle.
    /// </summary>
    internal static unsafe Gdiplus.Status DrawGdiString(Gdiplus.Graphics* graphics, char* @string, int length, Gdiplus.Font* font, Gdiplus.RectF* layoutRect, Gdiplus.StringFormat* stringFormat, Gdiplus.Brush* brush) {
        Gdiplus.GpFont* nativeFont;
        Gdiplus.GpStringFormat* nativeFormat;
        Gdiplus.GpBrush* nativeBrush;
        if (brush != null)
        {
            nativeBrush = *(Gdiplus.GpBrush**)((nint)brush + 4);
        }
        else
        {
            nativeBrush = null;
        }
        if (stringFormat != null)
        {
            nativeFormat = *(Gdiplus.GpStringFormat**)stringFormat;
        }
        else
        {
            nativeFormat = null;
        }
        if (font != null)
        {
            nativeFont = *(Gdiplus.GpFont**)font;
        }
        else
        {
            nativeFont = null;
        }
        Gdiplus.Status status = GdipDrawString(*(Gdiplus.GpGraphics**)graphics, @string, length, nativeFont, layoutRect, nativeFormat, nativeBrush);
        // Only failures are written into the status field at offset 4 of the Graphics wrapper. A
        // later success does not reset it, so the field keeps the most recent failure.
        if (status != Gdiplus.Status.Ok)
        {
            *(int*)((nint)graphics + 4) = (int)status;
        }
        return status;
    }
    internal static unsafe void FreeGdiMemory(void* in_pVoid) {
        GdipFree(in_pVoid);
    }
    internal static unsafe void DeleteGdiStringFormat(Gdiplus.StringFormat* format) {
        // Each Delete helper frees only the native GDI+ object whose handle is held in the
        // wrapper's first field. The wrapper memory itself is left to its owner.
        GdipDeleteStringFormat(*(Gdiplus.GpStringFormat**)format);
    }
    internal static unsafe void DeleteGdiFont(Gdiplus.Font* font) {
        GdipDeleteFont(*(Gdiplus.GpFont**)font);
    }
    internal static unsafe void DeleteGdiFontFamily(Gdiplus.FontFamily* fontFamily) {
        GdipDeleteFontFamily(*(Gdiplus.GpFontFamily**)fontFamily);
    }
    internal static unsafe void DeleteGdiGraphics(Gdiplus.Graphics* graphics) {
        GdipDeleteGraphics(*(Gdiplus.GpGraphics**)graphics);
    }
    internal static unsafe void ClearVariant(_variant_t* variant) {
        // VariantClear releases whatever the variant holds (string, interface or array) and leaves
        // it empty.
        VariantClear((tagVARIANT*)variant);
    }
    /// <summary>
    /// The count at offset 8 is decremented before any null test, so data must not be null;
    /// ReleaseBstr checks this before calling. The text is freed only when the count reaches zero.
    /// For example, a count of 2 becomes 1 and nothing is freed.
    /// </summary>
    internal static unsafe uint ReleaseBstrData(_bstr_t.Data_t* data) {
        uint count = (uint)InterlockedDecrement((int*)((nint)data + 8));
        if (count == 0u && data != null)
        {
            char* wideText = *(char**)data;
            if (wideText != null)
            {
                // The wide text was allocated with SysAllocString, so it is freed with
                // SysFreeString. The narrow text below uses array delete, and the 12-byte block
                // uses plain delete.
                SysFreeString(wideText);
            }
            sbyte* narrowText = *(sbyte**)((nint)data + 4);
            if (narrowText != null)
            {
                OperatorDeleteArray(narrowText);
            }
            OperatorDelete(data);
        }
        return count;
    }
    /// <summary>
    /// Releases one share of the data, then zeroes the pointer. A second call on the same _bstr_t
    /// then does nothing.
    /// </summary>
    internal static unsafe void ReleaseBstr(_bstr_t* bstr) {
        _bstr_t.Data_t* data = *(_bstr_t.Data_t**)bstr;
        if (data != null)
        {
            ReleaseBstrData(data);
            *(int*)bstr = 0;
        }
    }
    internal static unsafe CRuntimeClass* GetDownloadDlgClass() {
        // Reports the CDialog runtime class; this dialog does not return a class of its own.
        return CDialog_GetThisClass();
    }
    internal static unsafe void DoDownloadDlgDataExchange(CDownloadDlg* dialog, CDataExchange* pDX) {
        // Binds the control IDs 1002 and 1003 to the control objects stored at offsets 124 and
        // 208. DDX_Control subclasses each child on the first exchange, so later exchanges find it
        // already attached.
        DDX_Control(pDX, 1002, (CWnd*)((nint)dialog + 124));
        DDX_Control(pDX, 1003, (CWnd*)((nint)dialog + 208));
    }
    internal static unsafe AFX_MSGMAP* GetDownloadDlgMessageMap(CDownloadDlg* dialog) {
        return CDownloadDlg_GetMessageMap();
    }
    /// <summary>
    /// Each window class in this file has its own static slot like this one. The slot is passed by
    /// reference to GetClassMessageMap.
    /// </summary>
    private static nint downloadDlgMessageMap;
    internal static unsafe AFX_MSGMAP* CDownloadDlg_GetMessageMap() {
        return GetClassMessageMap(ref downloadDlgMessageMap);
    }
    internal static unsafe void OnDownloadDlgSize(CDownloadDlg* dialog, uint nType, int cx, int cy) {
        // Default size handling runs first, and the repaint comes after the window has its new
        // size.
        CWnd_Default((CWnd*)dialog);
        CDownloadDlg_DragCenter(dialog);
    }
    internal static unsafe void CDownloadDlg_DragCenter(CDownloadDlg* dialog) {
        // The dialog is repainted with erase at its new size.
        InvalidateWindow((CWnd*)dialog, 1);
    }
    /// <summary>
    /// Acts only on wParam 0; any other wParam does nothing and returns 0. The int at offset 116 is
    /// the thread that StopDownloadThread kills, and clearing it here makes that later stop skip
    /// its wait and kill. The handle at offset 120 then gets EventModify 1 when lParam is 1, and 2
    /// for any other lParam. A zero handle is skipped.
    /// </summary>
    internal static unsafe int OnDownloadDlgCommand(CDownloadDlg* dialog, uint wParam, int lParam) {
        if (0u == wParam)
        {
            *(int*)((nint)dialog + 116) = 0;
            if (1 == lParam)
            {
                uint pulseHandle = (uint)(*(int*)((nint)dialog + 120));
                if (pulseHandle != 0u)
                {
                    EventModify(pulseHandle, 1);
                }
            }
            else
            {
                uint eventHandle = (uint)(*(int*)((nint)dialog + 120));
                if (eventHandle != 0u)
                {
                    EventModify(eventHandle, 2);
                }
            }
        }
        return 0;
    }
    /// <summary>
    /// Acts only when uMsg is 1. It then sends message 1127 (WM_USER + 103) back to hWnd, with
    /// wParam 1 and lpData as lParam. The result is 0 in every case.
    /// </summary>
    internal static unsafe int SendMessageToChildWindow(HWND__* hWnd, uint uMsg, int lParam, int lpData) {
        if (uMsg == 1u)
        {
            SendMessageW(hWnd, 1127u, 1u, lpData);
        }
        return 0;
    }
    internal static unsafe void StopDownloadThread(CDownloadDlg* dialog) {
        // The base destroy runs first, and the thread stop follows only when a thread is recorded
        // at offset 116.
        CWnd_OnDestroy((CWnd*)dialog);
        if (*(int*)((nint)dialog + 116) != 0)
        {
            *(sbyte*)((nint)dialog + 1424) = 1;
            Sleep(1000u);
            KillThread(*(int*)((nint)dialog + 116), 3000);
            *(int*)((nint)dialog + 116) = 0;
        }
    }
    internal static unsafe valvaLia.obroLio GetSocketFromHandle(SocketHandleRef* handleRef) {
        // The stored int is a GCHandle turned into an IntPtr. The cast back gives the managed
        // obroLio object, which must still be allocated, or the conversion fails.
        System.IntPtr pointer = new System.IntPtr(*(int*)handleRef);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)pointer;
        // A freed target gives null. A target of another type makes this cast throw
        // InvalidCastException.
        return (valvaLia.obroLio)handle.Target;
    }
    internal static unsafe CWinApp* AfxGetApp() {
        // Returns the application object pointer held in the second 4-byte field of the MFC module
        // state.
        return *(CWinApp**)((nint)AfxGetModuleState() + 4);
    }
    /// <summary>
    /// Loads the module lazily, and caches its handle at offset 4; the module name is stored at
    /// offset 12. An already loaded module is found with GetModuleHandleW, which does not raise its
    /// load count. Otherwise LoadLibraryW loads it, and the byte at 8 records whether that load
    /// succeeded.
    /// </summary>
    internal static unsafe HINSTANCE__* LoadWrappedModule(CDllIsolationWrapperBase* wrapper) {
        if (*(int*)((nint)wrapper + 4) == 0)
        {
            HINSTANCE__* loaded, existing;
            ATL.SimpleString* moduleName = (ATL.SimpleString*)((nint)wrapper + 12);
            existing = GetModuleHandleW(GetStringPointer(moduleName));
            *(HINSTANCE__**)((nint)wrapper + 4) = existing;
            // If both calls fail, the cached handle stays null, so the next call tries again.
            if (existing == null)
            {
                loaded = LoadLibraryW(GetStringPointer(moduleName));
                *(HINSTANCE__**)((nint)wrapper + 4) = loaded;
                *(sbyte*)((nint)wrapper + 8) = (sbyte)(loaded != null ? 1 : 0);
            }
        }
        return *(HINSTANCE__**)((nint)wrapper + 4);
    }
    internal static unsafe int ShowMessageBox(CWnd* window, char* lpszText, char* lpszCaption, uint nType) {
        return CWnd_MessageBoxW(window, lpszText, lpszCaption, nType);
    }
    /// <summary>
    /// Returns the CWnd::MessageBox result, which is the ID of the button the user pressed.
    /// </summary>
    internal static unsafe int GetListBoxCount(CListBox* listBox) {
        // Message 395 is LB_GETCOUNT. It returns the item count, or LB_ERR on failure.
        return SendMessageW(*(int*)((nint)listBox + 32), 395u, 0u, 0);
    }
    internal static unsafe CRuntimeClass* GetCdrs3dDlgClass() {
        // Like the other dialogs here, this one reports CDialog's runtime class.
        return CDialog_GetThisClass();
    }
    /// <summary>
    /// Binds no controls; the only child this dialog uses is created in OnCdrs3dDlgCreate.
    /// </summary>
    internal static unsafe void DoCdrs3dDlgDataExchange(Cdrs3dDlg* dialog, CDataExchange* pDX) {
    }
    internal static unsafe AFX_MSGMAP* GetCdrs3dDlgMessageMap(Cdrs3dDlg* dialog) {
        return Cdrs3dDlg_GetMessageMap();
    }
    private static nint cdrs3dDlgMessageMap;
    internal static unsafe AFX_MSGMAP* Cdrs3dDlg_GetMessageMap() {
        return GetClassMessageMap(ref cdrs3dDlgMessageMap);
    }
    /// <summary>
    /// Runs the skin dialog's sizing first. Then the render window at offset 324 is stretched to
    /// fill the new client area, cx by cy from 0,0, and repainted.
    /// </summary>
    internal static unsafe void OnCdrs3dDlgSize(Cdrs3dDlg* dialog, uint nType, int cx, int cy) {
        CSkinDialog_OnSize((CSkinDialog*)dialog, nType, cx, cy);
        CWnd* renderWindow = (CWnd*)((nint)dialog + 324);
        // The handle check skips the move while the render window has not been created yet.
        if (renderWindow != null && *(int*)((nint)renderWindow + 32) != 0)
        {
            CWnd_MoveWindow(renderWindow, 0, 0, cx, cy, 1);
        }
    }
    internal static unsafe int OnCdrs3dDlgCreate(Cdrs3dDlg* dialog, tagCREATESTRUCTW* lpCreateStruct) {
        // Returning -1 from create handling makes Windows stop creating the dialog, so the render
        // window is never built.
        if (CSkinDialog_OnCreate((CSkinDialog*)dialog, lpCreateStruct) == -1)
        {
            return -1;
        }
        // Creates the render window at 0,0 with size 400 by 400 and style 0x50000000 (WS_CHILD |
        // WS_VISIBLE), as a child of this dialog. The next size message resizes it to fill the
        // dialog. The last three values are passed as they stand. The result of the create is not
        // checked, and the method returns 0 either way.
        CRenderWnd_Create((CRenderWnd*)((nint)dialog + 324), 0, 0, 400, 400, 1342177280, (CWnd*)dialog, 100u, 426u, 227u);
        return 0;
    }
    internal static unsafe void OnCdrs3dDlgCleanup(Cdrs3dDlg* dialog) {
    }
    /// <summary>
    /// Default processing runs first, then a WM_COMMAND (273) goes to the parent. The dialog must
    /// have a parent, because its handle is read from the wrapper without a check.
    /// </summary>
    internal static unsafe void NotifyParentCommand(Cdrs3dDlg* dialog) {
        CWnd_Default((CWnd*)dialog);
        CWnd* parent = CWnd_FromHandle(GetParent(*(int*)((nint)dialog + 32)));
        // The low word is this dialog's control ID, and the high word is the low 16 bits of the
        // int at offset 63336. For example, ID 1005 (0x03ED) with a field value of 3 gives wParam
        // 0x000303ED.
        uint command = (ushort)CWnd_GetDlgCtrlID((CWnd*)dialog) | (uint)(ushort)(*(int*)((nint)dialog + 63336)) << 16;
        SendMessageW(*(int*)((nint)parent + 32), 273u, command, 0);
    }
    internal static unsafe CRuntimeClass* GetCdrs3DWndClass() {
        return CWnd_GetThisClass();
    }
    internal static unsafe AFX_MSGMAP* GetCdrs3DWndMessageMap(Cdrs3DWnd* window) {
        return Cdrs3DWnd_GetMessageMap();
    }
    private static nint cdrs3DWndMessageMap;
    internal static unsafe AFX_MSGMAP* Cdrs3DWnd_GetMessageMap() {
        return GetClassMessageMap(ref cdrs3DWndMessageMap);
    }
    /// <summary>
    /// The default create result decides: -1 aborts creation before the render window at offset 88
    /// is built. The render window uses the same position, size, style and parameters as in
    /// OnCdrs3dDlgCreate.
    /// </summary>
    internal static unsafe int OnCdrs3DWndCreate(Cdrs3DWnd* window, tagCREATESTRUCTW* lpCreateStruct) {
        if (CWnd_Default((CWnd*)window) == -1)
        {
            return -1;
        }
        CRenderWnd_Create((CRenderWnd*)((nint)window + 88), 0, 0, 400, 400, 1342177280, (CWnd*)window, 100u, 426u, 227u);
        return 0;
    }
    internal static unsafe void OnCdrs3DWndSize(Cdrs3DWnd* window, uint nType, int cx, int cy) {
        CWnd_Default((CWnd*)window);
        Cdrs3DWnd_drawBackGround(window);
    }
    internal static unsafe void Cdrs3DWnd_drawBackGround(Cdrs3DWnd* window) {
        // OnEraseBkgnd leaves the background to the paint, so the window is repainted with erase
        // at its new size.
        InvalidateWindow((CWnd*)window, 1);
    }
    /// <summary>
    /// A nonzero result reports the background as erased, so Windows never paints the default
    /// background here.
    /// </summary>
    internal static unsafe int OnCdrs3DWndEraseBkgnd(Cdrs3DWnd* window, CDC* pDC) {
        return 1;
    }
    /// <summary>
    /// Reads the device-context handle from offset 4 of the CDC wrapper; a null CDC gives a null
    /// handle.
    /// </summary>
    internal static unsafe HDC__* GetDcHandle(CDC* deviceContext) {
        HDC__* handle;
        if (deviceContext == null)
        {
            handle = null;
        }
        else
        {
            handle = *(HDC__**)((nint)deviceContext + 4);
        }
        return handle;
    }
    internal static unsafe CRuntimeClass* GetConfigDlgClass() {
        return CDialog_GetThisClass();
    }
    internal static unsafe void DoConfigDlgDataExchange(CdrsConfigDlg* dialog, CDataExchange* pDX) {
    }
    /// <summary>
    /// Catches notification code 102 from the child control stored at offset 324. The low word of
    /// wParam must equal that child's ID, and the high word must be 102. For example, child 1010
    /// sends wParam 0x006603F2.
    /// </summary>
    internal static unsafe int OnConfigDlgCommand(CdrsConfigDlg* dialog, uint wParam, int lParam) {
        if (CWnd_GetDlgCtrlID((CWnd*)((nint)dialog + 324)) == (ushort)wParam && 102 == (ushort)(wParam >> 16))
        {
            CdrsConfigDlg_OnMsg(dialog);
        }
        // Every command, caught or not, still goes through normal CDialog command handling.
        return CDialog_OnCommand((CWnd*)dialog, wParam, lParam);
    }
    internal static unsafe void CdrsConfigDlg_OnMsg(CdrsConfigDlg* dialog) {
        // The config change is passed up with the same code 102, under this dialog's own id.
        CWnd* parent = CWnd_FromHandle(GetParent(*(int*)((nint)dialog + 32)));
        uint command = (ushort)CWnd_GetDlgCtrlID((CWnd*)dialog) | 0x660000u;
        SendMessageW(*(int*)((nint)parent + 32), 273u, command, 0);
    }
    internal static unsafe CRuntimeClass* GetControlDlgClass() {
        return CDialog_GetThisClass();
    }
    internal static unsafe void DoControlDlgDataExchange(CdrsControlDlg* dialog, CDataExchange* pDX) {
    }
    internal static unsafe void OnControlDlgSize(CdrsControlDlg* dialog, uint nType, int cx, int cy) {
        // The skin dialog's sizing runs first, then the whole dialog is repainted with erase.
        CSkinDialog_OnSize((CSkinDialog*)dialog, nType, cx, cy);
        CdrsControlDlg_DragCenter(dialog);
    }
    internal static unsafe void CdrsControlDlg_DragCenter(CdrsControlDlg* dialog) {
        InvalidateWindow((CWnd*)dialog, 1);
    }
    internal static unsafe CRuntimeClass* GetCdrsControlMenuClass() {
        return CWnd_GetThisClass();
    }
    internal static unsafe AFX_MSGMAP* GetCdrsControlMenuMessageMap(CdrsControlMenu* menu) {
        return CdrsControlMenu_GetMessageMap();
    }
    private static nint cdrsControlMenuMessageMap;
    internal static unsafe AFX_MSGMAP* CdrsControlMenu_GetMessageMap() {
        return GetClassMessageMap(ref cdrsControlMenuMessageMap);
    }
    /// <summary>
    /// Button 100 sends the parent a WM_COMMAND with this menu's ID and code 0. Button 101 sends
    /// code 1 (65536 is 1 &lt;&lt; 16). Every command also goes on to CDialog_OnCommand.
    /// </summary>
    internal static unsafe int OnCdrsControlMenuCommand(CdrsControlMenu* menu, uint wParam, int lParam) {
        ushort commandId = (ushort)wParam;
        if (commandId == 100)
        {
            CWnd* parent = CWnd_FromHandle(GetParent(*(int*)((nint)menu + 32)));
            uint pressCommand = (ushort)CWnd_GetDlgCtrlID((CWnd*)menu);
            SendMessageW(*(int*)((nint)parent + 32), 273u, pressCommand, 0);
        }
        else if (commandId == 101)
        {
            CWnd* parent = CWnd_FromHandle(GetParent(*(int*)((nint)menu + 32)));
            uint releaseCommand = (ushort)CWnd_GetDlgCtrlID((CWnd*)menu) | 65536u;
            SendMessageW(*(int*)((nint)parent + 32), 273u, releaseCommand, 0);
        }
        return CDialog_OnCommand((CWnd*)menu, wParam, lParam);
    }
    /// <summary>
    /// The destination DC must not be null, because its handle is read without a check. A null
    /// source passes a null source DC, which StretchBlt accepts only for raster operations that do
    /// not read a source. The result is nonzero on success.
    /// </summary>
    internal static unsafe int StretchBitmapBlt(CDC* deviceContext, int x, int y, int nWidth, int nHeight, CDC* pSrcDC, int xSrc, int ySrc, int nSrcWidth, int nSrcHeight, uint dwRop) {
        HDC__* sourceHandle;
        if (pSrcDC == null)
        {
            sourceHandle = null;
        }
        else
        {
            sourceHandle = *(HDC__**)((nint)pSrcDC + 4);
        }
        return StretchBlt(*(HDC__**)((nint)deviceContext + 4), x, y, nWidth, nHeight, sourceHandle, xSrc, ySrc, nSrcWidth, nSrcHeight, dwRop);
    }
    internal static unsafe CRuntimeClass* GetCdrsEditClass() {
        return CEdit_GetThisClass();
    }
    internal static unsafe AFX_MSGMAP* GetCdrsEditMessageMap(CdrsEdit* edit) {
        return CdrsEdit_GetMessageMap();
    }
    private static nint cdrsEditMessageMap;
    internal static unsafe AFX_MSGMAP* CdrsEdit_GetMessageMap() {
        return GetClassMessageMap(ref cdrsEditMessageMap);
    }
    /// <summary>
    /// Enter (13) sends message 1124 (WM_USER + 100) to the parent, with the int at offset 84 as
    /// wParam, and then hides the edit. Escape (27) only hides it.
    /// </summary>
    internal static unsafe void OnCdrsEditChar(CdrsEdit* edit, uint nChar, uint nRepCnt, uint nFlags) {
        if (13u == nChar)
        {
            SendMessageW(*(int*)((nint)CWnd_FromHandle(GetParent(*(int*)((nint)edit + 32))) + 32), 1124u, (uint)(*(int*)((nint)edit + 84)), 0);
            CWnd_ShowWindow((CWnd*)edit, 0);
        }
        else if (27u == nChar)
        {
            CWnd_ShowWindow((CWnd*)edit, 0);
        }
        // Default runs for every key, including Enter and Escape, so the edit control still gets
        // the character after it is hidden.
        CWnd_Default((CWnd*)edit);
    }
    /// <summary>
    /// Losing focus hides the edit the same way Escape does, without telling the parent. Clicking
    /// away from it therefore cancels the edit.
    /// </summary>
    internal static unsafe void OnCdrsEditKillFocus(CdrsEdit* edit, CWnd* pNewWnd) {
        CWnd_Default((CWnd*)edit);
        CWnd_ShowWindow((CWnd*)edit, 0);
    }
    internal static unsafe CRuntimeClass* GetEmoticonDlgClass() {
        return CDialog_GetThisClass();
    }
    internal static unsafe void DoEmoticonDlgDataExchange(CdrsEmoticonDlg* dialog, CDataExchange* pDX) {
        // Binds control ID 1018 to the control object stored at offset 4344.
        DDX_Control(pDX, 1018, (CWnd*)((nint)dialog + 4344));
    }
    internal static unsafe AFX_MSGMAP* GetEmoticonDlgMessageMap(CdrsEmoticonDlg* dialog) {
        return CdrsEmoticonDlg_GetMessageMap();
    }
    private static nint cdrsEmoticonDlgMessageMap;
    internal static unsafe AFX_MSGMAP* CdrsEmoticonDlg_GetMessageMap() {
        return GetClassMessageMap(ref cdrsEmoticonDlgMessageMap);
    }
    /// <summary>
    /// Commands 200 to 202 are each sent on to the parent. Any other command only reaches
    /// CDialog_OnCommand, which runs for every command.
    /// </summary>
    internal static unsafe int OnEmoticonDlgCommand(CdrsEmoticonDlg* dialog, uint wParam, int lParam) {
        ushort commandId = (ushort)wParam;
        if (200 == commandId)
        {
            SendEmoticonDlgCommand200(dialog);
        }
        else if (201 == commandId)
        {
            SendEmoticonDlgCommand201(dialog);
        }
        else if (202 == commandId)
        {
            SendEmoticonDlgCommand202(dialog);
        }
        return CDialog_OnCommand((CWnd*)dialog, wParam, lParam);
    }
    internal static unsafe void SendEmoticonDlgCommand200(CdrsEmoticonDlg* dialog) {
        // Commands 200 to 202 go up to the parent with the command id as the code, under this
        // dialog's own id.
        CWnd* parent = CWnd_FromHandle(GetParent(*(int*)((nint)dialog + 32)));
        uint command = (ushort)CWnd_GetDlgCtrlID((CWnd*)dialog) | 200u << 16;
        SendMessageW(*(int*)((nint)parent + 32), 273u, command, 0);
    }
    internal static unsafe void SendEmoticonDlgCommand201(CdrsEmoticonDlg* dialog) {
        CWnd* parent = CWnd_FromHandle(GetParent(*(int*)((nint)dialog + 32)));
        uint command = (ushort)CWnd_GetDlgCtrlID((CWnd*)dialog) | 201u << 16;
        SendMessageW(*(int*)((nint)parent + 32), 273u, command, 0);
    }
    internal static unsafe void SendEmoticonDlgCommand202(CdrsEmoticonDlg* dialog) {
        CWnd* parent = CWnd_FromHandle(GetParent(*(int*)((nint)dialog + 32)));
        uint command = (ushort)CWnd_GetDlgCtrlID((CWnd*)dialog) | 202u << 16;
        SendMessageW(*(int*)((nint)parent + 32), 273u, command, 0);
    }
    /// <summary>
    /// Uses the same pattern as OnDownloadDlgCommand, on other fields. For wParam 0, the thread
    /// field at 4428 is cleared, so OnEmoticonDlgDestroy will not kill it. The handle at 4432 then
    /// gets EventModify 1 when lParam is 1, and 2 otherwise.
    /// </summary>
    internal static unsafe int OnEmoticonDlgNotify(CdrsEmoticonDlg* dialog, uint wParam, int lParam) {
        if (0u == wParam)
        {
            *(int*)((nint)dialog + 4428) = 0;
            if (1 == lParam)
            {
                uint pulseHandle = (uint)(*(int*)((nint)dialog + 4432));
                if (pulseHandle != 0u)
                {
                    EventModify(pulseHandle, 1);
                }
            }
            else
            {
                uint eventHandle = (uint)(*(int*)((nint)dialog + 4432));
                if (eventHandle != 0u)
                {
                    EventModify(eventHandle, 2);
                }
            }
        }
        return 0;
    }
    internal static unsafe void OnEmoticonDlgDestroy(CdrsEmoticonDlg* dialog) {
        // After the base destroy, the two GDI objects at offsets 124 and 116 are deleted. Then the
        // thread at 4428, if one is still recorded, is killed with a 3000 limit and the field is
        // cleared. Unlike the download dialog, no flag is set and there is no pause before the
        // kill.
        CWnd_OnDestroy((CWnd*)dialog);
        CGdiObject_DeleteObject((CGdiObject*)((nint)dialog + 124));
        CGdiObject_DeleteObject((CGdiObject*)((nint)dialog + 116));
        uint thread = (uint)(*(int*)((nint)dialog + 4428));
        if (thread != 0u)
        {
            KillThread(thread, 3000);
            *(int*)((nint)dialog + 4428) = 0;
        }
    }
    internal static unsafe CRuntimeClass* GetCdrsLedSoundWndClass() {
        return CWnd_GetThisClass();
    }
    internal static unsafe AFX_MSGMAP* GetLedSoundWndMessageMap(CdrsLedSoundWnd* window) {
        return CdrsLedSoundWnd_GetMessageMap();
    }
    private static nint cdrsLedSoundWndMessageMap;
    internal static unsafe AFX_MSGMAP* CdrsLedSoundWnd_GetMessageMap() {
        return GetClassMessageMap(ref cdrsLedSoundWndMessageMap);
    }
    internal static unsafe CRuntimeClass* GetCdrsMenuClass() {
        return CWnd_GetThisClass();
    }
    internal static unsafe AFX_MSGMAP* GetCdrsMenuMessageMap(CdrsMenu* menu) {
        return CdrsMenu_GetMessageMap();
    }
    private static nint cdrsMenuMessageMap;
    internal static unsafe AFX_MSGMAP* CdrsMenu_GetMessageMap() {
        return GetClassMessageMap(ref cdrsMenuMessageMap);
    }
    /// <summary>
    /// IDs 100 to 106 map to row codes 0 to 6. ID 200 sends one of two codes depending on a field.
    /// IDs 201 to 203 go to their own senders. Every ID, matched or not, then reaches
    /// CDialog_OnCommand.
    /// </summary>
    internal static unsafe int OnCdrsMenuCommand(CdrsMenu* menu, uint wParam, int lParam) {
        ushort commandId = (ushort)wParam;
        if (100 == commandId)
        {
            SendMenuCommand100(menu);
        }
        else if (101 == commandId)
        {
            SendMenuCommand101(menu);
        }
        else if (102 == commandId)
        {
            SendMenuCommand102(menu);
        }
        else if (103 == commandId)
        {
            SendMenuCommand103(menu);
        }
        else if (104 == commandId)
        {
            SendMenuCommand104(menu);
        }
        else if (105 == commandId)
        {
            SendMenuCommand105(menu);
        }
        else if (106 == commandId)
        {
            SendMenuCommand106(menu);
        }
        else if (200 == commandId)
        {
            ToggleMenuItemCommand(menu);
        }
        else if (201 == commandId)
        {
            SendMenuItemCommand(menu);
        }
        else if (202 == commandId)
        {
            SendMenuCommand(menu);
        }
        else if (203 == commandId)
        {
            SendMenuCommand203(menu);
        }
        return CDialog_OnCommand((CWnd*)menu, wParam, lParam);
    }
    internal static unsafe void SendMenuCommand100(CdrsMenu* menu) {
        // Buttons 100 to 106 send their place in the row as the code, 0 to 6, as the control menu
        // sends 0 and 1 for its buttons 100 and 101.
        CWnd* parent = CWnd_FromHandle(GetParent(*(int*)((nint)menu + 32)));
        uint command = (ushort)CWnd_GetDlgCtrlID((CWnd*)menu);
        SendMessageW(*(int*)((nint)parent + 32), 273u, command, 0);
    }
    internal static unsafe void SendMenuCommand101(CdrsMenu* menu) {
        CWnd* parent = CWnd_FromHandle(GetParent(*(int*)((nint)menu + 32)));
        uint command = (ushort)CWnd_GetDlgCtrlID((CWnd*)menu) | 65536u;
        SendMessageW(*(int*)((nint)parent + 32), 273u, command, 0);
    }
    internal static unsafe void SendMenuCommand102(CdrsMenu* menu) {
        CWnd* parent = CWnd_FromHandle(GetParent(*(int*)((nint)menu + 32)));
        uint command = (ushort)CWnd_GetDlgCtrlID((CWnd*)menu) | 131072u;
        SendMessageW(*(int*)((nint)parent + 32), 273u, command, 0);
    }
    internal static unsafe void SendMenuCommand103(CdrsMenu* menu) {
        CWnd* parent = CWnd_FromHandle(GetParent(*(int*)((nint)menu + 32)));
        uint command = (ushort)CWnd_GetDlgCtrlID((CWnd*)menu) | 196608u;
        SendMessageW(*(int*)((nint)parent + 32), 273u, command, 0);
    }
    internal static unsafe void SendMenuCommand104(CdrsMenu* menu) {
        CWnd* parent = CWnd_FromHandle(GetParent(*(int*)((nint)menu + 32)));
        uint command = (ushort)CWnd_GetDlgCtrlID((CWnd*)menu) | 262144u;
        SendMessageW(*(int*)((nint)parent + 32), 273u, command, 0);
    }
    internal static unsafe void SendMenuCommand105(CdrsMenu* menu) {
        CWnd* parent = CWnd_FromHandle(GetParent(*(int*)((nint)menu + 32)));
        uint command = (ushort)CWnd_GetDlgCtrlID((CWnd*)menu) | 327680u;
        SendMessageW(*(int*)((nint)parent + 32), 273u, command, 0);
    }
    internal static unsafe void SendMenuCommand106(CdrsMenu* menu) {
        CWnd* parent = CWnd_FromHandle(GetParent(*(int*)((nint)menu + 32)));
        uint command = (ushort)CWnd_GetDlgCtrlID((CWnd*)menu) | 393216u;
        SendMessageW(*(int*)((nint)parent + 32), 273u, command, 0);
    }
    internal static unsafe int OnCdrsMenuEraseBkgnd(CdrsMenu* menu, CDC* pDC) {
        return 1;
    }
    /// <summary>
    /// Each SendSysCommand method ORs this menu's ID with a constant whose low 16 bits are zero, so
    /// the constant supplies the whole notification code in the high word. For example, ID 0x0012
    /// with 3774873600 (0xE1000000) gives wParam 0xE1000012. Every constant in this series has the
    /// top bit set.
    /// </summary>
    internal static unsafe void SendSysCommand01(CdrsMenu* menu) {
        CWnd* parent = CWnd_FromHandle(GetParent(*(int*)((nint)menu + 32)));
        uint command = (ushort)CWnd_GetDlgCtrlID((CWnd*)menu) | 3774873600u;
        SendMessageW(*(int*)((nint)parent + 32), 273u, command, 0);
    }
    internal static unsafe void SendSysCommand02(CdrsMenu* menu) {
        CWnd* parent = CWnd_FromHandle(GetParent(*(int*)((nint)menu + 32)));
        uint command = (ushort)CWnd_GetDlgCtrlID((CWnd*)menu) | 3774939136u;
        SendMessageW(*(int*)((nint)parent + 32), 273u, command, 0);
    }
    internal static unsafe void SendSysCommand03(CdrsMenu* menu) {
        CWnd* parent = CWnd_FromHandle(GetParent(*(int*)((nint)menu + 32)));
        uint command = (ushort)CWnd_GetDlgCtrlID((CWnd*)menu) | 3775070208u;
        SendMessageW(*(int*)((nint)parent + 32), 273u, command, 0);
    }
    internal static unsafe void SendSysCommand04(CdrsMenu* menu) {
        CWnd* parent = CWnd_FromHandle(GetParent(*(int*)((nint)menu + 32)));
        uint command = (ushort)CWnd_GetDlgCtrlID((CWnd*)menu) | 3775135744u;
        SendMessageW(*(int*)((nint)parent + 32), 273u, command, 0);
    }
    internal static unsafe void SendSysCommand05(CdrsMenu* menu) {
        CWnd* parent = CWnd_FromHandle(GetParent(*(int*)((nint)menu + 32)));
        uint command = (ushort)CWnd_GetDlgCtrlID((CWnd*)menu) | 2150957056u;
        SendMessageW(*(int*)((nint)parent + 32), 273u, command, 0);
    }
    internal static unsafe void SendSysCommand06(CdrsMenu* menu) {
        CWnd* parent = CWnd_FromHandle(GetParent(*(int*)((nint)menu + 32)));
        uint command = (ushort)CWnd_GetDlgCtrlID((CWnd*)menu) | 2151022592u;
        SendMessageW(*(int*)((nint)parent + 32), 273u, command, 0);
    }
    internal static unsafe void SendSysCommand07(CdrsMenu* menu) {
        CWnd* parent = CWnd_FromHandle(GetParent(*(int*)((nint)menu + 32)));
        uint command = (ushort)CWnd_GetDlgCtrlID((CWnd*)menu) | 2150825984u;
        SendMessageW(*(int*)((nint)parent + 32), 273u, command, 0);
    }
    internal static unsafe void SendSysCommand08(CdrsMenu* menu) {
        CWnd* parent = CWnd_FromHandle(GetParent(*(int*)((nint)menu + 32)));
        uint command = (ushort)CWnd_GetDlgCtrlID((CWnd*)menu) | 2150891520u;
        SendMessageW(*(int*)((nint)parent + 32), 273u, command, 0);
    }
    internal static unsafe void SendSysCommand09(CdrsMenu* menu) {
        CWnd* parent = CWnd_FromHandle(GetParent(*(int*)((nint)menu + 32)));
        uint command = (ushort)CWnd_GetDlgCtrlID((CWnd*)menu) | 2151088128u;
        SendMessageW(*(int*)((nint)parent + 32), 273u, command, 0);
    }
    internal static unsafe void SendSysCommand10(CdrsMenu* menu) {
        CWnd* parent = CWnd_FromHandle(GetParent(*(int*)((nint)menu + 32)));
        uint command = (ushort)CWnd_GetDlgCtrlID((CWnd*)menu) | 2151153664u;
        SendMessageW(*(int*)((nint)parent + 32), 273u, command, 0);
    }
    internal static unsafe void SendSysCommand11(CdrsMenu* menu) {
        CWnd* parent = CWnd_FromHandle(GetParent(*(int*)((nint)menu + 32)));
        uint command = (ushort)CWnd_GetDlgCtrlID((CWnd*)menu) | 2151219200u;
        SendMessageW(*(int*)((nint)parent + 32), 273u, command, 0);
    }
    internal static unsafe void SendSysCommand12(CdrsMenu* menu) {
        CWnd* parent = CWnd_FromHandle(GetParent(*(int*)((nint)menu + 32)));
        uint command = (ushort)CWnd_GetDlgCtrlID((CWnd*)menu) | 2151284736u;
        SendMessageW(*(int*)((nint)parent + 32), 273u, command, 0);
    }
    internal static unsafe void SendSysCommand13(CdrsMenu* menu) {
        CWnd* parent = CWnd_FromHandle(GetParent(*(int*)((nint)menu + 32)));
        uint command = (ushort)CWnd_GetDlgCtrlID((CWnd*)menu) | 2151350272u;
        SendMessageW(*(int*)((nint)parent + 32), 273u, command, 0);
    }
    internal static unsafe void SendSysCommand14(CdrsMenu* menu) {
        CWnd* parent = CWnd_FromHandle(GetParent(*(int*)((nint)menu + 32)));
        uint command = (ushort)CWnd_GetDlgCtrlID((CWnd*)menu) | 2151415808u;
        SendMessageW(*(int*)((nint)parent + 32), 273u, command, 0);
    }
    internal static unsafe void SendSysCommand15(CdrsMenu* menu) {
        CWnd* parent = CWnd_FromHandle(GetParent(*(int*)((nint)menu + 32)));
        uint command = (ushort)CWnd_GetDlgCtrlID((CWnd*)menu) | 2151481344u;
        SendMessageW(*(int*)((nint)parent + 32), 273u, command, 0);
    }
    internal static unsafe void SendSysCommand16(CdrsMenu* menu) {
        CWnd* parent = CWnd_FromHandle(GetParent(*(int*)((nint)menu + 32)));
        uint command = (ushort)CWnd_GetDlgCtrlID((CWnd*)menu) | 2151546880u;
        SendMessageW(*(int*)((nint)parent + 32), 273u, command, 0);
    }
    internal static unsafe void SendSysCommand17(CdrsMenu* menu) {
        CWnd* parent = CWnd_FromHandle(GetParent(*(int*)((nint)menu + 32)));
        uint command = (ushort)CWnd_GetDlgCtrlID((CWnd*)menu) | 2151612416u;
        SendMessageW(*(int*)((nint)parent + 32), 273u, command, 0);
    }
    internal static unsafe void SendSysCommand18(CdrsMenu* menu) {
        CWnd* parent = CWnd_FromHandle(GetParent(*(int*)((nint)menu + 32)));
        uint command = (ushort)CWnd_GetDlgCtrlID((CWnd*)menu) | 2151677952u;
        SendMessageW(*(int*)((nint)parent + 32), 273u, command, 0);
    }
    internal static unsafe void SendSysCommand19(CdrsMenu* menu) {
        CWnd* parent = CWnd_FromHandle(GetParent(*(int*)((nint)menu + 32)));
        uint command = (ushort)CWnd_GetDlgCtrlID((CWnd*)menu) | 2151743488u;
        SendMessageW(*(int*)((nint)parent + 32), 273u, command, 0);
    }
    internal static unsafe void SendSysCommand20(CdrsMenu* menu) {
        CWnd* parent = CWnd_FromHandle(GetParent(*(int*)((nint)menu + 32)));
        uint command = (ushort)CWnd_GetDlgCtrlID((CWnd*)menu) | 2151809024u;
        SendMessageW(*(int*)((nint)parent + 32), 273u, command, 0);
    }
    internal static unsafe void SendSysCommand21(CdrsMenu* menu) {
        CWnd* parent = CWnd_FromHandle(GetParent(*(int*)((nint)menu + 32)));
        uint command = (ushort)CWnd_GetDlgCtrlID((CWnd*)menu) | 2151874560u;
        SendMessageW(*(int*)((nint)parent + 32), 273u, command, 0);
    }
    internal static unsafe void SendSysCommand22(CdrsMenu* menu) {
        CWnd* parent = CWnd_FromHandle(GetParent(*(int*)((nint)menu + 32)));
        uint command = (ushort)CWnd_GetDlgCtrlID((CWnd*)menu) | 2151940096u;
        SendMessageW(*(int*)((nint)parent + 32), 273u, command, 0);
    }
    internal static unsafe void SendSysCommand23(CdrsMenu* menu) {
        CWnd* parent = CWnd_FromHandle(GetParent(*(int*)((nint)menu + 32)));
        uint command = (ushort)CWnd_GetDlgCtrlID((CWnd*)menu) | 2152005632u;
        SendMessageW(*(int*)((nint)parent + 32), 273u, command, 0);
    }
    internal static unsafe void SendSysCommand24(CdrsMenu* menu) {
        CWnd* parent = CWnd_FromHandle(GetParent(*(int*)((nint)menu + 32)));
        uint command = (ushort)CWnd_GetDlgCtrlID((CWnd*)menu) | 2152071168u;
        SendMessageW(*(int*)((nint)parent + 32), 273u, command, 0);
    }
    internal static unsafe void SendSysCommand25(CdrsMenu* menu) {
        CWnd* parent = CWnd_FromHandle(GetParent(*(int*)((nint)menu + 32)));
        uint command = (ushort)CWnd_GetDlgCtrlID((CWnd*)menu) | 2152136704u;
        SendMessageW(*(int*)((nint)parent + 32), 273u, command, 0);
    }
    internal static unsafe void SendSysCommand26(CdrsMenu* menu) {
        CWnd* parent = CWnd_FromHandle(GetParent(*(int*)((nint)menu + 32)));
        uint command = (ushort)CWnd_GetDlgCtrlID((CWnd*)menu) | 2152202240u;
        SendMessageW(*(int*)((nint)parent + 32), 273u, command, 0);
    }
    internal static unsafe void SendSysCommand27(CdrsMenu* menu) {
        CWnd* parent = CWnd_FromHandle(GetParent(*(int*)((nint)menu + 32)));
        uint command = (ushort)CWnd_GetDlgCtrlID((CWnd*)menu) | 2152267776u;
        SendMessageW(*(int*)((nint)parent + 32), 273u, command, 0);
    }
    internal static unsafe void SendSysCommand28(CdrsMenu* menu) {
        CWnd* parent = CWnd_FromHandle(GetParent(*(int*)((nint)menu + 32)));
        uint command = (ushort)CWnd_GetDlgCtrlID((CWnd*)menu) | 2152333312u;
        SendMessageW(*(int*)((nint)parent + 32), 273u, command, 0);
    }
    internal static unsafe void SendSysCommand29(CdrsMenu* menu) {
        CWnd* parent = CWnd_FromHandle(GetParent(*(int*)((nint)menu + 32)));
        uint command = (ushort)CWnd_GetDlgCtrlID((CWnd*)menu) | 2152398848u;
        SendMessageW(*(int*)((nint)parent + 32), 273u, command, 0);
    }
    internal static unsafe void SendSysCommand30(CdrsMenu* menu) {
        CWnd* parent = CWnd_FromHandle(GetParent(*(int*)((nint)menu + 32)));
        uint command = (ushort)CWnd_GetDlgCtrlID((CWnd*)menu) | 2152464384u;
        SendMessageW(*(int*)((nint)parent + 32), 273u, command, 0);
    }
    internal static unsafe void SendSysCommand31(CdrsMenu* menu) {
        CWnd* parent = CWnd_FromHandle(GetParent(*(int*)((nint)menu + 32)));
        uint command = (ushort)CWnd_GetDlgCtrlID((CWnd*)menu) | 2152529920u;
        SendMessageW(*(int*)((nint)parent + 32), 273u, command, 0);
    }
    internal static unsafe void SendSysCommand32(CdrsMenu* menu) {
        CWnd* parent = CWnd_FromHandle(GetParent(*(int*)((nint)menu + 32)));
        uint command = (ushort)CWnd_GetDlgCtrlID((CWnd*)menu) | 2152595456u;
        SendMessageW(*(int*)((nint)parent + 32), 273u, command, 0);
    }
    internal static unsafe void SendSysCommand33(CdrsMenu* menu) {
        CWnd* parent = CWnd_FromHandle(GetParent(*(int*)((nint)menu + 32)));
        uint command = (ushort)CWnd_GetDlgCtrlID((CWnd*)menu) | 2155872256u;
        SendMessageW(*(int*)((nint)parent + 32), 273u, command, 0);
    }
    internal static unsafe void SendSysCommand34(CdrsMenu* menu) {
        CWnd* parent = CWnd_FromHandle(GetParent(*(int*)((nint)menu + 32)));
        uint command = (ushort)CWnd_GetDlgCtrlID((CWnd*)menu) | 2155937792u;
        SendMessageW(*(int*)((nint)parent + 32), 273u, command, 0);
    }
    internal static unsafe void SendSysCommand35(CdrsMenu* menu) {
        CWnd* parent = CWnd_FromHandle(GetParent(*(int*)((nint)menu + 32)));
        uint command = (ushort)CWnd_GetDlgCtrlID((CWnd*)menu) | 2156003328u;
        SendMessageW(*(int*)((nint)parent + 32), 273u, command, 0);
    }
    internal static unsafe void SendSysCommand36(CdrsMenu* menu) {
        CWnd* parent = CWnd_FromHandle(GetParent(*(int*)((nint)menu + 32)));
        uint command = (ushort)CWnd_GetDlgCtrlID((CWnd*)menu) | 2156068864u;
        SendMessageW(*(int*)((nint)parent + 32), 273u, command, 0);
    }
    internal static unsafe void SendSysCommand37(CdrsMenu* menu) {
        CWnd* parent = CWnd_FromHandle(GetParent(*(int*)((nint)menu + 32)));
        uint command = (ushort)CWnd_GetDlgCtrlID((CWnd*)menu) | 2156134400u;
        SendMessageW(*(int*)((nint)parent + 32), 273u, command, 0);
    }
    internal static unsafe void SendSysCommand38(CdrsMenu* menu) {
        CWnd* parent = CWnd_FromHandle(GetParent(*(int*)((nint)menu + 32)));
        uint command = (ushort)CWnd_GetDlgCtrlID((CWnd*)menu) | 2156199936u;
        SendMessageW(*(int*)((nint)parent + 32), 273u, command, 0);
    }
    internal static unsafe void SendSysCommand39(CdrsMenu* menu) {
        CWnd* parent = CWnd_FromHandle(GetParent(*(int*)((nint)menu + 32)));
        uint command = (ushort)CWnd_GetDlgCtrlID((CWnd*)menu) | 2152792064u;
        SendMessageW(*(int*)((nint)parent + 32), 273u, command, 0);
    }
    internal static unsafe void SendSysCommand40(CdrsMenu* menu) {
        CWnd* parent = CWnd_FromHandle(GetParent(*(int*)((nint)menu + 32)));
        uint command = (ushort)CWnd_GetDlgCtrlID((CWnd*)menu) | 2152726528u;
        SendMessageW(*(int*)((nint)parent + 32), 273u, command, 0);
    }
    internal static unsafe void SendSysCommand41(CdrsMenu* menu) {
        CWnd* parent = CWnd_FromHandle(GetParent(*(int*)((nint)menu + 32)));
        uint command = (ushort)CWnd_GetDlgCtrlID((CWnd*)menu) | 2152857600u;
        SendMessageW(*(int*)((nint)parent + 32), 273u, command, 0);
    }
    internal static unsafe void SendSysCommand42(CdrsMenu* menu) {
        CWnd* parent = CWnd_FromHandle(GetParent(*(int*)((nint)menu + 32)));
        uint command = (ushort)CWnd_GetDlgCtrlID((CWnd*)menu) | 2152923136u;
        SendMessageW(*(int*)((nint)parent + 32), 273u, command, 0);
    }
    /// <summary>
    /// Picks between two codes shared with the SendSysCommand series. When the int at offset 984 is
    /// 0, it sends the SendSysCommand34 code; otherwise, the SendSysCommand33 code. This method
    /// does not change the field, so every press follows its current value.
    /// </summary>
    internal static unsafe void ToggleMenuItemCommand(CdrsMenu* menu) {
        if (*(int*)((nint)menu + 984) == 0)
        {
            CWnd* parent = CWnd_FromHandle(GetParent(*(int*)((nint)menu + 32)));
            uint offCommand = (ushort)CWnd_GetDlgCtrlID((CWnd*)menu) | 2155937792u;
            SendMessageW(*(int*)((nint)parent + 32), 273u, offCommand, 0);
        }
        else
        {
            CWnd* parent = CWnd_FromHandle(GetParent(*(int*)((nint)menu + 32)));
            uint onCommand = (ushort)CWnd_GetDlgCtrlID((CWnd*)menu) | 2155872256u;
            SendMessageW(*(int*)((nint)parent + 32), 273u, onCommand, 0);
        }
    }
    /// <summary>
    /// Sends the same notification code as SendSysCommand35, under this menu's ID.
    /// </summary>
    internal static unsafe void SendMenuItemCommand(CdrsMenu* menu) {
        CWnd* parent = CWnd_FromHandle(GetParent(*(int*)((nint)menu + 32)));
        uint command = (ushort)CWnd_GetDlgCtrlID((CWnd*)menu) | 2156003328u;
        SendMessageW(*(int*)((nint)parent + 32), 273u, command, 0);
    }
}
