/*
 * Contract for types whose system template files can be listed and whose visual system template
 * path can be joined onto a base folder.
 */
using System.Collections.Generic;

namespace Cal2.Wpf.ModuleBase.Configuration.UserTemplate
{
    public interface IEnableExportSystemTemplate
    {
        string SystemTemplatePath { get; }

        string VisualSystemTemplatePath { get; }

        List<string> GetSystemTemplateFiles();

        string CombineAbsoluteVisualSystemTemplatePath(string basicAbsolutePath);
    }
}
