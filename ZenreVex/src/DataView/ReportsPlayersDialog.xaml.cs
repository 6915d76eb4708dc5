using System.Data;
using System.Windows;
using System.Windows.Controls;
using ZenreVex.DataModel;
using System.Windows.Media.Effects;
using Common;
using ZenreVex.DataView;
using ZenreVex.Poker;
using ZenreVex.Common;

namespace ZenreVex.DataView
{
}
