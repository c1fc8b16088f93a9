// Stand-in for the DirectX wrapper's device (SGP), which can't be had here: the frame is a
// Bitmap the size of the render control, cleared with GDI+ and shown as the control's Image.
using System.Drawing;
using System.Windows.Forms;

namespace SGP
{
    public class ManagedDirect3D
    {
        public static readonly ManagedDirect3D Instance = new ManagedDirect3D();
        private PictureBox Target;
        internal Bitmap Frame;

        public void Initialize(PictureBox target)
        {
            Target = target;
            Frame = new Bitmap(target.ClientSize.Width, target.ClientSize.Height);
        }

        public void Clear(Color color)
        {
            using (Graphics g = Graphics.FromImage(Frame)) g.Clear(color);
        }

        public void Present()
        {
            Target.Image = Frame;
            Target.Invalidate();
        }
    }
}
