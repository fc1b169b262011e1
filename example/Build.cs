/*
 * Helper methods that build GameObjects in code, each with its components already added and set,
 * for the scene builders in Level and Menus. Obj creates and places a bare object, and the other
 * helpers add one component to a new or given object and fill in its fields. The later helpers
 * combine these into whole widgets: buttons with click sounds, sound containers, loading bars and
 * chains of animator states. The only shared state is the Blank sprite, which every Image, button
 * and SpriteRenderer made here points at, and the Self marker, which Btn swaps for the new button.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>Short ways to make the objects, buttons and animators that the scenes hold.</summary>
    public static class Build
    {
        /// <summary>
        /// One shared instance: Img, Btn and SpriteOf all point their images at this same sprite
        /// rather than at a new one each.
        /// </summary>
        public static readonly Sprite Blank = new Sprite { name = "Blank" };

        /// <summary>As a button's argument: the button itself, as Unity's inspector passes it.</summary>
        public static readonly object Self = new object();

        /// <summary>
        /// SetParent keeps the world position, so localPosition is set after it; that makes x and y
        /// relative to the parent, or world coordinates when there is no parent. z is 0 in every
        /// case. The active state is set last, after the parent and position.
        /// </summary>
        public static GameObject Obj(string name, GameObject parent = null, bool active = true, float x = 0, float y = 0)
        {
            GameObject go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent.transform);
            go.transform.localPosition = new Vector3(x, y, 0);
            go.SetActive(active);
            return go;
        }

        /// <summary>
        /// Shorthand used by every other helper here; the component goes on the given object, not
        /// on a new one.
        /// </summary>
        public static T Add<T>(GameObject go) where T : Component { return go.AddComponent<T>(); }

        /// <summary>
        /// Makes its own child object named name under parent and puts the Text on it. text
        /// defaults to an empty string.
        /// </summary>
        public static Text Txt(string name, GameObject parent, string text = "")
        {
            Text t = Add<Text>(Obj(name, parent));
            t.text = text;
            return t;
        }

        /// <summary>
        /// Like Txt, but the new child can start inactive, and its Image gets the shared Blank
        /// sprite.
        /// </summary>
        public static Image Img(string name, GameObject parent, bool active = true)
        {
            Image image = Add<Image>(Obj(name, parent, active));
            image.sprite = Blank;
            return image;
        }

        /// <summary>A button whose persistent listener calls target.method(argument), then the click sound.</summary>
        public static Button Btn(string name, GameObject parent, Object target, string method, object argument = null, bool active = true, ButtonSounds sounds = null)
        {
            GameObject go = Obj(name, parent, active);
            Add<Image>(go).sprite = Blank;
            Button button = Add<Button>(go);
            // Self is matched by reference, so only that exact field triggers the swap. For
            // example, Btn("Play", mainObj, main, "ShowNextScreen", Self) registers
            // main.ShowNextScreen with the Play button itself as argument. Any other argument,
            // null included, is passed as it stands. With a null target, no call is added.
            if (target != null) button.onClick.AddPersistentListener(target, method, argument == Self ? button : argument);
            // Added after the target's listener, so the click sound comes second in the button's
            // list.
            if (sounds != null) button.onClick.AddPersistentListener(sounds, "PlaySoundButtonClick");
            return button;
        }

        public static Animator Anim(GameObject go, AnimatorController controller)
        {
            Animator animator = Add<Animator>(go);
            animator.runtimeAnimatorController = controller;
            return animator;
        }

        public static AudioSource Audio(string name, GameObject parent, bool active = true)
        {
            return Add<AudioSource>(Obj(name, parent, active));
        }

        /// <summary>
        /// order is the renderer's sorting order. Higher numbers draw over lower ones; in Level,
        /// for example, a wound's sprite uses 1 and its suction points use 2.
        /// </summary>
        public static SpriteRenderer SpriteOf(GameObject go, int order = 0)
        {
            SpriteRenderer renderer = Add<SpriteRenderer>(go);
            renderer.sprite = Blank;
            renderer.sortingOrder = order;
            return renderer;
        }

        /// <summary>
        /// offset moves the collider's centre relative to the object, so several boxes on one
        /// object can sit side by side. With enabled false, the collider stays on the object but is
        /// switched off.
        /// </summary>
        public static T Box<T>(GameObject go, float width, float height, float x = 0, float y = 0, bool enabled = true) where T : Collider2D
        {
            T box = Add<T>(go);
            box.size = new Vector2(width, height);
            box.offset = new Vector2(x, y);
            box.enabled = enabled;
            return box;
        }

        /// <summary>The scene's sounds, found by SfxManager under the SfxContainer tag.</summary>
        public static void Sounds(params string[] names)
        {
            // Made at the scene root, active. Each name becomes one AudioSource child named after
            // that sound.
            GameObject container = Obj("SfxContainer");
            container.tag = "SfxContainer";
            foreach (string name in names) Audio(name, container);
        }

        public static Transform Sparkles(GameObject parent, params UIScreen[] menus)
        {
            // Starts inactive. Sparkle is given 0.3 and leads to SparkleEnd, the state that
            // carries the behaviour.
            GameObject go = Obj("Sparkles", parent, false);
            Anim(go, new AnimatorController()
                .State("Sparkle", 0.3f, "SparkleEnd")
                .State("SparkleEnd", 0, null, new ButtonSparkleAnimationBehaviour()));
            // UIMenuData is only added when menus are passed. With none, as for the HUD, the
            // object gets just the animator.
            if (menus.Length > 0) Add<UIMenuData>(go).Menus = menus;
            return go.transform;
        }

        public static Animator Doors(GameObject parent, string name)
        {
            // The doors object starts inactive. The door sound starts on entering ScreenDoorIn
            // and, with StopSfxOnExit false, isn't stopped on leaving it. The ScreenDoorExit
            // trigger leads to ScreenDoorOpen.
            return Anim(Obj(name, parent, false), new AnimatorController()
                .State("ScreenDoorIn", 0.4f, "ScreenDoorClosed", new AnimationStateSounds { OnStateEnterSfxName = "ScreenDoors", StopSfxOnExit = false })
                .State("ScreenDoorClosed", 0, null, new ScreenDoorBehaviour())
                .State("ScreenDoorOpen", 0.4f, "ScreenDoorOpened", new ScreenDoorOutBehaviour())
                .State("ScreenDoorOpened")
                .Trigger("ScreenDoorExit", "ScreenDoorOpen"));
        }

        public static AnimatorController Bubble()
        {
            // Returns a new controller on each call. It is shared in form by Level's tutorial
            // panel and Menus' story bubble: in, idle, then out on the TutorialOut trigger, with
            // the behaviour on the state reached after out.
            return new AnimatorController()
                .State("TutorialIn", 0.3f, "TutorialIdle")
                .State("TutorialIdle")
                .State("TutorialOut", 0.3f, "TutorialOutDone")
                .State("TutorialOutDone", 0, null, new TutorialOutAnimationBehaviour())
                .Trigger("TutorialOut", "TutorialOut");
        }

        /// <summary>A loading bar under a UIScreen: its behaviour runs at the end of the in and out animations.</summary>
        public static void LoadingBar(UIScreen screen)
        {
            // The bar starts inactive under the screen, with its fill at 0. Both the fill Image, a
            // child of the bar, and the bar's animator are stored on the screen.
            GameObject bar = Obj("LoadingBar", screen.gameObject, false);
            screen.LoadingBar = Img("LoadingFill", bar);
            screen.LoadingBar.fillAmount = 0;
            screen.LoadingBarAnimator = Anim(bar, new AnimatorController()
                .State("LoadingBarIn", 0.5f, "LoadingBarLoading")
                .State("LoadingBarLoading", 0, null, new LoadingBarAnimationBehaviour())
                .State("LoadingBarOut", 0.3f, "LoadingBarDone")
                .State("LoadingBarDone", 0, null, new LoadingBarAnimationBehaviour())
                .Trigger("Exit", "LoadingBarOut"));
        }

        public static AnimatorController ScreenAnimation()
        {
            // A new controller on each call, so every screen gets its own. The swoosh sound starts
            // on ScreenExiting, reached through the Exit trigger, and isn't stopped on leaving it.
            return new AnimatorController()
                .State("ScreenIn", 0.3f, "ScreenIdle")
                .State("ScreenIdle")
                .State("ScreenExiting", 0.3f, "ScreenExit", new AnimationStateSounds { OnStateEnterSfxName = "ScreenSwoosh", StopSfxOnExit = false })
                .State("ScreenExit", 0, null, new UIScreenAnimationBehaviour())
                .Trigger("Exit", "ScreenExiting");
        }

        /// <summary>Music and sound on/off buttons of a menu screen.</summary>
        public static void AudioButtons(UIScreen screen, ButtonSounds sounds)
        {
            // Both buttons of a pair call the same method and pass themselves as its argument. The
            // on buttons start active and the off buttons inactive.
            screen.MusicOnButton = Btn("MusicOn", screen.gameObject, screen, "OnPressedMusic", Self, true, sounds).gameObject;
            screen.MusicOffButton = Btn("MusicOff", screen.gameObject, screen, "OnPressedMusic", Self, false, sounds).gameObject;
            screen.SoundOnButton = Btn("SoundOn", screen.gameObject, screen, "OnPressedSound", Self, true, sounds).gameObject;
            screen.SoundOffButton = Btn("SoundOff", screen.gameObject, screen, "OnPressedSound", Self, false, sounds).gameObject;
        }
    }
}
