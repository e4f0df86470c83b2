/*
 * Base for depreciation rules that turn purchase value and dates into value.
 */
using System;

namespace Asiter
{
    public abstract class DepMethod : ICloneable
    {
        public abstract decimal CalculateDepreciation(decimal purchace_value, DateTime purchace_date, DateTime calc_date);
        public abstract object Clone();
    }
}
