using System;
using System.IO;
using System.Xml;

namespace Asiter
{
    /// <summary>
    /// Reads the older store, a folder named data in the program directory: each folder in it is a
    /// section and each xml file an asset, whose asset element is read as in asiter_data.xml.
    /// </summary>
    public class LegacyDataReader : DataReader
    {
        public LegacyDataReader()
        {
            pReader = new SingleXMLDataReader();
        }

        /// <summary>
        /// Returns false, leaving the tree empty, when there is no data folder. The root gets no
        /// method here, and sections and assets inherit theirs.
        /// </summary>
        public bool LoadAssets(Section into_node)
        {
            if (!Directory.Exists(Asiter.AppDir + "data"))
                return false;
            LoadFolder(into_node, Asiter.AppDir + "data");
            return true;
        }

        private void LoadFolder(Section into_node, string folder)
        {
            //each folder is a section
            string[] folders = Directory.GetDirectories(folder);
            Array.Sort(folders);
            for (int i = 0; i < folders.Length; i++)
            {
                Section section = new Section();
                section.Parent = into_node;
                section.Name = Path.GetFileName(folders[i]);
                InheritanceDepMethod method = new InheritanceDepMethod();
                method.ParentSection = into_node;
                section.Depreciation = method;
                into_node.ChildrenSections.Add(section);
                LoadFolder(section, folders[i]);
            }

            //each xml file is an asset
            string[] files = Directory.GetFiles(folder, "*.xml");
            for (int i = 0; i < files.Length; i++)
            {
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(files[i]);
                into_node.ChildrenAssets.Add(pReader.ReadAsset(doc.DocumentElement, into_node));
            }
        }

        private SingleXMLDataReader pReader;
    }
}
