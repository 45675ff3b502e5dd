// Stands in for CsGL's OpenGL, GL, GLU and GLUT classes: the calls CDaldarexGL makes, handed on to Mesa's libGL and libGLU.
using System;
using System.Runtime.InteropServices;

namespace CsGL.OpenGL
{
    [StructLayout(LayoutKind.Sequential)]
    public struct GLUquadric
    {
        public IntPtr Handle;
    }

    public class OpenGL
    {
        const string Lib = "libGL.so.1";
        [DllImport(Lib)] public static extern void glColor3f(float red, float green, float blue);
        [DllImport(Lib)] public static extern void glColorMaterial(uint face, uint mode);
        [DllImport(Lib)] public static extern void glShadeModel(uint mode);
        [DllImport(Lib)] public static extern void glClearColor(float red, float green, float blue, float alpha);
        [DllImport(Lib)] public static extern void glClearDepth(double depth);
        [DllImport(Lib)] public static extern void glClear(uint mask);
        [DllImport(Lib)] public static extern void glEnable(uint cap);
        [DllImport(Lib)] public static extern void glDisable(uint cap);
        [DllImport(Lib)] public static extern void glDepthFunc(uint func);
        [DllImport(Lib)] public static extern void glDepthRange(double zNear, double zFar);
        [DllImport(Lib)] public static extern void glHint(uint target, uint mode);
        [DllImport(Lib)] public static extern void glMatrixMode(uint mode);
        [DllImport(Lib)] public static extern void glLoadIdentity();
        [DllImport(Lib)] public static extern void glFlush();
        [DllImport(Lib)] public static extern void glOrtho(double left, double right, double bottom, double top, double zNear, double zFar);
        [DllImport(Lib)] public static extern void glFrontFace(uint mode);
        [DllImport(Lib)] public static extern void glLightf(uint light, uint pname, float param);
        [DllImport(Lib)] public static extern void glMateriali(uint face, uint pname, int param);
        [DllImport(Lib)] public static extern void glRasterPos2i(int x, int y);
        [DllImport(Lib)] public static extern void glTranslated(double x, double y, double z);
        [DllImport(Lib)] public static extern void glTranslatef(float x, float y, float z);
        [DllImport(Lib)] public static extern void glRotated(double angle, double x, double y, double z);
        [DllImport(Lib)] public static extern void glRotatef(float angle, float x, float y, float z);
        [DllImport(Lib)] public static extern void glBegin(uint mode);
        [DllImport(Lib)] public static extern void glEnd();
        [DllImport(Lib)] public static extern void glTexCoord2f(float s, float t);
        [DllImport(Lib)] public static extern void glVertex3f(float x, float y, float z);
        [DllImport(Lib)] public static extern void glPushMatrix();
        [DllImport(Lib)] public static extern void glPopMatrix();
        [DllImport(Lib)] public static extern int glRenderMode(uint mode);
        [DllImport(Lib)] public static extern void glInitNames();
        [DllImport(Lib)] public static extern void glLoadName(uint name);
        [DllImport(Lib)] public static extern void glPushName(uint name);
        [DllImport(Lib)] public static extern void glPopName();
        [DllImport(Lib)] public static extern void glBindTexture(uint target, uint texture);
        [DllImport(Lib)] public static extern void glBlendFunc(uint sfactor, uint dfactor);
    }

    public class GL
    {
        const string Lib = "libGL.so.1";
        [DllImport(Lib)] public static extern void glColor3fv(float[] v);
        [DllImport(Lib)] public static extern void glLightModelfv(uint pname, float[] someParams);
        [DllImport(Lib)] public static extern void glLightfv(uint light, uint pname, float[] someParams);
        [DllImport(Lib)] public static extern void glMaterialfv(uint face, uint pname, ref float someParams);
        [DllImport(Lib)] public static extern void glMaterialfv(uint face, uint pname, float[] someParams);
        [DllImport(Lib)] public static extern void glMaterialfv(uint face, uint pname, IntPtr someParams);
        [DllImport(Lib)] public static extern void glLoadMatrixf(float[] m);
        [DllImport(Lib)] public static extern void glGetIntegerv(uint pname, out int someParam);
        [DllImport(Lib)] public static extern void glGetIntegerv(uint pname, out uint someParam);
        [DllImport(Lib)] public static extern void glGetIntegerv(uint pname, [Out] int[] someParams);
        [DllImport(Lib)] public static extern void glGetIntegerv(uint pname, [Out] uint[] someParams);
        [DllImport(Lib)] public static extern void glSelectBuffer(int size, IntPtr buffer);
        [DllImport("libGLU.so.1")] public static extern void gluPickMatrix(double x, double y, double delX, double delY, int[] viewport);

        // GL writes the hits into the buffer later, when glRenderMode leaves GL_SELECT, so the array stays pinned till the next buffer.
        static GCHandle selectBuffer;
        public static void glSelectBuffer(int size, uint[] buffer)
        {
            if (selectBuffer.IsAllocated)
                selectBuffer.Free();
            selectBuffer = GCHandle.Alloc(buffer, GCHandleType.Pinned);
            glSelectBuffer(size, selectBuffer.AddrOfPinnedObject());
        }
    }

    public class GLU
    {
        const string Lib = "libGLU.so.1";
        [DllImport(Lib)] public static extern void gluLookAt(double eyeX, double eyeY, double eyeZ, double centerX, double centerY, double centerZ, double upX, double upY, double upZ);
        [DllImport(Lib)] public static extern GLUquadric gluNewQuadric();
        [DllImport(Lib)] public static extern void gluQuadricDrawStyle(GLUquadric quad, uint draw);
        [DllImport(Lib)] public static extern void gluQuadricNormals(GLUquadric quad, uint normal);
        [DllImport(Lib)] public static extern void gluCylinder(GLUquadric quad, double myBase, double top, double height, int slices, int stacks);
        [DllImport(Lib)] public static extern void gluDisk(GLUquadric quad, double inner, double outer, int slices, int loops);
        [DllImport(Lib)] public static extern void gluDeleteQuadric(GLUquadric quad);
        [DllImport(Lib)] public static extern void gluSphere(GLUquadric quad, double radius, int slices, int stacks);
    }

    public class GLUT
    {
        public static void glutSolidCone(double conebase, double height, int slices, int stacks)
        {
            Cone(100012, conebase, height, slices, stacks);
        }

        public static void glutWireCone(double conebase, double height, int slices, int stacks)
        {
            Cone(100011, conebase, height, slices, stacks);
        }

        // Side from the base at z = 0 up to the tip at z = height, and the base disk turned to face -Z.
        static void Cone(uint drawStyle, double conebase, double height, int slices, int stacks)
        {
            GLUquadric quad = GLU.gluNewQuadric();
            GLU.gluQuadricDrawStyle(quad, drawStyle);
            GLU.gluCylinder(quad, conebase, 0, height, slices, stacks);
            OpenGL.glPushMatrix();
            OpenGL.glRotated(180, 1, 0, 0);
            GLU.gluDisk(quad, 0, conebase, slices, 1);
            OpenGL.glPopMatrix();
            GLU.gluDeleteQuadric(quad);
        }
    }
}
