/*
 * Maps a sensor's graduation text and accuracy text to a level record holding an identifier and
 * electrical and temperature decimal counts. A static, ordered table holds entries that each carry
 * two string predicates; the lookup returns a clone of the first entry whose predicates both
 * accept the inputs, stamped with the input strings, or null when none matches. Because the result
 * is a clone, callers can change it without touching the shared table entries.
 */
namespace MimeZo.Copilot.Adapters.CopilotTaskItemToInstrumentIndicator
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;
    using Selbera.ACal.Dto;
    using Selbera.ACal.Dto.Instruments.Temperatures.Data;

    /// <summary>
    /// Holds the lookup table and the lookup method; every member is static, so all callers share
    /// the same table.
    /// </summary>
    public class TemperatureSensorLevelAccuracyHelper
    {
        /// <summary>
        /// Entries are tried in list order and the first with both conditions true wins. Example:
        /// graduation "K" with accuracy "2" fails the unknown entry, fails every S/R and B entry on
        /// graduation, fails the K/N level-1 entry on accuracy and stops at the K/N level-2 entry.
        /// Matching is case-sensitive, so "k" finds nothing. A null accuracyValue makes
        /// Regex.IsMatch throw on the first entry; a null graduation passes that entry's
        /// always-true condition and throws at the next graduation regex reached, unless accuracy
        /// is "unknown".
        /// </summary>
        public static TemperatureSensorLevelAccuracyMappingItem GetTemperatureSensorLevelAccuracy(string graduation, string accuracyValue)
        {
            TemperatureSensorLevelAccuracyMappingItem item = null;
            // Because of &&, an entry's accuracy predicate runs only after its graduation
            // predicate has passed.
            var mappingItem = TemperatureSensorLevelAccuracyHelper.MappingItems.FirstOrDefault(mapping =>
                mapping.GraduationCondition.Invoke(graduation) && mapping.AccuracyValueCondition.Invoke(accuracyValue));
            if (mappingItem != null)
            {
                // The clone is a new object, so setting Graduation and AccuracyValue below leaves
                // the table entry unchanged.
                item = mappingItem.Clone() as TemperatureSensorLevelAccuracyMappingItem;
                // The result records the caller's actual strings, not the table patterns; e.g.
                // graduation "Pt100" is stored as "Pt100".
                item.Graduation = graduation;
                item.AccuracyValue = accuracyValue;
            }
            // Null when no entry matches, e.g. graduation "S" with accuracy "3", since the S/R
            // entries accept only Ⅰ/I, Ⅱ/II and AMS2750 besides the catch-all unknown entry.
            return item;
        }

        /// <summary>
        /// Order matters: the unknown entry comes first and accepts any graduation, so accuracy
        /// "unknown" always resolves to it, even with a null graduation. For S/R and B, levels are
        /// written either as the single Unicode numerals Ⅰ, Ⅱ, Ⅲ or as Latin letters I, II, III,
        /// while K/N, E, J and T take the digits 1, 2, 3. LR is matched as a whole two-letter
        /// graduation. The Pt and Cu patterns need at least one character after the prefix, so a
        /// bare "Pt" or "Cu" matches nothing.
        /// </summary>
        public static List<TemperatureSensorLevelAccuracyMappingItem> MappingItems { get; private set; } = new List<TemperatureSensorLevelAccuracyMappingItem>()
        {
            // Graduation:* AccuracyValue:unknown -> Accuracy leval:unknown
            new TemperatureSensorLevelAccuracyMappingItem()
                {
                    // Every entry uses ElectricalDecimal 3 except the Pt AA entry, which uses 4;
                    // TemperatureDecimal is 2 in every entry. LevelID values are opaque
                    // identifiers copied unchanged into the lookup result.
                    LevelID = "396A099449D24A819B86E287F265EB24", ElectricalDecimal = 3, TemperatureDecimal = 2,
                    GraduationCondition = (g=>true),
                    AccuracyValueCondition = (a=>Regex.IsMatch(a, @"^(?:unknown)$"))
                },
            // Graduation:S/R AccuracyValue:1 -> Accuracy leval:1
            new TemperatureSensorLevelAccuracyMappingItem()
                {
                    LevelID = "FB294B0288874AB7ACCA167AAEF5D0A9", ElectricalDecimal = 3, TemperatureDecimal = 2,
                    GraduationCondition = (g=>Regex.IsMatch(g, @"^(?:S|R)$")),
                    AccuracyValueCondition = (a=>Regex.IsMatch(a, @"^(?:Ⅰ|I)$"))
                },
            // Graduation:S/R AccuracyValue:2 -> Accuracy leval:2
            new TemperatureSensorLevelAccuracyMappingItem()
                {
                    LevelID = "6C2768431CDC4F80AD0BEAB649FBB15D", ElectricalDecimal = 3, TemperatureDecimal = 2,
                    GraduationCondition = (g=>Regex.IsMatch(g, @"^(?:S|R)$")),
                    AccuracyValueCondition = (a=>Regex.IsMatch(a, @"^(?:Ⅱ|II)$"))
                },
            // Graduation:S/R AccuracyValue:AMS2750 -> Accuracy leval:Class5 (3300粗标)
            new TemperatureSensorLevelAccuracyMappingItem()
                {
                    LevelID = "A4141BA4FF6644FB9B47F433C05721FD", ElectricalDecimal = 3, TemperatureDecimal = 2,
                    GraduationCondition = (g=>Regex.IsMatch(g, @"^(?:S|R)$")),
                    AccuracyValueCondition = (a=>Regex.IsMatch(a, @"^(?:AMS2750)$"))
                },
            // Graduation:B AccuracyValue:2 -> Accuracy leval:2
            new TemperatureSensorLevelAccuracyMappingItem()
                {
                    LevelID = "026DF971855C4D5AB80E091B1A273E0F", ElectricalDecimal = 3, TemperatureDecimal = 2,
                    GraduationCondition = (g=>Regex.IsMatch(g, @"^(?:B)$")),
                    AccuracyValueCondition = (a=>Regex.IsMatch(a, @"^(?:Ⅱ|II)$"))
                },
            // Graduation:B AccuracyValue:3 -> Accuracy leval:3
            new TemperatureSensorLevelAccuracyMappingItem()
                {
                    LevelID = "21773CC916BD4AC5B766A599A0E4962B", ElectricalDecimal = 3, TemperatureDecimal = 2,
                    GraduationCondition = (g=>Regex.IsMatch(g, @"^(?:B)$")),
                    AccuracyValueCondition = (a=>Regex.IsMatch(a, @"^(?:Ⅲ|III)$"))
                },
            // Graduation:B AccuracyValue:AMS2750 -> Accuracy leval:Class2 (3315粗标)
            new TemperatureSensorLevelAccuracyMappingItem()
                {
                    LevelID = "CEFCFDBC895944DE80E6D1301FB52A95", ElectricalDecimal = 3, TemperatureDecimal = 2,
                    GraduationCondition = (g=>Regex.IsMatch(g, @"^(?:B)$")),
                    AccuracyValueCondition = (a=>Regex.IsMatch(a, @"^(?:AMS2750)$"))
                },
            // Graduation:K/N AccuracyValue:1 -> Accuracy leval:1
            new TemperatureSensorLevelAccuracyMappingItem()
                {
                    LevelID = "BCDBFEC952A3436395ED9EE5AE9E9D3D", ElectricalDecimal = 3, TemperatureDecimal = 2,
                    GraduationCondition = (g=>Regex.IsMatch(g, @"^(?:K|N)$")),
                    AccuracyValueCondition = (a=>Regex.IsMatch(a, @"^(?:1)$"))
                },
            // Graduation:K/N AccuracyValue:2 -> Accuracy leval:2
            new TemperatureSensorLevelAccuracyMappingItem()
                {
                    LevelID = "393DB6ECA83B4DE3B7E320A253B61592", ElectricalDecimal = 3, TemperatureDecimal = 2,
                    GraduationCondition = (g=>Regex.IsMatch(g, @"^(?:K|N)$")),
                    AccuracyValueCondition = (a=>Regex.IsMatch(a, @"^(?:2)$"))
                },
            // Graduation:K/N AccuracyValue:3 -> Accuracy leval:3
            new TemperatureSensorLevelAccuracyMappingItem()
                {
                    LevelID = "2A2FEE0E056D46AE883B86F89B102893", ElectricalDecimal = 3, TemperatureDecimal = 2,
                    GraduationCondition = (g=>Regex.IsMatch(g, @"^(?:K|N)$")),
                    AccuracyValueCondition = (a=>Regex.IsMatch(a, @"^(?:3)$"))
                },
            // Graduation:E AccuracyValue:1 -> Accuracy leval:1
            new TemperatureSensorLevelAccuracyMappingItem()
                {
                    LevelID = "543A648D7FED425E96447817ED337C11", ElectricalDecimal = 3, TemperatureDecimal = 2,
                    GraduationCondition = (g=>Regex.IsMatch(g, @"^(?:E)$")),
                    AccuracyValueCondition = (a=>Regex.IsMatch(a, @"^(?:1)$"))
                },
            // Graduation:E AccuracyValue:2 -> Accuracy leval:2
            new TemperatureSensorLevelAccuracyMappingItem()
                {
                    LevelID = "06B6769BA582416FACE0F2BB1444E1E3", ElectricalDecimal = 3, TemperatureDecimal = 2,
                    GraduationCondition = (g=>Regex.IsMatch(g, @"^(?:E)$")),
                    AccuracyValueCondition = (a=>Regex.IsMatch(a, @"^(?:2)$"))
                },
            // Graduation:J AccuracyValue:1 -> Accuracy leval:1
            new TemperatureSensorLevelAccuracyMappingItem()
                {
                    LevelID = "F52DC1D11C0E41F8B4A3648E0A6829A1", ElectricalDecimal = 3, TemperatureDecimal = 2,
                    GraduationCondition = (g=>Regex.IsMatch(g, @"^(?:J)$")),
                    AccuracyValueCondition = (a=>Regex.IsMatch(a, @"^(?:1)$"))
                },
            // Graduation:J AccuracyValue:2 -> Accuracy leval:2
            new TemperatureSensorLevelAccuracyMappingItem()
                {
                    LevelID = "DFFDFA3EFE4E4F69BB87F3B2E24AFC78", ElectricalDecimal = 3, TemperatureDecimal = 2,
                    GraduationCondition = (g=>Regex.IsMatch(g, @"^(?:J)$")),
                    AccuracyValueCondition = (a=>Regex.IsMatch(a, @"^(?:2)$"))
                },
            // Graduation:T AccuracyValue:1 -> Accuracy leval:1
            new TemperatureSensorLevelAccuracyMappingItem()
                {
                    LevelID = "D357EE259C6C4CFC82A499B1277E0E69", ElectricalDecimal = 3, TemperatureDecimal = 2,
                    GraduationCondition = (g=>Regex.IsMatch(g, @"^(?:T)$")),
                    AccuracyValueCondition = (a=>Regex.IsMatch(a, @"^(?:1)$"))
                },
            // Graduation:T AccuracyValue:2 -> Accuracy leval:2
            new TemperatureSensorLevelAccuracyMappingItem()
                {
                    LevelID = "9EBAC352FE884535A8337A1E4B9328DD", ElectricalDecimal = 3, TemperatureDecimal = 2,
                    GraduationCondition = (g=>Regex.IsMatch(g, @"^(?:T)$")),
                    AccuracyValueCondition = (a=>Regex.IsMatch(a, @"^(?:2)$"))
                },
            // Graduation:T AccuracyValue:3 -> Accuracy leval:3
            new TemperatureSensorLevelAccuracyMappingItem()
                {
                    LevelID = "36A8D8CF1E664565BBEBA3127669B620", ElectricalDecimal = 3, TemperatureDecimal = 2,
                    GraduationCondition = (g=>Regex.IsMatch(g, @"^(?:T)$")),
                    AccuracyValueCondition = (a=>Regex.IsMatch(a, @"^(?:3)$"))
                },
            // Graduation:K/N/J/A/C/D/G/L/LR/U AccuracyValue:AMS2750 -> Accuracy leval:Class4 (3300粗标)
            new TemperatureSensorLevelAccuracyMappingItem()
                {
                    LevelID = "4C15CDEA96144DCAB053FFE0124F9902", ElectricalDecimal = 3, TemperatureDecimal = 2,
                    GraduationCondition = (g=>Regex.IsMatch(g, @"^(?:K|N|J|A|C|D|G|L|LR|U)$")),
                    AccuracyValueCondition = (a=>Regex.IsMatch(a, @"^(?:AMS2750)$"))
                },
            // Graduation:E AccuracyValue:AMS2750 -> Accuracy leval:Class3 (3315粗标)
            new TemperatureSensorLevelAccuracyMappingItem()
                {
                    LevelID = "569B400572F1448092ED1FE1E3604657", ElectricalDecimal = 3, TemperatureDecimal = 2,
                    GraduationCondition = (g=>Regex.IsMatch(g, @"^(?:E)$")),
                    AccuracyValueCondition = (a=>Regex.IsMatch(a, @"^(?:AMS2750)$"))
                },
            // Graduation:T AccuracyValue:AMS2750 -> Accuracy leval:Class1 (3315粗标)
            new TemperatureSensorLevelAccuracyMappingItem()
                {
                    LevelID = "8CAB138D37DE49E98B92801ED7F8070F", ElectricalDecimal = 3, TemperatureDecimal = 2,
                    GraduationCondition = (g=>Regex.IsMatch(g, @"^(?:T)$")),
                    AccuracyValueCondition = (a=>Regex.IsMatch(a, @"^(?:AMS2750)$"))
                },
            // Graduation:Pt AccuracyValue:AA -> Accuracy leval:AA
            new TemperatureSensorLevelAccuracyMappingItem()
                {
                    LevelID = "B87D7985C8C34A5AAEA6CA334B4D53F9", ElectricalDecimal = 4, TemperatureDecimal = 2,
                    GraduationCondition = (g=>Regex.IsMatch(g, @"^(?:Pt.+)$")),
                    AccuracyValueCondition = (a=>Regex.IsMatch(a, @"^(?:AA)$"))
                },
            // Graduation:Pt AccuracyValue:A -> Accuracy leval:A
            new TemperatureSensorLevelAccuracyMappingItem()
                {
                    LevelID = "513EB53C79C643B38A3FC317EA90EF94", ElectricalDecimal = 3, TemperatureDecimal = 2,
                    GraduationCondition = (g=>Regex.IsMatch(g, @"^(?:Pt.+)$")),
                    AccuracyValueCondition = (a=>Regex.IsMatch(a, @"^(?:A)$"))
                },
            // Graduation:Pt AccuracyValue:B -> Accuracy leval:B
            new TemperatureSensorLevelAccuracyMappingItem()
                {
                    LevelID = "079FDF40850B49F2B73704E0E862835F", ElectricalDecimal = 3, TemperatureDecimal = 2,
                    GraduationCondition = (g=>Regex.IsMatch(g, @"^(?:Pt.+)$")),
                    AccuracyValueCondition = (a=>Regex.IsMatch(a, @"^(?:B)$"))
                },
            // Graduation:Pt AccuracyValue:C -> Accuracy leval:C
            new TemperatureSensorLevelAccuracyMappingItem()
                {
                    LevelID = "A880722ADDC34C24BE00F26E22EB9A0A", ElectricalDecimal = 3, TemperatureDecimal = 2,
                    GraduationCondition = (g=>Regex.IsMatch(g, @"^(?:Pt.+)$")),
                    AccuracyValueCondition = (a=>Regex.IsMatch(a, @"^(?:C)$"))
                },
            // Graduation:Cu AccuracyValue:Cu -> Accuracy leval:Class3 (3315粗标)
            new TemperatureSensorLevelAccuracyMappingItem()
                {
                    LevelID = "9846EB4EC6F241B28677BD4429AF0FB6", ElectricalDecimal = 3, TemperatureDecimal = 2,
                    GraduationCondition = (g=>Regex.IsMatch(g, @"^(?:Cu.+)$")),
                    AccuracyValueCondition = (a=>Regex.IsMatch(a, @"^(?:Cu)$"))
                },

        };
    }

    /// <summary>
    /// One table row: its two predicates decide whether it matches, and its LevelID and decimal
    /// counts are what a match returns.
    /// </summary>
    public class TemperatureSensorLevelAccuracyMappingItem : ICloneable
    {
        /// <summary>
        /// Left null in table entries; the lookup writes the caller's inputs here only on the clone
        /// it returns.
        /// </summary>
        public string Graduation { get; set; }
        public string AccuracyValue { get; set; }
        /// <summary>
        /// Each predicate receives the raw input string; in the table each wraps an anchored regex,
        /// except the first entry's graduation predicate, which accepts anything.
        /// </summary>
        public Predicate<string> GraduationCondition { get; set; }
        public Predicate<string> AccuracyValueCondition { get; set; }

        /// <summary>
        /// LevelID passes through to the result unchanged, and the two decimal counts are plain
        /// per-entry settings.
        /// </summary>
        public string LevelID { get; set; }
        public int ElectricalDecimal { get; set; }
        public int TemperatureDecimal { get; set; }

        /// <summary>
        /// Member-wise copy: the new object points to the same strings and predicate delegates, so
        /// replacing a property on the copy leaves the original entry as it was.
        /// </summary>
        public object Clone()
        {
            var item = new TemperatureSensorLevelAccuracyMappingItem()
            {
                Graduation = this.Graduation,
                AccuracyValue = this.AccuracyValue,
                GraduationCondition = this.GraduationCondition,
                AccuracyValueCondition = this.AccuracyValueCondition,

                LevelID = this.LevelID,
                ElectricalDecimal = this.ElectricalDecimal,
                TemperatureDecimal = this.TemperatureDecimal
            };

            // Returned as object to satisfy ICloneable, so callers cast it back, as the lookup
            // does with as.
            return item;
        }
    }
}
