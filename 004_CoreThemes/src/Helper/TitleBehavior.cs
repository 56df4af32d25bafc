/*
 * Lets the user drag a content element named Part_Window_Content around a Canvas by pressing the
 * left button on the element this behavior is attached to. On each Loaded event it finds the
 * enclosing Window and the named element. It then hooks a press handler on the attached element
 * and release, leave and move handlers on the window. The four handlers share two captured start
 * points: the press records them, a move turns the mouse offset into new Canvas.Left and
 * Canvas.Top values, and release or leave clears them.
 */
using Microsoft.Xaml.Behaviors;
using PointMap.Wpf.Extensions;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace Core.Themes.Helper
{
    public class TitleBehavior : Behavior<FrameworkElement>
    {
        public const string WindowContentElementName = "Part_Window_Content";

        private Window _window;
        /// <summary>
        /// The handler fields and _window are kept so the exact delegates can be unsubscribed
        /// later.
        /// </summary>
        private MouseButtonEventHandler _downHandler;
        private MouseButtonEventHandler _upHandler;
        private MouseEventHandler _leaveHandler;
        private MouseEventHandler _moveHandler;

        private void RemoveHandlers()
        {
            // All four handlers and _window are assigned together at the end of a successful
            // Loaded, so a non-null press handler means every one of them is subscribed.
            if (_downHandler != null)
            {
                AssociatedObject.MouseLeftButtonDown -= _downHandler;
                _window.MouseLeftButtonUp -= _upHandler;
                _window.MouseLeave -= _leaveHandler;
                _window.MouseMove -= _moveHandler;
            }

            _window = null;
            _downHandler = null;
            _upHandler = null;
            _leaveHandler = null;
            _moveHandler = null;
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.Loaded += AssociatedObject_Loaded;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.Loaded -= AssociatedObject_Loaded;
            RemoveHandlers();
            base.OnDetaching();
        }

        private void AssociatedObject_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can run more than once for the same element, so the previous subscription is
            // dropped before a new one is made.
            RemoveHandlers();
            Window currentWindow = AssociatedObject.FindParent<Window>();
            var uiElement = (FrameworkElement)AssociatedObject.FindName(WindowContentElementName);

            if (uiElement == null || currentWindow == null)
            {
                return;
            }

            // Null start points mean no drag is in progress; these locals are fresh for each
            // Loaded and shared by the closures below.
            Point? startPtScreen = null;
            Point? startPtCanvas = null;

            _downHandler = (o, args) =>
            {
                startPtScreen = Mouse.GetPosition(currentWindow);
                // The element needs Canvas.Left and Canvas.Top set, since unset values read as NaN
                // and carry into every computed position.
                startPtCanvas = new Point(Canvas.GetLeft(uiElement), Canvas.GetTop(uiElement));

                // Capturing on the window keeps move and up events coming to it while the button
                // is held.
                currentWindow.CaptureMouse();
            };

            _upHandler = (o, args) =>
            {
                startPtScreen = null;
                startPtCanvas = null;

                currentWindow.ReleaseMouseCapture();
            };

            _leaveHandler = (o, args) =>
            {
                startPtScreen = null;
                startPtCanvas = null;

                currentWindow.ReleaseMouseCapture();
            };

            _moveHandler = (o, args) =>
            {
                if (startPtScreen.HasValue && startPtCanvas.HasValue &&
                    args.LeftButton == MouseButtonState.Pressed)
                {
                    // Example: a press at (100, 20) with the element at (50, 30), then a move to
                    // (130, 25), gives an offset of (30, 5) and a new position of (80, 35).
                    Vector offset = Mouse.GetPosition(currentWindow) - startPtScreen.Value;

                    Point newPt = startPtCanvas.Value + offset;

                    double oldTop = Canvas.GetTop(uiElement);
                    double oldLeft = Canvas.GetLeft(uiElement);

                    // A zero-length animation holds its end value, which takes precedence over the
                    // local Canvas value, so the next read returns the moved position.
                    var topAnimation =
                        new DoubleAnimation(oldTop, newPt.Y, TimeSpan.FromSeconds(0));

                    var leftAnimation =
                        new DoubleAnimation(oldLeft, newPt.X, TimeSpan.FromSeconds(0));

                    uiElement.BeginAnimation(Canvas.LeftProperty, leftAnimation);
                    uiElement.BeginAnimation(Canvas.TopProperty, topAnimation);
                }
            };

            _window = currentWindow;
            AssociatedObject.MouseLeftButtonDown += _downHandler;
            currentWindow.MouseLeftButtonUp += _upHandler;
            currentWindow.MouseLeave += _leaveHandler;
            currentWindow.MouseMove += _moveHandler;
        }
    }
}
