/*
 * Fills a set of public fields with fixed sample level data in its parameterless constructor. The
 * data is two fruit names, one enemy name, a detail string and a single block entry placed at
 * (900, 300) with zero rotation.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Xml.Serialization;
using LevelLib;
using GameStateManagement;

namespace ZALRATIA
{
    class XMLTest
    {

        public string[] fruits;
        public string[] enemies;
        public string levelDetails;
        public List<LevelLib.BlockDetails> blockDetail;


        public XMLTest()
        {
            fruits = new string[2];
            fruits[0] = "asd";
            fruits[1] = "lol";
            enemies = new string[1];
            enemies[0] = "wtf";
            levelDetails = "asas";
            blockDetail = new List<LevelLib.BlockDetails>();
            // The one block entry is built field by field and then added, so the list holds
            // exactly one element after construction.
            BlockDetails b = new BlockDetails();
            b.x = 900;
            b.y = 300;
            b.something = 9000f;
            b.rotation = 0f;
            b.details = "hmmm";
            blockDetail.Add(b);
        }

       
    }
}
