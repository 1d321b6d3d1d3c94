/*
 * Stand-in for Silverlight's runtime, System.Windows.Controls and System.Windows.Shapes: the
 * elements the game puts on screen, kept as objects in drawing order. A MediaElement plays
 * nothing and opens no file; it only keeps its source, volume and whether it would play.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Media;

namespace System.Windows.Controls
{
    public class UserControl : FrameworkElement
    {
        private UIElement _content;

        public UIElement Content
        {
            get { return _content; }
            set { _content = value; if (value != null) value.Parent = this; }
        }
    }

    // Left, Top and ZIndex are attached values kept on each child by SetValue.
    public class Canvas : FrameworkElement
    {
        public static readonly DependencyProperty LeftProperty = new DependencyProperty(0.0);
        public static readonly DependencyProperty TopProperty = new DependencyProperty(0.0);
        internal static readonly DependencyProperty ZIndexProperty = new DependencyProperty(0);

        public Canvas() { Children = new UIElementCollection(this); }

        // In the order they were added: later children draw over earlier ones of equal ZIndex.
        public UIElementCollection Children { get; private set; }

        public static void SetZIndex(UIElement element, int value) { element.SetValue(ZIndexProperty, value); }
    }

    public class UIElementCollection : Collection<UIElement>
    {
        private readonly UIElement _owner;

        internal UIElementCollection(UIElement owner) { _owner = owner; }

        protected override void InsertItem(int index, UIElement item)
        {
            item.Parent = _owner;
            base.InsertItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            this[index].Parent = null;
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            foreach (UIElement item in this)
                item.Parent = null;
            base.ClearItems();
        }
    }

    public class Image : FrameworkElement
    {
        public ImageSource Source { get; set; }

        internal override double NaturalWidth
        {
            get { return Source is Media.Imaging.BitmapImage bitmap ? bitmap.PixelWidth : 0; }
        }
    }

    public class MediaElement : FrameworkElement
    {
        private Uri _source;

        // As in Silverlight, a new source starts playing by itself.
        public Uri Source
        {
            get { return _source; }
            set { _source = value; Playing = value != null; }
        }

        public TimeSpan Position { get; set; }
        public double Volume { get; set; } = 0.5;
        internal bool Playing { get; private set; }

        public event RoutedEventHandler MediaEnded;

        public void Play() { Playing = true; }
        public void Pause() { Playing = false; }
        public void Stop() { Playing = false; Position = TimeSpan.Zero; }

        internal void RaiseMediaEnded() { Playing = false; MediaEnded?.Invoke(this, new RoutedEventArgs()); }
    }
}

namespace System.Windows.Shapes
{
    public class Rectangle : FrameworkElement
    {
        public Brush Fill { get; set; }
    }
}
