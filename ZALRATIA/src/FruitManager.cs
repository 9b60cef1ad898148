/*
 * Runs a slingshot sequence for a queue of fruits. The fruits are built from name strings and
 * lined up on the left. The player pulls the current fruit with the left stick or the arrow keys
 * and fires it, and a later press triggers that fruit type's special action. Update moves the
 * camera with the fruit in flight, moves to the next fruit when the current one dies, and sets
 * gameOver after the last one. Draw renders the sling, the elastic, the fruits, a dotted flight
 * trail and a monkey animation, and it relies on the GameTime and FruitBody stored by Update.
 * fruitIndex is the cursor that every method shares. Once playEndAnim sets endAnim, Update hands
 * over to EndAnimUpdate, which hops the remaining fruits one at a time for bonus points.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Collision;
using GameStateManagement;
namespace ZALRATIA
{
    partial class FruitManager
    {
        /// <summary>
        /// Fruit states are compared with &lt; and &gt;, so this code relies on FruitState
        /// being ordered Idle, Normal, Extra1 and so on, with Effect and Dead later.
        /// </summary>
        World world;
        /// <summary>
        /// Pull vector in display units. The launch velocity is (-force.X, force.Y), so a pull to
        /// the left fires the fruit to the right.
        /// </summary>
        Vector2 force;
        /// <summary>
        /// forcecutter scales the pull down to the pocket offset. With 4, a force.X of -200 moves
        /// the pocket 50 display pixels left of startPos.
        /// </summary>
        int forcecutter, dotCount;
        /// <summary>
        /// Set in two ways: on launch it is the count after the current fruit, and on death it is
        /// Count - fruitIndex, which gives 3 when the first of three fruits dies.
        /// </summary>
        public int remainingFruits;

        /// <summary>
        /// Trail points in display units. Draw renders them from cStart onward and appends a new
        /// one whenever the fruit has moved more than 15 pixels from the last one.
        /// </summary>
        List<Vector2> DotPosition;
        AnimatedSprite Monkey;
        AnimatedSprite monkeyWinA;
        /// <summary>
        /// The last and current keyboard and gamepad states are compared so that fire and skip
        /// react only to a new press, not to a held button.
        /// </summary>
        KeyboardState lastKeyboardState = new KeyboardState();
        GamePadState lastGamePadState = new GamePadState();
        KeyboardState currentKeyboardState = new KeyboardState();
        GamePadState currentGamePadState = new GamePadState();
        Texture2D elastic, sling, slinghalf, score, dot;
        private FruitType currentFruit;
        public Body FruitBody;
        /// <summary>
        /// Caps the pull. The stick limits Y to MaxForce / 1.5, while the keyboard allows the full
        /// value on both axes.
        /// </summary>
        float MaxForce;
        /// <summary>
        /// Rest point of the pocket in sim units. Every pulled position is offset from it.
        /// </summary>
        Vector2 startPos;
        private ContentManager content;
        public List<Fruit> fruitsList;
        int fruitIndex = 0;
        SoundEffect cataStretch;
        /// <summary>
        /// Endpoints of the end-of-level hop, in sim units. newPos sits 4 units above oldPos, which
        /// on screen is up because Y grows downward.
        /// </summary>
        Vector2 newPos, oldPos;
        public bool gameOver;
        /// <summary>
        /// True once a pull has started. Firing needs it, and it gates the stretch sound so that it
        /// plays once per pull.
        /// </summary>
        bool stretched;
        int fruitCount=0;
        GameTime gt;
        Camera2D camera;
        bool justDead=false;
        bool endAnim=false;
        int monkeyLoops = 0;
        public bool monkeyWin = false;
        /// <summary>
        /// While true, Draw records trail dots. ResetDots sets it on launch or skip, and Update
        /// clears it when the fruit is damaged or dead.
        /// </summary>
        bool drawDots=false;
        /// <summary>
        /// cStart and cEnd mark trail segments. Example: shot one adds dots up to index 12, so
        /// damage sets cStart 0 and cEnd 12. Shot two reaches 20, and its damage sets cStart 12 and
        /// cEnd 20. Draw therefore shows at most the previous shot's trail plus the current one.
        /// </summary>
        int cStart=0, cEnd=0, cpindex = 0;
        /// <summary>
        /// Rotation of the sling and pocket sprites, updated only from the stick.
        /// </summary>
        float slingrot;

        /// <summary>
        /// Builds one Fruit per name, placing each one 30 display pixels further left. It then
        /// loads the sling, monkey, score, dot and sound assets and seeds the trail. The
        /// spriteBatch field must be set before GetFruitFromString runs, because each Fruit is
        /// built with it.
        /// </summary>
        public FruitManager( string[] fruits,SpriteBatch spriteBatch, ContentManager content, World world, Camera2D cam)
        {
            camera = cam;

            fruitIndex = 0;
            fruitsList = new List<Fruit>();
            this.world = world;
            this.spriteBatch = spriteBatch;
            this.content = content;
            Fruit m;
            foreach (string s in fruits)
                {
                    // fruitCount is pre-incremented, so the first fruit sits at x = -1010 and the
                    // third at -1070.
                    fruitCount++;

                    m = GetFruitFromString(s);
                m.body.Position = ConvertUnits.ToSimUnits(new Vector2(-980-fruitCount*30, 470));
                    fruitsList.Add(m);
                }

            sling = content.Load<Texture2D>("UI/sling_new");
            slinghalf = content.Load<Texture2D>("UI/pocketHalf");
            // The monkey sprites are created at a position that depends on the total fruit count,
            // but Draw passes its own position on every call.
            Monkey = new AnimatedSprite(spriteBatch, content.Load<Texture2D>("BG/MonkeyAnim"), 20, ConvertUnits.ToSimUnits(new Vector2(-980 - fruitCount * 30, 470)));
            monkeyWinA = new AnimatedSprite(spriteBatch, content.Load<Texture2D>("BG/MonkeyWinAnim"),20, ConvertUnits.ToSimUnits(new Vector2(-980 - fruitCount * 30, 470)));
            Monkey.LoadContent(content.Load<Dictionary<string, Rectangle>>("BG/MonkeyAnimDic"));
            monkeyWinA.LoadContent(content.Load<Dictionary<string, Rectangle>>("BG/MonkeyWinAnimDic"));
            score = content.Load<Texture2D>("killerScoreImage");

            dot = content.Load<Texture2D>("UI/dotlarge");

            cataStretch = content.Load<SoundEffect>("AudioData/slingshotstretched");

            MaxForce = 370f;
            dotCount = 1;
            DotPosition = new List<Vector2>(1000);
            elastic = content.Load<Texture2D>("blank");
            // The rest point is 4 pixels above the elastic anchor at (-940, 340).
            startPos = ConvertUnits.ToSimUnits(-940, (340 - 4));
            // These two seed points give the first distance check in Draw a reference at the
            // sling. Draw skips indices 0 and 1, so they are never rendered.
            DotPosition.Add(new Vector2(-940, 340 - 4));
            DotPosition.Add(new Vector2(-940, 340 - 4));
            forcecutter = 4;
            // Starts with the camera free. Update turns tracking on only after a launch.
            cam.isTracking = false;
            cam.EnablePositionTracking = false;
            cam.TrackingBody = null;
        }
        public  Fruit GetFruitFromString( string f)
        {
            return new Fruit(spriteBatch, f, world, content);
        }
        
        /// <summary>
        /// Starts the end bonus animation once, and only while camera.Zoom is above 0.9. If the
        /// current fruit has already left the sling, the hop starts from the next one. When
        /// fruitIndex is already past the list, it marks the fruit animation finished instead.
        /// </summary>
        public void playEndAnim()
        { 
            if(!endAnim)
                if (camera.Zoom > 0.9f)
                {
                    if (fruitIndex + 1 <= fruitsList.Count)
                    {
                        // Example: with three fruits, if fruit 0 has been launched, the hop begins
                        // at fruit 1.
                        if (fruitsList[fruitIndex].FState > FruitState.Idle)
                            fruitIndex++;
                        // If the step above moved past the last fruit, the indexer throws, and the
                        // catch still sets endAnim. EndAnimUpdate then finds no fruit and sets
                        // fruitAnimEnd.
                        try
                        {
                            oldPos = fruitsList[fruitIndex].body.Position;
                            newPos = new Vector2(fruitsList[fruitIndex].body.Position.X, fruitsList[fruitIndex].body.Position.Y - 4);
                        }
                        catch
                        {
                            endAnim = true;
                        }

                        // endAnim is set only while fruitAnimEnd is false. Update's last-fruit
                        // death path sets fruitAnimEnd, so after that path no hop starts.
                        if (!fruitAnimEnd)
                        {
                            endAnim = true;
                            return;
                        }
                    }
                    else
                        fruitAnimEnd = true;
                }
        }
        public Fruit GetFruit()
        {
            return fruitsList[fruitIndex];
        }
        /// <summary>
        /// Each frame, this handles the end animation or the current fruit: it updates trail
        /// recording, camera zoom and tracking, and trail segments. A dead fruit advances
        /// fruitIndex and returns before the fruit is updated, so the new fruit is first updated on
        /// the next frame.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            if (endAnim)
            {

                EndAnimUpdate();
                return;
            }
                // A damaged or dead fruit stops adding trail dots.
                if(fruitsList[fruitIndex].Damaged || fruitsList[fruitIndex].FState==FruitState.Dead)
                {
                    drawDots = false;
                }


                FruitBody = fruitsList[fruitIndex].body;

            // Above display Y -197, the zoom eases toward 0.5 by 5% of the gap per frame. For
            // example, 1.0 becomes 0.975, then about 0.951.
            if (ConvertUnits.ToDisplayUnits(FruitBody.Position).Y < -30 - 167)
            {
                if (camera.Zoom > 0.5f)
                    camera.Zoom = MathHelper.Lerp(camera.Zoom, (0.5f), 0.05f);
            }

            // monkeyLoops rises every frame after the intro animation ends. Resetting while
            // monkeyLoops < 5 replays it a few more times before it settles on its last frames.
            if (Monkey.alreadyDone)
            {
                monkeyLoops++;
                if (monkeyLoops < 5)
                {
                    Monkey.Reset();
                }
            }

            gt = gameTime;
            // Tracking starts only for a fruit in flight whose state is before Effect, and only
            // while zoom is above 0.5.
            if (fruitsList[fruitIndex].FState > FruitState.Idle)
            {

                if (camera.Zoom > 0.5f && fruitsList[fruitIndex].FState<FruitState.Effect)
                    camera.isTracking = true;
            }
            if (camera.isTracking)
            {
                camera.EnablePositionTracking = true;
                // After the special action, the camera follows the dropped grape or the
                // watermelon's part2 instead of the main body.
                if (fruitsList[fruitIndex].fruitType == FruitType.Grapes && fruitsList[fruitIndex].FState > FruitState.Normal)
                {
                    camera.TrackingBody = fruitsList[fruitIndex].grape;
                }
                else if (fruitsList[fruitIndex].fruitType == FruitType.Watermelon && fruitsList[fruitIndex].FState > FruitState.Normal)
                {
                    camera.TrackingBody = fruitsList[fruitIndex].part2;
                }
                else
                {
                    camera.TrackingBody = FruitBody;
                }
            }


            // Damage hands the camera back, so tracking set earlier in this frame is undone.
            if (fruitsList[fruitIndex].Damaged)
            {
                camera.isTracking = false;
                camera.EnablePositionTracking = false;
                camera.TrackingBody = null;
            }

            // Closes the trail segment once, at the first damaged frame. After that, cEnd equals
            // the count because no dots are added.
            if (fruitsList[fruitIndex].Damaged && cEnd != DotPosition.Count)
            {
                cStart = cEnd;
                cEnd = DotPosition.Count;
            }
            // On death, the segment is closed unless damage already closed it. The else path, on
            // the last fruit, sets gameOver, after which the fruit itself is no longer updated.
            if (fruitsList[fruitIndex].FState == FruitState.Dead)
            {
                if (cEnd != DotPosition.Count)
                {
                    cStart = cEnd;
                }
                cEnd = DotPosition.Count;

                remainingFruits = fruitsList.Count - (fruitIndex);
                // The camera is sent left only when zoom is above 0.8, so a zoomed-out view stays
                // as it is.
                if (fruitIndex + 1 < fruitsList.Count)
                {
                    if (camera.Zoom > 0.8f)
                        camera.CameraState = CamState.OnLeft;

                    
                    fruitIndex++;
                    justDead = true;

                    return;
                }
                else
                {
                    fruitAnimEnd = true;
                    gameOver = true;
                    return;
                }
            }


            // currentFruit is refreshed here, so HandleInput's type branches follow the fruit that
            // Update last processed.
            if (!gameOver)
            {
                fruitsList[fruitIndex].Update(gameTime);
                currentFruit = fruitsList[fruitIndex].fruitType;
            }
        }
        /// <summary>
        /// Cycles 0, 1, 2 across consecutive dots to give the trail a repeating small, medium,
        /// large rhythm.
        /// </summary>
        int dotStep;
        /// <summary>
        /// Counts completed hops for the current fruit in the end animation. A fruit scores after
        /// two.
        /// </summary>
        int moved = 0;
        public bool fruitAnimEnd = false;
        /// <summary>
        /// Phase flags for the hop. goUp moves toward newPos and goDown moves back to oldPos.
        /// </summary>
        bool goDown = false, goUp = true;
        float scalingDot=0.5f;
        /// <summary>
        /// Draws trail dots from cStart and may append one for the flying fruit. Then, unless the
        /// game is over, it draws the score image, the sling layers, the fruits and the elastic,
        /// and sets the score manager's quick flag. The monkey is drawn once Update has stored a
        /// GameTime.
        /// </summary>
        public void Draw( SpriteBatch spriteBatch) 
        {
            int segmentDots=0;
            for(int f=cStart;f<DotPosition.Count;f++)
            {
                segmentDots++;
                // The cycle starts from cStart. Example: with cStart 0, the steps run 1, 2, 0, 1…,
                // and with cStart 12, the first step is 13, which wraps straight to 0.
                if (f == cStart)
                {
                    dotStep = f;
                }
                dotStep++;
                if (dotStep > 2)
                {
                    dotStep = 0;
                }

                // Step 0, 1 or 2 gives a scale of 0.5, 1.0 or 1.5.
                scalingDot = (0.5f + (0.5f * dotStep));
                // Skips the two seed points added in the constructor.
                if (f > 1)
                {spriteBatch.Draw(dot, DotPosition[f], null, Color.White, 0, new Vector2(dot.Bounds.Width / 2, dot.Bounds.Height/ 2), scalingDot, SpriteEffects.None, 1);
                }
            }
            // segmentDots equals Count - cStart, so the index below is the last dot in the list.
            // When it is 0, distance stays 0 and no dot is added.
            if (drawDots && fruitsList[fruitIndex].FState > FruitState.Idle)
            {
                Vector2 diff = ConvertUnits.ToDisplayUnits(FruitBody.Position);
                float distance=0;
                if (segmentDots>0)
                {
                    distance = Vector2.Distance(DotPosition[cStart + segmentDots - 1], diff);
                }
                if (distance>15f){

                DotPosition.Add(ConvertUnits.ToDisplayUnits(FruitBody.Position));
                }
            }

            if (!gameOver)
            {

                if (endAnim && !fruitAnimEnd)
                {
                    // The score image is placed 3 sim units left of and 2 above the top of the
                    // current hop.
                    spriteBatch.Draw(score, ConvertUnits.ToDisplayUnits( new Vector2(newPos.X-3, newPos.Y-2)), Color.White);
                }

                // The back sling layer is drawn before the fruits and the pocket half after them.
                // When the batch draws in call order, this places the idle fruit between the two
                // layers.
                if (fruitsList[fruitIndex].FState == FruitState.Idle)
                {
                    spriteBatch.Draw(sling, ConvertUnits.ToDisplayUnits(fruitsList[fruitIndex].body.Position),
                        null, Color.White, slingrot, new Vector2(sling.Bounds.Width / 2,
                        sling.Bounds.Height / 2), 0.25f, SpriteEffects.None, 0);
                }

                foreach (Fruit f in fruitsList)
                {
                    f.Draw(spriteBatch, 0, 255);
                }

                if (fruitsList[fruitIndex].FState == FruitState.Idle && !endAnim  )
                {
                    spriteBatch.Draw(slinghalf, ConvertUnits.ToDisplayUnits(fruitsList[fruitIndex].body.Position), null, Color.White, (slingrot),
                                  new Vector2(slinghalf.Bounds.Width / 2,
                                  slinghalf.Bounds.Height / 2), 0.25f, SpriteEffects.None, 0);
                    // Two elastic bands run from fixed anchors at (-940, 340) and (-910, 330) to
                    // the fruit.
                    DrawLine(elastic, new Vector2(-940, 340), ConvertUnits.ToDisplayUnits(fruitsList[fruitIndex].body.Position), Color.Green);
                   DrawLine(elastic, new Vector2(-910,330),  ConvertUnits.ToDisplayUnits(fruitsList[fruitIndex].body.Position), Color.Green);
                }

                // quick is set only while the fruit is past Normal or damaged and Storage.plays is
                // at most 3. In every other case it is cleared.
                if (fruitsList[fruitIndex].FState > FruitState.Normal || fruitsList[fruitIndex].Damaged)
                {
                    if (Storage.plays <= 3)
                    {
                        ScoreManager.Instance().quick = true;
                    }
                    else
                    {
                        ScoreManager.Instance().quick = false;
                    }
                }
                else
                {
                    ScoreManager.Instance().quick = false;
                }


            }
            // gt stays null until the first Update, so no monkey is drawn before that.
            if (gt != null)
            {
                if (!monkeyWin)
                {
                        // The intro plays frames 0 to 21 once, then holds on frames 21 to 22.
                        if (!Monkey.alreadyDone)
                        {
                            Monkey.DrawOnce(gt, 0, 21, ConvertUnits.ToSimUnits(new Vector2(-1100 - fruitCount * 20, 490) - new Vector2(0, 70)), 0, 0.5f);
                        }
                        else
                        {
                            Monkey.DrawOnce(gt, 21, 22, ConvertUnits.ToSimUnits(new Vector2(-1100 - fruitCount * 20, 490) - new Vector2(0, 70)), 0, 0.5f);
                        }
                }
                else
                {
                    // The win animation loops and is drawn 20 pixels lower than the intro.
                    monkeyWinA.Draw(gt, ConvertUnits.ToSimUnits(new Vector2(-1100 - fruitCount * 20, 490)-new Vector2(0,50)), 0, 0.5f);
                }
            }
        }

        // Draws a line from point a to b in color col
        private void DrawLine(Texture2D spr,Vector2 a, Vector2 b, Color col)
        {
            Vector2 origin = new Vector2(.5f, 0f); // define origin to be the top middle of the sprite (reletive since a sprite is 0-1 in x and y)
            Vector2 diff = b - a; //difference between point b and point a
            // Example: with a at (0,0) and b at (100,0), Atan2 gives 0, so the angle is -π/2 and
            // the sprite's downward axis turns to point along +X. The line is drawn with the
            // spriteBatch field, not the batch passed to Draw.
            var angle = (float)Math.Atan2(diff.Y, diff.X) - (MathHelper.Pi / 2);
            // by default the y axis is in the direction of the sprite draw, so we rotate it Pi/2.

            Vector2 scl = new Vector2(0.6f, (diff.Length() / spr.Height)); 
            // lengthen the sprite to be the distance between two points
            spriteBatch.Draw(spr, a, null, col, angle, origin, scl, SpriteEffects.None, 1);
        }



        /// <summary>
        /// Only enables trail recording. Existing dots stay until cStart moves past them.
        /// </summary>
        private void ResetDots()
        {
            drawDots = true; 
        }

        /// <summary>
        /// Check the input for user-command.
        /// </summary> 
        public  void HandleInput(GameTime gameTime, InputState input, int playerIndex)
        {

            // Shifts the states before reading new ones. Doing it in the other order would make
            // every press look held.
            lastKeyboardState = currentKeyboardState;
            lastGamePadState = currentGamePadState;

            currentKeyboardState = Keyboard.GetState();
            // The gamepad is read for playerIndex, but the keyboard here and in HandleKeyboard is
            // read globally or from slot 0.
            currentGamePadState = input.CurrentGamePadStates[playerIndex];

            // B or the B key skips to the next fruit, but only if the current one has been
            // launched and another one remains.
            if (currentGamePadState.Buttons.B == ButtonState.Pressed && lastGamePadState.Buttons.B != ButtonState.Pressed ||
                currentKeyboardState.IsKeyDown(Keys.B) && lastKeyboardState.IsKeyUp(Keys.B))
            {
                    if (fruitIndex + 1 < fruitsList.Count && fruitsList[fruitIndex].FState > FruitState.Idle)
                    {
                        ResetDots();
                        fruitIndex++;
                        camera.TrackingBody = null;
                        camera.EnablePositionTracking = false;

                        camera.CameraState = CamState.OnLeft;
                    }
            }

            // Gamepad A and keyboard X both require that the monkey has not won.
            if ((currentGamePadState.Buttons.A == ButtonState.Pressed && lastGamePadState.Buttons.A != ButtonState.Pressed ||
                currentKeyboardState.IsKeyDown(Keys.X) && lastKeyboardState.IsKeyUp(Keys.X)) && !monkeyWin)
            {
                // default(FruitType) is the enum's first member. It gets a plain launch with no
                // special action.
                if (currentFruit == default(FruitType))
                {
                   
                    if (fruitsList[fruitIndex].FState == FruitState.Idle)
                    {
                        if (stretched)
                        {
                            // X is negated so that a leftward pull fires to the right. Y is kept,
                            // so a downward pull (negative force.Y) gives an upward velocity in
                            // screen coordinates.
                            Vector2 vel = new Vector2(-force.X, force.Y);
                            fruitsList[fruitIndex].Launch(vel);
                            fruitsList[fruitIndex].FState = FruitState.Normal;
                            ResetDots();
                            // The fruits after the one just launched.
                            remainingFruits = fruitsList.Count - (fruitIndex + 1);
                        }
                    }
                }

                // Each typed branch launches from Idle exactly as the default branch does, and in
                // flight it maps the same press to that type's own action.
                if (currentFruit == FruitType.Banana)
                {
                  
                    if (fruitsList[fruitIndex].FState == FruitState.Idle  )
                    {
                        if (stretched)
                        {
                            Vector2 vel = new Vector2(-force.X, force.Y);
                            fruitsList[fruitIndex].Launch(vel);
                            remainingFruits = fruitsList.Count - (fruitIndex + 1);
                            fruitsList[fruitIndex].FState = FruitState.Normal;
                            ResetDots();
                        }
                    }
                    else if (fruitsList[fruitIndex].FState == FruitState.Normal)
                    {
                        // StateShift runs first, and then the state becomes Extra1. Because the
                        // check needs Normal, the banana action fires at most once.
                        fruitsList[fruitIndex].StateShift();
                        fruitsList[fruitIndex].FState = FruitState.Extra1;
                    }
                }

                if (currentFruit == FruitType.Grapes)
                {
                    if (fruitsList[fruitIndex].FState == FruitState.Idle )
                    {
                        if (stretched)
                        {
                            Vector2 vel = new Vector2(-force.X, force.Y);
                            fruitsList[fruitIndex].Launch(vel);
                            remainingFruits = fruitsList.Count - (fruitIndex + 1);
                            fruitsList[fruitIndex].FState = FruitState.Normal;
                            ResetDots();
                        }
                    }
                    else if (fruitsList[fruitIndex].FState == FruitState.Normal && !fruitsList[fruitIndex].Damaged)
                    {
                      
                            // The state stays Normal here, so repeated presses call DropGrape
                            // again until the fruit is damaged.
                            fruitsList[fruitIndex].DropGrape();
                      
                    }
                }

                if (currentFruit == FruitType.Pineapple)
                {
                    if (fruitsList[fruitIndex].FState == FruitState.Idle )
                    {
                        if (stretched)
                        {
                            Vector2 vel = new Vector2(-force.X, force.Y);
                            fruitsList[fruitIndex].Launch(vel);
                            remainingFruits = fruitsList.Count - (fruitIndex + 1);
                            fruitsList[fruitIndex].FState = FruitState.Normal;
                            ResetDots();
                        }
                    }
                    else if (fruitsList[fruitIndex].FState == FruitState.Normal || fruitsList[fruitIndex].FState == FruitState.Extra1)
                    {
                        // Accepted in both Normal and Extra1. The state is left unchanged here.
                        fruitsList[fruitIndex].Blast();
                    }
                }

                if (currentFruit == FruitType.Watermelon)
                {
                    if (fruitsList[fruitIndex].FState == FruitState.Idle )
                    {
                        if (stretched)
                        {
                            Vector2 vel = new Vector2(-force.X, force.Y);
                            fruitsList[fruitIndex].Launch(vel);
                            remainingFruits = fruitsList.Count - (fruitIndex + 1);
                            fruitsList[fruitIndex].FState = FruitState.Normal;
                            ResetDots();
                        }
                    }
                    else if (fruitsList[fruitIndex].FState == FruitState.Normal)
                    {
                        // Tripler may be called on each press while the state stays Normal.
                        fruitsList[fruitIndex].Tripler();
                    }
                }

                // Every fire press clears the pull, even one that launched nothing. The fruit
                // keeps whatever position SetPosition last gave it.
                stretched = false;
                force = Vector2.Zero;
            }
            // Keyboard pulls are applied after the fire check, so a pull and a fire in the same
            // frame act on the previous pull.
            HandleKeyboard(input);

            #region Analog stick input
            Vector2 stick = currentGamePadState.ThumbSticks.Left;

            // The stick pulls only an Idle fruit, and only while the monkey has not won.
            if (stick.Length() != 0 && fruitsList[fruitIndex].FState == FruitState.Idle)
            {
                if (!monkeyWin)
                {
                        // The stick is scaled to pull units. Example: stick (-1, 0) gives force
                        // (-250, 0), which moves the pocket 62.5 display pixels left and later
                        // launches at (250, 0).
                        force = stick * 250;

                        if (!stretched)
                        {
                            cataStretch.Play();
                            stretched = true;
                        }

                        // The stick's magnitude cannot exceed 250, so the X clamp of 370 does not
                        // limit it. Y clamps at about 246.67, for example when the stick is at (0,
                        // -1).
                        force.X = MathHelper.Clamp(force.X, -MaxForce, MaxForce);
                        force.Y = MathHelper.Clamp(force.Y, -MaxForce / 1.5f, MaxForce / 1.5f);

                        // Stick Y points up while the screen's Y points down, hence the
                        // subtraction: pushing down lowers the pocket.
                        Vector2 pulledPosition = new Vector2(startPos.X + ConvertUnits.ToSimUnits(force.X / forcecutter),
                            startPos.Y - ConvertUnits.ToSimUnits(force.Y / forcecutter));
                        fruitsList[fruitIndex].SetPosition(pulledPosition);

                            // With the stick pointing left, Atan alone gives the angle. Otherwise
                            // the angle is flipped by 180 degrees so the pocket faces away from
                            // the pull. When stick.X is 0 the ratio is infinite and Atan returns
                            // ±π/2.
                            if (stick.X < 0)
                            {
                                slingrot = -(float)Math.Atan(stick.Y / stick.X);
                            }
                            else
                            {
                                slingrot = MathHelper.ToRadians(180) - (float)Math.Atan(stick.Y / stick.X);
                            }
                }
            }
            #endregion
        }

        private void HandleKeyboard(InputState input)
        {
            // Pulls grow for as long as an arrow key is held, one step per call. Unlike the stick,
            // they play no sound and do not check monkeyWin.
            var keyboardState = input.CurrentKeyboardStates[0];

            // Left adds -40 per call, so a full pull of -370 takes ten calls, with the tenth
            // clamped.
            if (keyboardState.IsKeyDown(Keys.Left) && fruitsList[fruitIndex].body.BodyType != BodyType.Dynamic)
            {
                stretched = true;
                force.X -= 40;
                force.X = MathHelper.Clamp(force.X, -MaxForce, 0);
                Vector2 pulledPosition = new Vector2(startPos.X + ConvertUnits.ToSimUnits(force.X / forcecutter),
                                                 startPos.Y - ConvertUnits.ToSimUnits(force.Y / forcecutter));
                fruitsList[fruitIndex].SetPosition(pulledPosition);
            }

            // Down adds -20 per call, clamped to [-370, 0].
            if (keyboardState.IsKeyDown(Keys.Down) && fruitsList[fruitIndex].body.BodyType != BodyType.Dynamic)
            {
                stretched = true;
                force.Y -= 20;
                force.Y = MathHelper.Clamp(force.Y, -MaxForce, 0);
                Vector2 pulledPosition = new Vector2(startPos.X + ConvertUnits.ToSimUnits(force.X / forcecutter),
                                                 startPos.Y - ConvertUnits.ToSimUnits(force.Y / forcecutter));
                fruitsList[fruitIndex].SetPosition(pulledPosition);
            }

            // Up clamps to [0, 370], so it cancels a downward pull in one step. For example, -100
            // becomes -80 and then is clamped to 0.
            if (keyboardState.IsKeyDown(Keys.Up) && fruitsList[fruitIndex].body.BodyType != BodyType.Dynamic)
            {
                stretched = true;
                force.Y += 20;
                force.Y = MathHelper.Clamp(force.Y, 0, MaxForce);
                Vector2 pulledPosition = new Vector2(startPos.X + ConvertUnits.ToSimUnits(force.X / forcecutter),
                                                 startPos.Y - ConvertUnits.ToSimUnits(force.Y / forcecutter));
                fruitsList[fruitIndex].SetPosition(pulledPosition);
            }

        }
        /// <summary>
        /// Hops the current fruit between oldPos and newPos, moving 55% of the remaining gap each
        /// frame. A 4-unit leg falls under the 0.01 threshold after 8 frames (4 × 0.45^8 ≈ 0.0067).
        /// After two round trips it adds 10000 points and moves to the next fruit.
        /// </summary>
        private void  EndAnimUpdate()
        {
            if (!fruitAnimEnd)
                if (fruitIndex + 1 <= fruitsList.Count)
                {

                    // Reaching the top flips the phase. Because of the else, the first move back
                    // down happens on the next frame.
                    if (Vector2.Distance(fruitsList[fruitIndex].body.Position, newPos) < 0.01f && goUp)
                    {
                        goDown = true;
                        goUp = false;
                    }
                    else if (goDown)
                    {
                        fruitsList[fruitIndex].body.Position = Vector2.Lerp(fruitsList[fruitIndex].body.Position,
                                                        oldPos, 0.55f);
                    }

                    // Completes one round trip. The early return skips the upward lerp below, so
                    // the next leg starts on the next frame.
                    if (Vector2.Distance(fruitsList[fruitIndex].body.Position, oldPos) < 0.01f && goDown)
                    {
                        goDown = false;
                        moved++;
                        // The bonus is 10000 per hopped fruit, so two remaining fruits give 20000.
                        if (moved >= 2)
                        {
                            ScoreManager.Instance().AddScores(10000);
                            moved = 0;
                              
                            MoveNextFruit();
                            
                        }
                        goUp = true;

                        return;
                    }
                    if (goUp)
                    {
                        fruitsList[fruitIndex].body.Position = Vector2.Lerp(fruitsList[fruitIndex].body.Position,
                                                        newPos, 0.55f);
                    }
                }
                else
                {
                    fruitAnimEnd = true;

                }
        }

        /// <summary>
        /// Sets up the hop for the next fruit. After the last one, it sets fruitAnimEnd, which
        /// stops EndAnimUpdate and hides the score image.
        /// </summary>
        private void MoveNextFruit()
        {
            if (fruitIndex + 1 < fruitsList.Count)
            {
                fruitIndex++;
                oldPos = fruitsList[fruitIndex].body.Position;
                newPos = new Vector2(fruitsList[fruitIndex].body.Position.X, fruitsList[fruitIndex].body.Position.Y - 4);
            }
            else
                fruitAnimEnd = true;
        }
   

    }
}
