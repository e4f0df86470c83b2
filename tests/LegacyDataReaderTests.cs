/*
 * Checks that the legacy reader returns false when there is no data folder. Then, with an Office
 * folder holding a Desks folder and three asset files, it checks that the reader builds folders as
 * sections and files as assets, linked to their parents and inheriting their methods.
 */
using System.IO;
using Xunit;

namespace Asiter.Tests
{
    public class LegacyDataReaderTests
    {
        private static void WriteAsset(string filename, string name)
        {
            // The name is inserted into the XML as it stands, so the test names contain no markup
            // characters.
            File.WriteAllText(filename, "<asset><name>" + name + "</name><purchace-value>100</purchace-value></asset>");
        }

        [Fact]
        public void ReadsFoldersAsSectionsAndFilesAsAssets()
        {
            string dir = ModelTests.NewAppDir();
            Section root = new Section();
            // NewAppDir creates no data folder, so this returns false and the same root is used
            // again below.
            Assert.False(new LegacyDataReader().LoadAssets(root));

            string office = dir + "data" + Path.DirectorySeparatorChar + "Office" + Path.DirectorySeparatorChar;
            // Also creates the data and Office folders above Desks.
            Directory.CreateDirectory(office + "Desks");
            WriteAsset(office + "Laptop.xml", "Laptop");
            WriteAsset(office + "Printer.xml", "Printer");
            WriteAsset(office + "Desks" + Path.DirectorySeparatorChar + "Oak desk.xml", "Oak desk");
            Assert.True(new LegacyDataReader().LoadAssets(root));

            // The reader gives the root no method.
            Assert.Null(root.Depreciation);
            Section read_office = (Section)root.ChildrenSections[0];
            Section desks = (Section)read_office.ChildrenSections[0];
            Assert.Equal("Office", read_office.Name);
            Assert.Same(root, ((InheritanceDepMethod)read_office.Depreciation).ParentSection);
            Assert.Same(read_office, desks.Parent);
            // Laptop and Printer only; the oak desk belongs to Desks.
            Assert.Equal(2, read_office.ChildrenAssets.Count);
            Asset oak_desk = (Asset)desks.ChildrenAssets[0];
            Assert.Equal("Oak desk", oak_desk.Name);
            Assert.Equal(100m, oak_desk.PurchaceValue);
            Assert.Same(desks, ((InheritanceDepMethod)oak_desk.Depreciation).ParentSection);
        }
    }
}
