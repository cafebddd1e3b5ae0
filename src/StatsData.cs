/*
 * Counts shots, hits, nukes and lives used, plus a stored hit percentage; the constructor zeroes
 * everything through Init and Reset.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Retro1
{
    class StatsData
    {
        public int ShotsFired;
        public int Hits;
        public int Percent_Hit;
        public int Nukes_Used;
        public int Lives_Used;

        public StatsData()
        {
            Init();
        }

        void Init()
        {
            Reset();
        }

        /// <summary>
        /// Reset zeroes all five counters; Percent_Hit is only stored here and is never computed
        /// from Hits and ShotsFired.
        /// </summary>
        public void Reset()
        {
            ShotsFired = 0;
            Hits = 0;
            Percent_Hit = 0;
            Nukes_Used = 0;
            Lives_Used = 0;
        }
    }
}
