/*
 * Shared integer codes used across the game: who fired a shot, weapon and bonus kinds, and
 * movement directions. Weapon codes run from 0 to 8, and NUM_WEAPON_TYPES counts them. Bonus codes
 * continue from 9, so weapons and bonuses form one range that ends just below
 * NUM_PROJECTILE_TYPES. The direction codes are the values that KeyMgr.GetGamePadKeys returns.
 */
using System;
using System.Windows.Controls;

namespace Invadians.Game_Code.InvadiansCode
{
    public class ConstantValues
    {
        /// <summary>
        /// Owner codes for a shot. They form their own set, separate from the projectile codes
        /// below, so PLAYER_SHOT and NORMAL_BULLETS both being 0 is not a clash.
        /// </summary>
        public const Int16 PLAYER_SHOT = 0;
        public const Int16 ALIEN_SHOT  = 1;

        public const Int16 NORMAL_BULLETS      = 0;  // *(through level count) = number of bullets each volley.
        public const Int16 FAST_FIRE_BULLETS   = 1;  // 1,2 then 3 bullets fired in sequence each click!
        public const Int16 NORMAL_ALIEN_BULLETS= 2;  // *(through level count) = number of alien_bullets
        public const Int16 ALIEN_BOMBS         = 3;  // twice as many as bullets
        public const Int16 FAST_TRAVEL_BULLETS = 4;  // *(through level count) = number of bullets each volley. They travel twice as fast as normal bullets.
        public const Int16 TRIPLE_FIRE_BULLETS = 5;  // 3 shots fired in a line.
        public const Int16 HOMING_MISSILE      = 6;  // a missile which does a halting/smart search for alien ships.
        public const Int16 FIREWORK_GRENADE    = 7;  // a grenade which comes out exploding wave,art of fire, breaks (goes through aliens),then works like a normal bullet.
        public const Int16 SMART_BOMB          = 8;  // a bomb which when clicked explodes the screen clearing all alien ships!

        public const Int16 NUM_WEAPON_TYPES    = 9;

        /// <summary>
        /// Bonus codes start where weapon codes stop, so a table sized NUM_PROJECTILE_TYPES (19)
        /// covers every code from 0 through 18.
        /// </summary>
        public const Int16 FAST_FIRE_BONUS         = 9;
        public const Int16 SHIELD_BONUS            = 10;
        public const Int16 POINTS_BONUS            = 11;
        public const Int16 FAST_TRAVEL_BONUS       = 12;
        public const Int16 TRIPLE_FIRE_BONUS       = 13;
        public const Int16 HOMING_BONUS            = 14;
        public const Int16 FIREWORK_BONUS          = 15;
        public const Int16 SMART_BOMB_BONUS        = 16;
        public const Int16 SPEED_UP_PLAYERSHIP     = 17;
        public const Int16 EXTRA_LIFE              = 18;
        public const Int16 NUM_PROJECTILE_TYPES    = 19;

        /// <summary>
        /// NOT_MOVING (0) is what GetGamePadKeys returns when no mapped key is held.
        /// </summary>
        public const Int16 NOT_MOVING = 0;
        public const Int16 LEFT   = 1;
        public const Int16 RIGHT  = 2;
        public const Int16 UP     = 3;
        public const Int16 DOWN   = 4;
        public const Int16 FIRE   = 5;


    }
}
