/*
 * Keeps a particle emitter's settings and a list of live particles, spawns particles in a
 * rectangle at the emitter position, advances them by elapsed time and draws them with the SGP
 * texture manager. Initialize has to run first, because it creates the particle lists and the
 * random generator and loads the default texture. InitializeParticles copies settings from a
 * source emitter and fills the live list. Update then ages, moves and recycles or removes
 * particles each frame, and Show draws what remains. Per-second change rates come from the
 * settings only when a particle is spawned or recycled.
 */
#region
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

#endregion
namespace ParticleEditor
{
    class Emitter
    {
        /// <summary>
        /// Particles that Update advances and Show draws; Update removes expired ones unless the
        /// emitter is continuous.
        /// </summary>
        private List<Particle> LiveParticles;
        private List<Particle> DeadParticles;

        /// <summary>
        /// Size of the spawn rectangle whose top-left corner is (PosX, PosY); a width of 0 puts
        /// every particle at PosX, since Random.Next(a, a) returns a.
        /// </summary>
        private int Width;
        private int Height;
        private int NumOfParticles;
        private bool Continuous;

        private Color Color1;
        private Color Color2;

        private float PosX;
        private float PosY;

        /// <summary>
        /// Each particle starts within -10 to +9 of the initial velocity, and its velocity changes
        /// by the final-minus-initial difference over its lifetime.
        /// </summary>
        private float VelInitialX;
        private float VelInitialY;
        private float VelFinalX;
        private float VelFinalY;

        private float ScaleInitialX;
        private float ScaleInitialY;
        private float ScaleFinalX;
        private float ScaleFinalY;

        /// <summary>
        /// ImageFileName and sysPath are combined only in Initialize to load the texture; changing
        /// either later leaves ImageID on the texture already loaded.
        /// </summary>
        private string ImageFileName;
        private int ImageID;
        private string sysPath;

        private float LifetimeMin;
        private float LifetimeMax;

        private float RotationInitial;
        private float RotationFinal;

        private int AlphaInitial;
        private int AlphaFinal;

        /// <summary>
        /// Set from the folder the user picks in Initialize; it is separate from sysPath, which
        /// points at the resources folder beside the executable.
        /// </summary>
        private string SystemPath;
        public string SystemPath1
        {
            get { return SystemPath; }
            set { SystemPath = value; }
        }
        /// <summary>
        /// Null until Initialize runs, as are the particle lists, so Initialize must come before
        /// InitializeParticles, Update or Show.
        /// </summary>
        Random Rand;
      

        public void Initialize()
        {
            LiveParticles = new List<Particle>();
            DeadParticles = new List<Particle>();
            // The tick count is truncated to int so it can seed the generator, giving a different
            // sequence on each run.
            Rand = new Random((int)DateTime.Now.Ticks);
            SGP.ManagedTextureManager tex = SGP.ManagedTextureManager.Instance;
            
             sysPath = Application.StartupPath+"\\resources\\";
            // The dialog blocks until closed; if it is cancelled, SystemPath keeps its previous
            // value.
            FolderBrowserDialog fld = new FolderBrowserDialog();
            if(DialogResult.OK == fld.ShowDialog())
            {
                SystemPath = fld.SelectedPath;
            }
             ImageFileName = "Puff.png";
             // The texture manager returns the ID that Show later draws with.
             ImageID = tex.LoadTexture(sysPath + ImageFileName, 0);
             PosX = 150;
             PosY = 400;
             Continuous = false;
        }

        /// <summary>
        /// Copies every setting from the given emitter except PosX and PosY, so particles spawn at
        /// this emitter's own position. It then appends NumOfParticles particles to LiveParticles
        /// without clearing those already there.
        /// </summary>
        public void InitializeParticles(Emitter emitter)
        {
            Particle particle = new Particle();
            Width = emitter.Width;
            Height = emitter.Height;
            Color1 = emitter.Color1;
            Color2 = emitter.Color2;
            VelInitialX = emitter.VelInitialX;
            VelInitialY = emitter.VelInitialY;
            VelFinalX=emitter.VelFinalX;
            VelFinalY = emitter.VelFinalY;
            ScaleInitialX = emitter.ScaleInitialX;
            ScaleInitialY = emitter.ScaleInitialY;
            ScaleFinalX = emitter.ScaleFinalX;
            ScaleFinalY = emitter.ScaleFinalY;
            LifetimeMin = emitter.LifetimeMin;
            LifetimeMax = emitter.LifetimeMax;
            RotationInitial=emitter.RotationInitial;
            RotationFinal=emitter.RotationFinal;
            AlphaInitial=emitter.AlphaInitial;
            AlphaFinal=emitter.AlphaFinal;
            NumOfParticles = emitter.NumOfParticles;
            Continuous = emitter.Continuous;
            ImageID = emitter.ImageID;
            particle.Alive = true;
            for (int i = 0; i < NumOfParticles; ++i)
            {
                // Random.Next excludes its upper bound, so with PosX 150 and Width 100 the spawn X
                // is a whole number from 150 to 249.
                particle.PosX = Rand.Next((int)PosX, (int)PosX + Width);
                particle.PosY = Rand.Next((int)PosY, (int)PosY + Height);
                double r = Rand.NextDouble();
                // r in [0, 1) places the lifetime from LifetimeMin up to LifetimeMax; with Min 2
                // and Max 6, r = 0.5 gives 4 seconds.
                particle.Lifetime = (float)(LifetimeMin + (LifetimeMax - LifetimeMin) * r);
                // The start velocity falls in a band of 20 integer values: VelInitialX 50 gives 40
                // to 59.
                particle.VelX = Rand.Next(
                    (int)VelInitialX - 10, (int)VelInitialX + 10);
                particle.VelY = Rand.Next(
                    (int)VelInitialY - 10, (int)VelInitialY + 10); 
                // The change per second carries the setting from initial to final over this
                // particle's lifetime: VelInitialX 50, VelFinalX 0 and a 4-second lifetime give
                // -12.5. It is added to the randomised start, so the velocity at the end of the
                // lifetime is offset from VelFinalX by the same random amount.
                particle.VelXTransition = (VelFinalX - VelInitialX) /
                    particle.Lifetime;
                particle.VelYTransition = (VelFinalY - VelInitialY) /
                    particle.Lifetime;
                particle.ScaleX = ScaleInitialX;
                particle.ScaleY = ScaleInitialY;
                particle.ScaleXTransition =
                    (ScaleFinalX - ScaleInitialX) / particle.Lifetime;
                particle.ScaleYTransition =
                    (ScaleFinalY - ScaleInitialY) / particle.Lifetime;
                particle.Rotation = RotationInitial ;
                particle.RotationTransition =
                    (RotationFinal - RotationInitial) / particle.Lifetime;
                // Next(1, 3) returns 1 or 2, so each color is picked for about half of the
                // particles.
                if (Rand.Next(1, 3) == 1) particle.Color = Color1; else particle.Color = Color2;
                particle.Alpha = AlphaInitial;
                // The alpha settings are ints, but dividing their difference by the float lifetime
                // keeps the fraction.
                particle.AlphaTransition =
                    (AlphaFinal - AlphaInitial) / particle.Lifetime;
                LiveParticles.Add(particle);
            }
        }


        /// <summary>
        /// Lifetime and every rate are advanced by the same elapsed seconds, so a particle reaches
        /// roughly its final scale, rotation and alpha as its lifetime runs out.
        /// </summary>
        public void Update(TimeSpan ElapsedTime)
        {
            for(int i=0;i<LiveParticles.Count;++i)
            {
                Particle particle=LiveParticles.ElementAt(i);
            particle.Lifetime-=(float)ElapsedTime.TotalSeconds;
            if (particle.Lifetime<=0)
            {

                // A continuous emitter recycles the expired particle in place with fresh random
                // values, and transition rates for its new lifetime.
                if (Continuous)
                {
                    particle.PosX = Rand.Next((int)PosX, (int)PosX + Width);
                    particle.PosY = Rand.Next((int)PosY, (int)PosY + Height);
                    particle.VelX = Rand.Next(
                        (int)VelInitialX - 10, (int)VelInitialX + 10);
                    particle.VelY = Rand.Next(
                        (int)VelInitialY - 10, (int)VelInitialY + 10);
                    particle.ScaleX = ScaleInitialX;
                    particle.ScaleY = ScaleInitialY;
                    double r = Rand.NextDouble();

                    particle.Lifetime = (float)(LifetimeMin + (LifetimeMax - LifetimeMin) * r);
                    particle.VelXTransition = (VelFinalX - VelInitialX) / particle.Lifetime;
                    particle.VelYTransition = (VelFinalY - VelInitialY) / particle.Lifetime;
                    particle.ScaleXTransition = (ScaleFinalX - ScaleInitialX) / particle.Lifetime;
                    particle.ScaleYTransition = (ScaleFinalY - ScaleInitialY) / particle.Lifetime;
                    particle.RotationTransition = (RotationFinal - RotationInitial) / particle.Lifetime;
                    particle.AlphaTransition = (AlphaFinal - AlphaInitial) / particle.Lifetime;
                    particle.Rotation = RotationInitial;
                    if (Rand.Next(1, 3) == 1) particle.Color = Color1; else particle.Color = Color2;
                    particle.Alpha = AlphaInitial;
                }
                
                else
                {
                    particle.Alive = false;
                    LiveParticles[i] = particle;
                    // Removal shifts the next particle into slot i, so i steps back and the loop
                    // visits it on the next pass.
                    LiveParticles.RemoveAt(i);
                    --i;
                    continue;
                }
            }

            // A particle recycled above still gets this frame's movement, so it starts one step
            // past its spawn values.
            particle.PosX += particle.VelX * (float)ElapsedTime.TotalSeconds;
            particle.PosY += particle.VelY * (float)ElapsedTime.TotalSeconds;
            particle.ScaleX += particle.ScaleXTransition*(float)ElapsedTime.TotalSeconds;
            particle.ScaleY += particle.ScaleYTransition*(float)ElapsedTime.TotalSeconds;
            particle.Alpha += particle.AlphaTransition * (float)ElapsedTime.TotalSeconds;
            particle.Rotation += particle.RotationTransition * (float)ElapsedTime.TotalSeconds;
            particle.VelX += particle.VelXTransition * (float)ElapsedTime.TotalSeconds;
            particle.VelY += particle.VelYTransition * (float)ElapsedTime.TotalSeconds;

            // Alpha is clamped only from below.
            if (particle.Alpha < 0) particle.Alpha = 0;
            LiveParticles[i] = particle;
            }
        }
        /// <summary>
        /// Draws each live particle whose Alive flag is set, at its position truncated to int,
        /// passing half the texture's width and height along with scale and rotation. Alpha is
        /// truncated to int, and only the RGB parts of the particle color are passed.
        /// </summary>
        public void Show(TimeSpan ElapsedTime)
        {
            SGP.ManagedTextureManager tex = SGP.ManagedTextureManager.Instance;
            SGP.ManagedDirect3D dx = SGP.ManagedDirect3D.Instance;
         
            for (int i = 0; i < LiveParticles.Count; ++i)
            {
                if (LiveParticles[i].Alive)
                {
                tex.Draw(ImageID, (int)LiveParticles[i].PosX, (int)LiveParticles[i].PosY,
                    LiveParticles[i].ScaleX, LiveParticles[i].ScaleY,
                    Rectangle.Empty, tex.GetTextureWidth(ImageID) / 2, tex.GetTextureHeight(ImageID) / 2,
                    LiveParticles[i].Rotation,
                    (int)LiveParticles[i].Alpha,
                    LiveParticles[i].Color.R, LiveParticles[i].Color.G, LiveParticles[i].Color.B);
                }
            }
        }

        /// <summary>
        /// These wrappers read and write single settings. Setters change only the emitter. Live
        /// particles keep the rates computed when they spawned, so new values show on particles
        /// spawned or recycled afterwards.
        /// </summary>
        public int EmitterWidth
        {
            get { return Width; }
            set { Width = value; }
        }

        public int EmitterHeight
        {
            get { return Height; }
            set {Height = value; }
        }

        public int NumOfParticles1
        {
            get { return NumOfParticles; }
            set { NumOfParticles = value; }
        }

        public float PosX1
        {
            get { return PosX; }
            set { PosX = value; }
        }

        public float PosY1
        {
            get { return PosY; }
            set { PosY = value; }
        }

        public float VelInitialX1
        {
            get { return VelInitialX; }
            set { VelInitialX = value; }
        }
        public float VelInitialY1
        {
            get { return VelInitialY; }
            set { VelInitialY = value; }
        }

        public float VelFinalX1
        {
            get { return VelFinalX; }
            set { VelFinalX = value; }
        }
        public float VelFinalY1
        {
            get { return VelFinalY; }
            set { VelFinalY = value; }
        }

        public float ScaleInitialX1
        {
            get { return ScaleInitialX; }
            set { ScaleInitialX = value; }
        }
        public float ScaleInitialY1
        {
            get { return ScaleInitialY; }
            set { ScaleInitialY = value; }
        }

        public float ScaleFinalX1
        {
            get { return ScaleFinalX; }
            set { ScaleFinalX = value; }
        }
        public float ScaleFinalY1
        {
            get { return ScaleFinalY; }
            set { ScaleFinalY = value; }
        }

        public int ImageID1
        {
            get { return ImageID; }
            set { ImageID = value; }
        }

        public float LifetimeMin1
        {
            get { return LifetimeMin; }
            set { LifetimeMin = value; }
        }
        public float LifetimeMax1
        {
            get { return LifetimeMax; }
            set { LifetimeMax = value; }
        }

        public float RotationInitial1
        {
            get { return RotationInitial; }
            set { RotationInitial = value; }
        }
        public float RotationFinal1
        {
            get { return RotationFinal; }
            set { RotationFinal = value; }
        }

        public int AlphaInitial1
        {
            get { return AlphaInitial; }
            set { AlphaInitial = value; }
        }
        public int AlphaFinal1
        {
            get { return AlphaFinal; }
            set { AlphaFinal = value; }
        }

        /// <summary>
        /// Setting the file name loads nothing; only Initialize turns a file name into a texture
        /// ID.
        /// </summary>
        public string ImageFileName1
        {
            get { return ImageFileName; }
            set { ImageFileName = value; }
        }

        public string SysPath
        {
            get { return sysPath; }
            set { sysPath = value; }
        }

        /// <summary>
        /// Update reads this each time a particle expires, so switching it also changes what
        /// happens to particles already alive.
        /// </summary>
        public bool Continuous1
        {
            get { return Continuous; }
            set { Continuous = value; }
        }
        public Color Color11
        {
            get { return Color1; }
            set { Color1 = value; }
        }

        public Color Color21
        {
            get { return Color2; }
            set { Color2 = value; }
        }
    }
}
