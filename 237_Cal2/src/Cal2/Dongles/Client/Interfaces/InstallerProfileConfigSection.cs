/*
 * A configuration section handler that turns each Parameter child element of the section into an
 * ACalInstallerParameter and returns a new handler instance holding that list.
 */
using System.Collections.Generic;
using System.Configuration;
using System.Xml;

namespace Cal2.Dongles.Client.Interfaces
{
    public class InstallerProfileConfigSection : IConfigurationSectionHandler
    {
        public List<ACalInstallerParameter> Parameters { get; set; }
        #region IConfigurationSectionHandler 成员

        public object Create(object parent, object configContext, System.Xml.XmlNode section)
        {
            InstallerProfileConfigSection myHandler = new InstallerProfileConfigSection();

            XmlNodeList xnl;
            myHandler.Parameters = new List<ACalInstallerParameter>();
            // Only direct Parameter children are matched. Each one with a non-null attribute
            // collection adds a parameter built with the class's defaults. With no matches,
            // Parameters is an empty list, not null.
            xnl = section.SelectNodes("Parameter");
            if(xnl != null && xnl.Count > 0)
            {
                foreach(XmlNode xn in xnl)
                {
                    if(xn.Attributes != null)
                    {
                        ACalInstallerParameter param = new ACalInstallerParameter();
                        myHandler.Parameters.Add(param);
                    }
                }
            }
            return myHandler;
        }

        #endregion
    }
}
