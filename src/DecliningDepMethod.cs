/*
 * Works out an asset's remaining book value under a declining-balance rule that takes off a fixed
 * share of the current value each day. That share is twice the straight yearly fraction, spread
 * over an average year, and the value never drops below the salvage value.
 */
using System;

namespace Asiter
{
    public class DecliningDepMethod : DepMethod
    {
        public DecliningDepMethod() {}

        private const decimal DaysPerYear = 365.242199m;

        public decimal SalvageValue
        {
            get { return pSalvage; }
            set { pSalvage = value; }
        }
        public decimal Lifespan
        {
            get { return pLifespan; }
            set { pLifespan = value; }
        }

        public override decimal CalculateDepreciation(decimal purchace_value, DateTime purchace_date, DateTime calc_date)
        {
            if (pLifespan <= 0)
                throw new Exception("invalid lifespan");
            if (pSalvage < 0)
                throw new Exception("invalid salvage value");

            // The lifespan check comes first, so an asset at or past its full life returns the
            // salvage value without looping; a calc_date before the purchase date, or less than a
            // day after it, returns the full purchase value.
            TimeSpan d = calc_date.Subtract(purchace_date);
            //do we have salvage value
            if (((decimal)d.TotalDays / DaysPerYear) >= pLifespan)
                return pSalvage;
            if (d.TotalDays < 1)
                return purchace_value;

            // Daily rate is (2 / 365.242199) / Lifespan; with Lifespan 5 that is about 0.001095,
            // so 1000 falls to about 998.90 after one day.
            decimal year = 2 / DaysPerYear;
            decimal rate, value = purchace_value, drop;
            // A fractional span is rounded up: 2.5 days runs three daily steps.
            for (int i = 0; i < d.TotalDays; i++)
            {
                rate = year / pLifespan;
                drop = value * rate;
                value -= drop;
                if (value <= pSalvage)
                {
                    value = pSalvage;
                    break;
                }
            }
            return value;
        }
        public override object Clone()
        {
            DecliningDepMethod copy = new DecliningDepMethod();
            copy.pSalvage = pSalvage;
            copy.pLifespan = pLifespan;
            return copy;
        }

        private decimal pSalvage;
        private decimal pLifespan;
    }
}
