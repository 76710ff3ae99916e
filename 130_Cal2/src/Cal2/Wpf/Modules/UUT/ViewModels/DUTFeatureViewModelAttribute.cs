/*
 * Attribute that turns a comma-separated text of integer type IDs into the list of UUTType objects
 * a view model declares it supports. The constructor does all the work once, resolving each ID
 * through UUTTypeHelper.GetUUTType.
 */
using System;
using System.Collections.Generic;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;

namespace Cal2.Wpf.Modules.UUT.ViewModels
{
    /// <summary>
    /// 定义该特性对可以创建的ViewModel进行自定义
    /// </summary>
    public class DUTFeatureViewModelAttribute : System.Attribute
    {
        public List<UUTType> SupportDUTTypes { get; set; }

        public DUTFeatureViewModelAttribute(string dutTypeIDList)
        {
            // A null argument throws here.
            string[] typeString=dutTypeIDList.Split(',');

            if (typeString!=null)
            {
                SupportDUTTypes=new List<UUTType>();
                for (int i=0;i<typeString.Length;i++)
                {
                    int typeid;
                    // Entries that are not integers are skipped, as are IDs the helper resolves to
                    // null; for "1,x,3" only 1 and 3 are looked up.
                    if (int.TryParse(typeString[i],out typeid))
                    {
                        UUTType type = UUTTypeHelper.GetUUTType(typeid);
                        if (type!=null)
                        {
                            this.SupportDUTTypes.Add(type);
                        }
                    }
                }
            }
        }
    }
}
