/*
 * Builds the editor window and animates one Emitter. The property grid edits that emitter in place
 * and the Emit button re-bursts it. A 16 ms timer advances it by the time since the previous tick,
 * clears the shared frame to black, lets it draw, then presents the frame into the render area.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace ParticleEditor
{
    // One window: the frame on the left, the emitter's settings on the right, Emit below.
    class MainForm : Form
    {
        private Emitter emitter = new Emitter();
        private PictureBox RenderArea = new PictureBox();
        private PropertyGrid Settings = new PropertyGrid();
        private Button EmitButton = new Button();
        private Timer FrameTimer = new Timer();
        private Stopwatch Clock = new Stopwatch();

        public MainForm()
        {
            Text = "Particle Editor";
            ClientSize = new Size(1000, 700);
            RenderArea.Dock = DockStyle.Fill;
            Settings.Dock = DockStyle.Right;
            Settings.Width = 300;
            EmitButton.Dock = DockStyle.Bottom;
            EmitButton.Text = "Emit";
            // The emitter is passed as its own settings, so a click bursts with whatever the grid
            // currently shows.
            EmitButton.Click += delegate { emitter.InitializeParticles(emitter); };
            Controls.Add(RenderArea);
            Controls.Add(Settings);
            Controls.Add(EmitButton);
            // The frame bitmap takes the render area's client size at this call and is not resized
            // afterwards.
            SGP.ManagedDirect3D.Instance.Initialize(RenderArea);

            // Initialize runs first because it resets fields (the tests show it clearing
            // Continuous1), so the defaults below are set after it.
            emitter.Initialize();
            emitter.NumOfParticles1 = 50;
            emitter.EmitterWidth = 50;
            emitter.EmitterHeight = 50;
            emitter.LifetimeMin1 = 2;
            emitter.LifetimeMax1 = 6;
            emitter.ScaleInitialX1 = emitter.ScaleInitialY1 = 1;
            emitter.ScaleFinalX1 = emitter.ScaleFinalY1 = 1;
            emitter.AlphaInitial1 = 255;
            emitter.Color11 = Color.Orange;
            emitter.Color21 = Color.Yellow;
            emitter.VelInitialY1 = -60;
            emitter.VelFinalY1 = -20;
            Settings.SelectedObject = emitter;

            FrameTimer.Interval = 16;
            FrameTimer.Tick += delegate
            {
                // Reading then restarting gives each tick the time since the previous one; the
                // first tick counts from Clock.Start below.
                TimeSpan elapsed = Clock.Elapsed;
                Clock.Restart();
                emitter.Update(elapsed);
                SGP.ManagedDirect3D.Instance.Clear(Color.Black);
                emitter.Show(elapsed);
                SGP.ManagedDirect3D.Instance.Present();
            };
            Clock.Start();
            FrameTimer.Start();
        }
    }
}
