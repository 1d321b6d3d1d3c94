/*
 * Models the player's ship: its centre position, state, weapon and bonuses, lives and score, shown
 * as a WPF Image on a Canvas with a row of life icons. UpdatePlayer takes elapsed milliseconds and
 * runs, in order, the shield countdown, the animation step and the pixel movement; Draw then
 * copies the resulting frame and position to the image. The input methods set key flags, recompute
 * Direction and, for fire, add shots through a Projectiles object. DetectProjectileCollision tests
 * three rectangles round the centre: shots start an explosion, pickups change weapon or bonuses.
 * Status runs ACTIVE or INVINCIBLE, then EXPLODING when hit, then DESTROYED once the explosion
 * frames run out; NextLife and Reset bring the ship back INVINCIBLE with a two-second shield.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using MELTAREX.MELTAREX_Engine;

namespace Invadians.Game_Code.InvadiansCode
{
    public class PlayerShip
    {
        /// <summary>
        /// Canvas that receives the ship image and all five life icons in the constructor.
        /// </summary>
        protected System.Windows.Controls.Canvas Layer;

        const int PLAYERSHIP_WIDTH = 120;
        const int PLAYERSHIP_HEIGHT = 90;

        /// <summary>
        /// HALF_SHIP_WIDTH is the margin used to clamp movement and for the private bounding box,
        /// while the HALF_SHIP_IMAGE pair offsets the 120 by 90 bitmap so that CurrentX, CurrentY
        /// is its centre.
        /// </summary>
        const int HALF_SHIP_WIDTH = 28;
        const int HALF_SHIP_HEIGHT = 45;
        const int HALF_SHIP_IMAGE_WIDTH = 60;
        const int HALF_SHIP_IMAGE_HEIGHT = 45;

        /// <summary>
        /// The status codes are only compared for equality, never combined as bits.
        /// </summary>
        const int ACTIVE = 0;
        const int DESTROYED = 1;
        const int INVINCIBLE = 2;
        const int EXPLODING = 4;

        /// <summary>
        /// These counts bound AnimationStage in UpdateAnimation. With 0 for ACTIVE, every step
        /// wraps straight back to 0, so an active ship stays on frame 0. Draw indexes the exploding
        /// and invulnerable arrays by AnimationStage, so they must hold at least 10 and 32 images.
        /// </summary>
        const int NUM_FRAMES_IN_ACTIVE_ANIM = 0;
        const int NUM_FRAMES_IN_EXPLODING_ANIM = 10;
        const int NUM_FRAMES_IN_INVINCIBLE_ANIM = 32;

        /***********************************************
         * General Ship Variables
         ***********************************************/
        int ScreenWidth;
        int ScreenHeight;
        short ShipType;
        short WeaponType;
        /// <summary>
        /// ExtraSpeed adds to ShipSpeed in the per-pixel period, and FastFireRate divides
        /// milliSecsBetweenShots.
        /// </summary>
        int ExtraSpeed = 0;
        int FastFireRate = 1;
        long ShipSpeed;     // Number of Pixels per Second
        short Energy;

        /// <summary>
        /// Centre of the ship in canvas pixels; the values are shorts, so sums computed as int are
        /// cast back.
        /// </summary>
        short CurrentX;
        short CurrentY;

        short Status;
        short AnimationStage;
        short Direction;

        BitmapImage bmimageShip = null;

        BitmapImage[] bmimageShipExploding = null;   // Correct Surface for the ship when exploding
        BitmapImage[] bmimageShipInvulnerable = null;
        BitmapImage bmimageLife = null;

        Image imageShip = null;
        Image[] imageLife = null;

        bool SurfaceReady;

        /// <summary>
        /// Millisecond accumulators. UpdatePlayer turns whole periods into animation steps and
        /// pixel moves and keeps the remainder for the next call.
        /// </summary>
        long AnimationTimer;
        long MoveTimer;

        bool LeftPressed;
        bool RightPressed;
        bool FirePressed;

        long LastBulletFiredTime;
        long milliSecsBetweenShots;
        /// <summary>
        /// Shield time left in milliseconds. When it reaches 0, UpdatePlayer turns an INVINCIBLE
        /// ship ACTIVE, so any bonus that zeroes it also ends a running shield on the next update.
        /// </summary>
        int ShieldBonusMilliSecsLeft = 0;

        long PointsWon;
        short Lives;

        public PlayerShip(System.Windows.Controls.Canvas layer, BitmapImage imgShip, BitmapImage[] imgExploding, BitmapImage[] imgInvulnerable, BitmapImage imgLife, int ScreenWidth, int ScreenHeight)
        {
            Layer = layer;
    	    ShipType = 0;
            WeaponType = 0;
            ShipSpeed = 150;
    	    Energy = 10;
    	    CurrentX = 50;
    	    // Reads the parameter, since the field is only set at the end of the constructor; a
    	    // height of 600 puts the centre at y 553.
    	    CurrentY = (short) (ScreenHeight - 47);
    	    Status = ACTIVE;
    	    AnimationStage = 0;
    	    Direction = ConstantValues.NOT_MOVING;

            SurfaceReady = false;

    	    AnimationTimer = 0;
    	    MoveTimer = 0;

    	    LeftPressed = false;
    	    RightPressed = false;
    	    FirePressed = false;

    	    LastBulletFiredTime = 0;
            milliSecsBetweenShots = 500;

    	    PointsWon = 0;
    	    Lives = 1;
            ExtraSpeed = 0;
            FastFireRate = 1;
            ShieldBonusMilliSecsLeft = 0;

            bmimageShip = imgShip;
            bmimageShipExploding = imgExploding;           /* Correct Surface for the ship when exploding */
	        bmimageShipInvulnerable = imgInvulnerable;

            bmimageLife = imgLife;

            imageShip = new Image();
            imageShip.Source = bmimageShip;
            Layer.Children.Add(imageShip);
            Res.SetPos(imageShip, CurrentX - HALF_SHIP_IMAGE_WIDTH, CurrentY - HALF_SHIP_IMAGE_HEIGHT);
            imageShip.Visibility = Visibility.Collapsed;

            // Five icons 22 pixels apart on the bottom edge, at x 0, 22, 44, 66 and 88.
            // DrawScreenInfo shows Lives - 1 of them, so the ExtraLife cap of 6 fills all five.
            imageLife = new Image[5];
            for (int i = 0; i < 5; i++)
            {
                imageLife[i] = new Image();
                imageLife[i].Source = bmimageLife;
                Layer.Children.Add(imageLife[i]);
                Res.SetPos(imageLife[i], i * 22, ScreenHeight - 22);
                imageLife[i].Visibility = Visibility.Collapsed;
            }

            // While this flag is false, Draw and DrawNumber do nothing and return false.
            if (imgShip != null &&
                imgExploding != null &&
                imgInvulnerable != null && 
                imageLife != null)
            {
                SurfaceReady = true;
            }

        	this.ScreenWidth = ScreenWidth;
            this.ScreenHeight = ScreenHeight;
            
       }

       public bool Draw()
       {
    	    // When the bitmaps are not ready or the ship is destroyed, this returns false and
    	    // leaves the image unchanged.
    	    if (SurfaceReady && Status != DESTROYED)
            {
                if (Status == ACTIVE)
                {
                    imageShip.Source = bmimageShip;
                }
                else if (Status == EXPLODING)
                {
                    imageShip.Source = bmimageShipExploding[AnimationStage];
                }
                else if (Status == INVINCIBLE)
                {
                    imageShip.Source = bmimageShipInvulnerable[AnimationStage];
                }
                // Explosion frames can differ in size, so each one is centred by its own pixel
                // size; the shield frames sit 1 pixel left and 2 up from the normal bitmap.
                if (Status == INVINCIBLE)
                    Res.SetPos(imageShip, CurrentX - HALF_SHIP_IMAGE_WIDTH - 1, CurrentY - HALF_SHIP_IMAGE_HEIGHT - 2);
                else if (Status == EXPLODING)
                    Res.SetPos(imageShip, CurrentX - bmimageShipExploding[AnimationStage].PixelWidth / 2, CurrentY - bmimageShipExploding[AnimationStage].PixelHeight / 2);
                else
                    Res.SetPos(imageShip, CurrentX - HALF_SHIP_IMAGE_WIDTH, CurrentY - HALF_SHIP_IMAGE_HEIGHT);
                imageShip.Visibility = Visibility.Visible;
                return true;
            }
            else
                return false;
       }

       public bool DrawScreenInfo()
       {
            for (int i = 0; i < imageLife.Length; i++)
            {
                // The life in play is not shown: with Lives 3, icons 0 and 1 are visible, and with
                // Lives 1 none are.
                if (Lives - 1 > i)
                    imageLife[i].Visibility = Visibility.Visible;
                else
                    imageLife[i].Visibility = Visibility.Collapsed;
            }
    	    return true;
       }

       /// <summary>
       /// Shield expiry runs before the period is chosen, so a shield that ends in this update
       /// already uses the 500 ms period. Animation runs before movement, so a ship whose explosion
       /// is in progress does not move. Always returns true.
       /// </summary>
       public bool UpdatePlayer(long TimeSinceLastUpdate, long CurrentTime)
       {
    	   short NumAnimationSteps    = 0;
    	   short NumPixelsMoved       = 0;

    	   /* Decrement shield bonus time left */
    	   if (ShieldBonusMilliSecsLeft != 0) {
               // With 2000 ms left and a 33 ms update this leaves 1967. An overshoot is clamped to
               // 0, so the exact tests against 0 still catch it.
               ShieldBonusMilliSecsLeft -= (int) TimeSinceLastUpdate;
               if (ShieldBonusMilliSecsLeft < 0) ShieldBonusMilliSecsLeft = 0;
    	   }
    	   if (Status == INVINCIBLE && ShieldBonusMilliSecsLeft == 0) {
    		   Status = ACTIVE;
    	   }

    	   AnimationTimer += TimeSinceLastUpdate;
    	   MoveTimer += TimeSinceLastUpdate;
    	   // Shielded and exploding ships step every 62 ms. A timer of 200 gives 3 steps and
    	   // carries 14 ms. The test is strict, so exactly 62 waits for the next update.
    	   if (Status == INVINCIBLE || Status == EXPLODING) {
    	   		while (AnimationTimer > 62)
    	   		{
    				AnimationTimer -= 62;
    				NumAnimationSteps ++;
    			}
    	   }
    	   else {
    	       while (AnimationTimer > 500)
    	       {
    			    AnimationTimer -= 500;
    			    NumAnimationSteps ++;
    	        }
    	   }

    	   // Integer division: a speed of 150 gives a 6 ms period, about 166 pixels a second, and
    	   // 150 + 60 gives 4 ms, 250 pixels a second. A 33 ms timer at 6 ms moves 5 pixels and
    	   // carries 3. The timer counts even while still, but each call drains it.
    	   while ( MoveTimer > 1000 / (ShipSpeed + ExtraSpeed) )
    	   {
    		    MoveTimer -= 1000 / (ShipSpeed + ExtraSpeed);

    		    NumPixelsMoved ++;
    	   }

    	   UpdateAnimation(NumAnimationSteps);

    	   UpdatePosition(NumPixelsMoved);
    	   return true;
       }

    	private bool UpdatePosition(short PixelsMoved)
    	{
    	    // Exploding and destroyed ships stay in place. The clamps keep the centre within
    	    // HALF_SHIP_WIDTH and ScreenWidth - HALF_SHIP_WIDTH.
    	    if ( Status != DESTROYED && Status != EXPLODING )
    	    {
    		    switch (Direction)
    		    {
		    	    case ConstantValues.NOT_MOVING:
				        break;

		    	    case ConstantValues.LEFT:
				        CurrentX -= PixelsMoved;
				        if (CurrentX < HALF_SHIP_WIDTH) {
					        CurrentX = HALF_SHIP_WIDTH;
				        }
				        break;

		    	    case ConstantValues.RIGHT:
			        	CurrentX += PixelsMoved;
		    		    if (CurrentX > ScreenWidth - HALF_SHIP_WIDTH) {
				    	    CurrentX = (short) (ScreenWidth - HALF_SHIP_WIDTH);
			    	    }
			    	    break;
		        }
    	    }
    	    return true;
        }

        /// <summary>
        /// Returns the new stage, or the DESTROYED code 1 for a destroyed ship; UpdatePlayer does
        /// not use the result.
        /// </summary>
        private short UpdateAnimation(short Steps)
        {
            int MaxAnimationStage = 0;

    	    if (Status != DESTROYED)
            {
    	        switch (Status)
                {
                    case ACTIVE:
    		            MaxAnimationStage = NUM_FRAMES_IN_ACTIVE_ANIM;
    		            break;

    	            case EXPLODING:
    		            MaxAnimationStage = NUM_FRAMES_IN_EXPLODING_ANIM;
    		            break;

    	            case INVINCIBLE:
    		            MaxAnimationStage = NUM_FRAMES_IN_INVINCIBLE_ANIM;
    		            break;
    	        }

    	        // An explosion ends when the stage reaches 10: it wraps to 0 and the status
    	        // becomes DESTROYED, after about 620 ms at 62 ms a step. The 32 shield frames loop
    	        // until the countdown ends the shield.
    	        while (Steps > 0)
                {
    		        AnimationStage ++;
    		        Steps --;
    		        if (AnimationStage >= MaxAnimationStage)
                    {
    			        AnimationStage = 0;
    		            if (Status == EXPLODING)
                        {
    				        Status = DESTROYED;
    				    }
    		        }
    	        }
                return AnimationStage;
    	    }
    	    else
                return DESTROYED;
        }

        /*
        **  SetDirection():	Is done, when we receive input from the Controls - the Keys
        *
        */
        public void ButtonPressed(int Button, Projectiles projectiles)
        {
            // UP and DOWN change no key state. They only recompute the direction
            // from the left and right keys.
            switch(Button)
            {
                case ConstantValues.LEFT:
                    LeftPressed = true;
                    break;
                case ConstantValues.RIGHT:
                    RightPressed = true;
                    break;
                case ConstantValues.FIRE:
                    FirePressed = true;
                    break;
            }

            // Once no lives are left, the key flags still follow presses, but direction and firing
            // stay frozen.
            if (LivesLeft() > 0)
            {
                SetDirection();
                if (projectiles != null) Shooting(projectiles);
            }
        }
        public void ButtonReleased(int Button)
        {
            switch (Button)
            {
                case ConstantValues.LEFT:
                    LeftPressed = false;
                    break;
                case ConstantValues.RIGHT:
                    RightPressed = false;
                    break;
                case ConstantValues.FIRE:
                    FirePressed = false;
                    break;
            }

            if (LivesLeft() > 0)
            {
                SetDirection();
            }
        }
        /// <summary>
        /// The four direction wrappers pass null projectiles, so only FireButtonPressed can shoot.
        /// </summary>
        public void UpButtonPressed(bool Pressed)
        {
            if (Pressed)
                ButtonPressed(ConstantValues.UP, null);
            else
                ButtonReleased(ConstantValues.UP);
        }

        public void DownButtonPressed(bool Pressed)
        {
            if (Pressed)
                ButtonPressed(ConstantValues.DOWN, null);
            else
                ButtonReleased(ConstantValues.DOWN);
        }

        public void LeftButtonPressed(bool Pressed)
        {
            if (Pressed)
                ButtonPressed(ConstantValues.LEFT, null);
            else
                ButtonReleased(ConstantValues.LEFT);
        }
        public void RightButtonPressed(bool Pressed)
        {
            if (Pressed)
                ButtonPressed(ConstantValues.RIGHT, null);
            else
                ButtonReleased(ConstantValues.RIGHT);
        }
        public void FireButtonPressed(bool Pressed, Projectiles projectiles)
        {
            if (Pressed)
                ButtonPressed(ConstantValues.FIRE, projectiles);
            else
                ButtonReleased(ConstantValues.FIRE);
        }
        /// <summary>
        /// Toggles FirePressed without shooting. A fire press or release also overwrites the flag.
        /// </summary>
        public void AutoFireButtonPressed(Projectiles projectiles)
        {
            if (FirePressed)
                FirePressed = false;
            else
                FirePressed = true;
        }

        private void SetDirection()
        {
    	    // Holding both keys cancels out.
    	    if (LeftPressed == true && RightPressed == true)
            {
    		    // Staying still
    		    Direction = ConstantValues.NOT_MOVING;
    	    }
    	    else if (LeftPressed == true)
            {
    		    // Going left
    		    Direction = ConstantValues.LEFT;
    	    }
    	    else if (RightPressed == true)
            {
    		    // Going right
    		    Direction = ConstantValues.RIGHT;
    	    }
    	    else
            {
    		    Direction = ConstantValues.NOT_MOVING;
    	    }
        }

        /*
        **      Shooting() - if the player can fire, then we call AddProjectile(...) from the level's projectiles
        */
        public void Shooting(Projectiles projectiles)
        {
            // Get current tick
            int CurrentTick = System.Environment.TickCount;
            // Shifts a negative tick count into the positive range, modulo 2^31, and the time
            // difference against LastBulletFiredTime is taken modulo 2^31 too, so it stays
            // non-negative across the wrap.
            if (CurrentTick < 0) CurrentTick -= int.MinValue;
            // This uses its own tick count, not the time passed to UpdatePlayer.
            long CurrentTime = CurrentTick;

    	    if (Status != DESTROYED && Status != EXPLODING)
            {
                if (FirePressed == true) {
                    // The gap is 500 ms, or 250 with FastFireRate 2, and the test is strict. With
                    // the last shot at 1000 and now at 1400, the 400 ms gap fires only under fast
                    // fire.
                    if (((CurrentTime - LastBulletFiredTime) & int.MaxValue) > (milliSecsBetweenShots / FastFireRate)) {
                        // The homing missile starts NOT_MOVING where the other weapons go UP. Triple
                        // fire skips the centre shot and fires the two side shots below instead.
                        if (WeaponType == ConstantValues.HOMING_MISSILE)
                            projectiles.AddProjectile(CurrentX, (short)(CurrentY - HALF_SHIP_IMAGE_HEIGHT), ConstantValues.NOT_MOVING, WeaponType, ConstantValues.PLAYER_SHOT);
                        else if (WeaponType != ConstantValues.TRIPLE_FIRE_BULLETS)
                            projectiles.AddProjectile(CurrentX, (short)(CurrentY - HALF_SHIP_IMAGE_HEIGHT), ConstantValues.UP, WeaponType, ConstantValues.PLAYER_SHOT);
                        if (WeaponType == ConstantValues.TRIPLE_FIRE_BULLETS)
                        {
                            // The side shots start 8 pixels either side of the centre and 2 below
                            // it, 47 pixels lower than a single shot.
                            projectiles.AddProjectile((short)(CurrentX + 8), (short)(CurrentY + 2), ConstantValues.UP, WeaponType, ConstantValues.PLAYER_SHOT);
                            projectiles.AddProjectile((short)(CurrentX - 8), (short)(CurrentY + 2), ConstantValues.UP, WeaponType, ConstantValues.PLAYER_SHOT);
                        }

                        Game.PlaySound("data/InvadiansSound/interstellar_gun_03Short-1.wma");
                        // The cooldown counts from this shot, so triple fire spends one cooldown
                        // for both side shots.
                        LastBulletFiredTime = CurrentTime;
                    }
                }
            }
        }

        /// <summary>
        /// Adds the value, which may be negative, and returns the running total; Reset zeroes it.
        /// </summary>
        public long PointsValue(short PointsToAdd)
        {
            PointsWon += PointsToAdd;
            return PointsWon;
        }

        /// <summary>
        /// Returns true on any overlap, for hits and pickups alike, so the caller can tell that the
        /// projectile touched the ship.
        /// </summary>
        public bool DetectProjectileCollision(int ProjLeftX, int ProjRightX, int ProjTopY, int ProjBottomY, int ProjectileType)
        {
    	    // An active ship can be hit by anything. A shielded ship reacts only to pickups (the codes
    	    // from NUM_WEAPON_TYPES up). An exploding or destroyed ship ignores every projectile.
    	    if (Status == ACTIVE || (Status == INVINCIBLE && ProjectileType >= ConstantValues.NUM_WEAPON_TYPES))
            {
                // The boxes relative to the centre are: wings x -27 to +25, y -1 to +24; fuselage
                // x -13 to +11, y -22 to +27; nose x -4 to +3, y -29 to -22. All tests are strict,
                // so a projectile that only touches an edge is not a hit.
                if ((ProjRightX > GetFuselageLeftX()) && (ProjLeftX < GetFuselageRightX()) && (ProjBottomY > GetFuselageTopY()) && (ProjTopY < GetFuselageBottomY()) ||
                    (ProjRightX > GetWingsLeftX()) && (ProjLeftX < GetWingsRightX()) && (ProjBottomY > GetWingsTopY()) && (ProjTopY < GetWingsBottomY()) ||
                    (ProjRightX > GetNoseConeLeftX()) && (ProjLeftX < GetNoseConeRightX()) && (ProjBottomY > GetNoseConeTopY()) && (ProjTopY < GetNoseConeBottomY()))
                {
                    // Collision detected

                    if (ProjectileType < ConstantValues.NUM_WEAPON_TYPES)
                    {
                        // A shot code only reaches here on an ACTIVE ship, because the shield
                        // filter above lets only pickups through.
                        SetToExplode();
                    }
                    else
                    {
                        switch (ProjectileType)
                        {
                            case ConstantValues.FAST_FIRE_BONUS:
                                // Fast fire, shield and speed-up cancel each other. Weapon pickups
                                // change only WeaponType and leave these three alone.
                                FastFireRate = 2;
                                ShieldBonusMilliSecsLeft = 0;
                                ExtraSpeed = 0;
                                break;

                            case ConstantValues.SHIELD_BONUS:	// Shield
                                Status = INVINCIBLE;
                                AnimationStage = 0;
                                AnimationTimer = 0;
                                // A shield taken while already shielded restarts both the 5000 ms
                                // count and the animation.
                                ShieldBonusMilliSecsLeft = 5000;
                                Game.PlaySound("data/InvadiansSound/bioresin-1.wma");
                                FastFireRate = 1;
                                ExtraSpeed = 0;
                                break;

                            case ConstantValues.POINTS_BONUS:	// Grenade
                                break;

                            case ConstantValues.FAST_TRAVEL_BONUS:	// SHORT_LASER_GUN
                                WeaponType = ConstantValues.FAST_TRAVEL_BULLETS;
                                break;

                            case ConstantValues.TRIPLE_FIRE_BONUS:	// SPACE_GUN - Two projectiles - on each side
                                WeaponType = ConstantValues.TRIPLE_FIRE_BULLETS;
                                break;

                            case ConstantValues.HOMING_BONUS:	// SHORT_LASER_GUN_LONG_SHOT_EFFECT
                                WeaponType = ConstantValues.HOMING_MISSILE;
                                break;

                            case ConstantValues.FIREWORK_BONUS:	// NEVER_ENDING_DREAM
                                WeaponType = ConstantValues.FIREWORK_GRENADE;
                                break;

                            case ConstantValues.SMART_BOMB_BONUS:	// new_grenade_backup
                                break;

                            case ConstantValues.SPEED_UP_PLAYERSHIP:	// Cancel Shield and FastFire
                                ExtraSpeed = 60;
                                ShieldBonusMilliSecsLeft = 0;
                                FastFireRate = 1;
                                break;

                            case ConstantValues.EXTRA_LIFE:	// One extra life
                                ExtraLife();
                                break;
                        }

                        // Plays for every pickup, so a shield pickup plays two sounds.
                        Game.PlaySound("data/InvadiansSound/ziperror-1.wma");
                    }

                    return true;
                }
    	    }

    	    return false;
    	}

       public short LivesLeft()
       {
            return Lives;
       }

       /// <summary>
       /// Returns the lives left; at 0 nothing else changes. A respawn resets weapon, speed and
       /// fire rate but keeps the key flags and Direction, so a key still held keeps the ship
       /// moving.
       /// </summary>
       public short NextLife()
       {
    	    Lives --;
    	    if (Lives > 0)
            {
    		    Status = INVINCIBLE;
                ShieldBonusMilliSecsLeft = 2000;
                Game.PlaySound("data/InvadiansSound/bioresin2sec-1.wma");
                CurrentX = 50;
    		    CurrentY = (short) (ScreenHeight - 47);
    		    AnimationStage = 0;
    		    AnimationTimer = 0;
    		    MoveTimer = 0;
    		    WeaponType = 0;
                ExtraSpeed = 0;
                FastFireRate = 1;
    	    }
    	    return Lives;
       }

       /// <summary>
       /// Starts a new game with 3 lives, a 2000 ms shield and a score of 0; ShipSpeed ends at 150.
       /// </summary>
       public void Reset()
       {
           ShipType = 0;
           WeaponType = 0;
           ShipSpeed = 50;
           ShipSpeed = 150;
           Energy = 10;
           CurrentX = 50;
           CurrentY = (short)(ScreenHeight - 47);
           Status = INVINCIBLE;
           ShieldBonusMilliSecsLeft = 2000;
           Game.PlaySound("data/InvadiansSound/bioresin2sec-1.wma");
           AnimationStage = 0;
           Direction = ConstantValues.NOT_MOVING;

           AnimationTimer = 0;
           MoveTimer = 0;

           LeftPressed = false;
           RightPressed = false;
           FirePressed = false;

           LastBulletFiredTime = 0;
           milliSecsBetweenShots = 500;

           PointsWon = 0;
           Lives = 3;
           ExtraSpeed = 0;
           FastFireRate = 1;
       }

       public short ReturnStatus()
       {
            return Status;
       }

       /// <summary>
       /// From here UpdatePosition stops moving the ship, and UpdateAnimation turns it DESTROYED
       /// after 10 frames. Music stops only when this is the last life.
       /// </summary>
       public void SetToExplode()
       {
    	    Status = EXPLODING;
    	    AnimationStage = 0;
    	    AnimationTimer = 0;
            if (Lives <= 1) Game.StopMusic();
            Game.PlaySound("data/InvadiansSound/Explosion2-1.wma");
       }

       public short XPos()
       {
            return CurrentX;
       }

       public short YPos()
       {
            return CurrentY;
       }

       public void ExtraLife()
       {
    	    // A cap of 6 lives matches the five icon slots, since one life is never shown.
    	    if (Lives < 6)
            {
    		    Lives++;
                Game.PlaySound("data/InvadiansSound/xlife-1.wma");
    	    }
       }

       public bool IsActive()
       {
    	   if (Status == ACTIVE)
    		   return true;
    	   else
    		   return false;
       }

       public bool IsExploding()
       {
    	   if (Status == EXPLODING)
    		   return true;
    	   else
    		   return false;
       }

       public bool IsDestroyed()
       {
    	   if (Status == DESTROYED)
    		   return true;
    	   else
    		   return false;
       }

        /// <summary>
        /// Returns false before the bitmaps are ready and true otherwise, moving XPos 10 pixels per
        /// character of the value.
        /// </summary>
        public bool DrawNumber(int XPos, int YPos, long Value)
        {
            string cbuf = Value.ToString();
            int iLength = cbuf.Length;

            if (SurfaceReady)
            {
                /* Find all the digits from left to right */
                for (int i = 0; i < iLength; i++)
                {
                    char cOneDigit = cbuf[i];
                    if (cOneDigit == '-')
                    {
                    }
                    else if (cOneDigit >= '0' && cOneDigit <= '9')
                    {
                    }
                    XPos += 10;
                }
                return true;
            }
            else
                return false;
        }
       
       //--------------------------------------------

       private int GetLeftX()
       {
	       // This box is 56 by 90 pixels round the centre, narrower than the 120-pixel image.
	       return (CurrentX - HALF_SHIP_WIDTH);
       }

       private int GetRightX()
       {
	       return  (CurrentX + HALF_SHIP_WIDTH);
       }

       private int GetTopY()
       {
	       return (CurrentY - HALF_SHIP_HEIGHT);
       }

       private int GetBottomY()
       {
	       return (CurrentY + HALF_SHIP_HEIGHT);
       }

       public int GetWingsLeftX()
       {
           return CurrentX - 27;
       }
       public int GetWingsRightX()
       {
           return CurrentX + 25;
       }
       public int GetWingsTopY()
       {
           return CurrentY - 1;
       }
       public int GetWingsBottomY()
       {
           return CurrentY + 24;
       }
       public int GetFuselageLeftX()
       {
           return CurrentX - 13;
       }
       public int GetFuselageRightX()
       {
           return CurrentX + 11;
       }
       public int GetFuselageTopY()
       {
           // The fuselage top, CurrentY - 22, equals the nose-cone bottom, so the two boxes meet
           // without overlap.
           return CurrentY - 44 + 22;
       }
       public int GetFuselageBottomY()
       {
           return CurrentY - 45 + 72;
       }

       public int GetNoseConeLeftX()
       {
           return CurrentX - 4;
       }
       public int GetNoseConeRightX()
       {
           return CurrentX + 3;
       }
       public int GetNoseConeTopY()
       {
           return CurrentY - 44 + 15;
       }
       public int GetNoseConeBottomY()
       {
           return CurrentY - 44 + 22;
       }
    }
}
