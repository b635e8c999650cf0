/*
 * Checks that the index manager keeps its index list and active index in the config file and
 * creates, renames and deletes the matching folders. It also checks that the active index and
 * invalid or duplicate names are refused and leave the state unchanged.
 */
using System;
using System.IO;
using ObvaTor.Core.Services.Implementation;
using ObvaTor.Core.Services.IndexManager;
using Xunit;

namespace DocumentAnnotator.Tests.Core
{
    public class IndexManagerTests
    {
        [Fact]
        public void AddRenameActivateAndRemoveAreSavedAndMadeInTheFolders()
        {
            // The test locator is created first, so the default index and the managers below work
            // against its folders and config.
            var locator = new TestLocator();
            string indexes = locator.GetIndexesDirectory();
            IndexManager.InitDefaultIndex();
            var manager = new IndexManager();

            manager.AddIndex("News");
            Assert.True(Directory.Exists(Path.Combine(indexes, "News")));
            manager.RenameIndex("News", "Archive");
            Assert.False(Directory.Exists(Path.Combine(indexes, "News")));
            Assert.True(Directory.Exists(Path.Combine(indexes, "Archive")));
            manager.SetActiveIndex("Archive");
            // "Default" can be removed here only because "Archive" has become the active index.
            manager.RemoveIndex("Default");
            Assert.False(Directory.Exists(Path.Combine(indexes, "Default")));

            // A fresh config manager reads the file back, so the assertions check what was written
            // to disk rather than what a manager holds in memory.
            IndexManagerConfig saved = new XmlFileConfigManager(Path.Combine(locator.Dir, "config.xml")).GetIndexConfig();
            Assert.Equal(new[] { "Archive" }, saved.Indexes);
            Assert.Equal("Archive", saved.ActiveIndex);
            // A new manager reads the saved config and maps "Archive" to its folder under the
            // indexes directory.
            Assert.Equal(Path.Combine(indexes, "Archive"), new IndexManager().GetIndexDirectory("Archive"));
        }

        [Fact]
        public void ActiveIndexStaysAndInvalidNamesAreRefused()
        {
            var locator = new TestLocator();
            IndexManager.InitDefaultIndex();
            var manager = new IndexManager();

            // The active index can be neither removed nor renamed, whatever the case of its name.
            Assert.Throws<ArgumentException>(() => manager.RemoveIndex("Default"));
            Assert.Throws<ArgumentException>(() => manager.RemoveIndex("DEFAULT"));
            Assert.Throws<ArgumentException>(() => manager.RenameIndex("Default", "Other"));
            Assert.Throws<ArgumentException>(() => manager.RenameIndex("default", "Other"));
            Assert.Throws<ArgumentException>(() => manager.AddIndex("bad/name"));
            // A case variant of an existing name counts as a duplicate.
            Assert.Throws<ArgumentException>(() => manager.AddIndex("default"));
            Assert.Throws<ArgumentException>(() => manager.AddIndex(".."));
            // None of the refused calls changed the list, the active index or the folder.
            Assert.Equal(new[] { "Default" }, manager.GetIndexNames());
            Assert.Equal("Default", manager.GetActiveIndex());
            Assert.True(Directory.Exists(Path.Combine(locator.GetIndexesDirectory(), "Default")));

            manager.AddIndex("News");
            // Removal matches the name ignoring case.
            manager.RemoveIndex("NEWS");
            Assert.Equal(new[] { "Default" }, manager.GetIndexNames());
        }
    }
}
