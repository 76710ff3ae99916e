/*
 * Defines the fixed set of API proxy profiles, Lab and SelfCal, with Lab as the default, and
 * parses a profile from text. Static initializers run in declaration order, so Lab and SelfCal
 * already exist when the list and its read-only view are built from them.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;

namespace MimeZo.Models
{
    public class ApiProxyProfile
    {
        const string NAME_PATTERN = @"\b[a-zA-Z\-]+\b";

        public static ApiProxyProfile Default
        {
            get { return Lab; }
        }

        

        /// <summary>
        /// 实验室
        /// </summary>
        public static ApiProxyProfile Lab { get; private set; } = new ApiProxyProfile("lab", "实验室");

        /// <summary>
        /// 车间自校
        /// </summary>
        public static ApiProxyProfile SelfCal { get; private set; } = new ApiProxyProfile("self-cal", "车间自校");


        private static List<ApiProxyProfile> _Profiles { get; set; } = new List<ApiProxyProfile> { Lab, SelfCal };

        public static ReadOnlyCollection<ApiProxyProfile> Profiles { get; private set; } = new ReadOnlyCollection<ApiProxyProfile>(_Profiles);

    

        /// <summary>
        /// Takes the last run of letters and hyphens in the input as the name, or the whole input
        /// when nothing matches. That name is compared case-sensitively with each profile's Name.
        /// On no match it returns false but still outputs Default. Example: "profile: self-cal"
        /// gives SelfCal and true, while "Lab" gives false with Lab as the output. A null input
        /// makes Regex.Matches throw.
        /// </summary>
        public static bool TryParse(string nameString, out ApiProxyProfile apiProxyProfile)
        {
            apiProxyProfile = Default;
            var found = false;
            var matchedNameString = nameString;
            var matchCollection = Regex.Matches(nameString, NAME_PATTERN);
            if (matchCollection.Count > 0)
            {
                var lastMatch = matchCollection[matchCollection.Count - 1];
                matchedNameString = lastMatch.Value;
            }

            var retVal = Profiles.FirstOrDefault(p => p.Name == matchedNameString);

            if(retVal != null)
            {
                apiProxyProfile = retVal;
                found = true;
            }
            return found;
        }

        public ApiProxyProfile(string name, string description)
        {
            Name = name;
            Description = description;
        }
        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 描述
        /// </summary>
        public string Description { get; set; }

        public override string ToString()
        {
            // Example: Lab prints as 实验室[lab].
            return this.Description + "[" + this.Name + "]";
        }

  
    }
}
