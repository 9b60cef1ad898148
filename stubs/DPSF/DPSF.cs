// Stand-in for the DPSF particle library, with only what StarPS names; nothing creates StarPS,
// and the game's sparkles are drawn by StarP.
using System;

namespace DPSF
{
    public class DefaultTexturedQuadParticle
    {
        public float Lifetime;
        public Microsoft.Xna.Framework.Vector3 Position;
        public Microsoft.Xna.Framework.Vector3 Velocity;
        public float Width, StartWidth, EndWidth;
        public float Height, StartHeight, EndHeight;
        public Microsoft.Xna.Framework.Color Color, StartColor, EndColor;
    }

    public class DefaultTexturedQuadParticleSystem
    {
        protected readonly Random RandomNumber = new Random();

        public readonly ParticleEmitter Emitter = new ParticleEmitter();

        public DefaultTexturedQuadParticleSystem(Microsoft.Xna.Framework.Game game)
        {
        }
    }

    public class ParticleEmitter
    {
        public readonly EmitterPosition PositionData = new EmitterPosition();
        public readonly EmitterOrientation OrientationData = new EmitterOrientation();
    }

    public class EmitterPosition
    {
        public Microsoft.Xna.Framework.Vector3 Position;
    }

    public class EmitterOrientation
    {
        public Microsoft.Xna.Framework.Quaternion Orientation = Microsoft.Xna.Framework.Quaternion.Identity;
    }

    public static class DPSFHelper
    {
        static readonly Random random = new Random();

        public static Microsoft.Xna.Framework.Vector3 RandomVectorBetweenTwoVectors(Microsoft.Xna.Framework.Vector3 min, Microsoft.Xna.Framework.Vector3 max)
        {
            return Microsoft.Xna.Framework.Vector3.Lerp(min, max, (float)random.NextDouble());
        }

        public static Microsoft.Xna.Framework.Color RandomColor()
        {
            return new Microsoft.Xna.Framework.Color(random.Next(256), random.Next(256), random.Next(256));
        }
    }
}

namespace DPSF.ParticleSystems { }
