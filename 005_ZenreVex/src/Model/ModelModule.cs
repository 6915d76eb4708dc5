using System.Linq;
using Common;
using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    /// <summary>
    /// Registers the entity repositories.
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
