/*
 * Lists eleven languages. Each is tagged with its display name in that language and a culture code
 * such as zh-CN or en-US.
 */
namespace FormatFactory.Utility
{
    public enum UserLanguageEnum
    {
        [UserLanguageAttribute("简体中文", "zh-CN")]
        Chinese,
        [UserLanguageAttribute("English", "en-US")]
        English,
        [UserLanguageAttribute("日本語", "ja-JP")]
        Japanese,
        [UserLanguageAttribute("한국어", "ko-KR")]
        Korean,
        [UserLanguageAttribute("Русский", "ru-RU")]
        Russian,
        [UserLanguageAttribute("Français", "fr-FR")]
        French,
        [UserLanguageAttribute("Deutsche", "de-DE")]
        German,
        [UserLanguageAttribute("ไทย", "th-TH")]
        Thai,
        [UserLanguageAttribute("Tiếng Việt", "vi-VN")]
        Vietnamese,
        [UserLanguageAttribute("Español", "es-ES")]
        Spanish,
        /// <summary>
        /// Portuguese is mapped to the Portugal culture pt-PT.
        /// </summary>
        [UserLanguageAttribute("Português", "pt-PT")]
        Portuguese
    }
}
