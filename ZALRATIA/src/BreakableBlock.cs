/*
 * Builds a physics-backed breakable block from a comma-separated detail string, choosing material,
 * health, textures, sound and body shape from it. The constructor parses the details, picks a
 * shape through GetShape, loads textures and then calls GetCollisionSetup, which needs both shape
 * and texture[0] to exist. CollisionHandler lowers health on fast contacts, and Update swaps to
 * more damaged textures and destroys the block once health drops below zero. Draw renders either
 * the sprite or the poof animation with a score image. Destroy disposes the body and awards the
 * block's score, guarded by currentState so it runs once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using FarseerPhysics.Common;
using FarseerPhysics.Common.Decomposition;
using FarseerPhysics.Collision.Shapes;
using FarseerPhysics.Common.PolygonManipulation;
using FarseerPhysics.Factories;
using FarseerPhysics.Dynamics;
using FarseerPhysics.DebugViewXNA;
using FarseerPhysics.Dynamics.Contacts;
using LevelLib;
using System.Globalization;


namespace ZALRATIA
{
    partial class BreakableBlock
    {
        public BlockDetails blockDetail;
        public Body Body;
        protected float health;
        public BlockType BlockType;
        public ShapeType shape;

        List<Texture2D> texture;
        List<Rectangle> spriteSourceRectangle;
        List<Rectangle> blockRect;
        Rectangle drawrect;
        float maxHealth;
        /// <summary>
        /// Selects the damage texture Draw uses: 0 is intact, 1 and 2 are progressively damaged;
        /// Update is the only method here that changes it.
        /// </summary>
        int index;
        AnimatedSprite poof;
        /// <summary>
        /// Set to Dead by Destroy; Update and Draw both check it before calling Destroy, so the
        /// body is disposed and the score added once.
        /// </summary>
        BlockState currentState;
        string nameOfBlock;
        float rotation;
        Texture2D scoreTex;
        int score;
        SoundEffect breakSound;
        string[] details;
        Vector2 pos;
        World world;

        /// <summary>
        /// Drawn sprite scale, which also sizes the physics shape, so it must be set before
        /// GetCollisionSetup runs.
        /// </summary>
        float scale;
        int soundSet;
        public bool isPlaying;

        public BreakableBlock(BlockDetails blD, ContentManager content, World wrld, SpriteBatch spriteBat, Vector2 posMod, Vector2 AddVectors)
        {
            soundSet = 1;
            this.blockDetail = blD;
            // Fields used below: [0] name, [1] mass, [2] score, [3] shape keyword, and an optional
            // [4] angular damping.
            details = blockDetail.details.Split(',');
            world = wrld;

            nameOfBlock = details[0];
            blockRect = new List<Rectangle>();
            spriteBatch = spriteBat;
            score = Convert.ToInt32(details[2], CultureInfo.InvariantCulture);
            texture = new List<Texture2D>(3);

            // GetShape reads details[3] and must run before GetCollisionSetup, which branches on
            // shape.
            GetShape();

            scale = .5f;

            scoreTex = content.Load<Texture2D>("s500");
            // Level coordinates are display pixels with y pointing up: x is shifted left by 800
            // and y is flipped around 746, then converted to simulation units. For x = 1000, y =
            // 100 with posMod (1,1) and no offset, the display point is (200, 646).
            pos = ConvertUnits.ToSimUnits(new Vector2(blockDetail.x * posMod.X - 800 + AddVectors.X, 746f - (blockDetail.y * posMod.Y) + AddVectors.Y));
            rotation = blockDetail.rotation;

            // The first letter of the name picks the material; only wood accepts both cases, and
            // any unmatched letter falls through to a bonus block.
            if (nameOfBlock.First() == 'W' || nameOfBlock.First() == 'w')
            {
                    maxHealth = 40;
                    health = maxHealth;


                this.BlockType = BlockType.Wood;

                for (int i = 0; i < 3; i++)
                {
                    // Loads three damage stages, the name followed by 1, 2 and 3; Update switches
                    // between them through index.
                    texture.Add(content.Load<Texture2D>("BreakableBlocks/" + nameOfBlock + (i + 1)));
                }

                breakSound = content.Load<SoundEffect>("AudioData/buildingBlock_woodbreaks");
                // The body is created in this call, so the Mass, BodyId and UserData assignments
                // must come after it.
                GetCollisionSetup(pos);
                // Wood and glass end up 0.1 lighter than the listed mass, rock 0.1 heavier.
                Body.Mass = Convert.ToSingle(details[1], CultureInfo.InvariantCulture) - 0.1f;
                Body.BodyId = 23;
                // UserData tags the material; CollisionHandler checks the other body's tag for
                // "rock" to give glass extra damage.
                Body.UserData = "wood";
                  
            }
            else if (nameOfBlock.First() == 'g')
            {
                maxHealth = 30;
                health = maxHealth;


                this.BlockType = BlockType.Ice;

                for (int i = 0; i < 3; i++)
                {
                    texture.Add(content.Load<Texture2D>("BreakableBlocks/" + nameOfBlock + (i + 1)));
                }
                GetCollisionSetup(pos);
                breakSound = content.Load<SoundEffect>("AudioData/buildingBlock_glassbreaks");
                Body.BodyId = 23;
                Body.Mass = Convert.ToSingle(details[1], CultureInfo.InvariantCulture)-0.1f;
                Body.UserData = "glass";
            }
            else if (nameOfBlock.First() == 'r')
            {
                    maxHealth = 200;
                    health = maxHealth;


                this.BlockType = BlockType.Stone;

                for (int i = 0; i < 3; i++)
                {
                    texture.Add(content.Load<Texture2D>("BreakableBlocks/" + nameOfBlock + (i + 1)));
                }

                breakSound = content.Load<SoundEffect>("AudioData/buildingBlock_rockbreaks");
                GetCollisionSetup(pos);
                Body.Mass = Convert.ToSingle(details[1], CultureInfo.InvariantCulture) + 0.1f;
                Body.BodyId = 23;
                Body.UserData = "rock";
            }
            else if( nameOfBlock.First() == 'p'){
                maxHealth = 90000;
                health = maxHealth;


                this.BlockType = BlockType.UnBreakable;

                // Unbreakable and bonus blocks load a single texture, which is why Update never
                // moves their index off 0.
                texture.Add(content.Load<Texture2D>("BreakableBlocks/" + nameOfBlock));
                // Set before GetCollisionSetup because scale sizes the physics shape.
                scale = 1f;
                GetCollisionSetup(pos);
                // Must follow GetCollisionSetup, which makes the body dynamic.
                Body.BodyType = BodyType.Static;
            }
            else {
                maxHealth = 10;
                health = maxHealth;
                this.BlockType = BlockType.Bonus;
                texture.Add(content.Load<Texture2D>("BreakableBlocks/" + nameOfBlock));
                breakSound = content.Load<SoundEffect>("AudioData/Bonus");
                scale = 1f;
                GetCollisionSetup(pos);

                Body.BodyId = 23;
            }

            // Runs after GetCollisionSetup so the level's damping replaces the default of 0.2 set
            // there.
            if (details.Length >4)
            {
                Body.AngularDamping = Convert.ToSingle(details[4], CultureInfo.InvariantCulture);
            }

            // Death animation that Draw plays once health is gone; Draw calls Destroy after it
            // reports alreadyDone.
            poof = new AnimatedSprite(spriteBat, content.Load<Texture2D>("ParticleEffects/poof"), 10, new Vector2(0f, 0f));
            poof.LoadContent(content.Load<Dictionary<string, Rectangle>>("ParticleEffects/poofDic"));
        }

        public void GetCollisionSetup(Vector2 pos)
        {
            if (shape == ShapeType.Tri)
            {
                Body = BodyFactory.CreateBody(world);
                // Reads the first texture's pixels and traces its outline into a polygon.
                uint[] data1 = new uint[texture[0].Width * texture[0].Height];
                texture[0].GetData(data1);
                Vertices vert1 = PolygonTools.CreatePolygon(data1, texture[0].Width, false);
                // Pixel outlines are scaled by 0.01 times the drawn scale and shifted by half that
                // size. For a 100x100 texture at scale 0.5, this centres the outline as 0.5x0.5
                // around the origin.
                Vector2 vertScale = new Vector2(0.01f * scale, 0.01f * scale);
                vert1.Scale(ref vertScale);
                vert1.Translate(new Vector2(-texture[0].Width * scale / 200f, -texture[0].Height * scale / 200f));

                // The traced outline may be concave; Bayazit decomposition splits it into convex
                // pieces, attached together as one compound body with density 0.8.
                List<Vertices> vertList = BayazitDecomposer.ConvexPartition(vert1);
                FixtureFactory.AttachCompoundPolygon(vertList, .8f, Body);
            }
            else if (shape == ShapeType.Circle)
            {
                // Radius is half the drawn width in simulation units, with density 0.7.
                Body=BodyFactory.CreateCircle(world, (ConvertUnits.ToSimUnits(texture[0].Width*scale) / 2.0f), .7f);
            }
            else
            {
                // The box is 99 percent of the drawn size: a 200x100 texture at scale 0.5 gives a
                // 99x49.5 pixel box before conversion.
                Body = BodyFactory.CreateRectangle(world, ConvertUnits.ToSimUnits(texture[0].Width-(texture[0].Width *0.01f))*scale, ConvertUnits.ToSimUnits(texture[0].Height-(texture[0].Height*0.01f))*scale, .7f);


            }




            Body.Position = pos;
            // Stored rotation is divided by 60 before use as the body angle.
            Body.Rotation = rotation/60f;

            Body.BodyType = BodyType.Dynamic;
            Body.CollisionCategories = Category.Cat10;
            // Every contact on this body goes through CollisionHandler, which is where health
            // drops.
            Body.OnCollision += new OnCollisionEventHandler(CollisionHandler);
            Body.Friction = 1f;
            Body.AngularDamping = 0.2f;
            Body.Restitution = 0.04f;
            Body.IgnoreCCD = false;
        }

        public Vector2 GetPosition()
        {
            return Body.Position;
        }

        public void Draw(GameTime gameTime)
        {
                // The sprite is centred on the body and rotated with it so the drawing lines up
                // with the physics shape.
                if (health >0)
                {
                                spriteBatch.Draw(texture[index], ConvertUnits.ToDisplayUnits(Body.Position), null, Color.White, Body.Rotation, new Vector2(texture[index].Width / 2, texture[index].Height / 2), scale, SpriteEffects.None, 0.0f);

             
                }
                else
                {
                    // At zero or lower health, the score image and poof play until the animation
                    // finishes; then Destroy runs if Update has not already done so.
                    if (!poof.alreadyDone)
                    {
                        spriteBatch.Draw(scoreTex, ConvertUnits.ToDisplayUnits(Body.Position), Color.White);
                        poof.DrawOnce(gameTime, 0, 5, Body.Position, Body.Rotation, 1f);
                    }
                    else if (currentState != ZALRATIA.BlockState.Dead)
                    {
                        Destroy();
                    }
                }
            
        }

        public void Update(GameTime gameTime)
        {
            if (BlockType != ZALRATIA.BlockType.Bonus && BlockType != ZALRATIA.BlockType.UnBreakable)//To make score blocks always the last broken ones
            {
                // For wood (max 40), index becomes 1 while health is strictly between 12 and 24
                // and 2 while strictly between 0 and 12; exact boundary values leave index
                // unchanged.
                if (health < (0.6 * maxHealth) && health > (0.3 * maxHealth))
                {
                    index = 1;
                }
                if (health < (0.3 * maxHealth) && health > 0)
                {
                    index = 2;
                }
                // Health must go strictly below zero here; a block left at exactly zero is
                // finished by Draw instead.
                if (health < 0 && currentState != ZALRATIA.BlockState.Dead)
                {
                    breakSound.Play();
                    Destroy();
                }
            } else {
                if (health < 0 && currentState != ZALRATIA.BlockState.Dead)
                {
                    breakSound.Play();
                    Destroy();
                   
                }
            }

            // A body whose UserData has been set to "Dead" is forced to -1 health, so the next
            // Update plays the sound and destroys it; unbreakable blocks are exempt.
            if ((string)Body.UserData == "Dead" && BlockType != ZALRATIA.BlockType.UnBreakable)
            {
                health = -1;
            }

        }

        public bool CollisionHandler(Fixture f1, Fixture f2, FarseerPhysics.Dynamics.Contacts.Contact contact)
        {
            // Damage applies only when the two bodies' combined speed exceeds 2 and this block is
            // breakable.
            if (f1.Body.LinearVelocity.Length() + f2.Body.LinearVelocity.Length() > 2f && BlockType != ZALRATIA.BlockType.UnBreakable)
            {
                // Glass hit by a rock-tagged body takes 16 times the combined speed, other hits 3
                // times: a combined speed of 5 costs glass 80 health from rock but 15 otherwise,
                // plus f1's absolute spin.
                if (BlockType == ZALRATIA.BlockType.Ice && (string)f2.Body.UserData == "rock")
                {
                    health -= (f1.Body.LinearVelocity.Length() + f2.Body.LinearVelocity.Length()) * 16;
                }
                else
                {
                    health -= (f1.Body.LinearVelocity.Length() + f2.Body.LinearVelocity.Length()) * 3;
                }
                health -= Math.Abs(f1.Body.AngularVelocity);

                // Each damaging contact adds 20 points through the shared ScoreManager, separate
                // from the block's own score given in Destroy.
                ScoreManager.Instance().AddScores(20);

                
                // Contacts with a Cat1 fixture subtract the other body's speed once more.
                if (f2.CollisionCategories == Category.Cat1)
                {
                    health -= f2.Body.LinearVelocity.Length();
                }
            }
            // Returning true keeps the contact, so the physics response still happens.
            return true;
        }

        private void Destroy()
        {
            SpawnParticleEffects();


            // The body is disposed here, which is why both callers check currentState first to
            // avoid a second dispose and a second score award.
            Body.Dispose();
            ScoreManager.Instance().AddScores(score);
            currentState = BlockState.Dead;
        }

        private void SpawnParticleEffects()
        {
        }

        private void GetShape()
        {
            // The comparison is exact and case-sensitive; any keyword other than "rect" or
            // "Circle" yields a pixel-traced polygon.
            if (details[3] == "rect")
            {
                shape = ShapeType.Rect;
            }
            else if (details[3] == "Circle")
            {
                shape = ShapeType.Circle;
            }
            else
            {
                shape = ShapeType.Tri;
            }

        }

    }
}
