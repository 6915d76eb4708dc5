/*
 * Returns the first child, in collection order, that is a FrameworkElement and satisfies the
 * predicate. Other children are skipped without calling the predicate, and null means no match.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Common.Extensions
{
    public static class UIElementCollectionExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static FrameworkElement FirstFrameworkElementOrDefault(this
            UIElementCollection coll,
            Func<FrameworkElement, bool> predicate)
        {
            foreach (var child in coll)
            {
                if (child is FrameworkElement && predicate((FrameworkElement) child))
                {
                    return (FrameworkElement) child;
                }
            }
            return null;
        }
    }
}
