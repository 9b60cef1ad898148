/*
 * Particle system built on DPSF's textured-quad defaults. Each new particle lives two seconds,
 * starts at the emitter, takes a random velocity rotated by the emitter's orientation, and gets
 * one random square size and one random color that stay fixed.
 */
using Microsoft.Xna.Framework;
using DPSF;

namespace ZALRATIA
{
    class StarPS : DefaultTexturedQuadParticleSystem
    {
        public StarPS(Game cGame)
            :base (cGame)
        {
           
        }
        public void InitializeParticleProperties(DefaultTexturedQuadParticle cParticle)
        {
            cParticle.Lifetime=2.0f;


            cParticle.Position = Emitter.PositionData.Position;

            // Before rotation, y ranges from 50 to 100 and x and z from -50 to 50, so particles
            // move up and spread sideways.
            Vector3 velocityMin = new Vector3(-50.0f, 50.0f, -50.0f);
            Vector3 velocityMax = new Vector3(50.0f, 100.0f, 50.0f);
            cParticle.Velocity = DPSFHelper.RandomVectorBetweenTwoVectors(velocityMin, velocityMax);
            cParticle.Velocity = Vector3.Transform(cParticle.Velocity, Emitter.OrientationData.Orientation);

            // Width and height share one value, so the quad stays square and does not change size
            // over its life.
            cParticle.Width = cParticle.StartWidth = cParticle.EndWidth =
            cParticle.Height = cParticle.StartHeight = cParticle.EndHeight = RandomNumber.Next(10, 50);

            cParticle.Color = cParticle.StartColor = cParticle.EndColor = DPSFHelper.RandomColor();
        }
        protected void UpdateParticleFunctionExample(DefaultTexturedQuadParticle cParticle, float fElapsedTimeInSeconds)
        {
        }
        protected void UpdateParticleSystemFunctionExample(float fElapsedTimeInSeconds)
        {
        }
    }
}
