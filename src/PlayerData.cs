/*
 * Keeps one player's settings, running score, level and lives, weapon and power-up timers, bonus
 * tallies, and two StatsData records. The constructor repeats the field defaults.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Retro1
{
    class PlayerData
    {
        public StatsData Stats_Level;
        public StatsData Stats_Total;
        public int Players_HowHard = 2;
        public int Score = 0;
        public int Level = 1;
        public int Lives = 0;
        public int Players_Starting_Lives = 5;
        public int Players_Percent_Items = 12;
        public int PlayersWeaponType = 0;
        public float Players_SpeedBonus = 1f;
        public int Players_SpeedBonus_CountDown = 0;
        public int InvincibleCountDown = 0;
        public float Players_WeaponSpeedBonus = 1f;
        public float Players_Charge_Weapon = 0f;
        public int Players_Nukes = 0;
        public int Bonus_Accuracy = 0;
        public int Bonus_Nuke_Free = 0;
        public int Bonus_Live_Perfect = 0;
        public Boolean Bonus_Added_Yet_Flag = false;

        public PlayerData()
        {
			// Each player gets its own pair of StatsData objects, so the two players' counts never
			// share an instance.
			Stats_Level = new StatsData();
			Stats_Total = new StatsData();
            Players_HowHard = 2;
            Score = 0;
            Level = 1;
            // Lives starts at 0, not at Players_Starting_Lives.
            Lives = 0;
            Players_Starting_Lives = 5;
            Players_Percent_Items = 12;
            PlayersWeaponType = 0;
            Players_SpeedBonus = 1f;
            Players_SpeedBonus_CountDown = 0;
            InvincibleCountDown = 0;
            Players_WeaponSpeedBonus = 1f;
            Players_Charge_Weapon = 0f;
            // This overrides the field initialiser's 0, so a new player begins with four nukes.
            Players_Nukes = 4;
            Bonus_Accuracy = 0;
            Bonus_Nuke_Free = 0;
            Bonus_Live_Perfect = 0;
            Bonus_Added_Yet_Flag = false;
        }
    }
}
