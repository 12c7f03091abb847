// Stand-in for Unity's engine: Application, QualitySettings, RuntimePlatform, SystemLanguage and SystemInfo (an Android phone).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        IPhonePlayer = 8,
        Android = 11,
        WSAPlayerX86 = 18,
        WSAPlayerX64 = 19,
        WSAPlayerARM = 20,
        tvOS = 31
    }

    public enum SystemLanguage
    {
        Afrikaans = 0,
        Arabic,
        Basque,
        Belarusian,
        Bulgarian,
        Catalan,
        Chinese,
        Czech,
        Danish,
        Dutch,
        English = 10,
        Estonian,
        Faroese,
        Finnish,
        French,
        German,
        Greek,
        Hebrew,
        Hugarian,
        Icelandic,
        Indonesian,
        Italian,
        Japanese,
        Korean,
        Latvian,
        Lithuanian,
        Norwegian,
        Polish,
        Portuguese,
        Romanian,
        Russian,
        SerboCroatian,
        Slovak,
        Slovenian,
        Spanish,
        Swedish,
        Thai,
        Turkish,
        Ukrainian,
        Vietnamese,
        ChineseSimplified,
        ChineseTraditional,
        Unknown = 42
    }

    public class Application
    {
        /// <summary>
        /// Fixed values here, unlike Unity, which reports the running player: never the editor,
        /// always playing.
        /// </summary>
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        /// <summary>
        /// Always Android and a fixed identifier, whatever machine runs this; Unity returns the
        /// real platform and bundle identifier.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static string identifier { get { return "com.example.cookiegame"; } }

        // Host-settable: the phone's language.
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;

        public static int targetFrameRate { get; set; } = -1;

        // Host-visible: every address opened, in order.
        public static readonly List<string> openedURLs = new List<string>();

        /// <summary>
        /// Nothing opens: the address is only printed and recorded, where Unity hands it to the
        /// system.
        /// </summary>
        public static void OpenURL(string url)
        {
            Console.WriteLine("OpenURL: " + url);
            openedURLs.Add(url);
        }

        internal static void ResetState()
        {
            systemLanguage = SystemLanguage.English;
            targetFrameRate = -1;
            openedURLs.Clear();
        }
    }

    public class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;

        internal static void ResetState()
        {
            vSyncCount = 1;
        }
    }

    public class SystemInfo
    {
        const string DefaultOperatingSystem = "Android OS 9 / API-28 (PPR1.180610.011/G960FXXU2CRLI)";

        // Host-settable: the operating system text, as Unity reports it on the phone.
        public static string operatingSystem { get; set; } = DefaultOperatingSystem;

        internal static void ResetState()
        {
            operatingSystem = DefaultOperatingSystem;
        }
    }
}
