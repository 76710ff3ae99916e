/*
 * Contract for types whose user template files can be listed and whose visual user template path
 * can be joined onto a base folder.
 */
using System.Collections.Generic;

namespace Cal2.Wpf.ModuleBase.Configuration.UserTemplate
{
    public interface IEnableExportUserTemplate
    {
        string UserTemplatePath { get; }

        string VisualUserTemplatePath { get; }

        List<string> GetUserTemplateFiles();

        string CombineAbsoluteVisualUserTemplatePath(string basicAbsolutePath);
    }
}
