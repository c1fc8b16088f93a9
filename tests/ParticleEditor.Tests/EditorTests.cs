/*
 * Exercises Emitter against the GDI+ frame of the SGP renderer, whose Instance, like the texture
 * manager's, is shared by every test. Initialized re-points the renderer at a 300 x 480 PictureBox
 * and runs Initialize while a timer closes its dialog. Burst fires InitializeParticles on such an
 * emitter with another emitter's settings. Frame draws at zero elapsed time and collects the
 * non-black pixels, so the assertions measure particle squares by their pixels.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace ParticleEditor.Tests
{
    public class EditorTests
    {
        /// <summary>
        /// Bursts start at Initialize's origin (150, 400), so a 50-pixel box plus a 16-pixel square
        /// still ends inside this frame.
        /// </summary>
        static readonly PictureBox Screen = new PictureBox { Size = new Size(300, 480) };

        // The test host runs from the SDK's folder, which is then the startup path: the art goes
        // into its resources folder, as the build puts it beside ParticleEditor.exe.
        static EditorTests()
        {
            string resources = Path.Combine(Application.StartupPath, "resources");
            Directory.CreateDirectory(resources);
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "resources", "Puff.png"), Path.Combine(resources, "Puff.png"), true);
        }

        // Runs what opens the folder dialog and cancels the dialog, as a user would.
        static T AnswerDialog<T>(Func<T> opensDialog)
        {
            // A Windows Forms timer ticks only while a message loop runs, which the modal dialog
            // supplies; it closes every open form, so a test shows its own forms only after this
            // returns.
            using (Timer closer = new Timer { Interval = 200 })
            {
                closer.Tick += delegate { foreach (Form f in Application.OpenForms.Cast<Form>().ToList()) f.Close(); };
                closer.Start();
                return opensDialog();
            }
        }

        /// <summary>
        /// The renderer is shared, so it is re-pointed at Screen each time, replacing any render
        /// area a MainForm left as its target.
        /// </summary>
        static Emitter Initialized(Emitter e)
        {
            SGP.ManagedDirect3D.Instance.Initialize(Screen);
            AnswerDialog(() => { e.Initialize(); return e; });
            return e;
        }

        // A burst from an emitter as Initialize leaves it, with the settings of another emitter.
        static Emitter Burst(int count, int box, int alpha, Color color1, Color color2, Action<Emitter> more = null)
        {
            // Lifetimes of a million seconds outlast any Update here, and equal initial and final
            // scale and alpha keep each square 16 pixels wide at one opacity.
            Emitter settings = new Emitter { NumOfParticles1 = count, EmitterWidth = box, EmitterHeight = box,
                LifetimeMin1 = 1000000, LifetimeMax1 = 1000000, ScaleInitialX1 = 1, ScaleInitialY1 = 1,
                ScaleFinalX1 = 1, ScaleFinalY1 = 1, AlphaInitial1 = alpha, AlphaFinal1 = alpha,
                Color11 = color1, Color21 = color2 };
            if (more != null) more(settings);
            Emitter e = Initialized(new Emitter());
            e.InitializeParticles(settings);
            return e;
        }

        // The pixels that Show draws, by position, on a black frame.
        static Dictionary<Point, Color> Frame(Emitter e)
        {
            SGP.ManagedDirect3D.Instance.Clear(Color.Black);
            e.Show(TimeSpan.Zero);
            SGP.ManagedDirect3D.Instance.Present();
            Bitmap frame = (Bitmap)Screen.Image;
            Dictionary<Point, Color> lit = new Dictionary<Point, Color>();
            for (int x = 0; x < frame.Width; x++)
                for (int y = 0; y < frame.Height; y++)
                {
                    Color c = frame.GetPixel(x, y);
                    // Compared by ToArgb because Color equality also compares names: Color.Black
                    // is a named colour, while pixels read back are not.
                    if (c.ToArgb() != Color.Black.ToArgb()) lit[new Point(x, y)] = c;
                }
            return lit;
        }

        [Fact]
        public void EditorEmitsTheGridsSettingsIntoTheFrame()
        {
            // The constructor calls Initialize, which opens the dialog, so construction goes
            // through AnswerDialog before the form is shown.
            MainForm form = AnswerDialog(() => new MainForm());
            Emitter e = (Emitter)form.Controls.OfType<PropertyGrid>().Single().SelectedObject;
            TypeDescriptor.GetProperties(e)["Color11"].SetValue(e, Color.Red);
            TypeDescriptor.GetProperties(e)["Color21"].SetValue(e, Color.Lime);
            // A final alpha of 255 keeps the particles opaque, so pure red or lime pixels appear.
            TypeDescriptor.GetProperties(e)["AlphaFinal1"].SetValue(e, 255);
            form.Show();
            form.Controls.OfType<Button>().Single().PerformClick();
            // Pumping messages lets the frame timer tick for half a second; a sleep would block
            // the ticks.
            for (DateTime end = DateTime.Now.AddSeconds(0.5); DateTime.Now < end; ) Application.DoEvents();
            Bitmap frame = (Bitmap)form.Controls.OfType<PictureBox>().Single().Image;
            int[] seen = { Color.Red.ToArgb(), Color.Lime.ToArgb() };
            // Any red or lime pixel in the 50 x 50 square at (150, 400) passes; half a second of
            // upward drift leaves part of the burst there.
            Assert.Contains(Enumerable.Range(150, 50).SelectMany(x => Enumerable.Range(400, 50), (x, y) => frame.GetPixel(x, y).ToArgb()),
                c => seen.Contains(c));
            form.Close();
        }

        [Fact]
        public void InitializeLoadsPuffAndKeepsThePathWhenCancelled()
        {
            Emitter e = Initialized(new Emitter { SystemPath1 = "before", Continuous1 = true });
            Assert.Equal("before", e.SystemPath1);
            Assert.Equal(new Size(16, 16), new Size(SGP.ManagedTextureManager.Instance.GetTextureWidth(e.ImageID1),
                SGP.ManagedTextureManager.Instance.GetTextureHeight(e.ImageID1)));
            Assert.Equal(new PointF(150, 400), new PointF(e.PosX1, e.PosY1));
            Assert.False(e.Continuous1);
        }

        [Fact]
        public void BurstDrawsEachParticleInTheCallersBoxInTheTwoColours()
        {
            // Three half-transparent white particles on one spot: each layer brightens it.
            Dictionary<Point, Color> spot = Frame(Burst(3, 1, 128, Color.White, Color.White));
            // 256 is one 16 x 16 square: with a one-pixel box, all three particles land on the
            // same pixels.
            Assert.Equal(256, spot.Count);
            Assert.All(spot.Keys, p => Assert.True(p.X >= 150 && p.X < 166 && p.Y >= 400 && p.Y < 416));
            // For an opaque white texel, each layer blends 128/255 of white over what is there: 0,
            // then 128, 192 and about 224.
            Assert.InRange(spot[new Point(150, 400)].R, 219, 227);

            Dictionary<Point, Color> box = Frame(Burst(50, 50, 255, Color.Red, Color.Lime));
            // The squares fill the 50 x 50 box at the caller's origin, each 16 pixels wide.
            Assert.InRange(box.Keys.Min(p => p.X), 150, 165);
            // The far edge is at most 150 + 49 + 15 = 214, and at least 182 once some particle
            // starts 17 or more pixels in; rows follow the same bounds from 400.
            Assert.InRange(box.Keys.Max(p => p.X), 182, 214);
            Assert.InRange(box.Keys.Min(p => p.Y), 400, 415);
            Assert.InRange(box.Keys.Max(p => p.Y), 432, 464);
            // Opaque squares overwrite rather than blend, so only the two colours occur; Lime
            // (0xFF00FF00) sorts before Red (0xFFFF0000) as signed ints.
            Assert.Equal(new[] { Color.Lime.ToArgb(), Color.Red.ToArgb() }, box.Values.Select(c => c.ToArgb()).Distinct().OrderBy(c => c));
        }

        [Fact]
        public void UpdateMovesParticlesAndRetiresOrRecyclesExpiredOnes()
        {
            Emitter moving = Burst(1, 1, 255, Color.Red, Color.Red, s => { s.VelInitialY1 = -100; s.VelFinalY1 = -100; });
            moving.Update(TimeSpan.FromSeconds(1));
            // The velocity is -100 with a jitter of -10 to +9.
            Assert.InRange(Frame(moving).Keys.Min(p => p.Y), 290, 310);

            Emitter expiring = Burst(1, 1, 255, Color.Red, Color.Red, s => { s.LifetimeMin1 = 2; s.LifetimeMax1 = 2; });
            expiring.Update(TimeSpan.FromSeconds(3));
            // A lifetime of 2 ends within the 3 seconds, and without Continuous1 the particle is
            // not drawn again.
            Assert.Empty(Frame(expiring));

            Emitter recycling = Burst(1, 1, 255, Color.Red, Color.Red, s => { s.LifetimeMin1 = 2; s.LifetimeMax1 = 2; s.Continuous1 = true; });
            recycling.Update(TimeSpan.FromSeconds(3));
            Assert.NotEmpty(Frame(recycling));

            // Scale 1 to 3 over a lifetime of 2 is at 2, 32 pixels wide, after a second.
            Emitter growing = Burst(1, 1, 255, Color.Red, Color.Red, s => { s.LifetimeMin1 = 2; s.LifetimeMax1 = 2; s.ScaleFinalX1 = 3; s.Continuous1 = true; });
            growing.Update(TimeSpan.FromSeconds(1));
            Assert.Equal(32, Frame(growing).Keys.Select(p => p.X).Distinct().Count());
            // Recycled with a lifetime of 4, it grows at the new rate: again 32 wide after 2 seconds.
            growing.LifetimeMin1 = growing.LifetimeMax1 = 4;
            // The recycled particle takes the emitter's new lifetime: scale grows by (3 − 1) / 4
            // per second, so after 2 seconds it is 1 + 1 = 2, 32 pixels wide.
            growing.Update(TimeSpan.FromSeconds(2));
            Assert.Equal(32, Frame(growing).Keys.Select(p => p.X).Distinct().Count());
        }
    }
}
