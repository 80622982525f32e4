/*
 * Adds a Mym skin to the AcolyteBody character. Start loads an asset bundle embedded in the
 * assembly, puts the game's HGStandard shader on four bundle materials, and hooks
 * Language.LoadStrings so the skin's name token resolves. Once the body catalog is available, it
 * builds two SkinDefs from bundle materials and meshes. One goes onto the ModelSkinController of
 * the body prefab's model, and a second, without the Harvester_Body entries, goes onto the
 * controller in the survivor's display prefab. Start sets the shared static bundle and plugin
 * instance before registering that callback, because the builders and the failure logging read
 * them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using BepInEx;
using BepInEx.Logging;
using MonoMod.RuntimeDetour.HookGen;
using RoR2;
using RoR2.ContentManagement;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace MymAcolyteSkin
{
    /// <summary>
    /// The three strings are the BepInEx plugin GUID, display name and version.
    /// </summary>
    [BepInPlugin("com.garrarex.MymAcolyteSkin", "MymAcolyteSkin", "2.1.0")]
    public class MymAcolyteSkinPlugin : BaseUnityPlugin
    {
        /// <summary>
        /// Set in Start. It stays null until then, so InstanceLogger also yields null before Start
        /// has run.
        /// </summary>
        internal static MymAcolyteSkinPlugin Instance { get; private set; }
        /// <summary>
        /// All warnings and errors in the skin-adding code go through this logger, which is why
        /// Start assigns Instance before anything can log.
        /// </summary>
        internal static ManualLogSource InstanceLogger => Instance?.Logger;

        // unity assetbundle for the assets in your assetbundle
        private static AssetBundle assetBundle;

        // list of materials with the ror2 shader loaded
        private static readonly List<Material> materialsWithRoRShader = new List<Material>();

        /// <summary>
        /// Order matters here: the instance is set, then the bundle is loaded, and only then is the
        /// catalog callback registered. The callback may run as soon as the catalog is available,
        /// and it needs both the bundle and the logger.
        /// </summary>
        private void Start()
        {
            // Must come first, since InstanceLogger reads this property.
            Instance = this;

            // The stream is disposed when the using block ends, after LoadFromStream has read the
            // bundle from it.
            using (Stream assetStream =
                               Assembly.GetExecutingAssembly()
                               .GetManifestResourceStream("MymAcolyteSkin.garrarexmymacolyteskin"))
            {
                // Kept in a static field because every material, mesh and sprite lookup in the
                // skin builders reads from this one bundle.
                assetBundle = AssetBundle.LoadFromStream(assetStream);
            }
            // The skins are built only once BodyCatalog can resolve "AcolyteBody" by name, and
            // ContentManager's survivor and unlockable lists are read at the same time.
            BodyCatalog.availability.CallWhenAvailable(BodyCatalogInit);
            // Registers LanguageLoadStrings as a MonoMod hook on Language.LoadStrings. The game's
            // own method arrives as the first parameter, so the hook can run it and then add its
            // token.
            HookEndpointManager.Add(typeof(Language).GetMethod("LoadStrings"), (Action<Action<Language>, Language>)LanguageLoadStrings);
            // The shader swap acts on the material objects themselves. The skin builders load the
            // same four paths from the bundle, so their renderer infos receive these materials.
            ReplaceShaders();
        }

        /// <summary>
        /// Only the four materials listed here get the game shader. A new material added to the
        /// bundle for this skin needs its path added to this list, or it keeps whatever shader it
        /// was saved with.
        /// </summary>
        private static void ReplaceShaders()
        {
            LoadMaterialsWithReplacedShader("RoR2/Base/Shaders/HGStandard.shader",
                "Assets/MymAcolyte/MatMymAcolyte.mat",
                "Assets/MymAcolyte/MatWeaponMymAcolyte.mat",
                "Assets/MymAcolyte/Mat2WeaponMymAcolyte.mat",
                "Assets/MymAcolyte/MatHarvesterMymAcolyte.mat");
        }
        /// <summary>
        /// The shader is fetched once and then set on each named material in turn. Each material is
        /// also kept in materialsWithRoRShader, so the list holds every material whose shader was
        /// swapped.
        /// </summary>
        private static void LoadMaterialsWithReplacedShader(string shaderPath, params string[] materialPaths)
        {
            // WaitForCompletion blocks until the Addressables load finishes, so every material
            // below gets a loaded shader and not a pending handle.
            Shader shader = Addressables.LoadAssetAsync<Shader>(shaderPath).WaitForCompletion();
            foreach (string materialPath in materialPaths)
            {
                // A path not found in the bundle gives null here, and the shader assignment on the
                // next line then throws, so materials later in the list are not processed.
                Material m = assetBundle.LoadAsset<Material>(materialPath);
                m.shader = shader;
                materialsWithRoRShader.Add(m);
            }
        }
        /// <summary>
        /// Runs in place of Language.LoadStrings each time the game loads a language.
        /// </summary>
        private static void LanguageLoadStrings(Action<Language> orig, Language self)
        {
            // The original load runs first. Setting the token afterwards keeps the loaded strings
            // from replacing it, and it is set again for each language loaded.
            orig.Invoke(self);

            // in-game skin name
            self.SetStringByToken("GARRAREX_SKIN_MYMACOLYTEDEF_NAME", "Mym");
        }
        /// <summary>
        /// Registered in Start through BodyCatalog.availability.CallWhenAvailable, so it runs once
        /// the catalog can answer FindBodyPrefab.
        /// </summary>
        private static void BodyCatalogInit()
        {
            // body name | skin name
            AddAcolyteBodyMymAcolyteDefSkin();
        }

        #region custom skindef
        // classes to make the actual skin
        // different for each character because different models have different renderers
        // when duplicating this you need to replace the character name and skin name in all below methods
        #region Acolyte skin classes
        private static SkinDef CreateAcolyteBodyMymAcolyteDefSkin(GameObject mdl, ModelSkinController skinController)
        {
            // get all renderers in the model
            Renderer[] renderers = mdl.GetComponentsInChildren<Renderer>(true);
            // Renderers and lights are collected with includeInactive true, so objects that are
            // switched off in the prefab can still be matched by name below.
            Light[] lights = mdl.GetComponentsInChildren<Light>(true);

            // create a new SkinDef
            // think of it like a wrapper
            SkinDef skin = ScriptableObject.CreateInstance<SkinDef>();

            // SkinDefParams is the actual SkinDef to copy
            // the game will get cranky if you use the sample SkinDef
            SkinDefParams skinParams = ScriptableObject.CreateInstance<SkinDefParams>();
            // The SkinDef holds no renderer or mesh data itself. Everything set on skinParams
            // below reaches the game through this link.
            skin.skinDefParams = skinParams;

            // i think this needs to be unique but i dont know for sure
            skin.name = "MymAcolyteDef";
            // nameToken references the string token you add for your skin name in LanguageLoadStrings
            skin.nameToken = "GARRAREX_SKIN_MYMACOLYTEDEF_NAME";

            // root object of the model
            // you can also put skin.rootObject = mdl.GetComponent<ModelSkinController>().gameObject
            skin.rootObject = mdl;

            // icon
            Helpers.TryCatchThrow("Icon", () =>
            {
                // A wrong path leaves the icon null, because LoadAsset returns null when nothing
                // matches.
                skin.icon = assetBundle.LoadAsset<Sprite>("Assets/MymAcolyte/MymSprite.png");
            });
            // unlock name
            // you're mostly likely going to have to update this if you use any level unlock skins
            // all vanilla skins follow this pattern
            // i wouldnt recommend using this for a "main" skin like this
            // personally i just made one called "Skins.Character.SkinName" for each character
            Helpers.TryCatchThrow("Unlockable Name", () =>
            {
                // Matches on the exact cachedName "Mym". If no UnlockableDef has that name,
                // FirstOrDefault gives null, and that null is what the skin receives.
                skin.unlockableDef = ContentManager.unlockableDefs.FirstOrDefault(def => def.cachedName == "Mym");
            });
            // yhe base skins you depend on
            // remove this entirely to show up even without the character unlock
            Helpers.TryCatchThrow("Base Skins", () =>
            {
                // An empty array, not null, so code that walks baseSkins finds nothing to apply
                // before this skin.
                skin.baseSkins = Array.Empty<SkinDef>();
            });
            #region skindef params
            // Each TryCatchThrow call carries a label naming the field being filled. The catch
            // blocks in AddAcolyteBodyMymAcolyteDefSkin log a FieldException's message as the
            // "Field causing issue".
            Helpers.TryCatchThrow("Game Object Activations", () =>
            {
                // A single activation entry, which switches off the object carrying the
                // acolyte_eyes renderer while this skin is applied.
                skinParams.gameObjectActivations = new SkinDefParams.GameObjectActivation[]
                {
                new SkinDefParams.GameObjectActivation
                {
                // these two lines is how you hide the mask that's there by default
                // gameObject is the object with the name acolyte_eyes
                gameObject = Helpers.ThrowIfNull(0, "There is no renderer with the name \"acolyte_eyes\"", renderers.FirstOrDefault(r => r.name == "acolyte_eyes")).gameObject,
                // we want it hidden so true -> false
                shouldActivate = false,
                spawnPrefabOnModelObject = false
                }
                };
            });
            // Six entries, each pairing a named renderer with a bundle material. The first
            // argument to each ThrowIfNull is the entry's position in this array (0 to 5), so an
            // index reported in the log identifies the entry.
            Helpers.TryCatchThrow("Renderer Infos", () =>
            {
                // left_arm, right_arm and Harvester_Body all use MatHarvesterMymAcolyte.mat. Each
                // LoadAsset call on that path yields the same bundle material whose shader was
                // replaced in Start.
                skinParams.rendererInfos = new CharacterModel.RendererInfo[]
                {
                new CharacterModel.RendererInfo
                {
                // The same path appears in ReplaceShaders, so this renderer gets the material
                // already switched to HGStandard.
                defaultMaterial = assetBundle.LoadAsset<Material>("Assets/MymAcolyte/MatMymAcolyte.mat"),
                defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On,
                // for the most part just set all these to false lol
                // its pretty simple to figure out what they do
                ignoreOverlays = false,
                renderer = Helpers.ThrowIfNull(0, "There is no renderer with the name \"acolyte_geo\"", renderers.FirstOrDefault(r => r.name == "acolyte_geo")),
                hideOnDeath = false,
                ignoresMaterialOverrides = false
                },
                new CharacterModel.RendererInfo
                {
                defaultMaterial = assetBundle.LoadAsset<Material>("Assets/MymAcolyte/MatWeaponMymAcolyte.mat"),
                defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On,
                ignoreOverlays = false,
                renderer = Helpers.ThrowIfNull(1, "There is no renderer with the name \"Acolyte_Weapon_geo\"", renderers.FirstOrDefault(r => r.name == "Acolyte_Weapon_geo")),
                hideOnDeath = false,
                ignoresMaterialOverrides = false
                },
                new CharacterModel.RendererInfo
                {
                defaultMaterial = assetBundle.LoadAsset<Material>("Assets/MymAcolyte/Mat2WeaponMymAcolyte.mat"),
                defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On,
                ignoreOverlays = false,
                renderer = Helpers.ThrowIfNull(2, "There is no renderer with the name \"Harvester_Weapon_low\"", renderers.FirstOrDefault(r => r.name == "Harvester_Weapon_low")),
                hideOnDeath = false,
                ignoresMaterialOverrides = false
                },
                new CharacterModel.RendererInfo
                {
                defaultMaterial = assetBundle.LoadAsset<Material>("Assets/MymAcolyte/MatHarvesterMymAcolyte.mat"),
                defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On,
                ignoreOverlays = false,
                renderer = Helpers.ThrowIfNull(3, "There is no renderer with the name \"left_arm\"", renderers.FirstOrDefault(r => r.name == "left_arm")),
                hideOnDeath = false,
                ignoresMaterialOverrides = false
                },
                new CharacterModel.RendererInfo
                {
                defaultMaterial = assetBundle.LoadAsset<Material>("Assets/MymAcolyte/MatHarvesterMymAcolyte.mat"),
                defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On,
                ignoreOverlays = false,
                renderer = Helpers.ThrowIfNull(4, "There is no renderer with the name \"right_arm\"", renderers.FirstOrDefault(r => r.name == "right_arm")),
                hideOnDeath = false,
                ignoresMaterialOverrides = false
                },
                new CharacterModel.RendererInfo
                {
                defaultMaterial = assetBundle.LoadAsset<Material>("Assets/MymAcolyte/MatHarvesterMymAcolyte.mat"),
                defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On,
                ignoreOverlays = false,
                renderer = Helpers.ThrowIfNull(5, "There is no renderer with the name \"Harvester_Body\"", renderers.FirstOrDefault(r => r.name == "Harvester_Body")),
                hideOnDeath = false,
                ignoresMaterialOverrides = false
                }
                };
            });
            // The six mesh replacements cover the same six renderers as the renderer infos. Here
            // right_arm is at index 3 and left_arm at index 4, the reverse of the renderer info
            // order, so each array's indices count only within that array.
            Helpers.TryCatchThrow("MeshReplacements", () =>
            {
                // Any renderer listed here must exist under the model by the exact name given.
                // Otherwise ThrowIfNull stops this whole field, and the catch in
                // AddAcolyteBodyMymAcolyteDefSkin logs it.
                skinParams.meshReplacements = new SkinDefParams.MeshReplacement[]
                {
                // stuff without a skinned mesh renderer doesnt work
                // just reexport the mesh as a skinned mesh renderer
                new SkinDefParams.MeshReplacement
                {
                // Mesh paths use backslashes and a different folder root from the material paths.
                // They are passed to LoadAsset exactly as written, so they must match the names
                // stored in the bundle.
                mesh = assetBundle.LoadAsset<Mesh>("Assets\\SkinMods\\MymAcolyteSkin\\Meshes\\macolyte_geo.mesh"),
                renderer = Helpers.ThrowIfNull(0, "There is no renderer with the name \"acolyte_geo\"", renderers.FirstOrDefault(r => r.name == "acolyte_geo"))
                },
                new SkinDefParams.MeshReplacement
                {
                mesh = assetBundle.LoadAsset<Mesh>("Assets\\SkinMods\\MymAcolyteSkin\\Meshes\\mAcolyte_Weapon_geo.mesh"),
                renderer = Helpers.ThrowIfNull(1, "There is no renderer with the name \"Acolyte_Weapon_geo\"", renderers.FirstOrDefault(r => r.name == "Acolyte_Weapon_geo"))
                },
                new SkinDefParams.MeshReplacement
                {
                mesh = assetBundle.LoadAsset<Mesh>("Assets\\SkinMods\\MymAcolyteSkin\\Meshes\\mHarvester_Weapon_low.mesh"),
                renderer = Helpers.ThrowIfNull(2, "There is no renderer with the name \"Harvester_Weapon_low\"", renderers.FirstOrDefault(r => r.name == "Harvester_Weapon_low"))
                },
                new SkinDefParams.MeshReplacement
                {
                mesh = assetBundle.LoadAsset<Mesh>("Assets\\SkinMods\\MymAcolyteSkin\\Meshes\\mright_arm.mesh"),
                renderer = Helpers.ThrowIfNull(3, "There is no renderer with the name \"right_arm\"", renderers.FirstOrDefault(r => r.name == "right_arm"))
                },
                new SkinDefParams.MeshReplacement
                {
                mesh = assetBundle.LoadAsset<Mesh>("Assets\\SkinMods\\MymAcolyteSkin\\Meshes\\mleft_arm.mesh"),
                renderer = Helpers.ThrowIfNull(4, "There is no renderer with the name \"left_arm\"", renderers.FirstOrDefault(r => r.name == "left_arm"))
                },
                new SkinDefParams.MeshReplacement
                {
                mesh = assetBundle.LoadAsset<Mesh>("Assets\\SkinMods\\MymAcolyteSkin\\Meshes\\mymDragon_Body.mesh"),
                renderer = Helpers.ThrowIfNull(5, "There is no renderer with the name \"Harvester_Body\"", renderers.FirstOrDefault(r => r.name == "Harvester_Body"))
                }
                };
            });
            // Each of these three fields is set to an empty array rather than left null, so the
            // skin declares it replaces no lights, minion skins or projectile ghosts.
            Helpers.TryCatchThrow("Light Infos", () =>
            {
                skinParams.lightReplacements = Array.Empty<CharacterModel.LightInfo>();
            });
            // Same pattern as above, with its own label so a failure names this field.
            Helpers.TryCatchThrow("Minion Skin Replacements", () =>
            {
                skinParams.minionSkinReplacements = Array.Empty<SkinDefParams.MinionSkinReplacement>();
            });
            // Same pattern as above, with its own label so a failure names this field.
            Helpers.TryCatchThrow("Projectile Ghost Replacements", () =>
            {
                skinParams.projectileGhostReplacements = Array.Empty<SkinDefParams.ProjectileGhostReplacement>();
            });
            #endregion
            // The caller adds the finished SkinDef to the controller's skins array. Nothing is
            // attached to the model here.
            return skin;
        }
        // lobby version of the skin, built for the display prefab
        private static SkinDef CreateAcolyteBodyMymAcolyteDefLobbySkin(GameObject mdl, ModelSkinController skinController)
        {
            // Here mdl is the GameObject of the display prefab's ModelSkinController, so renderer
            // names are matched under that object and not under the in-game body model.
            Renderer[] renderers = mdl.GetComponentsInChildren<Renderer>(true);
            Light[] lights = mdl.GetComponentsInChildren<Light>(true);

            // The lobby SkinDef uses the same name and name token as the in-game one, so both show
            // the same "Mym" label.
            SkinDef skin = ScriptableObject.CreateInstance<SkinDef>();

            // A separate SkinDefParams instance, so the lobby renderer and mesh lists stay apart
            // from the in-game ones.
            SkinDefParams skinParams = ScriptableObject.CreateInstance<SkinDefParams>();
            skin.skinDefParams = skinParams;

            skin.name = "MymAcolyteDef";
            skin.nameToken = "GARRAREX_SKIN_MYMACOLYTEDEF_NAME";

            // The display model that this skin's renderers are resolved against.
            skin.rootObject = mdl;

            // icon
            Helpers.TryCatchThrow("Icon", () =>
            {
                // Same sprite as the in-game skin.
                skin.icon = assetBundle.LoadAsset<Sprite>("Assets/MymAcolyte/MymSprite.png");
            });
            // unlock name
            Helpers.TryCatchThrow("Unlockable Name", () =>
            {
                // Same "Mym" lookup as the in-game skin. If no match is found, the lobby skin also
                // gets null.
                skin.unlockableDef = ContentManager.unlockableDefs.FirstOrDefault(def => def.cachedName == "Mym");
            });
            // yhe base skins you depend on
            Helpers.TryCatchThrow("Base Skins", () =>
            {
                // An empty array, so no base skin is applied before this one.
                skin.baseSkins = Array.Empty<SkinDef>();
            });
            #region skindef params
            // Hides acolyte_eyes on the display model in the same way as the in-game skin.
            Helpers.TryCatchThrow("Game Object Activations", () =>
            {
                skinParams.gameObjectActivations = new SkinDefParams.GameObjectActivation[]
                {
                new SkinDefParams.GameObjectActivation
                {
                // The display model must also contain a renderer named acolyte_eyes. Otherwise
                // this field fails and the lobby skin is not added.
                gameObject = Helpers.ThrowIfNull(0, "There is no renderer with the name \"acolyte_eyes\"", renderers.FirstOrDefault(r => r.name == "acolyte_eyes")).gameObject,
                shouldActivate = false,
                spawnPrefabOnModelObject = false
                }
                };
            });
            // Five entries: the in-game list without Harvester_Body. A display model lacking that
            // renderer therefore does not fail this step.
            Helpers.TryCatchThrow("Renderer Infos", () =>
            {
                // Indices 0 to 4 follow the same order as the first five in-game entries.
                skinParams.rendererInfos = new CharacterModel.RendererInfo[]
                {
                new CharacterModel.RendererInfo
                {
                defaultMaterial = assetBundle.LoadAsset<Material>("Assets/MymAcolyte/MatMymAcolyte.mat"),
                defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On,
                ignoreOverlays = false,
                renderer = Helpers.ThrowIfNull(0, "There is no renderer with the name \"acolyte_geo\"", renderers.FirstOrDefault(r => r.name == "acolyte_geo")),
                hideOnDeath = false,
                ignoresMaterialOverrides = false
                },
                new CharacterModel.RendererInfo
                {
                defaultMaterial = assetBundle.LoadAsset<Material>("Assets/MymAcolyte/MatWeaponMymAcolyte.mat"),
                defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On,
                ignoreOverlays = false,
                renderer = Helpers.ThrowIfNull(1, "There is no renderer with the name \"Acolyte_Weapon_geo\"", renderers.FirstOrDefault(r => r.name == "Acolyte_Weapon_geo")),
                hideOnDeath = false,
                ignoresMaterialOverrides = false
                },
                new CharacterModel.RendererInfo
                {
                defaultMaterial = assetBundle.LoadAsset<Material>("Assets/MymAcolyte/Mat2WeaponMymAcolyte.mat"),
                defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On,
                ignoreOverlays = false,
                renderer = Helpers.ThrowIfNull(2, "There is no renderer with the name \"Harvester_Weapon_low\"", renderers.FirstOrDefault(r => r.name == "Harvester_Weapon_low")),
                hideOnDeath = false,
                ignoresMaterialOverrides = false
                },
                new CharacterModel.RendererInfo
                {
                defaultMaterial = assetBundle.LoadAsset<Material>("Assets/MymAcolyte/MatHarvesterMymAcolyte.mat"),
                defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On,
                ignoreOverlays = false,
                renderer = Helpers.ThrowIfNull(3, "There is no renderer with the name \"left_arm\"", renderers.FirstOrDefault(r => r.name == "left_arm")),
                hideOnDeath = false,
                ignoresMaterialOverrides = false
                },
                new CharacterModel.RendererInfo
                {
                defaultMaterial = assetBundle.LoadAsset<Material>("Assets/MymAcolyte/MatHarvesterMymAcolyte.mat"),
                defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On,
                ignoreOverlays = false,
                renderer = Helpers.ThrowIfNull(4, "There is no renderer with the name \"right_arm\"", renderers.FirstOrDefault(r => r.name == "right_arm")),
                hideOnDeath = false,
                ignoresMaterialOverrides = false
                }
                };
            });
            // Five mesh replacements, again without the Harvester_Body mesh.
            Helpers.TryCatchThrow("MeshReplacements", () =>
            {
                // right_arm is at index 3 and left_arm at index 4, as in the in-game mesh list.
                skinParams.meshReplacements = new SkinDefParams.MeshReplacement[]
                {
                new SkinDefParams.MeshReplacement
                {
                // The same mesh assets as the in-game skin, assigned to the display model's
                // renderers.
                mesh = assetBundle.LoadAsset<Mesh>("Assets\\SkinMods\\MymAcolyteSkin\\Meshes\\macolyte_geo.mesh"),
                renderer = Helpers.ThrowIfNull(0, "There is no renderer with the name \"acolyte_geo\"", renderers.FirstOrDefault(r => r.name == "acolyte_geo"))
                },
                new SkinDefParams.MeshReplacement
                {
                mesh = assetBundle.LoadAsset<Mesh>("Assets\\SkinMods\\MymAcolyteSkin\\Meshes\\mAcolyte_Weapon_geo.mesh"),
                renderer = Helpers.ThrowIfNull(1, "There is no renderer with the name \"Acolyte_Weapon_geo\"", renderers.FirstOrDefault(r => r.name == "Acolyte_Weapon_geo"))
                },
                new SkinDefParams.MeshReplacement
                {
                mesh = assetBundle.LoadAsset<Mesh>("Assets\\SkinMods\\MymAcolyteSkin\\Meshes\\mHarvester_Weapon_low.mesh"),
                renderer = Helpers.ThrowIfNull(2, "There is no renderer with the name \"Harvester_Weapon_low\"", renderers.FirstOrDefault(r => r.name == "Harvester_Weapon_low"))
                },
                new SkinDefParams.MeshReplacement
                {
                mesh = assetBundle.LoadAsset<Mesh>("Assets\\SkinMods\\MymAcolyteSkin\\Meshes\\mright_arm.mesh"),
                renderer = Helpers.ThrowIfNull(3, "There is no renderer with the name \"right_arm\"", renderers.FirstOrDefault(r => r.name == "right_arm"))
                },
                new SkinDefParams.MeshReplacement
                {
                mesh = assetBundle.LoadAsset<Mesh>("Assets\\SkinMods\\MymAcolyteSkin\\Meshes\\mleft_arm.mesh"),
                renderer = Helpers.ThrowIfNull(4, "There is no renderer with the name \"left_arm\"", renderers.FirstOrDefault(r => r.name == "left_arm"))
                }
                };
            });
            // Empty arrays as in the in-game skin.
            Helpers.TryCatchThrow("Light Infos", () =>
            {
                skinParams.lightReplacements = Array.Empty<CharacterModel.LightInfo>();
            });
            // Same pattern as above, with its own label so a failure names this field.
            Helpers.TryCatchThrow("Minion Skin Replacements", () =>
            {
                skinParams.minionSkinReplacements = Array.Empty<SkinDefParams.MinionSkinReplacement>();
            });
            // Same pattern as above, with its own label so a failure names this field.
            Helpers.TryCatchThrow("Projectile Ghost Replacements", () =>
            {
                skinParams.projectileGhostReplacements = Array.Empty<SkinDefParams.ProjectileGhostReplacement>();
            });
            #endregion
            // Returned to the lobby section of AddAcolyteBodyMymAcolyteDefSkin, which appends it
            // to the display controller's skins.
            return skin;
        }
        #endregion
        #endregion

        // skindef method to allow it in games
        #region skindef method
        private static void AddAcolyteBodyMymAcolyteDefSkin()
        {
            // body name
            string BodyName = "AcolyteBody";
            // skin name
            string SkinName = "MymAcolyteDef";

            // find the body prefab from the body name
            GameObject bodyPrefab = BodyCatalog.FindBodyPrefab(BodyName);
            // if null return
            if (!bodyPrefab)
            {
                // This return ends the whole method, so the lobby skin is not attempted either
                // when the body is missing.
                InstanceLogger.LogWarning($"Failed to add \"{SkinName}\" skin because \"{BodyName}\" doesn't exist");
                return;
            }

            // add normal skin
            try
            {
                // get modellocator
                ModelLocator modelLocator = bodyPrefab.GetComponent<ModelLocator>();
                // if it doesnt exist return
                if (!modelLocator)
                {
                    // Returning here, or at the ModelSkinController check below, also skips the
                    // lobby section. An exception in this try does not skip it, because the
                    // catches fall through to it.
                    InstanceLogger.LogWarning($"Failed to add \"{SkinName}\" skin to \"{BodyName}\" because it doesn't have \"ModelLocator\" component");
                    return;
                }
                // get model transform
                GameObject model = modelLocator.modelTransform.gameObject;
                // get modelskincontroller
                ModelSkinController skinController = model ? model.GetComponent<ModelSkinController>() : null;
                // if it doesnt exist return
                if (!skinController)
                {
                    // The skin is built before the array is resized. If building throws, the
                    // controller's skins array is left as it was.
                    InstanceLogger.LogWarning($"Failed to add \"{SkinName}\" skin to \"{BodyName}\" because it doesn't have \"ModelSkinController\" component");
                    return;
                }
                // get skindef
                // body name | skin name method
                SkinDef skin = CreateAcolyteBodyMymAcolyteDefSkin(model, skinController);
                // INCREASE ARRAY SIZE BY 1 SO WE DONT OVERRIDE ANYTHING
                Array.Resize(ref skinController.skins, skinController.skins.Length + 1);
                // add skin to array
                skinController.skins[skinController.skins.Length - 1] = skin;
            }
            catch (FieldException e)
            {
                // An ElementException inside the FieldException carries the Index of the array
                // entry that failed, so the log names both the field and the element. Example: a
                // missing left_arm renderer in the renderer infos would report index 3.
                if (e.InnerException is ElementException inner)
                {
                    // Both branches log the same first line and then differ only in whether an
                    // element index and message are shown.
                    InstanceLogger.LogWarning($"Failed to add \"{SkinName}\" skin to \"{BodyName}\"");
                    InstanceLogger.LogWarning($"Field causing issue: {e.Message}, element: {inner.Index}");
                    InstanceLogger.LogWarning(inner.Message);
                    InstanceLogger.LogError(e.InnerException);
                }
                else
                {
                    // Here the FieldException has no ElementException inside it, so only the field
                    // label is reported, along with the inner exception.
                    InstanceLogger.LogWarning($"Failed to add \"{SkinName}\" skin to \"{BodyName}\"");
                    InstanceLogger.LogWarning($"Field causing issue: {e.Message}");
                    InstanceLogger.LogError(e.InnerException);
                }
            }
            catch (Exception e)
            {
                // Any other exception, such as a model locator with no model transform, ends up
                // here. Execution then continues into the lobby section.
                InstanceLogger.LogWarning($"Failed to add \"{SkinName}\" skin to \"{BodyName}\"");
                InstanceLogger.LogError(e);
            }

            #region lobby skin
            // A separate try, so a failure in the in-game skin above does not stop the lobby skin
            // from being attempted.
            try
            {
                // The SurvivorDef is matched by reference to the same body prefab found in the
                // catalog, not by name.
                SurvivorDef survivorDef = ContentManager.survivorDefs.FirstOrDefault(d => d.bodyPrefab == bodyPrefab);
                if (!survivorDef)
                {
                    // Returning here only skips the lobby skin. The in-game skin has already been
                    // handled above.
                    InstanceLogger.LogWarning($"Failed to add \"{SkinName}\" lobby skin to \"{BodyName}\" because SurvivorDef doesn't exist");
                    return;
                }
                // get modelskincontroller
                ModelSkinController skinController = survivorDef.displayPrefab.GetComponentInChildren<ModelSkinController>();
                // if it doesnt exist return
                if (!skinController)
                {
                    // With no controller in the display prefab, the lobby skin is not added.
                    InstanceLogger.LogWarning($"Failed to add \"{SkinName}\" lobby skin to \"{BodyName}\" because it doesn't have \"ModelSkinController\" component");
                    return;
                }
                // As in the in-game section, the skin is built before the array is grown, so a
                // failure here leaves the display controller's skins unchanged.
                SkinDef skin = CreateAcolyteBodyMymAcolyteDefLobbySkin(skinController.gameObject, skinController);

                // INCREASE ARRAY SIZE BY 1 SO WE DONT OVERRIDE ANYTHING
                Array.Resize(ref skinController.skins, skinController.skins.Length + 1);
                // add skin to array
                skinController.skins[skinController.skins.Length - 1] = skin;
            }
            catch (FieldException e)
            {
                // Same reporting as the in-game catch, but with "lobby skin" in the messages so
                // the two failures can be told apart in the log.
                if (e.InnerException is ElementException inner)
                {
                    InstanceLogger.LogWarning($"Failed to add \"{SkinName}\" lobby skin to \"{BodyName}\"");
                    InstanceLogger.LogWarning($"Field causing issue: {e.Message}, element: {inner.Index}");
                    InstanceLogger.LogWarning(inner.Message);
                    InstanceLogger.LogError(e.InnerException);
                }
                else
                {
                    // No element index is available here, so only the field label and the inner
                    // exception are logged.
                    InstanceLogger.LogWarning($"Failed to add \"{SkinName}\" lobby skin to \"{BodyName}\"");
                    InstanceLogger.LogWarning($"Field causing issue: {e.Message}");
                    InstanceLogger.LogError(e.InnerException);
                }
            }
            catch (Exception e)
            {
                // Any other exception from the lobby section is logged here, and the method then
                // ends.
                InstanceLogger.LogWarning($"Failed to add \"{SkinName}\" lobby skin to \"{BodyName}\"");
                InstanceLogger.LogError(e);
            }
            #endregion
        }
        #endregion
    }
}
