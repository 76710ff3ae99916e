/*
 * Creates, reads, updates and deletes script methods, with each call opening and disposing its own
 * context; an empty ID marks a new record, which gets a Cal2Guid.
 */
using System.Collections.Generic;
using System.Linq;
using Cal2.DomainModel;
using System.Collections.ObjectModel;
using System.Data.Entity;
using Cal2.Core;

namespace Cal2.DataAccess.Config
{
    public class ScriptMethodDAO
    {
        #region Method

        public static ObservableCollection<ScriptMethod> GetData()
        {
            using (var ctx = Cal2Context.CreateInstance())
            {
                // Load fills the context's local cache, so Local can be returned as an observable
                // collection of every script method; the caller keeps that collection after the
                // context is disposed.
                ctx.ScriptMethods.Load();
                return ctx.ScriptMethods.Local;
            }
        }

        public static bool Update(ScriptMethod method)
        {
            using (var ctx = Cal2Context.CreateInstance())
            {
                if (string.IsNullOrEmpty(method.ID))
                {
                    method.ID = Cal2Guid.NewGuid();
                    ctx.ScriptMethods.Add(method);
                }
                else
                {
                    ctx.Update(method.ID, method);
                }
                return ctx.SaveChanges() > 0;
            }
        }

        public static ScriptMethod GetScriptMethod(string id)
        {
            using (var ctx = Cal2Context.CreateInstance())
            {
                return ctx.ScriptMethods.FirstOrDefault(t => t.ID == id);
            }
        }

        /// <summary>
        /// When the ID is missing nothing is removed, so SaveChanges returns zero and the result is
        /// false.
        /// </summary>
        public static bool Delete(string id)
        {
            using (var ctx = Cal2Context.CreateInstance())
            {
                var result = ctx.ScriptMethods.FirstOrDefault(t => t.ID == id);
                if (result != null)
                    ctx.ScriptMethods.Remove(result);

                return ctx.SaveChanges() > 0;
            }
        }
        #endregion 
    }
}
