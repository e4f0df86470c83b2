/*
 * Tests the model. NewAppDir makes a fresh temporary program directory and resets the static
 * settings, and LoadSample reads the sample asiter_data.xml copied next to the test assembly. The
 * facts check loading, a save and read-back round trip, the depreciation values, asset naming, and
 * zero lifespans.
 */
using System;
using System.IO;
using Xunit;

// The model keeps its register in static fields, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Asiter.Tests
{
    public class ModelTests
    {
        internal static string NewAppDir()
        {
            // A random folder under the temp path, ending with a separator because callers append
            // names to AppDir directly.
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(dir + "images");
            Asiter.AppDir = dir;
            Asiter.IsReadOnly = false;
            // Reset to null so each test sees a default owner only when a file sets one.
            Asiter.DefaultOwner = null;
            return dir;
        }

        /// <summary>
        /// Reads the hand-written asiter_data.xml in a new program directory that holds the first
        /// of the laptop's two images.
        /// </summary>
        internal static Section LoadSample()
        {
            string dir = NewAppDir();
            // The file is empty because only its existence matters: the reader drops images whose
            // file is missing, and only the first of the two exists.
            File.WriteAllText(dir + "images" + Path.DirectorySeparatorChar + "laptop.png", "");
            // the test assembly runs from a shadow copy, so its own folder comes from CodeBase
            return Load(Path.Combine(Path.GetDirectoryName(new Uri(typeof(ModelTests).Assembly.CodeBase).LocalPath), "asiter_data.xml"));
        }

        internal static Section Load(string filename)
        {
            SingleXMLDataReader reader = new SingleXMLDataReader();
            reader.Filename = filename;
            Section root = new Section();
            // Fails the calling test when the file cannot be read.
            Assert.True(reader.LoadAssets(root));
            return root;
        }

        [Fact]
        public void LoadsSectionsAssetsAndMethods()
        {
            Section root = LoadSample();
            // The default owner is read from the file into the static setting.
            Assert.Equal("Ann", Asiter.DefaultOwner);
            Assert.Equal(5m, ((StraightLineDepMethod)root.Depreciation).Lifespan);

            Section office = (Section)root.ChildrenSections[0];
            Section desks = (Section)office.ChildrenSections[0];
            Section vehicles = (Section)root.ChildrenSections[1];
            Assert.Equal("Desks", desks.Name);
            Assert.Same(office, desks.Parent);
            // Sections without their own method are expected to inherit from their parent.
            Assert.Same(office, ((InheritanceDepMethod)desks.Depreciation).ParentSection);
            Assert.Same(root, ((InheritanceDepMethod)office.Depreciation).ParentSection);
            Assert.Equal(10m, ((DecliningDepMethod)vehicles.Depreciation).SalvageValue);

            Asset laptop = (Asset)office.ChildrenAssets[0];
            Assert.Equal("Work laptop", laptop.Description);
            Assert.Equal(1000m, laptop.PurchaceValue);
            Assert.Equal(new DateTime(2025, 6, 1), laptop.PurchaceDate);
            Assert.Equal(2, laptop.Quantity);
            Assert.Equal("Bob", laptop.Owner);
            Assert.Equal("Acme", laptop.Manufacturer);
            Assert.Equal("X1", laptop.Model);
            Assert.Same(office, laptop.Section);
            // the image whose file is missing is dropped
            Assert.Equal(new object[] { "images" + Path.DirectorySeparatorChar + "laptop.png" }, laptop.ImageFilenames.ToArray());
            Assert.Equal(3m, ((DecliningDepMethod)laptop.Depreciation).Lifespan);

            Asset oak_desk = (Asset)desks.ChildrenAssets[0];
            Assert.Equal("Ann", oak_desk.Owner);
            Assert.Equal(1, oak_desk.Quantity);
            Asset van = (Asset)vehicles.ChildrenAssets[0];
            Assert.Same(vehicles, ((InheritanceDepMethod)van.Depreciation).ParentSection);
        }

        [Fact]
        public void SavedRegisterReadsBackTheSame()
        {
            Section root = LoadSample();
            SingleXMLDataWriter writer = new SingleXMLDataWriter();
            writer.Filename = Asiter.AppDir + "first.xml";
            writer.SaveAssets(root);

            // Cleared, so the assertion below proves the default owner comes from first.xml rather
            // than from the first load.
            Asiter.DefaultOwner = null;
            Section read_back = Load(Asiter.AppDir + "first.xml");
            Assert.Equal("Ann", Asiter.DefaultOwner);
            // An owner other than the default survives the save.
            Assert.Equal("Bob", ((Asset)((Section)read_back.ChildrenSections[0]).ChildrenAssets[0]).Owner);
            writer.Filename = Asiter.AppDir + "second.xml";
            writer.SaveAssets(read_back);
            // Saving the tree that was read back gives the same text, so reading loses nothing the
            // writer stores.
            Assert.Equal(File.ReadAllText(Asiter.AppDir + "first.xml"), File.ReadAllText(Asiter.AppDir + "second.xml"));
        }

        [Fact]
        public void CurrentValueByEachMethod()
        {
            Section root = LoadSample();
            Section vehicles = (Section)root.ChildrenSections[1];
            Asset oak_desk = (Asset)((Section)((Section)root.ChildrenSections[0]).ChildrenSections[0]).ChildrenAssets[0];
            DateTime bought = new DateTime(2020, 1, 1);
            // About half a year: 183 of 365 days.
            DateTime half_year = bought.AddDays(183);

            // 1000, salvage 100, 5 years: 180 a year, so about 910 after half a year
            Assert.InRange(root.Depreciation.CalculateDepreciation(1000m, bought, half_year), 909m, 911m);
            // the desk inherits through Desks and Office from the root
            Assert.InRange(oak_desk.Depreciation.CalculateDepreciation(1000m, bought, half_year), 909m, 911m);
            // The vehicles' declining method drops faster over the first half year than the
            // straight line, to about 778.
            Assert.InRange(vehicles.Depreciation.CalculateDepreciation(1000m, bought, half_year), 778m, 779m);
            // Five years on, the value equals the salvage value of 10.
            Assert.Equal(10m, vehicles.Depreciation.CalculateDepreciation(1000m, bought, bought.AddYears(5)));
        }

        [Fact]
        public void AssetNamesSortAndMakeFileNames()
        {
            Asset nameless = new Asset();
            Asset other_nameless = new Asset();
            Asset lamp = new Asset();
            lamp.Name = "What? \"Big\" <lamp>*|";
            // Two assets with no name compare as equal.
            Assert.Equal(0, nameless.CompareTo(other_nameless));
            // The characters ? " < > * | are removed and the spaces are kept, giving the name used
            // for image files in AddImage_Click.
            Assert.Equal("What Big lamp", lamp.SafeName);
        }

        [Fact]
        public void ZeroLifespanIsInvalid()
        {
            StraightLineDepMethod straight_line = new StraightLineDepMethod();
            DecliningDepMethod declining = new DecliningDepMethod();
            DateTime today = DateTime.Today;
            // Assert.Throws matches the exact type Exception, not a subclass; ShowAsset shows this
            // message in place of the current value.
            Assert.Equal("invalid lifespan", Assert.Throws<Exception>(delegate { straight_line.CalculateDepreciation(1000m, today, today); }).Message);
            Assert.Equal("invalid lifespan", Assert.Throws<Exception>(delegate { declining.CalculateDepreciation(1000m, today, today); }).Message);
        }
    }
}
