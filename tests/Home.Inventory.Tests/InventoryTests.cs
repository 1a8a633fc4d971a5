/*
 * Creating the testing inventory under a root with no file writes build/TestInventory.xml with no
 * items. Two items, one with a uuid and one default, are then saved, and loading from the file
 * yields equal items and the same path.
 */
using System.IO;
using Home.Inventory;
using Xunit;

namespace Home.Inventory.Tests
{
    public class InventoryTests
    {
        [Fact]
        public void MissingInventoryIsCreatedThenSavedAndLoaded()
        {
            // A random name under temp gives each run its own project root.
            string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(Path.Combine(root, "build"));
            string file = Path.Combine(root, "build", "TestInventory.xml");

            Inventory inventory = Inventory.CreateFromLocalType(root, LocalInventoryType.Testing);
            Assert.Empty(inventory.Items);
            Assert.True(File.Exists(file));

            inventory.Items.Add(new InventoryItem("11111111-22222222-33333333-44444444"));
            inventory.Items.Add(new InventoryItem());
            inventory.Save();
            // Marking the file read-only before loading shows that loading needs only read access
            // and leaves the attribute in place.
            File.SetAttributes(file, FileAttributes.ReadOnly);

            Inventory loaded = Inventory.CreateFromFile(file);
            Assert.Equal(inventory.Items, loaded.Items);
            Assert.Equal(file, loaded.Path);
            // The saved XML writes an item's uuid as an attribute of an object element.
            Assert.Contains("<object uuid=\"11111111-22222222-33333333-44444444\" />", File.ReadAllText(file));
            Assert.True((File.GetAttributes(file) & FileAttributes.ReadOnly) != 0);
            // The read-only flag is cleared first so the tree can be deleted.
            File.SetAttributes(file, FileAttributes.Normal);
            Directory.Delete(root, true);
        }
    }
}
