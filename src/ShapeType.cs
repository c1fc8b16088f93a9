/*
 * Enumerates three shape kinds, POINT, LINE and RECT, with default values zero to two.
 */
using System.Windows.Forms;
using System.Drawing.Imaging;

namespace ParticleEditor
{
    enum ShapeType
    {
        POINT,
        LINE,
        RECT
    }
}
