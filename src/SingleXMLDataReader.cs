/*
 * Reads one XML file into an in-memory tree of sections and assets. LoadAssets parses the file and
 * applies the settings block to the global default owner. It then walks the first assets element,
 * where LoadAssetsRecursive builds a Section per section element and hands asset elements to
 * ReadAsset. Both use LoadDepreciation for depreciation elements, and any section or asset still
 * lacking a method afterwards gets a default, so later value calculations always find one.
 */
using System;
using System.IO;
using System.Xml;

namespace Asiter
{
   public class SingleXMLDataReader : DataReader
   {
      private string pFilename;

      public SingleXMLDataReader()
	  {
      }

      /// <summary>
      /// Path read by LoadAssets; it must be set first, and a relative path resolves against the
      /// process working directory.
      /// </summary>
      public string Filename {
         get { return pFilename; }
         set { pFilename = value; }
      }

      /// <summary>
      /// Returns false and leaves into_node untouched when the file is absent; otherwise parsed
      /// sections and assets are added to into_node's existing children, so loading twice into one
      /// tree duplicates them.
      /// </summary>
      public bool LoadAssets(Section into_node)
	  {
         if (!File.Exists(pFilename)) {
               return false;
         }

         XmlDocument doc = new XmlDocument();
         // With no resolver, the parser fetches no external DTD or entity the file refers to.
         doc.XmlResolver = null;
         doc.Load(pFilename);

         LoadSettings(doc);

         // GetElementsByTagName searches all descendants, so the first assets element in document
         // order is used and any later ones are ignored.
         XmlNodeList xmlnl_assets = doc.DocumentElement.GetElementsByTagName("assets");
         XmlElement xmle_assets = (XmlElement)xmlnl_assets.Item(0);

         LoadAssetsRecursive(into_node, xmle_assets);
         return true;
	  }

      private void
      LoadSettings(XmlDocument doc)
      {
         XmlNodeList   xmlnl_settings = doc.DocumentElement.GetElementsByTagName("settings");
         XmlElement    xmle_settings = (XmlElement) xmlnl_settings.Item(0);

         XmlNodeList   xmlnodes = xmle_settings.ChildNodes;

         for (int i = 0; i < xmlnodes.Count; i++) {
            if (xmlnodes.Item(i).NodeType != XmlNodeType.Element)
               continue;

            XmlElement current_element = (XmlElement)xmlnodes.Item(i);
            // Only owner is recognised; its trimmed text becomes the default that the writer
            // compares each asset's owner against.
            switch (current_element.LocalName) {
            case "owner":
               if (current_element.FirstChild != null) {
                  Asiter.DefaultOwner = current_element.FirstChild.Value.Trim();
               }
               break;
            }
         }
      }

	  /// <summary>
	  /// Walks the direct element children of xml_node in document order, depth first. A section
	  /// element becomes a child Section named by its name attribute and is filled by recursion
	  /// before later siblings are read. A depreciation element replaces into_node's method, so a
	  /// later one overrides an earlier one. Other elements and non-element nodes are ignored.
	  /// </summary>
	  private void
	  LoadAssetsRecursive(Section into_node, XmlElement xml_node)
	  {
         XmlNodeList xmlnodes = xml_node.ChildNodes;
         int         i;
         for(i = 0; i < xmlnodes.Count; i++) {
            if(xmlnodes.Item(i).NodeType != XmlNodeType.Element)
               continue;
            XmlElement nextnode = (XmlElement)xmlnodes.Item(i);

            string nodetype = nextnode.LocalName;
            switch(nodetype) {
              case "section":
               {
                  Section nextsection = new Section();
                  nextsection.Parent = into_node;
                  nextsection.Name = nextnode.GetAttribute("name");
                  into_node.ChildrenSections.Add(nextsection);
                  LoadAssetsRecursive(nextsection, nextnode);
                  break;
               }
              case "asset":
               {
                  Asset next_asset = ReadAsset(nextnode, into_node);
                  into_node.ChildrenAssets.Add(next_asset);
                  break;
               }
              case "depreciation":
                  // The parent is passed rather than into_node itself, so an inheritance or
                  // unknown model makes this section inherit from its parent; at the root the
                  // parent is null and the fallback is straight-line with zero salvage over five
                  // years.
                  into_node.Depreciation = LoadDepreciation(nextnode, into_node.Parent);
                  break;
            }
         }

         // ensure there is always a depreciation to calculate
         if (into_node.Depreciation == null) {
            // A root section has nowhere to inherit from, so it gets straight-line with zero
            // salvage and lifespan 5; a nested section without its own element defers to its
            // parent.
            if (into_node.Parent == null) {
               StraightLineDepMethod method = new StraightLineDepMethod();
               method.SalvageValue = 0;
               method.Lifespan = 5;
               into_node.Depreciation = method;
            }
            else {
               InheritanceDepMethod method = new InheritanceDepMethod();
               method.ParentSection = into_node.Parent;
               into_node.Depreciation = method;
            }
         }
	  }

      /// <summary>
      /// Builds one Asset tied to parent_section from the element children of asset_node; an
      /// element with no child node leaves its property unset.
      /// </summary>
      internal Asset
      ReadAsset(XmlElement asset_node, Section parent_section)
      {
         Asset asset = new Asset();
         asset.Section = parent_section;

         XmlNodeList xmlnodes = asset_node.ChildNodes;
         for(int i = 0; i < xmlnodes.Count; i++) {
            if(xmlnodes.Item(i).NodeType != XmlNodeType.Element)
               continue;
            XmlElement nextnode = (XmlElement)xmlnodes.Item(i);

            string nodetype = nextnode.LocalName;
            switch(nodetype) {
            case "name":
               if(nextnode.FirstChild != null) {
                  asset.Name = nextnode.FirstChild.Value.Trim();
               }
               break;
            case "description":
               if(nextnode.FirstChild != null) {
                  asset.Description = nextnode.FirstChild.Value.Trim();
               }
               break;
            // Numbers are parsed with the current culture, matching the writer's ToString;
            // malformed text throws FormatException and aborts the whole load.
            case "purchace-value":
               if(nextnode.FirstChild != null) {
                  asset.PurchaceValue = decimal.Parse(nextnode.FirstChild.Value);
               }
               break;
            case "purchace-date":
               if(nextnode.FirstChild != null) {
                  // The text must match yyyy-MM-dd exactly, the pattern the writer produces; it is
                  // not trimmed first.
                  asset.PurchaceDate = DateTime.ParseExact(nextnode.FirstChild.Value, "yyyy-MM-dd", null);
               }
               break;
            case "quantity":
               if(nextnode.FirstChild != null) {
                  asset.Quantity = int.Parse(nextnode.FirstChild.Value);
               }
               break;
            case "owner":
               if(nextnode.FirstChild != null) {
                  asset.Owner = nextnode.FirstChild.Value.Trim();
               }
               break;
            case "manufacturer":
               if(nextnode.FirstChild != null) {
                  asset.Manufacturer = nextnode.FirstChild.Value.Trim();
               }
               break;
            case "model":
               if(nextnode.FirstChild != null) {
                  asset.Model = nextnode.FirstChild.Value.Trim();
               }
               break;
            case "image":
               if(nextnode.FirstChild != null) {
                  string filename = nextnode.FirstChild.Value.Trim();
                  // Both separator styles map to the platform's own, so pics\desk.jpg and
                  // pics/desk.jpg become the same path on each system.
                  filename = filename.Replace('\\', Path.DirectorySeparatorChar);
                  filename = filename.Replace('/', Path.DirectorySeparatorChar);
                  // The name is joined to AppDir by plain concatenation; an image whose file is
                  // absent is dropped silently, and a kept name stays relative.
                  if(File.Exists(Asiter.AppDir + filename) == true) {
                     asset.ImageFilenames.Add(filename);
                  }
               }
               break;
            case "depreciation":
               // An asset passes its own section, so an inheritance or unknown model inherits from
               // the section holding it.
               asset.Depreciation = LoadDepreciation(nextnode, parent_section);
               break;
            }
         }

         // ensure there is always a depreciation to calculate
         if (asset.Depreciation == null) {
            InheritanceDepMethod method = new InheritanceDepMethod();
            method.ParentSection = parent_section;
            asset.Depreciation = method;
         }

         return asset;
      }

      /// <summary>
      /// Picks the method from the model attribute. straight_line and declining read optional
      /// salvage-value and lifespan children, leaving any missing one at its initial value.
      /// Anything else, including inheritance or an absent attribute (an empty string), falls to
      /// the default branch.
      /// </summary>
      private DepMethod
      LoadDepreciation(XmlElement dep_node, Section parent_section)
      {
         DepMethod method;
         switch(dep_node.GetAttribute("model")) {
         case "straight_line":
         {
            method = new StraightLineDepMethod();
            XmlNodeList     xmlnl_depmethod = dep_node.ChildNodes;
            for (int i = 0; i < xmlnl_depmethod.Count; i++) {
               if (xmlnl_depmethod.Item(i).NodeType != XmlNodeType.Element)
                  continue;
               XmlElement  xmle_depmethod = (XmlElement) xmlnl_depmethod.Item(i);

               switch(xmle_depmethod.LocalName) {
               case "salvage-value":
                  if(xmle_depmethod.FirstChild != null) {
                     ((StraightLineDepMethod)method).SalvageValue = decimal.Parse(xmle_depmethod.FirstChild.Value);
                  }
                  break;
               case "lifespan":
                  if(xmle_depmethod.FirstChild != null) {
                     ((StraightLineDepMethod)method).Lifespan = int.Parse(xmle_depmethod.FirstChild.Value);
                  }
                  break;
               }
            }
         }
         break;
         case "declining":
         {
            method = new DecliningDepMethod();
            XmlNodeList     xmlnl_depmethod = dep_node.ChildNodes;
            for (int i = 0; i < xmlnl_depmethod.Count; i++) {
               if (xmlnl_depmethod.Item(i).NodeType != XmlNodeType.Element)
                  continue;
               XmlElement  xmle_depmethod = (XmlElement) xmlnl_depmethod.Item(i);

               switch(xmle_depmethod.LocalName) {
               case "salvage-value":
                  if(xmle_depmethod.FirstChild != null) {
                     ((DecliningDepMethod)method).SalvageValue = decimal.Parse(xmle_depmethod.FirstChild.Value);
                  }
                  break;
               case "lifespan":
                  if(xmle_depmethod.FirstChild != null) {
                     ((DecliningDepMethod)method).Lifespan = int.Parse(xmle_depmethod.FirstChild.Value);
                  }
                  break;
               }
            }
         }
         break;
         default:
         {
            // no valid method found, default to some basic one
            if (parent_section == null) {
               method = new StraightLineDepMethod();
               ((StraightLineDepMethod)method).SalvageValue = 0;
               ((StraightLineDepMethod)method).Lifespan = 5;
            } else {
               method = new InheritanceDepMethod();
               ((InheritanceDepMethod)method).ParentSection = parent_section;
            }
         }
         break;
         }

         return method;
      }
   }
}
