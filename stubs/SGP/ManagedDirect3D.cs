// Stand-in for the DirectX wrapper's device (SGP), which can't be had here: the frame is a
// Bitmap the size of the render control, drawn on with GDI+ and shown as the control's Image.
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace SGP
{
    public class ManagedDirect3D
    {
        public static readonly ManagedDirect3D Instance = new ManagedDirect3D();
        private PictureBox Target;
        private Bitmap Frame;
        internal Graphics Canvas;

        public void Initialize(PictureBox target)
        {
            Target = target;
            Frame = new Bitmap(target.ClientSize.Width, target.ClientSize.Height);
            Canvas = Graphics.FromImage(Frame);
            Canvas.InterpolationMode = InterpolationMode.NearestNeighbor;
        }

        public void Clear(Color color)
        {
            Canvas.Clear(color);
        }

        public void Present()
        {
            Target.Image = Frame;
            Target.Invalidate();
        }
    }
}
