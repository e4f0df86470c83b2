/*
 * Depreciates value at a constant daily rate from purchase value down to the salvage value over
 * Lifespan years, after which it stays at salvage.
 */
using System;

namespace Asiter
{
   public class StraightLineDepMethod : DepMethod
   {
      private decimal pSalvage;
      private decimal pLifespan;

      public StraightLineDepMethod()
	  {
      }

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

      /// <summary>
      /// Average year length in days, used to convert ownership days to years and annual loss to
      /// daily loss.
      /// </summary>
      private const decimal DaysPerYear = 365.242199m;

      /// <summary>
      /// Lifespan must be positive and salvage non-negative, or an Exception is thrown. Under one
      /// day of ownership, including a date before purchase, returns the purchase value. Example:
      /// 1000, salvage 100, lifespan 5 gives 180 a year; after 730.484398 days, 360 is removed and
      /// 640 returned.
      /// </summary>
      public override decimal CalculateDepreciation(decimal purchace_value, DateTime purchace_date, DateTime calc_date)
      {
         if(Lifespan <= 0) {
            throw new Exception("invalid lifespan");
         }

         if(SalvageValue < 0) {
            throw new Exception("invalid salvage value");
         }

         decimal annual_depreciation;
         decimal current_removal;
         decimal total_value;

         TimeSpan ownership_length = calc_date.Subtract(purchace_date);
         if((decimal)ownership_length.TotalDays / DaysPerYear >= Lifespan) {
            return SalvageValue;
         }

         if(ownership_length.TotalDays < 1) {
            return purchace_value;
         }
            
         annual_depreciation = (purchace_value - SalvageValue) / Lifespan;
         current_removal = (decimal)ownership_length.TotalDays * (annual_depreciation / DaysPerYear);
         total_value = purchace_value - current_removal;

         return total_value;
      }

      public override object Clone()
      {
         StraightLineDepMethod clone = new StraightLineDepMethod();
         clone.pSalvage = this.pSalvage;
         clone.pLifespan = this.pLifespan;
         return clone;
      }
   }
}
