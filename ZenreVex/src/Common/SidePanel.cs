/*
 * A templated content control that collapses by sliding its content part sideways and expands by
 * sliding it back, rotating an arrow part to match. OnApplyTemplate finds both template parts,
 * attaches one shared translate transform to the content and applies the starting collapsed state
 * without animation. The arrow's rotate transform is created only when Loaded fires, because it
 * needs the arrow's measured size. Once the control is loaded, changes to IsCollapsed run
 * AnimateCollapsing, which animates the slide and the arrow over AnimationDurationMs. When no
 * SwitchIsCollapsedCommand is set, releasing the mouse on the arrow toggles IsCollapsed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

using Common.Enums;

namespace ZenreVex.Common
{
    public class SidePanel : ContentControl
    {
        /// <summary>
        /// The template must supply both named parts, because OnApplyTemplate dereferences them
        /// without checks.
        /// </summary>
        private const string DownArrowControlName = "PART_DownArrow";

        private const string ContentControlName = "PART_Content";

        private FrameworkElement _containerContent;

        private FrameworkElement _downArrow;

        private RotateTransform _downArrowTransform;

        /// <summary>
        /// One instance serves as the content's RenderTransform, so animations and their completion
        /// handlers all act on the same object.
        /// </summary>
        private TranslateTransform _translateTransform = new TranslateTransform();

        public static readonly DependencyProperty IsCollapsedProperty = DependencyProperty.Register(
            nameof(IsCollapsed),
            typeof(bool),
            typeof(SidePanel),
            new PropertyMetadata(false, IsCollapsedChanged)
        );

        public static readonly DependencyProperty CollapsingDirectionProperty = DependencyProperty.Register(
            nameof(CollapsingDirection),
            typeof(CollapsingDirections),
            typeof(SidePanel),
            new PropertyMetadata(CollapsingDirections.RightToLeft)
        );

        /// <summary>
        /// The duration in milliseconds, used for both the slide and the arrow rotation; it
        /// defaults to 300.
        /// </summary>
        public static readonly DependencyProperty AnimationDurationMsProperty = DependencyProperty.Register(
            nameof(AnimationDurationMs),
            typeof(int),
            typeof(SidePanel),
            new PropertyMetadata(300)
        );

        public static readonly DependencyProperty SwitchIsCollapsedCommandProperty = DependencyProperty.Register(
            nameof(SwitchIsCollapsedCommand),
            typeof(ICommand),
            typeof(SidePanel),
            new PropertyMetadata(null)
        );

        public static readonly DependencyProperty IsCollapseDialogVisibleProperty = DependencyProperty.Register(
            nameof(IsCollapseDialogVisible),
            typeof(bool),
            typeof(SidePanel),
            new PropertyMetadata(true)
        );

        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register(
            nameof(Header),
            typeof(object),
            typeof(SidePanel),
            new PropertyMetadata(null)
        );

        public bool IsCollapsed
        {
            get => (bool)GetValue(IsCollapsedProperty);
            set => SetValue(IsCollapsedProperty, value);
        }

        public CollapsingDirections CollapsingDirection
        {
            get => (CollapsingDirections)GetValue(CollapsingDirectionProperty);
            set => SetValue(CollapsingDirectionProperty, value);
        }

        public int AnimationDurationMs
        {
            get => (int)GetValue(AnimationDurationMsProperty);
            set => SetValue(AnimationDurationMsProperty, value);
        }

        public ICommand SwitchIsCollapsedCommand
        {
            get => (ICommand)GetValue(SwitchIsCollapsedCommandProperty);
            set => SetValue(SwitchIsCollapsedCommandProperty, value);
        }

        public bool IsCollapseDialogVisible
        {
            get => (bool)GetValue(IsCollapseDialogVisibleProperty);
            set => SetValue(IsCollapseDialogVisibleProperty, value);
        }

        public object Header
        {
            get => GetValue(HeaderProperty);
            set => SetValue(HeaderProperty, value);
        }

        /// <summary>
        /// Changes made before the control has loaded are not animated here; the starting state is
        /// instead applied directly in OnApplyTemplate.
        /// </summary>
        private static void IsCollapsedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as SidePanel;

            if (!control.IsLoaded)
            {
                return;
            }

            control.AnimateCollapsing((bool)e.NewValue);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            _containerContent = GetTemplateChild(ContentControlName) as FrameworkElement;
            _downArrow = GetTemplateChild(DownArrowControlName) as FrameworkElement;

            // The rotate transform is built on Loaded rather than here, because its pivot depends
            // on the arrow's ActualWidth and ActualHeight.
            Loaded += DownArrowOnLoaded;
            _containerContent.RenderTransform = _translateTransform;

            // A panel that starts collapsed is hidden and shifted by MaxWidth straight away, with
            // no animation.
            if (IsCollapsed)
            {
                _containerContent.Visibility = Visibility.Hidden;
                _translateTransform.X = MaxWidth;
            }

            // The command is checked only once, when the template is applied, so binding it later
            // does not remove this toggle handler.
            if (SwitchIsCollapsedCommand == null)
            {
                _downArrow.PreviewMouseUp += (s, e) => IsCollapsed = !IsCollapsed;
            }
        }

        /// <summary>
        /// Only LeftToRight and RightToLeft animate. For any other direction, collapsing does
        /// nothing, and expanding only makes the content visible.
        /// </summary>
        public void AnimateCollapsing(bool shouldBecomeCollapsed)
        {
            if (shouldBecomeCollapsed)
            {
                if (CollapsingDirection == CollapsingDirections.LeftToRight ||
                    CollapsingDirection == CollapsingDirections.RightToLeft)
                {
                    // This pins Width to the current rendered width, so the content keeps its size
                    // while it is translated away.
                    _containerContent.Width = _containerContent.ActualWidth;

                    // X animates from its current value to MaxWidth in both horizontal directions;
                    // only the arrow angle depends on the direction.
                    var translationAnimation = new DoubleAnimation(
                        MaxWidth,
                        TimeSpan.FromMilliseconds(AnimationDurationMs)
                    )
                    {
                        EasingFunction = new ExponentialEase { EasingMode = EasingMode.EaseInOut }
                    };
                    // On completion, X is set to MaxWidth and the content is hidden. Hidden still
                    // reserves the content's layout space.
                    translationAnimation.Completed += (s, e) =>
                    {
                        _translateTransform.X = MaxWidth;
                        _containerContent.Visibility = Visibility.Hidden;
                    };

                    _translateTransform.BeginAnimation(TranslateTransform.XProperty, translationAnimation);
                    AnimateDownArrowRotation(true);
                }

                return;
            }

            // The content becomes visible before the slide starts, so it can be seen moving back
            // in.
            _containerContent.Visibility = Visibility.Visible;
            if (CollapsingDirection == CollapsingDirections.LeftToRight ||
                CollapsingDirection == CollapsingDirections.RightToLeft)
            {
                // The animation runs from the current X to 0, so reversing in the middle of a
                // collapse starts from wherever the content is.
                var translationAnimation = new DoubleAnimation(0, TimeSpan.FromMilliseconds(AnimationDurationMs))
                {
                    EasingFunction = new ExponentialEase { EasingMode = EasingMode.EaseInOut }
                };
                translationAnimation.Completed += (s, e) => { _translateTransform.X = 0; };

                _translateTransform.BeginAnimation(TranslateTransform.XProperty, translationAnimation);
                AnimateDownArrowRotation(false);
            }
        }

        /// <summary>
        /// The pivot is the arrow's centre; for example, a 16x16 arrow turns around (8, 8). The
        /// starting angle matches the current collapsed state.
        /// </summary>
        private void DownArrowOnLoaded(object sender, RoutedEventArgs e)
        {
            _downArrowTransform = new RotateTransform(
                GetRotateDownArrowDegrees(IsCollapsed),
                _downArrow.ActualWidth / 2,
                _downArrow.ActualHeight / 2
            );
            _downArrow.RenderTransform = _downArrowTransform;
        }

        /// <summary>
        /// RightToLeft gives 90 degrees when expanded and 270 when collapsed, LeftToRight gives the
        /// reverse, and any other direction throws.
        /// </summary>
        private double GetRotateDownArrowDegrees(bool collapsed)
        {
            if (CollapsingDirection == CollapsingDirections.RightToLeft)
            {
                return collapsed
                    ? 270
                    : 90;
            }

            if (CollapsingDirection == CollapsingDirections.LeftToRight)
            {
                return collapsed
                    ? 90
                    : 270;
            }

            throw new NotImplementedException();
        }

        /// <summary>
        /// This uses _downArrowTransform, which is created in DownArrowOnLoaded. The
        /// IsCollapsedChanged path reaches here only after loading, and the angle animates from its
        /// current value.
        /// </summary>
        private void AnimateDownArrowRotation(bool collapsed)
        {
            var angleAnimation = new DoubleAnimation(
                GetRotateDownArrowDegrees(collapsed),
                TimeSpan.FromMilliseconds(AnimationDurationMs)
            )
            {
                EasingFunction = new ExponentialEase { EasingMode = EasingMode.EaseInOut }
            };

            _downArrowTransform.BeginAnimation(RotateTransform.AngleProperty, angleAnimation);
        }
    }
}
