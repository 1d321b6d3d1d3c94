/*
 * Tracks every shot on screen in one singly linked list of LiveProjectile nodes headed by
 * LiveProjectiles. Shots include player bullets, alien shots, homing missiles, firework grenades
 * and falling bonuses. The constructor loads the bitmaps and fills the Type table, and
 * AddProjectile appends a node built from one Type entry. MoveHomingMissiles steers homing
 * missiles toward the convoy and UpdateProjectiles moves the rest, removing shots that left the
 * screen and splitting grenades. DrawProjectiles centres each image, and CheckForCollisions
 * removes shots that hit the ship or the convoy and returns the points earned. Each removing pass
 * first loops on the head node, then walks the rest with a trailing pointer so unlinking only
 * rewires one next field.
 */
using System;
using Invadians;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using MELTAREX.MELTAREX_Engine;

namespace Invadians.Game_Code.InvadiansCode
{
	public class Projectiles
	{
		/// <summary>
		/// Canvas that receives a new Image for every live projectile and loses it again in
		/// HideImagePermanently.
		/// </summary>
		protected Canvas Layer;

		/// <summary>
		/// Screen size passed to HasLeftScreen; LiveProjectile's own SCREEN_ constants are not read
		/// by the shown code.
		/// </summary>
		private int ScreenWidth;

		private int ScreenHeight;

		/// <summary>
		/// One entry per shot type, indexed by the type number stored in each live projectile. The
		/// indexes 0 to 18 are the weapon and bonus codes of ConstantValues.
		/// </summary>
		private ProjectileType[] Type = new ProjectileType[ConstantValues.NUM_PROJECTILE_TYPES];

		private BitmapImage BasicProjectileImage = null;

		private BitmapImage AlienProjectileImage = null;

		private BitmapImage HomingMissileImage = null;

		/// <summary>
		/// Ten bonus bitmaps, assigned in order to Type entries 9 to 18.
		/// </summary>
		private BitmapImage[] BonusImage = new BitmapImage[10];

		/// <summary>
		/// Becomes true only after all ten bonus bitmaps load; DrawProjectiles draws nothing and
		/// returns false while it is false.
		/// </summary>
		private bool SurfaceReady = false;

		/// <summary>
		/// Head of the live list, null when no shot exists; AddProjectile and grenade splits append
		/// at the tail.
		/// </summary>
		private LiveProjectile LiveProjectiles = null;

		public Projectiles(Canvas layer, int ScreenWidth, int ScreenHeight)
		{
			this.Layer = layer;
			this.SurfaceReady = false;
			this.ScreenWidth = ScreenWidth;
			this.ScreenHeight = ScreenHeight;
			try
			{
				// Any exception from these loads or from the table setup below jumps to the catch
				// block.
				this.BasicProjectileImage = Res.LoadBitmap("InvadiansImages/NewProjectiles/PlayerShot3.png");
				this.AlienProjectileImage = Res.LoadBitmap("InvadiansImages/NewProjectiles/AlienShot.png");
				this.HomingMissileImage = Res.LoadBitmap("InvadiansImages/NewProjectiles/Homing.png");
				this.BonusImage[0] = Res.LoadBitmap("InvadiansImages/Bonuses/BonusRapid1.png");
				this.BonusImage[1] = Res.LoadBitmap("InvadiansImages/Bonuses/BonusShield1.png");
				this.BonusImage[2] = Res.LoadBitmap("InvadiansImages/Bonuses/BonusPoints1.png");
				this.BonusImage[3] = Res.LoadBitmap("InvadiansImages/Bonuses/BonusSpeed1.png");
				this.BonusImage[4] = Res.LoadBitmap("InvadiansImages/Bonuses/BonusDouble1.png");
				this.BonusImage[5] = Res.LoadBitmap("InvadiansImages/Bonuses/BonusHoming1.png");
				this.BonusImage[6] = Res.LoadBitmap("InvadiansImages/Bonuses/Bonus2.png");
				this.BonusImage[7] = Res.LoadBitmap("InvadiansImages/Bonuses/BonusSmart1.png");
				this.BonusImage[8] = Res.LoadBitmap("InvadiansImages/Bonuses/BonusSpeedShip1.png");
				this.BonusImage[9] = Res.LoadBitmap("InvadiansImages/Bonuses/BonusExtra1.png");
				this.SurfaceReady = true;
				// Speed is stored in the low 16 bits of a packed int and later used as the divisor
				// in 1000 / Speed, so every entry needs a nonzero Speed no larger than 65535.
				for (int i = 0; i < ConstantValues.NUM_PROJECTILE_TYPES; i++)
				{
					this.Type[i] = new ProjectileType();
				}
				this.Type[0].TypeNumber = 0;
				this.Type[0].ProjectileImage = this.BasicProjectileImage;
				this.Type[0].Speed = 600;
				this.Type[0].Strength = 1;
				this.Type[1].TypeNumber = 1;
				this.Type[1].ProjectileImage = this.BasicProjectileImage;
				this.Type[1].Speed = 600;
				this.Type[1].Strength = 1;
				this.Type[2].TypeNumber = 2;
				this.Type[2].ProjectileImage = this.AlienProjectileImage;
				this.Type[2].Speed = 180;
				this.Type[2].Strength = 1;
				this.Type[3].TypeNumber = 3;
				this.Type[3].ProjectileImage = this.BasicProjectileImage;
				this.Type[3].Speed = 180;
				this.Type[3].Strength = 1;
				this.Type[4].TypeNumber = 4;
				this.Type[4].ProjectileImage = this.BasicProjectileImage;
				this.Type[4].Speed = 900;
				this.Type[4].Strength = 1;
				this.Type[5].TypeNumber = 5;
				this.Type[5].ProjectileImage = this.BasicProjectileImage;
				this.Type[5].Speed = 600;
				this.Type[5].Strength = 1;
				this.Type[6].TypeNumber = 6;
				// Type 6 alone uses the homing image; it moves only through MoveHomingMissiles
				// because LiveProjectile.Update skips it.
				this.Type[6].ProjectileImage = this.HomingMissileImage;
				this.Type[6].Speed = 120;
				this.Type[6].Strength = 1;
				this.Type[7].TypeNumber = 7;
				this.Type[7].ProjectileImage = this.BasicProjectileImage;
				this.Type[7].Speed = 120;
				this.Type[7].Strength = 1;
				this.Type[8].TypeNumber = 8;
				this.Type[8].ProjectileImage = this.BasicProjectileImage;
				this.Type[8].Speed = 120;
				this.Type[8].Strength = 1;
				this.Type[9].TypeNumber = 9;
				// Types 9 to 18 all fall at speed 60 and differ only in their bonus image.
				this.Type[9].ProjectileImage = this.BonusImage[0];
				this.Type[9].Speed = 60;
				this.Type[9].Strength = 1;
				this.Type[10].TypeNumber = 10;
				this.Type[10].ProjectileImage = this.BonusImage[1];
				this.Type[10].Speed = 60;
				this.Type[10].Strength = 1;
				this.Type[11].TypeNumber = 11;
				this.Type[11].ProjectileImage = this.BonusImage[2];
				this.Type[11].Speed = 60;
				this.Type[11].Strength = 1;
				this.Type[12].TypeNumber = 12;
				this.Type[12].ProjectileImage = this.BonusImage[3];
				this.Type[12].Speed = 60;
				this.Type[12].Strength = 1;
				this.Type[13].TypeNumber = 13;
				this.Type[13].ProjectileImage = this.BonusImage[4];
				this.Type[13].Speed = 60;
				this.Type[13].Strength = 1;
				this.Type[14].TypeNumber = 14;
				this.Type[14].ProjectileImage = this.BonusImage[5];
				this.Type[14].Speed = 60;
				this.Type[14].Strength = 1;
				this.Type[15].TypeNumber = 15;
				this.Type[15].ProjectileImage = this.BonusImage[6];
				this.Type[15].Speed = 60;
				this.Type[15].Strength = 1;
				this.Type[16].TypeNumber = 16;
				this.Type[16].ProjectileImage = this.BonusImage[7];
				this.Type[16].Speed = 60;
				this.Type[16].Strength = 1;
				this.Type[17].TypeNumber = 17;
				this.Type[17].ProjectileImage = this.BonusImage[8];
				this.Type[17].Speed = 60;
				this.Type[17].Strength = 1;
				this.Type[18].TypeNumber = 18;
				this.Type[18].ProjectileImage = this.BonusImage[9];
				this.Type[18].Speed = 60;
				this.Type[18].Strength = 1;
			}
			catch (Exception)
			{
				// Clearing the images and leaving SurfaceReady false makes DrawProjectiles return
				// false from then on.
				this.BasicProjectileImage = null;
				this.HomingMissileImage = null;
				this.BonusImage = null;
				this.SurfaceReady = false;
			}
		}
		/// <summary>
		/// ShotType indexes Type directly, so it must lie between 0 and NUM_PROJECTILE_TYPES - 1.
		/// Direction is one of LiveProjectile's direction codes. ShotIDType is the firer code that
		/// decides whether CheckForCollisions tests the shot against the ship or the convoy.
		/// </summary>
		public void AddProjectile(short StartX, short StartY, short Direction, short ShotType, short ShotIDType)
		{
			LiveProjectile p = null;
			LiveProjectile tail = null;
			p = new LiveProjectile(this.Layer, this.Type[ShotType], Direction, StartX, StartY, ShotIDType);
			if (this.LiveProjectiles == null)
			{
				this.LiveProjectiles = p;
			}
			else
			{
				tail = this.LiveProjectiles;
				// The walk to the tail costs one step per live shot on each add, and keeps the
				// list in the order the shots were added.
				while (tail.next != null)
				{
					tail = tail.next;
				}
				tail.next = p;
			}
		}
		/// <summary>
		/// LiveProjectile.Update ignores homing missiles, so this method is what moves them.
		/// </summary>
		public void MoveHomingMissiles(long TimeSinceLastUpdate, Convoy convoy)
		{
			if (this.LiveProjectiles != null)
			{
				for (LiveProjectile p = this.LiveProjectiles; p != null; p = p.next)
				{
					if (p.ShotType() == ConstantValues.HOMING_MISSILE)
					{
						// ClosestActiveAlien packs its answer as X in the high 16 bits and Y in
						// the low 16 bits.
						int closest = convoy.ClosestActiveAlien(p.CurrentXPos(), p.CurrentYPos());
						// For example, a packed value of (100 << 16) + 50 = 6553650 gives TargetX
						// 100 and TargetY 50.
						int TargetX = closest >> 16;
						int TargetY = closest & 65535;
						p.UpdateHomingMissile(TimeSinceLastUpdate, TargetX, TargetY);
					}
				}
			}
		}
		/// <summary>
		/// Runs in two phases. The first loop moves the head node and replaces it while it leaves
		/// the screen or splits, stopping once a head survives. The second phase moves every later
		/// node. When a grenade is the only node, its first child becomes the head and is moved in
		/// the same call.
		/// </summary>
		public void UpdateProjectiles(long TimeSinceLastUpdate)
		{
			while (this.LiveProjectiles != null)
			{
				this.LiveProjectiles.Update(TimeSinceLastUpdate);
				if (this.LiveProjectiles.HasLeftScreen(this.ScreenWidth, this.ScreenHeight))
				{
					this.LiveProjectiles.HideImagePermanently();
					this.LiveProjectiles = this.LiveProjectiles.next;
				}
				else
				{
					// A firework grenade splits once it climbs above the threshold. It is replaced
					// by three normal bullets fired from its position in directions 3, 6 and 7,
					// which are up, up-left and up-right. The switch skips every other direction.
					if (this.LiveProjectiles.ShotType() == ConstantValues.FIREWORK_GRENADE)
					{
						// The head node splits at Y below 100, as later nodes do.
						if (this.LiveProjectiles.CurrentYPos() < 100)
						{
							// The position is read before the grenade is unlinked so the three
							// bullets start where the grenade was.
							int xPos = this.LiveProjectiles.CurrentXPos();
							int yPos = this.LiveProjectiles.CurrentYPos();
							this.LiveProjectiles.HideImagePermanently();
							this.LiveProjectiles = this.LiveProjectiles.next;
							LiveProjectile child = null;
							for (int i = 1; i <= 7; i++)
							{
								switch (i)
								{
								case 1:
								case 2:
								case 4:
								case 5:
									continue;
								}
								// Children use the NORMAL_BULLETS type and the PLAYER_SHOT firer,
								// so CheckForCollisions scores them against the convoy like
								// ordinary player bullets.
								child = new LiveProjectile(this.Layer, this.Type[ConstantValues.NORMAL_BULLETS], (short)i, (short)xPos, (short)yPos, ConstantValues.PLAYER_SHOT);
								if (this.LiveProjectiles == null)
								{
									this.LiveProjectiles = child;
								}
								else
								{
									LiveProjectile tail = this.LiveProjectiles;
									while (tail.next != null)
									{
										tail = tail.next;
									}
									tail.next = child;
								}
							}
							// Re-enters the loop with the new head, which is then moved and tested
							// in this same call.
							continue;
						}
					}
					// Reached when the head stays in the list; the second phase handles every
					// later node.
					break;
				}
			}
			if (this.LiveProjectiles != null)
			{
				LiveProjectile current = this.LiveProjectiles.next;
				LiveProjectile p = this.LiveProjectiles;
				// p always trails current by one node, so unlinking a node only needs
				// p.next to be rewired.
				while (current != null)
				{
					// Each node is moved before it is tested, so the off-screen and split checks
					// use its new position.
					current.Update(TimeSinceLastUpdate);
					if (current.HasLeftScreen(this.ScreenWidth, this.ScreenHeight))
					{
						// p stays where it is, because the node after it has changed and still has
						// to be examined.
						current.HideImagePermanently();
						current = current.next;
						p.next = current;
					}
					else
					{
						if (current.ShotType() == ConstantValues.FIREWORK_GRENADE)
						{
							if (current.CurrentYPos() < 100)
							{
								int xPos = current.CurrentXPos();
								int yPos = current.CurrentYPos();
								current.HideImagePermanently();
								current = current.next;
								p.next = current;
								LiveProjectile child = null;
								for (int i = 1; i <= 7; i++)
								{
									switch (i)
									{
									case 1:
									case 2:
									case 4:
									case 5:
										continue;
									}
									// Children go to the tail, which current has not reached yet,
									// so they are moved later in this same pass.
									child = new LiveProjectile(this.Layer, this.Type[ConstantValues.NORMAL_BULLETS], (short)i, (short)xPos, (short)yPos, ConstantValues.PLAYER_SHOT);
									if (this.LiveProjectiles == null)
									{
										this.LiveProjectiles = child;
									}
									else
									{
										// Reuses current to walk to the tail; it is set
										// back to the node after the split one below.
										current = this.LiveProjectiles;
										while (current.next != null)
										{
											current = current.next;
										}
										current.next = child;
									}
								}
								// Goes on from the node that followed the split one, which p
								// still precedes.
								current = p.next;
								// Skips the advance of p below, since p still precedes the node
								// now in current.
								continue;
							}
						}
						p = current;
						current = current.next;
					}
				}
			}
		}
		/// <summary>
		/// Positions each image so the projectile's coordinates mark its centre. For example, a
		/// 10-pixel-wide bitmap at X 100 is placed at 95. Returns false, moving nothing, when the
		/// bitmaps failed to load.
		/// </summary>
		public bool DrawProjectiles()
		{
			if (!this.SurfaceReady)
			{
				return false;
			}
			for (LiveProjectile p = this.LiveProjectiles; p != null; p = p.next)
			{
				int ShotType = p.ShotType();
				p.UpdateImage((short)(p.CurrentXPos() - this.Type[ShotType].ProjectileImage.PixelWidth / 2), (short)(p.CurrentYPos() - this.Type[ShotType].ProjectileImage.PixelHeight / 2));
			}
			return true;
		}

		/// <summary>
		/// Returns the summed points from convoy hits plus 250 for each points bonus caught. Each
		/// shot's hit box is its bitmap rectangle stretched back to its last position, so a shot
		/// that skipped past a target between frames still collides. For a 16-pixel-high image
		/// moving up from Y 215 to 200, the box runs from 192 to 223. As in UpdateProjectiles, the
		/// head is handled first in a loop, then later nodes with a trailing pointer.
		/// </summary>
		public int CheckForCollisions(PlayerShip g_pPlayerShip, Convoy g_pConvoy)
		{
			int hitScore = 0;
			int score = 0;
			while (this.LiveProjectiles != null)
			{
				int ShotType = this.LiveProjectiles.ShotType();
				int left = this.LiveProjectiles.CurrentXPos() - this.Type[ShotType].ProjectileImage.PixelWidth / 2;
				int right = left + this.Type[ShotType].ProjectileImage.PixelWidth;
				int top = this.LiveProjectiles.CurrentYPos() - this.Type[ShotType].ProjectileImage.PixelHeight / 2;
				int bottom = top + this.Type[ShotType].ProjectileImage.PixelHeight;
				// Moving down: the top edge is pulled up to the last position and clamped at 0;
				// moving up: the bottom edge is pushed down to it.
				if (this.LiveProjectiles.LastYPos() < this.LiveProjectiles.CurrentYPos())
				{
					top = this.LiveProjectiles.LastYPos() - this.Type[ShotType].ProjectileImage.PixelHeight / 2;
					if (top < 0)
					{
						top = 0;
					}
				}
				else
				{
					if (this.LiveProjectiles.LastYPos() > this.LiveProjectiles.CurrentYPos())
					{
						bottom = this.LiveProjectiles.LastYPos() + this.Type[ShotType].ProjectileImage.PixelHeight / 2;
					}
				}
				// Moving left extends the right edge back to the last X; moving right extends the
				// left edge, clamped at 0.
				if (this.LiveProjectiles.LastXPos() > this.LiveProjectiles.CurrentXPos())
				{
					right = this.LiveProjectiles.LastXPos() + this.Type[ShotType].ProjectileImage.PixelWidth / 2;
				}
				else
				{
					if (this.LiveProjectiles.LastXPos() < this.LiveProjectiles.CurrentXPos())
					{
						left = this.LiveProjectiles.LastXPos() - this.Type[ShotType].ProjectileImage.PixelWidth / 2;
						if (left < 0)
						{
							left = 0;
						}
					}
				}
				// Alien shots are checked against the player ship. The points bonus is worth 250
				// points and the smart bomb bonus destroys the whole current convoy.
				if (this.LiveProjectiles.ShotFirer() == ConstantValues.ALIEN_SHOT)
				{
					// Bonus types are only acted on in this branch, so a bonus reaches the player
					// only when it was added with the ALIEN_SHOT firer code.
					if (!g_pPlayerShip.DetectProjectileCollision(left, right, top, bottom, this.LiveProjectiles.ShotType()))
					{
						// The head missed the ship, so it stays and the head loop ends.
						break;
					}
					if (this.LiveProjectiles.ShotType() == ConstantValues.POINTS_BONUS)
					{
						score += 250;
					}
					else
					{
						if (this.LiveProjectiles.ShotType() == ConstantValues.SMART_BOMB_BONUS)
						{
							g_pConvoy.DestroyThisLevelsConvoy();
						}
					}
					this.LiveProjectiles.HideImagePermanently();
					this.LiveProjectiles = this.LiveProjectiles.next;
				}
				else
				{
					if (this.LiveProjectiles.ShotFirer() == ConstantValues.PLAYER_SHOT)
					{
						// The detector is chosen by direction of travel. Any upward shot,
						// including diagonals, uses DetectCollisionLowest. Sideways shots use the
						// left or right variant, and a shot with no change of position uses
						// DetectCollision.
						if (this.LiveProjectiles.LastYPos() > this.LiveProjectiles.CurrentYPos())
						{
							hitScore = g_pConvoy.DetectCollisionLowest(left, right, top, bottom);
						}
						else
						{
							if (this.LiveProjectiles.LastXPos() > this.LiveProjectiles.CurrentXPos())
							{
								hitScore = g_pConvoy.DetectFirstCollisionGoingLeft(left, right, top, bottom);
							}
							else
							{
								if (this.LiveProjectiles.LastXPos() < this.LiveProjectiles.CurrentXPos())
								{
									hitScore = g_pConvoy.DetectFirstCollisionGoingRight(left, right, top, bottom);
								}
								else
								{
									hitScore = g_pConvoy.DetectCollision(left, right, top, bottom);
								}
							}
						}
						// A negative result means no alien was hit; zero or more removes the shot
						// and adds that value to the score.
						if (hitScore < 0)
						{
							break;
						}
						this.LiveProjectiles.HideImagePermanently();
						this.LiveProjectiles = this.LiveProjectiles.next;
						score += hitScore;
					}
				}
			}
			// Same box, branching and removal as the head loop, but a node that stays only
			// advances p and current instead of ending the loop.
			if (this.LiveProjectiles != null)
			{
				LiveProjectile current = this.LiveProjectiles.next;
				LiveProjectile p = this.LiveProjectiles;
				while (current != null)
				{
					int ShotType = current.ShotType();
					int left = current.CurrentXPos() - this.Type[ShotType].ProjectileImage.PixelWidth / 2;
					int right = left + this.Type[ShotType].ProjectileImage.PixelWidth;
					int top = current.CurrentYPos() - this.Type[ShotType].ProjectileImage.PixelHeight / 2;
					int bottom = top + this.Type[ShotType].ProjectileImage.PixelHeight;
					if (current.LastYPos() < current.CurrentYPos())
					{
						top = current.LastYPos() - this.Type[ShotType].ProjectileImage.PixelHeight / 2;
						if (top < 0)
						{
							top = 0;
						}
					}
					else
					{
						if (current.LastYPos() > current.CurrentYPos())
						{
							bottom = current.LastYPos() + this.Type[ShotType].ProjectileImage.PixelHeight / 2;
						}
					}
					if (current.LastXPos() > current.CurrentXPos())
					{
						right = current.LastXPos() + this.Type[ShotType].ProjectileImage.PixelWidth / 2;
					}
					else
					{
						if (current.LastXPos() < current.CurrentXPos())
						{
							left = current.LastXPos() - this.Type[ShotType].ProjectileImage.PixelWidth / 2;
							if (left < 0)
							{
								left = 0;
							}
						}
					}
					if (current.ShotFirer() == ConstantValues.ALIEN_SHOT)
					{
						if (g_pPlayerShip.DetectProjectileCollision(left, right, top, bottom, current.ShotType()))
						{
							if (current.ShotType() == ConstantValues.POINTS_BONUS)
							{
								score += 250;
							}
							else
							{
								if (current.ShotType() == ConstantValues.SMART_BOMB_BONUS)
								{
									g_pConvoy.DestroyThisLevelsConvoy();
								}
							}
							// Unlinks the caught shot while p stays put, matching the removal
							// pattern of UpdateProjectiles.
							current.HideImagePermanently();
							current = current.next;
							p.next = current;
						}
						else
						{
							p = current;
							current = current.next;
						}
					}
					else
					{
						if (current.ShotFirer() == ConstantValues.PLAYER_SHOT)
						{
							if (current.LastYPos() > current.CurrentYPos())
							{
								hitScore = g_pConvoy.DetectCollisionLowest(left, right, top, bottom);
							}
							else
							{
								if (current.LastXPos() > current.CurrentXPos())
								{
									hitScore = g_pConvoy.DetectFirstCollisionGoingLeft(left, right, top, bottom);
								}
								else
								{
									if (current.LastXPos() < current.CurrentXPos())
									{
										hitScore = g_pConvoy.DetectFirstCollisionGoingRight(left, right, top, bottom);
									}
									else
									{
										hitScore = g_pConvoy.DetectCollision(left, right, top, bottom);
									}
								}
							}
							if (hitScore >= 0)
							{
								current.HideImagePermanently();
								current = current.next;
								p.next = current;
								score += hitScore;
							}
							else
							{
								p = current;
								current = current.next;
							}
						}
					}
				}
			}
			return score;
		}
		/// <summary>
		/// Removes every image from the layer and leaves the list empty.
		/// </summary>
		public void DeleteAllLiveProjectiles()
		{
			while (this.LiveProjectiles != null)
			{
				this.LiveProjectiles.HideImagePermanently();
				this.LiveProjectiles = this.LiveProjectiles.next;
			}
		}
		/// <summary>
		/// Fixed data shared by every shot of one type; LiveProjectile copies TypeNumber and Speed
		/// into its packed fields when built.
		/// </summary>
		public class ProjectileType
		{
			public short TypeNumber;

			public short Strength;

			public int Speed;

			public BitmapImage ProjectileImage = null;
		}

		/// <summary>
		/// One shot on screen, holding its image and its link to the next node. Pairs of 16-bit
		/// values are packed into ints: last X and Y in LastXY, direction and speed in
		/// DirectionAndSpeed, firer code and type in ShotIDAndType.
		/// </summary>
		public class LiveProjectile
		{
			private const int PROJECTILE_WIDTH = 10;

			private const int PROJECTILE_HEIGHT = 16;

			private const int HALF_PROJECTILE_HEIGHT = 8;

			private const int SCREEN_WIDTH = 360;

			private const int SCREEN_HEIGHT = 480;

			/// <summary>
			/// Direction codes stored in the high half of DirectionAndSpeed and read by
			/// UpdatePosition; a code with no case there, such as FIRE, leaves the shot where it
			/// is.
			/// </summary>
			private const int NOT_MOVING = 0;

			private const int LEFT = 1;

			private const int RIGHT = 2;

			private const int UP = 3;

			private const int DOWN = 4;

			private const int FIRE = 5;

			private const int UPANDLEFT = 6;

			private const int UPANDRIGHT = 7;

			/// <summary>
			/// The low-half masks pick the Y, speed and type halves; the high-half masks pick the
			/// last X and direction halves.
			/// </summary>
			private const uint LAST_Y_BITS = 65535u;

			private const uint LAST_X_BITS = 4294901760u;

			private const uint SPEED_BITS = 65535u;

			private const uint DIRECTION_BITS = 4294901760u;

			private const uint TYPE_BITS = 65535u;

			private short CurrentX;

			private short CurrentY;

			private int LastXY;

			private int DirectionAndSpeed;

			private int ShotIDAndType;

			/// <summary>
			/// Time carried between updates that was too short to earn another whole pixel.
			/// </summary>
			private int MoveTimer;

			private Image ProjectileImage;

			private Canvas Layer;

			public LiveProjectile next = null;

			public LiveProjectile(Canvas layer, ProjectileType TypeDescription, short NewDirection, short XPos, short YPos, short ShotIDType)
			{
				this.Layer = layer;
				this.ShotIDAndType = 0;
				this.CurrentX = 0;
				this.CurrentY = 0;
				this.DirectionAndSpeed = 263144;
				this.MoveTimer = 0;
				this.CurrentX = XPos;
				this.CurrentY = YPos;
				// For example, XPos 120 and YPos 300 give (120 << 16) + 300 = 7864620, which
				// LastXPos and LastYPos read back as 120 and 300.
				this.LastXY = (XPos << 16) + YPos;
				this.DirectionAndSpeed = (NewDirection << 16) + TypeDescription.Speed;
				this.ShotIDAndType = (ShotIDType << 16) + TypeDescription.TypeNumber;
				// Each shot owns its own Image on the layer; HideImagePermanently removes it
				// again.
				this.ProjectileImage = new Image();
				this.ProjectileImage.Source = TypeDescription.ProjectileImage;
				layer.Children.Add(this.ProjectileImage);
				Res.SetPos(this.ProjectileImage, XPos, YPos);
				this.ProjectileImage.Visibility = Visibility.Visible;
				this.next = null;
			}
			~LiveProjectile()
			{
			}
			/// <summary>
			/// Takes the top-left corner of the image, not the projectile's centre.
			/// </summary>
			public void UpdateImage(short XPos, short YPos)
			{
				Res.SetPos(this.ProjectileImage, XPos, YPos);
			}
			/// <summary>
			/// Unlike HideImagePermanently, this collapses the image but keeps it on the layer.
			/// </summary>
			public void HideImage()
			{
				this.ProjectileImage.Visibility = Visibility.Collapsed;
			}
			public void HideImagePermanently()
			{
				this.ProjectileImage.Visibility = Visibility.Collapsed;
				this.Layer.Children.Remove(this.ProjectileImage);
			}
			/// <summary>
			/// Non-alien shots count as gone once Y is below 12 or above ScreenHeight - 12.
			/// Alien-fired shots, bonuses included, only when Y passes ScreenHeight - 3, so with a
			/// height of 480 a player shot goes at Y 469 but an alien shot only at Y 478. Any shot
			/// also goes when X is below 4 or above ScreenWidth - 4.
			/// </summary>
			public bool HasLeftScreen(int ScreenWidth, int ScreenHeight)
			{
				if (this.CurrentY < 12 || this.CurrentY > ScreenHeight - 12)
				{
					if (this.ShotFirer() == ConstantValues.ALIEN_SHOT)
					{
						if (this.CurrentY > ScreenHeight - 3)
						{
							return true;
						}
					}
					else
					{
						return true;
					}
				}
				return this.CurrentX < 4 || this.CurrentX > ScreenWidth - 4;
			}
			public short ShotType()
			{
				return (short)(this.ShotIDAndType & TYPE_BITS);
			}
			public short CurrentXPos()
			{
				return this.CurrentX;
			}
			public short CurrentYPos()
			{
				return this.CurrentY;
			}
			public short LastXPos()
			{
				return (short)((this.LastXY & LAST_X_BITS) >> 16);
			}
			public short LastYPos()
			{
				return (short)(this.LastXY & LAST_Y_BITS);
			}
			/// <summary>
			/// Steps the same number of pixels along each axis toward the target, so the missile
			/// travels diagonally until one axis lines up. It can overshoot: from X 100 toward 104
			/// with 5 pixels moved it reaches 105, then turns back on the next call.
			/// </summary>
			public bool UpdateHomingMissile(long TimeSinceLastUpdate, int TargetX, int TargetY)
			{
				if ((this.ShotIDAndType & TYPE_BITS) == ConstantValues.HOMING_MISSILE)
				{
					// Saving the old position here lets CheckForCollisions see the missile's
					// motion.
					this.LastXY = (this.CurrentX << 16) + this.CurrentY;
					short PixelsMoved = 0;
					this.MoveTimer += (int)TimeSinceLastUpdate;
					while (this.MoveTimer > 1000L / (this.DirectionAndSpeed & SPEED_BITS))
					{
						this.MoveTimer -= (int)(1000L / (this.DirectionAndSpeed & SPEED_BITS));
						PixelsMoved += 1;
					}
					if (this.CurrentX < TargetX)
					{
						this.CurrentX += PixelsMoved;
					}
					else
					{
						if (this.CurrentX > TargetX)
						{
							this.CurrentX -= PixelsMoved;
						}
					}
					if (this.CurrentY < TargetY)
					{
						this.CurrentY += PixelsMoved;
					}
					else
					{
						if (this.CurrentY > TargetY)
						{
							this.CurrentY -= PixelsMoved;
						}
					}
				}
				return true;
			}
			/// <summary>
			/// Advances every type except homing missiles by the pixels its speed earns, then moves
			/// the image through UpdatePosition.
			/// </summary>
			public bool Update(long TimeSinceLastUpdate)
			{
				if ((this.ShotIDAndType & TYPE_BITS) != ConstantValues.HOMING_MISSILE)
				{
					short PixelsMoved = 0;
					this.LastXY = (this.CurrentX << 16) + this.CurrentY;
					this.MoveTimer += (int)TimeSinceLastUpdate;
					// Each pixel costs 1000 / Speed units of time, with integer division. At speed
					// 60 the cost is 16, so 33 units give 2 pixels and carry 1 into the next
					// update. At speed 600 the cost is 1, so 16 units give 15 pixels and carry 1.
					while (this.MoveTimer > 1000L / (this.DirectionAndSpeed & SPEED_BITS))
					{
						this.MoveTimer -= (int)(1000L / (this.DirectionAndSpeed & SPEED_BITS));
						PixelsMoved += 1;
					}
					this.UpdatePosition(PixelsMoved);
				}
				return true;
			}
			/// <summary>
			/// Diagonal directions subtract the full pixel count on both axes.
			/// </summary>
			public bool UpdatePosition(short PixelsMoved)
			{
				switch (this.DirectionAndSpeed >> 16)
				{
				case NOT_MOVING:
					break;
				case LEFT:
					this.CurrentX -= PixelsMoved;
					break;
				case RIGHT:
					this.CurrentX += PixelsMoved;
					break;
				case UP:
					this.CurrentY -= PixelsMoved;
					// The clamp at 8 is below the 12-pixel margin of HasLeftScreen, so a non-alien
					// shot that reaches the top is removed on the same update.
					if (this.CurrentY < 8)
					{
						this.CurrentY = 8;
					}
					break;
				case DOWN:
					this.CurrentY += PixelsMoved;
					break;
				case UPANDLEFT:
					this.CurrentY -= PixelsMoved;
					this.CurrentX -= PixelsMoved;
					break;
				case UPANDRIGHT:
					this.CurrentY -= PixelsMoved;
					this.CurrentX += PixelsMoved;
					break;
				}
				// Places the image at the raw position; DrawProjectiles later offsets it by half
				// the bitmap size.
				this.UpdateImage(this.CurrentX, this.CurrentY);
				return true;
			}
			/// <summary>
			/// Reads the firer code from the high half of ShotIDAndType.
			/// </summary>
			public short ShotFirer()
			{
				return (short)(this.ShotIDAndType >> 16);
			}
		}
	}
}
