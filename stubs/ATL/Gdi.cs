// Stands in for gdi32 and the GDI+ flat API: device contexts, bitmaps and GDI+ objects are
// handles with their sizes and selections kept; nothing is drawn.
using System.Collections.Generic;

internal partial class Module1
{
    internal sealed class GdiObject
    {
        internal int Width, Height, BitsPixel = 32;
        internal int Selected;       // for a device context: the object selected into it
        internal uint BkColor = 0xFFFFFF;
    }

    internal static readonly Dictionary<int, GdiObject> GdiObjects = new();

    static int NewGdiObject(int width = 0, int height = 0, int bitsPixel = 32)
    {
        int h = NewHostHandle();
        GdiObjects[h] = new GdiObject { Width = width, Height = height, BitsPixel = bitsPixel };
        return h;
    }

    static int GdiRemove(int h) => GdiObjects.Remove(h) ? 1 : 0;

    internal static unsafe HDC__* CreateCompatibleDC(HDC__* dc) => (HDC__*)NewGdiObject();

    /// <summary>
    /// The bits argument is ignored, so the bitmap gets no initial pixels, unlike GDI, which copies
    /// them in.
    /// </summary>
    internal static unsafe HBITMAP__* CreateBitmap(int width, int height, uint planes, uint bitsPerPixel, int bits) =>
        (HBITMAP__*)NewGdiObject(width, height, (int)(planes * bitsPerPixel));

    internal static unsafe HBITMAP__* CreateCompatibleBitmap(HDC__* dc, int width, int height) => (HBITMAP__*)NewGdiObject(width, height);

    /// <summary>
    /// One selection slot is kept for all object types, so selecting a pen replaces a selected
    /// bitmap; GDI keeps one per type and returns the previous object of the same type.
    /// </summary>
    internal static unsafe void* SelectObject(HDC__* dc, void* h)
    {
        if (!GdiObjects.TryGetValue((int)dc, out var context))
            return null;
        int old = context.Selected;
        context.Selected = (int)h;
        return (void*)old;
    }

    internal static unsafe int DeleteDC(HDC__* dc) => GdiRemove((int)dc);

    internal static unsafe int DeleteObject(void* h) => GdiRemove((int)h);

    // A BITMAP of the 32-bit layout: type, width, height, bytes per row, planes, bits per pixel,
    // bits pointer.
    internal static unsafe int GetObjectW(int h, int size, void* buffer)
    {
        if (!GdiObjects.TryGetValue(h, out var bitmap) || size < 24)
            return 0;
        int* header = (int*)buffer;
        header[0] = 0;
        header[1] = bitmap.Width;
        header[2] = bitmap.Height;
        header[3] = (bitmap.Width * bitmap.BitsPixel + 15) / 16 * 2;
        ((ushort*)buffer)[8] = 1;
        ((ushort*)buffer)[9] = (ushort)bitmap.BitsPixel;
        header[5] = 0;
        return 24;
    }

    internal static unsafe uint SetBkColor(HDC__* dc, uint color)
    {
        if (!GdiObjects.TryGetValue((int)dc, out var context))
            return 0xFFFFFFFF;
        uint old = context.BkColor;
        context.BkColor = color;
        return old;
    }

    /// <summary>
    /// No pixels are copied and the source context is not checked; the result only tells whether
    /// the destination is a known context.
    /// </summary>
    internal static unsafe int BitBlt(HDC__* dst, int x, int y, int width, int height, HDC__* src, int xSrc, int ySrc, uint rop) =>
        GdiObjects.ContainsKey((int)dst) ? 1 : 0;

    internal static unsafe int StretchBlt(HDC__* dst, int x, int y, int width, int height, HDC__* src, int xSrc, int ySrc, int srcWidth, int srcHeight, uint rop) =>
        GdiObjects.ContainsKey((int)dst) ? 1 : 0;

    internal static unsafe int Polygon(HDC__* dc, tagPOINT* points, int count) => GdiObjects.ContainsKey((int)dc) && count >= 2 ? 1 : 0;

    // GDI+
    // GdiplusStartup is in StartHost.cs.
    internal static void GdiplusShutdown(uint token) => GdiplusTokens.Remove(token);

    static unsafe Gdiplus.Status GdipDelete(void* h) => GdiRemove((int)h) == 1 ? Gdiplus.Status.Ok : Gdiplus.Status.InvalidParameter;

    internal static unsafe Gdiplus.Status GdipDrawString(Gdiplus.GpGraphics* graphics, char* text, int length, Gdiplus.GpFont* font, Gdiplus.RectF* layout, Gdiplus.GpStringFormat* format, Gdiplus.GpBrush* brush) =>
        graphics == null || text == null || font == null || brush == null ? Gdiplus.Status.InvalidParameter : Gdiplus.Status.Ok;

    internal static unsafe Gdiplus.Status GdipDeleteFont(Gdiplus.GpFont* font) => GdipDelete(font);

    internal static unsafe Gdiplus.Status GdipDeleteFontFamily(Gdiplus.GpFontFamily* family) => GdipDelete(family);

    internal static unsafe Gdiplus.Status GdipDeleteGraphics(Gdiplus.GpGraphics* graphics) => GdipDelete(graphics);

    internal static unsafe Gdiplus.Status GdipDeleteStringFormat(Gdiplus.GpStringFormat* format) => GdipDelete(format);

    internal static unsafe Gdiplus.Status GdipDeletePen(int pen) => GdipDelete((void*)pen);

    internal static unsafe void GdipFree(void* p) => OperatorDelete(p);
}
