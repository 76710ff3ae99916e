/*
 * Contract for types that expose a list of template tags.
 */
using System.Collections.Generic;

namespace Cal2.Wpf.ModuleBase.Configuration.UserTemplate
{
    public interface ITemplateTagged
    {
        List<TemplateTagBase> Tags { get; }
    }
}
