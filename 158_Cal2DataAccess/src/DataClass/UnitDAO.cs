/*
 * Loads the units that are not soft-deleted, together with their BaseUnit, and passes them to
 * Unit.Initialize. The load is skipped when the cached AllUnits is non-empty and holds as many
 * entries as the whole Units table. The parameterless overload opens and disposes its own context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.MetrologyBase;
using Cal2.Device.Interfaces;
using System.Data.Entity;

namespace Cal2.DataAccess.DataClass
{
    public class UnitDAO
    {
        public static void LoadUnits(Cal2Context ctx)
        {
            if (ctx == null) return;

            var count = ctx.Units.Count();
            if (Cal2.MetrologyBase.Unit.AllUnits != null && Cal2.MetrologyBase.Unit.AllUnits.Count > 0 && Cal2.MetrologyBase.Unit.AllUnits.Count == count) return;

            ctx.Units.Include(t => t.BaseUnit).Where(t => t.IsDelete != true).OrderBy(t => t.UnitID).Load();

            // Units with UnitID up to 25 go first, then the rest sorted by Name; for example IDs
            // 40 "Volt" and 30 "Ampere" follow the low IDs as 30, 40.
            List<Cal2.MetrologyBase.Unit> units = new List<Cal2.MetrologyBase.Unit>(ctx.Units.Local.Where(t => t.UnitID <= 25));
            units.AddRange(ctx.Units.Local.Where(t => t.UnitID > 25).OrderBy(t => t.Name));

            Cal2.MetrologyBase.Unit.Initialize(units);
        }

        public static void LoadUnits()
        {
            using (var ctx = Cal2Context.CreateInstance(false))
            {
                LoadUnits(ctx);
            }
        }
    }
}
