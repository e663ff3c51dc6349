/*
 * Holds app-wide language and payment-switch settings as static state that is persisted in
 * PlayerPrefs. readLanguage restores a stored SystemLanguage value, or falls back to the device
 * language, and hands it to setLanguage. setLanguage maps the language through LanguageSuffixDic
 * to a suffix and keeps it only if LanguageSupported contains that suffix; otherwise it uses
 * Chinese with "cn". Every setLanguage call writes the result back through saveLanguage. loadRes
 * appends the current suffix to resource paths, so until readLanguage or setLanguage runs, assets
 * load with the initial "cn" suffix. The pay switch is read and saved separately as an int flag.
 */
using System.Collections.Generic;
using UnityEngine;

public class Configs {

    public const string KEY_LANGUAGE = "language";

    public const string KEY_PAYSWITCH = "payswitch";
    
     /// <summary>
     /// Keys are SystemLanguage enum names and values are resource suffixes. Chinese,
     /// ChineseSimplified and ChineseTraditional all map to "cn", so they load the same assets.
     /// </summary>
     public static readonly Dictionary<string,string> LanguageSuffixDic = new Dictionary<string, string> {
        {SystemLanguage.Afrikaans.ToString(), "Afrikaans"},
        {SystemLanguage.Arabic.ToString(), "Arabic"},
        {SystemLanguage.Basque.ToString(), "Basque"},
        {SystemLanguage.Belarusian.ToString(), "Belarusian"},
        {SystemLanguage.Bulgarian.ToString(), "Bulgarian"},
        {SystemLanguage.Catalan.ToString(), "Catalan"},
        {SystemLanguage.Chinese.ToString(), "cn"},
        {SystemLanguage.Czech.ToString(), "Czech"},
        {SystemLanguage.Danish.ToString(), "Danish"},
        {SystemLanguage.Dutch.ToString(), "Dutch"},
        {SystemLanguage.English.ToString(), "en"},
        {SystemLanguage.Estonian.ToString(), "Estonian"},
        {SystemLanguage.Faroese.ToString(), "Faroese"},
        {SystemLanguage.Finnish.ToString(), "Finnish"},
        {SystemLanguage.French.ToString(), "fr"},
        {SystemLanguage.German.ToString(), "de"},
        {SystemLanguage.Greek.ToString(), "Greek"},
        {SystemLanguage.Hebrew.ToString(), "Hebrew"},
        {SystemLanguage.Icelandic.ToString(), "Icelandic"},
        {SystemLanguage.Indonesian.ToString(), "Indonesian"},
        {SystemLanguage.Italian.ToString(), "Italian"},
        {SystemLanguage.Japanese.ToString(), "jp"},
        {SystemLanguage.Korean.ToString(), "Korean"},
        {SystemLanguage.Latvian.ToString(), "Latvian"},
        {SystemLanguage.Lithuanian.ToString(), "Lithuanian"},
        {SystemLanguage.Norwegian.ToString(), "Norwegian"},
        {SystemLanguage.Polish.ToString(), "Polish"},
        {SystemLanguage.Portuguese.ToString(), "pt"},
        {SystemLanguage.Romanian.ToString(), "Romanian"},
        {SystemLanguage.Russian.ToString(), "ru"},
        {SystemLanguage.SerboCroatian.ToString(), "Serbo-Croatian"},
        {SystemLanguage.Slovak.ToString(), "Slovak"},
        {SystemLanguage.Slovenian.ToString(), "Slovenian"},
        {SystemLanguage.Spanish.ToString(), "sp"},
        {SystemLanguage.Swedish.ToString(), "Swedish"},
        {SystemLanguage.Thai.ToString(), "Thai"},
        {SystemLanguage.Turkish.ToString(), "Turkish"},
        {SystemLanguage.Ukrainian.ToString(), "Ukrainian"},
        {SystemLanguage.Vietnamese.ToString(), "Vietnamese"},
        {SystemLanguage.ChineseSimplified.ToString(), "cn"},
        {SystemLanguage.ChineseTraditional.ToString(), "cn"},
        {SystemLanguage.Unknown.ToString(), "Unknown"},
        {SystemLanguage.Hungarian.ToString(), "Hungarian"},
    };

    /// <summary>
    /// setLanguage accepts only these suffixes; any other mapped language falls back to Chinese.
    /// </summary>
    public static readonly HashSet<string> LanguageSupported = new HashSet<string> {
        "en", "cn", "fr", "de", "sp", "pt"
    };
    public static readonly int defaultLanguage = (int)SystemLanguage.Chinese;

    /// <summary>
    /// -1 means no language has been applied yet in this session; setLanguage overwrites it with a
    /// SystemLanguage int.
    /// </summary>
    public static int currentLanguage = -1;

    public static string languageSuffix = "cn";

    public static bool isPaySwitchEnable = false;

    public static void saveLanguage() {
        PlayerPrefs.SetInt(KEY_LANGUAGE, currentLanguage);
        PlayerPrefs.Save();
    }
    
    public static void readLanguage() {
        // The -1 default marks a run with nothing stored yet.
        int lang = PlayerPrefs.GetInt(KEY_LANGUAGE, -1);
        if(lang == -1) {
            setLanguage(Application.systemLanguage);
            return;
        }
        // The stored value is the SystemLanguage int written by saveLanguage, and it is cast
        // straight back to the enum.
        setLanguage((SystemLanguage)lang);
    }

    public static string getResSuffix() {
        return languageSuffix;
    }

    public static void setLanguage(SystemLanguage lang) {
        Debug.Log("set to language :" + lang.ToString());
        // TryGetValue leaves suffix null for an unmapped name, and Contains(null) on the HashSet
        // returns false, so the else branch handles it. For example, Italian maps to "Italian",
        // which is not supported, so the result is Chinese with "cn".
        LanguageSuffixDic.TryGetValue(lang.ToString(), out string suffix);
        if(LanguageSupported.Contains(suffix)) {
            currentLanguage = (int)lang;
            languageSuffix = suffix;
        } else {
            currentLanguage = defaultLanguage;
            languageSuffix = LanguageSuffixDic[SystemLanguage.Chinese.ToString()];
        }
        // The value is saved even on fallback, so the next readLanguage restores the stored
        // language instead of the device language.
        saveLanguage();
    }

    public static T loadRes<T>(string path) where T:UnityEngine.Object {
        Debug.Log(" load res : " + path + "_" + languageSuffix);
        // For example, path "UI/title" with suffix "fr" loads the Resources asset "UI/title_fr".
        // Resources.Load returns null if no such asset exists.
        return Resources.Load<T>(path + "_" + languageSuffix);
    }

    public static void readPaySwitch() {
        // A missing key (-1) or any nonzero value enables payments; only a stored 0 disables them.
        int paySw = PlayerPrefs.GetInt(KEY_PAYSWITCH, -1);
        if(paySw == -1) {
            isPaySwitchEnable = true;
        } else if(paySw == 0) {
            isPaySwitchEnable = false;
        } else {
            isPaySwitchEnable = true;
        }
    }

    public static void savePaySwitch() {
        // The switch is persisted as 1 or 0, matching what readPaySwitch reads.
        int paySw = 1;
        if(!isPaySwitchEnable) {
            paySw = 0;
        }
        PlayerPrefs.SetInt(KEY_PAYSWITCH, paySw);
        PlayerPrefs.Save();
    }
}
