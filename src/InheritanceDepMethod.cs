using System;

namespace Asiter
{
    /// <summary>
    /// Gives what the parent section's method gives, so a chain of inheriting sections ends at the
    /// root, whose method is always concrete.
    /// </summary>
    public class InheritanceDepMethod : DepMethod
    {
        public InheritanceDepMethod() {}

        public Section ParentSection
        {
            get { return pParentSection; }
            set { pParentSection = value; }
        }

        public override decimal CalculateDepreciation(decimal purchace_value, DateTime purchace_date, DateTime calc_date)
        {
            return pParentSection.Depreciation.CalculateDepreciation(purchace_value, purchace_date, calc_date);
        }
        public override object Clone()
        {
            InheritanceDepMethod copy = new InheritanceDepMethod();
            // The copy points at the same section, which is not itself copied.
            copy.pParentSection = pParentSection;
            return copy;
        }

        private Section pParentSection;
    }
}
