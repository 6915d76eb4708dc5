using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Model;

namespace ZenreVex.Common
{
    /// <summary>
    /// Entity look-ups and saving through the Repository&lt;T&gt; registered in Workflow.
    /// </summary>
    public static class MultyEntityExtensions
    {
        /// <summary>
        /// Null when no entity has the id or the repository is not registered.
        /// </summary>
        public static T GetEntity<T>(this int id) where T : MultiEntity => Workflow.Get<Repository<T>>()?.Get(id);

        public static T GetEntityOrThrow<T>(this int id) where T : MultiEntity =>
            id.GetEntity<T>() ?? throw new KeyNotFoundException($"{typeof(T).Name} {id} not found");

        public static bool IsValidEntityId<T>(this int id) where T : MultiEntity => id.GetEntity<T>() != null;

        public static Filter GetFilter(this int id) => id.GetEntity<Filter>();

        /// <summary>
        /// One item per id, null where no filter has it.
        /// </summary>
        public static IEnumerable<Filter> GetFilters(this IEnumerable<int> ids) => ids.Select(GetFilter);

        /// <summary>
        /// The entities found, in the order of the ids; unknown ids are left out.
        /// </summary>
        public static IEnumerable<T> GetEntities<T>(this IEnumerable<int> ids) where T : MultiEntity =>
            ids.Select(GetEntity<T>).Where(x => x != null);

        public static IEnumerable<Filter> GetEntities(this IEnumerable<int> ids) => ids.GetEntities<Filter>();

        /// <summary>
        /// Saves through the repository of the entity's type (its file alone when none is registered),
        /// then publishes MultiEntitySaved&lt;T&gt;.
        /// </summary>
        public static T SaveEntity<T>(this T entity) where T : MultiEntity
        {
            var repository = Workflow.Get<Repository<T>>();
            if (repository != null)
                repository.Save(entity);
            else
                entity.WriteFile();
            Workflow.EventAggregator?.GetEvent<MultiEntitySaved<T>>().Publish(entity);
            return entity;
        }
    }
}
