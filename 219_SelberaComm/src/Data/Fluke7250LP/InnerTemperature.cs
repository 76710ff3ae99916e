/*
 * Holds one internal temperature check: the measured value, the standard it is compared to, the
 * allowed deviation, the difference between them, and a pass flag. Everything is computed once in
 * the constructor, and the setters are private.
 */
using System;
using Selbera.Domain.Thermology;

namespace Selbera.Comm.Data.Fluke7250LP
{
   [Serializable]
   public struct InnerTemperature
   {
      public InnerTemperature(Temperature t, Temperature std_T, Temperature maxDiff_T)
      {
         this._T = t;
         this._STD_T = std_T;
         this._MaxDiff_T = maxDiff_T;
         this._Diff_T = t - std_T;
         // Passing needs the magnitude of the difference to be strictly below the limit and its
         // unit to equal the limit's unit. With t=25.3, std=25.0 and max=0.5 the difference is
         // 0.3, so it passes. A difference of exactly 0.5 fails, and so does any unit mismatch.
         this._isPass = Math.Abs(this._Diff_T.Value) < maxDiff_T.Value && this._Diff_T.Unit == maxDiff_T.Unit;
         
      }
      
      private Temperature _T ;
      public Temperature T 
      {
         get { return _T; }
         private set { _T = value; }
      }
      private Temperature _Diff_T ;
      public Temperature Diff_T 
      {
         get { return _Diff_T; }
         private set { _Diff_T = value; }
      }

      private Temperature _STD_T ;
      public Temperature STD_T 
      {
         get { return _STD_T; }
         private set { _STD_T = value; }
      }

      private Temperature _MaxDiff_T;
      public Temperature MaxDiff_T
      {
         get { return _MaxDiff_T; }
         private set { _MaxDiff_T = value; }
      }

      private bool _isPass;
      public bool IsPass
      {
         get { return _isPass; }
         private set { _isPass = value; }
      }
      
   }
}
