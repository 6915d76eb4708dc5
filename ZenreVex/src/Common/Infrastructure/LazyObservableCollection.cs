/*
 * Base for a collection that grows one item at a time, first from an in-memory list of loaded
 * values, then through the subclass's LoadItem on a background task. One counter, LoadedItemIndex,
 * indexes both lists, so keys at positions covered by the in-memory list are never loaded. Each
 * step advances the counter even when the value is null or loading threw, and only non-null values
 * are added. The batch method repeats steps until enough items arrive, attempts run out, data ends
 * or cancellation is requested.
 */
#region

using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Common;
using ZenreVex.DataView;
using Gurock.SmartInspect;

#endregion

namespace ZenreVex.Common.Infrastructure
{
    /// <summary>
    ///     Коллекция TValue значений, получаемых из хранилища по ключам TKey.
    ///     Можно догружать следующие значения по LoadNextAsync(int count).
    ///     Также содержит расширенный метод LoadNextAsync() для получения следующего загруженного значения и предзагрузки следующих элементов.
    ///     Предзагрузка берется из initialValues (если null - то не будет предзагрузки из памяти, если !null - то будет),
    ///     Предзагрузка ведется от последнего загруженного элемента до конца initialValues.
    /// </summary>
    public abstract class LazyObservableCollection<TKey, TValue> : ThreadSafeObservableCollection<TValue>
    {
        private readonly List<TKey>   keys;
        private readonly List<TValue> initialValues;
        private readonly SessionAdvanced log;
        private readonly object    lockSync;

        /// <summary>
        /// When true, a batch stops after 2 × count attempts even if fewer items arrived; when
        /// false it keeps going until data ends.
        /// </summary>
        public bool BreakOnFails;
        /// <summary>
        /// Checked before each step of a batch and reset at its start and end, so a request made
        /// between batches has no effect.
        /// </summary>
        public bool CancelLoadingRequested;

        /// <summary>
        /// Position of the last consumed entry across initialValues and keys; -1 means nothing is
        /// consumed.
        /// </summary>
        private int loadedItemIndex = -1;

        /// <summary>
        ///     Метод который выгружает элемент TValue из хранилища по ключу TKey.
        ///     Можно использовать для хранилищ типа базы данных или файловой системы.
        /// </summary>
        /// <param name="key"></param>
        public abstract TValue LoadItem(TKey key);

        /// <param name="keys">ключи для выгрузки элементов TValue из хранилища по TKey</param>
        /// <param name="initialValues">последовательность загруженных значений TValue. Если != Null, то метод предзагрузки активирован</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected LazyObservableCollection(List<TKey> keys, List<TValue> initialValues = null, SessionAdvanced log = null) : base(initialValues)
        {
            lockSync = new object();
            BreakOnFails = true;
            this.keys = keys;
            this.initialValues = initialValues;
            this.log = log ?? LogSessions.Main;

            // Initial values count as consumed: with 3 of them and 5 keys, the next step loads
            // keys[3]. Entries appended to the same list later are taken from memory first.
            if (initialValues != null)
            {
                LoadedItemIndex = initialValues.Count - 1;
            }
        }

        public int LoadedItemIndex
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return loadedItemIndex; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { loadedItemIndex = value; }
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<int> LoadNextAsync(int count)
        {
            var c = 0;
            var i = 0;
            CancelLoadingRequested = false;
            // Example: count 5 with BreakOnFails ends after 10 attempts even if only 3 gave
            // non-null values.
            while (HasItemsToLoad() && c < count && (!BreakOnFails || i < 2 * count) && !CancelLoadingRequested)
            {
                if (await LoadNextAsync() != null)
                {
                    c++;
                }
                i++;
            }

            CancelLoadingRequested = false;
            return c;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool HasItemsToLoad()
        {
            return (initialValues != null && initialValues.Count > LoadedItemIndex + 1) || (keys.Count > LoadedItemIndex + 1);
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual async Task<TValue> LoadNextAsync()
        {
            TValue res;
            if (initialValues != null)
            {
                if (initialValues.Count > LoadedItemIndex + 1)
                {
                    var preLoadedObj = initialValues[LoadedItemIndex + 1];
                    if (preLoadedObj != null)
                    {
                        Add(preLoadedObj);
                    }

                    LoadedItemIndex++;

                    res = preLoadedObj;
                }
                else if (keys.Count > LoadedItemIndex + 1)
                {
                    // LoadItemInternal reads the counter on the worker thread, so the increment
                    // must stay after the await.
                    var nextObjTask = Task.Factory.StartNew(LoadItemInternal);
                    var nextObj     = await nextObjTask;
                    if (nextObj != null)
                    {
                        Add(nextObj);
                    }

                    // Advancing on a null result moves past a key that failed to load instead of
                    // retrying it on every call.
                    LoadedItemIndex++;
                    res = nextObj;
                }
                else
                {
                    res = default(TValue);
                }
            }
            else
            {
                if (keys.Count > LoadedItemIndex + 1)
                {
                    var nextObjTask = Task.Factory.StartNew(LoadItemInternal);
                    var nextObj     = await nextObjTask;
                    if (nextObj != null)
                    {
                        Add(nextObj);
                    }

                    LoadedItemIndex++;

                    res = nextObj;
                }
                else
                {
                    res = default(TValue);
                }
            }

            return res;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void ClearItems()
        {
            base.ClearItems();
            // Resetting to -1 restarts loading from the first initialValues entry and keys[0].
            LoadedItemIndex = -1;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private TValue LoadItemInternal()
        {
            try
            {
                return LoadItem(keys[LoadedItemIndex + 1]);
            }
            catch (Exception ex)
            {
                // Failures are logged as warnings and become the default value, which for
                // reference types is the null the callers skip.
                log?.LogExceptionUnique("in " + GetType().Name + ".LoadNextAsync", ex, GetType().Name, Level.Warning);
                return default(TValue);
            }
        }
    }
}
