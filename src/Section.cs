/*
 * A node of the register tree, linked upward through Parent and downward through two lists that
 * the constructor creates empty, so they are never null. The lists have no setters, so callers add
 * and remove entries in place.
 */
using System.Collections;

namespace Asiter
{
    /// <summary>
    /// A section of the register, holding child sections and assets; the root has no parent.
    /// </summary>
    public class Section
    {
        public Section()
        {
            pChildrenSections = new ArrayList();
            pChildrenAssets = new ArrayList();
        }

        public string Name
        {
            get { return pName; }
            set { pName = value; }
        }
        public Section Parent
        {
            get { return pParent; }
            set { pParent = value; }
        }
        public ArrayList ChildrenSections
        {
            get { return pChildrenSections; }
        }
        public ArrayList ChildrenAssets
        {
            get { return pChildrenAssets; }
        }
        public DepMethod Depreciation
        {
            get { return pDepreciation; }
            set { pDepreciation = value; }
        }

        private string pName;
        private Section pParent;
        /// <summary>
        /// Untyped lists whose entries callers cast, so ChildrenSections must hold only Section
        /// objects and ChildrenAssets only Asset objects.
        /// </summary>
        private ArrayList pChildrenSections, pChildrenAssets;
        private DepMethod pDepreciation;
    }
}
