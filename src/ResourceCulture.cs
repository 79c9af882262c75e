using System;
using System.Globalization;

namespace Configuation
{
    public class ResourceCulture
    {
        /// <summary>
        /// Shared by all instances; changing it affects every later CI read.
        /// </summary>
        public static String strCultureName = "en-US"; //"zh-CN", "en-US" (English as the default language).

        public CultureInfo CI
        {
            // A new CultureInfo on each access; an unknown name throws.
            get { return new CultureInfo(strCultureName); }
        }
    }
}
