/*
 * Animates a popup panel of add-buttons open in stages. When the popup opens, the root grid widens
 * from half scale, then slides up into place, and then the close button, caption and five
 * add-buttons fade and slide in one after another. Each stage checks Popup.IsOpen before starting
 * the next, so closing the popup part-way stops the sequence. The isOpened flag is set at opening
 * and cleared when the sequence ends or is cut short, and while it is set the add-button click
 * does not toggle the popup.
 */
using System;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using Common;
using PopupHudEditor.Popup.Commands.CreateTable;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Interaction logic for StatPageStartingDialogView.xaml
    /// </summary>
	public partial class StatPageStartingDialogView
	{
		/// <summary>
		/// Milliseconds for each button's slide and fade, and for the grid's slide up.
		/// </summary>
		private const int AnimationDuration = 150;
		/// <summary>
		/// Delay in milliseconds between button starts: for example, ButtonAddNotes begins 75 + 4 *
		/// 100 = 475 ms after the slide-up completes.
		/// </summary>
		private const int AnimationOffset = 100;

		public StatPageStartingDialogView()
		{
			InitializeComponent();
		}

		public CreateTableCommandParameter CreateTableCommandParameter { get; set; }

		/// <summary>
		/// True from OnOpened until the last button's fade completes, or until the sequence stops
		/// because the popup closed.
		/// </summary>
		private bool isOpened = false;

		private void OnLoaded(object sender, EventArgs e)
		{
			InitAnimation(0);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InitAnimation(int opacity)
		{
			ButtonAddTable.Opacity = opacity;
			ButtonAddHands.Opacity = opacity;
			ButtonAddTabs.Opacity = opacity;
			ButtonAddPreflopDiagram.Opacity = opacity;
			ButtonAddHands.Opacity = opacity;
			ButtonAddNotes.Opacity = opacity;

			CloseButton.Opacity = opacity;
			CreateTextBlock.Opacity = opacity;

			Popup.Opacity = opacity;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnOpened(object sender, EventArgs e)
		{
			isOpened = true;

			// Hides every element again so that a reopening starts from the same invisible state
			// as the first one.
			InitAnimation(0);

			Popup.Opacity = 1;

			// The grid starts shifted down by its height less 20 pixels and showAnimation moves it
			// to 0; a 300-pixel grid starts at 280.
			var tMove = new TranslateTransform(0, RootBorder.ActualHeight - 20);

			var transformGroup = new TransformGroup();
			transformGroup.Children.Add(tMove);

			// Centring on half the width makes the widening from 0.5 to 1 spread evenly from the
			// middle.
			var scaleTransform = new ScaleTransform(0.5, 1)
			{
				CenterX = RootGrid.ActualWidth / 2
			};
			transformGroup.Children.Add(scaleTransform);

			RootGrid.RenderTransform = transformGroup;

			DoubleAnimation scaleXAnimation = new DoubleAnimation(
								1,
								TimeSpan.FromMilliseconds(75)
							  )
			{
				EasingFunction =
						new ExponentialEase { EasingMode = EasingMode.EaseInOut }
			};
			// The Completed handlers are nested so each stage starts only after the one before
			// finishes.
			scaleXAnimation.Completed += delegate (object s2, EventArgs e2)
			{
				if (Popup.IsOpen)
				{
					DoubleAnimation showAnimation = new DoubleAnimation(
						0, 
						TimeSpan.FromMilliseconds(AnimationDuration)
					)
					{
						EasingFunction =
								new ExponentialEase { EasingMode = EasingMode.EaseInOut }
					};

					showAnimation.Completed += delegate (object s1, EventArgs e1) {
						if (Popup.IsOpen)
						{
							CloseButton.AnimateOpacity(
							1.0d,
							75,
							new ExponentialEase() { EasingMode = EasingMode.EaseOut },
							FillBehavior.Stop,
							() => CloseButton.Opacity = Popup.IsOpen ? 1.0d : 0,
							0);

							CreateTextBlock.AnimateOpacity(
								1.0d,
								75,
								new ExponentialEase() { EasingMode = EasingMode.EaseOut },
								FillBehavior.Stop,
								() => CreateTextBlock.Opacity = Popup.IsOpen ? 1.0d : 0,
								0);

							AnimateButton(ButtonAddTable, AnimationDuration, 75 + 0 * AnimationOffset);
							AnimateButton(ButtonAddTabs, AnimationDuration, 75 + 1 * AnimationOffset);
							AnimateButton(ButtonAddPreflopDiagram, AnimationDuration, 75 + 2 * AnimationOffset);
							AnimateButton(ButtonAddHands, AnimationDuration, 75 + 3 * AnimationOffset);
							// Only this button's completion clears isOpened, because every button
							// has the same duration and this one has the largest offset, so it
							// finishes last.
							AnimateButton(ButtonAddNotes, AnimationDuration, 75 + 4 * AnimationOffset)
								.Completed += delegate (object s, EventArgs e3)
								{
									isOpened = false;
								};
						}
						else 
							isOpened = false;
					};
					tMove.BeginAnimation(
						TranslateTransform.YProperty, 
						showAnimation);
				}
				else
					isOpened = false;
			};

			scaleTransform.BeginAnimation(ScaleTransform.ScaleXProperty, scaleXAnimation);
		}

		/// <summary>
		/// Slides the element in from 60 pixels to the left while it fades in, both delayed by
		/// offset. It returns the fade animation so the caller can hook its completion.
		/// </summary>
		private DoubleAnimation AnimateButton(UIElement el, int duration, int offset)
		{
			var tMove = new TranslateTransform();
			el.RenderTransform = tMove;

			var moveAni = new DoubleAnimation(-60.0, 0.0, TimeSpan.FromMilliseconds(duration))
			{
				BeginTime = TimeSpan.FromMilliseconds(offset),
				EasingFunction = new ExponentialEase { EasingMode = EasingMode.EaseOut }
			};

			tMove.BeginAnimation(TranslateTransform.XProperty, moveAni);

			// FillBehavior.Stop drops the animated value at the end, so the Completed handler sets
			// the final opacity itself: 1 if the popup is still open, 0 if it has closed.
			var opacityAni = new DoubleAnimation(0.0, 1, TimeSpan.FromMilliseconds(duration), FillBehavior.Stop)
			{
				BeginTime = TimeSpan.FromMilliseconds(offset)
			};

			opacityAni.Completed += delegate (object s, EventArgs e)
			{
				el.Opacity = Popup.IsOpen ? 1 : 0;
			};

			el.BeginAnimation(UIElement.OpacityProperty, opacityAni);

			return opacityAni;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AddButton_Click(object sender, RoutedEventArgs e)
		{
			// Ignored while the opening sequence runs, so repeated clicks cannot toggle the popup
			// mid-animation.
			if (!isOpened)
				Popup.IsOpen = !Popup.IsOpen;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CloseButton_Click(object sender, RoutedEventArgs e)
		{
			Popup.IsOpen = false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void HidePopup(object sender, RoutedEventArgs e)
		{
			Popup.IsOpen = false;
		}
	}
}
