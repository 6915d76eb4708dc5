using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Common;
using Microsoft.ApplicationInsights;
using Microsoft.ApplicationInsights.Extensibility;
using Xunit;
using ZenreVex.Common;
using ZenreVex.Common.Infrastructure;
using ZenreVex.Common.SearchDialog;
using ZenreVex.Common.UndoRedo.Sujan;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Telemetry;

namespace CalsaLia.Tests
{
    public class UiTests
    {
        /// <summary>
        /// An editor as the view models write one: each edit pushes its inverse inside its own
        /// transaction, and the inverse is itself an edit (which gives redo).
        /// </summary>
        private class ListEditor
        {
            public readonly List<string> Items = new List<string>();
            private readonly UndoRedoManager manager;

            public ListEditor(UndoRedoManager manager) => this.manager = manager;

            public void Insert(int index, string item)
            {
                // The push sits inside its own transaction, so an Insert made within an outer
                // transaction joins that one as a single step.
                using (new UndoTransaction(manager, "Insert"))
                {
                    // Undoing this calls Remove, which pushes an Insert back; that pushed Insert
                    // is what Redo replays.
                    manager.Push(new UndoRedoOperation<ListEditor>(x => x.Remove(item)), this, "");
                    Items.Insert(index, item);
                }
            }

            public void Remove(string item)
            {
                // The index is taken before removal, so the inverse reinserts at the same place.
                int index = Items.IndexOf(item);
                manager.Push(x => x.Insert(index, item), this, "");
                Items.Remove(item);
            }
        }

        [Fact]
        public void UndoAndRedoStepThroughTheEdits()
        {
            var manager = new UndoRedoManager();
            var editor = new ListEditor(manager);
            editor.Insert(0, "a");
            editor.Insert(1, "b");

            // Each Insert is its own step, so the first undo removes only "b".
            manager.Undo();
            Assert.Equal(new[] { "a" }, editor.Items);
            manager.Undo();
            Assert.Empty(editor.Items);
            Assert.False(manager.HasUndoOperations);

            manager.Redo();
            manager.Redo();
            Assert.Equal(new[] { "a", "b" }, editor.Items);
            Assert.False(manager.HasRedoOperations);

            // A new edit after an undo drops what could have been redone.
            manager.Undo();
            // From ["a"], this gives ["c", "a"]; the undo below takes back only the "c".
            editor.Insert(0, "c");
            Assert.False(manager.HasRedoOperations);
            manager.Undo();
            Assert.Equal(new[] { "a" }, editor.Items);
        }

        [Fact]
        public void ATransactionIsUndoneAndRedoneAsOneStep()
        {
            var manager = new UndoRedoManager();
            var editor = new ListEditor(manager);
            editor.Insert(0, "x");
            // Insert and Remove in one outer transaction: a single undo turns ["a"] back into
            // ["x"].
            using (new UndoTransaction(manager, "Two"))
            {
                editor.Insert(1, "a");
                editor.Remove("x");
            }

            // The form a drag uses: opened and closed by the manager around several edits.
            var drag = new UndoTransaction("Drag");
            // StartTransaction and EndTransaction take the same instance.
            manager.StartTransaction(drag);
            editor.Insert(1, "b");
            editor.Insert(2, "c");
            manager.EndTransaction(drag);

            // The first undo takes back both of the drag's inserts at once: ["a", "b", "c"]
            // becomes ["a"].
            manager.Undo();
            Assert.Equal(new[] { "a" }, editor.Items);
            manager.Undo();
            Assert.Equal(new[] { "x" }, editor.Items);
            manager.Redo();
            Assert.Equal(new[] { "a" }, editor.Items);
            manager.Redo();
            Assert.Equal(new[] { "a", "b", "c" }, editor.Items);
        }

        private class Doubler : IConverter<int, string>
        {
            public string Convert(int value) => (value * 2).ToString();
        }

        [Fact]
        public void SyncObservableCollectionMirrorsTheSourceConverted()
        {
            var source = new ObservableCollection<int>();
            var mirror = new SyncObservableCollection<int, string>(source) { Converter = new Doubler() };

            source.Add(1);
            source.Add(3);
            source.Insert(1, 2);
            // An insert at index 1 lands at index 1 in the mirror too, giving 1, 2, 3 doubled.
            Assert.Equal(new[] { "2", "4", "6" }, mirror);

            source.RemoveAt(1);
            Assert.Equal(new[] { "2", "6" }, mirror);

            source.Clear();
            Assert.Empty(mirror);
        }

        private class Loader : LazyObservableCollection<int, string>
        {
            public Loader(List<int> keys, List<string> initialValues) : base(keys, initialValues)
            {
            }

            /// <summary>
            /// Every multiple of 4 throws.
            /// </summary>
            public override string LoadItem(int key) => key % 4 == 0 ? throw new InvalidOperationException() : "v" + key;
        }

        [Fact]
        public async Task LazyCollectionLoadsPreloadedValuesThenKeysAndSkipsFailures()
        {
            // Keys 1 and 2 stand for the preloaded values; key 4 fails and still uses an attempt.
            var loader = new Loader(new List<int> { 1, 2, 3, 4, 5, 6 }, new List<string> { "p1", "p2" });
            Assert.Equal(new[] { "p1", "p2" }, loader);

            // Asking for 2 loads keys 3 and 5, with key 4 failing in between. The return value is
            // the count loaded, and key 6 is still left.
            Assert.Equal(2, await loader.LoadNextAsync(2));
            Assert.Equal(new[] { "p1", "p2", "v3", "v5" }, loader);
            Assert.True(loader.HasItemsToLoad());

            // With BreakOnFails, failures stop a call after 2 * count attempts.
            var failing = new Loader(new List<int> { 4, 8, 12, 1 }, null);
            // A count of 1 allows 2 attempts: keys 4 and 8 both fail, so 0 is returned, and
            // LoadedItemIndex points at key 8.
            Assert.Equal(0, await failing.LoadNextAsync(1));
            Assert.Equal(1, failing.LoadedItemIndex);
            // Goes on from key 12, which fails, to key 1, which loads; no keys remain after that.
            Assert.Equal(1, await failing.LoadNextAsync(1));
            Assert.Equal(new[] { "v1" }, failing);
            Assert.False(failing.HasItemsToLoad());
        }

        [Theory]
        [InlineData("Hello World", "hello", 0)]
        [InlineData("Say Hello", "hello", 1)]
        [InlineData("World, hello there", "hello world", 2)]
        [InlineData("hello there", "hello world", int.MaxValue)]
        [InlineData("hello", "bye", int.MaxValue)]
        [InlineData(" ", "a", int.MaxValue)]
        public void SearchRanksWholeTextBeforeWordByWord(string text, string searched, int priority)
        {
            // As the cases show, the match ignores case. The priority is 0 when the text starts
            // with the search and 1 when it only contains it. It is 2 when every word is found
            // separately and int.MaxValue when any word is missing.
            Assert.Equal(priority, new SearchHitPolicyWordByWord().GetHitSearchedTextPriority(text, searched));
        }

        private class Item : ITreeItem
        {
            private readonly string path;
            public Item(string path) => this.path = path;
            public string GetPartialPath() => path;
        }

        [Fact]
        public void TreeSortPutsFoldersFirstThenItemsByPath()
        {
            var items = new List<ITreeItem>
            {
                new Item("x\\b"), new FolderTreeItem("b"), new Item("X\\a"), new FolderTreeItem("A"),
            };

            // Folders come before items, and within each group paths compare ignoring case: "A"
            // before "b", "X\a" before "x\b".
            items.Sort(new TreeItemsSortComparer());

            Assert.Equal(new[] { "A", "b", "X\\a", "x\\b" }, items.Select(x => x.GetPartialPath()));
        }

        [Fact]
        public void TelemetryNeitherBlocksNorThrowsWithoutNetwork()
        {
            // Telemetric's client: new TelemetryClient() takes the channel named in ApplicationInsights.config.
            var client = new TelemetryClient { InstrumentationKey = "00000000-0000-0000-0000-000000000000" };
            // The timing below relies on this configured channel.
            Assert.IsType<BackgroundFlushChannel>(TelemetryConfiguration.Active.TelemetryChannel);

            var watch = Stopwatch.StartNew();
            // 600 events, a metric and two flushes must together finish under 2 s.
            for (int i = 0; i < 600; i++)
            {
                client.TrackEvent(TeleEvents.ApplicationClosing, new Dictionary<string, string> { ["n"] = i.ToString() });
            }

            client.TrackMetric(TeleMetrics.AvailableMemoryMb, 1);
            client.Flush();
            client.Flush();
            Assert.True(watch.ElapsedMilliseconds < 2000, watch.ElapsedMilliseconds + " ms");
        }
    }
}
