using System.Linq;
using System.Windows;
using Common;
using ProtoBuf;
using ZenreVex.Common;
using ZenreVex.DataView;

namespace ZenreVex.Model
{
    /// <summary>
    /// Registers the entity repositories; saves the base profiles where there are none.
    /// </summary>
    public class ModelModule
    {
        private static bool isProtoMetadataLoaded;

        /// <summary>
        /// Registers the protobuf contracts of this assembly and builds the serializers of the stored
        /// types, once, before the first load.
        /// </summary>
        public static void LoadProtoMetadata()
        {
            if (isProtoMetadataLoaded)
                return;
            ProtoContractsMetadata.Add(typeof(ModelModule).Assembly);
            Serializer.PrepareSerializer<MultiEntity>();
            Serializer.PrepareSerializer<ProtoObject>();
            isProtoMetadataLoaded = true;
        }

        public void Initialize()
        {
            Workflow.RegisterInstance(new Repository<Filter>());
            Workflow.RegisterInstance(new Repository<ExpressionStat>());
            Workflow.RegisterInstance(new Repository<Badge>());
            Workflow.RegisterInstance(new Repository<HudProfile>());
            Workflow.RegisterInstance(new Repository<PopupProfile>());
            Workflow.RegisterInstance(new Repository<TemplatedBackground>());
            Workflow.RegisterInstance(new Repository<TemplatedBorder>());
            Workflow.RegisterInstance(new Repository<PlayerAlias>());
            Workflow.RegisterInstance(new Repository<FilterGroup>());
            SaveBaseProfiles();
        }

        /// <summary>
        /// Where there is no HUD (popup) profile, as at the first start, saves the plainest base one
        /// (IsBase) for the user to start from: one page with a one-cell stats table of the stack size.
        /// </summary>
        public static void SaveBaseProfiles()
        {
            var hudProfiles = Workflow.Get<Repository<HudProfile>>();
            if (hudProfiles.ListObjects.Count == 0)
                hudProfiles.Save(new HudProfile { Name = "Base", IsBase = true, Popup = BasePopup() });
            var popupProfiles = Workflow.Get<Repository<PopupProfile>>();
            if (popupProfiles.ListObjects.Count == 0)
                popupProfiles.Save(new PopupProfile { Name = "Base", IsBase = true, Popup = BasePopup() });
        }

        private static Popup BasePopup()
        {
            var cell = StatsTableCell.Default;
            cell.Content = new SystemStatCellContent { EntityId = ManualTreeHelper.SystemStatStacksize };
            var table = new StatsTable { ColumnCount = 1, RowCount = 1, Cells = { cell } };
            return new Popup(new[] { new StatPage { Name = "Main", StatPageItems = { new StatPageItem { Bounds = new Rect(0, 0, double.NaN, double.NaN), Content = table } } } });
        }

        /// <summary>
        /// Deletes the entities flagged ShouldBeRemovedIfNotPurchased whose pack the user has not
        /// purchased.
        /// </summary>
        public static void RemoveHighlyLockedMultiEntities<T>() where T : MultiEntity
        {
            var repository = Workflow.Get<Repository<T>>();
            repository?.ListObjects.Where(x => x.ShouldBeRemovedIfNotPurchased && !PacksProvider.PurchasedPacksIds.Contains(x.PackId ?? ""))
                .ToList().ForEach(repository.Remove);
        }
    }
}
