/*
 * Writes a Section tree and the global settings to one XML file in the layout SingleXMLDataReader
 * reads back. SaveAssets creates a fresh document in the doc field, which every helper writes
 * through, so the helpers only work during that call. It then adds settings, recurses through
 * sections and assets, and saves to Filename, overwriting any existing file.
 */
using System.Xml;

namespace Asiter
{
   public class SingleXMLDataWriter : DataWriter
   {
      private string pFilename;

      private XmlDocument doc;

      public SingleXMLDataWriter()
	  {
      }
      
      public string Filename 
      {
         get { return pFilename; }
	      set { pFilename = value; }
      }

      public void SaveAssets(Section section)
	  {
         doc = new XmlDocument();

         XmlElement rootnode = doc.CreateElement("asiter");
         doc.AppendChild(rootnode);

         SaveSettings(rootnode);

         XmlElement assetsnode = doc.CreateElement("assets");
         rootnode.AppendChild(assetsnode);

         SaveAssetsRecursive(section, assetsnode);

         doc.Save(pFilename);
	  }

      private void
      SaveSettings(XmlElement root_node)
      {
         XmlElement settingsnode = doc.CreateElement("settings");
         root_node.AppendChild(settingsnode);

         AddSubTag(settingsnode, "owner", Asiter.DefaultOwner);
      }

      private void
	  SaveAssetsRecursive(Section section, XmlElement into_node)
      {
         // The root section gets no element of its own: its depreciation goes directly under
         // assets, where the reader assigns it back to the root, and its children are written
         // there too.
         if(section.Parent != null) {
            XmlElement sectionnode = doc.CreateElement("section");
            WriteSection(section, sectionnode);
            into_node.AppendChild(sectionnode);
            into_node = sectionnode;
         } else {
            WriteDepreciation(section.Depreciation, into_node);
         }

         for(int i = 0; i < section.ChildrenSections.Count; i++) {
            SaveAssetsRecursive((Section)section.ChildrenSections[i], into_node);
         }

         for(int i = 0; i < section.ChildrenAssets.Count; i++) {
            WriteAsset((Asset)section.ChildrenAssets[i], into_node);
         }
	  }

      private void WriteAsset(Asset asset, XmlElement into_node)
      {
         XmlElement assetnode = doc.CreateElement("asset");
         into_node.AppendChild(assetnode);

         AddSubTag(assetnode, "name", asset.Name);
         AddSubTag(assetnode, "description", asset.Description);
         // Numbers use the current culture, as the reader does, so a file reads back correctly
         // only under a culture with the same number format.
         AddSubTag(assetnode, "purchace-value", asset.PurchaceValue.ToString());
         AddSubTag(assetnode, "purchace-date", asset.PurchaceDate.ToString("yyyy-MM-dd"));
         AddSubTag(assetnode, "quantity", asset.Quantity.ToString());
         AddSubTag(assetnode, "manufacturer", asset.Manufacturer);
         AddSubTag(assetnode, "model", asset.Model);

         // Assets owned by the default owner carry no owner element.
         if (asset.Owner != Asiter.DefaultOwner)
            AddSubTag(assetnode, "owner", asset.Owner);

         for(int i = 0; i < asset.ImageFilenames.Count; i++) {
            AddSubTag(assetnode, "image", (string)asset.ImageFilenames[i]);
         }

         WriteDepreciation(asset.Depreciation, assetnode);
      }

      private void
      WriteSection(Section section, XmlElement into_node)
      {
         into_node.SetAttribute("name", section.Name);
         WriteDepreciation(section.Depreciation, into_node);
      }

      private void
      WriteDepreciation(DepMethod method, XmlElement into_node)
      {
         XmlElement depreciationnode = doc.CreateElement("depreciation");
         if(method is StraightLineDepMethod) {
            depreciationnode.SetAttribute("model", "straight_line");
            AddSubTag(depreciationnode, "salvage-value", ((StraightLineDepMethod)method).SalvageValue.ToString());
            AddSubTag(depreciationnode, "lifespan", ((StraightLineDepMethod)method).Lifespan.ToString());
         } else if (method is DecliningDepMethod) {
            depreciationnode.SetAttribute("model", "declining");
            AddSubTag(depreciationnode, "salvage-value", ((DecliningDepMethod)method).SalvageValue.ToString());
            AddSubTag(depreciationnode, "lifespan", ((DecliningDepMethod)method).Lifespan.ToString());
         } else {
            // Any other method, or null, is stored as inheritance with no parameters; the reader
            // turns it back into inheritance from the parent, or into zero-salvage, five-year
            // straight-line at the root.
            depreciationnode.SetAttribute("model", "inheritance");
         }
         into_node.AppendChild(depreciationnode);
      }

      private void AddSubTag(XmlElement into_node, string name, string val)
      {
         XmlElement subnode = doc.CreateElement(name);
         // A null or empty value yields an empty element, which the reader skips, leaving that
         // property unset after reloading.
         if(val != null && val.Length > 0) {
            subnode.AppendChild(doc.CreateTextNode(val));
         }
         into_node.AppendChild(subnode);
      }
   }
}
