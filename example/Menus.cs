/*
 * Builds the three menu scenes in code. Intro creates a persistent object holding the profile,
 * music, sound, achievement and analytics managers, then an intro screen that moves on to the main
 * menu with a loading bar. MainMenu links the main menu and difficulty screens to each other, to
 * shared sparkles and to a language menu built from the Languages table. LevelSelection builds
 * five patient slots, a story bubble, doors and a loading bar. Every button is made through Btn,
 * so it calls a method on its screen's manager and plays the shared click sound.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using static Example.Build;

namespace Example
{
    /// <summary>The intro (with the persistent managers), the main menu and the level selection.</summary>
    public static class Menus
    {
        public static void Intro()
        {
            // All five managers are children of one PersistentObject rather than objects at the
            // scene root.
            GameObject persistent = Obj("PersistentObject");
            Add<PersistentObject>(persistent);
            Add<ProfileManager>(Obj("ProfileManager", persistent));
            Add<MusicManager>(Obj("MusicManager", persistent));
            Add<SfxManager>(Obj("SfxManager", persistent));
            Add<AchievementManager>(Obj("AchievementManager", persistent));
            GameObject analytics = Obj("GoogleAnalyticsManager", persistent);
            // Both components go on one child, and the manager holds a reference to the other.
            Add<GoogleAnalyticsManager>(analytics).googleAnalytics = Add<GoogleAnalyticsV4>(analytics);

            IntroManager intro = Add<IntroManager>(Obj("Intro"));
            // The main menu comes after the intro, and the intro gets its loading bar through
            // LoadingBar.
            intro.NextSceneID = UISceneIDs.MainMenu;
            LoadingBar(intro);
        }

        /// <summary>
        /// Each row holds a LanguageIDs member name and the name shown in the menu. Enum.Parse
        /// throws on a first entry that doesn't match a member name exactly, so a bad row stops
        /// MainMenu. Row order is the menu order.
        /// </summary>
        static readonly string[][] Languages =
        {
            new[] { "Spanish", "Español" }, new[] { "English", "English" }, new[] { "French", "Français" },
            new[] { "Italian", "Italiano" }, new[] { "Portuguese", "Português" }, new[] { "Chinese", "中文" },
            new[] { "German", "Deutsch" }, new[] { "Swedish", "Svenska" }, new[] { "Polish", "Polski" },
            new[] { "Turkish", "Türkçe" }, new[] { "Russian", "Русский" }, new[] { "Indonesian", "Bahasa Indonesia" },
            new[] { "Dutch", "Nederlands" },
        };

        public static void MainMenu()
        {
            Sounds("UIButtonClick", "UIButtonOver", "ScreenSwoosh", "ScreenDoors");
            GameObject canvas = Obj("MenuCanvas");
            ButtonSounds sounds = Add<ButtonSounds>(canvas);

            // The music object is inactive and tagged with the menu music tag; its AudioSource
            // becomes SceneMusic.
            GameObject music = Obj("MenuMusic", null, false);
            music.tag = GlobalConstants.MENU_MUSIC_TAG;
            AudioSource sceneMusic = Add<AudioSource>(music);

            GameObject mainObj = Obj("MainMenu", canvas);
            MainMenuManager main = Add<MainMenuManager>(mainObj);
            GameObject difficultyObj = Obj("DifficultyMenu", canvas, false);
            DifficultySelectionManager difficulty = Add<DifficultySelectionManager>(difficultyObj);
            // Sparkles takes both managers, so they are made first, and the one sparkle object is
            // shared by both screens.
            Transform sparkles = Sparkles(canvas, main, difficulty);

            main.Animator = Anim(mainObj, ScreenAnimation());
            // The two screens point at each other: the main menu's NextScreen is the difficulty
            // object, and the difficulty screen's PreviousScreen is the main menu.
            main.NextScreen = difficultyObj;
            main.SceneMusic = sceneMusic;
            main.SparklesEffect = sparkles;
            AudioButtons(main, sounds);
            Btn("Play", mainObj, main, "ShowNextScreen", Self, true, sounds);
            Btn("MoreGames", mainObj, main, "OnPressedMoreGames", Self, true, sounds);
            // These two pass null, not Self, so their handlers receive no button.
            Btn("DeleteProfile", mainObj, main, "OnPressedDeleteProfile", null, true, sounds);
            Btn("LanguageButton", mainObj, main, "OnPressedLanguageMenu", null, true, sounds);
            main.LanguageIcon = Img("LanguageIcon", mainObj);
            main.LanguageName = Txt("LanguageName", mainObj);
            main.LanguageSelectionMenu = Obj("LanguageMenu", mainObj, false);
            main.LanguagesMenu = new LanguageMenuConfig[Languages.Length];
            for (int i = 0; i < Languages.Length; i++)
            {
                // For example, the first row gives LanguageIDs.Spanish, the text Español, a sprite
                // named FlagSpanish and a Language_Spanish button that passes the enum's int value
                // to OnSelectLanguage.
                LanguageIDs id = (LanguageIDs)System.Enum.Parse(typeof(LanguageIDs), Languages[i][0]);
                main.LanguagesMenu[i] = new LanguageMenuConfig { Language = id, LanguageName = Languages[i][1], LanguageIcon = new Sprite { name = "Flag" + Languages[i][0] } };
                Btn("Language_" + Languages[i][0], main.LanguageSelectionMenu, main, "OnSelectLanguage", (int)id, true, sounds);
            }

            difficulty.Animator = Anim(difficultyObj, ScreenAnimation());
            difficulty.PreviousScreen = mainObj;
            difficulty.NextSceneID = UISceneIDs.LevelSelection;
            difficulty.SparklesEffect = sparkles;
            difficulty.BackButton = Btn("DifficultyBack", difficultyObj, difficulty, "ShowPreviousScreen", Self, true, sounds);
            // Easy passes false and Hard passes true to OnSelectedDifficulty. LoadNextScene is
            // added after the click sound and receives the pressed button, so it comes last in
            // each choice's list.
            foreach (bool hard in new[] { false, true })
            {
                Button choice = Btn(hard ? "Hard" : "Easy", difficultyObj, difficulty, "OnSelectedDifficulty", hard, true, sounds);
                choice.onClick.AddPersistentListener(difficulty, "LoadNextScene", choice);
            }
            LoadingBar(difficulty);

            // Sits at the scene root with two GUIText children.
            GameObject debug = Obj("DebugInfo");
            DebugInfo info = Add<DebugInfo>(debug);
            info.LevelNameTxt = Add<GUIText>(Obj("LevelName", debug));
            info.VersionTxt = Add<GUIText>(Obj("Version", debug));
        }

        public static void LevelSelection()
        {
            Sounds("UIButtonClick", "UIButtonOver", "ScreenSwoosh", "ScreenDoors");
            GameObject root = Obj("LevelSelection");
            // The tagged root holds the manager, its button sounds and its sparkles, and parents
            // every other part of the scene.
            root.tag = GlobalConstants.LEVELSELECTION_TAG;
            ButtonSounds sounds = Add<ButtonSounds>(root);
            LevelSelectionManager selection = Add<LevelSelectionManager>(root);
            selection.background = Obj("Background", root);
            selection.SparklesEffect = Sparkles(root, selection);
            selection.PatientsStarNoError = new Sprite { name = "StarNoError" };
            selection.PatientsStarTime = new Sprite { name = "StarTime" };
            AudioButtons(selection, sounds);

            selection.PatientsPanel = Obj("Patients", root);
            selection.Patients = new LevelSelectionManager.LevelData[5];
            // Five patients, levels 1 to 5. Level 2, for example, gets Patient2Button passing 2 to
            // OnPressedPatient, a PatientLevel cast from 2, sprite Patient2 and story terms
            // Story/Patient2_1 and Story/Patient2_2. The cast relies on GameplaySceneIDs values
            // matching level numbers.
            for (int i = 0; i < 5; i++)
            {
                int level = i + 1;
                GameObject patient = Obj("Patient" + level, selection.PatientsPanel);
                LevelSelectionManager.LevelData data = new LevelSelectionManager.LevelData();
                data.PatientSelectionBtn = Btn("Patient" + level + "Button", patient, selection, "OnPressedPatient", level, true, sounds);
                data.PatientFace = Img("Face", patient);
                data.PatientStars = new GameObject[3];
                data.PatientStarsSprite = new Image[3];
                // Each of the three stars is stored twice: as its Image and as that Image's
                // GameObject.
                for (int j = 0; j < 3; j++)
                {
                    data.PatientStarsSprite[j] = Img("Star" + (j + 1), patient);
                    data.PatientStars[j] = data.PatientStarsSprite[j].gameObject;
                }
                data.PatientLevel = (GameplaySceneIDs)level;
                data.PatientStory = Add<PatientStoryData>(patient);
                data.PatientStory.PatientSprite = new Sprite { name = "Patient" + level };
                data.PatientStory.StoryLocTerm = new[] { "Story/Patient" + level + "_1", "Story/Patient" + level + "_2" };
                selection.Patients[i] = data;
            }

            // The story container and its bubble both start hidden. The bubble gets a Bubble
            // controller, like the tutorial panel, and ContinueStory sits in the container outside
            // the bubble.
            GameObject container = Obj("Story", root, false);
            GameObject bubble = Obj("StoryBubble", container, false);
            selection.StoryPanel = new LevelSelectionManager.StoryPanelData
            {
                StoryContainer = container,
                StoryAnimator = Anim(bubble, Bubble()),
                StoryImage = Img("StoryImage", bubble),
            };
            GameObject text = Obj("StoryText", bubble);
            Add<Text>(text);
            selection.StoryPanel.StoryText = Add<Localize>(text);
            Btn("ContinueStory", container, selection, "OnPressedContinueStory", Self, true, sounds);

            selection.DoorsAnimator = Doors(root, "Doors");
            selection.BackButton = Btn("Back", root, selection, "OnPressedBack", Self, true, sounds);
            // RateUs and UnlockAll pass no argument to their handlers.
            Btn("RateUs", root, selection, "OnPressedRateUs", null, true, sounds);
            Btn("UnlockAll", root, selection, "OnPressedUnlockAll", null, true, sounds);
            LoadingBar(selection);
        }
    }
}
