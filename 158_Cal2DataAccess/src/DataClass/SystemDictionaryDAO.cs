/*
 * Reads and maintains system dictionary entries, which are values grouped by category and
 * optionally tied to a UUT type. The read methods filter by category, and by type when one is
 * given, sort by Value and copy the rows into new collections. The write methods stamp the current
 * application's login user and timestamps on each entry, then commit in one SaveChanges. Every
 * write method reports success as at least one affected row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Data;
using Cal2.DomainModel;
using Cal2.Core;
using System.Collections.ObjectModel;
using System.Windows;
using Cal2.Wpf.ModuleBase;

namespace Cal2.DataAccess.DataClass
{
    public class SystemDictionaryDAO
    {
        /// <summary>
        /// Without uutType, entries of every UUT type in the category are returned, including those
        /// with no type. The rows are copied into a new ObservableCollection, so nothing in it
        /// stays bound to the disposed context.
        /// </summary>
        public static ObservableCollection<SystemDictionary> GetSystemDictionary(string category,int? uutType=null)
        {
            using (Cal2Context ctx = Cal2Context.CreateInstance(false))
            {
                List<SystemDictionary> result=new List<SystemDictionary>();
                if (uutType.HasValue)
                {
                   result = ctx.SystemDictionaries.Where(t =>t.Category == category && t.UUTTypeID == uutType).OrderBy(t=>t.Value).ToList();
                }
                else
                {
                    result = ctx.SystemDictionaries.Where(t => t.Category == category ).OrderBy(t => t.Value).ToList();
                }
                
                return new ObservableCollection<SystemDictionary>(result);
            }
        }

        /// <summary>
        /// Returns only the Value strings, sorted in the database, for the same filter as
        /// GetSystemDictionary.
        /// </summary>
        public static ObservableCollection<string> GetSystemDictionaryValues(string category,int? uutType = null)
        {
            using (Cal2Context ctx = Cal2Context.CreateInstance(false))
            {
                List<string> result = null;
                if (uutType.HasValue)
                {
                    result = ctx.SystemDictionaries
                        .Where(t => t.Category == category && t.UUTTypeID == uutType)
                        .Select(t => t.Value)
                        .OrderBy(t=>t)
                        .ToList();
                }
                else
                {
                    result = ctx.SystemDictionaries.Where(t => t.Category == category)
                        .Select(t => t.Value)
                        .OrderBy(t=>t)
                        .ToList();
                }
                return new ObservableCollection<string>(result);
            }
        }

        /// <summary>
        /// An entry with a null or empty Value is rejected with false before any database work.
        /// </summary>
        public static bool Save(SystemDictionary dictionary)
        {
            if (string.IsNullOrEmpty(dictionary.Value))
                return false;

            // The running WPF application must implement IApp, because its LoginUser becomes the
            // entry's Operator.
            IApp app = Application.Current as IApp;
            using (Cal2Context ctx = Cal2Context.CreateInstance(false))
            {
                dictionary.Operator = app.LoginUser;
                DateTime now = DateTime.Now;
                // A missing ID marks a new entry, which gets a fresh key and equal creation and
                // update times; an entry that has an ID is passed to ctx.Update with only
                // UpdateDate refreshed.
                if (string.IsNullOrEmpty(dictionary.ID))
                {
                    dictionary.ID = Cal2Guid.NewGuid();
                    dictionary.CreateDate = now;
                    dictionary.UpdateDate = now;
                    ctx.SystemDictionaries.Add(dictionary);
                }
                else
                {
                    dictionary.UpdateDate = now;
                    ctx.Update<SystemDictionary>(dictionary.ID, dictionary);
                }
                return ctx.SaveChanges() > 0;
            }
        }

        /// <summary>
        /// Applies the same add-or-update rule as the single-entry Save to every item, without the
        /// empty-Value check. A null list commits nothing and returns false.
        /// </summary>
        public static bool Save(List<SystemDictionary> dictionaries)
        {
            IApp app = Application.Current as IApp;
            using (Cal2Context ctx = Cal2Context.CreateInstance(false))
            {
                foreach (var dictionary in (dictionaries ?? new List<SystemDictionary>()))
                {
                    dictionary.Operator = app.LoginUser;
                    // Each entry reads the clock separately, so entries in one call can carry
                    // slightly different times.
                    DateTime now = DateTime.Now;
                    if (string.IsNullOrEmpty(dictionary.ID))
                    {
                        dictionary.ID = Cal2Guid.NewGuid();
                        dictionary.CreateDate = now;
                        dictionary.UpdateDate = now;
                        ctx.SystemDictionaries.Add(dictionary);
                    }
                    else
                    {
                        dictionary.UpdateDate = now;
                        ctx.Update<SystemDictionary>(dictionary.ID, dictionary);
                    }
                }
                return ctx.SaveChanges() > 0;
            }
        }

        /// <summary>
        /// Creates a new entry for each non-empty string in the given category and optional UUT
        /// type. Null or empty strings are skipped, and repeated strings produce repeated entries.
        /// The call returns false when every string was skipped.
        /// </summary>
        public static bool BatchAdd(List<string> dictionaries,string category,int? uutTypeId=null)
        {
            IApp app = Application.Current as IApp;
            using (Cal2Context ctx = Cal2Context.CreateInstance(false))
            {
                foreach (var dictionary in dictionaries)
                {
                    if (string.IsNullOrEmpty(dictionary))
                        continue;
                    else
                    {
                        SystemDictionary newDictionary = new SystemDictionary();

                        newDictionary.Operator = app.LoginUser;
                        DateTime now = DateTime.Now;
                        newDictionary.ID = Cal2Guid.NewGuid();
                        newDictionary.CreateDate = now;
                        newDictionary.UpdateDate = now;
                        newDictionary.Value = dictionary;
                        newDictionary.UUTTypeID = uutTypeId;
                        newDictionary.Category = category;
                        ctx.SystemDictionaries.Add(newDictionary);
                    }
                }
                return ctx.SaveChanges() > 0;
            }
        }

        /// <summary>
        /// A null or empty ID list returns false without opening a context.
        /// </summary>
        public static bool Delete(List<string> dictionaryIDs)
        {
            if (dictionaryIDs == null || dictionaryIDs.Count <= 0)
                return false;

            using (Cal2Context ctx = Cal2Context.CreateInstance(false))
            {
                // IDs with no matching row are ignored; the result is true when at least one row
                // was removed.
                var results = ctx.SystemDictionaries.Where(t => dictionaryIDs.Contains(t.ID));
                ctx.SystemDictionaries.RemoveRange(results);
                return ctx.SaveChanges() > 0;
            }
        }
    }
}
