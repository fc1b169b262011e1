/*
 * Builds a whole gameplay scene in code for a given level number: sounds, camera, level settings,
 * player, object pools, tools, a body map with an arm and a chest, and the HUD with its pause,
 * game-over and level-complete screens. Build runs these steps in a fixed order because later
 * steps take what earlier ones return. The HUD needs the body map for its body-part buttons, the
 * player takes its pause manager from the HUD, and level 1's tutorial needs the body map. Apart
 * from the tutorial and the healed-patient sprite name, every level gets the same scene.
 */
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using static Example.Build;

namespace Example
{
    /// <summary>
    /// One builder for the five levels. Two body parts: the arm's skin holds a wound for each tool and
    /// each Wound subclass; the chest's skin holds a bruise and a scalpel path, shown once the bruise
    /// is healed, into its inside, where an organ is transplanted. Pools hold every state a treatment
    /// leads to.
    /// </summary>
    public static class Level
    {
        /// <summary>
        /// Layer numbers given to GameObjects: Wounds goes to every wound made by WoundObj,
        /// DamageableArea to each body layer's large area, ForcepsTray to the tray sprite,
        /// ForcepsBodyArea to the organ's placement area, ScalpelPath to the organ's cuts and
        /// SuctionPoint to the suction points. Unity layers run 0 to 31, so these values must stay
        /// in that range.
        /// </summary>
        public const int Wounds = 8, DamageableArea = 9, ForcepsTray = 10, ForcepsBodyArea = 11, ScalpelPath = 12, SuctionPoint = 13;

        /// <summary>Where the forceps tray stands: 1.8 above the organ, where the placement moves its collider.</summary>
        public static readonly Vector3 TrayPosition = new Vector3(0, 1.8f, 0);

        public static void Build(int level)
        {
            // These names line up with sound names set later: each tool's OnActiveSfxName is its
            // ToolType name, such as ToolLaser, the needle also uses ToolNeedle on success, and
            // the forceps use ForcepsGrab.
            Sounds("UIButtonClick", "UIButtonOver", "ScreenDoors", "FeedbackWoundHealed", "FeedbackHRMNormal", "FeedbackHRMSick",
                "FeedbackHRMDanger", "ToolLaser", "ToolCottonBall", "ToolIce", "ToolScalpel", "ToolSuction", "ToolForceps", "ToolNeedle", "ForcepsGrab");

            GameObject camera = Obj("MainCamera");
            // The MainCamera tag is what makes this the scene's Camera.main.
            camera.tag = "MainCamera";
            Add<Camera>(camera);

            GameObject config = Obj("LevelConfig");
            LevelConfigManager levelConfig = Add<LevelConfigManager>(config);
            // Minutes: 5 to finish the level and 3 to earn the third star. The two HRM arrays hold
            // two values each, 5 and 8, and 1 and 3.
            levelConfig.MaxMinutesToFinishLevel = 5;
            levelConfig.MaxMinutesToGetThirdStar = 3;
            levelConfig.TimeToDecreaseHRMRange = new[] { 5, 8 };
            levelConfig.AmountToDecreaseHRMRange = new[] { 1, 3 };
            // Lists the same seven tool types that Tools creates further down.
            levelConfig.AvailableTools = new List<ToolType> { ToolType.ToolLaser, ToolType.ToolCottonBall, ToolType.ToolIce,
                ToolType.ToolScalpel, ToolType.ToolSuction, ToolType.ToolForceps, ToolType.ToolNeedle };
            levelConfig.LevelMusicNormal = Audio("LevelMusic", config);
            levelConfig.LevelMusicLowHRM = Audio("LevelMusicLowHRM", config);
            // Only the name depends on the level; level 3, for example, gives Patient3Healed.
            levelConfig.LevelCompletedSprite = new Sprite { name = "Patient" + level + "Healed" };

            Add<GameLogic>(Obj("GameLogic"));
            GameObject playerObj = Obj("Player");
            playerObj.tag = "Player";
            // The Player tag is set on its object, and its HRM starts at 100.
            Player player = Add<Player>(playerObj);
            player.InitialHRMValue = 100;

            Add<EffectManager>(Obj("EffectManager"));
            EffectPool();
            WoundPool();
            StitchPool();

            // Tools and the body map are built before the HUD, which reads the body map's two
            // parts for its buttons. The pause manager only exists once Hud has run, so the player
            // is linked to it afterwards.
            ToolManager tools = Tools();
            BodyMapManager bodyMap = BodyMap();
            HUDManager hud = Hud(bodyMap);
            player.pauseManager = hud.PauseManager;

            // Only level 1 gets a tutorial. On other levels, TutorialManager is left unset.
            if (level == 1) levelConfig.TutorialManager = Tutorial.Build(bodyMap);

        }

        // Pools ==================================================================
        static void EffectPool()
        {
            GameObject poolObj = Obj("EffectPoolManager");
            EffectPoolManager pool = Add<EffectPoolManager>(poolObj);
            pool.Pools = new List<EffectPoolManager.GOPool>();
            pool.root = Obj("EffectPool", poolObj);
            // WoundHealed and WoundHealFail each get three inactive instances under EffectPool,
            // named from EffectWoundHealed1 to EffectWoundHealed3 and so on. They go straight into
            // inactivePool rather than into Pools.
            foreach (EffectId id in new[] { EffectId.WoundHealed, EffectId.WoundHealFail })
                for (int i = 1; i <= 3; i++)
                    pool.inactivePool.Add(EffectObj(id, i.ToString(), pool.root));
            // The tutorial's indicator has no instance in the scene: each one is made from Pools.
            GameObject indicator = Engine.MakePrefab(EffectObj(EffectId.TutorialIndicator, "", null));
            // EffectObj makes every effect inactive, so the indicator object is switched on here.
            indicator.SetActive(true);
            // Three indicators are listed in Pools with the prefab, unlike the two healing
            // effects, which sit ready in inactivePool.
            pool.Pools.Add(new EffectPoolManager.GOPool { size = 3, prefab = indicator });
        }

        static GameObject EffectObj(EffectId id, string suffix, GameObject parent)
        {
            // The name is Effect plus the id plus the suffix: 1 to 3 for the pooled healing
            // effects, empty for the indicator. storedWithTimer is false only for
            // TutorialIndicator, and every effect gets a particleTime of 1 and a ParticleSystem on
            // its own object.
            GameObject go = Obj("Effect" + id + suffix, parent, false);
            Effect effect = Add<Effect>(go);
            effect.EffectId = id;
            effect.particleTime = 1;
            effect.storedWithTimer = id != EffectId.TutorialIndicator;
            Add<ParticleSystem>(go);
            return go;
        }

        static void WoundPool()
        {
            GameObject poolObj = Obj("WoundPoolManager");
            WoundPoolManager pool = Add<WoundPoolManager>(poolObj);
            pool.root = Obj("WoundPool", poolObj);
            pool.Pools = new List<WoundPoolManager.GOPool>();
            // Thirteen wound states. The int passed is AmountOfStatesUntilHealed, for example 4
            // for WoundSmallOpenSwollen. The entries passing false skip WoundObj's single box:
            // WoundHealed gets none, the two needle wounds get three strips from Needle, and the
            // two suction wounds get their points from Suction.
            GameObject[] prefabs =
            {
                Prefab<Wound>(WoundTypeId.WoundHealed, 0, false),
                Prefab<WoundIce>(WoundTypeId.Burn, 1),
                Prefab<WoundIce>(WoundTypeId.WoundSmallOpenSwollen, 4),
                Prefab<WoundLaser>(WoundTypeId.WoundSmallOpen, 2),
                Prefab<WoundLaser>(WoundTypeId.WoundMedClosed, 2),
                Prefab<WoundLaser>(WoundTypeId.WoundLargeClosed, 2),
                Prefab<WoundCottonBall>(WoundTypeId.WoundSmallSealed, 1),
                Prefab<WoundCottonBall>(WoundTypeId.WoundMedSealed, 1),
                Prefab<WoundCottonBall>(WoundTypeId.WoundLargeSealed, 1),
                Needle(Prefab<WoundNeedle>(WoundTypeId.WoundMedOpen, 3, false)),
                Needle(Prefab<WoundNeedle>(WoundTypeId.WoundLargeOpen, 3, false)),
                Suction(Prefab<WoundSuction>(WoundTypeId.WoundSmallOpenSwollenInfected, 5, false)),
                Suction(Prefab<WoundSuction>(WoundTypeId.WoundMedOpenInfected, 4, false)),
            };
            // Every one of the thirteen prefabs gets a pool of size 3.
            foreach (GameObject prefab in prefabs)
                pool.Pools.Add(new WoundPoolManager.GOPool { size = 3, prefab = prefab });
        }

        static void StitchPool()
        {
            GameObject poolObj = Obj("WoundStitchPoolManager");
            WoundStitchPoolManager pool = Add<WoundStitchPoolManager>(poolObj);
            pool.root = Obj("StitchPool", poolObj);
            pool.Pools = new List<WoundStitchPoolManager.GOPool>();
            foreach (StitchTypeId id in new[] { StitchTypeId.StitchMed, StitchTypeId.StitchLarge })
            {
                // Made with no parent and named StitchMed or StitchLarge. The stitch tag and
                // stitchType are set before the object is listed with a pool size of 10.
                GameObject go = Engine.MakePrefab(Obj(id.ToString()));
                go.tag = Stitch.STITCH_TAG;
                Add<Stitch>(go).stitchType = id;
                // Sorting order 3 draws stitches over wound sprites (1) and suction points (2).
                SpriteOf(go, 3);
                pool.Pools.Add(new WoundStitchPoolManager.GOPool { size = 10, prefab = go });
            }
        }

        /// <summary>A pooled wound state: one collider on the Wounds layer, unless colliders are added after.</summary>
        static GameObject Prefab<T>(WoundTypeId type, int states, bool collider = true) where T : Wound
        {
            // The wound is made at local position 0,0 with no parent. MakePrefab receives the
            // wound's GameObject, not the Wound component.
            return Engine.MakePrefab(WoundObj<T>(type.ToString(), null, type, states, 0, 0, collider).gameObject);
        }

        static T WoundObj<T>(string name, GameObject parent, WoundTypeId type, int states, float x, float y, bool collider = true) where T : Wound
        {
            // Every wound, pooled or placed on the body, goes on the Wounds layer. It draws its
            // picture on a child named Sprite at order 1, and its 1×1 box, when wanted, sits
            // centred on the wound object itself.
            GameObject go = Obj(name, parent, true, x, y);
            go.layer = Wounds;
            T wound = Add<T>(go);
            wound.woundType = type;
            wound.AmountOfStatesUntilHealed = states;
            SpriteOf(Obj("Sprite", go), 1);
            if (collider) Box<BoxCollider2D>(go, 1, 1);
            return wound;
        }

        /// <summary>Three areas along the cut, one stitch each.</summary>
        static GameObject Needle(GameObject go)
        {
            // i runs -1, 0 and 1, giving y offsets of -0.4, 0 and 0.4. The three 1×0.4 boxes touch
            // edge to edge and together cover a 1×1.2 strip from -0.6 to 0.6.
            for (int i = -1; i <= 1; i++) Box<BoxCollider2D>(go, 1, 0.4f, 0, i * 0.4f);
            return go;
        }

        /// <summary>Two suction points to drain.</summary>
        static GameObject Suction(GameObject go)
        {
            for (int i = 0; i < 2; i++)
            {
                // Points at x -0.3 and 0.3, named SuctionPoint1 and SuctionPoint2. Their 0.3 boxes
                // span -0.45 to -0.15 and 0.15 to 0.45, leaving a 0.3 gap. Each carries the
                // SuctionPoint tag, the SuctionPoint layer and a sprite at order 2, over the
                // wound's sprite.
                GameObject point = Obj("SuctionPoint" + (i + 1), go, true, i == 0 ? -0.3f : 0.3f, 0);
                point.tag = "SuctionPoint";
                point.layer = SuctionPoint;
                Box<BoxCollider2D>(point, 0.3f, 0.3f);
                SpriteOf(point, 2);
            }
            return go;
        }

        // Tools ==================================================================
        static ToolManager Tools()
        {
            GameObject managerObj = Obj("ToolManager");
            ToolManager manager = Add<ToolManager>(managerObj);
            // WoundCreatedOnDamage is Burn for the laser and WoundSmallOpen for the scalpel; every
            // other tool passes WoundTypeMAX.
            manager.ToolLaser = Tool<ToolLaser>(managerObj, ToolType.ToolLaser, WoundTypeId.Burn);
            manager.ToolCottonBall = Tool<ToolCottonBall>(managerObj, ToolType.ToolCottonBall, WoundTypeId.WoundTypeMAX);
            manager.ToolIce = Tool<ToolIce>(managerObj, ToolType.ToolIce, WoundTypeId.WoundTypeMAX);
            manager.ToolScalpel = Tool<ToolScalpel>(managerObj, ToolType.ToolScalpel, WoundTypeId.WoundSmallOpen);
            manager.ToolSuction = Tool<ToolSuction>(managerObj, ToolType.ToolSuction, WoundTypeId.WoundTypeMAX);
            manager.ToolNeedle = Tool<ToolNeedle>(managerObj, ToolType.ToolNeedle, WoundTypeId.WoundTypeMAX);
            // The needle's success sound reuses the ToolNeedle name that is also its active sound.
            manager.ToolNeedle.OnUseSuccessSfxName = "ToolNeedle";
            ToolForceps forceps = manager.ToolForceps = Tool<ToolForceps>(managerObj, ToolType.ToolForceps, WoundTypeId.WoundTypeMAX);
            forceps.ObjectGrabbedSfxName = "ForcepsGrab";

            // The tray has no parent and starts inactive, at TrayPosition's x and y with z at 0.
            forceps.TrayObject = Obj("Tray", null, false, TrayPosition.x, TrayPosition.y);
            // Both in states lead to BandejaIdle, the state that carries the tray behaviour.
            // BandejaOut is given 0.4 with no following state, and each trigger has the same name
            // as the state it leads to.
            forceps.TrayAnimator = Anim(forceps.TrayObject, new AnimatorController()
                .State("BandejaHidden")
                .State("BandejaInFromAbove", 0.4f, "BandejaIdle")
                .State("BandejaInFromBottom", 0.4f, "BandejaIdle")
                .State("BandejaIdle", 0, null, new ForcepsTrayBehaviour())
                .State("BandejaOut", 0.4f)
                .Trigger("BandejaInFromAbove", "BandejaInFromAbove")
                .Trigger("BandejaInFromBottom", "BandejaInFromBottom")
                .Trigger("BandejaOut", "BandejaOut"));
            // The collider and sprite sit on a child on the ForcepsTray layer. The sprite is at
            // order 5, higher than any other order used in this scene.
            GameObject traySprite = Obj("TraySprite", forceps.TrayObject);
            traySprite.layer = ForcepsTray;
            forceps.TraySprite = SpriteOf(traySprite, 5);
            Box<BoxCollider2D>(traySprite, 1.5f, 1);
            return manager;
        }

        static T Tool<T>(GameObject manager, ToolType type, WoundTypeId woundOnDamage) where T : Tool
        {
            // The tool's object, its ToolType and its OnActiveSfxName all use the same string, for
            // example ToolScalpel. Each tool starts inactive under ToolManager, with its
            // ParticleSystem on a child named ToolEffect rather than on the tool object.
            GameObject go = Obj(type.ToString(), manager, false);
            T tool = Add<T>(go);
            tool.ToolType = type;
            tool.WoundCreatedOnDamage = woundOnDamage;
            tool.OnActiveSfxName = type.ToString();
            Add<ParticleSystem>(Obj("ToolEffect", go));
            return tool;
        }

        // Body map ===============================================================
        static BodyMapManager BodyMap()
        {
            GameObject mapObj = Obj("BodyMap");
            BodyMapManager map = Add<BodyMapManager>(mapObj);
            // The map gets one sprite of its own, at order 0, before its two parts.
            map.BodyMapSprites.Add(SpriteOf(Obj("BodyMapSprite", mapObj)));

            BodyPartManager arm = Part(mapObj, "Arm");
            BodyLayer armSkin = Layer(arm, "ArmSkin", BodyLayerTypeId.OutBody);
            arm.OutBodyLayer = armSkin;
            GameObject skin = armSkin.gameObject;
            // The seven arm wounds sit in a row at y -2, with x from -6 to 6 in steps of 2, inside
            // the skin area's box. Each passes its own state count: 1 for this bruise, 2 for
            // SmallClosed, 5 for the splinter and the abscess.
            WoundObj<WoundIce>("Bruise", skin, WoundTypeId.Bruise, 1, -6, -2);
            WoundObj<WoundIce>("Burn", skin, WoundTypeId.Burn, 1, -4, -2);
            WoundObj<WoundLaser>("BloodVessel", skin, WoundTypeId.WoundBloodVessel, 1, -2, -2);
            WoundObj<WoundLaser>("SmallClosed", skin, WoundTypeId.WoundSmallClosed, 2, 0, -2);
            // The fat wound skips the 1×1 box and gets two suction points instead, like the pooled
            // suction wounds.
            Suction(WoundObj<WoundSuction>("Fat", skin, WoundTypeId.Fat, 1, 2, -2, false).gameObject);
            WoundForceps objectWound = WoundObj<WoundForceps>("Splinter", skin, WoundTypeId.WoundMedOpenInfectedObject, 5, 4, -2);
            // The object to remove is a child of the splinter wound, drawn at order 2 over the
            // wound's own sprite.
            objectWound.objectToBeRemoved = Obj("Object", objectWound.gameObject);
            SpriteOf(objectWound.objectToBeRemoved, 2);
            WoundObj<WoundScalpel>("Abscess", skin, WoundTypeId.WoundSmallClosedSwollenInfected, 5, 6, -2);

            BodyPartManager chest = Part(mapObj, "Chest");
            BodyLayer chestSkin = Layer(chest, "ChestSkin", BodyLayerTypeId.OutBody);
            // Only the chest gets an inside layer; the arm keeps the empty inside arrays that Part
            // sets.
            BodyLayer chestInside = Layer(chest, "ChestInside", BodyLayerTypeId.InsideBody);
            chest.OutBodyLayer = chestSkin;
            chest.InsideBodyLayer = new[] { chestInside };
            WoundObj<WoundIce>("ChestBruise", chestSkin.gameObject, WoundTypeId.Bruise, 1, -4, -2);
            // The scalpel path has no 1×1 box. Instead it gets three 0.8×0.5 boxes centred at x
            // -1, 0 and 1, leaving 0.2 gaps between them. Its layerToEnable is the chest's inside
            // layer, which Layer creates inactive.
            WoundScalpel path = WoundObj<WoundScalpel>("ScalpelPath", chestSkin.gameObject, WoundTypeId.WoundScalpelPath, 4, 0, -2, false);
            for (int i = -1; i <= 1; i++) Box<BoxCollider2D>(path.gameObject, 0.8f, 0.5f, i, 0);
            path.layerToEnable = chestInside;
            Organ(chestInside.gameObject);

            // The order matters: Hud reads BodyParts[0] and BodyParts[1] for the arm and chest
            // buttons.
            map.BodyParts = new[] { arm, chest };
            return map;
        }

        static BodyPartManager Part(GameObject map, string name)
        {
            // The part's object is active, with a sprite at order 0. Both inside arrays start as
            // empty arrays rather than null, so a part with no inside layers still holds valid
            // arrays.
            GameObject go = Obj(name, map);
            SpriteOf(go);
            BodyPartManager part = Add<BodyPartManager>(go);
            part.InsideBodyLayer = new BodyLayer[0];
            part.InsideOrganLayer = new BodyLayer[0];
            return part;
        }

        static BodyLayer Layer(BodyPartManager part, string name, BodyLayerTypeId type)
        {
            // Every layer starts inactive. Its area child sits 1 below the layer's origin on the
            // DamageableArea layer, and its 16×8 box spans x -8 to 8 and y -5 to 3 relative to the
            // layer, which takes in the wound row at y -2.
            GameObject go = Obj(name, part.gameObject, false);
            BodyLayer layer = Add<BodyLayer>(go);
            layer.BodyLayerType = type;
            layer.BodyPart = part;
            GameObject area = Obj(name + "Area", go, true, 0, -1);
            area.layer = DamageableArea;
            SpriteOf(area);
            Box<BoxCollider2D>(area, 16, 8);
            return layer;
        }

        /// <summary>The organ transplant, at the world origin where the healed organ is put.</summary>
        static void Organ(GameObject layer)
        {
            // The organ skips WoundObj's box. Its colliders are a disabled collider for the
            // transplant and a disabled 1.5×1.5 box on a child for placing the organ, both
            // switched on later by its own code if at all.
            WoundOrganTransplant organ = WoundObj<WoundOrganTransplant>("Heart", layer, WoundTypeId.WoundOrgan, 1, 0, 0, false);
            GameObject go = organ.gameObject;
            organ.TransplantCollider = Box<PolygonCollider2D>(go, 1.2f, 1.2f, 0, 0, false);
            // The sick organ starts shown and the healthy one hidden; both are drawn at order 2.
            organ.SickOrganContainer = Obj("SickOrgan", go);
            SpriteOf(organ.SickOrganContainer, 2);
            organ.HealthyOrganContainer = Obj("HealthyOrgan", go, false);
            SpriteOf(organ.HealthyOrganContainer, 2);
            GameObject area = Obj("OrganArea", go);
            area.layer = ForcepsBodyArea;
            organ.AreaToPlaceOrgan = Box<BoxCollider2D>(area, 1.5f, 1.5f, 0, 0, false);
            // Three cut points: top left (-0.9, 0.9), top right (0.9, 0.9) and bottom middle (0,
            // -0.9). Each is a 0.5 box on the ScalpelPath layer, linked back to the organ through
            // pathOwner.
            float[][] cuts = { new[] { -0.9f, 0.9f }, new[] { 0.9f, 0.9f }, new[] { 0f, -0.9f } };
            for (int i = 0; i < cuts.Length; i++)
            {
                GameObject cut = Obj("Cut" + (i + 1), go, true, cuts[i][0], cuts[i][1]);
                cut.layer = ScalpelPath;
                ScalpelPathPart part = Add<ScalpelPathPart>(cut);
                part.pathOwner = organ;
                part.pathCollider = Box<BoxCollider2D>(cut, 0.5f, 0.5f);
            }
        }

        // HUD ====================================================================
        static HUDManager Hud(BodyMapManager bodyMap)
        {
            GameObject hudObj = Obj("HUD");
            HUDManager hud = Add<HUDManager>(hudObj);
            // One ButtonSounds on the HUD object serves every button built below.
            ButtonSounds sounds = Add<ButtonSounds>(hudObj);
            hud.DefaultToolFrame = new Sprite { name = "ToolFrame" };
            hud.UnavailableToolFrame = new Sprite { name = "ToolFrameUnavailable" };
            hud.TutorialToolFrame = new Sprite { name = "ToolFrameTutorial" };

            GameObject hrm = Obj("HRM", hudObj);
            hud.HRMValue = Txt("HRMValue", hrm);
            hud.HRMTime = Txt("HRMTime", hrm);
            // The three colour states have no time or next state given, and each plays its own HRM
            // sound on entry. Each trigger name is listed twice, once per pair of neighbouring
            // colours, and no trigger links green and red directly.
            hud.HRMAnimator = Anim(Obj("HRMMonitor", hrm), new AnimatorController()
                .State("HRMGreen", 0, null, new AnimationStateSounds { OnStateEnterSfxName = "FeedbackHRMNormal" })
                .State("HRMYellow", 0, null, new AnimationStateSounds { OnStateEnterSfxName = "FeedbackHRMSick" })
                .State("HRMRed", 0, null, new AnimationStateSounds { OnStateEnterSfxName = "FeedbackHRMDanger" })
                .Trigger("GoToLowerHRMState", "HRMYellow", "HRMGreen")
                .Trigger("GoToLowerHRMState", "HRMRed", "HRMYellow")
                .Trigger("GoToHigherHRMState", "HRMYellow", "HRMRed")
                .Trigger("GoToHigherHRMState", "HRMGreen", "HRMYellow"));
            // Starts inactive. FailFeedbackShow is given 0.5 and leads to Idle, the state that
            // carries the behaviour.
            hud.FailFeedback = Anim(Obj("FailFeedback", hudObj, false), new AnimatorController()
                .State("FailFeedbackShow", 0.5f, "Idle")
                .State("Idle", 0, null, new FailFeedbackBehaviour()));
            hud.LevelProgressionBar = Img("ProgressBar", hudObj);
            hud.LevelProgressionBar.fillAmount = 0;

            GameObject toolsObj = Obj("ToolsCanvas", hudObj);
            hud.ToolsCanvas = Add<Canvas>(toolsObj);
            List<ToolButtons> toolButtons = new List<ToolButtons>();
            // One button for each ToolType value from 0 up to, but not including, ToolMAX, for
            // example Btn_ToolLaser. Each passes itself to OnPressedTool and has a Frame image
            // child that is stored with it.
            for (ToolType type = 0; type < ToolType.ToolMAX; type++)
            {
                Button button = Btn("Btn_" + type, toolsObj, hud, "OnPressedTool", Self, true, sounds);
                toolButtons.Add(new ToolButtons { toolType = type, toolButton = button, toolFrameIcon = Img("Frame", button.gameObject) });
            }
            hud.ToolButtons = toolButtons.ToArray();

            GameObject parts = Obj("BodyPartButtons", hudObj);
            // The null third entry makes a Leg button. It is built and added to BodyParts like the
            // others, but gets no SelectBodyPart call and no click sound, so it only calls
            // OnPressedBodyPart.
            foreach (BodyPartManager part in new[] { bodyMap.BodyParts[0], bodyMap.BodyParts[1], null })
            {
                string name = part != null ? part.name : "Leg";
                GameObject holder = Obj("Part_" + name, parts);
                HUDBodyPartsData data = Add<HUDBodyPartsData>(holder);
                data.ObjectIndicator = Obj("Indicator", holder);
                data.ObjectCheck = Obj("Check", holder, false);
                // Btn gets no sounds here, so the click sound can be added after SelectBodyPart.
                // For the arm, the listeners are registered as OnPressedBodyPart with no argument,
                // then SelectBodyPart, then the sound.
                Button button = Btn("Btn_" + name, holder, hud, "OnPressedBodyPart");
                hud.BodyParts.Add(button);
                if (part == null) continue;
                button.onClick.AddPersistentListener(part, "SelectBodyPart");
                button.onClick.AddPersistentListener(sounds, "PlaySoundButtonClick");
            }

            GameObject tutorial = Obj("TutorialPanel", hudObj, false);
            GameObject tutorialText = Obj("TutorialText", tutorial);
            Add<Text>(tutorialText);
            // The Text and its Localize share one child, hidden along with the panel.
            hud.TutorialPanel = new TutorialPanel { tutorialContainer = tutorial, tutorialTextLocalization = Add<Localize>(tutorialText) };
            hud.TutorialAnimator = Anim(tutorial, Bubble());
            // This indicator is a plain inactive object on the HUD, separate from the pooled
            // TutorialIndicator effects.
            hud.TutorialIndicator = Obj("TutorialIndicator", hudObj, false).transform;
            hud.SparklesEffect = Sparkles(hudObj);

            // The pause screen is built before the pause button because the button needs its
            // PauseManager as target. The button sits on the HUD itself, outside the inactive
            // pause screen.
            hud.PauseManager = Pause(hudObj, sounds);
            Btn("PauseButton", hudObj, hud.PauseManager, "OnPressedPause", Self, true, sounds);
            hud.GameOverScreen = GameOver(hudObj, sounds);
            hud.LevelCompleteScreen = LevelComplete(hudObj, sounds);
            return hud;
        }

        static void Exits(InGameUIScreen screen, GameObject panel, string prefix, ButtonSounds sounds)
        {
            // Used by the pause, game-over and level-complete screens. Names get the screen's
            // prefix, for example Pause_MainMenu, and the score and time texts are stored on the
            // screen.
            Btn(prefix + "_MainMenu", panel, screen, "OnPressedGoToMainMenu", Self, true, sounds);
            Btn(prefix + "_LevelSelection", panel, screen, "OnPressedGoToLevelSelection", Self, true, sounds);
            screen.PlayerScoreText = Txt(prefix + "_Score", panel);
            screen.LevelTimeText = Txt(prefix + "_Time", panel);
        }

        static PauseManager Pause(GameObject hud, ButtonSounds sounds)
        {
            GameObject go = Obj("PauseScreen", hud, false);
            PauseManager pause = Add<PauseManager>(go);
            pause.ScreenAnimator = Anim(go, new AnimatorController()
                .State("PauseIn", 0.3f, "PauseActive")
                .State("PauseActive")
                .State("PauseOut", 0.3f, "PauseHidden", new PauseScreenBehaviour())
                .State("PauseHidden")
                .Trigger("Out", "PauseOut"));
            Exits(pause, go, "Pause", sounds);
            // The same four audio buttons as Build's AudioButtons, with Pause_ names and the
            // PauseManager as target; the off buttons start inactive.
            pause.MusicOnButton = Btn("Pause_MusicOn", go, pause, "OnPressedMusic", Self, true, sounds).gameObject;
            pause.MusicOffButton = Btn("Pause_MusicOff", go, pause, "OnPressedMusic", Self, false, sounds).gameObject;
            pause.SoundOnButton = Btn("Pause_SoundOn", go, pause, "OnPressedSound", Self, true, sounds).gameObject;
            pause.SoundOffButton = Btn("Pause_SoundOff", go, pause, "OnPressedSound", Self, false, sounds).gameObject;
            pause.ContinueButton = Btn("Pause_Continue", go, pause, "OnPressedResume", Self, true, sounds);
            return pause;
        }

        static GameObject GameOver(GameObject hud, ButtonSounds sounds)
        {
            GameObject go = Obj("GameOverScreen", hud, false);
            GameOverManager gameOver = Add<GameOverManager>(go);
            gameOver.ScreenMusic = Audio("GameOverMusic", go);
            gameOver.DoorsAnimator = Doors(go, "GameOver_Doors");
            // The panel starts hidden inside the hidden screen. Its exit, continue and more-games
            // buttons are children of the panel, while the doors, music and adrenaline object sit
            // on the screen itself.
            gameOver.GameOverPanel = Obj("GameOverPanel", go, false);
            Exits(gameOver, gameOver.GameOverPanel, "GameOver", sounds);
            gameOver.AdrenalineMenu = Btn("GameOver_Continue", gameOver.GameOverPanel, gameOver, "OnPressedUseAdrenaline", Self, true, sounds);
            Btn("GameOver_MoreGames", gameOver.GameOverPanel, gameOver, "OnPressedMoreGames", Self, true, sounds);
            gameOver.AdrenalineAnim = Anim(Obj("Adrenaline", go, false), new AnimatorController()
                .State("Jeringa", 1, "JeringaEnd")
                .State("JeringaEnd"));
            // Two fixed positions: the origin for the body map and (2, 1, 0) for a body part.
            gameOver.AdrenalinePosInBodyMap = new Vector3(0, 0, 0);
            gameOver.AdrenalinePosInBodyPart = new Vector3(2, 1, 0);
            return go;
        }

        static GameObject LevelComplete(GameObject hud, ButtonSounds sounds)
        {
            GameObject go = Obj("LevelCompleteScreen", hud, false);
            LevelCompleteManager complete = Add<LevelCompleteManager>(go);
            complete.ScreenMusic = Audio("LevelCompleteMusic", go);
            complete.DoorsAnimator = Doors(go, "LevelComplete_Doors");
            GameObject panel = complete.LevelCompletePanel = Obj("LevelCompletePanel", go, false);
            Exits(complete, panel, "LevelComplete", sounds);
            complete.ImgPatient = Img("PatientImage", panel);
            complete.StarNoError = new Sprite { name = "StarNoError" };
            complete.StarTime = new Sprite { name = "StarTime" };
            complete.StarsImage = new[] { Img("Star1", panel), Img("Star2", panel), Img("Star3", panel) };
            // Star1 to Star3 are given 0.5, 1 and 1.5, and all lead to StarsShown, the state that
            // carries the behaviour. Each trigger has the name of its state, and the animator is
            // disabled once made.
            AnimatorController stars = new AnimatorController().State("StarsHidden").State("StarsShown", 0, null, new StarAnimationBehaviour());
            for (int i = 1; i <= 3; i++) stars.State("Star" + i, 0.5f * i, "StarsShown").Trigger("Star" + i, "Star" + i);
            complete.StarsAnimator = Anim(Obj("StarsAnimator", panel), stars);
            complete.StarsAnimator.enabled = false;
            complete.BestScore = Obj("BestScore", panel, false);
            Button next = Btn("LevelComplete_Next", panel, complete, "OnPressedNextLevel", Self, true, sounds);
            // The next button's title is a Text whose Localize sits on the same child and is set
            // to the Gameplay/Btn_NextLevelTitle term.
            GameObject title = Obj("Title", next.gameObject);
            Add<Text>(title);
            complete.BtnNextTitleLoc = Add<Localize>(title);
            complete.BtnNextTitleLoc.SetTerm("Gameplay/Btn_NextLevelTitle");
            Btn("LevelComplete_Replay", panel, complete, "OnPressedReplayLevel", Self, true, sounds);
            Btn("LevelComplete_MoreGames", panel, complete, "OnPressedMoreGames", Self, true, sounds);
            return go;
        }
    }
}
