/*
 * Builds level 1's tutorial as an ordered list of twelve steps and attaches it to the
 * TutorialManager on a new Tutorial object. Each step starts from Step's defaults (a term under
 * "Tutorial/", no wounds, no body layers) and sets only the fields that pick its target and the
 * condition that ends it. Build expects the body map's first part to be the arm, with a Bruise
 * under its outer layer. It expects the second part to be the chest, whose first inside layer
 * holds a Heart with a WoundOrganTransplant. If Find returns null there, the following
 * GetComponent call throws.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// Level 1's tutorial: a step of each kind (body part, tool, body layer, general) and each finish
    /// condition, over the level's arm and chest.
    /// </summary>
    public static class Tutorial
    {
        static TutorialData Step(string term)
        {
            return new TutorialData { TutorialLocTerm = "Tutorial/" + term, WoundsInTutorial = new Wound[0], BodyLayerForTutorial = new BodyLayer[0] };
        }

        public static TutorialManager Build(BodyMapManager bodyMap)
        {
            BodyPartManager arm = bodyMap.BodyParts[0], chest = bodyMap.BodyParts[1];
            Transform skin = arm.OutBodyLayer.transform;
            BodyLayer inside = chest.InsideBodyLayer[0];
            // The same heart is used by three steps. CutThePath finishes once it is enabled,
            // TakeTheHeart is shown once it can be removed, and ChangeTheHeart targets it and
            // finishes once it can be placed.
            WoundOrganTransplant heart = inside.transform.Find("Heart").GetComponent<WoundOrganTransplant>();

            List<TutorialData> steps = new List<TutorialData>();
            TutorialData step = Step("SelectArm");
            step.BodyPartForTutorial = arm;
            steps.Add(step);

            step = Step("UseIce");
            step.ToolForTutorial = ToolType.ToolIce;
            step.WoundsInTutorial = new[] { skin.Find("Bruise").GetComponent<Wound>() };
            // Raises this step's wound indicator half a unit above its usual position.
            step.WoundIndicatorPosOffset = new Vector3(0, 0.5f, 0);
            steps.Add(step);

            step = Step("TryLaser");
            step.FinishWhenThisToolIsUsed = ToolType.ToolLaser;
            steps.Add(step);

            step = Step("PickATool");
            step.FinishAfterToolChange = true;
            // PickATool, PullTheSplinter and every step after CutThePath set this to false.
            // SelectArm, UseIce, TryLaser, DrainFat, SelectChest and CutThePath leave it unset.
            step.RemoveEquippedToolAfterTutorial = false;
            steps.Add(step);

            step = Step("DrainFat");
            step.FinishWhenThisToolHeals = ToolType.ToolSuction;
            steps.Add(step);

            step = Step("PullTheSplinter");
            step.FinishOnTrayShown = true;
            step.RemoveEquippedToolAfterTutorial = false;
            steps.Add(step);

            step = Step("SelectChest");
            step.BodyPartForTutorial = chest;
            steps.Add(step);

            step = Step("CutThePath");
            step.FinishWhenThisWoundIsEnabled = heart;
            steps.Add(step);

            step = Step("InsideTheChest");
            step.BodyLayerForTutorial = new[] { inside };
            step.FinishWhenThisToolIsUsed = ToolType.ToolScalpel;
            step.RemoveEquippedToolAfterTutorial = false;
            steps.Add(step);

            step = Step("TakeTheHeart");
            step.ShowWhenOrganCanBeRemoved = heart;
            step.FinishOnTrayShown = true;
            step.RemoveEquippedToolAfterTutorial = false;
            steps.Add(step);

            step = Step("ChangeTheHeart");
            step.ToolForTutorial = ToolType.ToolForceps;
            step.WoundsInTutorial = new Wound[] { heart };
            step.FinishWhenOrganCanBePlaced = heart;
            step.RemoveEquippedToolAfterTutorial = false;
            steps.Add(step);

            step = Step("HealTheInside");
            step.FinishOnLayerHealed = true;
            // HealTheInside is the only step that sets RemoveEquippedToolBeforeTutorial.
            step.RemoveEquippedToolBeforeTutorial = true;
            step.RemoveEquippedToolAfterTutorial = false;
            steps.Add(step);

            // The class name is written in full because inside this class the bare name Build
            // would resolve to Tutorial.Build, not the Example.Build helper class.
            TutorialManager manager = Example.Build.Add<TutorialManager>(Example.Build.Obj("Tutorial"));
            manager.TutorialsInlevel = steps;
            return manager;
        }
    }
}
