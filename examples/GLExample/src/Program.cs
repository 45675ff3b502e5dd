/*
 * Draws a lit scene of four named shapes (a triangle, a sphere, a cylinder and a cone) into a
 * CDaldarexGL control that takes the picture box's place. DrawScene serves both paths. The Paint
 * handler calls it to render normally. Pick switches to GL_SELECT around it, narrows the
 * projection to a 3-by-3 pixel window at the click, and reads the hit records back from the select
 * buffer. Each name loaded for a shape indexes astrName.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using CsGL.OpenGL;
using CDaldarexDesignerFunction;

namespace GLExample
{
    /// <summary>
    /// A lit scene drawn through CDaldarexGL in a picture box; a click picks the named shapes under
    /// the pointer and prints them.
    /// </summary>
    public class MainForm : Form
    {
        /// <summary>
        /// Indexed by the GL names loaded in DrawScene, 1 to 4; entry 0 matches the placeholder
        /// name pushed before any shape.
        /// </summary>
        static readonly string[] astrName = { "", "triangle", "sphere", "cylinder", "cone" };
        PictureBox picMain = new PictureBox();
        CDaldarexGL gl = new CDaldarexGL();

        public MainForm()
        {
            Text = "CDaldarexGL";
            ClientSize = new Size(480, 360);
            picMain.Dock = DockStyle.Fill;
            Controls.Add(picMain);
            Control ctrlParent = null;
            DockStyle dockDock = DockStyle.None;
            gl.InitSetting(picMain, ref ctrlParent, ref dockDock);
            gl.Parent = ctrlParent;
            gl.Dock = dockDock;
            gl.Paint += (s, e) => DrawScene(false, 0, 0);
            gl.MouseClick += (s, e) => Pick(e.X, e.Y);
        }

        void DrawScene(bool bSelect, int nX, int nY)
        {
            int[] anViewport = new int[4];
            gl.glGetIntegerv(CDaldarexGL.GL_VIEWPORT, anViewport);
            gl.glMatrixMode(CDaldarexGL.GL_PROJECTION);
            gl.glLoadIdentity();
            if (bSelect)
                gl.gluPickMatrix(nX, anViewport[3] - nY, 3, 3, anViewport);
            // Max keeps a zero-height viewport from dividing by zero; a 480 by 360 viewport gives
            // an aspect of 1.33 and an x range of about -2.67 to 2.67.
            double dAspect = (double)anViewport[2] / Math.Max(1, anViewport[3]);
            gl.glOrtho(-2 * dAspect, 2 * dAspect, -2, 2, -10, 10);
            gl.glMatrixMode(CDaldarexGL.GL_MODELVIEW);
            gl.glLoadIdentity();
            gl.gluLookAt(0, 1, 5, 0, 0, 0, 0, 1, 0);

            gl.glClear(CDaldarexGL.GL_COLOR_BUFFER_BIT | CDaldarexGL.GL_DEPTH_BUFFER_BIT);
            gl.glEnable(CDaldarexGL.GL_LIGHTING);
            gl.glEnable(CDaldarexGL.GL_LIGHT0);
            gl.glLightfv(CDaldarexGL.GL_LIGHT0, CDaldarexGL.GL_POSITION, new float[] { 2, 3, 4, 0 });
            gl.glLightfv(CDaldarexGL.GL_LIGHT0, CDaldarexGL.GL_DIFFUSE, new float[] { 1, 1, 1, 1 });
            gl.glEnable(CDaldarexGL.GL_COLOR_MATERIAL);
            gl.glColorMaterial(CDaldarexGL.GL_FRONT_AND_BACK, CDaldarexGL.GL_AMBIENT_AND_DIFFUSE);
            gl.glInitNames();
            // glLoadName replaces the top of the name stack, so one name must be pushed first;
            // this placeholder 0 is replaced before each shape.
            gl.glPushName(0);

            gl.glLoadName(1);
            gl.glBegin(CDaldarexGL.GL_TRIANGLES);
            gl.glColor3f(1, 0, 0); gl.glVertex3f(-2.5f, -1, 0);
            gl.glColor3f(0, 1, 0); gl.glVertex3f(-0.9f, -1, 0);
            gl.glColor3f(0, 0, 1); gl.glVertex3f(-1.7f, 0.5f, 0);
            gl.glEnd();

            GLUquadric quad = gl.gluNewQuadric();
            gl.gluQuadricNormals(quad, CDaldarexGL.GLU_SMOOTH);
            gl.glLoadName(2);
            gl.glColor3f(1, 0.8f, 0.2f);
            gl.glPushMatrix();
            gl.glTranslatef(0, 0.9f, 0);
            gl.gluSphere(quad, 0.6, 32, 16);
            gl.glPopMatrix();
            gl.glLoadName(3);
            gl.glColor3f(0.2f, 0.6f, 1);
            gl.glPushMatrix();
            gl.glTranslatef(0, -1.2f, 0);
            gl.glRotatef(-90, 1, 0, 0);
            gl.gluCylinder(quad, 0.5, 0.5, 1.2, 32, 1);
            gl.glPopMatrix();
            // The quadric is deleted after the cylinder, the last shape drawn with it; the cone is
            // drawn by glutSolidCone and does not need it.
            gl.gluDeleteQuadric(quad);
            gl.glLoadName(4);
            gl.glColor3f(0.3f, 1, 0.4f);
            gl.glPushMatrix();
            gl.glTranslatef(1.8f, -1, 0);
            gl.glRotatef(-90, 1, 0, 0);
            gl.glutSolidCone(0.6, 1.6, 32, 4);
            gl.glPopMatrix();
            gl.glFlush();
        }

        void Pick(int nX, int nY)
        {
            uint[] anBuffer = new uint[64];
            // The buffer must be set before entering GL_SELECT; 64 entries hold 16 hit records of
            // one name each (count, two depths, name).
            gl.glSelectBuffer(anBuffer.Length, anBuffer);
            gl.glRenderMode(CDaldarexGL.GL_SELECT);
            DrawScene(true, nX, nY);
            // Leaving selection mode returns the hit count, which is -1 if the records overflowed
            // the buffer; the loop below then prints nothing.
            int nHits = gl.glRenderMode(CDaldarexGL.GL_RENDER);
            Console.Write("click at {0},{1}: {2} hit(s)", nX, nY, nHits);
            // Each hit record: the name count, min and max depth, then the names.
            for (int i = 0, n = 0; i < nHits; i++, n += 3 + (int)anBuffer[n])
                for (int j = 0; j < anBuffer[n]; j++)
                    Console.Write(" {0}", astrName[anBuffer[n + 3 + j]]);
            Console.WriteLine();
            // Repaints so the scene is drawn again in render mode after the selection pass.
            gl.Invalidate();
        }

        [STAThread]
        static void Main()
        {
            Application.Run(new MainForm());
        }
    }
}
