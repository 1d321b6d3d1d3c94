/*
 * Runs the main loop and holds global game state: screen size, frame time, scores, the pause flag,
 * and a list of screen states of which one is current. The constructor sizes and clips the canvas,
 * hooks keyboard and focus events, and builds the sound pool. It then calls the overridable Init,
 * where a subclass adds states and picks the first one, and only after that subscribes
 * EngineUpdate to every rendering frame, which forwards to the current state's Update. Sound uses
 * one looping music element and a ring of sixteen effect elements, and all of it is silenced while
 * focus is lost.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace MELTAREX.MELTAREX_Engine
{
    public class Game  
    {
        /// <summary>
        /// Tick count from the previous frame, stored as uint. It is 0 before the first frame.
        /// </summary>
        private UInt32 _lastTick;
        
        private static UInt32 _width;
        private static UInt32 _height;
        private KeyMgr _keys;

        /// <summary>
        /// Seconds since the previous frame, capped at 0.033 by EngineUpdate. States read it to
        /// scale movement and timers.
        /// </summary>
        public static double Elapsed;
        public static int Level;

        public static string Data;


        // States:
        private static List<State> _states;
        /// <summary>
        /// Position in _states of the current state, or -1 until the first SwitchState. That is why
        /// SwitchState skips deactivation the first time.
        /// </summary>
        private static int _stateIndex;

        private Canvas _mainCanvas;

        // Paused?
        private static bool _paused = false;

        public static List<string> Parameters;
        public static string URL;

        // Score:
        public static int Score = 0;       // The player's score.

        private static MediaElement _music = null;
        /// <summary>
        /// Next slot of the _fx ring that PlaySound will use.
        /// </summary>
        private static int _curFX;
        private static MediaElement[] _fx;
        private static double _volume;
        private static bool _focus;

        public static int SoundStatus = STATUS_SOUND_ON;
        // The values of SoundStatus: all sound, none, or effects without music.
        public const int STATUS_SOUND_ON = 2;
        public const int STATUS_SOUND_OFF = 0;
        public const int STATUS_MUSIC_OFF = 1;

        // Scores:
        public static int HiScore = 0;    // High score
        public static int CurrentScore = 0;  // The player's score

        public Game(UserControl mainControl, Canvas mainCanvas, uint gameWidth,
                uint gameHeight, List<string> parameters)
        {

            mainControl.Width = gameWidth;
            mainControl.Height = gameHeight;
            _mainCanvas = mainCanvas;
            // The stored size is read back from the control after it has been set, and the clip
            // and GetSize both use it.
            _width = (uint) mainControl.Width;
            _height = (uint) mainControl.Height;
            Parameters = parameters;

            // Get Silverlight to cut off everything outside the main game area:
            RectangleGeometry clipRect = new RectangleGeometry();
            // The clip rectangle starts at the origin and covers the game area, so anything drawn
            // past the width or height is cut off.
            clipRect.SetValue(RectangleGeometry.RectProperty,
                new Rect(0, 0, _width, _height));
            _mainCanvas.Clip = clipRect;

            _lastTick = 0;
            _keys = new KeyMgr(mainControl);

            mainControl.LostFocus += OnLostFocus;
            mainControl.GotFocus += OnGotFocus;

            // This is set before Init, so sprites built with the parameterless constructor during
            // Init already pick up -28.
            Sprite.DefaultGravity = -28;
            Level = 0;

            _paused = false;
            _states = new List<State>();
            _stateIndex = -1;

            InitSound(_mainCanvas);
            // Init runs after the state list and sound pool exist, so an override can call
            // AddState, PlayMusic and SwitchState. EngineUpdate is hooked only afterwards and
            // indexes _states[_stateIndex], so Init must have selected a state by then.
            Init();
            CompositionTarget.Rendering += this.EngineUpdate;
        }

        // Init: The init method is meant to be overridden in your own Game class.
        //   It should setup all the resources for your game.
        protected virtual void Init()
        {
        }

        // EngineUpdate: Update timer and components
        private void EngineUpdate(object sender, EventArgs e)
        {
            // update timing information:
            int Millisec = Environment.TickCount;

            // A negative tick count is shifted up by 2^31 so the subtraction below works from a
            // non-negative value, and the difference is taken modulo 2^31 so it stays right across
            // the wrap.
            if (Millisec < 0)
                Millisec -= Int32.MinValue;

            // Example: ticks of 1000 then 1016 give 0.016 s. A 500 ms gap gives 0.5, which the cap
            // below cuts to 0.033.
            Elapsed = ((Millisec - (long)_lastTick) & Int32.MaxValue) / 1000.0f; // change in time in seconds

            // this is a kludge to fix a problem we're having with elapsed time
            // basically the game pauses for a while. the delta-t is huge,
            // then the ball moves way too much, and sometimes goes too fast
            if (Elapsed > 0.033f)
                Elapsed = 0.033f;

            _lastTick = (uint)Millisec;
            // Only the current state runs each frame. The others keep their contents but do
            // nothing.
            _states[_stateIndex].Update();
        }

        // AddState: Add a new state (for example, game state, menu state, etc...)
        public void AddState(State newState)
        {
            // States are added hidden, and each one's index is its position in AddState order,
            // which SwitchState relies on.
            newState.Visibility = Visibility.Collapsed;
            _states.Add(newState);
            _mainCanvas.Children.Add(newState);
        }


        // SetState: Set the state for the current game:
        //  Note that the state's visibility is handled by it's canvas in the game.
        public static void SwitchState(int stateIndex)
        {

            // Music is stopped and _music nulled first, so the Pause(false) below only clears the
            // flag and never restarts the old track.
            StopMusic();

            if (_stateIndex >= 0)
            {
                _states[_stateIndex].Visibility = Visibility.Collapsed;
                Pause(false);
                _states[_stateIndex].Deactivate();
            }

            EZUI.ResetPress();

            _stateIndex = stateIndex;
            // The new state is activated while still collapsed. Presses are cleared after
            // activation so a key used to leave the previous screen does not carry over.
            _states[_stateIndex].Activate();
            KeyMgr.ClearKeyPresses();
            _states[_stateIndex].Visibility = Visibility.Visible;

           
        }

        // GetSize: Get the size of the game
        public static Size GetSize()
        {
            return new Size(_width, _height);
        }

        // Pause: Pause or resume the game
        public static void Pause(bool pause)
        {
            // Latched presses are dropped on both pause and resume, so the press that toggled
            // pausing is not seen again.
            KeyMgr.ClearKeyPresses();
            _paused = pause;
            if (_music != null)
            {
                if (_paused)
                    _music.Pause();
                else
                    _music.Play();
            }
        }

        // Paused: checks to see if the game is paused
        public static bool Paused()
        {
            return _paused;
        }
       

        // OnLostFocus: When focus in the game is lost, inform the current state
        private void OnLostFocus(Object sender, EventArgs e)
        {
            _states[_stateIndex].OnLostFocus();
            _focus = false;
            // The effective volume is recomputed so every sound goes silent without focus, while
            // the stored _volume is kept for later.
            UpdateSoundVolumes();
        }

        // OnGotFocus: When focus is regained by the game, inform the current state
        private void OnGotFocus(Object sender, EventArgs e) 
        {
            _states[_stateIndex].OnGotFocus();
            _focus = true;
            UpdateSoundVolumes();
        }

        /// <summary>
        /// Forces the focused state when no GotFocus event has arrived. It does nothing if focus is
        /// already set, so the state's OnGotFocus is not called twice.
        /// </summary>
        public static void EnsureFocusIsSet()
         {
             if (!_focus)
             {
                 _states[_stateIndex].OnGotFocus();
            _focus = true;
            UpdateSoundVolumes();
             }
         }



        // Sound functions:
        // As an example of a way to handle sounds in Silverlight,
        // I am using a method where sounds are attached to the visual tree.
        // I have an array of 16 MediaElement objects, which I use for playing
        // special effects. The music is handled by its own special
        // element to allow things like looping. The sound effects are
        // written to play once only, so I cycle through the 16 elements.

        // InitSound: initialize the sound system. This basically creates our
        //   special effects and music objects and attaches them to the visual tree.
        public static void InitSound(Canvas layer)
        {
            _focus = true;
            _music = null;
            _curFX = 0;
            // Sixteen effect elements stay in the given layer's children for the life of the game.
            _fx = new MediaElement[16];
            for (int n = 0; n < _fx.Length; n++)
            {
                _fx[n] = new MediaElement();
                layer.Children.Add(_fx[n]);
            }
            Mute(false);
        }

        // PlaySound: play a sound effect
        public static void PlaySound(string file)
        {
            // Each call takes the next slot and sets its start position to 0.05 s. After slot 15
            // the index wraps to 0, so a seventeenth sound reuses the first element.
            _fx[_curFX].Source = Res.LoadSoundSource(file);
            _fx[_curFX].Position = TimeSpan.FromSeconds(0.05);
            _curFX++;
            if (_curFX >= _fx.Length)
                _curFX = 0;
        }

        // PlayMusic: Play a music file.
        public static void PlayMusic(Canvas layer, string file)
        {
            // The previous music element is removed from the layer passed in before a fresh one
            // takes its place.
            if (_music != null)
                layer.Children.Remove(_music);

            _music = new MediaElement();
            _music.Volume = _volume;
            layer.Children.Add(_music);

            // MusicEnded rewinds and replays the track, so music loops until StopMusic or another
            // PlayMusic.
            _music.MediaEnded += MusicEnded;
            _music.Source = Res.LoadSoundSource(file);
            _music.Play();
        }

        // StopMusic: to stop the music.. well.. duh! :)
        public static void StopMusic()
        {
            if (_music != null)
                _music.Stop();
            _music = null;
        }

        // MusicEnded: a little notifier to loop music when it's done playing.
        private static void MusicEnded(object sender, RoutedEventArgs e)
        {
            _music.Position = TimeSpan.FromSeconds(0);
            _music.Play();
        }

        // Mute: enable or disable the sound system
        public static void Mute(bool mute)
        {
            // The volume is 0.65 when sound is on and 0 when muted. Muted() tests for exactly 0.
            _volume = 0.65;
            if (mute)
                _volume = 0;
            UpdateSoundVolumes();
        }

        // setSoundVolumes: internal method to set the sound volumes.
        private static void UpdateSoundVolumes()
        {
            double volume = _volume;
            // Without focus every element plays at 0, but _volume is untouched, so regaining focus
            // restores the previous level.
            if (_focus == false)
                volume = 0;

            if (_music != null)
                _music.Volume = volume;
            for (int n = 0; n < _fx.Length; n++)
                _fx[n].Volume = volume;
        }

        // Muted: returns true if the sound system is muted.
        public static bool Muted()
        {
            return _volume == 0.0;
        }
    }
}
