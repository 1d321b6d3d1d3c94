using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using MELTAREX;
using MELTAREX.MELTAREX_Engine;

namespace Invadians.Game_Code.InvadiansCode
{
  /// <summary>
  /// Owns a fixed 6 by 10 grid of aliens. Each slot index is row * NUM_CONVOY_COLUMNS + column, and
  /// the same index is used in every per-alien array and in ConvoyLayout. A slot keeps its grid
  /// cell for the whole level, including while its alien is in flight.
  /// </summary>
  public class Convoy
    {
    // Define some constants for the convoy.
      private const int NUM_CONVOY_ROWS = 6;
      private const int NUM_CONVOY_COLUMNS = 10;
      private const int TOTAL_IN_CONVOY = NUM_CONVOY_ROWS * NUM_CONVOY_COLUMNS;
      // Define some constants specific to the types of ships in the convoy
      private const int FLAGSHIP = 60; // The value of the flagship and its type of convoy layout value.
      private const int REDSHIP = 50; // The value of the redship and its type of convoy layout value.
      private const int PURPLESHIP = 40; // The value of the purpleship and its type of convoy layout value.
      private const int BLUESHIP = 30; // The value of the blueship and its type of convoy layout value.
      /// <summary>
      /// A zero entry in ConvoyLayout leaves the slot NOT_PRESENT for the whole level.
      /// </summary>
      private const int NO_SHIP = 0; // The value of empty array elements so far, and their convoy type value.
      private const int ALIEN_WIDTH = 30;
      private const int ALIEN_HEIGHT = 32;
      private const int HALF_ALIEN_HEIGHT = 17;     // About half the alien height
      private const int HALF_ALIEN_WIDTH = 15;
      private const int HALF_SHIP_HEIGHT = 50; // Half the ship height declared constant, used when determining how soon to change directions.'

      // Status variables
      private const int EXPLODING = 4;
      private const short IN_CONVOY                                      = 1;
      private const short IN_FLIGHT                                      = 2;
      private const short EXPLODING_IN_CONVOY                            = 3;
      private const short EXPLODING_IN_FLIGHT                            = 4;
      private const short EXPLODING_IN_CONVOY_BONUS_RELEASED             = 5;
      private const short EXPLODING_IN_FLIGHT_BONUS_RELEASED             = 6;
      private const short NOT_PRESENT                                    = 1000;
      private const byte NUM_FRAMES_IN_CONVOY_ANIM = 8;        // Number of alien animation frames in the convoy
      private const byte NUM_FRAMES_IN_FLIGHT_ANIM = 8;                   // Number of alien animation frames in flight
      private const byte NUM_FRAMES_IN_CONVOY_EXPLOSION = 4;
      private const byte NUM_FRAMES_IN_FLIGHT_EXPLOSION = 4;
      /// <summary>
      /// The direction byte is split in two. The low nibble is the flight stage (0 to 5) and the
      /// high nibble is the heading: 1 is left, 2 is right, 3 is straight down, and 0 means no
      /// horizontal move.
      /// </summary>
      private const byte FLIGHT_STATUS_BITS = 15;
      private const byte DIRECTION_BITS = 240;
      private const byte RELEASED_BONUS = 128;
      // 7 6 5 4 | 3 2 1 0
      //                --Flight status
      //       ----------Directional bits
      //     -------------Bonus released indicator bit
      //  --------------- Status Bits
      private const byte STATUS_BITS = 112;
      // Variables
      protected System.Windows.Controls.Canvas Layer;
      private short[] CurrentXForAlien = new short[TOTAL_IN_CONVOY];      // Array holding alien X coordinates
      private short[] CurrentYForAlien = new short[TOTAL_IN_CONVOY];      // Array holding alien Y coordinates
      /// <summary>
      /// Packed byte per alien, built as (heading &lt;&lt; 4) + stage. For example, heading right
      /// at stage 3 gives (2 &lt;&lt; 4) + 3 = 35.
      /// </summary>
      private Byte[] DirectionAndFlightStatusForAlien = new Byte[TOTAL_IN_CONVOY];
      private short[] StatusForAlien = new short[TOTAL_IN_CONVOY];        // Array holding In Convoy, In Flight, or Exploding status
      private byte[] AnimationStageForAlien = new byte[TOTAL_IN_CONVOY]; // Current animation frame
      private byte[] NumFramesInConvoyAnimForAlien = new byte[TOTAL_IN_CONVOY]; //  Number of alien animation frames in the convoy
      // An image array of the different ships in the convoy.
      private Image[] ShipImages = new Image[TOTAL_IN_CONVOY];

      private static short[] ConvoyLayout = new short[] // This array represents the layout of the convoy.
        {
        NO_SHIP, NO_SHIP, PURPLESHIP, FLAGSHIP, NO_SHIP, NO_SHIP, FLAGSHIP, PURPLESHIP, NO_SHIP, NO_SHIP, 
        NO_SHIP , PURPLESHIP ,  REDSHIP  ,  REDSHIP  ,  REDSHIP  ,  REDSHIP ,  REDSHIP ,    REDSHIP ,  PURPLESHIP ,  NO_SHIP, 
        PURPLESHIP, PURPLESHIP, PURPLESHIP, PURPLESHIP, PURPLESHIP,
        PURPLESHIP, PURPLESHIP, PURPLESHIP, PURPLESHIP, PURPLESHIP,
        BLUESHIP,   BLUESHIP, BLUESHIP, BLUESHIP, BLUESHIP,
        BLUESHIP,   BLUESHIP, BLUESHIP, BLUESHIP, BLUESHIP,
        NO_SHIP, BLUESHIP,   BLUESHIP, BLUESHIP, BLUESHIP,
        BLUESHIP, BLUESHIP, BLUESHIP, BLUESHIP, NO_SHIP,
        NO_SHIP, NO_SHIP, BLUESHIP, BLUESHIP, BLUESHIP,
        BLUESHIP, BLUESHIP, BLUESHIP, NO_SHIP, NO_SHIP
      };
      private short ConvoyOffsetX;  // relative position of columns zero
      private short ConvoyOffsetY;  // relative position of rows zero
      private short ConvoySpeed;    // Gets faster as things progress
      private short ConvoyDirection; // if 2, then going right; if 1, going left; if 4, stepping down                          
      /// <summary>
      /// Each pixel stepped down adds HALF_ALIEN_WIDTH (15), and the step ends at HALF_SHIP_HEIGHT
      /// * 5 = 250. 17 pixels * 15 = 255, so one step down is 17 pixels.
      /// </summary>
      private short StepsDown;      // When stepping, don't reverse direction until half a ship height.
      // Some additional variables to aide in good game faith detection.
      private short FlagShips;              // Keep track of the number of flagships launched out of the convoy.
      /// <summary>
      /// Milliseconds per pixel for fliers. A smaller value means faster fliers.
      /// </summary>
      private long AlienSpeedHori;           // Time to wait between flight pixel movements.
      private long AlienSpeedVert;           // Time to wait between flight pixel movements.
      private short AlienAggression;        // A measure of the aggression of each alien.
      // Timers
      private long NextDecisionTime;
      private long milliSecsBetweenAIRoutine;
      private long AnimationTimer;
      private long MoveTimer;
      private long InFlightHorizontalMoveTimer;
      private long InFlightVerticalMoveTimer;
      // Game Viewport Screen Sizes
      private int ScreenWidth;
      private int ScreenHeight;
      
         private static Random randomNumbers = new Random();
      // Arrays of the frames to use when drawing each animation stage.
      private BitmapImage[] yellowAlien;
      private BitmapImage[] redAlien;
      private BitmapImage[] purpleAlien;
      private BitmapImage[] blueAlien;
      private BitmapImage[] explodingAlien;


      #region Public functions
      /// <summary>
      /// Creates one Image per slot, including empty slots, and adds all 60 to the layer collapsed.
      /// DrawConvoy only toggles visibility and source, so each image must exist before the first
      /// draw.
      /// </summary>
      public Convoy(System.Windows.Controls.Canvas layer, BitmapImage[] yellowAlien, BitmapImage[] redAlien, BitmapImage[] purpleAlien,
                                BitmapImage[] blueAlien, BitmapImage[] explodingAlien, int ScreenWidth, int ScreenHeight)
        {
        Layer = layer; 
        FlagShips = 0;
        AlienSpeedHori = 10;
        AlienSpeedVert = 20;
        ConvoyOffsetX = 5;
        ConvoyOffsetY = 6;
        ConvoySpeed = 200;
        ConvoyDirection = 2; // going right
        StepsDown = 0;
        AnimationTimer = 0;
        MoveTimer = 0;
        InFlightHorizontalMoveTimer = 0;
        InFlightVerticalMoveTimer = 0;
        NextDecisionTime = 0;
        milliSecsBetweenAIRoutine = 50;

        // Set up the convoy image types
        this.yellowAlien = yellowAlien;
        this.redAlien    = redAlien;
        this.purpleAlien = purpleAlien;
        this.blueAlien   = blueAlien;
        this.explodingAlien    = explodingAlien;
        this.ScreenWidth = ScreenWidth;
        this.ScreenHeight = ScreenHeight;

        // Build all the images for the convoy.
        for (int i = 0; i < TOTAL_IN_CONVOY; i++) // Setup the layout
          {
          // This is where the images get added into the convoy, but not necessarily able to be seen to start with.
          ShipImages[i] = new Image();
          // Determine what the first image in the convoy should be in each row.
          switch (ConvoyLayout[i]) // A simple set up, convoy is a yellow alien unless it tells us otherwise.
            {
            // The frame count comes from the array length and is stored as a byte. It is the wrap
            // limit for the in-convoy and in-flight animation, so every frame array must be
            // non-empty.
            case PURPLESHIP: ShipImages[i].Source = this.purpleAlien[0]; NumFramesInConvoyAnimForAlien[i] = (byte)(purpleAlien.Length); break;
            case FLAGSHIP:   ShipImages[i].Source = this.yellowAlien[0]; NumFramesInConvoyAnimForAlien[i] = (byte)(yellowAlien.Length); break;
            case REDSHIP:    ShipImages[i].Source = this.redAlien[0];    NumFramesInConvoyAnimForAlien[i] = (byte)(redAlien.Length); break;
            case BLUESHIP:   ShipImages[i].Source = this.blueAlien[0];   NumFramesInConvoyAnimForAlien[i] = (byte)(blueAlien.Length); break;
            default:         ShipImages[i].Source = this.yellowAlien[0]; NumFramesInConvoyAnimForAlien[i] = (byte)(yellowAlien.Length); break;
            }
          // Add the image to the layer, hidden for now.
          Layer.Children.Add(ShipImages[i]);
          ShipImages[i].Visibility = Visibility.Collapsed;
          }
        } // End Public Convoy()

          // Called when a new level is started
          public void InitLevel(short LevelNum)
          {
             // At level 3 the horizontal delay is 20 - 6 = 14 ms per pixel. At level 8 it would be
             // 4, so it is clamped to 6 and vertical speed rises to 16.
             AlienSpeedHori = 20 - 2 * LevelNum;
             AlienSpeedVert = 20;
             if (AlienSpeedHori <= 5) { AlienSpeedHori = 6; AlienSpeedVert = 16; }
             ConvoyOffsetX = 15;
             ConvoyOffsetY = 48;// the convoy starts right at the top.
             // At level 1 the tick is 90 ms. From level 3 on, 100 - 30 = 70 is raised to the floor
             // of 80, so every level from 3 starts equally fast. Wall bounces can then lower it
             // further within a level.
             ConvoySpeed = (short)(100 - LevelNum * 10);
             if (ConvoySpeed < 80) ConvoySpeed = 80;//so there comes a limit.
             ConvoyDirection = 2; // Make sure a step right is done before the step down.
             StepsDown = 0;
             AnimationTimer = 0;
             MoveTimer = 0;
             InFlightHorizontalMoveTimer = 0;
             InFlightVerticalMoveTimer = 0;
             NextDecisionTime = 0;
             milliSecsBetweenAIRoutine = 50;
             // Aggression equals the level number. It sets the shot chance out of 1000, the flier
             // cap (Aggression / 2) and the bonus table in alien_DropBonus.
             AlienAggression = LevelNum;
             for (short yIndex = 0; yIndex < NUM_CONVOY_ROWS; yIndex++)
               {
               for (short xIndex = 0; xIndex < NUM_CONVOY_COLUMNS; xIndex++)
                 {
                 CurrentXForAlien[yIndex * NUM_CONVOY_COLUMNS + xIndex] = (short)(xIndex * ALIEN_WIDTH + ConvoyOffsetX);
                 CurrentYForAlien[yIndex * NUM_CONVOY_COLUMNS + xIndex] = (short)(yIndex * ALIEN_HEIGHT + ConvoyOffsetY);
                 DirectionAndFlightStatusForAlien[yIndex * NUM_CONVOY_COLUMNS + xIndex] = 0;
                 if (ConvoyLayout[yIndex * NUM_CONVOY_COLUMNS + xIndex] != NO_SHIP)
                   StatusForAlien[yIndex * NUM_CONVOY_COLUMNS + xIndex] = IN_CONVOY;
                 else
                   StatusForAlien[yIndex * NUM_CONVOY_COLUMNS + xIndex] = NOT_PRESENT;
                 AnimationStageForAlien[yIndex * NUM_CONVOY_COLUMNS + xIndex] = Convert.ToByte(Math.Abs(randomNumbers.Next() % 1));
                 // Images are placed by their top-left corner, so the half-size offsets turn the
                 // stored centre point into a corner.
                 Res.SetPos(ShipImages[yIndex * NUM_CONVOY_COLUMNS + xIndex], (CurrentXForAlien[yIndex * NUM_CONVOY_COLUMNS + xIndex] - HALF_ALIEN_WIDTH), (CurrentYForAlien[yIndex * NUM_CONVOY_COLUMNS + xIndex] - HALF_ALIEN_HEIGHT));

                 }
               } // End for yIndex .. loop
             } //End public InitLevel()
      // Updates the position of the ships and aliens
      public void UpdateConvoy(long milliSecsSinceLastUpdate)
        {
        // Update animation flags
        AnimationTimer = AnimationTimer + milliSecsSinceLastUpdate;
        MoveTimer = MoveTimer + milliSecsSinceLastUpdate;
        InFlightHorizontalMoveTimer = InFlightHorizontalMoveTimer + milliSecsSinceLastUpdate;
        InFlightVerticalMoveTimer = InFlightVerticalMoveTimer + milliSecsSinceLastUpdate;
        short AnimSteps = 0;
        while (AnimationTimer > 100.0)
          {
          AnimSteps++;
          AnimationTimer = AnimationTimer - 100;
          }
        short ConvoySteps = 0;
        // Uses a strict greater-than, so an elapsed time exactly equal to ConvoySpeed waits for
        // the next update.
        while (MoveTimer > ConvoySpeed)
          {
          ConvoySteps++;
          MoveTimer = MoveTimer - ConvoySpeed;
          }
        short InFlightHorizPixelsMoved = 0;
        while (InFlightHorizontalMoveTimer > AlienSpeedHori)
          {
          InFlightHorizPixelsMoved++;
          InFlightHorizontalMoveTimer = InFlightHorizontalMoveTimer - AlienSpeedHori;
          }
        short InFlightVertPixelsMoved = 0;
        while (InFlightVerticalMoveTimer > AlienSpeedVert) // we move once every AlienSpeedVert milliseconds
          {
          InFlightVertPixelsMoved++;
          InFlightVerticalMoveTimer = InFlightVerticalMoveTimer - AlienSpeedVert;
          }
        // Update the visibility and animation stages for the sprites
        UpdateAnimation(AnimSteps); // Cycles the image sprites
        // Move the convoy, if necessary
        MoveConvoy(ConvoySteps);
        // Move the fliers, if necessary.
        MoveFliers(InFlightHorizPixelsMoved, InFlightVertPixelsMoved);
        } // End Public Void Update()
      void UpdateAnimation(short Frames)
        {
          for (int index=0; index<TOTAL_IN_CONVOY; index++)
            alien_UpdateAnimation(index, Frames);
        }
      /// <summary>
      /// Edges are measured using the outermost columns that still hold an in-convoy or in-flight
      /// alien. Fliers keep their column occupied, so the convoy keeps turning at the same edges
      /// while they are away.
      /// </summary>
      private void MoveConvoy(short PixelsMoved)
        { // This function does the following two things, it moves convoy coordinates, so the aliens know where to go if they launch from the convoy.
          //  and it also effectively locks inconvoy ship coordinates together.
        // Variables used to position entire convoy
        // Find lowest row & highest column (Let's us know how far left & right we can go) and Find highest row (how far down we can go)
        short LowestAlien_X;  // Step through collumns to figure the left-most alien.'
        short Highest_X;  // Step through collumns to figure the right-most alien.'
        short ConvoyMoveX = 0;  // Dist to move convoy in x dir'
        short ConvoyMoveY = 0;   // Dist to move convoy down'
        short LowestAlien_X_Index;
        short Highest_X_Index;
          // Loop through the columns and determine the left most column of aliens.
        for (LowestAlien_X_Index = 0; LowestAlien_X_Index < NUM_CONVOY_COLUMNS; LowestAlien_X_Index++)
          {
          short alienStatus = NOT_PRESENT;
          for (short yIndex = 0; yIndex < NUM_CONVOY_ROWS; yIndex++)
            {
            alienStatus = StatusForAlien[yIndex * NUM_CONVOY_COLUMNS + LowestAlien_X_Index];
            if (alienStatus == IN_CONVOY || alienStatus == IN_FLIGHT)
              break;
            }
          if (alienStatus == IN_CONVOY || alienStatus == IN_FLIGHT)
            break;
          }
        // If no column holds a live alien, this ends at 10 and Highest_X ends at -1.
        LowestAlien_X = LowestAlien_X_Index;
          // Loop through the columns and determine the right most column of aliens.
        for (Highest_X_Index = NUM_CONVOY_COLUMNS - 1; Highest_X_Index >= 0; Highest_X_Index--)
          {
          short alienStatus = NOT_PRESENT;
          for (short yIndex = 0; yIndex < NUM_CONVOY_ROWS; yIndex++)
            {
            alienStatus = StatusForAlien[yIndex * NUM_CONVOY_COLUMNS + Highest_X_Index];
            if (alienStatus == IN_CONVOY || alienStatus == IN_FLIGHT)
              break;
            }
          if (alienStatus == IN_CONVOY || alienStatus == IN_FLIGHT)
            break;
          }
        Highest_X = Highest_X_Index;

          // The grid position is moved one pixel at a time, so a direction change or speed-up can
          // happen partway through a batch of steps.
          while (PixelsMoved > 0)
            {
            // Does the convoy need to move right
            if (ConvoyDirection == 2)
              {
              ConvoyOffsetX += 1;
              // Keep track of the number of pixels moved in the X direction
              ConvoyMoveX += 1;
              // Does it need to change direction
              if ((Highest_X * ALIEN_WIDTH + ConvoyOffsetX) >= (ScreenWidth - HALF_ALIEN_WIDTH-3))
                {
                // Reaching the right edge switches the convoy to the down step (value 4).
                ConvoyDirection = 4;
                // Up the convoy speed
                if (ConvoySpeed > 60)
                  ConvoySpeed -= 20;
                else if (ConvoySpeed > 20)
                  ConvoySpeed -= 10;
                else if (ConvoySpeed > 14)
                  ConvoySpeed -= 2;                   
                }
              }
            // Does the convoy need to move left
            else if (ConvoyDirection == 1)
              {
              ConvoyOffsetX -= 1;
              // Keep track of the number of pixels moved in the X direction
              ConvoyMoveX -= 1;
              // Does it need to change direction
              if ((LowestAlien_X * ALIEN_WIDTH + ConvoyOffsetX) <= (0 + HALF_ALIEN_WIDTH))
                {
                ConvoyDirection = 4;
                // Up the convoy speed
                if (ConvoySpeed > 60)
                  ConvoySpeed -= 20;
                else if (ConvoySpeed > 20)
                  ConvoySpeed -= 10;
                else if (ConvoySpeed > 14)
                  ConvoySpeed -= 2;
                }
              }
            // Else must be time to move down.
            else if (ConvoyDirection == 4)
              {
              // Below the screen the convoy stops moving down. StepsDown is set to 50 instead of
              // being increased.
              if (ConvoyOffsetY > ScreenHeight)
                StepsDown = HALF_SHIP_HEIGHT;
              else
                {
                StepsDown += HALF_ALIEN_WIDTH;
                ConvoyOffsetY += 1;
                // Keep track of the number of pixels moved in the Y direction
                ConvoyMoveY += 1;
                }
              if ((StepsDown) >= (HALF_SHIP_HEIGHT * 5))
                {
                // After a full step down, the convoy heads left if its right edge is within one
                // alien width of the screen edge, and right otherwise.
                if ((Highest_X * ALIEN_WIDTH + ConvoyOffsetX) > (ScreenWidth - ALIEN_WIDTH))
                  ConvoyDirection = 1;
                else
                  ConvoyDirection = 2;
                StepsDown = 0;
                }
              }

            PixelsMoved -= 1;
            } // Pixels Moved end
          // Because the alien convoy was moved, we have to update their positions as well.
          for (int k = 0; k < TOTAL_IN_CONVOY; k++)
            {
            // Only aliens that are IN_CONVOY get the accumulated shift. Fliers keep their own
            // coordinates and rejoin using the live ConvoyOffsetX and ConvoyOffsetY.
            alien_UpdatePositionInConvoy(k, ConvoyMoveX, ConvoyMoveY);
            }
        } // End void moveConvoy()

      // Apply the movement of fliers
      private void MoveFliers(short HorizontalFlightPixelsMoved, short VerticalFlightPixelsMoved)
        {
        for (int k = 0; k < TOTAL_IN_CONVOY; k++)
          {
          alien_UpdatePositionInFlight(k, HorizontalFlightPixelsMoved, VerticalFlightPixelsMoved);
          }
        }
      // Draw the convoy, including only the visible sprites, at the right points on the screen
      public void DrawConvoy()
        {
        // Set the visibility and animation frames of all the sprites for this animation frames, and only enough to set.
        // Initially everything is hidden.
        for (int Index = 0; Index < TOTAL_IN_CONVOY; Index++) ShipImages[Index].Visibility = Visibility.Collapsed;
      // Display the alien:
            BitmapImage[] AlienFrames; int tempStatus;
            for (int index = 0; index < TOTAL_IN_CONVOY; index++) // Cycle through the original list of 60 aliens in the convoy and set invidiual properties of each.
            {
                // Each status has its own drawing pass, but a slot holds only one status at a
                // time, so each image is set at most once per call.
                if (StatusForAlien[index] == IN_CONVOY)
                {
                int type = ConvoyLayout[index];
                if (type == FLAGSHIP) AlienFrames = yellowAlien;
                else if (type == REDSHIP) AlienFrames = redAlien;
                else if (type == PURPLESHIP) AlienFrames = purpleAlien;
                else if (type == BLUESHIP) AlienFrames = blueAlien;
                else AlienFrames = null;
                    // Size of the alien image
                int width = AlienFrames[AnimationStageForAlien[index]].PixelWidth;
                int height = AlienFrames[AnimationStageForAlien[index]].PixelHeight;
                // Positions are centre points. Half the current frame size is subtracted so frames
                // of different sizes stay centred.
                Res.SetPos(ShipImages[index], CurrentXForAlien[index] - width / 2, CurrentYForAlien[index] - height / 2);
                ShipImages[index].Source = AlienFrames[AnimationStageForAlien[index]];
                ShipImages[index].Visibility = Visibility.Visible;
                }
            }
        // Display the aliens in flight:
            for (int index = 0; index < TOTAL_IN_CONVOY; index++)
            {
            if (StatusForAlien[index] == IN_FLIGHT)
                {
                int type = ConvoyLayout[index];
                if (type == FLAGSHIP) AlienFrames = yellowAlien;
                else if (type == REDSHIP) AlienFrames = redAlien;
                else if (type == PURPLESHIP) AlienFrames = purpleAlien;
                else if (type == BLUESHIP) AlienFrames = blueAlien;
                else AlienFrames = null;
                int width = AlienFrames[AnimationStageForAlien[index]].PixelWidth;
                int height = AlienFrames[AnimationStageForAlien[index]].PixelHeight;
                Res.SetPos(ShipImages[index], CurrentXForAlien[index] - width / 2, CurrentYForAlien[index] - height / 2);
                ShipImages[index].Source = AlienFrames[AnimationStageForAlien[index]];
                ShipImages[index].Visibility = Visibility.Visible;
                }
            }
        for (int index = 0; index < TOTAL_IN_CONVOY; index++)
            {
            tempStatus = StatusForAlien[index];
            if (tempStatus == EXPLODING_IN_CONVOY ||
                tempStatus == EXPLODING_IN_CONVOY_BONUS_RELEASED ||
                tempStatus == EXPLODING_IN_FLIGHT ||
                tempStatus == EXPLODING_IN_FLIGHT_BONUS_RELEASED)
                {
                // The explosion frame index is the shared AnimationStageForAlien.
                // alien_SetToExplode resets it to 0, and alien_UpdateAnimation keeps it below 4 in
                // the exploding states.
                int width = explodingAlien[AnimationStageForAlien[index]].PixelWidth;
                int height = explodingAlien[AnimationStageForAlien[index]].PixelHeight;
                Res.SetPos(ShipImages[index], CurrentXForAlien[index] - width / 2, CurrentYForAlien[index] - height / 2);
                ShipImages[index].Source = explodingAlien[AnimationStageForAlien[index]];
                ShipImages[index].Visibility = Visibility.Visible;
                }
            }
        }
      // Detect collisions between the convoy and the missiles
      public int DetectCollision(int LeftX, int RightX, int TopY, int BottomY)
        {
        // Returns on the first overlapping slot in index order, which means the top rows first and
        // then left to right. The result is the score, or -1 for a miss.
        int rValue = 0;
        for(int index = 0; index < TOTAL_IN_CONVOY; index++)
          if (alien_CollisionDetected(index, LeftX, RightX, TopY, BottomY))
            {
            rValue = alien_Value(index, ConvoyLayout[index]);
            alien_SetToExplode(index);
            return rValue;
            }             
        return -1;
        }

      // Detect collisions between the convoy and the missiles
      public int DetectCollisionLowest(int LeftX, int RightX, int TopY, int BottomY)
        {
        // Of all overlapping aliens, this picks the one with the greatest Y, which is the lowest
        // one on screen. Only that alien explodes.
        int YValue = -1;
        int rValue = 0;
        int collisionIndex = -1;
        for (int index=0; index<TOTAL_IN_CONVOY; index++)
          if (alien_CollisionDetected(index, LeftX, RightX, TopY, BottomY))
            if (alien_YPos(index) > YValue)
              {
              collisionIndex = index;
              YValue = alien_YPos(index);
              }
        if (collisionIndex != -1)
          {
          rValue = alien_Value(collisionIndex, ConvoyLayout[collisionIndex]);
          alien_SetToExplode(collisionIndex);
          return rValue;
          }
        return -1;
        }

      // Detect collisions between the convoy and the missiles
      public int DetectFirstCollisionGoingLeft(int LeftX, int RightX, int TopY, int BottomY)
        {
        // Of all overlapping aliens, this picks the one with the greatest X, which is the
        // rightmost. That is the first one met by a shot travelling left.
        int XValue = -1;
        int rValue = 0;
        int collisionIndex = -1;
        for (int index=0; index < TOTAL_IN_CONVOY; index++)
          if (alien_CollisionDetected(index, LeftX, RightX, TopY, BottomY))
            if (alien_XPos(index) > XValue)
              {
              collisionIndex = index;
              XValue = alien_XPos(index);
              }
        if (collisionIndex != -1)
          {
          rValue = alien_Value(collisionIndex, ConvoyLayout[collisionIndex]);
          alien_SetToExplode(collisionIndex);
          return rValue;
          }
        return -1;
        }

      // Detect collisions between the convoy and the missiles
      public int DetectFirstCollisionGoingRight(int LeftX, int RightX, int TopY, int BottomY)
        {
        // 999 acts as a larger-than-screen starting X, so the leftmost overlapping alien wins.
        int XValue = 999;
        int rValue = 0;
        int collisionIndex = -1;
        for (int index=0; index<TOTAL_IN_CONVOY; index++)
          if (alien_CollisionDetected(index, LeftX, RightX, TopY, BottomY))
            if (alien_XPos(index) < XValue)
              {
              collisionIndex = index;
              XValue = alien_XPos(index);
              }
        if (collisionIndex != -1)
          {
          rValue = alien_Value(collisionIndex, ConvoyLayout[collisionIndex]);
          alien_SetToExplode(collisionIndex);
          return rValue;
          }
        return -1;
        }

      // Build up the logic to support the aliens' aggression here
      // What factors influence their attacks?
      //   1. Aggression level
      public void AlienDecisions(short TargetX, short TargetY, long CurrentTime, Projectiles projectiles)
        {
        // Runs at most once every 50 ms, however often it is called. Every slot is processed in
        // that pass, including the exploding ones.
        if (CurrentTime > this.NextDecisionTime)
          {
          for (short i=0; i<NUM_CONVOY_ROWS; i++)
            {
            for (short j=0; j < NUM_CONVOY_COLUMNS; j++)
              alien_Decisions(i * NUM_CONVOY_COLUMNS + j, AlienAggression, TargetX, TargetY, j, i, ConvoyOffsetX, ConvoyOffsetY, projectiles, ScreenWidth, ScreenHeight, ConvoyLayout[i * NUM_CONVOY_COLUMNS + j]);
            }

          // Check to see if we should launch another one.
          short numInFlight = NumAliens(IN_FLIGHT);
          // The flier cap is Aggression / 2 with integer division. Level 1 gives 0, so nothing
          // launches. Level 5 gives 2 fliers at once.
          if (numInFlight < AlienAggression / 2)
            {
            short numInConvoy    = NumAliens(IN_CONVOY);
            while ((numInConvoy > 0) && (numInFlight < AlienAggression / 2))
              {
              // Starts at a random slot and walks forward, wrapping past 59, to the next IN_CONVOY
              // alien. The numInConvoy > 0 check guarantees that this walk finds one.
              int indexToLaunch = Math.Abs(randomNumbers.Next() % TOTAL_IN_CONVOY);  // about equal as vb's (rnd() * 60) % 60;
              while (StatusForAlien[indexToLaunch] != IN_CONVOY)
                {
                indexToLaunch += 1;
                indexToLaunch %= TOTAL_IN_CONVOY;
                }
              alien_Launch(indexToLaunch);
              numInConvoy -= 1;
              numInFlight += 1;
              }
            }
          // Kept on the caller's clock, which counts modulo 2^31, so decisions go on across its wrap.
          this.NextDecisionTime = (CurrentTime + this.milliSecsBetweenAIRoutine) & Int32.MaxValue;
          }
        } // End AlienDecisions.
      public bool ReachedGround()
        {
        bool ReturnValue = false;
        // Scans from the bottom row upward. Setting i to -1 and j to NUM_CONVOY_COLUMNS ends both
        // loops at the first in-convoy alien found, so only that one alien's Y is compared with the
        // screen height.
        for(int i = NUM_CONVOY_ROWS - 1; i >= 0; i--)
          {
          for(int j = 0; j < NUM_CONVOY_COLUMNS; j++)
            {
            if(StatusForAlien[i * NUM_CONVOY_COLUMNS + j] == IN_CONVOY)
              {
              if(CurrentYForAlien[i * NUM_CONVOY_COLUMNS + j] + HALF_ALIEN_HEIGHT > ScreenHeight)
                {
                // Once the ground is reached, every slot is cleared directly, with no explosion or
                // score.
                i = 0;
                while (i<NUM_CONVOY_ROWS)
                  {
                  for(j = 0; j < NUM_CONVOY_COLUMNS; j++)
                    {
                    alien_SetToNotPresent(i * NUM_CONVOY_COLUMNS + j);
                    }
                  i += 1;
                  }
                ReturnValue = true;
                }
              i = -1;
              j = NUM_CONVOY_COLUMNS;
              }
            }
          }
        return ReturnValue;
        }// End ReachedGround
      public short NumAliensPresent()
        {
        short NumAliensPresent = 0;
        for (int i=0; i<TOTAL_IN_CONVOY; i++)
          {
          if (StatusForAlien[i] != NOT_PRESENT)
            NumAliensPresent += 1;
          }
        return NumAliensPresent; 
        }
      public short NumAliens(short StatusValue)
        {
        short NumAliens = 0;
        for (int i=0; i<TOTAL_IN_CONVOY; i++)
          {
          if (StatusForAlien[i] == StatusValue)
            NumAliens += 1;
          }
        return NumAliens; 
        }

      // When the player completes the level, use this function to score points for all aliens.
      public int DestroyThisLevelsConvoy()
        {
        int Score = 0;
        for (int i = 0; i < TOTAL_IN_CONVOY; i++)
          {
          // Only live aliens score and explode. Aliens already exploding add nothing.
          if (StatusForAlien[i] == IN_CONVOY || StatusForAlien[i] == IN_FLIGHT)
            {
            Score = alien_Value(i, ConvoyLayout[i]) + Score;
            alien_SetToExplode(i);
            }
          }
        return Score;
        }

      public int ClosestActiveAlien(int xPos, int yPos)
        {
        int DistanceFromShip;
        int ReturnValue;
      // Starts above any realistic squared distance. If no alien is live, the defaults 100 and
      // -100 are returned.
      int ClosestDistance = 268435455;
      int CurrentXValue;
      int CurrentYValue;
      int ClosestXValue = 100;
      int ClosestYValue = -100;

      for (int Index = 0; Index < TOTAL_IN_CONVOY; Index++)
        {
          int tempStatusValue = StatusForAlien[Index];
          if ((tempStatusValue == IN_FLIGHT) || (tempStatusValue == IN_CONVOY))
          {
            CurrentXValue = CurrentXForAlien[Index];
            CurrentYValue = CurrentYForAlien[Index];
            // The distance is squared and never rooted, which is enough for comparing which alien
            // is closer.
            DistanceFromShip = ((CurrentXValue - xPos) * (CurrentXValue - xPos)) + ((CurrentYValue - yPos) * (CurrentYValue - yPos));
            if (DistanceFromShip < ClosestDistance)
              { ClosestXValue = CurrentXValue; ClosestYValue = CurrentYValue; ClosestDistance = DistanceFromShip; }
          }
        }
      // Return x in the high word and y in the low word.
      ReturnValue = (ClosestYValue);
      // Packs X into the high 16 bits and Y into the low 16 bits. For example, X 120 and Y 200
      // give (120 << 16) | 200 = 7864520.
      ReturnValue = ReturnValue | (ClosestXValue << 16);
      return ReturnValue;
      }


      
        #endregion
      #region Private Methods
      // Updates a member of the convoy's position if it is in the convoy.
      private bool alien_UpdatePositionInConvoy(int index, short ConvoyMoveX, short ConvoyMoveY)
        {
        if (StatusForAlien[index] != NOT_PRESENT)
          {
          // Alien is only present in the convoy
          if (StatusForAlien[index] == IN_CONVOY)
            {
            CurrentXForAlien[index] += ConvoyMoveX;
            CurrentYForAlien[index] += ConvoyMoveY;         
            }
          }
        return true;
        }
      // Updates the location of an alien in the convoy if it is in flight.
      private bool alien_UpdatePositionInFlight(int index, short HorizontalPixelsMoved, short VerticalPixelsMoved)
        {
        // Move the aliens in flight
        if (StatusForAlien[index] == IN_FLIGHT)
          {
          if (DirectionAndFlightStatusForAlien[index] >> 4 == 3) // Straight down
            {
            CurrentYForAlien[index] += VerticalPixelsMoved;
            }
          else if (DirectionAndFlightStatusForAlien[index] >> 4 == 1) // Left
            {
            if (HorizontalPixelsMoved > 0)
              while (CurrentXForAlien[index] > ALIEN_WIDTH / 2)
                {
                CurrentXForAlien[index] -= 1;
                HorizontalPixelsMoved -= 1;
                if (HorizontalPixelsMoved <= 0)break;
                }
            CurrentYForAlien[index] += VerticalPixelsMoved;
            }
          else if (DirectionAndFlightStatusForAlien[index]>> 4 == 2) // Right
            {
            if (HorizontalPixelsMoved > 0)
              while(CurrentXForAlien[index] < ScreenWidth - HALF_ALIEN_WIDTH)
                {
                CurrentXForAlien[index] += 1;
                HorizontalPixelsMoved -= 1;
                if (HorizontalPixelsMoved <= 0)break;
                }
            CurrentYForAlien[index] += VerticalPixelsMoved;
            }
          else
            CurrentYForAlien[index] += VerticalPixelsMoved;
          }
        return true;
        }
      // Updates the animation of a single member of a convoy.
      private Int16 alien_UpdateAnimation(int index, Int16 Steps)
        {
        // Find out which type of image is on display.
        short MaxIndex = 0;
        // Check the state of this alien, it needs to know which type of image to animate, e.g. flying or in convoy or explosion
        int tempStatus = (StatusForAlien[index]);
        // Check to see if the alien has any type of significant status at all.
        if ( tempStatus != NOT_PRESENT)
          {
          // If the alien is in the convoy and not in flight or present for explosion, then we want some specific animation
          if (tempStatus == IN_CONVOY)
            MaxIndex = NumFramesInConvoyAnimForAlien[index];
          // The alien is in flight, it uses the same ship animation
          else if (tempStatus == IN_FLIGHT)
            MaxIndex = NumFramesInConvoyAnimForAlien[index];
          //  If the alien is exploding, then we want the explosion version of animation to play out
          else if (tempStatus == EXPLODING_IN_CONVOY || tempStatus == EXPLODING_IN_CONVOY_BONUS_RELEASED)
            MaxIndex = NUM_FRAMES_IN_CONVOY_EXPLOSION;
          else if (tempStatus == EXPLODING_IN_FLIGHT || tempStatus == EXPLODING_IN_FLIGHT_BONUS_RELEASED)
            MaxIndex = NUM_FRAMES_IN_FLIGHT_EXPLOSION;
          // MaxIndex stores the number of possible frames the animation can be in; now step through one at a time.
          while (Steps > 0)
            {
            AnimationStageForAlien[index] += 1;
            Steps -= 1;
            // When an explosion animation wraps past its last frame, the slot becomes NOT_PRESENT.
            // This is the only place an exploded alien is removed during play.
            if (AnimationStageForAlien[index] >= MaxIndex)
              {
              AnimationStageForAlien[index] = 0;
              if (tempStatus == EXPLODING_IN_CONVOY ||
                  tempStatus == EXPLODING_IN_FLIGHT ||
                  tempStatus == EXPLODING_IN_CONVOY_BONUS_RELEASED ||
                  tempStatus == EXPLODING_IN_FLIGHT_BONUS_RELEASED)
                {
                StatusForAlien[index] = NOT_PRESENT;
                }
              }
            }
          return AnimationStageForAlien[index];
          }
        else
          {
          // NOT_PRESENT is returned for an empty slot so callers can tell it apart from a frame
          // index.
          return NOT_PRESENT;
          }
        }
      // Determines if an alien or ship has had a collision with another object.
      public bool alien_CollisionDetected(int index, int PlayerLeftX, int PlayerRightX, int PlayerTopY, int PlayerBottomY)
        {
        bool alien_Collision = false;
        // First determine if the alien is in the convoy at all. StillPresent
        if (StatusForAlien[index] != IN_CONVOY && StatusForAlien[index] != IN_FLIGHT)
          {
          alien_Collision = false;
          return alien_Collision;
          }
        // Do some collision detection, based on whether it is red, purple, blue, yellow.
        int xSmallCollisionOffset; // The small distance from xpos to check when flying by, so not to get killed prematurely
        int xLargeCollisionOffset; // The large distance from xpos to check.
        int ySmallCollisionOffset; // The small distance from ypos to check when flying by, so not to get killed prematurely
        int yLargeCollisionOffset; // The large distance from ypos to check.
        
        // Let's determine what type of alien it is so we know the collision size of it.
        short alienType = ConvoyLayout[index];
        // Defaults, overridden by the ship type
        xSmallCollisionOffset = 0;
        xLargeCollisionOffset = 0;
        ySmallCollisionOffset = 0;
        yLargeCollisionOffset = 0;    
        // The box extends from the centre by the "small" offset to the left and upward, and by the
        // "large" offset to the right and downward. A NO_SHIP slot keeps a zero-size box.
        switch (alienType) // Switch and determine bounding boxes
            {
            case NO_SHIP: break;
            case PURPLESHIP: // Bounding box purple
                         xSmallCollisionOffset = 14;
                         xLargeCollisionOffset = 15;
                         ySmallCollisionOffset = 13;
                         yLargeCollisionOffset = 13;
                         break;
            case FLAGSHIP: // Bounding box yellow
                        xSmallCollisionOffset = 15;
                        xLargeCollisionOffset = 15;
                        ySmallCollisionOffset = 15;
                        yLargeCollisionOffset = 15;
                        break;
            case REDSHIP:// Bounding box red
                        xSmallCollisionOffset = 14;
                        xLargeCollisionOffset = 14;
                        ySmallCollisionOffset = 13;
                        yLargeCollisionOffset = 15;
                        break;
            case BLUESHIP:// Bounding box blue
                        xSmallCollisionOffset = 13;
                        xLargeCollisionOffset = 13;
                        ySmallCollisionOffset = 9;
                        yLargeCollisionOffset = 9;
                        break;
            }// End switch
            // Check if player hit the alien, with the proper collisions of course
            if (PlayerRightX > CurrentXForAlien[index] - xSmallCollisionOffset &&
               PlayerLeftX < CurrentXForAlien[index] + xLargeCollisionOffset &&
               PlayerBottomY > CurrentYForAlien[index] - ySmallCollisionOffset &&
               PlayerTopY < CurrentYForAlien[index] + yLargeCollisionOffset)
              alien_Collision = true;
            return alien_Collision; // Returns true or false, depending on if the player has hit the alien.
        }
      // Determines the value of the alien ship
      private short alien_Value(int index, short ShipType)
        {
        // Must be called before alien_SetToExplode. After the status changes, this returns 0.
        if (StatusForAlien[index] == IN_FLIGHT)
          return (short)(ShipType * 2);
        else if (StatusForAlien[index] == IN_CONVOY)
          return ShipType;
        else
          return 0;
        }
      // Called to set an alien that has been destroyed to Exploding.
      private void alien_SetToExplode(int index)
        {
        // Only a live alien's status is changed here. The sound still plays and the animation
        // stage is reset for any slot passed in.
        if (StatusForAlien[index] == IN_CONVOY)
          {
          StatusForAlien[index] = EXPLODING_IN_CONVOY;
          }
        else if (StatusForAlien[index] == IN_FLIGHT)
          {
          StatusForAlien[index] = EXPLODING_IN_FLIGHT;
          }
        // Play an explosion sound
        Game.PlaySound("data/InvadiansSound/ExplosionQuiet-1.wma"); 
        // Set Animation Stage to Starting point
        AnimationStageForAlien[index] = 0;
        }
      // Called after the explosion is done to permanently remove an alien.
      private void alien_SetToNotPresent(int index)
        {
        StatusForAlien[index] = NOT_PRESENT;// Usually is set after explosion or lowest alien.
        }
      // Controls the A.I. of an individual alien, i.e. when it should launch, and where to go, and if to shoot.
      private void alien_Decisions(int index, Int16 Aggression, Int16 TargetX, Int16 TargetY, 
                                   Int16 ConvoyLocX, Int16 ConvoyLocY, Int16 ConvoyOffsetX, Int16 ConvoyOffsetY,
                                   Projectiles projectiles, int ScreenWidth, int ScreenHeight, short ShipType)
        {
        if (StatusForAlien[index] == IN_CONVOY)
          {
          // The chance of a shot from an in-convoy alien is (Aggression + 1) / 1000 per decision
          // pass. In flight the threshold doubles.
          if (Math.Abs(randomNumbers.Next()) % 1000 <= Aggression)
            {
            projectiles.AddProjectile(CurrentXForAlien[index], (short)(CurrentYForAlien[index] + ALIEN_HEIGHT / 2), ConstantValues.DOWN, ConstantValues.NORMAL_ALIEN_BULLETS, ConstantValues.ALIEN_SHOT);
            }
          }
        else if (StatusForAlien[index] == IN_FLIGHT)
          {
          int Direction = DirectionAndFlightStatusForAlien[index];
          // Stages 0 and 1 both fly straight down and each adds one to the stage. A new flier
          // therefore spends two decision passes diving before it aims.
          if ((Direction & FLIGHT_STATUS_BITS) < 2) // The alien just got launched, move down slightly so it isn't too close to the edge.
            {
            Direction = (Direction & FLIGHT_STATUS_BITS) + (3 << 4); // Keep the flight status and head straight down.
            Direction += 1;
            }
          else if ((Direction & FLIGHT_STATUS_BITS) < 3) // Start moving towards the ship.
            {
            // Which Direction should it move in, left or right depending on relationship to ship player.
            if (CurrentXForAlien[index] < TargetX)
              Direction = (Direction & FLIGHT_STATUS_BITS) + (2 << 4);
            else
              Direction = (Direction & FLIGHT_STATUS_BITS) + (1 << 4);
            Direction += 1;
            }
          else if ((Direction & FLIGHT_STATUS_BITS) < 4) // Alien is in flight, moving through the level.
            {
            // Turn around once the alien has passed the player far enough.
            if ((Direction >> 4 == 2) && (CurrentXForAlien[index] > (TargetX + 100)))
              {
              Direction = (Direction & FLIGHT_STATUS_BITS) + (1 << 4);
              }
            if ((Direction >> 4 == 1) && (CurrentXForAlien[index] < (TargetX - 100)))
              {
              Direction = (Direction & FLIGHT_STATUS_BITS) + (2 << 4);
              }
            // An alien might shoot if it's close to the player's ship.
            if ((Math.Abs(randomNumbers.Next() % 1000)) <= Aggression * 2)
              {
              projectiles.AddProjectile(CurrentXForAlien[index], (short)(CurrentYForAlien[index] + ALIEN_HEIGHT / 2), ConstantValues.DOWN, ConstantValues.NORMAL_ALIEN_BULLETS, ConstantValues.ALIEN_SHOT);
              }
            // If an alien goes off the edge, move on to the next flight stage.
            if ((CurrentXForAlien[index] < ALIEN_WIDTH) ||
                (CurrentXForAlien[index] > (ScreenWidth - ALIEN_WIDTH)) ||
                (CurrentYForAlien[index] > (ScreenHeight - ALIEN_HEIGHT))
              )
              {
              Direction += 1;
              }
            } // End Alien Collision else statement
          else if ((Direction & FLIGHT_STATUS_BITS) < 5) // Bring the alien back in at the top, beside its place in the convoy.
            {
            CurrentYForAlien[index] = ALIEN_HEIGHT; // put it just on the edge for now
            TargetX = (Int16)(ConvoyLocX * ALIEN_WIDTH + ConvoyOffsetX);
            // Set the X positions and movement direction of the ship on pertinent sides of the screen.
            // Make sure the ship does not go off the screen.
            if (TargetX + HALF_SHIP_HEIGHT > ScreenWidth)
              {
              CurrentXForAlien[index] = (Int16)(TargetX - HALF_SHIP_HEIGHT);
              Direction = ((Direction & FLIGHT_STATUS_BITS) + (2 << 4));
              }
            else
              {
              CurrentXForAlien[index] = (Int16)(TargetX + HALF_SHIP_HEIGHT);
              Direction = ((Direction & FLIGHT_STATUS_BITS) + (1 << 4));
              }
            Direction += 1;
            }
          else if ((Direction & FLIGHT_STATUS_BITS) < 6)
            { // Ship is heading to formation, apply the smooth move here
            TargetY = (Int16)(ConvoyLocY * ALIEN_HEIGHT + ConvoyOffsetY);
            TargetX = (Int16)(ConvoyLocX * ALIEN_WIDTH + ConvoyOffsetX);
            // Check to see if the ship is at the a satisfactory position, just above the TargetY
            if (CurrentYForAlien[index] >= TargetY)
              {
              CurrentXForAlien[index] = TargetX;
              CurrentYForAlien[index] = TargetY;
              StatusForAlien[index] = IN_CONVOY;
              Direction = ((Direction & FLIGHT_STATUS_BITS));
              }
            else if (CurrentXForAlien[index] < TargetX)
              Direction = ((Direction & FLIGHT_STATUS_BITS) + (2 << 4));
            else if (CurrentXForAlien[index] > TargetX)
              Direction = ((Direction & FLIGHT_STATUS_BITS) + (1 << 4));
            else
              Direction = ((Direction & FLIGHT_STATUS_BITS));
            } // End if the final increment value
          // Direction never exceeds (3 << 4) + 5 = 53, so the conversion to a byte cannot
          // overflow.
          DirectionAndFlightStatusForAlien[index] = System.Convert.ToByte(Direction);
          }
      else if (StatusForAlien[index] == EXPLODING_IN_CONVOY || StatusForAlien[index] == EXPLODING_IN_FLIGHT)
        {
        // An alien in the BONUS_RELEASED states never reaches this branch again, so a flagship
        // drops at most one bonus.
        if (ShipType == FLAGSHIP)
          {
          alien_DropBonus(index, Aggression, projectiles);
          if (StatusForAlien[index] == EXPLODING_IN_CONVOY)
            StatusForAlien[index] = EXPLODING_IN_CONVOY_BONUS_RELEASED;
          else
            StatusForAlien[index] = EXPLODING_IN_FLIGHT_BONUS_RELEASED;
          }
      }
      }// End Alien_Decisions.
      private short alien_XPos(int index) { return CurrentXForAlien[index]; }
      private short alien_YPos(int index) { return CurrentYForAlien[index];}
    private void alien_Launch(int index) // Sets the Alien to Flight Mode. Sets it to launch mode.
        {
        StatusForAlien[index] = IN_FLIGHT;
        // Clearing the byte restarts the flight at stage 0 with no heading.
        DirectionAndFlightStatusForAlien[index] = 0;
        }
    private void alien_DropBonus(int index, Int16 Aggression, Projectiles projectiles)
        {
          int BonusToDrop = 0;
          int rand = System.Math.Abs(randomNumbers.Next());
          switch (Aggression)
            {
            case 1: // Level 1
            { 
              // At level 1, two out of three results drop SHIELD_BONUS and the rest drop nothing.
              // Zero means no drop in every level's table.
              if (rand % 3 <= 1) 
                BonusToDrop = ConstantValues.SHIELD_BONUS;
              break;
            }
            case 2: // Level 2
            {
            rand = rand % 3;
            if (rand == 0)
              BonusToDrop = ConstantValues.SHIELD_BONUS;
            else if (rand == 1)
              BonusToDrop = ConstantValues.POINTS_BONUS;
            break;
            }
            case 3: // Level 3
            {
            rand %= 4;
            if (rand == 0)
              BonusToDrop = ConstantValues.POINTS_BONUS;
            else if (rand <= 2)
              BonusToDrop = ConstantValues.SPEED_UP_PLAYERSHIP;
            break;
            }
            case 4: // Level 4
            {
            rand %= 4;
            if (rand == 0)
              BonusToDrop = ConstantValues.POINTS_BONUS;
            else if (rand == 1)
              BonusToDrop = ConstantValues.FAST_FIRE_BONUS;
            else if (rand == 2)
              BonusToDrop = ConstantValues.FAST_TRAVEL_BONUS;
            else if (rand == 3)
              BonusToDrop = ConstantValues.SPEED_UP_PLAYERSHIP;
            break;
            }
            case 5: // Level 5
            {
            rand %= 6;
            if (rand == 0)
              BonusToDrop = ConstantValues.FAST_FIRE_BONUS;
            else if (rand == 1)
              BonusToDrop = ConstantValues.FAST_TRAVEL_BONUS;
            else if (rand == 2)
              BonusToDrop = ConstantValues.HOMING_BONUS;
            else if (rand == 3)
              BonusToDrop = ConstantValues.SPEED_UP_PLAYERSHIP;
            else if (rand == 4)
              BonusToDrop = ConstantValues.EXTRA_LIFE;
            else if (rand == 5)
              BonusToDrop = ConstantValues.POINTS_BONUS;
            break;
            }
            case 6: // Level 6
            {
            rand %= 3;
            if (rand == 0)
              BonusToDrop = ConstantValues.SMART_BOMB_BONUS;
            else if (rand == 1)
              BonusToDrop = ConstantValues.EXTRA_LIFE;
            else if (rand == 2)
              BonusToDrop = ConstantValues.TRIPLE_FIRE_BONUS;
            break;
            }
            // Level 7 and above picks evenly from every bonus, FAST_FIRE_BONUS to EXTRA_LIFE.
            default: // Level 7 and up
            {
            rand %= 10;
            if (rand == 0)
              BonusToDrop = ConstantValues.FAST_FIRE_BONUS;
            else if (rand == 1)
              BonusToDrop = ConstantValues.SHIELD_BONUS;
            else if (rand == 2)
              BonusToDrop = ConstantValues.POINTS_BONUS;
            else if (rand == 3)
              BonusToDrop = ConstantValues.FAST_TRAVEL_BONUS;
            else if (rand == 4)
              BonusToDrop = ConstantValues.TRIPLE_FIRE_BONUS;
            else if (rand == 5)
              BonusToDrop = ConstantValues.HOMING_BONUS;
            else if (rand == 6)
              BonusToDrop = ConstantValues.FIREWORK_BONUS;
            else if (rand == 7)
              BonusToDrop = ConstantValues.SMART_BOMB_BONUS;
            else if (rand == 8)
              BonusToDrop = ConstantValues.SPEED_UP_PLAYERSHIP;
            else if (rand == 9)
              BonusToDrop = ConstantValues.EXTRA_LIFE;
            break;
            }
            }// End switch
        if (BonusToDrop != 0)
          {
          // The bonus is sent as a projectile from the flagship's lower edge, with its kind passed
          // where ordinary shots pass NORMAL_ALIEN_BULLETS.
          projectiles.AddProjectile(CurrentXForAlien[index], (short)(CurrentYForAlien[index] + ALIEN_HEIGHT/2),
                                    ConstantValues.DOWN, (short)BonusToDrop, ConstantValues.ALIEN_SHOT);
          }
        }// End void alien_Bonus
#endregion
    }
  }
