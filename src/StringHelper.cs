using System.Resources;

namespace Com.ZalnoVel.Common.Util
{
    public static class StringHelper
    {
        private static readonly ResourceManager resources =
            new ResourceManager("Com.ZalnoVel.Net.Strings", typeof(StringHelper).Assembly);

        /// <summary>
        /// The text of the string resource id (Strings.resx).
        /// </summary>
        public static string GetStringByID(string id)
        {
            return resources.GetString(id);
        }
    }
}
