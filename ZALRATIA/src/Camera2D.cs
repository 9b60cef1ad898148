using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FarseerPhysics.Dynamics;

namespace ZALRATIA
{
    /// <summary>
    /// The level's camera. Position is the point in display units shown at the centre of the
    /// screen; it is not clamped when set. OnLeft and OnRight pan towards MinPosition.X and
    /// MaxPosition.X, the idle states keep the camera where it is, and while position tracking is
    /// on it follows a body in flight within those limits.
    /// </summary>
    class Camera2D
    {
        GraphicsDevice graphics;
        float zoom;

        public Vector2 Position { get; set; }
        public Vector2 MinPosition { get; set; }
        public Vector2 MaxPosition { get; set; }
        public CamState CameraState { get; set; }
        public bool EnablePositionTracking { get; set; }
        public Body TrackingBody { get; set; }

        /// <summary>
        /// The game's own flag that FruitManager reads to hand a body to the camera.
        /// </summary>
        public bool isTracking;

        public Camera2D(GraphicsDevice graphicsDevice)
        {
            graphics = graphicsDevice;
            ResetCamera();
        }

        /// <summary>
        /// Kept between 0.5 (the whole level) and 1.
        /// </summary>
        public float Zoom
        {
            get { return zoom; }
            set { zoom = MathHelper.Clamp(value, 0.5f, 1f); }
        }

        public void ResetCamera()
        {
            Position = Vector2.Zero;
            Zoom = 1f;
            CameraState = CamState.CameraStart;
            isTracking = false;
            EnablePositionTracking = false;
            TrackingBody = null;
        }

        /// <summary>
        /// A body in flight is followed, and the camera then stays where the flight ended; otherwise
        /// a pan moves 5% of the remaining distance a frame.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            if (EnablePositionTracking && TrackingBody != null && TrackingBody.BodyType == BodyType.Dynamic)
            {
                float x = MathHelper.Clamp(ConvertUnits.ToDisplayUnits(TrackingBody.Position.X), MinPosition.X, MaxPosition.X);
                Position = new Vector2(x, Position.Y);
                CameraState = CamState.IdleRight;
            }
            else if (CameraState == CamState.OnLeft)
            {
                Position = new Vector2(MathHelper.Lerp(Position.X, MinPosition.X, 0.05f), Position.Y);
            }
            else if (CameraState == CamState.OnRight)
            {
                Position = new Vector2(MathHelper.Lerp(Position.X, MaxPosition.X, 0.05f), Position.Y);
            }
        }

        /// <summary>
        /// World to screen in display units, for SpriteBatch.Begin.
        /// </summary>
        public Matrix View
        {
            get
            {
                Viewport viewport = graphics.Viewport;
                return Matrix.CreateTranslation(-Position.X, -Position.Y, 0f) *
                       Matrix.CreateScale(Zoom, Zoom, 1f) *
                       Matrix.CreateTranslation(viewport.Width / 2f, viewport.Height / 2f, 0f);
            }
        }
    }
}
