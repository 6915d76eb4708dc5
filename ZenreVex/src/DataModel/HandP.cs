/*
 * Declares an empty class whose only member is a parameterless constructor that does nothing.
 */
namespace ZenreVex.DataModel
{
    using System.Windows;

    public class HandP
    {
        public HandP()
        {

        }

    }
}
