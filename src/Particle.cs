using System.Drawing;

namespace ParticleEditor
{
    // A value type: Emitter adds one local to its list many times and writes locals back.
    struct Particle
    {
        public float PosX;
        public float PosY;
        public float VelX;
        public float VelY;
        public float VelXTransition;
        public float VelYTransition;
        public float ScaleX;
        public float ScaleY;
        public float ScaleXTransition;
        public float ScaleYTransition;
        public float Rotation;
        public float RotationTransition;
        public float Alpha;
        public float AlphaTransition;
        public float Lifetime;
        public Color Color;
        public bool Alive;
    }
}
