using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Collections.Generic;

namespace MELTAREX.MELTAREX_Engine
{
    /// <summary>
    /// Animated sprite with per-axis motion, tile-map and sprite-to-sprite collision, drawn as an
    /// Image on a Canvas.
    /// </summary>
    public partial class Sprite : EZUI
    {
        public Point Position;
        public Point Velocity;
        private Point _targetVelocity;
        private Point _lerpAccel;
        public Point Acceleration;
        public Point Drag;
        public Size Dimensions;

        public bool Visible;
        public bool Finished;
        public bool OnGround;
        public bool Clip;

        public String Type;

        private Point _intPos;
        private Point _initialPos;

        private BitmapImage[] _frames;
        private List<String> _animNames;
        private List<uint[]> _animations;
        private List<float> _delays;
        private int _curAnim;
        private uint _numAnims;
        private int _curFrame;
        private float _curElapsed;

        private Image _renderFrame;
        private ScaleTransform _scale;
        private int _flipOffset;
        private Point _offsets;
        /// <summary>
        /// Inset used when testing against tiles so edges just touching a wall or floor do not
        /// count as a hit.
        /// </summary>
        private uint _bias;
        private int _facing;
        /// <summary>
        /// Set on the other sprite when a collision is handled, so that sprite skips its own
        /// collision checks for the rest of its update.
        /// </summary>
        private bool _hit;

        protected Canvas _layer;
        private Tilemap _level;
        private List<Sprite> _objects;

        public Sprite()
        {
            Position = new Point( 0, 0 );
            Velocity = new Point( 0, 0 );
            Dimensions = new Size( 8, 8 );

            Visible = true;
            Finished = false;
            OnGround = false;
            Gravity = DefaultGravity;

            Alive = true;
            Clip = true;

            Grounded = false;
            KeepOnScreen = false;
            DontWrap = false;
            Width = 0;
            Height = 0;
            XVelocity = 0;
            YVelocity = 0;
            Object = null;

            Acceleration = new Point( 0, 0 );
            Drag = new Point( 0.95, 0.95 );
            _targetVelocity = new Point( 0, 0 );
            _lerpAccel = new Point( 0, 0 );

            _intPos = new Point( 0, 0 );

            _frames = null;
            _animNames = new List<String>();
            _animations = new List<uint[]>();
            _delays = new List<float>();

            _curAnim = 0;
            _numAnims = 0;
            _curFrame = 0;
            _curElapsed = 0;

            _renderFrame = null;
            _scale = new ScaleTransform();

            _flipOffset = 0;
            _offsets = new Point( 0, 0 );
            _bias = 3;

            _level = null;
            _objects = null;
            _layer = null;
        }
        /// <summary>
        /// Loads one bitmap per resource path; an Image is added to the canvas only when the first
        /// frame loads, and SetFacing and the update methods need that Image.
        /// </summary>
        public void Init( string[] resources, Size size, Point offset, Canvas canvas )
        {
            Dimensions.Width = size.Width;
            Dimensions.Height = size.Height;
            // Bias is (width + height) / 16, e.g. a 32x32 sprite gets 4 pixels and an 8x8 sprite
            // gets 1.
            _bias = ( uint )( Dimensions.Width + Dimensions.Height ) / 16;

            _offsets = offset;

            _layer = canvas;

            if ( resources.Length > 0 )
            {
                _frames = new BitmapImage[resources.Length];
                for ( uint i = 0; i < _frames.Length; ++i )
                    _frames[i] = Res.LoadBitmap( resources[i] );

                if ( _frames[0] != null )
                {
                    _renderFrame = new Image();
                    _renderFrame.Source = _frames[0];
                    _layer.Children.Add( _renderFrame );
                    SetFacing( 1 );
                }
            }
        }
        /// <summary>
        /// Position is floored so a Reset puts the sprite back on whole pixels.
        /// </summary>
        public virtual void SetInitialPosition( Point position )
        {
            position.X = Math.Floor( position.X );
            position.Y = Math.Floor( position.Y );

            _initialPos = position;
            Position = _initialPos;
        }

        public void AddAnimation( string name, uint[] animation, uint delayInMS )
        {
            _animNames.Add( name );
            ++_numAnims;
            _animations.Add( animation );
            // Delay is kept in seconds to match Game.Elapsed; 100 ms becomes 0.1.
            _delays.Add( ( float )delayInMS / 1000f );
        }
        /// <summary>
        /// An unknown name falls back to animation 0; the frame restarts only when the animation
        /// changes or the last one has finished.
        /// </summary>
        public void Animate( string name )
        {
            if ( !Alive ) return;

            int oldAnim = _curAnim;
            int newAnim = _animNames.IndexOf( name );

            if ( newAnim < 0 )
                _curAnim = 0;
            else
                _curAnim = newAnim;

            if ( oldAnim != _curAnim || Finished )
            {
                _curFrame = 0;

                _curElapsed = 0;

                // Truncates toward zero, so -2.7 becomes -2 and 2.7 becomes 2.
                _intPos.X = ( int )( Position.X < 0 ? Math.Ceiling( Position.X ) : Math.Floor( Position.X ) );
                _intPos.Y = ( int )( Position.Y < 0 ? Math.Ceiling( Position.Y ) : Math.Floor( Position.Y ) );

                if ( _renderFrame != null )
                    Res.SetPos( _renderFrame, _intPos.X - _offsets.X + _flipOffset, _intPos.Y - _offsets.Y );

                // Needs a loaded render frame and a valid frame index in the animation table.
                _renderFrame.Source = _frames[_animations[_curAnim][_curFrame]];

                Finished = false;
            }
        }
        /// <summary>
        /// Velocity moves toward the target by acceleration per second in Update; the sign of
        /// acceleration sets the direction it approaches from.
        /// </summary>
        public void SetVelocity( Point velocity, Point acceleration )
        {
            _targetVelocity = velocity;
            _lerpAccel = acceleration;
        }
        public void SetFacing( int facing )
        {
            if ( !Alive ) return;

            if ( facing < 0 )
                _facing = -1;
            else
                _facing = 1;

            _scale.ScaleX = _facing;

            // A flipped image is drawn mirrored around its left edge, so it is shifted right by
            // its width to stay in the same place.
            if ( _facing < 0 )
                _flipOffset = ( int )( _renderFrame as FrameworkElement ).ActualWidth;
            else
                _flipOffset = 0;

            _renderFrame.SetValue( Image.RenderTransformProperty, _scale );
        }
        public void SetColliders( Tilemap level, List<Sprite> spriteObjects )
        {
            _level = level;
            _objects = spriteObjects;
        }

        public virtual void Reset()
        {
            SetInitialPosition( _initialPos );

            Velocity.X = 0;
            Velocity.Y = 0;
            Acceleration.X = 0;
            Acceleration.Y = 0;

            Revive();

            SetFacing( 1 );
            UpdateFinal();
        }
        /// <summary>
        /// Order matters: the X axis is moved and resolved before the Y axis, so a diagonal move
        /// into a corner is settled one axis at a time.
        /// </summary>
        public virtual void Update()
        {
            if ( !Alive ) return;

            bool checkLevelBounds = true;
            // A sprite that has left the level rectangle entirely is killed.
            if ( _level != null )
                if ( Position.X + Dimensions.Width < 0 || Position.Y + Dimensions.Height < 0 || Position.X > _level.GetSize().Width || Position.Y > _level.GetSize().Height )
                    checkLevelBounds = false;

            if ( !checkLevelBounds ) Kill();

            if ( _lerpAccel.X != 0 )
            {
                if ( _lerpAccel.X < 0 )
                {
                    // Once the target is reached or passed, velocity snaps to it instead of
                    // overshooting.
                    if ( _targetVelocity.X < Velocity.X )
                        Velocity.X += _lerpAccel.X * Game.Elapsed;
                    else
                        Velocity.X = _targetVelocity.X;
                }
                else if ( _lerpAccel.X > 0 )
                {
                    if ( _targetVelocity.X > Velocity.X )
                        Velocity.X += _lerpAccel.X * Game.Elapsed;
                    else
                        Velocity.X = _targetVelocity.X;
                }
            }
            if ( _lerpAccel.Y != 0 )
            {
                if ( _lerpAccel.Y < 0 )
                {
                    if ( _targetVelocity.Y < Velocity.Y )
                        Velocity.Y += _lerpAccel.Y * Game.Elapsed;
                    else
                        Velocity.Y = _targetVelocity.Y;
                }
                else if ( _lerpAccel.Y > 0 )
                {
                    if ( _targetVelocity.Y > Velocity.Y )
                        Velocity.Y += _lerpAccel.Y * Game.Elapsed;
                    else
                        Velocity.Y = _targetVelocity.Y;
                }
            }

            // Cleared only after this sprite's own collision checks below, so a sprite that an
            // earlier one already hit skips them, and each contact is handled once.

            /// X-COLLISIONS
            UpdateX();
            if ( _level != null )
                _level.CollideX( this );
            if ( _objects != null )
                foreach ( Sprite spr in _objects )
                    if ( spr != this )
                        CollideX( spr );

            /// Y-COLLISIONS
            UpdateY();
            if ( _level != null )
                _level.CollideY( this );
            if ( _objects != null )
                foreach ( Sprite spr in _objects )
                    if ( spr != this )
                        CollideY( spr );
            _hit = false;
            UpdateFinal();
        }
        private void UpdateX()
        {
            if ( !Alive ) return;

            Velocity.X += Acceleration.X;

            // Drag is applied once per update rather than per second, so the amount of slowing
            // depends on the update rate.
            Velocity.X *= Drag.X;

            Position.X += Velocity.X * Game.Elapsed;
        }
        private void UpdateY()
        {
            if ( !Alive ) return;

            // Gravity is added to upward-positive velocity, then the sign is flipped when moving,
            // because screen Y grows downward.
            Velocity.Y += Acceleration.Y + Gravity;
            Velocity.Y *= Drag.Y;

            Position.Y += -Velocity.Y * Game.Elapsed;
        }
        public void UpdateFinal()
        {
            if ( !Alive ) return;

            if ( Visible )
                _renderFrame.Visibility = Visibility.Visible;
            else
                _renderFrame.Visibility = Visibility.Collapsed;

            _intPos.X = ( int )( Position.X < 0 ? Math.Ceiling( Position.X ) : Math.Floor( Position.X ) );
            _intPos.Y = ( int )( Position.Y < 0 ? Math.Ceiling( Position.Y ) : Math.Floor( Position.Y ) );

            if ( _renderFrame != null )
                Res.SetPos( _renderFrame, _intPos.X - _offsets.X + _flipOffset, _intPos.Y - _offsets.Y );

            if ( _numAnims > 0 && _frames != null )
            {
                // Kill sets the current animation to -1, which stops frame advance here.
                if ( _curAnim >= _delays.Count || _curAnim < 0 )
                    return;

                if ( _delays[_curAnim] > 0 )
                {
                    _curElapsed += ( float )Game.Elapsed;

                    if ( _curElapsed > _delays[_curAnim] )
                    {
                        // Keeps the leftover time, e.g. 0.13 s elapsed against a 0.1 s delay
                        // leaves 0.03 s toward the next frame.
                        _curElapsed %= _delays[_curAnim];
                        ++_curFrame;

                        // After the last frame the animation loops to frame 0 and raises Finished.
                        if ( _curFrame >= _animations[_curAnim].Length )
                        {
                            Finished = true;
                            _curFrame = 0;
                        }

                        _renderFrame.Source = _frames[_animations[_curAnim][_curFrame]];
                    }
                }
            }
        }

        public Rect GetRect()
        {
            return new Rect( Position.X, Position.Y, Dimensions.Width, Dimensions.Height );
        }
        public int GetFacing()
        {
            return _facing;
        }
        public uint GetBias()
        {
            return _bias;
        }

        /// <summary>
        /// OnGround is set only for sprites that have gravity.
        /// </summary>
        public virtual void HitFloor()
        {
            Velocity.Y = 0;
            if ( Gravity != 0 )
                OnGround = true;
        }
        public virtual void HitCeiling()
        {
            Velocity.Y = 0;
        }
        public virtual void HitLeft()
        {
        }
        public virtual void HitRight()
        {
        }

        /// <summary>
        /// Checks whether the other sprite's near vertical edge crosses this sprite, then calls hit
        /// handlers on both sides.
        /// </summary>
        public void CollideX( Sprite spr )
        {
            if ( !Clip || !spr.Clip || _hit ) return;

            double x;
            double y1 = spr.Position.Y;
            double y2 = spr.Position.Y + spr.Dimensions.Height;

            if ( Position.X < spr.Position.X )
            {
                x = spr.Position.X;
                if ( !_hit && LineCheckV( x, y1, y2 ) )
                {
                    spr._hit = true;
                    this.HitObjectRight( spr );
                    spr.HitObjectLeft( this );
                }
            }
            else if ( Position.X + Dimensions.Width > spr.Position.X + spr.Dimensions.Width )
            {
                x = spr.Position.X + spr.Dimensions.Width;
                if ( !_hit && LineCheckV( x, y1, y2 ) )
                {
                    spr._hit = true;
                    this.HitObjectLeft( spr );
                    spr.HitObjectRight( this );
                }
            }
        }
        public void CollideY( Sprite spr )
        {
            if ( !Clip || !spr.Clip || _hit ) return;

            double x1 = spr.Position.X;
            double x2 = spr.Position.X + spr.Dimensions.Width;
            double y;

            if ( Position.Y < spr.Position.Y )
            {
                y = spr.Position.Y;
                if ( !_hit && LineCheckH( y, x1, x2 ) )
                {
                    spr._hit = true;
                    this.HitObjectFloor( spr );
                    spr.HitObjectCeiling( this );
                }
            }
            else if ( Position.Y + Dimensions.Height > spr.Position.Y + spr.Dimensions.Height )
            {
                y = spr.Position.Y + spr.Dimensions.Height;
                if ( !_hit && LineCheckH( y, x1, x2 ) )
                {
                    spr._hit = true;
                    this.HitObjectCeiling( spr );
                    spr.HitObjectFloor( this );
                }
            }
        }
        /// <summary>
        /// Edges count as inside: a point exactly on the border is a hit.
        /// </summary>
        public bool HitCheck( double x, double y )
        {
            if ( !Clip ) return false;
            return !( Position.Y + Dimensions.Height < y ) && !( Position.Y > y ) && !( Position.X + Dimensions.Width < x ) && !( Position.X > x );
        }
        public bool LineCheckH( double y, double x1, double x2 )
        {
            return !( y < Position.Y ) && !( y > Position.Y + Dimensions.Height ) && !( x1 > Position.X + Dimensions.Width ) && !( x2 < Position.X );
        }
        public bool LineCheckV( double x, double y1, double y2 )
        {
            return !( x < Position.X ) && !( x > Position.X + Dimensions.Width ) && !( y1 > Position.Y + Dimensions.Height ) && !( y2 < Position.Y );
        }

        public virtual void HitObjectFloor( Sprite spr )
        {
            // void
        }
        public virtual void HitObjectCeiling( Sprite spr )
        {
            // void
        }
        public virtual void HitObjectLeft( Sprite spr )
        {
            // void
        }
        public virtual void HitObjectRight( Sprite spr )
        {
            // void
        }

        /// <summary>
        /// Render frame must exist; clearing its source hides the sprite while it stays on the
        /// canvas.
        /// </summary>
        public virtual void Kill()
        {
            Alive = false;
            Clip = false;
            _curAnim = -1;
            _renderFrame.Source = null;
        }
        public virtual void Revive()
        {
            Alive = true;
            Clip = true;
        }

        /// <summary>
        /// Only detaches the image; alive state and collider links stay as they are.
        /// </summary>
        public virtual void Remove()
        {
            _layer.Children.Remove( _renderFrame );
        }

        protected void ChangeSize( Size size, Point offset )
        {
            Dimensions = size;
            Position.X += offset.X;
            Position.Y += offset.Y;
        }
    }
}
