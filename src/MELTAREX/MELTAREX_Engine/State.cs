/*
 * Base screen state. Game adds it to the main canvas and drives it through its virtual hooks
 * below: Update updates its sprites and moves the camera with its parallax layers,
 * Deactivate clears its children and sprites, and losing or regaining focus pauses or resumes the
 * game. Subclasses override them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using MELTAREX.MELTAREX_Engine;
using System.Windows.Controls.Primitives;

namespace MELTAREX.MELTAREX_Engine
{
    /////////////////////////////////////////////////////////////////////////////
    /// \brief
    /// The <b>State</b> class stores and controls all the graphic objects associated
    /// with one game screen.
    ///
    /// A <b>State</b> draws graphic objects to the canvas. All graphic objects are 
    /// derived from the <b>Sprite</b> class. A state is derived from
    /// Canvas, so it contains all the objects contained in a Canvas.
    ///
    /// Basic usage is as follows:
    /// \code
    /// create_your_sprites();
    /// AddSprite(sprite);
    /// InitCamera(sprite, 2, level);
    ///
    /// while (!done)
    /// {
    ///     Update();
    /// } 
    /// \endcode
    /////////////////////////////////////////////////////////////////////////////
    public class State : Canvas
    {
        /////////////////////////////////////////////////
        /// All data stored to like class
        #region Data Members - Protected
        protected List<Sprite> _sprites;
        /// <summary>
        /// Camera offset in pixels. Along each axis it is zero or negative once clamped to a level.
        /// </summary>
        protected Point _camera;
        protected Sprite _cameraTarget;
        protected Tilemap _level;
        protected Canvas[] _layers;
        /// <summary>
        /// Parallax factor per layer. It runs from 0 (fixed) for the first layer up to 1 (moves
        /// with the camera) for the last.
        /// </summary>
        protected Point[] _scrollFactors;
        #endregion

        /////////////////////////////////////////////////
        /// Constructor to create a state and initialize class
        #region Constructor
        public State()
        {
            // create our list of sprites
            _sprites = new List<Sprite>();
            _camera = new Point();
            _cameraTarget = null;
            _level = null;
            _layers = null;
            _scrollFactors = null;
        }
        #endregion

        /////////////////////////////////////////////////
        /// Public methods made accessible to user
        #region Public Methods
        /////////////////////////////////////////////////////////////////////////
        /// \brief
        /// Initialize your state and load all resources
        ///
        /// In activate, you should construct all the objects you need for your
        /// level. If necessary, create level data, load spritesheets, and
        /// initialize any other data. This method is called when a state is initiated.
        ///
        /// *Note: you should never need to call this method yourself.*
        /////////////////////////////////////////////////////////////////////////
        public virtual void Activate()
        {
        }

        /////////////////////////////////////////////////////////////////////////
        /// \brief
        /// Sets the camera to follow a sprite and initializes parallax scrolling layers.
        ///
        /// \param target
        /// The sprite that the camera will focus on. The camera will center this
        /// sprite in the center of the screen, and will never go outside the
        /// boundaries of the level.
        ///
        /// \param numberOfLayers
        /// The number of parallax scrolling layers to create. A parallax layer will
        /// automatically scroll based on the position of the camera. Any objects
        /// added to a layer will move on that layer. Layers are set to move at
        /// regular intervals. The first layer does not move and the final layer
        /// moves at the same speed as the camera.
        ///
        /// \param level
        /// The bounds of the level. The camera will not scroll outside the boundaries.
        /////////////////////////////////////////////////////////////////////////
        public virtual void InitCamera(Sprite target, int numberOfLayers, Tilemap level)
        {
            // A null target or level keeps the current value, so a later call cannot clear them.
            if (target != null)
                _cameraTarget = target;         // Assign target to new sprite

            if (level != null)
                _level = level;                 // Use incoming map or default

            // Zero or a negative count leaves any earlier layers and factors in place. A positive
            // count adds new layer canvases without removing the old ones from Children.
            if (numberOfLayers > 0)             // Define layers if requested
            {
                // Allocate new memory for the canvas layers and parallax
                _layers = new Canvas[numberOfLayers];
                // Scroll factors run parallel to the layers, with one per layer at the same index.
                _scrollFactors = new Point[_layers.Length];

                // Loop through building all store data
                uint i = 0;
                // Layers are added to the canvas in index order, so layer 0 is drawn beneath later
                // layers.
                while (i < _layers.Length)
                {
                    _layers[i] = new Canvas();
                    Add(_layers[i]);
                    ++i;
                }

                // Safety check
                if (_layers.Length > 0)
                {
                    // Insert all data up to final layer
                    double x = 1.0 / (_layers.Length - 1);
                    for (int j = 0; j < _layers.Length - 1; ++j)
                        _scrollFactors[j] = new Point(j * x, j * x);

                    // Insert final layer
                    _scrollFactors[_layers.Length - 1] = new Point(1, 1);
                }
            }
        }

        /////////////////////////////////////////////////////////////////////////
        /// \brief
        /// Updates all sprites.
        ///
        /// In update, you should call any code that is called every frame.
        /// This method typically calls Update() on each sprite. You can
        /// override this method and then call State::Update() to specialize per state. 
        ///
        /// *Note: you should never need to call this method yourself.* The Game
        /// class handles all threading and calls Update() when appropriate.
        /////////////////////////////////////////////////////////////////////////
        public virtual void Update()
        {
            // Loop through all store sprites and update their data
            foreach (Sprite sprite in _sprites)
                sprite.Update();

            // The camera moves after the sprites, so layers follow this frame's target position.
            UpdateCamera();             // Update our camera and scroll data
        }

        /////////////////////////////////////////////////////////////////////////
        /// \brief
        /// Updates the position of all layers based on the camera target.
        ///
        /// This method is called once per frame in Update(). You can call it
        /// to manually update camera movement.
        /////////////////////////////////////////////////////////////////////////
        protected virtual void UpdateCamera()
        {
            // Need a target for valid camera sequence
            if (_cameraTarget != null)
            {
                // Need to display normalized region for accurate calcs
                Size screen = Game.GetSize();
                // Target offset that puts the sprite's centre at the screen centre. For a 360 by
                // 480 screen and a 20 by 20 sprite at (100, 300), this is (70, -70).
                Point position = new Point(-_cameraTarget.Position.X + screen.Width / 2
                            - _cameraTarget.Dimensions.Width * 0.5,
                                           -_cameraTarget.Position.Y + screen.Height / 2
                            - _cameraTarget.Dimensions.Height * 0.5);

                // Adjust camera based on target data
                _camera.X += (position.X - _camera.X) * 8 * Game.Elapsed;
                // The camera moves a fraction of the remaining distance each frame, scaled by
                // elapsed time, so it eases toward the target rather than snapping. If 8 times
                // Elapsed exceeds 1, it overshoots.
                _camera.Y += (position.Y - _camera.Y) * 8 * Game.Elapsed;

                // Check our tilemap data if it was required
                if (_level != null)
                {
                    // Can't exceed our display region
                    if (_camera.X > 0)
                        _camera.X = 0;
                    else if (_camera.X < -_level.GetSize().Width + screen.Width)
                        _camera.X = -_level.GetSize().Width + screen.Width;

                    // Can't exceed our display region
                    if (_camera.Y > 0)
                        _camera.Y = 0;
                    else if (_camera.Y < -_level.GetSize().Height + screen.Height)
                        _camera.Y = -_level.GetSize().Height + screen.Height;
                }

                // Do we have layers to scroll?
                if (_layers != null)
                    // Update our parallax scroll data and reset position
                    for (uint i = 0; i < _layers.Length; ++i)
                        Res.SetPos(_layers[i], Math.Ceiling(_camera.X * _scrollFactors[i].X),
                                             Math.Ceiling(_camera.Y * _scrollFactors[i].Y));

            }
        }

        /////////////////////////////////////////////////////////////////////////
        /// \brief
        /// Destroys all objects in the state
        ///
        /// In (de)activate, you should dispose of all resources and delete all
        /// objects allocated by your state. All sprites belonging to the state are
        /// destroyed and removed when the state becomes inactive.
        ///
        /// *Note: you should never need to call this method yourself.*
        ///
        /// *Note: you should subclass this method and destroy any additional objects
        /// you allocated yourself.*
        /////////////////////////////////////////////////////////////////////////
        public virtual void Deactivate()
        {
            // Removes every child, including the layer canvases, and removes all sprites. The
            // _layers array still refers to the removed canvases.
            Clear();
        }

        /////////////////////////////////////////////////////////////////////////
        /// \brief
        /// Callback for whenever the state loses focus.
        ///
        /// The State class defines this method to automatically pause when
        /// the window loses focus. You can override this method to call
        /// your own game focus functions.
        /////////////////////////////////////////////////////////////////////////
        public virtual void OnLostFocus()
        {
            // The base state pauses when focus is lost and resumes when focus returns.
            Game.Pause(true);
        }

        /////////////////////////////////////////////////////////////////////////
        /// \brief
        /// Callback for whenever the state gains focus
        ///
        /// The State class defines this method to automatically play when
        /// the window gains focus. You can override this method to call
        /// your own game focus functions.
        /////////////////////////////////////////////////////////////////////////
        public virtual void OnGotFocus()
        {
            Game.Pause(false);
        }

        /////////////////////////////////////////////////////////////////////////
        /// \brief
        /// Adds an element to the display
        ///
        /// \param obj
        /// object to add to the canvas.
        /////////////////////////////////////////////////////////////////////////
        protected void Add(UIElement obj)
        {
            // The element is drawn above every child added before it.
            Children.Add(obj);
        }

        /////////////////////////////////////////////////////////////////////////
        /// \brief
        /// Removes all elements from the display and deletes all sprites in the state.
        /////////////////////////////////////////////////////////////////////////
        protected void Clear()
        {
            Children.Clear();
            ClearSprites();
        }

        /////////////////////////////////////////////////////////////////////////
        /// \brief
        /// Inserts a sprite in the sprite list.
        ///
        /// \param sprite
        /// sprite to insert into the list, stored as a Sprite type.
        /////////////////////////////////////////////////////////////////////////
        protected void AddSprite(Sprite sprite)
        {
            // The same sprite can be added twice, and it is then updated twice per frame.
            _sprites.Add(sprite);
        }

        /////////////////////////////////////////////////////////////////////////
        /// \brief
        /// Gets the list of sprites
        /////////////////////////////////////////////////////////////////////////
        protected List<Sprite> Sprites()
        {
            // Returns the live list, so callers can change it directly. Adding or removing sprites
            // during Update would break its foreach.
            return _sprites;
        }

        /////////////////////////////////////////////////////////////////////////
        /// \brief
        /// Removes all sprites from the sprite list and removes them from the display.
        /////////////////////////////////////////////////////////////////////////
        protected void ClearSprites()
        {
            // Each sprite is detached from the display before the list is emptied. Without this,
            // sprites would be left on screen.
            foreach (Sprite sprite in _sprites)
                sprite.Remove();
            _sprites.Clear();
        }
        #endregion
    }
}
