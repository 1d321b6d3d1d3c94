/*
 * Stand-in for Silverlight's runtime, System.Windows: the application object, the element base
 * classes, dependency values and the plain structs. It keeps objects only; nothing is drawn. The
 * plug-in's stand-in (stubs/Host) raises the application's, keyboard, mouse and focus events
 * through the internal Raise methods.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Resources;
using System.Windows.Threading;
using System.Xml.Linq;

namespace System.Windows
{
    public class Application
    {
        public event EventHandler<StartupEventArgs> Startup;
        public event EventHandler Exit;
        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        public UIElement RootVisual { get; set; }

        // Which resource each stream came from, so a bitmap can tell where it was loaded from.
        internal static readonly ConditionalWeakTable<Stream, string> ResourceNames = new ConditionalWeakTable<Stream, string>();

        // "Assembly;component/path": the resource embedded under that path in that assembly,
        // matched without regard to case, or null when there is none.
        public static StreamResourceInfo GetResourceStream(Uri uriResource)
        {
            const string component = ";component/";
            string text = uriResource.OriginalString.TrimStart('/');
            int split = text.IndexOf(component, StringComparison.OrdinalIgnoreCase);
            if (split < 0)
                return null;
            Assembly assembly = Assembly.Load(text.Substring(0, split));
            string path = text.Substring(split + component.Length);
            string name = assembly.GetManifestResourceNames().FirstOrDefault(n => string.Equals(n, path, StringComparison.OrdinalIgnoreCase));
            if (name == null)
                return null;
            Stream stream = assembly.GetManifestResourceStream(name);
            ResourceNames.AddOrUpdate(stream, name);
            return new StreamResourceInfo(stream);
        }

        // Builds the elements of an embedded .xaml under the component: a UserControl gets its
        // content, a Canvas its children, and every x:Name is found by the component's FindName.
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            XElement root = XDocument.Load(GetResourceStream(resourceLocator).Stream).Root;
            FrameworkElement owner = component as FrameworkElement;
            foreach (XElement child in root.Elements().Where(e => !e.Name.LocalName.Contains('.')))
            {
                UIElement content = Build(child, owner);
                if (component is UserControl control)
                    control.Content = content;
            }
        }

        private static UIElement Build(XElement xaml, FrameworkElement owner)
        {
            Type type = typeof(UIElement).Assembly.GetTypes().First(t => t.Name == xaml.Name.LocalName && typeof(UIElement).IsAssignableFrom(t));
            UIElement element = (UIElement)Activator.CreateInstance(type);
            // Unlike Silverlight's XAML loader, this reads only the Name attribute. Width, Source,
            // Canvas.Left and all other attributes are ignored, and only a Canvas may hold child
            // elements.
            XAttribute name = xaml.Attributes().FirstOrDefault(a => a.Name.LocalName == "Name");
            if (name != null && owner != null)
                owner.Names[name.Value] = element;
            foreach (XElement child in xaml.Elements().Where(e => !e.Name.LocalName.Contains('.')))
                ((Canvas)element).Children.Add(Build(child, owner));
            return element;
        }

        internal void RaiseStartup(StartupEventArgs e) { Startup?.Invoke(this, e); }
        internal void RaiseExit() { Exit?.Invoke(this, EventArgs.Empty); }
        internal void RaiseUnhandledException(ApplicationUnhandledExceptionEventArgs e) { UnhandledException?.Invoke(this, e); }
    }

    public class StartupEventArgs : EventArgs
    {
        internal StartupEventArgs(IDictionary<string, string> initParams) { InitParams = initParams; }

        // A Dictionary: its indexer throws for a missing key.
        public IDictionary<string, string> InitParams { get; private set; }
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        internal ApplicationUnhandledExceptionEventArgs(Exception exception) { ExceptionObject = exception; }

        public Exception ExceptionObject { get; private set; }
        public bool Handled { get; set; }
    }

    public class Deployment
    {
        public static Deployment Current { get; } = new Deployment();
        public Dispatcher Dispatcher { get; } = new Dispatcher();
    }

    public static class MessageBox
    {
        /// <summary>
        /// Silverlight shows a modal dialog and returns a MessageBoxResult. This stub only prints
        /// the text and returns nothing.
        /// </summary>
        public static void Show(string messageText) { Console.WriteLine("MessageBox.Show: " + messageText); }
    }

    public class DependencyProperty
    {
        internal DependencyProperty(object defaultValue) { DefaultValue = defaultValue; }

        internal object DefaultValue { get; private set; }
    }

    public class DependencyObject
    {
        private readonly Dictionary<DependencyProperty, object> _values = new Dictionary<DependencyProperty, object>();

        public void SetValue(DependencyProperty dp, object value) { _values[dp] = value; }

        public object GetValue(DependencyProperty dp)
        {
            return _values.TryGetValue(dp, out object value) ? value : dp.DefaultValue;
        }
    }

    public class UIElement : DependencyObject
    {
        public static readonly DependencyProperty RenderTransformProperty = new DependencyProperty(null);

        public Visibility Visibility { get; set; }
        public Geometry Clip { get; set; }
        internal UIElement Parent { get; set; }

        public event KeyEventHandler KeyDown;
        public event KeyEventHandler KeyUp;
        public event RoutedEventHandler GotFocus;
        public event RoutedEventHandler LostFocus;
        public event MouseButtonEventHandler MouseLeftButtonDown;
        public event MouseButtonEventHandler MouseLeftButtonUp;
        public event MouseEventHandler MouseMove;
        public event MouseEventHandler MouseEnter;
        public event MouseEventHandler MouseLeave;

        /// <summary>
        /// In Silverlight, KeyDown, KeyUp and the mouse button events bubble up through parent
        /// elements. These methods raise the event on this element only.
        /// </summary>
        internal void RaiseKeyDown(KeyEventArgs e) { KeyDown?.Invoke(this, e); }
        internal void RaiseKeyUp(KeyEventArgs e) { KeyUp?.Invoke(this, e); }
        internal void RaiseGotFocus() { GotFocus?.Invoke(this, new RoutedEventArgs()); }
        internal void RaiseLostFocus() { LostFocus?.Invoke(this, new RoutedEventArgs()); }
        internal void RaiseMouseLeftButtonDown(MouseButtonEventArgs e) { MouseLeftButtonDown?.Invoke(this, e); }
        internal void RaiseMouseLeftButtonUp(MouseButtonEventArgs e) { MouseLeftButtonUp?.Invoke(this, e); }
        internal void RaiseMouseMove(MouseEventArgs e) { MouseMove?.Invoke(this, e); }
        internal void RaiseMouseEnter(MouseEventArgs e) { MouseEnter?.Invoke(this, e); }
        internal void RaiseMouseLeave(MouseEventArgs e) { MouseLeave?.Invoke(this, e); }

        // Where the element's origin lies on the page: its own and its parents' Canvas offsets.
        internal Point PagePosition()
        {
            Point parent = Parent == null ? new Point() : Parent.PagePosition();
            return new Point(parent.X + (double)GetValue(Canvas.LeftProperty), parent.Y + (double)GetValue(Canvas.TopProperty));
        }
    }

    public class FrameworkElement : UIElement
    {
        internal readonly Dictionary<string, object> Names = new Dictionary<string, object>();

        public double Width { get; set; } = double.NaN;
        public double Height { get; set; } = double.NaN;

        // Without a set width, an element is as wide as its content (an image, its bitmap).
        public double ActualWidth { get { return double.IsNaN(Width) ? NaturalWidth : Width; } }
        internal virtual double NaturalWidth { get { return 0; } }

        public object FindName(string name)
        {
            return Names.TryGetValue(name, out object element) ? element : null;
        }
    }

    public enum Visibility { Visible, Collapsed }

    public class RoutedEventArgs : EventArgs
    {
    }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public struct Point
    {
        public Point(double x, double y) { X = x; Y = y; }
        public double X { get; set; }
        public double Y { get; set; }
    }

    public struct Size
    {
        public Size(double width, double height) { Width = width; Height = height; }
        public double Width { get; set; }
        public double Height { get; set; }
    }

    public struct Rect
    {
        public Rect(double x, double y, double width, double height) { X = x; Y = y; Width = width; Height = height; }
        public double X { get; set; }
        public double Y { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
    }
}

namespace System.Windows.Threading
{
    public class Dispatcher
    {
        private readonly Queue<Action> _queued = new Queue<Action>();

        public void BeginInvoke(Action a) { _queued.Enqueue(a); }

        // The plug-in runs the queued actions between frames, one after another.
        internal void RunQueued()
        {
            while (_queued.Count > 0)
                _queued.Dequeue()();
        }
    }
}

namespace System.Windows.Resources
{
    public class StreamResourceInfo
    {
        internal StreamResourceInfo(Stream stream) { Stream = stream; }

        public Stream Stream { get; private set; }
    }
}

namespace System.Windows.Browser
{
    public static class HtmlPage
    {
        public static HtmlWindow Window { get; } = new HtmlWindow();
    }

    // The page's window: what the game asks of it is printed.
    public class HtmlWindow
    {
        public object Eval(string code)
        {
            // Silverlight runs the string as script in the browser page and returns its result.
            // This stub prints it and always returns null.
            Console.WriteLine("HtmlPage.Window.Eval: " + code);
            return null;
        }

        /// <summary>
        /// Silverlight sends the browser to the URI. This stub only prints it.
        /// </summary>
        public void Navigate(Uri navigateToUri, string target)
        {
            Console.WriteLine("HtmlPage.Window.Navigate: " + navigateToUri + " " + target);
        }
    }
}

// Namespaces the game only imports.
namespace System.Windows.Documents { internal static class NamespaceMarker { } }
namespace System.Windows.Ink { internal static class NamespaceMarker { } }
namespace System.Windows.Media.Animation { internal static class NamespaceMarker { } }
namespace System.Windows.Controls.Primitives { internal static class NamespaceMarker { } }
