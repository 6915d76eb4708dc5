/*
 * Attached properties that keep a TextBox's text and an int Value in step. Setting Value writes it
 * into Text using invariant culture, and once Enable turns true, each text edit that parses as an
 * int is written back to Value. A static flag stops that write-back from echoing into Text again.
 */
using System.Windows;
using System.Windows.Controls;
using System.Globalization;

namespace ZenreVex.Common
{
    public class IntTextBoxBehavior
    {
        // Using a DependencyProperty as the backing store for Value.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.RegisterAttached("Value", typeof(int), typeof(IntTextBoxBehavior), new PropertyMetadata(0,ValueChanged));

        /// <summary>
        /// Shared by every TextBox and true only while the TextChanged handler writes Value.
        /// </summary>
        static bool changingTextProperty = false;

        private static void ValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {            
            // Skipping the write keeps typed text as entered, e.g. "007" parses to 7 but Text
            // stays "007".
            if (!changingTextProperty)
                ((TextBox)d).Text = ((int)e.NewValue).ToString(CultureInfo.InvariantCulture);
        }

        public static int GetValue(DependencyObject obj)
        {
            return (int)obj.GetValue(ValueProperty);
        }

        public static void SetValue(DependencyObject obj, int value)
        {
            obj.SetValue(ValueProperty, value);
        }

        public static readonly DependencyProperty EnableProperty = DependencyProperty.RegisterAttached("Enable", typeof(bool), typeof(IntTextBoxBehavior), new PropertyMetadata(false,EnableChanged));

		private static void EnableChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			// Only a change to true attaches the handler; setting false detaches nothing.
			if ((bool)e.NewValue)
			{
				TextBox tb = (TextBox)d;
				tb.Text = GetValue(tb).ToString(CultureInfo.InvariantCulture);
				tb.TextChanged+= (s, e1) =>
				{
					int value;
					// Empty, partial ("-") or out-of-range text leaves Value at its last parsed
					// number.
					if (!int.TryParse(tb.Text, out value))
					{
						return;
					}
					changingTextProperty = true;
					IntTextBoxBehavior.SetValue(tb, value);
					changingTextProperty = false;
				};
			}
		}

        public static bool GetEnable(DependencyObject obj)
        {
            return (bool)obj.GetValue(EnableProperty);
        }

        public static void SetEnable(DependencyObject obj, bool value)
        {
            obj.SetValue(EnableProperty, value);
        }
    }
}
