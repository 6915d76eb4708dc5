using System.Windows;
using System.Windows.Controls;
using Common;
using ZenreVex.DataModel;
using ZenreVex.Poker;
using ZenreVex.Common;

namespace ZenreVex.DataView
{
}
