/*
 * Declares a module class whose Initialize method has an empty body.
 */
using System.Windows.Controls;
using ZenreVex.DataModel;

namespace ZenreVex.DataModel
{
    public class DataModelModule
    {
        public void Initialize()
        {
        }
    }
}
