/*
 * Reads test program definitions from Cal2Context, replaces their program name and description
 * with localized text where available, and saves or deletes them, caching the enabled ones in a
 * static list. Query methods load rows not marked deleted, ordered by CreateDate, into the
 * context's Local collection, localize it through SetResources and return it. The cache is loaded
 * lazily on the first read of TestProgramDefinitionsCache, can be replaced via SetCache, and is
 * rebuilt from a new query after any Save or Delete that writes at least one row.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Util;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Core;

namespace Cal2.DataAccess.Config
{
    public class TestProgramDefiniationDAO
    {
        /// <summary>
        /// Null until the first cache read or SetCache; every refresh assigns a new list.
        /// </summary>
        static private List<TestProgramDefinition> testProgramDefinitionsCache;

        static public List<TestProgramDefinition> TestProgramDefinitionsCache
        {
            get
            {
                if (testProgramDefinitionsCache == null)
                {
                    testProgramDefinitionsCache = new List<TestProgramDefinition>(GetEnableTestPrograms());
                }
                return testProgramDefinitionsCache;
            }

        }

        static public void SetCache(IEnumerable<TestProgramDefinition> data)
        {
            // Builds a new list of the given items, so the caller's collection can change
            // afterwards without affecting the cache.
            testProgramDefinitionsCache = new List<TestProgramDefinition>(data);
        }

        /// <summary>
        /// 获取可用参数
        /// </summary>
        /// <returns></returns>
        static public ObservableCollection<TestProgramDefinition> GetEnableTestPrograms()
        {
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                return GetEnableTestPrograms(context);
            }
        }

        static public ObservableCollection<TestProgramDefinition> GetEnableTestPrograms(Cal2Context ctx)
        {
            // Local holds every definition this context tracks, so on a shared context any
            // entities already loaded or added appear alongside the enabled ones.
            ctx.TestProgramDefinitions.Where(t => t.IsEnable && t.IsDelete == false).OrderBy(t => t.CreateDate).Load();

            SetResources(ctx.TestProgramDefinitions.Local);

            return ctx.TestProgramDefinitions.Local;
        }

        /// <summary>
        /// 获取全部定义
        /// </summary>
        /// <returns></returns>
        static public ObservableCollection<TestProgramDefinition> GetAllTestPrograms()
        {
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                // Unlike GetEnableTestPrograms this keeps disabled definitions, filtering only on
                // IsDelete.
                context.TestProgramDefinitions.Where(t => t.IsDelete == false).OrderBy(t => t.CreateDate).Load();

                SetResources(context.TestProgramDefinitions.Local);

                return context.TestProgramDefinitions.Local;
            }
        }

        static public bool Save(TestProgramDefinition testProgram)
        {
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                // A null or empty ProgramID means a new definition: it receives a fresh ID on the
                // caller's object and is added; otherwise the existing record is updated by ID.
                if (string.IsNullOrEmpty(testProgram.ProgramID))
                {
                    //新增
                    testProgram.ProgramID = Cal2Guid.NewGuid();
                    context.TestProgramDefinitions.Add(testProgram);
                }
                else
                {
                    context.Update(testProgram.ProgramID, testProgram);
                }

                int v = context.SaveChanges();
                if (v > 0)
                {
                    // The cache is reloaded through a new context only when SaveChanges reports
                    // written rows.
                    testProgramDefinitionsCache = new List<TestProgramDefinition>(GetEnableTestPrograms());
                }

                return v > 0;
            }
        }

        static public bool Delete(string ID)
        {
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                // An unknown ID returns false without saving and without refreshing the cache.
                TestProgramDefinition testProgram = context.TestProgramDefinitions.FirstOrDefault(t => t.ProgramID.Equals(ID));

                if (testProgram == null) { return false; }

                context.TestProgramDefinitions.Remove(testProgram);

                var v = context.SaveChanges();
                if (v > 0)
                {
                    testProgramDefinitionsCache = new List<TestProgramDefinition>(GetEnableTestPrograms());
                }

                return v > 0;
            }
        }

        public static void SetResources(ICollection<TestProgramDefinition> tpList)
        {
            if (tpList == null)
                return;

            foreach (TestProgramDefinition tp in tpList)
            {
                // Localized text overrides the stored value only when the lookup returns a
                // non-empty string.
                string programName = LanguageHelper.Instance.GetString(tp.ResxProgramName);
                if (!string.IsNullOrEmpty(programName))
                    tp.ProgramName = programName;

                string description = LanguageHelper.Instance.GetString(tp.ResxDescription);
                if (!string.IsNullOrEmpty(description))
                    tp.Description = description;
            }
        }

    }
}
