/*
 * Internal contract that exposes fallback system template folders and looks a template file up in
 * them.
 */
using System.Collections.Generic;

namespace Cal2.Wpf.ModuleBase.Configuration.UserTemplate
{
    internal interface IAlternateSystemTemplate
    {
        List<string> AlternateSystemTemplatePaths { get; }

        bool TryGetAlternateSystemTemplateFilePath(string templateFileName, out string alternateSystemTemplateFilePath);
    }
}
