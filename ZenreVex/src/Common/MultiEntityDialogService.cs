/*
 * Declares a dialog service implementing IMultiEntityDialogService, adding no members.
 */
namespace ZenreVex.Common
{
    using System.Runtime.CompilerServices;
    using System.Windows;
    using Storage;

    public class MultiEntityDialogService : IMultiEntityDialogService
    {
    }
}
