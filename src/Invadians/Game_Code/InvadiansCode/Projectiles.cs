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
		protected Canvas Layer;

		private int ScreenWidth;

		private int ScreenHeight;

		/// <summary>
		/// One entry per shot type, indexed by the type number stored in each live projectile. The
		/// indexes 0 to 18 must match the literal type numbers tested in this class.
		/// </summary>
		private Projectiles.ProjectileType[] Type = new Projectiles.ProjectileType[19];

		private BitmapImage BasicProjectileImage = null;

		private BitmapImage AlienProjectileImage = null;

		private BitmapImage HomingMissileImage = null;

		private BitmapImage[] BonusImage = new BitmapImage[10];

		private bool SurfaceReady = false;

		private Projectiles.LiveProjectile LiveProjectiles = null;

		public Projectiles(Canvas layer, int ScreenWidth, int ScreenHeight)
		{
			this.Layer = layer;
			this.SurfaceReady = false;
			this.ScreenWidth = ScreenWidth;
			this.ScreenHeight = ScreenHeight;
			try
			{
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
				// Table entries are filled only after every image loads. If loading throws, the
				// entries stay null and AddProjectile would fail on them.
				for (int i = 0; i <= 18; i++)
				{
					this.Type[i] = new Projectiles.ProjectileType();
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
				// Types 9 to 18 are falling bonus pickups, one per bonus image, in the same order
				// as BonusImage.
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
				this.BasicProjectileImage = null;
				this.HomingMissileImage = null;
				this.BonusImage = null;
				this.SurfaceReady = false;
			}
		}
		/// <summary>
		/// Appends to the tail so projectiles are updated in firing order. ShotType must be between
		/// 0 and 18.
		/// </summary>
		public void AddProjectile(short StartX, short StartY, short Direction, short ShotType, short ShotIDType)
		{
			Projectiles.LiveProjectile p = null;
			Projectiles.LiveProjectile liveProjectile = null;
			p = new Projectiles.LiveProjectile(this.Layer, this.Type[(int)ShotType], Direction, StartX, StartY, ShotIDType);
			if (this.LiveProjectiles == null)
			{
				this.LiveProjectiles = p;
			}
			else
			{
				liveProjectile = this.LiveProjectiles;
				while (liveProjectile.next != null)
				{
					liveProjectile = liveProjectile.next;
				}
				liveProjectile.next = p;
			}
		}
		public void MoveHomingMissiles(long TimeSinceLastUpdate, Convoy convoy)
		{
			if (this.LiveProjectiles != null)
			{
				for (Projectiles.LiveProjectile p = this.LiveProjectiles; p != null; p = p.next)
				{
					if ((int)p.ShotType() == 6)
					{
						// ClosestActiveAlien returns its result packed the same way, with X in the
						// high 16 bits and Y in the low 16 bits, and it is split apart here.
						int closest = convoy.ClosestActiveAlien((int)p.CurrentXPos(), (int)p.CurrentYPos());
						int TargetX = closest >> 16;
						int TargetY = closest & 65535;
						p.UpdateHomingMissile(TimeSinceLastUpdate, TargetX, TargetY);
					}
				}
			}
		}
		public void UpdateProjectiles(long TimeSinceLastUpdate)
		{
			// Head nodes are handled in their own loop because removing the head means reassigning
			// LiveProjectiles rather than a predecessor's next. The loop stops at the first head
			// that survives.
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
					// Type 7 splits once it climbs above the threshold. It is replaced by three
					// type-0 shots fired from its position in directions 3, 6 and 7, which are up,
					// up-left and up-right. The switch skips every other direction.
					if ((int)this.LiveProjectiles.ShotType() == 7)
					{
						// The head node splits at Y below 100, as later nodes do.
						if (this.LiveProjectiles.CurrentYPos() < 100)
						{
							int xPos = (int)this.LiveProjectiles.CurrentXPos();
							int yPos = (int)this.LiveProjectiles.CurrentYPos();
							this.LiveProjectiles.HideImagePermanently();
							this.LiveProjectiles = this.LiveProjectiles.next;
							Projectiles.LiveProjectile liveProjectile = null;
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
								// Child shots are appended to the tail, so the loop below still
								// reaches them and moves them in this same call.
								liveProjectile = new Projectiles.LiveProjectile(this.Layer, this.Type[0], (short)i, (short)xPos, (short)yPos, 0);
								if (this.LiveProjectiles == null)
								{
									this.LiveProjectiles = liveProjectile;
								}
								else
								{
									Projectiles.LiveProjectile liveProjectiles = this.LiveProjectiles;
									while (liveProjectiles.next != null)
									{
										liveProjectiles = liveProjectiles.next;
									}
									liveProjectiles.next = liveProjectile;
								}
							}
							continue;
						}
					}
					// Only a surviving head ends the loop; removed heads keep it going.
					break;
				}
			}
			if (this.LiveProjectiles != null)
			{
				Projectiles.LiveProjectile liveProjectiles2 = this.LiveProjectiles.next;
				Projectiles.LiveProjectile p = this.LiveProjectiles;
				// p always trails liveProjectiles2 by one node, so unlinking a node only needs
				// p.next to be rewired.
				while (liveProjectiles2 != null)
				{
					liveProjectiles2.Update(TimeSinceLastUpdate);
					if (liveProjectiles2.HasLeftScreen(this.ScreenWidth, this.ScreenHeight))
					{
						liveProjectiles2.HideImagePermanently();
						liveProjectiles2 = liveProjectiles2.next;
						p.next = liveProjectiles2;
					}
					else
					{
						if ((int)liveProjectiles2.ShotType() == 7)
						{
							if (liveProjectiles2.CurrentYPos() < 100)
							{
								int xPos = (int)liveProjectiles2.CurrentXPos();
								int yPos = (int)liveProjectiles2.CurrentYPos();
								liveProjectiles2.HideImagePermanently();
								liveProjectiles2 = liveProjectiles2.next;
								p.next = liveProjectiles2;
								Projectiles.LiveProjectile liveProjectile2 = null;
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
									liveProjectile2 = new Projectiles.LiveProjectile(this.Layer, this.Type[0], (short)i, (short)xPos, (short)yPos, 0);
									if (this.LiveProjectiles == null)
									{
										this.LiveProjectiles = liveProjectile2;
									}
									else
									{
										// Reuses liveProjectiles2 to walk to the tail; it is set
										// back to the node after the split one below.
										liveProjectiles2 = this.LiveProjectiles;
										while (liveProjectiles2.next != null)
										{
											liveProjectiles2 = liveProjectiles2.next;
										}
										liveProjectiles2.next = liveProjectile2;
									}
								}
								// Goes on from the node that followed the split one, which p
								// still precedes.
								liveProjectiles2 = p.next;
								continue;
							}
						}
						p = liveProjectiles2;
						liveProjectiles2 = liveProjectiles2.next;
					}
				}
			}
		}
		public bool DrawProjectiles()
		{
			// Drawing is skipped when the bitmaps failed to load in the constructor.
			if (!this.SurfaceReady)
			{
				return false;
			}
			for (Projectiles.LiveProjectile p = this.LiveProjectiles; p != null; p = p.next)
			{
				int ShotType = (int)p.ShotType();
				// Positions are centres, so the image is offset by half its size to draw centred
				// on the shot.
				p.UpdateImage((short)((int)p.CurrentXPos() - this.Type[ShotType].ProjectileImage.PixelWidth / 2), (short)((int)p.CurrentYPos() - this.Type[ShotType].ProjectileImage.PixelHeight / 2));
			}
			return true;
		}

		/// <summary>
		/// Returns the points earned this frame. Shots that hit are removed from the list, while
		/// shots that miss stay.
		/// </summary>
		public int CheckForCollisions(PlayerShip g_pPlayerShip, Convoy g_pConvoy)
		{
			int hitScore = 0;
			int score = 0;
			while (this.LiveProjectiles != null)
			{
				int ShotType = (int)this.LiveProjectiles.ShotType();
				int left = (int)this.LiveProjectiles.CurrentXPos() - this.Type[ShotType].ProjectileImage.PixelWidth / 2;
				int right = left + this.Type[ShotType].ProjectileImage.PixelWidth;
				int top = (int)this.LiveProjectiles.CurrentYPos() - this.Type[ShotType].ProjectileImage.PixelHeight / 2;
				int bottom = top + this.Type[ShotType].ProjectileImage.PixelHeight;
				// Stretches the hit box back to the previous position along the direction of
				// travel. A fast shot that moves several pixels per tick then cannot pass through
				// a target between frames.
				if ((int)this.LiveProjectiles.LastYPos() < (int)this.LiveProjectiles.CurrentYPos())
				{
					// Top and left are clamped at zero so the swept box never starts off screen.
					top = (int)this.LiveProjectiles.LastYPos() - this.Type[ShotType].ProjectileImage.PixelHeight / 2;
					if (top < 0)
					{
						top = 0;
					}
				}
				else
				{
					if ((int)this.LiveProjectiles.LastYPos() > (int)this.LiveProjectiles.CurrentYPos())
					{
						bottom = (int)this.LiveProjectiles.LastYPos() + this.Type[ShotType].ProjectileImage.PixelHeight / 2;
					}
				}
				if ((int)this.LiveProjectiles.LastXPos() > (int)this.LiveProjectiles.CurrentXPos())
				{
					right = (int)this.LiveProjectiles.LastXPos() + this.Type[ShotType].ProjectileImage.PixelWidth / 2;
				}
				else
				{
					if ((int)this.LiveProjectiles.LastXPos() < (int)this.LiveProjectiles.CurrentXPos())
					{
						left = (int)this.LiveProjectiles.LastXPos() - this.Type[ShotType].ProjectileImage.PixelWidth / 2;
						if (left < 0)
						{
							left = 0;
						}
					}
				}
				// Shots from firer 1 are checked against the player ship. Type 11 is worth 250
				// points and type 16 destroys the whole current convoy.
				if ((int)this.LiveProjectiles.ShotFirer() == 1)
				{
					if (!g_pPlayerShip.DetectProjectileCollision(left, right, top, bottom, (int)this.LiveProjectiles.ShotType()))
					{
						break;
					}
					if ((int)this.LiveProjectiles.ShotType() == 11)
					{
						score += 250;
					}
					else
					{
						if ((int)this.LiveProjectiles.ShotType() == 16)
						{
							g_pConvoy.DestroyThisLevelsConvoy();
						}
					}
					this.LiveProjectiles.HideImagePermanently();
					this.LiveProjectiles = this.LiveProjectiles.next;
				}
				else
				{
					if ((int)this.LiveProjectiles.ShotFirer() == 0)
					{
						// The convoy test is chosen by direction of travel, so a shot hits the
						// first alien in its path. Upward shots use DetectCollisionLowest,
						// sideways shots use the left or right variants, and stationary ones use
						// the plain test.
						if ((int)this.LiveProjectiles.LastYPos() > (int)this.LiveProjectiles.CurrentYPos())
						{
							hitScore = g_pConvoy.DetectCollisionLowest(left, right, top, bottom);
						}
						else
						{
							if ((int)this.LiveProjectiles.LastXPos() > (int)this.LiveProjectiles.CurrentXPos())
							{
								hitScore = g_pConvoy.DetectFirstCollisionGoingLeft(left, right, top, bottom);
							}
							else
							{
								if ((int)this.LiveProjectiles.LastXPos() < (int)this.LiveProjectiles.CurrentXPos())
								{
									hitScore = g_pConvoy.DetectFirstCollisionGoingRight(left, right, top, bottom);
								}
								else
								{
									hitScore = g_pConvoy.DetectCollision(left, right, top, bottom);
								}
							}
						}
						// A negative hitScore means nothing was hit, so the shot stays. Zero or
						// more means a hit worth that many points.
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
			// Same sweep as above for the nodes after the head, keeping p as the predecessor.
			if (this.LiveProjectiles != null)
			{
				Projectiles.LiveProjectile liveProjectiles = this.LiveProjectiles.next;
				Projectiles.LiveProjectile p = this.LiveProjectiles;
				while (liveProjectiles != null)
				{
					int ShotType = (int)liveProjectiles.ShotType();
					int left = (int)liveProjectiles.CurrentXPos() - this.Type[ShotType].ProjectileImage.PixelWidth / 2;
					int right = left + this.Type[ShotType].ProjectileImage.PixelWidth;
					int top = (int)liveProjectiles.CurrentYPos() - this.Type[ShotType].ProjectileImage.PixelHeight / 2;
					int bottom = top + this.Type[ShotType].ProjectileImage.PixelHeight;
					if ((int)liveProjectiles.LastYPos() < (int)liveProjectiles.CurrentYPos())
					{
						top = (int)liveProjectiles.LastYPos() - this.Type[ShotType].ProjectileImage.PixelHeight / 2;
						if (top < 0)
						{
							top = 0;
						}
					}
					else
					{
						if ((int)liveProjectiles.LastYPos() > (int)liveProjectiles.CurrentYPos())
						{
							bottom = (int)liveProjectiles.LastYPos() + this.Type[ShotType].ProjectileImage.PixelHeight / 2;
						}
					}
					if ((int)liveProjectiles.LastXPos() > (int)liveProjectiles.CurrentXPos())
					{
						right = (int)liveProjectiles.LastXPos() + this.Type[ShotType].ProjectileImage.PixelWidth / 2;
					}
					else
					{
						if ((int)liveProjectiles.LastXPos() < (int)liveProjectiles.CurrentXPos())
						{
							left = (int)liveProjectiles.LastXPos() - this.Type[ShotType].ProjectileImage.PixelWidth / 2;
							if (left < 0)
							{
								left = 0;
							}
						}
					}
					if ((int)liveProjectiles.ShotFirer() == 1)
					{
						if (g_pPlayerShip.DetectProjectileCollision(left, right, top, bottom, (int)liveProjectiles.ShotType()))
						{
							if ((int)liveProjectiles.ShotType() == 11)
							{
								score += 250;
							}
							else
							{
								if ((int)liveProjectiles.ShotType() == 16)
								{
									g_pConvoy.DestroyThisLevelsConvoy();
								}
							}
							liveProjectiles.HideImagePermanently();
							liveProjectiles = liveProjectiles.next;
							p.next = liveProjectiles;
						}
						else
						{
							p = liveProjectiles;
							liveProjectiles = liveProjectiles.next;
						}
					}
					else
					{
						if ((int)liveProjectiles.ShotFirer() == 0)
						{
							if ((int)liveProjectiles.LastYPos() > (int)liveProjectiles.CurrentYPos())
							{
								hitScore = g_pConvoy.DetectCollisionLowest(left, right, top, bottom);
							}
							else
							{
								if ((int)liveProjectiles.LastXPos() > (int)liveProjectiles.CurrentXPos())
								{
									hitScore = g_pConvoy.DetectFirstCollisionGoingLeft(left, right, top, bottom);
								}
								else
								{
									if ((int)liveProjectiles.LastXPos() < (int)liveProjectiles.CurrentXPos())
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
								liveProjectiles.HideImagePermanently();
								liveProjectiles = liveProjectiles.next;
								p.next = liveProjectiles;
								score += hitScore;
							}
							else
							{
								p = liveProjectiles;
								liveProjectiles = liveProjectiles.next;
							}
						}
					}
				}
			}
			return score;
		}
		/// <summary>
		/// Clears every projectile, removing each image from the layer on the way.
		/// </summary>
		public void DeleteAllLiveProjectiles()
		{
			while (this.LiveProjectiles != null)
			{
				this.LiveProjectiles.HideImagePermanently();
				this.LiveProjectiles = this.LiveProjectiles.next;
			}
		}
		public class ProjectileType
		{
			public short TypeNumber;

			public short Strength;

			public int Speed;

			public BitmapImage ProjectileImage = null;
		}

		public class LiveProjectile
		{
			private const int PROJECTILE_WIDTH = 10;

			private const int PROJECTILE_HEIGHT = 16;

			private const int HALF_PROJECTILE_HEIGHT = 8;

			private const int SCREEN_WIDTH = 360;

			private const int SCREEN_HEIGHT = 480;

			private const int NOT_MOVING = 0;

			private const int LEFT = 1;

			private const int RIGHT = 2;

			private const int UP = 3;

			private const int DOWN = 4;

			private const int FIRE = 5;

			private const int UPANDLEFT = 6;

			private const int UPANDRIGHT = 7;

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

			private int MoveTimer;

			private Image ProjectileImage;

			private Canvas Layer;

			public Projectiles.LiveProjectile next = null;

			public LiveProjectile(Canvas layer, Projectiles.ProjectileType TypeDescription, short NewDirection, short XPos, short YPos, short ShotIDType)
			{
				this.Layer = layer;
				this.ShotIDAndType = 0;
				this.CurrentX = 0;
				this.CurrentY = 0;
				this.DirectionAndSpeed = 263144;
				this.MoveTimer = 0;
				this.CurrentX = XPos;
				this.CurrentY = YPos;
				// Packs the previous position as X in the high 16 bits and Y in the low 16 bits.
				// LastXPos and LastYPos unpack it, so both coordinates must fit in 16 bits.
				this.LastXY = ((int)XPos << 16) + (int)YPos;
				// High 16 bits hold the direction code read by UpdatePosition and low 16 bits the
				// speed in pixels per second. Speed must be at least 1 or the 1000/speed divisor
				// in Update is zero.
				this.DirectionAndSpeed = ((int)NewDirection << 16) + TypeDescription.Speed;
				// High 16 bits hold the firer id read by ShotFirer, where 0 is a shot tested
				// against the convoy and 1 is one tested against the player ship. Low 16 bits hold
				// the type index into the Type table.
				this.ShotIDAndType = ((int)ShotIDType << 16) + (int)TypeDescription.TypeNumber;
				this.ProjectileImage = new Image();
				this.ProjectileImage.Source = TypeDescription.ProjectileImage;
				layer.Children.Add(this.ProjectileImage);
				Res.SetPos(this.ProjectileImage, (int)XPos, (int)YPos);
				this.ProjectileImage.Visibility = Visibility.Visible;
				this.next = null;
			}
			~LiveProjectile()
			{
			}
			public void UpdateImage(short XPos, short YPos)
			{
				Res.SetPos(this.ProjectileImage, (int)XPos, (int)YPos);
			}
			public void HideImage()
			{
				this.ProjectileImage.Visibility = Visibility.Collapsed;
			}
			/// <summary>
			/// Removes the image from the canvas as well as hiding it. Callers must unlink the node
			/// straight after, because the node keeps no other cleanup state.
			/// </summary>
			public void HideImagePermanently()
			{
				this.ProjectileImage.Visibility = Visibility.Collapsed;
				this.Layer.Children.Remove(this.ProjectileImage);
			}
			/// <summary>
			/// Off-screen shots are dropped. Shots from firer 1 may pass the top band and are
			/// dropped only within 3 pixels of the bottom, while all other shots are dropped within
			/// 12 pixels of either edge. Any shot within 4 pixels of the left or right edge is
			/// dropped.
			/// </summary>
			public bool HasLeftScreen(int ScreenWidth, int ScreenHeight)
			{
				if ((int)this.CurrentY < 12 || (int)this.CurrentY > ScreenHeight - 12)
				{
					if ((int)this.ShotFirer() == 1)
					{
						if ((int)this.CurrentY > ScreenHeight - 3)
						{
							return true;
						}
					}
					else
					{
						return true;
					}
				}
				return (int)this.CurrentX < 4 || (int)this.CurrentX > ScreenWidth - 4;
			}
			public short ShotType()
			{
				return (short)((long)this.ShotIDAndType & 65535L);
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
				return (short)(((long)this.LastXY & 4294901760L) >> 16);
			}
			public short LastYPos()
			{
				return (short)((long)this.LastXY & 65535L);
			}
			/// <summary>
			/// The step count is the same on both axes, so the missile moves diagonally until one
			/// axis matches the target and then straight. Update skips type 6, so this is the only
			/// movement a homing missile gets.
			/// </summary>
			public bool UpdateHomingMissile(long TimeSinceLastUpdate, int TargetX, int TargetY)
			{
				if (((long)this.ShotIDAndType & 65535L) == 6L)
				{
					this.LastXY = ((int)this.CurrentX << 16) + (int)this.CurrentY;
					short PixelsMoved = 0;
					this.MoveTimer += (int)TimeSinceLastUpdate;
					// Each pixel costs 1000/speed milliseconds of accumulated time and the
					// remainder carries over to the next call. For example, speed 600 gives 1 ms
					// per pixel, so a 17 ms tick moves 16 pixels and keeps 1 ms.
					while ((long)this.MoveTimer > 1000L / ((long)this.DirectionAndSpeed & 65535L))
					{
						this.MoveTimer -= (int)(1000L / ((long)this.DirectionAndSpeed & 65535L));
						PixelsMoved += 1;
					}
					if ((int)this.CurrentX < TargetX)
					{
						this.CurrentX += PixelsMoved;
					}
					else
					{
						if ((int)this.CurrentX > TargetX)
						{
							this.CurrentX -= PixelsMoved;
						}
					}
					if ((int)this.CurrentY < TargetY)
					{
						this.CurrentY += PixelsMoved;
					}
					else
					{
						if ((int)this.CurrentY > TargetY)
						{
							this.CurrentY -= PixelsMoved;
						}
					}
				}
				return true;
			}
			public bool Update(long TimeSinceLastUpdate)
			{
				if (((long)this.ShotIDAndType & 65535L) != 6L)
				{
					short PixelsMoved = 0;
					this.LastXY = ((int)this.CurrentX << 16) + (int)this.CurrentY;
					this.MoveTimer += (int)TimeSinceLastUpdate;
					while ((long)this.MoveTimer > 1000L / ((long)this.DirectionAndSpeed & 65535L))
					{
						this.MoveTimer -= (int)(1000L / ((long)this.DirectionAndSpeed & 65535L));
						PixelsMoved += 1;
					}
					this.UpdatePosition(PixelsMoved);
				}
				return true;
			}
			public bool UpdatePosition(short PixelsMoved)
			{
				switch ((int)((long)this.DirectionAndSpeed >> 16))
				{
				case 0:
					break;
				case 1:
					this.CurrentX -= PixelsMoved;
					break;
				case 2:
					this.CurrentX += PixelsMoved;
					break;
				case 3:
					this.CurrentY -= PixelsMoved;
					// Upward movement is clamped at Y 8. The vertical test in HasLeftScreen uses
					// 12, so a shot from any firer other than 1 is dropped there. A firer-1 shot
					// is removed only by the sideways test at X or the bottom test.
					if ((int)this.CurrentY < 8)
					{
						this.CurrentY = 8;
					}
					break;
				case 4:
					this.CurrentY += PixelsMoved;
					break;
				case 6:
					this.CurrentY -= PixelsMoved;
					this.CurrentX -= PixelsMoved;
					break;
				case 7:
					this.CurrentY -= PixelsMoved;
					this.CurrentX += PixelsMoved;
					break;
				}
				this.UpdateImage(this.CurrentX, this.CurrentY);
				return true;
			}
			public short ShotFirer()
			{
				return (short)((long)this.ShotIDAndType >> 16);
			}
		}
	}
}
