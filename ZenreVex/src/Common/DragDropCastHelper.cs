/*
 * Moves drag-and-drop payloads between sources and targets through typed interfaces. GetDragData
 * collects a source's payload into a DragInfo, either one object from an IDragSource or several
 * from an IMultipleDragSource. CanDrop asks the target whether it accepts that payload. Drop then
 * hands the payload to the target. Each supported payload type gets its own check that pairs a
 * DragInfo.GetData lookup with the matching IDropReceiver interface.
 */
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Model;
using ZenreVex.PopupHudEditor;
using System.Collections.Generic;

namespace ZenreVex.Common
{
	public class DragDropCastHelper
	{
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DragInfo GetDragData(object dragSource)
        {
            DragInfo dragInfo = new DragInfo();

            // data stays null on the multiple-source path, so only a single source's payload is
            // added below. A source that implements neither interface gets an empty DragInfo
            // rather than null.
            object data = null;
            if (dragSource is IDragSource)
            {
                data = dragSource.Cast<IDragSource>().GetDragData();
                // A single source with no payload cancels the drag by returning null instead of an
                // empty DragInfo.
                if (data == null)
                    return null;
            }
            else if (dragSource is IMultipleDragSource)
            {
                // Each object from GetDragDatas is passed to AddDataAndCast. If nothing lands in
                // Datas, the drag is cancelled with null.
                dragSource.Cast<IMultipleDragSource>().GetDragDatas().NotNull().ForEach(dragInfo.AddDataAndCast);
                if (dragInfo.Datas.Count == 0)
                    return null;
            }

            if (data != null)
            {
                dragInfo.AddDataAndCast(data);
            }
            
            return dragInfo;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool CanDrop(object dropTarget, DragInfo dragInfo)
        {
            // The whole-DragInfo receiver is asked first. If it declines, the typed checks below
            // still run, and the first OnDragOver that returns true decides.
            if (dropTarget is IDropReceiver<DragInfo> && (dropTarget as IDropReceiver<DragInfo>).OnDragOver(dragInfo))
                return true;

            // Each typed check needs three things: a payload of that type in dragInfo, a target
            // that implements the matching receiver, and that receiver's OnDragOver returning
            // true.
            if (dragInfo.GetData<Filter>() != null && dropTarget is IDropReceiver<Filter> && (dropTarget as IDropReceiver<Filter>).OnDragOver(dragInfo.GetData<Filter>()))
                return true;

            if (dragInfo.GetData<Badge>() != null && dropTarget is IDropReceiver<Badge> && (dropTarget as IDropReceiver<Badge>).OnDragOver(dragInfo.GetData<Badge>()))
                return true;

            if (dragInfo.GetData<ExpressionStat>() != null && dropTarget is IDropReceiver<ExpressionStat> && (dropTarget as IDropReceiver<ExpressionStat>).OnDragOver(dragInfo.GetData<ExpressionStat>()))
                return true;

            if (dragInfo.GetData<StatPageItemViewModel>() != null && dropTarget is IDropReceiver<StatPageItemViewModel> && (dropTarget as IDropReceiver<StatPageItemViewModel>).OnDragOver(dragInfo.GetData<StatPageItemViewModel>()))
                return true;

            if (dragInfo.GetData<List<ITreeItem>>() != null && dropTarget is IDropReceiver<
                           List<ITreeItem>> && (dropTarget as IDropReceiver<List<ITreeItem>>).OnDragOver(dragInfo.GetData<List<ITreeItem>>()))
            {
                return true;
            }

            if (dragInfo.GetData<PostflopDiagramDragInfo>() != null && dropTarget is IDropReceiver<PostflopDiagramDragInfo> && dropTarget.Cast<IDropReceiver<PostflopDiagramDragInfo>>().OnDragOver(dragInfo.GetData<PostflopDiagramDragInfo>()))
                return true;

            if (dragInfo.GetData<StatsTableCellViewModel>() != null && dropTarget is IDropReceiver<StatsTableCellViewModel> && dropTarget.Cast<IDropReceiver<StatsTableCellViewModel>>().OnDragOver(dragInfo.GetData<StatsTableCellViewModel>()))
                return true;

            // Reached when the target implements none of the receivers or every matching receiver
            // declines.
            return false;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Drop<T>(T data, object dropTarget)
        {
            if (dropTarget is IDropReceiver<T>)
                (dropTarget as IDropReceiver<T>).Receive(data);
        }

        /// <summary>
        /// Unlike CanDrop, this does not stop at the first match and never calls OnDragOver. A
        /// target that implements several receiver interfaces gets Receive once for each payload
        /// type present.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Drop(object dropTarget, DragInfo dragInfo)
		{
            if (dropTarget is IDropReceiver<DragInfo>)
                (dropTarget as IDropReceiver<DragInfo>).Receive(dragInfo);

            if (dragInfo.GetData<Filter>() != null && dropTarget is IDropReceiver<Filter>)
                (dropTarget as IDropReceiver<Filter>).Receive(dragInfo.GetData<Filter>());

            if (dragInfo.GetData<Badge>() != null && dropTarget is IDropReceiver<Badge>)
                (dropTarget as IDropReceiver<Badge>).Receive(dragInfo.GetData<Badge>());

            if (dragInfo.GetData<ExpressionStat>() != null && dropTarget is IDropReceiver<ExpressionStat>)
                (dropTarget as IDropReceiver<ExpressionStat>).Receive(dragInfo.GetData<ExpressionStat>());

            if (dragInfo.GetData<StatPageItemViewModel>() != null && dropTarget is IDropReceiver<StatPageItemViewModel>)
                (dropTarget as IDropReceiver<StatPageItemViewModel>).Receive(dragInfo.GetData<StatPageItemViewModel>());

            if (dragInfo.GetData<List<ITreeItem>>() != null && dropTarget is IDropReceiver<List<ITreeItem>>)
                (dropTarget as IDropReceiver<List<ITreeItem>>).Receive(dragInfo.GetData<List<ITreeItem>>());

            if (dragInfo.GetData<PostflopDiagramDragInfo>() != null && dropTarget is IDropReceiver<PostflopDiagramDragInfo>)
                (dropTarget as IDropReceiver<PostflopDiagramDragInfo>).Receive(dragInfo.GetData<PostflopDiagramDragInfo>());

            if (dragInfo.GetData<StatsTableCellViewModel>() != null && dropTarget is IDropReceiver<StatsTableCellViewModel>)
                (dropTarget as IDropReceiver<StatsTableCellViewModel>).Receive(dragInfo.GetData<StatsTableCellViewModel>());
        }
    }

    /// <summary>
    /// Implemented by drag sources that offer a single payload; GetDragData treats a null return as
    /// no drag.
    /// </summary>
    public interface IDragSource
    {
        object GetDragData();
    }

    public interface IDragItemSource
    {
        DragItemInfo GetDragItem();
    }

    /// <summary>
    /// Implemented by drag sources that offer several payloads at once, each added to the same
    /// DragInfo.
    /// </summary>
    public interface IMultipleDragSource
    {
        IEnumerable<object> GetDragDatas();
    }

    /// <summary>
    /// Implemented once per payload type a drop target accepts.
    /// </summary>
    public interface IDropReceiver<T>
    {
        void Receive(T data);
        /// <summary>
        /// Returning true lets CanDrop accept the drop for this payload type.
        /// </summary>
        bool OnDragOver(T dragData);
    }
}
