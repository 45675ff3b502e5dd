// Stands in for user32: windows are small int handles with a parent, a control id, visibility,
// a rectangle and the messages sent or posted to them; icons, cursors and images are handles.
using System.Collections.Generic;
using System.Threading;

internal partial class Module1
{
    internal sealed class HostWindow
    {
        internal int Parent, Id;
        internal bool Visible, Enabled = true;
        internal int X, Y, Width, Height;
        internal string Text = "";
        internal readonly List<(uint Msg, uint WParam, int LParam)> Sent = new(), Posted = new();
    }

    internal static readonly Dictionary<int, HostWindow> HostWindows = new();

    static int LastHostHandle;

    internal static int NewHostHandle() => Interlocked.Increment(ref LastHostHandle);

    internal static int CreateHostWindow(int parent, int id)
    {
        int h = NewHostHandle();
        HostWindows[h] = new HostWindow { Parent = parent, Id = id };
        return h;
    }

    static HostWindow Window(int hWnd) => HostWindows.TryGetValue(hWnd, out var w) ? w : null;

    internal static int SendMessageW(int hWnd, uint msg, uint wParam, int lParam)
    {
        Window(hWnd)?.Sent.Add((msg, wParam, lParam));
        return 0;
    }

    internal static unsafe int SendMessageW(HWND__* hWnd, uint msg, uint wParam, int lParam) => SendMessageW((int)hWnd, msg, wParam, lParam);

    internal static int PostMessageW(int hWnd, uint msg, uint wParam, int lParam)
    {
        var w = Window(hWnd);
        w?.Posted.Add((msg, wParam, lParam));
        return w == null ? 0 : 1;
    }

    internal static int GetParent(int hWnd) => Window(hWnd)?.Parent ?? 0;

    internal static unsafe int GetParent(HWND__* hWnd) => GetParent((int)hWnd);

    internal static int ShowWindow(int hWnd, int nCmdShow)
    {
        var w = Window(hWnd);
        if (w == null)
            return 0;
        bool was = w.Visible;
        w.Visible = nCmdShow != 0;
        return was ? 1 : 0;
    }

    internal static int EnableWindow(int hWnd, int enable)
    {
        var w = Window(hWnd);
        if (w == null)
            return 0;
        bool wasDisabled = !w.Enabled;
        w.Enabled = enable != 0;
        return wasDisabled ? 1 : 0;
    }

    internal static int IsWindowVisible(int hWnd)
    {
        for (var w = Window(hWnd); w != null; w = Window(w.Parent))
            if (!w.Visible)
                return 0;
        return Window(hWnd) == null ? 0 : 1;
    }

    internal static int MoveWindow(int hWnd, int x, int y, int width, int height, int repaint)
    {
        var w = Window(hWnd);
        if (w == null)
            return 0;
        (w.X, w.Y, w.Width, w.Height) = (x, y, width, height);
        if (repaint != 0)
            InvalidateRect(hWnd, 0, 1);
        return 1;
    }

    internal static unsafe int GetWindowRect(int hWnd, tagRECT* rect)
    {
        var w = Window(hWnd);
        if (w == null)
            return 0;
        SetRect(rect, w.X, w.Y, w.X + w.Width, w.Y + w.Height);
        return 1;
    }

    // A window's device context is a GDI handle until it is released.
    internal static unsafe HDC__* GetWindowDC(int hWnd) => Window(hWnd) == null ? null : (HDC__*)NewGdiObject();

    internal static unsafe int ReleaseDC(int hWnd, HDC__* dc) => GdiRemove((int)dc);

    // No window here is made with a style, so every style word reads 0.
    internal static int GetWindowLongW(int hWnd, int index) => 0;

    // The window will be painted: one WM_PAINT waits in its queue until it is.
    internal static unsafe int InvalidateRect(int hWnd, tagRECT* rect, int erase)
    {
        var w = Window(hWnd);
        if (w == null)
            return 0;
        if (!w.Posted.Exists(m => m.Msg == 15))
            w.Posted.Add((15, 0, 0));
        return 1;
    }

    internal static unsafe int InvalidateRect(int hWnd, int rect, int erase) => InvalidateRect(hWnd, (tagRECT*)rect, erase);

    internal static unsafe int InvalidateRect(HWND__* hWnd, tagRECT* rect, int erase) => InvalidateRect((int)hWnd, rect, erase);

    // No timer is set and no window captures the mouse on this host.
    internal static unsafe int KillTimer(HWND__* hWnd, uint id) => 0;

    internal static int ReleaseCapture() => 1;

    internal static unsafe int SetRect(tagRECT* rect, int left, int top, int right, int bottom)
    {
        int* r = (int*)rect;
        (r[0], r[1], r[2], r[3]) = (left, top, right, bottom);
        return 1;
    }

    internal static unsafe int InflateRect(tagRECT* rect, int dx, int dy)
    {
        int* r = (int*)rect;
        (r[0], r[1], r[2], r[3]) = (r[0] - dx, r[1] - dy, r[2] + dx, r[3] + dy);
        return 1;
    }

    // Images, icons and cursors: handles of the size asked for (a bitmap's own size is unknown
    // here, so 0 by 0).
    internal static int LoadImageW(int instance, int id, uint type, int cx, int cy, uint flags) => NewGdiObject(cx, cy);

    internal static unsafe void* LoadBitmapW(HINSTANCE__* instance, ushort id) => (void*)NewGdiObject();

    internal static unsafe HICON__* LoadCursorW(HINSTANCE__* instance, char* name) => (HICON__*)NewGdiObject(32, 32);

    internal static int DestroyIcon(uint icon) => GdiRemove((int)icon);
}
