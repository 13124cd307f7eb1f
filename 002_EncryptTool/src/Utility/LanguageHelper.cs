/*
 * Chooses and loads the WPF string-resource dictionary for the current culture and reads
 * individual strings from it. Dictionaries live at /Resources/language/<name>.xaml. Normally the
 * name is the culture name cut to its first segment, and en.xaml is the fallback whenever loading
 * or lookup throws. CultureName caches the culture name that both LoadLanguage and GetValue use to
 * pick the file.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Markup;

namespace EncryptTool.Utility
{
    public class LanguageHelper
    {
        private static string cultureName;
        public static string CultureName
        {
            get
            {
                // An empty or whitespace cache, which also covers the invariant culture's empty
                // Name, makes every read query the thread culture again.
                if (string.IsNullOrWhiteSpace(cultureName))
                {
                    try
                    {
                        cultureName = System.Threading.Thread.CurrentThread.CurrentCulture.Name;
                    }
                    catch
                    {
                        cultureName = null;
                    }
                }
                return cultureName;
            }
            private set { cultureName = value; }
        }

        public static void LoadLanguage()
        {
            ResourceDictionary languageDictionary = null;
            try
            {
                string local = CultureName;
                // With no usable culture name, the UI culture is set to en-us, the file is chosen
                // by CultureInfo.CurrentCulture.Name, and that name is then cached.
                if (string.IsNullOrWhiteSpace(local))
                {
                    System.Threading.Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-us");
                    CultureInfo cultureInfo = CultureInfo.CurrentCulture;

                    languageDictionary = Application.LoadComponent(new Uri("/Resources/language/" + cultureInfo.Name + ".xaml", UriKind.Relative)) as ResourceDictionary;
                    CultureName = cultureInfo.Name;
                }
                else
                {
                    // Only the language part picks the file; for example, zh-CN loads
                    // /Resources/language/zh.xaml.
                    local = GetLanguage(local);
                    languageDictionary = Application.LoadComponent(new Uri(@"/Resources/language/" + local + ".xaml", UriKind.Relative)) as ResourceDictionary;
                }

            }
            catch (Exception)
            {
                // Any failure above, such as a missing resource file, falls back to the English
                // dictionary.
                languageDictionary = Application.LoadComponent(new Uri(@"/Resources/language/en.xaml", UriKind.Relative)) as ResourceDictionary;
            }

            if (languageDictionary != null)
            {
                // Each call adds another merged dictionary, and WPF resolves a key from the
                // last-added dictionary first, so a later load overrides earlier strings.
                Application.Current.Resources.MergedDictionaries.Add(languageDictionary);
            }
        }

        /// <summary>
        /// Returns the string for key, or an empty string when the key is not found. When the
        /// current language's dictionary fails to load, the key is read from en.xaml instead, as
        /// LoadLanguage does.
        /// </summary>
        public static string GetValue(string key)
        {
            string result = string.Empty;
            string local = CultureName;
            ResourceDictionary languageDictionary = null;
            try
            {
                if (string.IsNullOrWhiteSpace(local))
                {
                    System.Threading.Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-us");
                    CultureInfo cultureInfo = System.Globalization.CultureInfo.CurrentCulture;

                    languageDictionary = Application.LoadComponent(new Uri("/Resources/language/" + cultureInfo.Name + ".xaml", UriKind.Relative)) as ResourceDictionary;
                    CultureName = cultureInfo.Name;
                }
                else
                {
                    local = GetLanguage(local);
                    languageDictionary = Application.LoadComponent(new Uri(@"/Resources/language/" + local + ".xaml", UriKind.Relative)) as ResourceDictionary;
                    // Keys are matched by their ToString() text, scanning until the first equal
                    // one; an absent key leaves result empty.
                    foreach (var item in languageDictionary.Keys)
                    {
                        if (item.ToString() == key)
                        {
                            result = languageDictionary[key].ToString();
                            break;
                        }
                    }
                }

            }
            catch
            {
                // A dictionary that is missing or not a ResourceDictionary also ends up here,
                // because the null from the as-cast throws when Keys is read.
                languageDictionary = Application.LoadComponent(new Uri(@"/Resources/language/en.xaml", UriKind.Relative)) as ResourceDictionary;
                // The as-cast yields empty text when the key is absent or its value isn't a
                // string.
                result = languageDictionary[key] as string ?? string.Empty;
            }
            return result;
        }

        public static string GetLanguage(string lang)
        {
            try
            {
                // Split always returns at least one element, so "en-US" gives "en" and "fr" stays
                // "fr"; a null lang throws, and "en" is returned.
                var gtLang = lang.Split('-');
                return gtLang[0];
            }
            catch (Exception)
            {

                return "en";
            }
        }

    }
}
