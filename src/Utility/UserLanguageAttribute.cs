using System;

namespace FormatFactory.Utility
{
    /// <summary>
    /// The name a language is shown by and its region code, on a member of UserLanguageEnum.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class UserLanguageAttribute : Attribute
    {
        public UserLanguageAttribute(string displayName, string regionCode)
        {
            DisplayName = displayName;
            RegionCode = regionCode;
        }

        public string DisplayName { get; }

        public string RegionCode { get; }
    }
}
