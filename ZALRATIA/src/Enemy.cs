/*
 * Builds one physics-driven enemy from level data. The constructor parses its details string,
 * loads four textures and two sounds, and creates a dynamic Farseer rectangle whose collisions
 * subtract health. Update turns health into a texture stage or into death. Draw shows either the
 * current stage or, after death, a one-shot poof with a score image. Destroy is guarded by
 * currentState and reports 5000 points and one kill to the current ScoreManager instance.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using FarseerPhysics.Dynamics.Contacts;
using Microsoft.Xna.Framework.Audio;

using LevelLib;

namespace ZALRATIA
{
    partial class Enemy
    {
        public Body Body;

        float scale;
        protected float health;

        SoundEffect enemyDamaged;
        SoundEffect enemyDead;

        

        List<Texture2D> texture;
        Dictionary<string, Rectangle> blockDic;
        List<Rectangle> spriteSourceRectangle;
        List<Rectangle> blockRect;

        Rectangle drawrect;
        float maxHealth;
        Texture2D scoreTex;
        private int index;
        private AnimatedSprite poof;
        string nameOfBlock;
        int scoreToAdd;
        public EnemyState currentState;
        LevelLib.Enemies enemData;

        public Enemy(LevelLib.Enemies enemData, ContentManager content, World world, SpriteBatch spriteBat, Vector2 posMod, Vector2 AddVectors)
        {
            blockRect = new List<Rectangle>();
            spriteBatch = spriteBat;
            // Details are comma-separated: entry 0 names the texture set, and entries 3 and 4 name
            // the damage and death sounds under AudioData/EnemySounds.
            String[] details = enemData.details.Split(',');
            nameOfBlock = details[0];
            // Level coordinates are scaled, shifted left by 800 and flipped against 746 so y
            // points down. For example, x=100 and y=200 with posMod (2,2) and no added vector give
            // (-600, 346) pixels before conversion to sim units.
            Vector2 pos = ConvertUnits.ToSimUnits(new Vector2(enemData.x * posMod.X - 800 + AddVectors.X, 746 - (enemData.y * posMod.Y) + AddVectors.Y));

            texture = new List<Texture2D>(3);
            currentState = EnemyState.Normal;
            scale = 1f;

            enemyDamaged = content.Load<SoundEffect>("AudioData/EnemySounds/"+details[3]);
            enemyDead = content.Load<SoundEffect>("AudioData/EnemySounds/" + details[4]);

            scoreTex = content.Load<Texture2D>("s5000");
            maxHealth = 20;
            health = maxHealth;
            for (int i = 0; i < 4; i++)
            {
                texture.Add(content.Load<Texture2D>("Enemies/" + nameOfBlock + " (" + (i + 1).ToString() + ')'));
            }
            // The body's height is the texture height divided by 1.15, so the collision box is
            // shorter than the sprite.
            Body = BodyFactory.CreateRectangle(world, ConvertUnits.ToSimUnits(texture[0].Width * scale), ConvertUnits.ToSimUnits(texture[0].Height * scale / 1.15f), 1);
            GetCollisionSetup(pos);
            // Mass is set last, replacing the value that density 1 and the rectangle's size
            // produced.
            Body.Mass = 0.8f;
            scoreToAdd = 5000;
            poof = new AnimatedSprite(spriteBat, content.Load<Texture2D>("ParticleEffects/poof"), 10, new Vector2(0, 0));
            poof.LoadContent(content.Load<Dictionary<String, Rectangle>>("ParticleEffects/poofDic"));

        }
        public void GetCollisionSetup(Vector2 pos)
        {
            Body.Position = pos;
            Body.BodyType = BodyType.Dynamic;
            Body.CollisionCategories = FarseerPhysics.Dynamics.Category.Cat10;
            Body.OnCollision += CollisionHandler;
            Body.Friction = 0.3f;
            Body.IgnoreCCD = false;
        }
        public Vector2 GetPosition()
        {
            return Body.Position;
        }
        public void Draw(GameTime gameTime)
        { 
           
 
            if (health > 0)
            {
                spriteBatch.Draw(texture[index], ConvertUnits.ToDisplayUnits(Body.Position), null, Color.White, Body.Rotation, new Vector2(texture[index].Width / 2, texture[index].Height / 2), scale, SpriteEffects.None, 0);
            }
            else
            {
                if (poof.alreadyDone == false)
                {
                    poof.DrawOnce(gameTime, 0, 5, Body.Position, Body.Rotation, 1);
                    spriteBatch.Draw(scoreTex, ConvertUnits.ToDisplayUnits(Body.Position), Color.White);

                }
                else
                {
                    if (currentState != EnemyState.Dead)
                    {
                        Destroy();
                    }
                }
            }
        }
        public void Update(GameTime gameTime)
        {
            
            // Moving more than 650 display pixels to the right kills the enemy.
            if (Body.Position.X > ConvertUnits.ToSimUnits(650))
            {
                health = 0;
            }
            // Both bounds are strict. With a maximum of 20, health strictly between 6 and 12 shows
            // stage 1 and health strictly between 0 and 6 shows stage 2; exact boundary values
            // keep the previous stage.
            if ((health < maxHealth*0.6) && (health > maxHealth*0.3))
            {
                index = 1;
            }
            else if ((health < maxHealth * 0.3) && (health >0)) 
            {
                index = 2;
            }
            else if (health < 0)
            {
                if (currentState != EnemyState.Dead)
                {
                    Destroy();
                }
            }
            // Any non-null UserData on the body forces health below zero, so the enemy dies.
            if (Body.UserData != null)
            {
                health = -1;
            }
        }
        public bool CollisionHandler(Fixture f1, Fixture f2, Contact contact)
        {
            // Each contact deals 2 times the sum of both bodies' speeds, plus f1's signed angular
            // velocity, plus 10 times f2's speed. For example, speeds of 1 and 2 with no spin give
            // 6 + 20 = 26, more than the starting health of 20. Returning true lets the contact go
            // ahead.
            health -= (f1.Body.LinearVelocity.Length() + f2.Body.LinearVelocity.Length())*2;
            health -= f1.Body.AngularVelocity;
            health -= f2.Body.LinearVelocity.Length()*10;
            return true;
        }
        private void Destroy()
        {
            enemyDead.Play();
            ScoreManager _scoreM = ScoreManager.Instance();
            SpawnParticleEffects();

            Body.Dispose();

            // Marking the enemy Dead stops Draw and Update from calling Destroy again.
            currentState = EnemyState.Dead;
            _scoreM.AddScores(scoreToAdd);
            _scoreM.AddDead();
        }
        private void SpawnParticleEffects()
        {
        }
    }
}
