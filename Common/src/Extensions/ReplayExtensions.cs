using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Common
{
    public static class ReplayExtensions
    {
        /// <summary>Turns a point given in fractions of a size into pixels.</summary>
        public static Point Scale(this Point point, double width, double height) => new Point(point.X * width, point.Y * height);

        public static double Abs(this double value) => Math.Abs(value);

        /// <summary>
        /// With no From value, the fade starts at the current opacity. BeginAnimation replaces any
        /// opacity animation already running, and the default HoldEnd keeps the target value after
        /// the end.
        /// </summary>
        public static void AnimateOpacity(this UIElement element, double to, int durationMs, IEasingFunction easing = null,
                                          FillBehavior fillBehavior = FillBehavior.HoldEnd, Action onCompleted = null, int delayMs = 0)
        {
            var animation = new DoubleAnimation
            {
                To = to,
                Duration = TimeSpan.FromMilliseconds(durationMs),
                EasingFunction = easing,
                FillBehavior = fillBehavior,
                BeginTime = TimeSpan.FromMilliseconds(delayMs)
            };
            if (onCompleted != null) animation.Completed += delegate { onCompleted(); };
            element.BeginAnimation(UIElement.OpacityProperty, animation);
        }

        /// <summary>
        /// Slides the element from one offset to another, fading it to opacityTo (a negative value
        /// leaves the opacity alone); onCompleted runs when the slide ends.
        /// </summary>
        public static void AnimateTranslate(this UIElement element, double fromX, double fromY, double toX, double toY,
                                            EasingMode easeX, EasingMode easeY, double opacityTo, Action onCompleted,
                                            int durationMs, int delay = 0)
        {
            var transform = new TranslateTransform(fromX, fromY);
            // This replaces any RenderTransform already set on the element.
            element.RenderTransform = transform;
            var xAnim = new DoubleAnimation(toX, TimeSpan.FromMilliseconds(durationMs))
                { EasingFunction = new ExponentialEase {EasingMode = easeX}, BeginTime = TimeSpan.FromMilliseconds(delay) };
            var yAnim = new DoubleAnimation(toY, TimeSpan.FromMilliseconds(durationMs))
                { EasingFunction = new ExponentialEase {EasingMode = easeY}, BeginTime = TimeSpan.FromMilliseconds(delay) };
            // Only the X animation reports completion. Both animations share the same duration and
            // delay, so they end together.
            if (onCompleted != null) xAnim.Completed += delegate { onCompleted(); };
            transform.BeginAnimation(TranslateTransform.XProperty, xAnim);
            transform.BeginAnimation(TranslateTransform.YProperty, yAnim);
            // The fade uses the default easing, not the exponential easing of the slide.
            if (opacityTo >= 0) element.AnimateOpacity(opacityTo, durationMs, delayMs: delay);
        }
    }
}
