// Stands in for CsGL's OpenGLControl: a Windows Forms control drawn by OpenGL through GLX and Mesa's libGL.
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace CsGL.OpenGL
{
    public class OpenGLControl : Control
    {
        [DllImport("libX11.so.6")] static extern IntPtr XOpenDisplay(IntPtr name);
        [DllImport("libX11.so.6")] static extern int XGetWindowAttributes(IntPtr dpy, IntPtr window, byte[] attributes);
        [DllImport("libX11.so.6")] static extern IntPtr XVisualIDFromVisual(IntPtr visual);
        [DllImport("libX11.so.6")] static extern IntPtr XGetVisualInfo(IntPtr dpy, long mask, byte[] template, out int count);
        [DllImport("libX11.so.6")] static extern int XFree(IntPtr data);
        [DllImport("libGL.so.1")] static extern IntPtr glXCreateContext(IntPtr dpy, IntPtr visualInfo, IntPtr shareList, bool direct);
        [DllImport("libGL.so.1")] static extern bool glXMakeCurrent(IntPtr dpy, IntPtr drawable, IntPtr context);
        [DllImport("libGL.so.1")] static extern void glXSwapBuffers(IntPtr dpy, IntPtr drawable);
        [DllImport("libGL.so.1")] static extern void glXDestroyContext(IntPtr dpy, IntPtr context);
        [DllImport("libGL.so.1")] static extern void glViewport(int x, int y, int width, int height);

        static IntPtr display;
        IntPtr context;

        public OpenGLControl()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.Opaque, true);
        }

        protected virtual void InitGLContext()
        {
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            if (display == IntPtr.Zero)
                display = XOpenDisplay(IntPtr.Zero);
            // The context takes the visual of the control's own X window.
            byte[] attributes = new byte[256], template = new byte[64];
            XGetWindowAttributes(display, Handle, attributes);
            IntPtr visualId = XVisualIDFromVisual((IntPtr)BitConverter.ToInt64(attributes, 24));
            BitConverter.GetBytes(visualId.ToInt64()).CopyTo(template, 8);
            IntPtr visualInfo = XGetVisualInfo(display, 1, template, out int count);
            context = glXCreateContext(display, visualInfo, IntPtr.Zero, true);
            XFree(visualInfo);
            glXMakeCurrent(display, Handle, context);
            InitGLContext();
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            glXMakeCurrent(display, IntPtr.Zero, IntPtr.Zero);
            glXDestroyContext(display, context);
            context = IntPtr.Zero;
            base.OnHandleDestroyed(e);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            if (context == IntPtr.Zero)
                return;
            glXMakeCurrent(display, Handle, context);
            glViewport(0, 0, ClientSize.Width, ClientSize.Height);
            Invalidate();
        }

        /// <summary>
        /// Between making the context current and swapping, drawing is left to Paint handlers and
        /// OnPaint overrides, since this stub has no glDraw for a subclass to override, unlike
        /// CsGL's control, which calls glDraw while painting.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            glXMakeCurrent(display, Handle, context);
            base.OnPaint(e);
            glXSwapBuffers(display, Handle);
        }
    }
}
