/*
 * Builds, on each call, a small Acolyte survivor setup, publishes it through ContentManager, and
 * loads plugins as the mod loader would. Fill makes a model with one default skin and a child
 * renderer per name. It adds a body whose ModelLocator points at that model, a survivor with a
 * separate display model, an unlockable, a language table and an addressable shader. Callers run
 * Fill, then LoadPlugins, then make BodyCatalog available, then load the language strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BepInEx;
using RoR2;
using RoR2.ContentManagement;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace Example
{
    // The game content that the start fills, as the game would.
    public record Content(GameObject Body, GameObject Model, GameObject Display, UnlockableDef Unlockable, Language Language);

    // The hosts' part: the game fills its content, and the mod loader adds its plugins.
    public static class Game
    {
        /// <summary>
        /// The in-game model gets seven child renderers. The display model gets the same list
        /// without Harvester_Body, so it has six.
        /// </summary>
        private static readonly string[] RendererNames =
            { "acolyte_eyes", "acolyte_geo", "Acolyte_Weapon_geo", "Harvester_Weapon_low", "left_arm", "right_arm", "Harvester_Body" };

        // Fills the game's content afresh; the body catalog is not available until MakeAvailable.
        public static Content Fill()
        {
            // This is registered before any plugin loads, so a load of this address gets this
            // exact shader instance. The tests compare against it by reference.
            Addressables.content["RoR2/Base/Shaders/HGStandard.shader"] = new Shader { name = "HGStandard" };

            GameObject model = Model("mdlAcolyte", RendererNames);
            SkinDef ownSkin = ScriptableObject.CreateInstance<SkinDef>();
            ownSkin.name = "skinAcolyteDefault";
            ownSkin.nameToken = "ACOLYTE_SKIN_DEFAULT_NAME";
            model.GetComponent<ModelSkinController>().skins = new[] { ownSkin };
            var body = new GameObject("AcolyteBody");
            // The model is not parented under the body; it is reached only through
            // ModelLocator.modelTransform.
            body.AddComponent<ModelLocator>().modelTransform = model.transform;

            SurvivorDef survivor = ScriptableObject.CreateInstance<SurvivorDef>();
            survivor.bodyPrefab = body;
            survivor.displayPrefab = Model("AcolyteDisplay", RendererNames.Where(name => name != "Harvester_Body"));
            UnlockableDef unlockable = ScriptableObject.CreateInstance<UnlockableDef>();
            unlockable.cachedName = "Mym";

            ContentManager.bodyPrefabs = new[] { body };
            ContentManager.survivorDefs = new[] { survivor };
            ContentManager.unlockableDefs = new[] { unlockable };
            // A new ResourceAvailability on every Fill drops callbacks queued by an earlier run
            // and starts unavailable again. CallWhenAvailable callbacks then wait for the caller's
            // MakeAvailable.
            BodyCatalog.availability = new ResourceAvailability();
            var language = new Language(new Dictionary<string, string>
            {
                ["ACOLYTE_BODY_NAME"] = "Acolyte",
                ["ACOLYTE_SKIN_DEFAULT_NAME"] = "Default"
            });
            return new Content(body, model, survivor.displayPrefab, unlockable, language);
        }

        private static GameObject Model(string name, IEnumerable<string> rendererNames)
        {
            var model = new GameObject(name);
            // The controller starts with the empty skins array. Fill replaces it for the in-game
            // model only, so the display starts with no skins.
            model.AddComponent<ModelSkinController>();
            foreach (string rendererName in rendererNames)
            {
                new GameObject(rendererName).AddComponent<Renderer>().transform.SetParent(model.transform);
            }
            return model;
        }

        // Adds each plugin of the assembly to a GameObject of its own, which runs its Start.
        public static void LoadPlugins(Assembly assembly)
        {
            foreach (Type type in assembly.GetTypes().Where(t => typeof(BaseUnityPlugin).IsAssignableFrom(t)))
            {
                BepInPlugin plugin = type.GetCustomAttribute<BepInPlugin>();
                if (plugin != null)
                {
                    new GameObject(plugin.GUID).AddComponent(type);
                }
            }
        }
    }
}
