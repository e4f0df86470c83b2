/*
 * Builds the main window in code: an asset panel and a section panel that fill the same space, a
 * tree docked left, and a status bar. FillTree rebuilds the tree from Asiter.AssetTree after every
 * change, and selecting a node shows the one panel that matches the node's tag and copies the
 * model into it. The Apply handlers parse every field first, recording in pField which one is
 * being parsed so a failure can be named in the status bar, and only then write to the model. Each
 * control is named after its label, so it can be looked up by that name.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Asiter
{
    /// <summary>
    /// The main window: browses and edits the register in Asiter.AssetTree, and saves it.
    /// </summary>
    public class frmMain : Form
    {
        /// <summary>
        /// These texts are both shown in the combo and compared in ReadMethod, so the selected text
        /// alone decides which method is built.
        /// </summary>
        private const string InheritText = "Inherit from section";
        private const string StraightLineText = "Straight line";
        private const string DecliningText = "Declining";

        public frmMain()
        {
            Text = "Asiter";
            if (Asiter.IsReadOnly)
                Text += " (read only)";
            ClientSize = new Size(900, 480);

            //the menus
            pSave = new MenuItem("&Save", new EventHandler(Save_Click));
            // Only saving is blocked in read-only mode; the edit menu and the Apply buttons still
            // change the tree in memory.
            pSave.Enabled = !Asiter.IsReadOnly;
            Menu = new MainMenu(new MenuItem[] {
                new MenuItem("&File", new MenuItem[] {
                    pSave,
                    new MenuItem("E&xit", new EventHandler(Exit_Click)) }),
                new MenuItem("&Edit", new MenuItem[] {
                    new MenuItem("New &section", new EventHandler(NewSection_Click)),
                    new MenuItem("New &asset", new EventHandler(NewAsset_Click)),
                    new MenuItem("&Delete", new EventHandler(Delete_Click)) }) });

            //the asset panel
            pAssetPanel = NewPanel("asset");
            // The row index sets the vertical position, 26 pixels per row, and AddRow names each
            // control after its label text.
            pName = (TextBox)AddRow(pAssetPanel, "Name", new TextBox(), 0);
            pDescription = (TextBox)AddRow(pAssetPanel, "Description", new TextBox(), 1);
            pOwner = (TextBox)AddRow(pAssetPanel, "Owner", new TextBox(), 2);
            pManufacturer = (TextBox)AddRow(pAssetPanel, "Manufacturer", new TextBox(), 3);
            pModel = (TextBox)AddRow(pAssetPanel, "Model", new TextBox(), 4);
            pValue = (TextBox)AddRow(pAssetPanel, "Purchase value", new TextBox(), 5);
            pDate = (TextBox)AddRow(pAssetPanel, "Purchase date", new TextBox(), 6);
            pQuantity = (TextBox)AddRow(pAssetPanel, "Quantity", new TextBox(), 7);
            // The box starts empty; ShowMethod fills its items each time, because the root may not
            // offer the inherit choice.
            pMethod = (ComboBox)AddRow(pAssetPanel, "Depreciation", NewMethodBox(), 8);
            pSalvage = (TextBox)AddRow(pAssetPanel, "Salvage value", new TextBox(), 9);
            pLifespan = (TextBox)AddRow(pAssetPanel, "Lifespan (years)", new TextBox(), 10);
            // A label rather than a text box, because the current value is computed by ShowAsset
            // and never read back.
            pCurrentValue = (Label)AddRow(pAssetPanel, "Current value", new Label(), 11);
            // AddRow names a button after its text, so this button is found as "Apply".
            AddRow(pAssetPanel, "", NewButton("Apply", new EventHandler(ApplyAsset_Click)), 12);

            //the images of the asset
            pImages = new ComboBox();
            pImages.DropDownStyle = ComboBoxStyle.DropDownList;
            // Placed to the right of the field column, which ends at 120 + 240 = 360 pixels.
            pImages.SetBounds(380, 8, 260, 20);
            pImages.SelectedIndexChanged += new EventHandler(Images_SelectedIndexChanged);
            pImage = new PictureBox();
            pImage.SizeMode = PictureBoxSizeMode.Zoom;
            pImage.BorderStyle = BorderStyle.FixedSingle;
            pImage.SetBounds(380, 34, 260, 260);
            Button add_image = NewButton("Add image...", new EventHandler(AddImage_Click));
            add_image.SetBounds(380, 300, 100, 24);
            pAssetPanel.Controls.AddRange(new Control[] { pImages, pImage, add_image });

            //the section panel
            pSectionPanel = NewPanel("section");
            pSectionName = (TextBox)AddRow(pSectionPanel, "Name", new TextBox(), 0);
            pSectionMethod = (ComboBox)AddRow(pSectionPanel, "Depreciation", NewMethodBox(), 1);
            pSectionSalvage = (TextBox)AddRow(pSectionPanel, "Salvage value", new TextBox(), 2);
            pSectionLifespan = (TextBox)AddRow(pSectionPanel, "Lifespan (years)", new TextBox(), 3);
            pDefaultOwner = (TextBox)AddRow(pSectionPanel, "Default owner", new TextBox(), 4);
            AddRow(pSectionPanel, "", NewButton("Apply", new EventHandler(ApplySection_Click)), 5);

            //the tree, then the status bar, outside the filling panels
            pTree = new TreeView();
            pTree.Name = "tree";
            pTree.Dock = DockStyle.Left;
            pTree.Width = 220;
            pTree.HideSelection = false;
            pTree.AfterSelect += new TreeViewEventHandler(Tree_AfterSelect);
            pStatus = new StatusBar();
            pStatus.Name = "status";
            // WinForms lays docked controls out from the end of the collection back, so the fill
            // panels, listed first, take the space the tree and status bar leave. The two panels
            // overlap, and Tree_AfterSelect shows only one of them.
            Controls.AddRange(new Control[] { pAssetPanel, pSectionPanel, pTree, pStatus });

            // Asiter.AssetTree must be set before the form is built. No node's tag is null, so
            // this selects the root.
            FillTree(null);
        }

        private Panel NewPanel(string name)
        {
            Panel panel = new Panel();
            panel.Name = name;
            panel.Dock = DockStyle.Fill;
            return panel;
        }

        private ComboBox NewMethodBox()
        {
            ComboBox box = new ComboBox();
            box.DropDownStyle = ComboBoxStyle.DropDownList;
            return box;
        }

        private Button NewButton(string text, EventHandler click)
        {
            Button button = new Button();
            button.Text = text;
            button.Click += click;
            return button;
        }

        /// <summary>
        /// Puts a label and its control on a row of the panel; the control is named after the label.
        /// </summary>
        private Control AddRow(Panel panel, string label, Control control, int row)
        {
            Label row_label = new Label();
            row_label.Text = label;
            // The label sits 3 pixels lower than its 22-pixel control so the texts line up. For
            // example, row 2 puts the label at y = 63 and the control at y = 60.
            row_label.SetBounds(8, 11 + row * 26, 110, 20);
            control.SetBounds(120, 8 + row * 26, 240, 22);
            // Button rows have an empty label, so a button takes its own text as its name. Both
            // panels hold a button named "Apply", and names are unique only within a panel.
            if (control is Button)
                control.Name = control.Text;
            else
                control.Name = label;
            panel.Controls.Add(row_label);
            panel.Controls.Add(control);
            return control;
        }

        /// <summary>
        /// Rebuilds the tree from the register, with the assets of each section sorted by name, and
        /// selects the node of the given section or asset, or else the root.
        /// </summary>
        private void FillTree(object select)
        {
            // AddNode sets pSelectNode while the tree is rebuilt, when it meets a tag that is the
            // same object as pSelect.
            pSelect = select;
            pSelectNode = null;
            pTree.BeginUpdate();
            pTree.Nodes.Clear();
            AddSectionNode(pTree.Nodes, Asiter.AssetTree);
            pTree.ExpandAll();
            pTree.EndUpdate();
            // The object is absent from the tree or was null, so the root is selected instead;
            // Nodes[0] assumes the register has a root.
            if (pSelectNode == null)
                pSelectNode = pTree.Nodes[0];
            // Setting the node raises AfterSelect, which refills the visible panel from the model.
            pTree.SelectedNode = pSelectNode;
        }

        private void AddSectionNode(TreeNodeCollection nodes, Section section)
        {
            // Child sections come before assets under each node, and sections keep their list
            // order. For example, in a section holding a subsection and an asset, the asset is the
            // node at index 1.
            TreeNode node = AddNode(nodes, section.Name, section);
            for (int i = 0; i < section.ChildrenSections.Count; i++)
                AddSectionNode(node.Nodes, (Section)section.ChildrenSections[i]);
            // The sort reorders the section's own list, not just the view, so the saved order
            // follows it and asset indices can shift after each rebuild.
            section.ChildrenAssets.Sort();
            for (int i = 0; i < section.ChildrenAssets.Count; i++)
                AddNode(node.Nodes, ((Asset)section.ChildrenAssets[i]).Name, section.ChildrenAssets[i]);
        }

        private TreeNode AddNode(TreeNodeCollection nodes, string text, object tag)
        {
            TreeNode node = new TreeNode(text);
            node.Tag = tag;
            nodes.Add(node);
            // Tags are compared by reference, so only the exact object passed to FillTree is
            // matched.
            if (tag == pSelect)
                pSelectNode = node;
            return node;
        }

        private void Tree_AfterSelect(object sender, TreeViewEventArgs e)
        {
            pStatus.Text = "";
            // Every tag is an Asset or a Section, so exactly one of the two panels is visible.
            pAssetPanel.Visible = e.Node.Tag is Asset;
            pSectionPanel.Visible = e.Node.Tag is Section;
            if (e.Node.Tag is Asset)
                ShowAsset((Asset)e.Node.Tag);
            else
                ShowSection((Section)e.Node.Tag);
        }

        private void ShowAsset(Asset asset)
        {
            pName.Text = asset.Name;
            pDescription.Text = asset.Description;
            pOwner.Text = asset.Owner;
            pManufacturer.Text = asset.Manufacturer;
            pModel.Text = asset.Model;
            pValue.Text = asset.PurchaceValue.ToString();
            // The same yyyy-MM-dd format that ApplyAsset_Click parses, so a date that is shown
            // applies back unchanged.
            pDate.Text = asset.PurchaceDate.ToString("yyyy-MM-dd");
            pQuantity.Text = asset.Quantity.ToString();
            ShowMethod(asset.Depreciation, true, pMethod, pSalvage, pLifespan);

            // The method's own error, such as "invalid lifespan", stands in place of the value.
            try {
                // For an inheriting method, the call climbs through the parent sections to a
                // concrete method. The result is shown with two decimals, for example 909.7 as
                // "909.70".
                pCurrentValue.Text = asset.Depreciation.CalculateDepreciation(asset.PurchaceValue, asset.PurchaceDate, DateTime.Today).ToString("0.00");
            } catch (Exception ex) {
                pCurrentValue.Text = ex.Message;
            }

            pImages.Items.Clear();
            // These paths are relative to Asiter.AppDir, which ShowImage puts in front of them.
            pImages.Items.AddRange(asset.ImageFilenames.ToArray());
            if (pImages.Items.Count > 0)
                pImages.SelectedIndex = 0;
            // Also called for an asset with no images, so the previous asset's picture is cleared.
            ShowImage();
        }

        private void ShowSection(Section section)
        {
            pSectionName.Text = section.Name;
            // The root has no parent to inherit from, and holds the default owner.
            ShowMethod(section.Depreciation, section.Parent != null, pSectionMethod, pSectionSalvage, pSectionLifespan);
            // Only the root edits the default owner; other sections show it as empty and disabled.
            pDefaultOwner.Enabled = section.Parent == null;
            pDefaultOwner.Text = section.Parent == null ? Asiter.DefaultOwner : "";
        }

        private void ShowMethod(DepMethod method, bool can_inherit, ComboBox method_box, TextBox salvage_box, TextBox lifespan_box)
        {
            // Rebuilt on each call, since whether the inherit choice is offered depends on the
            // node.
            method_box.Items.Clear();
            if (can_inherit)
                method_box.Items.Add(InheritText);
            method_box.Items.Add(StraightLineText);
            method_box.Items.Add(DecliningText);
            // Cleared first, so the inherit choice leaves both boxes empty.
            salvage_box.Text = "";
            lifespan_box.Text = "";
            if (method is StraightLineDepMethod) {
                method_box.SelectedItem = StraightLineText;
                salvage_box.Text = ((StraightLineDepMethod)method).SalvageValue.ToString();
                lifespan_box.Text = ((StraightLineDepMethod)method).Lifespan.ToString();
            } else if (method is DecliningDepMethod) {
                method_box.SelectedItem = DecliningText;
                salvage_box.Text = ((DecliningDepMethod)method).SalvageValue.ToString();
                lifespan_box.Text = ((DecliningDepMethod)method).Lifespan.ToString();
            } else {
                method_box.SelectedItem = InheritText;
            }
        }

        /// <summary>
        /// Makes the method chosen in the panel, a clone of the current one when it is of the same
        /// kind, so no method is ever shared; pField names the field that is read, for the message.
        /// </summary>
        private DepMethod ReadMethod(DepMethod current, Section parent, ComboBox method_box, TextBox salvage_box, TextBox lifespan_box)
        {
            // The inherit choice reads neither box, so empty salvage and lifespan boxes do not
            // fail. The parent is the asset's section or the section's parent.
            if (InheritText.Equals(method_box.SelectedItem)) {
                InheritanceDepMethod inherit = new InheritanceDepMethod();
                inherit.ParentSection = parent;
                return inherit;
            }

            // pField is set before each parse so the caller's catch can name the field that threw.
            // For example, a lifespan of "x" reports "invalid lifespan".
            pField = "salvage value";
            decimal salvage = decimal.Parse(salvage_box.Text);
            pField = "lifespan";
            int lifespan = int.Parse(lifespan_box.Text);

            // Any selection other than these two texts, including none, falls through to the
            // declining method.
            if (StraightLineText.Equals(method_box.SelectedItem)) {
                // Cloning keeps any other settings of the current method. When the kind changes, a
                // new method with its defaults is made instead, and then both get the two parsed
                // values.
                StraightLineDepMethod straight_line = current is StraightLineDepMethod ? (StraightLineDepMethod)current.Clone() : new StraightLineDepMethod();
                straight_line.SalvageValue = salvage;
                straight_line.Lifespan = lifespan;
                return straight_line;
            }
            DecliningDepMethod declining = current is DecliningDepMethod ? (DecliningDepMethod)current.Clone() : new DecliningDepMethod();
            declining.SalvageValue = salvage;
            declining.Lifespan = lifespan;
            return declining;
        }

        private void ApplyAsset_Click(object sender, EventArgs e)
        {
            // The asset panel is shown only for asset nodes, so the selected tag is an Asset.
            Asset asset = (Asset)pTree.SelectedNode.Tag;
            decimal purchace_value;
            DateTime purchace_date;
            int quantity;
            DepMethod method;

            //read every field before anything is changed
            try {
                pField = "purchase value";
                purchace_value = decimal.Parse(pValue.Text);
                pField = "purchase date";
                purchace_date = DateTime.ParseExact(pDate.Text, "yyyy-MM-dd", null);
                pField = "quantity";
                quantity = int.Parse(pQuantity.Text);
                method = ReadMethod(asset.Depreciation, asset.Section, pMethod, pSalvage, pLifespan);
            } catch (Exception) {
                pStatus.Text = "invalid " + pField;
                return;
            }

            // Text fields are copied unchecked, and empty strings are allowed.
            asset.Name = pName.Text;
            asset.Description = pDescription.Text;
            asset.Owner = pOwner.Text;
            asset.Manufacturer = pManufacturer.Text;
            asset.Model = pModel.Text;
            asset.PurchaceValue = purchace_value;
            asset.PurchaceDate = purchace_date;
            asset.Quantity = quantity;
            asset.Depreciation = method;
            // Rebuilt because a new name can move the asset in the sorted list. The asset is
            // selected again, so its panel shows the new current value.
            FillTree(asset);
        }

        private void ApplySection_Click(object sender, EventArgs e)
        {
            Section section = (Section)pTree.SelectedNode.Tag;
            DepMethod method;
            try {
                method = ReadMethod(section.Depreciation, section.Parent, pSectionMethod, pSectionSalvage, pSectionLifespan);
            } catch (Exception) {
                pStatus.Text = "invalid " + pField;
                return;
            }

            section.Name = pSectionName.Text;
            section.Depreciation = method;
            // Matches ShowSection, where the default owner box is enabled only for the root.
            if (section.Parent == null)
                Asiter.DefaultOwner = pDefaultOwner.Text;
            FillTree(section);
        }

        private void Images_SelectedIndexChanged(object sender, EventArgs e)
        {
            ShowImage();
        }

        private void ShowImage()
        {
            // The picture box is emptied before the old image is disposed, so it never holds a
            // disposed image. Image.FromFile keeps its file locked until then.
            Image old_image = pImage.Image;
            pImage.Image = null;
            if (old_image != null)
                old_image.Dispose();
            if (pImages.SelectedItem == null)
                return;
            try {
                // AppDir is used as a plain prefix, so it must end with a directory separator.
                pImage.Image = Image.FromFile(Asiter.AppDir + (string)pImages.SelectedItem);
            } catch (Exception ex) {
                // A missing or unreadable file leaves the picture empty and shows the error in the
                // status bar.
                pStatus.Text = ex.Message;
            }
        }

        /// <summary>
        /// Copies the picture the user picks into the images folder of the program directory, under
        /// a name made from the asset's, and adds that relative path to the asset's images.
        /// </summary>
        private void AddImage_Click(object sender, EventArgs e)
        {
            Asset asset = (Asset)pTree.SelectedNode.Tag;
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = "Images|*.png;*.jpg;*.jpeg;*.gif;*.bmp|All files|*.*";
            if (dialog.ShowDialog(this) != DialogResult.OK)
                return;

            try {
                string filename;
                // Numbering starts after the current image count and skips names already on disk,
                // since File.Copy does not overwrite. For example, an asset named "What Big lamp"
                // with 2 images first tries images/What Big lamp_3 with the chosen extension.
                int number = asset.ImageFilenames.Count;
                do {
                    number++;
                    filename = "images" + Path.DirectorySeparatorChar + asset.SafeName + "_" + number + Path.GetExtension(dialog.FileName);
                } while (File.Exists(Asiter.AppDir + filename));
                // Does nothing when the folder already exists.
                Directory.CreateDirectory(Asiter.AppDir + "images");
                File.Copy(dialog.FileName, Asiter.AppDir + filename);
                // Stored relative to AppDir, the same form the reader keeps.
                asset.ImageFilenames.Add(filename);
            } catch (Exception ex) {
                pStatus.Text = ex.Message;
                return;
            }
            ShowAsset(asset);
            // The new path was appended, so it is the last item; selecting it raises
            // SelectedIndexChanged, which shows the image.
            pImages.SelectedIndex = pImages.Items.Count - 1;
        }

        /// <summary>
        /// The section that is selected, or the section of the selected asset.
        /// </summary>
        private Section SelectedSection()
        {
            // New sections and assets made while an asset is selected go into that asset's
            // section.
            if (pTree.SelectedNode.Tag is Asset)
                return ((Asset)pTree.SelectedNode.Tag).Section;
            return (Section)pTree.SelectedNode.Tag;
        }

        private void NewSection_Click(object sender, EventArgs e)
        {
            Section parent = SelectedSection();
            Section section = new Section();
            section.Name = "New section";
            section.Parent = parent;
            // The new section starts by inheriting, so its values come from the parent until it
            // gets its own method.
            InheritanceDepMethod method = new InheritanceDepMethod();
            method.ParentSection = parent;
            section.Depreciation = method;
            // Appended last; sections are not sorted, so it stays at the end.
            parent.ChildrenSections.Add(section);
            FillTree(section);
        }

        private void NewAsset_Click(object sender, EventArgs e)
        {
            Section section = SelectedSection();
            // The constructor gives the default owner and a quantity of 1.
            Asset asset = new Asset();
            asset.Name = "New asset";
            asset.PurchaceDate = DateTime.Today;
            asset.Section = section;
            InheritanceDepMethod method = new InheritanceDepMethod();
            method.ParentSection = section;
            asset.Depreciation = method;
            // Sorted into place by the FillTree that follows.
            section.ChildrenAssets.Add(asset);
            FillTree(asset);
        }

        /// <summary>
        /// Deletes the selected asset, or the selected section with all it holds; never the root.
        /// </summary>
        private void Delete_Click(object sender, EventArgs e)
        {
            if (pTree.SelectedNode.Tag is Asset) {
                Asset asset = (Asset)pTree.SelectedNode.Tag;
                // The asset's section is selected afterward.
                asset.Section.ChildrenAssets.Remove(asset);
                FillTree(asset.Section);
            } else if (SelectedSection().Parent != null) {
                Section section = SelectedSection();
                section.Parent.ChildrenSections.Remove(section);
                FillTree(section.Parent);
            }
        }

        private void Save_Click(object sender, EventArgs e)
        {
            SingleXMLDataWriter writer = new SingleXMLDataWriter();
            // A fixed file name in the program directory, so every save replaces the last.
            writer.Filename = Asiter.AppDir + "asiter_data.xml";
            try {
                // Write errors are shown in the status bar instead of being thrown.
                writer.SaveAssets(Asiter.AssetTree);
                pStatus.Text = "saved";
            } catch (Exception ex) {
                pStatus.Text = ex.Message;
            }
        }

        private void Exit_Click(object sender, EventArgs e)
        {
            Close();
        }

        private MenuItem pSave;
        private TreeView pTree;
        private StatusBar pStatus;
        private Panel pAssetPanel, pSectionPanel;
        private TextBox pName, pDescription, pOwner, pManufacturer, pModel, pValue, pDate, pQuantity;
        private ComboBox pMethod, pImages;
        private TextBox pSalvage, pLifespan;
        private Label pCurrentValue;
        private PictureBox pImage;
        private TextBox pSectionName, pSectionSalvage, pSectionLifespan, pDefaultOwner;
        private ComboBox pSectionMethod;
        /// <summary>
        /// The object FillTree must select, compared by reference in AddNode.
        /// </summary>
        private object pSelect;
        private TreeNode pSelectNode;
        /// <summary>
        /// The name of the field being parsed, read by the Apply handlers to build "invalid …"
        /// messages.
        /// </summary>
        private string pField;
    }
}
