/*
 * Hands out sequential serial numbers for each generator type and prefix, backed by one persisted
 * counter row per pair. The single-number overload wraps its prefix in a one-entry request to the
 * batch overload. The batch overload increments the counters and saves them once for the whole
 * request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Core;

namespace Cal2.DataAccess.DataClass
{
    public class SnGeneratorDAO
    {
        public static string Generate(SnGeneratorType type, string sn)
        {
            // A null prefix is treated as empty so it can serve as a dictionary key and a stored
            // Sn value.
            if (sn == null) sn = "";

            // Proxy method.
            Dictionary<string, int> requires = new Dictionary<string,int>();
            requires.Add(sn, 1);
            var re = Generate(type, requires);
            if (re.ContainsKey(sn) && re[sn].Count > 0) return re[sn][0];
            else return string.Empty;
        }

        public static Dictionary<string, List<string>> Generate(SnGeneratorType type, Dictionary<string, int> requires)
        {
            using (Cal2Context ctx = Cal2Context.CreateInstance(false))
            {
                Dictionary<string, List<string>> re = new Dictionary<string, List<string>>();

                foreach (KeyValuePair<string, int>  require in requires)
                {
                    var find = ctx.SnGenerators.FirstOrDefault(t => t.Type == (int)type && t.Sn == require.Key);

                    if (find == null)
                    {
                        // A missing counter starts at zero, so the first number issued for a new
                        // prefix ends in 1; the row is created even when zero numbers are
                        // requested.
                        find = new SnGenerator() { ID = Cal2Guid.NewGuid(), Type = (int)type, Sn = require.Key, Count = 0 };
                        ctx.SnGenerators.Add(find);
                    }

                    re.Add(find.Sn, new List<string>());
                    for (int i = 0; i < require.Value; i++)
                    {
                        find.Count++;
                        // With prefix A, connector '-', four digits and a stored count of 7, a
                        // request for 2 yields A-0008 and A-0009 and leaves the count at 9.
                        // PadLeft never truncates, so a count of 12345 stays five digits.
                        re[find.Sn].Add(
                            string.Format("{0}{1}{2}", find.Sn, 
                            GlobalParam.Instance.OrderNoAsRecordNoConnector, 
                            find.Count.ToString().PadLeft(GlobalParam.Instance.OrderNoAsRecordNoDisplayDigits, '0')));
                    }
                }

                // Counters are written once for the whole request; if saving throws, the caller
                // receives none of the numbers built above.
                ctx.SaveChanges();
                return re;
            }
        }
    }
}
