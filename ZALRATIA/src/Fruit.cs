/*
 * Models one launchable fruit as a Farseer body plus its sprites, sounds and extra bodies, and
 * picks its shape and special behaviour from the name passed to the constructor. Update moves it
 * through its states: BeforeIdle glides to the launch spot and becomes Idle, Launch makes it
 * Normal, a special action (DropGrape, StateShift, Tripler or a pineapple contact) makes it
 * Extra1, Blast makes it Extra2, and Dead follows four seconds after first contact or once it
 * passes the right edge. Collision handlers record the first contact time in toi from gt. Update
 * stores gt only at its end, so contacts are ignored until one Update has finished. Draw then
 * renders whatever the current state and type call for.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FarseerPhysics;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace ZALRATIA
{
    /// <summary>
    /// A fruit that the sling launches.
    /// </summary>
    class Fruit
    {
        ///<summary>
        ///Checks for when the fruit is damaged.
        ///</summary>
        public bool Damaged;

        /// <summary>
        /// When the fruit is dead or not.
        /// </summary>
        public bool dead;
        
        /// <summary>
        /// Set the life for the level.
        /// </summary>
        protected int life;

        /// <summary>
        /// Maximum health of the fruit.
        /// </summary>
        public float maxHealth;

        /// <summary>
        /// Current health of the fruit.
        /// </summary>
        public float currentHealth;

        /// <summary>
        /// The fruit's body.
        /// </summary>
        public Body body;

        /// <summary>
        /// The fruits sprite.
        /// </summary>
        public Sprite[] sprite;

        /// <summary>
        /// The textures for the banana peel.
        /// </summary>
        public Texture2D[] BananaPeel;

        /// <summary>
        /// Set by the constructor from the fruit name and read by Update, Draw, MakeCollider and
        /// Blast to choose behaviour; MakeCollider reads it to pick density, so it must be set
        /// before MakeCollider runs.
        /// </summary>
        public FruitType fruitType;

        /// <summary>
        /// The starting position for the fruit.
        /// </summary>
        protected Vector2 startPos;

        /// <summary>
        /// The fruit's current state.
        /// </summary>
        public FruitState FState;

        /// <summary>
        /// The sound that plays when the fruit state shifts.
        /// </summary>
        private SoundEffect stateShift;

        /// <summary>
        /// The balls content.
        /// </summary>
        private ContentManager content;

        /// <summary>
        /// The physics world.
        /// </summary>
        private World world;

        /// <summary>
        /// The time that hte fruit hits an object.
        /// </summary>
        private double toi;

        /// <summary>
        /// Variable to store the gametime.
        /// </summary>
        private GameTime gt;

        /// <summary>
        /// Variable to control the current image that plays for normal fruits.
        /// </summary>
        private int currDraw;

        /// <summary>
        /// Variable to control the how many sprites we have in the idle state for the normal fruits.
        /// </summary>
        private int MaxDraw;

        /// <summary>
        /// The sprite for the explosion.
        /// </summary>
        private AnimatedSprite explosion;

        /// <summary>
        /// Sprite for grape.
        /// </summary>
        private Sprite singleGrape;

        /// <summary>
        /// Body for a grape.
        /// </summary>
        public Body grape;

        /// <summary>
        /// Watermelon pieces. Every fruit creates them, parked off screen at display position
        /// (-1920, -1920), and only Tripler makes them dynamic and moves them into play.
        /// </summary>
        public Body part1;
        public Body part2;
        public Body part3;

        /// <summary>
        /// All three pieces use the Watermelon_1 texture, drawn at half scale in the watermelon
        /// branch of Draw.
        /// </summary>
        Sprite sprite1;
        Sprite sprite2;
        Sprite sprite3;

        double timeOfImp;

        /// <summary>
        /// Whether the blinking alpha is rising.
        /// </summary>
        private bool alphaInc = true;

        /// <summary>
        /// The blinking alpha value.
        /// </summary>
        private int alpha = 255;

        /// <summary>
        /// The current idle image.
        /// </summary>
        private int img;

        /// <summary>
        /// The number of idle images.
        /// </summary>
        private int totalImgs;

        private int framesPerSecond;

        /// <summary>
        /// The gametime of the current update.
        /// </summary>
        private GameTime gtime;

        /// <summary>
        /// Milliseconds elapsed since the last image change.
        /// </summary>
        private int elapse;

        /// <summary>
        /// The sprite played when the fruit dies.
        /// </summary>
        private AnimatedSprite poof;

        /// <summary>
        /// fruitLaunch is one of two variants, chosen once per fruit by random.Next(1, 3), which
        /// returns 1 or 2. blast is loaded only for Grapes and Pineapple, and Blast plays it, so
        /// Blast needs one of those two types.
        /// </summary>
        private SoundEffect fruitLaunch;
        private SoundEffect honk;
        private SoundEffect fruitTap;
        private SoundEffect fruitDead;
        private SoundEffect cataStretch;
        private SoundEffect cataRelease;
        private SoundEffect blast;

        private Random random;

        /// <summary>
        /// Index of the banana peel image.
        /// </summary>
        private float peelIndex;

        /// <summary>
        /// Constructor for fruit.
        /// </summary>

        public Fruit(SpriteBatch spriteBat, string f, World world, ContentManager content)
        {
            this.world = world;
            maxHealth = 10f;
            currentHealth = 0f;
            dead = false;
            FState = FruitState.BeforeIdle;
            MaxDraw = 3;
            // The array has ten slots, but the loop below fills only slots 0 to 3, and every index
            // used by Draw and baseDraw stays within those four.
            sprite = new Sprite[10];
            this.content = content;
            totalImgs = 3;
            framesPerSecond = 5;

            random = new Random();

            // Loads "Balls/<name>_1" to "_4" into slots 0 to 3. MakeCollider traces its outline
            // from sprite[0], so this loop must run before the type branches.
            for (int i = 1; i < 5; i++)
            {
                sprite[i - 1] = new Sprite(content.Load<Texture2D>("Balls/" + f + "_" + i));
            }

            //initialize poof
            poof = new AnimatedSprite(spriteBat, content.Load<Texture2D>("Balls/" + f + "Poof"), 10, new Vector2(1000, 1000));
            // The poof frames come from a content dictionary of named rectangles. The animation
            // starts at (1000, 1000) and is later drawn at the body position.
            poof.LoadContent(content.Load<Dictionary<string, Rectangle>>("Balls/" + f + "PoofDic"));


            // The type comes from exact, case-sensitive matches on the name. A name that matches
            // none leaves body null, and the body setup after these branches then throws.
            if (f == "Coconut")
            {
                fruitType = FruitType.Coconut;
                // The coconut is a plain circle of radius 0.3 and density 0.9 instead of a traced
                // outline.
                body = BodyFactory.CreateCircle(world, 0.3f, 0.9f);
                body.AngularDamping = 5f;
                body.Restitution = 0.3f;
            }

            if (f == "Banana")
            {
                BananaPeel = new Texture2D[4];
                for (int i = 0; i < 4; i++)
                {
                    // The four peel textures are named "BananaPeel (1)" to "(4)" and stored at 0
                    // to 3, the range peelIndex truncates into.
                    BananaPeel[i] = content.Load<Texture2D>("Balls/BananaPeel (" + (i + 1) + ")");
                }
                fruitType = FruitType.Banana;
                // fruitType is assigned on the line before, so MakeCollider gives the banana
                // density 1.
                MakeCollider();
                body.Restitution = 0;

                // Only the banana loads this sound, and StateShift plays it.
                stateShift = content.Load<SoundEffect>("AudioData/Banana_Tap");
            }

            if (f == "Watermelon")
            {
                fruitType = FruitType.Watermelon;
                MakeCollider();
                // This runs after MakeCollider, so 300 replaces the damping of 30 set there.
                body.AngularDamping = 300f;
            }

            if (f == "Grapes")
            {
                blast = content.Load<SoundEffect>("AudioData/Pineapple_explode");
                fruitType = FruitType.Grapes;
               MakeCollider();
            }

            if (f == "Pineapple")
            {
                blast = content.Load<SoundEffect>("AudioData/Pineapple_explode");
                fruitType = FruitType.Pineapple;
               MakeCollider();
            }

            //initialize sound effects
            fruitLaunch = content.Load<SoundEffect>("AudioData/" + f + "_launch_new" + random.Next(1, 3)); 
            // Id 10 marks fruit bodies, the grape gets the same id, and Blast skips bodies with
            // this id.
            body.BodyId = 10;
            cataRelease = content.Load<SoundEffect>("AudioData/slingShotPartTwo");
            img = 0;
            honk = content.Load<SoundEffect>("AudioData/HonkSound");
            fruitDead = content.Load<SoundEffect>("AudioData/Poof");

            // Continuous collision stays on so a fast launched fruit is less likely to pass
            // through thin bodies between steps.
            body.IgnoreCCD = false;
            // Setting Mass after the fixtures replaces the mass derived from density, so every
            // type weighs 36.75 whatever its shape.
            body.Mass = 36.75f;
            body.CollisionCategories = Category.Cat1;

           body.OnCollision += OnCollisionHandler;
            life = 10;
            // toi of zero means no contact yet. Both collision handlers and Update test for that
            // value.
            toi = 0.0;

            currDraw = 0;

            singleGrape = new Sprite(content.Load<Texture2D>("Balls/grapes_single"));
            // Every fruit type gets a grape body, parked at sim position (-8500, 0). DropGrape
            // moves it only while it is not dynamic.
            grape = BodyFactory.CreateCircle(world, .25f, 0.9f);
            grape.Restitution = 0;
            grape.OnCollision += OnGrapeCollision;
            grape.BodyId = 10;
            grape.Mass = 35;
          
            grape.Position = new Vector2(-8500f, 0f);


            // Only the grapes and pineapple branches of Update and Draw play this explosion
            // animation.
            explosion = new AnimatedSprite(spriteBat, content.Load<Texture2D>("Balls/PineExplode"), 20, body.Position);
            explosion.LoadContent(content.Load<Dictionary<string, Rectangle>>("Balls/PineExplodeDic"));

            sprite1 = new Sprite(content.Load<Texture2D>("Balls/Watermelon_1"));
            sprite2= new Sprite(content.Load<Texture2D>("Balls/Watermelon_1"));
            sprite3 = new Sprite(content.Load<Texture2D>("Balls/Watermelon_1"));
            part1 = BodyFactory.CreateCircle(world, .15f, 1f);
            part2 = BodyFactory.CreateCircle(world, .15f, 1f);
            part3 = BodyFactory.CreateCircle(world, .15f, 1f);
            // Parking the pieces far off screen keeps them out of play until Tripler places them.
            part1.Position = ConvertUnits.ToSimUnits(new Vector2(-1920, -1920));
            part2.Position = ConvertUnits.ToSimUnits(new Vector2(-1920, -1920));
            part3.Position = ConvertUnits.ToSimUnits(new Vector2(-1920, -1920));

        }

        /// <summary>
        /// Reads the pixels of sprite[0], traces their outline into a polygon, splits it into
        /// convex parts with Bayazit's method and attaches every part to one new body. This gives
        /// the collision shape the same outline as the image.
        /// </summary>
        private void MakeCollider()
         {
             body = BodyFactory.CreateBody(world);
             // Create an array to hold the data from the texture
             uint[] data = new uint[sprite[0].Texture.Width * sprite[0].Texture.Height];
             // Transfer the texture data to the array
             sprite[0].Texture.GetData(data);

             // Create the list of vertices from the texture data
             FarseerPhysics.Common.Vertices textureVertices = FarseerPhysics.Common.PolygonTools.CreatePolygon(data, sprite[0].Texture.Width, true);
             // Pixels are scaled to sim units by 0.015. For a 60 by 80 pixel texture that gives
             // 0.9 by 1.2, and the shift of (-0.45, -0.6) would centre it.
             Vector2 scale = new Vector2(.015f);
             textureVertices.Scale(ref scale);
             textureVertices.Translate(new Vector2(-.45f, -.6f));

             // Partition the list of vertices into convex shapes
             float den = 1f;
             // Pineapple, grapes and watermelon get half density. The banana keeps 1, though the
             // constructor later sets Mass for all types anyway.
             if(fruitType == FruitType.Pineapple || fruitType == FruitType.Grapes  || fruitType == FruitType.Watermelon)
             {
                 den = .5f;
             }
               
             List<FarseerPhysics.Common.Vertices> textureVerticesList = FarseerPhysics.Common.Decomposition.BayazitDecomposer.ConvexPartition(textureVertices);

             // Create a single body with multiple fixtures

             FixtureFactory.AttachCompoundPolygon(textureVerticesList, den, body);
             body.AngularDamping = 30f;

         }

        /// <summary>
        /// Returns true so the contact is kept. Bodies with BodyId 23 and an already damaged fruit
        /// don't honk. Tripler also attaches this handler to the watermelon pieces, so their
        /// contacts start the same four-second timer.
        /// </summary>
        public bool OnCollisionHandler(Fixture f1, Fixture f2, FarseerPhysics.Dynamics.Contacts.Contact contact)
         {
             if (gt != null)
             {
                 if(f2.Body.BodyId != 23 && Damaged == false)
                 {
                     honk.Play();
                 }
                 // Re-entering Extra1 starts the pineapple's 1.6-second fuse, which Update
                 // measures from toi.
                 if (fruitType == FruitType.Pineapple)
                 {
                     //Set the fruit to stop to explode when part of it hits something
                     FState = FruitState.Extra1;
                
                 }

                 // A watermelon is never marked damaged, so it honks on every contact.
                 if(fruitType != FruitType.Watermelon)
                 {
                     Damaged = true;
                 }

                 // Only the first contact is recorded. Update ends the fruit four seconds after
                 // this time.
                 if (toi == 0f)
                 {
                     toi = gt.TotalGameTime.TotalSeconds;
                 }
             }
            
             return true;
         }

        /// <summary>
        /// The falling grape explodes on any contact once gt is set. Blast centres on the grape
        /// because the type isn't Pineapple, and it moves the fruit to Extra2.
        /// </summary>
        public bool OnGrapeCollision(Fixture f1, Fixture f2, FarseerPhysics.Dynamics.Contacts.Contact contact)
        {
            if (gt != null)
            {

                Blast();
                Damaged = true;

                if (toi == 0f)
                {
                    toi = gt.TotalGameTime.TotalSeconds;
                }
            }
              return true;
        }



        public void Update(GameTime gameTime)
        {

            // Blast reads gtime for the pineapple's new toi, so Blast needs an earlier Update.
            gtime = gameTime;

            // Move the fruit smoothly towards its launch position.

            if(FState == FruitState.BeforeIdle)
            {
                // Each update covers 5% of the remaining gap, so from 10 units away the gap is 10
                // × 0.95^n and falls below 0.5 after 59 updates.
                body.Position = Vector2.Lerp(body.Position, ConvertUnits.ToSimUnits(new Vector2(-940, 336)), .05f);
                if (Vector2.Distance(body.Position, ConvertUnits.ToSimUnits(new Vector2(-940, 336))) < .5f)
                    FState = FruitState.Idle;
            }

            // gt holds the previous update's time here, and it is never null when toi is set,
            // because both handlers set toi only after gt exists.
            if (toi != 0f)
            {
                if ((toi + 4f < gt.TotalGameTime.TotalSeconds) && FState != FruitState.Dead)
                {
                    fruitDead.Play();
                    FState = FruitState.Dead;
                    Destroy();
                }
            }

            // Every update past 500 ms advances img. Because it increments while below 3, it
            // cycles 0, 1, 2, 3, 0, which matches the four loaded sprites.
            elapse += gameTime.ElapsedGameTime.Milliseconds;
            if (elapse > 500)
            {
                elapse = 0;

                if (img < totalImgs)
                    img++;

                else
                    img = 0;
            }

            // Past display x 1450 the fruit is marked dead without the sound or Destroy call used
            // by the four-second timer.
            if ((ConvertUnits.ToDisplayUnits(body.Position.X)) > 1450 && fruitType != FruitType.Grapes)
            {
                FState = FruitState.Dead;
            }

            // Undamaged, currDraw cycles 0, 1, 2 each update (MaxDraw 3). Once damaged it stays 3.
            if (fruitType == FruitType.Coconut)
            {
                if (Damaged)
                {
                    currDraw = 3;
                }
                else if (currDraw < MaxDraw - 1)
                {
                    currDraw++;
                }
                else
                {
                    currDraw = 0;
                }
            }

            else if (fruitType == FruitType.Banana)
            {
                // peelIndex rises by 0.15 per update and stops at about 3.6 after 24 updates. Draw
                // truncates it, so the peel index goes 0 to 3, within the four peel textures.
                if (peelIndex < 3.5f)
                {
                    peelIndex += .15f;
                }
            }

            else if (fruitType == FruitType.Grapes)
            {
                if (FState != FruitState.Dead)
                    explosion.Update();
            }

            else if (fruitType == FruitType.Pineapple)
            {
                // A pineapple's body is disposed once it reaches Dead or Extra2, which Blast sets.
                if ((FState != FruitState.Dead) && (FState != FruitState.Extra2))
                {
                    
                    if (FState == FruitState.Extra1)
                    {
                        // The fuse runs from the first contact. With toi at 10.0 s, the blast
                        // fires on the first update after 11.6 s.
                        if (gameTime.TotalGameTime.TotalSeconds > toi + 1.6f)
                        {
                            FState = FruitState.Extra2;
                            Blast();
                        }
                        // Alpha steps by 10. Starting at 255 it falls 245, 235 and so on to 5 and
                        // then -5, turns at or below 0 and climbs back to 255, so Draw's pineapple
                        // branch shows a blink.
                        if (alpha >= 255)
                        {
                            alphaInc = false;
                        }
                        else if (alpha <= 0)
                        {
                            alphaInc = true;
                        }
                        if (alphaInc)
                        {
                            alpha += 10;
                        }
                        else
                        {
                            alpha -= 10;
                        }
                    }
                    
                    explosion.Update();

                }
                else
                    body.Dispose();

            }
            else if (fruitType == FruitType.Watermelon)
            {
                if (FState != FruitState.Dead)
                    explosion.Update();
                else
                    body.Dispose();
            }
            // Stored last, so the collision handlers and the grape and poof animations in Draw use
            // this update's time.
            gt = gameTime;
        }

        public Vector2 GetVelocity()
        {
            return body.LinearVelocity;
        }

        /// <summary>
        /// The force is raised by 10% before it is applied. For example, (100, -50) becomes (110,
        /// -55). Storage.AddPlay counts the launch, and the switch to dynamic lets the force take
        /// effect.
        /// </summary>
        public virtual void Launch(Vector2 force)
        {
    
            Storage.AddPlay();
            cataRelease.Play();
            fruitLaunch.Play();
            body.BodyType = BodyType.Dynamic;
            body.ApplyForce(force + force * 10f / 100f);
            body.Rotation = 0f;
            FState = FruitState.Normal;
        }

        /// <summary>
        /// Clears velocity and spin, freezes the body as static and returns it to startPos.
        /// </summary>
        public void Reset()
        {
            body.ResetDynamics();
            body.BodyType = BodyType.Static;
            SetPosition(startPos);
        }

        /// <summary>
        /// The position is in sim units, not display pixels.
        /// </summary>
        public void SetPosition(Vector2 pos)
        {
            body.Position = pos;

        }

        /// <summary>
        /// The drawing depends on the type and state. Banana, watermelon and pineapple compare
        /// FState with &lt; and &gt;=, so they rely on the enum's declared order.
        /// </summary>
        public virtual void Draw(SpriteBatch spriteBatch, int currentDrawImage, int alpha)
        {
                if(fruitType == FruitType.Banana)
                {
                    // From Extra1 onward, which StateShift sets, the banana draws peel textures
                    // indexed by the truncated peelIndex.
                    if(FState >= FruitState.Extra1 && FState != FruitState.Dead)
                        spriteBatch.Draw(BananaPeel[(int)peelIndex], ConvertUnits.ToDisplayUnits(body.Position), null, new Color(255, 255, 255, alpha), body.Rotation, sprite[0].Origin, .7f, SpriteEffects.None, 0f);
                    else if(FState != FruitState.Dead)
                        baseDraw(spriteBatch, img, alpha);
                }

                else if (fruitType == FruitType.Grapes)
                {
                    if (FState == FruitState.Extra2 && !explosion.alreadyDone)
                    {
                        // The explosion plays once, at the grape's position.
                        explosion.DrawOnce(gt, 0, 5, grape.Position, grape.Rotation, 1f);
                    }
                    if (FState == FruitState.Extra1)
                    {
                        spriteBatch.Draw(singleGrape.Texture, ConvertUnits.ToDisplayUnits(grape.Position), null, new Color(255, 255, 255, alpha), grape.Rotation, singleGrape.Origin, 1, SpriteEffects.None, 0f);
                        baseDraw(spriteBatch, 0, alpha);
                    }
                    
                    else if (explosion.alreadyDone || FState == FruitState.Dead)
                        grape.Dispose();
                    if (FState != FruitState.Dead)
                        baseDraw(spriteBatch, 0, alpha);
                }
                else if (fruitType == FruitType.Pineapple)
                {
                    if (FState == FruitState.Extra2 && !explosion.alreadyDone)
                    {
                        // After the blast the explosion plays once at the body's position. Once it
                        // has finished, nothing more is drawn.
                        explosion.DrawOnce(gt, 0, 5, body.Position, body.Rotation, 1f);
                    }
                    else if (explosion.alreadyDone)
                    { }
                        
                    else if (FState != FruitState.Dead)
                    {
                        // Resetting here each frame before the blast lets the explosion start from
                        // its first frame. The blinking alpha from Update is used in place of the
                        // parameter.
                        explosion.Reset();
                        baseDraw(spriteBatch, 0, this.alpha);
                    }
                        
                }
                else if (fruitType == FruitType.Watermelon)
                {
                    if (FState == FruitState.Extra1)
                    {
                        spriteBatch.Draw(sprite1.Texture, ConvertUnits.ToDisplayUnits(part1.Position), null, new Color(255, 255, 255, alpha), part1.Rotation, sprite1.Origin, .5f, SpriteEffects.None, 0f);
                        spriteBatch.Draw(sprite2.Texture, ConvertUnits.ToDisplayUnits(part2.Position), null, new Color(255, 255, 255, alpha), part2.Rotation, sprite2.Origin, .5f, SpriteEffects.None, 0f);
                        spriteBatch.Draw(sprite3.Texture, ConvertUnits.ToDisplayUnits(part3.Position), null, new Color(255, 255, 255, alpha), part3.Rotation, sprite3.Origin, .5f, SpriteEffects.None, 0f);

                    }
                    else if (FState == FruitState.Dead)
                    {
                        // Once dead, the three pieces are disposed from Draw.
                        part1.Dispose();
                        part2.Dispose();
                        part3.Dispose();
                    }
                    if (FState != FruitState.Dead)
                    {
                        if(FState < FruitState.Extra1)
                            baseDraw(spriteBatch, 0, alpha);
                    }

                }
                else
                {
                    // Coconut is the only type left for this branch. Once dead it plays the poof
                    // animation once.
                    if (FState == FruitState.Dead && !poof.alreadyDone)
                    {
                        poof.DrawOnce(gt, 0, 7, body.Position, body.Rotation, 1f);
                    }
                    else if (FState != FruitState.Dead)
                        baseDraw(spriteBatch, img, alpha);
                }
        }

        public void baseDraw(SpriteBatch spriteb, int currentDrawImage, int alpha)
        {
            // Converts the sim position to pixels and draws at 0.7 scale, the same as the peel.
            spriteb.Draw(sprite[currentDrawImage].Texture, ConvertUnits.ToDisplayUnits(body.Position), null, new Color(255, 255, 255, alpha), body.Rotation, sprite[currentDrawImage].Origin, .7f, SpriteEffects.None, 0f);
        }

        public void Destroy()
        {
            body.Dispose();
        }

        /// <summary>
        /// Pushes every movable non-fruit body near the pineapple, or near the grape for grapes,
        /// away from the centre. Bodies closer than 5 sim units have their UserData set to "Dead".
        /// </summary>
        public void Blast()
        {
            Vector2 blastPos;
            if (fruitType == FruitType.Pineapple)
            { blastPos = body.Position; }
            else
            {blastPos = grape.Position;}

            // The query box spans 70 display pixels each way from the centre, converted to sim
            // units.
            Vector2 min = blastPos - ConvertUnits.ToSimUnits(new Vector2(70, 70));
            Vector2 max = blastPos + ConvertUnits.ToSimUnits(new Vector2(70, 70));
            FarseerPhysics.Collision.AABB aabb = new FarseerPhysics.Collision.AABB(ref min, ref max);
            // Farseer calls this once for each fixture in the box, so a body with several fixtures
            // is pushed once per fixture.
            world.QueryAABB((fixture) =>
            {
                Vector2 blastDir = fixture.Body.Position - blastPos;
                float l = blastDir.Length();
                if(l < 5f)
                {
                    fixture.Body.UserData = "Dead";
                }
                blastDir.Normalize();
                // The push shrinks with distance. At l = 2 it is (70 - 2) × 1.1 = 74.8, and after
                // dividing by 5 the impulse is 14.96.
                blastDir *= (70f - l) * 1.1f;

                if (fixture.Body.BodyId != 10 && fixture.Body.BodyType != BodyType.Static)
                {
                    fixture.Body.ApplyLinearImpulse(blastDir/5);
                }
                // Returning true keeps the query going through all fixtures in the box.
                return true;
            }, ref aabb);

            blast.Play();
            FState = FruitState.Extra2;
            if (fruitType == FruitType.Pineapple)
            {
                // For the pineapple the four-second death timer restarts from the blast.
                toi = gtime.TotalGameTime.TotalSeconds;
            }
        }

        /// <summary>
        /// Only the first call, while the grape is not yet dynamic, places it 50 display pixels
        /// below the fruit, pushes it down and pushes the fruit up. Later calls only set Extra1.
        /// </summary>
        public void DropGrape()
        {
            FState = FruitState.Extra1;
            if (grape.BodyType != BodyType.Dynamic)
            {
                grape.Position = body.Position + new Vector2(0, ConvertUnits.ToSimUnits(50));
                grape.BodyType = BodyType.Dynamic;
                grape.ApplyForce(new Vector2(0, 200));

                body.ApplyForce(new Vector2(0, -100));
            }
        }

        public void StateShift()
        {
            FState = FruitState.Extra1;
            Vector2 dir = body.LinearVelocity;
            dir.Normalize();
            // Keeps the current direction but sets the speed to 70 sim units per second.
            body.LinearVelocity = dir * 70;
            stateShift.Play();
        }

        /// <summary>
        /// Splits the watermelon into three pieces spread across the current heading and disposes
        /// the main body, so it can run only once per fruit.
        /// </summary>
        public void Tripler()
        {
            FState = FruitState.Extra1;
            Vector2 dir = body.LinearVelocity;
            double theta = Math.Atan2(dir.Y, dir.X);
            dir.Normalize();
            // The two outer pieces head 0.2 radians either side of the velocity angle. With
            // velocity (10, 0), dir1 is (0.980, 0.199) and dir2 is (0.980, -0.199).
            Vector2 dir1 = new Vector2((float)Math.Cos(theta + 0.2f), (float)Math.Sin(theta + 0.2f));
            Vector2 dir2 = new Vector2((float)Math.Cos(theta - 0.2f), (float)Math.Sin(theta - 0.2f));


            // The pieces start 10 display pixels apart vertically at the fruit's position. The
            // upper piece takes dir2, the middle one the current heading and the lower one dir1.
            part1.Position = body.Position + new Vector2(0, ConvertUnits.ToSimUnits(-10));
            part1.BodyType = BodyType.Dynamic;
            part1.ApplyForce(dir2 * 90);
            part1.OnCollision += OnCollisionHandler;


            part2.Position = body.Position + new Vector2(0, ConvertUnits.ToSimUnits(0));
            part2.BodyType = BodyType.Dynamic;
            part2.ApplyForce(dir * 90);
            part2.OnCollision += OnCollisionHandler;

            part3.Position = body.Position + new Vector2(0, ConvertUnits.ToSimUnits(10));
            part3.BodyType = BodyType.Dynamic;
            part3.ApplyForce(dir1 * 90);
            part3.OnCollision += OnCollisionHandler;

            // From here on, only the three pieces carry the watermelon's physics.
            body.Dispose();
        }

    }
}
