// Stands in for MFC/ATL: CWnd and CDialog over the user32 stand-in (handle at +32, MFC's map of
// handles to window objects), CGdiObject/CDC attach (handle at +4), DDX, runtime classes and
// CStringW (a 4-byte slot holding a pointer to its wide text, or 0 when empty).
using System.Collections.Generic;

internal partial class Module1
{
    // MFC's handle maps: the window object of each handle, whether the program's own (permanent)
    // or a block made on first request (kept).
    internal static readonly Dictionary<int, nint> WindowObjects = new();
    static readonly Dictionary<int, nint> FontObjects = new();

    static unsafe int HandleOf(CWnd* w) => w == null ? 0 : *(int*)((nint)w + 32);

    // The object that wraps a handle: made on first use, with the handle at its offset, and kept.
    static unsafe nint WrapperOf(Dictionary<int, nint> objects, int h, uint size, int offset)
    {
        if (!objects.TryGetValue(h, out nint o))
        {
            o = (nint)OperatorNew(size);
            *(int*)(o + offset) = h;
            objects[h] = o;
        }
        return o;
    }

    internal static unsafe CWnd* CWnd_FromHandle(int h) => h == 0 ? null : (CWnd*)WrapperOf(WindowObjects, h, 128u, 32);

    static unsafe void Attach(CWnd* w, int h)
    {
        *(int*)((nint)w + 32) = h;
        WindowObjects[h] = (nint)w;
    }

    internal static unsafe int CWnd_GetDlgCtrlID(CWnd* w) => Window(HandleOf(w))?.Id ?? 0;

    internal static unsafe int CWnd_ShowWindow(CWnd* w, int nCmdShow) => ShowWindow(HandleOf(w), nCmdShow);

    internal static unsafe void CWnd_MoveWindow(CWnd* w, int x, int y, int width, int height, int repaint) => MoveWindow(HandleOf(w), x, y, width, height, repaint);

    // Default hands the current message to the default window procedure, which does nothing here.
    internal static unsafe int CWnd_Default(CWnd* w) => 0;

    internal static unsafe void CWnd_OnDestroy(CWnd* w) => CWnd_Default(w);

    // No message map is routed by this host, so a command or message reaching MFC's own handling
    // is left unhandled.
    internal static unsafe int CDialog_OnCommand(CWnd* w, uint wParam, int lParam) => 0;

    internal static unsafe int CWnd_WindowProc(CWnd* w, uint message, uint wParam, int lParam) => 0;

    internal static unsafe int CDialog_PreTranslateMessage(CDialog* d, tagMSG* msg) => 0;

    internal static unsafe int CWnd_PreTranslateMessage(CWnd* w, tagMSG* msg) => 0;

    internal static unsafe void CWnd_OnHScroll(CWnd* w, uint code, uint pos, CScrollBar* scrollBar) => CWnd_Default(w);

    internal static unsafe int CWinAppEx_ExitInstance(CWinAppEx* app) => 0;

    // The message boxes shown, for a caller to read; each is taken as answered OK.
    internal static readonly List<(int Owner, string Text, string Caption, uint Type)> MessageBoxes = new();

    internal static unsafe int CWnd_MessageBoxW(CWnd* w, char* text, char* caption, uint type)
    {
        MessageBoxes.Add((HandleOf(w), text == null ? null : new string(text), caption == null ? null : new string(caption), type));
        return 1;
    }

    // CDialog::Create: the dialog's window is made under the parent.
    internal static unsafe int CDialog_Create(CDialog* d, ushort idTemplate, CWnd* parent)
    {
        Attach((CWnd*)d, CreateHostWindow(HandleOf(parent), 0));
        return 1;
    }

    internal static unsafe int CDialog_OnInitDialog(CDialog* d)
    {
        CWnd_UpdateData((CWnd*)d, 0);
        return 1;
    }

    // UpdateData: MFC would call the dialog's DoDataExchange through its vtable, which these
    // blocks lack, so there is nothing to exchange and the update succeeds.
    internal static unsafe int CWnd_UpdateData(CWnd* w, int save) => 1;

    // CWnd::CenterWindow over the parent (or the 1280x1024 screen when it has none).
    internal static unsafe void CWnd_CenterWindow(CWnd* w, int alternateOwner)
    {
        var window = Window(HandleOf(w));
        if (window == null)
            return;
        var parent = Window(alternateOwner != 0 ? HandleOf((CWnd*)alternateOwner) : window.Parent);
        var (x, y, width, height) = parent == null ? (0, 0, 1280, 1024) : (parent.X, parent.Y, parent.Width, parent.Height);
        MoveWindow(HandleOf(w), x + (width - window.Width) / 2, y + (height - window.Height) / 2, window.Width, window.Height, 0);
    }

    // ~CEdit: the control's window goes with it.
    internal static unsafe void CEdit_Destruct(CEdit* e)
    {
        int h = HandleOf((CWnd*)e);
        if (h != 0)
        {
            HostWindows.Remove(h);
            WindowObjects.Remove(h);
            *(int*)((nint)e + 32) = 0;
        }
    }

    // DDX: the dialog (CDataExchange +4) is searched for its control of that id, which the
    // dialog template would have made; +0 says whether data is saved from the controls.
    static unsafe int DialogItem(CDataExchange* pDX, int id)
    {
        int dialog = HandleOf((CWnd*)*(uint*)((nint)pDX + 4));
        foreach (var entry in HostWindows)
            if (entry.Value.Parent == dialog && entry.Value.Id == id)
                return entry.Key;
        return CreateHostWindow(dialog, id);
    }

    internal static unsafe void DDX_Control(CDataExchange* pDX, int id, CWnd* control)
    {
        if (HandleOf(control) == 0)
            Attach(control, DialogItem(pDX, id));
    }

    internal static unsafe void DDX_Text(CDataExchange* pDX, int id, int* value)
    {
        var item = HostWindows[DialogItem(pDX, id)];
        if (*(int*)pDX != 0)
            *value = int.TryParse(item.Text, out int n) ? n : 0;
        else
            item.Text = (*value).ToString();
    }

    internal static unsafe void DDX_Text(CDataExchange* pDX, int id, CStringW* value)
    {
        var item = HostWindows[DialogItem(pDX, id)];
        if (*(int*)pDX != 0)
            SetCString(value, item.Text);
        else
            item.Text = CStringText(value);
    }

    // CStringW
    static unsafe string CStringText(void* s) => *(uint*)s == 0 ? "" : new string((char*)*(uint*)s);

    static unsafe void SetCString(void* s, string text)
    {
        CStringW_Destruct((CStringW*)s);
        if (text.Length == 0)
            return;
        char* chars = (char*)OperatorNew((uint)(2 * text.Length + 2));
        for (int i = 0; i < text.Length; i++)
            chars[i] = text[i];
        *(uint*)s = (uint)chars;
    }

    internal static unsafe void CStringW_Construct(CStringW* s) => *(uint*)s = 0;

    internal static unsafe void CStringW_Construct(CStringW* s, CStringW* source)
    {
        *(uint*)s = 0;
        SetCString(s, CStringText(source));
    }

    internal static unsafe void CStringW_Destruct(CStringW* s)
    {
        OperatorDelete((void*)*(uint*)s);
        *(uint*)s = 0;
    }

    static unsafe char* EmptyString;

    internal static unsafe char* GetStringPointer(ATL.SimpleString* s)
    {
        if (*(uint*)s != 0)
            return (char*)*(uint*)s;
        if (EmptyString == null)
            EmptyString = (char*)OperatorNew(2u);
        return EmptyString;
    }

    internal static unsafe int CStringW_Compare(CStringW* s, char* psz) => string.CompareOrdinal(CStringText(s), psz == null ? "" : new string(psz));

    // CGdiObject / CDC / CFont: the handle is at +4.
    internal static unsafe int CGdiObject_Attach(CGdiObject* o, void* h)
    {
        if (h == null)
            return 0;
        *(uint*)((nint)o + 4) = (uint)h;
        return 1;
    }

    internal static unsafe int CDC_Attach(CDC* dc, HDC__* h)
    {
        if (h == null)
            return 0;
        *(uint*)((nint)dc + 4) = (uint)h;
        *(uint*)((nint)dc + 8) = (uint)h;
        return 1;
    }

    internal static unsafe int CGdiObject_DeleteObject(CGdiObject* o)
    {
        uint h = *(uint*)((nint)o + 4);
        if (h == 0)
            return 0;
        *(uint*)((nint)o + 4) = 0;
        return DeleteObject((void*)h);
    }

    internal static unsafe void* CFont_FromHandle(int hFont) => hFont == 0 ? null : (void*)WrapperOf(FontObjects, hFont, 8u, 4);

    static int DefaultControlBrush;

    // CWnd::OnCtlColor: the default brush for the control's colour.
    internal static unsafe HBRUSH__* CWnd_OnCtlColor(CWnd* w, CDC* dc, CWnd* control, uint ctlColor)
    {
        if (DefaultControlBrush == 0)
            DefaultControlBrush = NewGdiObject();
        return (HBRUSH__*)DefaultControlBrush;
    }

    // Runtime classes: one kept block a class. No object records its class on this host, so
    // IsKindOf finds none.
    static readonly Dictionary<string, nint> RuntimeClasses = new();

    static unsafe CRuntimeClass* RuntimeClass(string name)
    {
        if (!RuntimeClasses.TryGetValue(name, out nint rc))
            RuntimeClasses[name] = rc = (nint)OperatorNew(28u);
        return (CRuntimeClass*)rc;
    }

    internal static unsafe CRuntimeClass* CWnd_GetThisClass() => RuntimeClass("CWnd");

    internal static unsafe CRuntimeClass* CDialog_GetThisClass() => RuntimeClass("CDialog");

    internal static unsafe CRuntimeClass* CEdit_GetThisClass() => RuntimeClass("CEdit");

    internal static unsafe CRuntimeClass* CButton_GetThisClass() => RuntimeClass("CButton");

    internal static unsafe int CObject_IsKindOf(CObject* o, CRuntimeClass* rc) => 0;

    // The module state: +4 the application object, +8 the instance handle. The program reads the
    // application as a pointer at +4, so on this 64-bit host +8 (this module's instance) stays 0.
    static unsafe void* ModuleState;

    internal static unsafe void* AfxGetModuleState()
    {
        if (ModuleState == null)
            ModuleState = OperatorNew(64u);
        return ModuleState;
    }

    internal static unsafe HINSTANCE__* AfxFindResourceHandle(ushort id, int type) => (HINSTANCE__*)*(uint*)((nint)AfxGetModuleState() + 8);

    internal static unsafe HINSTANCE__* AfxFindResourceHandle(char* name, char* type) => (HINSTANCE__*)*(uint*)((nint)AfxGetModuleState() + 8);
}
