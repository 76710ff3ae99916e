/*
 * Registers the LIMS platforms the client can use and resolves one by ID, falling back to XCal.
 * Each platform supplies its API service lazily, so the Copilot service is built only when it is
 * first requested.
 */
using MimeZo.Services;
using MimeZo.Services.Copilot;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;

namespace MimeZo.Dto.Account
{
    public class LimsPlatform
    {
        static LimsPlatform()
        {
            // Platforms must exist before any instance is built, because the private constructor
            // adds each new platform to this list.
            Platforms = new List<LimsPlatform>();

            XCal = new LimsPlatform
            {
                ID = "xcal",
                Name = "xcal",
                Description = "XCal 平台端",

                _LimsApiService = new Lazy<ILimsApiService>(() => new CopilotApiService())
            };
        }

        public static LimsPlatform Default { get { return XCal; } }

        public static LimsPlatform XCal { get; set; }
        public static List<LimsPlatform> Platforms { get; set; }

        #region ctors
        private LimsPlatform()
        {
            Platforms.Add(this);
        }
        #endregion

        public string ID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }

        public ImageSource TitleImageSource { get; set; }

        private Lazy<ILimsApiService> _LimsApiService { get; set; }
        /// <summary>
        /// The first read creates the CopilotApiService; later reads return that same instance.
        /// </summary>
        public ILimsApiService LimsApiService { get { return _LimsApiService.Value; } }

        public static LimsPlatform GetByID(string limsPlatformID)
        {
            if (string.IsNullOrEmpty(limsPlatformID))
                return Default;

            // Only the argument is lowercased, so "XCal" becomes "xcal" and matches. A platform
            // registered with uppercase letters in its ID could never match. Unknown IDs fall back
            // to Default.
            var targetPlatformID = limsPlatformID.ToLower();
            var result = Platforms.FirstOrDefault(p => p.ID == targetPlatformID);
            return result ?? Default;
        }
    }
}
