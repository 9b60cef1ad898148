/*
 * Gives each of seven partial classes its own private SpriteBatch field. Each field stays null
 * until some part of its class assigns it, and GameplayScreen's field is named scoreBatch.
 */
using Microsoft.Xna.Framework.Graphics;

namespace ZALRATIA
{
    partial class BGLayer
    {
        SpriteBatch spriteBatch;
    }

    partial class BreakableBlock
    {
        SpriteBatch spriteBatch;
    }

    partial class Enemy
    {
        SpriteBatch spriteBatch;
    }

    partial class FruitManager
    {
        SpriteBatch spriteBatch;
    }

    partial class ScoreManager
    {
        SpriteBatch spriteBatch;
    }

    partial class FrameRateCounter
    {
        SpriteBatch spriteBatch;
    }

    partial class GameplayScreen
    {
        /// <summary>
        /// Draws the purchase hint in screen space, outside the camera.
        /// </summary>
        SpriteBatch scoreBatch;
    }
}
