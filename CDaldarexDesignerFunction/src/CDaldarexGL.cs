/*
 * Wraps the CsGL OpenGL, GLU and GLUT entry points as instance methods on a Windows Forms OpenGL
 * control, so drawing code can call them through the control. The public constants hold the
 * numeric enum values that are passed into those wrappers. Each wrapper forwards its arguments
 * unchanged to the static binding and adds no state or checks. Every call acts on the current
 * rendering context. InitGLContext sets a fixed starting state of smooth shading, a black clear
 * colour and less-or-equal depth testing, and Init runs it again on request.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Imaging;

using CsGL.OpenGL;
using CDaldarexInverseKinematicsFunction;

namespace CDaldarexDesignerFunction
{
    public class CDaldarexGL : OpenGLControl
    {
        /// <summary>
        /// Only fills the two ref parameters with the picture box and DockStyle.Fill. The control's
        /// own Parent and Dock are left unchanged, so the caller must apply the returned values.
        /// </summary>
        public void InitSetting(PictureBox picMain, ref Control ctrlParent, ref DockStyle dockDock)
        {
            ctrlParent = picMain;
            dockDock = DockStyle.Fill;
        }
        /// <summary>
        /// Enum values passed as uint into the wrappers below. They are mutable static fields, so
        /// reassigning one changes every later call that reads it.
        /// </summary>
        public static uint GL_SRC_ALPHA = 0x0302;
        public static uint GL_ONE_MINUS_SRC_ALPHA = 0x0303;
        public static uint GL_BLEND = 0x0BE2;
        public static uint GL_POLYGON = 0x0009;
        public static uint GL_TRIANGLES = 0x0004;
        public static uint GL_TRIANGLE_FAN = 0x0006;
        public static uint GL_TRIANGLE_STRIP = 0x0005;
        public static uint GL_CW = 0x0900;
        public static uint GL_FILL = 0x1B02;
        public static uint GL_LINE_SMOOTH = 0x0B20;
        public static uint GL_LINE_STIPPLE = 0x0B24;
        public static uint GL_LINE_STRIP = 0x0003;
        /// <summary>
        /// GLU quadric settings share the 100000 range and feed gluQuadricNormals and
        /// gluQuadricDrawStyle, not the core GL calls.
        /// </summary>
        public static uint GLU_SMOOTH = 100000;
        public static uint GLU_FILL = 100012;
        public static uint GLU_LINE = 100011;
        public static uint GL_QUADS = 0x0007;
        public static uint GL_LINE_LOOP = 0x0002;
        public static uint GL_RENDER = 0x1C00;
        public static uint GL_SMOOTH = 0x1D01;
        public static uint GL_FLAT = 0x1D00;
        public static uint GL_COLOR_BUFFER_BIT = 0x00004000;
        public static uint GL_COLOR_MATERIAL = 0x0B57;
        public static uint GL_DEPTH_BUFFER_BIT = 0x00000100;
        public static uint GL_DEPTH_TEST = 0x0B71;
        public static uint GL_TEXTURE_2D = 0x0DE1;
        public static uint GL_LIGHTING = 0x0B50;
        public static uint GL_CULL_FACE = 0x0B44;
        public static uint GL_LIGHT0 = 0x4000;
        public static uint GL_PERSPECTIVE_CORRECTION_HINT = 0x0C50;
        public static uint GL_NICEST = 0x1102;
        public static uint GL_LEQUAL = 0x0203;
        public static uint GL_PROJECTION = 0x1701;
        public static uint GL_MODELVIEW = 0x1700;
        public static uint GL_LIGHT_MODEL_AMBIENT = 0x0B53;
        public static uint GL_POSITION = 0x1203;
        public static uint GL_AMBIENT = 0x1200;
        public static uint GL_AMBIENT_AND_DIFFUSE = 0x1602;
        public static uint GL_DIFFUSE = 0x1201;
        public static uint GL_SPECULAR = 0x1202;
        public static uint GL_SPOT_CUTOFF = 0x1206;
        public static uint GL_FRONT = 0x0404;
        public static uint GL_FRONT_AND_BACK = 0x0408;
        public static uint GL_SHININESS = 0x1601;
        public static uint GL_VIEWPORT = 0x0BA2;
        public static uint GL_SELECT = 0x1C02;

        public void glColor3f(float red, float green, float blue)
        {
            OpenGL.glColor3f(red, green, blue);
        }
        /// <summary>
        /// Reads three floats as red, green and blue, so the array needs at least three elements.
        /// </summary>
        public void glColor3fv(float[] v)
        {
            GL.glColor3fv(v);
        }
        public void glColorMaterial(uint face, uint mode)
        {
            OpenGL.glColorMaterial(face, mode);
        }
        public void glShadeModel(uint mode)
        {
            OpenGL.glShadeModel(mode);
        }
        public void glClearColor(float red, float green, float blue, float alpha)
        {
            OpenGL.glClearColor(red, green, blue, alpha);
        }
        public void glClearDepth(double depth)
        {
            OpenGL.glClearDepth(depth);
        }
        public void glClear(uint mask)
        {
            OpenGL.glClear(mask);
        }
        public void glEnable(uint cap)
        {
            OpenGL.glEnable(cap);
        }
        public void glDisable(uint cap)
        {
            OpenGL.glDisable(cap);
        }
        public void glDepthFunc(uint func)
        {
            OpenGL.glDepthFunc(func);
        }
        public void glDepthRange(double zNear, double zFar)
        {
            OpenGL.glDepthRange(zNear, zFar);
        }
        public void glHint(uint target, uint mode)
        {
            OpenGL.glHint(target, mode);
        }
        /// <summary>
        /// Sets which matrix stack the following load, multiply, push and pop calls affect.
        /// </summary>
        public void glMatrixMode(uint mode)
        {
            OpenGL.glMatrixMode(mode);
        }
        public void glLoadIdentity()
        {
            OpenGL.glLoadIdentity();
        }
        public void glFlush()
        {
            OpenGL.glFlush();
        }
        /// <summary>
        /// Multiplies the current matrix rather than replacing it, so glLoadIdentity normally comes
        /// first.
        /// </summary>
        public void glOrtho(double left, double right, double bottom, double top, double zNear, double zFar)
        {
            OpenGL.glOrtho(left, right, bottom, top, zNear, zFar);
        }
        /// <summary>
        /// Multiplies a viewing transform onto the current matrix, usually the modelview after
        /// glMatrixMode and glLoadIdentity.
        /// </summary>
        public void gluLookAt(double eyeX, double eyeY, double eyeZ, double centerX, double centerY, double centerZ, double upX, double upY, double upZ)
        {
            GLU.gluLookAt(eyeX, eyeY, eyeZ, centerX, centerY, centerZ, upX, upY, upZ);
        }
        public void glFrontFace(uint mode)
        {
            OpenGL.glFrontFace(mode);
        }
        /// <summary>
        /// The array must hold as many values as pname needs, for example four for
        /// GL_LIGHT_MODEL_AMBIENT.
        /// </summary>
        public void glLightModelfv(uint pname, float[] someParams)
        {
            GL.glLightModelfv(pname, someParams);
        }
        public void glLightfv(uint light, uint pname, float[] someParams)
        {
            GL.glLightfv(light, pname, someParams);
        }
        public void glLightf(uint light, uint pname, float param)
        {
            OpenGL.glLightf(light, pname, param);
        }
        /// <summary>
        /// Passes the address of a single float. For pnames that read four values, such as
        /// GL_AMBIENT, the variable must be the first of four contiguous floats.
        /// </summary>
        public void glMaterialfv(uint face, uint pname, ref float someParams)
        {
            GL.glMaterialfv(face, pname, ref someParams);
        }
        public void glMaterialfv(uint face, uint pname, float[] someParams)
        {
            GL.glMaterialfv(face, pname, someParams);
        }
        /// <summary>
        /// The pointer must address enough floats for pname and stay valid for the call.
        /// </summary>
        public void glMaterialfv(uint face, uint pname, IntPtr someParams)
        {
            GL.glMaterialfv(face, pname, someParams);
        }
        public void glMateriali(uint face, uint pname, int param)
        {
            OpenGL.glMateriali(face, pname, param);
        }
        public void glRasterPos2i(int x, int y)
        {
            OpenGL.glRasterPos2i(x, y);
        }
        public void glTranslated(double x, double y, double z)
        {
            OpenGL.glTranslated(x, y, z);
        }
        public void glTranslatef(float x, float y, float z)
        {
            OpenGL.glTranslatef(x, y, z);
        }
        /// <summary>
        /// The angle is in degrees, and the rotation is about the axis (x, y, z) through the
        /// origin.
        /// </summary>
        public void glRotated(double angle, double x, double y, double z)
        {
            OpenGL.glRotated(angle, x, y, z);
        }
        public void glRotatef(float angle, float x, float y, float z)
        {
            OpenGL.glRotatef(angle, x, y, z);
        }
        /// <summary>
        /// Must be paired with glEnd. Only vertex, colour, texture-coordinate and similar
        /// per-vertex calls are valid in between.
        /// </summary>
        public void glBegin(uint mode)
        {
            OpenGL.glBegin(mode);
        }
        public void glEnd()
        {
            OpenGL.glEnd();
        }
        public void glTexCoord2f(float s, float t)
        {
            OpenGL.glTexCoord2f(s, t);
        }
        public void glVertex3f(float x, float y, float z)
        {
            OpenGL.glVertex3f(x, y, z);
        }
        /// <summary>
        /// Each push needs a matching pop on the same matrix stack, or the stack overflows or
        /// underflows over repeated frames.
        /// </summary>
        public void glPushMatrix()
        {
            OpenGL.glPushMatrix();
        }
        public void glPopMatrix()
        {
            OpenGL.glPopMatrix();
        }
        /// <summary>
        /// Replaces the current matrix with 16 floats in column-major order.
        /// </summary>
        public void glLoadMatrixf(float[] m)
        {
            GL.glLoadMatrixf(m);
        }
        public void glGetIntegerv(uint pname, out int someParam)
        {
            GL.glGetIntegerv(pname, out someParam);
        }
        public void glGetIntegerv(uint pname, out uint someParam)
        {
            GL.glGetIntegerv(pname, out someParam);
        }
        /// <summary>
        /// The array must be large enough for pname, for example four ints for GL_VIEWPORT, as
        /// gluPickMatrix later expects.
        /// </summary>
        public void glGetIntegerv(uint pname, int[] someParams)
        {
            GL.glGetIntegerv(pname, someParams);
        }
        public void glGetIntegerv(uint pname, uint[] someParams)
        {
            GL.glGetIntegerv(pname, someParams);
        }
        /// <summary>
        /// The buffer must be set before glRenderMode(GL_SELECT). The memory behind the pointer
        /// must stay valid until selection mode is left, because hit records are written into it
        /// then.
        /// </summary>
        public void glSelectBuffer(int size, IntPtr buffer)
        {
            GL.glSelectBuffer(size, buffer);
        }
        public void glSelectBuffer(int size, uint[] buffer)
        {
            GL.glSelectBuffer(size, buffer);
        }
        /// <summary>
        /// On leaving GL_SELECT, returns the number of hit records written, or a negative value if
        /// the buffer overflowed.
        /// </summary>
        public int glRenderMode(uint mode)
        {
            return OpenGL.glRenderMode(mode);
        }
        /// <summary>
        /// Multiplies a picking region centred at (x, y) with size delX by delY onto the current
        /// matrix. The four-element viewport array normally comes from glGetIntegerv with
        /// GL_VIEWPORT.
        /// </summary>
        public void gluPickMatrix(double x, double y, double delX, double delY, int[] viewport)
        {
            GL.gluPickMatrix(x, y, delX, delY, viewport);
        }
        public void glInitNames()
        {
            OpenGL.glInitNames();
        }
        /// <summary>
        /// Replaces the top of the name stack, so glInitNames and a glPushName must come first or
        /// the call fails.
        /// </summary>
        public void glLoadName(uint name)
        {
            OpenGL.glLoadName(name);
        }
        public void glPushName(uint name)
        {
            OpenGL.glPushName(name);
        }
        public void glPopName()
        {
            OpenGL.glPopName();
        }
        public void glBindTexture(uint target, uint texture)
        {
            OpenGL.glBindTexture(target, texture);
        }
        /// <summary>
        /// Each quadric returned here should later be released with gluDeleteQuadric.
        /// </summary>
        public GLUquadric gluNewQuadric()
        {
            return GLU.gluNewQuadric();
        }
        public void glBlendFunc(uint sfactor, uint dfactor)
        {
            OpenGL.glBlendFunc(sfactor, dfactor);
        }
        /// <summary>
        /// Draw style and normals are stored on the quadric and apply to every later cylinder, disk
        /// or sphere drawn with it.
        /// </summary>
        public void gluQuadricDrawStyle(GLUquadric quad, uint draw)
        {
            GLU.gluQuadricDrawStyle(quad, draw);
        }
        public void gluQuadricNormals(GLUquadric quad, uint normal)
        {
            GLU.gluQuadricNormals(quad, normal);
        }
        public void gluCylinder(GLUquadric quad, double myBase, double top, double height, int slices, int stacks)
        {
            GLU.gluCylinder(quad, myBase, top, height, slices, stacks);
        }
        public void gluDisk(GLUquadric quad, double inner, double outer, int slices, int loops)
        {
            GLU.gluDisk(quad, inner, outer, slices, loops);
        }
        public void gluDeleteQuadric(GLUquadric quad)
        {
            GLU.gluDeleteQuadric(quad);
        }
        public void gluSphere(GLUquadric quad, double radius, int slices, int stacks)
        {
            GLU.gluSphere(quad, radius, slices, stacks);
        }
        /// <summary>
        /// GLUT draws the cone from its base at the origin along the positive z axis, so the caller
        /// positions it with the current matrix first.
        /// </summary>
        public void glutSolidCone(double conebase, double height, int slices, int stacks)
        {
            GLUT.glutSolidCone(conebase, height, slices, stacks);
        }
        public void glutWireCone(double conebase, double height, int slices, int stacks)
        {
            GLUT.glutWireCone(conebase, height, slices, stacks);
        }
        /// <summary>
        /// Clearing depth to 1.0 with GL_LEQUAL lets a fragment at exactly the far plane, or at a
        /// depth equal to what is already drawn, still pass. The clear alpha of 0.5 only matters if
        /// the framebuffer keeps alpha.
        /// </summary>
        protected override void InitGLContext()
        {
            glShadeModel(GL_SMOOTH);
            glClearColor(0.0f, 0.0f, 0.0f, 0.5f);
            glClearDepth(1.0f);
            glEnable(GL_DEPTH_TEST);
            glDepthFunc(GL_LEQUAL);
            glHint(GL_PERSPECTIVE_CORRECTION_HINT, GL_NICEST);
        }
        /// <summary>
        /// Re-runs the same state setup, which overwrites any shading, clear or depth settings
        /// changed since then. It needs a current context to act on.
        /// </summary>
        public void Init()
        {
            InitGLContext();
        }
    }
}
