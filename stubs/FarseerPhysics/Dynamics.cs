// The Farseer Physics API that the game calls, handed on to Aether.Physics2D (NuGet), which does
// the physics. Farseer's ways are kept: bodies start static, Mass counts only on a dynamic body,
// a body turning dynamic takes its mass from its fixtures' density, and Dispose leaves the last
// position readable.
using System;
using Microsoft.Xna.Framework;
using Aether = nkast.Aether.Physics2D;

namespace FarseerPhysics.Dynamics
{
    public enum BodyType
    {
        Static,
        Kinematic,
        Dynamic,
    }

    [Flags]
    public enum Category
    {
        Cat1 = 1,
        Cat10 = 1 << 9,
    }

    /// <summary>
    /// Raised when two fixtures start touching; returning true keeps the contact.
    /// </summary>
    public delegate bool OnCollisionEventHandler(Fixture fixtureA, Fixture fixtureB, Contacts.Contact contact);

    public class World
    {
        internal readonly Aether.Dynamics.World Inner;

        public World(Vector2 gravity)
        {
            Inner = new Aether.Dynamics.World(gravity);
        }

        public void Step(float dt)
        {
            Inner.Step(dt);
        }

        public void Clear()
        {
            Inner.Clear();
        }

        public void QueryAABB(Func<Fixture, bool> callback, ref Collision.AABB aabb)
        {
            Inner.QueryAABB(fixture => callback(new Fixture(fixture)), ref aabb.Inner);
        }
    }

    public class Fixture
    {
        readonly Aether.Dynamics.Fixture inner;

        internal Fixture(Aether.Dynamics.Fixture inner)
        {
            this.inner = inner;
        }

        public Body Body
        {
            get { return (Body)inner.Body.Tag; }
        }

        public Category CollisionCategories
        {
            get { return (Category)inner.CollisionCategories; }
        }
    }

    public class Body
    {
        internal readonly Aether.Dynamics.Body Inner;

        public int BodyId;
        public object UserData;

        public event OnCollisionEventHandler OnCollision;

        internal Body(Aether.Dynamics.Body inner)
        {
            Inner = inner;
            inner.Tag = this;
            inner.OnCollision += (a, b, contact) =>
                OnCollision == null || OnCollision(new Fixture(a), new Fixture(b), new Contacts.Contact());
        }

        public Vector2 Position
        {
            get { return Inner.Position; }
            set { Inner.Position = value; }
        }

        public float Rotation
        {
            get { return Inner.Rotation; }
            set { Inner.Rotation = value; }
        }

        public Vector2 LinearVelocity
        {
            get { return Inner.LinearVelocity; }
            set { Inner.LinearVelocity = value; }
        }

        public float AngularVelocity
        {
            get { return Inner.AngularVelocity; }
        }

        public float AngularDamping
        {
            set { Inner.AngularDamping = value; }
        }

        /// <summary>
        /// Ignored unless the body is dynamic.
        /// </summary>
        public float Mass
        {
            set { Inner.Mass = value; }
        }

        public BodyType BodyType
        {
            get { return (BodyType)Inner.BodyType; }
            set { Inner.BodyType = (Aether.Dynamics.BodyType)value; }
        }

        public bool IgnoreCCD
        {
            set { Inner.IgnoreCCD = value; }
        }

        public float Friction
        {
            set { foreach (Aether.Dynamics.Fixture f in Inner.FixtureList) f.Friction = value; }
        }

        public float Restitution
        {
            set { foreach (Aether.Dynamics.Fixture f in Inner.FixtureList) f.Restitution = value; }
        }

        public Category CollisionCategories
        {
            set { foreach (Aether.Dynamics.Fixture f in Inner.FixtureList) f.CollisionCategories = (Aether.Dynamics.Category)value; }
        }

        public void ApplyForce(Vector2 force)
        {
            Inner.ApplyForce(force);
        }

        public void ApplyLinearImpulse(Vector2 impulse)
        {
            Inner.ApplyLinearImpulse(impulse);
        }

        public void ResetDynamics()
        {
            Inner.ResetDynamics();
        }

        /// <summary>
        /// Takes the body out of its world; a second call does nothing.
        /// </summary>
        public void Dispose()
        {
            if (Inner.World != null)
            {
                Inner.World.Remove(Inner);
            }
        }
    }
}

namespace FarseerPhysics.Dynamics.Contacts
{
    /// <summary>
    /// The contact handed to collision handlers; the game reads nothing of it.
    /// </summary>
    public class Contact
    {
    }
}

namespace FarseerPhysics.Dynamics.Joints { }

namespace FarseerPhysics.Collision
{
    public struct AABB
    {
        internal Aether.Collision.AABB Inner;

        public AABB(ref Vector2 min, ref Vector2 max)
        {
            Inner = new Aether.Collision.AABB(min, max);
        }
    }
}

namespace FarseerPhysics.Collision.Shapes { }
