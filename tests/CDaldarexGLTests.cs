/*
 * Hosts a CDaldarexGL control docked in a shown form and checks two things through its GL wrapper
 * methods. The viewport must equal the control's client size, and select-mode picking must report
 * the name of the triangle under the pick point.
 */
using System.Drawing;
using System.Windows.Forms;
using CDaldarexDesignerFunction;
using Xunit;

public class CDaldarexGLTests
{
    /// <summary>
    /// Init runs only after the form is shown and pending messages are processed, so the control
    /// already has its docked size.
    /// </summary>
    static CDaldarexGL Show(Form form)
    {
        CDaldarexGL gl = new CDaldarexGL { Dock = DockStyle.Fill };
        form.ClientSize = new Size(320, 240);
        form.Controls.Add(gl);
        form.Show();
        Application.DoEvents();
        gl.Init();
        return gl;
    }

    [Fact]
    public void ViewportIsTheControlsSize()
    {
        using (Form form = new Form())
        {
            CDaldarexGL gl = Show(form);
            int[] viewport = new int[4];
            gl.glGetIntegerv(CDaldarexGL.GL_VIEWPORT, viewport);
            Assert.Equal(new[] { 0, 0, gl.ClientSize.Width, gl.ClientSize.Height }, viewport);
        }
    }

    [Fact]
    public void PickAtTriangleCentreHitsItsName()
    {
        using (Form form = new Form())
        {
            CDaldarexGL gl = Show(form);
            int[] viewport = new int[4];
            uint[] buffer = new uint[32];
            gl.glGetIntegerv(CDaldarexGL.GL_VIEWPORT, viewport);
            gl.glSelectBuffer(buffer.Length, buffer);
            gl.glRenderMode(CDaldarexGL.GL_SELECT);
            gl.glInitNames();
            gl.glPushName(0);
            gl.glMatrixMode(CDaldarexGL.GL_PROJECTION);
            gl.glLoadIdentity();
            // Restricts selection to a 2×2-pixel region at the viewport centre. It is multiplied
            // in before the orthographic projection, as gluPickMatrix requires.
            gl.gluPickMatrix(viewport[2] / 2.0, viewport[3] / 2.0, 2, 2, viewport);
            gl.glOrtho(-1, 1, -1, 1, -1, 1);
            gl.glMatrixMode(CDaldarexGL.GL_MODELVIEW);
            gl.glLoadIdentity();
            // Name 7 is centred on the pick point, name 8 lies to its right.
            foreach (uint name in new uint[] { 7, 8 })
            {
                float x = name == 7 ? 0 : 0.8f;
                gl.glLoadName(name);
                gl.glBegin(CDaldarexGL.GL_TRIANGLES);
                gl.glVertex3f(x - 0.15f, -0.1f, 0);
                gl.glVertex3f(x + 0.15f, -0.1f, 0);
                gl.glVertex3f(x, 0.2f, 0);
                gl.glEnd();
            }
            // Leaving select mode returns the hit count, and only triangle 7 covers the centre. A
            // hit record is laid out as name count, min depth, max depth, then names, so buffer[0]
            // is 1 and buffer[3] is 7.
            Assert.Equal(1, gl.glRenderMode(CDaldarexGL.GL_RENDER));
            Assert.Equal(new uint[] { 1, 7 }, new[] { buffer[0], buffer[3] });
        }
    }
}
