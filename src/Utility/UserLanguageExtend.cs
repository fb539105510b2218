using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace FormatFactory.Utility
{
    public static class UserLanguageExtend
    {
        /// <summary>
        /// The UserLanguageAttribute values of the members of the enum T, in their order.
        /// </summary>
        public static IEnumerable<UserLanguageModel> GetLanguageList<T>()
        {
            return typeof(T).GetFields(BindingFlags.Public | BindingFlags.Static)
                .Select(field => field.GetCustomAttribute<UserLanguageAttribute>())
                .Select(attribute => new UserLanguageModel { DisplayName = attribute.DisplayName, RegionCode = attribute.RegionCode });
        }
    }
}
