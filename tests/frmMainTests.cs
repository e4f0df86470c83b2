/*
 * Opens the main window on the sample register and works it as a user would: it selects tree
 * nodes, fills fields found by their label names, and clicks Apply and the menu items. It then
 * checks the register in memory or as saved. Show creates a real window, so these tests need a
 * display.
 */
using System;
using System.Windows.Forms;
using Xunit;

namespace Asiter.Tests
{
    /// <summary>
    /// Drives the main window under a display, through its menus and its Apply buttons.
    /// </summary>
    public class frmMainTests
    {
        private static frmMain Open()
        {
            // Loading the sample also points AppDir at a fresh directory, so Save writes there.
            Asiter.AssetTree = ModelTests.LoadSample();
            frmMain form = new frmMain();
            form.Show();
            return form;
        }

        private static Control Field(frmMain form, string panel, string name)
        {
            // Finds the panel by name anywhere in the form, then the control directly inside it by
            // its label name.
            return form.Controls.Find(panel, true)[0].Controls.Find(name, false)[0];
        }

        private static TreeView Tree(frmMain form)
        {
            return (TreeView)form.Controls.Find("tree", true)[0];
        }

        [Fact]
        public void NewAssetIsEditedAndSaved()
        {
            frmMain form = Open();
            // Under the root, the sections come first, so Nodes[1] is the second section,
            // Vehicles.
            Tree(form).SelectedNode = Tree(form).Nodes[0].Nodes[1];
            // Edit, then New asset. The new asset is selected, so the asset panel shows.
            form.Menu.MenuItems[1].MenuItems[1].PerformClick();
            Field(form, "asset", "Name").Text = "Bike";
            Field(form, "asset", "Purchase value").Text = "500";
            Field(form, "asset", "Purchase date").Text = "2025-12-13";
            Field(form, "asset", "Quantity").Text = "3";
            ((ComboBox)Field(form, "asset", "Depreciation")).SelectedItem = "Straight line";
            Field(form, "asset", "Salvage value").Text = "0";
            Field(form, "asset", "Lifespan (years)").Text = "2";
            ((Button)Field(form, "asset", "Apply")).PerformClick();
            // File, then Save writes asiter_data.xml into AppDir, which is read back below.
            form.Menu.MenuItems[0].MenuItems[0].PerformClick();
            form.Close();

            Section vehicles = (Section)ModelTests.Load(Asiter.AppDir + "asiter_data.xml").ChildrenSections[1];
            Asset bike = (Asset)vehicles.ChildrenAssets[0];
            Assert.Equal("Bike", bike.Name);
            // The owner was never set in the panel, so it comes from the default owner.
            Assert.Equal("Ann", bike.Owner);
            Assert.Equal(500m, bike.PurchaceValue);
            Assert.Equal(new DateTime(2025, 12, 13), bike.PurchaceDate);
            Assert.Equal(3, bike.Quantity);
            Assert.Equal(2m, ((StraightLineDepMethod)bike.Depreciation).Lifespan);
            Assert.Equal(2, vehicles.ChildrenAssets.Count);
        }

        [Fact]
        public void ReadOnlyRegisterCannotBeSaved()
        {
            Asiter.AssetTree = ModelTests.LoadSample();
            // Set before the form is built, since the constructor reads the flag only once.
            Asiter.IsReadOnly = true;
            frmMain form = new frmMain();
            Assert.False(form.Menu.MenuItems[0].MenuItems[0].Enabled);
            Assert.Contains("read only", form.Text);
            form.Dispose();
        }

        [Fact]
        public void FieldThatDoesNotParseChangesNothing()
        {
            frmMain form = Open();
            // Office's Desks subsection comes before its assets, so Nodes[1] is the laptop.
            Tree(form).SelectedNode = Tree(form).Nodes[0].Nodes[0].Nodes[1];
            Field(form, "asset", "Name").Text = "Changed";
            // "abc" fails decimal.Parse, so the name change typed above is not applied either.
            Field(form, "asset", "Purchase value").Text = "abc";
            ((Button)Field(form, "asset", "Apply")).PerformClick();

            Asset laptop = (Asset)((Section)Asiter.AssetTree.ChildrenSections[0]).ChildrenAssets[0];
            Assert.Equal("Laptop", laptop.Name);
            Assert.Equal(1000m, laptop.PurchaceValue);
            Assert.Equal("invalid purchase value", form.Controls.Find("status", true)[0].Text);
            form.Close();
        }
    }
}
