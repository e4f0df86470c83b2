/*
 * Holds the record for one asset: its descriptive fields, purchase value and date, quantity, image
 * file names, the Section it belongs to and an optional depreciation rule. The constructor gives
 * each new asset the shared default owner, a quantity of one and an empty image list, so callers
 * only fill in what they know. CompareTo lets collections of assets be sorted by name, and
 * SafeName gives a form of the name that can be placed inside a file name.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace Asiter
{
    /// <summary>
    /// Assets sort by Name, those with a null name last and equal to each other.
    /// </summary>
    public class Asset : IComparable
    {
        /// <summary>
        /// Owner is read from Asiter.DefaultOwner when the asset is built, so changing that default
        /// later leaves existing assets unchanged.
        /// </summary>
        public Asset()
        {
            pOwner = Asiter.DefaultOwner;
            pQuantity = 1;
            pImageFilenames = new ArrayList();
        }
		
        /// <summary>
        /// Throws if obj is not an Asset, and on a null obj when asset.pName is read. For example,
        /// this named "Desk" against one with no name gives -1, so the unnamed asset sorts after
        /// it.
        /// </summary>
        public int CompareTo(object obj)
        {
            Asset asset = (Asset)obj;
            if (asset.pName == null) return this.pName == null ? 0 : -1;
            if (this.pName == null) return 1;
            return this.pName.CompareTo(asset.pName);
        }

        public string Name
        {
            get { return pName; }
            set { pName = value; }
        }
        public string SafeName
        {
            get {
                // Strips path separators and the other characters barred from file names so the
                // name can go inside a file name; throws if Name is null.
                string n = pName.Replace("\\", "");
                n = n.Replace("/", "");
                n = n.Replace(":", "");
                n = n.Replace("*", "");
                n = n.Replace("?", "");
                n = n.Replace("\"", "");
                n = n.Replace("<", "");
                n = n.Replace(">", "");
                n = n.Replace("|", "");
                // For example "C:\Tools" becomes "CTools".
                return n;
            }
        }
        public string Description
        {
            get { return pDescription; }
            set { pDescription = value; }
        }
        public string Owner
        {
            get { return pOwner; }
            set { pOwner = value; }
        }
        public decimal PurchaceValue
        {
            get { return pPurchaceValue; }
            set { pPurchaceValue = value; }
        }
        public DateTime PurchaceDate
        {
            get { return pPurchaceDate; }
            set { pPurchaceDate = value; }
        }
        public int Quantity
        {
            get { return pQuantity; }
            set { pQuantity = value; }
        }
        public string Manufacturer
        {
            get { return pManufacturer; }
            set { pManufacturer = value; }
        }
        public string Model
        {
            get { return pModel; }
            set { pModel = value; }
        }
        public ArrayList ImageFilenames
        {
            get { return pImageFilenames; }
            set { }
        }
        public Section Section
        {
            get { return pSection; }
            set { pSection = value; }
        }
        public DepMethod Depreciation
        {
            get { return pDepreciation; }
            set { pDepreciation = value; }
        }

        private string pName, pDescription, pOwner;
        private decimal pPurchaceValue;
        private DateTime pPurchaceDate;
        private int pQuantity;
        private ArrayList pImageFilenames;
        private string pManufacturer, pModel;
        private DepMethod pDepreciation;
        private Section pSection;
    }
}
