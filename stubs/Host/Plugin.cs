/*
 * Stand-in for the Silverlight browser plug-in: it starts InvadingPhaseILarge.App with the page's
 * init params, raises CompositionTarget.Rendering each frame, runs the Dispatcher's queued actions
 * and turns the user's actions into the events the plug-in would raise on the root visual. An
 * exception from a frame or an event goes to Application.UnhandledException; one that stays
 * unhandled marks the plug-in as failed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;

namespace Host
{
    internal class Plugin
    {
        private readonly Queue<(long At, Action Step)> _steps = new Queue<(long At, Action Step)>();
        private readonly Stopwatch _clock = Stopwatch.StartNew();
        private Application _app;
        private Point _mouse;

        internal bool Failed { get; private set; }

        // True while the last action still has steps to come, such as a key's release.
        internal bool Busy { get { return _steps.Count > 0; } }

        internal UIElement Root { get { return _app.RootVisual; } }

        internal void Start(IDictionary<string, string> initParams)
        {
            Guard(() =>
            {
                _app = new InvadingPhaseILarge.App();
                _app.RaiseStartup(new StartupEventArgs(initParams));
                _app.RootVisual.RaiseGotFocus();
            });
        }

        internal void Stop()
        {
            Guard(_app.RaiseExit);
        }

        // One frame: the steps that are due, the rendering event, then the queued actions.
        internal void Frame()
        {
            while (_steps.Count > 0 && _steps.Peek().At <= _clock.ElapsedMilliseconds)
                Guard(_steps.Dequeue().Step);
            Guard(CompositionTarget.RaiseRendering);
            Guard(Deployment.Current.Dispatcher.RunQueued);
        }

        // One line of the user's input: "<Key> [ms]", "click <x> <y>", "blur", "focus" or "screen".
        internal void Perform(string line)
        {
            string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            long now = _clock.ElapsedMilliseconds;
            if (words.Length == 0)
                return;
            if (words[0] == "click" && words.Length == 3)
            {
                Point at = new Point(double.Parse(words[1], CultureInfo.InvariantCulture), double.Parse(words[2], CultureInfo.InvariantCulture));
                _steps.Enqueue((now, () => { _mouse = at; Root.RaiseMouseMove(new MouseEventArgs(at)); }));
                _steps.Enqueue((now, () => Root.RaiseMouseLeftButtonDown(new MouseButtonEventArgs(at))));
                _steps.Enqueue((now + 100, () => Root.RaiseMouseLeftButtonUp(new MouseButtonEventArgs(at))));
            }
            else if (words[0] == "blur")
                _steps.Enqueue((now, Root.RaiseLostFocus));
            else if (words[0] == "focus")
                _steps.Enqueue((now, Root.RaiseGotFocus));
            else if (words[0] == "screen")
                _steps.Enqueue((now, () => Console.Write(string.Concat(Screen().Select(l => l + Environment.NewLine)))));
            else if (Enum.TryParse(words[0], out Key key) && Enum.IsDefined(key) && !int.TryParse(words[0], out _))
            {
                long hold = words.Length > 1 ? long.Parse(words[1], CultureInfo.InvariantCulture) : 100;
                _steps.Enqueue((now, () => Root.RaiseKeyDown(new KeyEventArgs(key))));
                _steps.Enqueue((now + hold, () => Root.RaiseKeyUp(new KeyEventArgs(key))));
            }
            else
                Console.Error.WriteLine("unknown action: " + line);
        }

        // What a user would see now: each visible Image and Rectangle in drawing order, and each
        // MediaElement with a source.
        internal List<string> Screen()
        {
            List<string> lines = new List<string>();
            Describe(Root, lines);
            return lines;
        }

        private static void Describe(UIElement element, List<string> lines)
        {
            if (element == null || element.Visibility != Visibility.Visible)
                return;
            Point at = element.PagePosition();
            string place = string.Format(CultureInfo.InvariantCulture, "at {0},{1}", at.X, at.Y);
            if (element is UserControl control)
                Describe(control.Content, lines);
            else if (element is Canvas canvas)
            {
                foreach (UIElement child in canvas.Children.OrderBy(c => (int)c.GetValue(Canvas.ZIndexProperty)))
                    Describe(child, lines);
            }
            else if (element is Image image && image.Source is BitmapImage bitmap)
                lines.Add(string.Format(CultureInfo.InvariantCulture, "Image {0} {1} size {2}x{3}{4}", bitmap.ResourceName, place, bitmap.PixelWidth, bitmap.PixelHeight, Clip(element)));
            else if (element is Rectangle rectangle)
                lines.Add(string.Format(CultureInfo.InvariantCulture, "Rectangle {0} {1} size {2}x{3}{4}", Fill(rectangle.Fill), place, rectangle.Width, rectangle.Height, Clip(element)));
            else if (element is MediaElement media && media.Source != null)
                lines.Add(string.Format(CultureInfo.InvariantCulture, "Media {0} volume {1} {2}", media.Source, media.Volume, media.Playing ? "playing" : "stopped"));
        }

        private static string Clip(UIElement element)
        {
            if (!(element.Clip is RectangleGeometry geometry))
                return "";
            Rect r = geometry.Rect;
            return string.Format(CultureInfo.InvariantCulture, " clip {0},{1},{2},{3}", r.X, r.Y, r.Width, r.Height);
        }

        private static string Fill(Brush brush)
        {
            if (brush is ImageBrush image)
                return (image.ImageSource as BitmapImage)?.ResourceName;
            if (brush is SolidColorBrush solid)
                return solid.BrushColor.ToString();
            return "none";
        }

        // As in the plug-in: the application's handler may mark the error handled; if it does
        // not, the plug-in fails.
        private void Guard(Action action)
        {
            if (Failed)
                return;
            try
            {
                action();
            }
            catch (Exception exception)
            {
                ApplicationUnhandledExceptionEventArgs e = new ApplicationUnhandledExceptionEventArgs(exception);
                if (_app != null)
                    _app.RaiseUnhandledException(e);
                if (!e.Handled)
                {
                    Console.Error.WriteLine(exception);
                    Failed = true;
                }
            }
        }
    }
}
