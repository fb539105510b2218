/*
 * Plain copy of a UserLanguageAttribute's two values, made by GetLanguageList.
 */
namespace FormatFactory.Utility
{
    public class UserLanguageModel
    {
        public string DisplayName { get; set; }

        public string RegionCode { get; set; }
    }
}
