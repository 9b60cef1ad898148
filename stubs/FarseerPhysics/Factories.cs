// The Farseer factories and polygon tools that the game calls, handed on to Aether.Physics2D.
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using FarseerPhysics.Common;
using FarseerPhysics.Dynamics;
using Aether = nkast.Aether.Physics2D;

namespace FarseerPhysics.Factories
{
    public static class BodyFactory
    {
        public static Body CreateBody(World world)
        {
            return new Body(world.Inner.CreateBody(Vector2.Zero, 0f, Aether.Dynamics.BodyType.Static));
        }

        public static Body CreateCircle(World world, float radius, float density)
        {
            return new Body(world.Inner.CreateCircle(radius, density));
        }

        public static Body CreateRectangle(World world, float width, float height, float density)
        {
            return new Body(world.Inner.CreateRectangle(width, height, density));
        }

        public static Body CreateEdge(World world, Vector2 start, Vector2 end)
        {
            return new Body(world.Inner.CreateEdge(start, end));
        }
    }

    public static class FixtureFactory
    {
        public static void AttachCompoundPolygon(List<Vertices> list, float density, Body body)
        {
            body.Inner.CreateCompoundPolygon(list.ConvertAll<Aether.Common.Vertices>(v => v), density);
        }
    }
}

namespace FarseerPhysics.Common
{
    public class Vertices : Aether.Common.Vertices
    {
        public Vertices(IEnumerable<Vector2> vertices)
            : base(vertices)
        {
        }
    }

    public static class PolygonTools
    {
        /// <summary>
        /// Traces the outline of the opaque pixels of a texture's data.
        /// </summary>
        public static Vertices CreatePolygon(uint[] data, int width, bool holeDetection)
        {
            return new Vertices(Aether.Common.PolygonTools.CreatePolygon(data, width, holeDetection));
        }
    }
}

namespace FarseerPhysics.Common.Decomposition
{
    public static class BayazitDecomposer
    {
        public static List<Vertices> ConvexPartition(Vertices vertices)
        {
            return Aether.Common.Decomposition.Triangulate.ConvexPartition(vertices, Aether.Common.Decomposition.TriangulationAlgorithm.Bayazit)
                .ConvertAll(v => new Vertices(v));
        }
    }
}

namespace FarseerPhysics.Common.PolygonManipulation { }

namespace FarseerPhysics.DebugViewXNA { }

namespace FarseerPhysics.DebugViews
{
    /// <summary>
    /// Stand-in for Farseer's debug renderer, which the game holds but never draws.
    /// </summary>
    public class DebugViewXNA
    {
    }
}
