/*
 * Exercises the plugin through the same start as the program, one test at a time. Each test reads
 * back the skins added to the model and display, plus the console log. Run lets a test break the
 * content before plugins load, reaching the failure paths: a renamed renderer, a null unlockable
 * list, a missing body, a body without its model components, and a missing survivor. AssertSkin
 * checks a skin against the index-aligned expectation arrays.
 */
using System;
using System.IO;
using System.Linq;
using Example;
using MymAcolyteSkin;
using RoR2;
using RoR2.ContentManagement;
using UnityEngine;
using UnityEngine.AddressableAssets;
using Xunit;

// The plugin, the game content and the hook are static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class PluginTests
    {
        /// <summary>
        /// The four arrays are read in step: entry i of each describes the same renderer info or
        /// mesh replacement. AssertSkin takes only the first count entries, so the lobby skin's
        /// five leave out Harvester_Body.
        /// </summary>
        private static readonly string[] InGameRenderers =
            { "acolyte_geo", "Acolyte_Weapon_geo", "Harvester_Weapon_low", "left_arm", "right_arm", "Harvester_Body" };
        private static readonly string[] Materials =
        {
            "Assets/MymAcolyte/MatMymAcolyte.mat", "Assets/MymAcolyte/MatWeaponMymAcolyte.mat", "Assets/MymAcolyte/Mat2WeaponMymAcolyte.mat",
            "Assets/MymAcolyte/MatHarvesterMymAcolyte.mat", "Assets/MymAcolyte/MatHarvesterMymAcolyte.mat", "Assets/MymAcolyte/MatHarvesterMymAcolyte.mat"
        };
        /// <summary>
        /// These are the same names as InGameRenderers, but with right_arm before left_arm, the
        /// order the mesh replacements are expected in.
        /// </summary>
        private static readonly string[] MeshRenderers =
            { "acolyte_geo", "Acolyte_Weapon_geo", "Harvester_Weapon_low", "right_arm", "left_arm", "Harvester_Body" };
        /// <summary>
        /// Each name pairs with MeshRenderers at the same index and is expected wrapped in the mesh
        /// path built in AssertSkin. For example, index 5 expects
        /// Assets\SkinMods\MymAcolyteSkin\Meshes\mymDragon_Body.mesh on Harvester_Body.
        /// </summary>
        private static readonly string[] Meshes =
            { "macolyte_geo", "mAcolyte_Weapon_geo", "mHarvester_Weapon_low", "mright_arm", "mleft_arm", "mymDragon_Body" };

        private Content content;
        private string log;

        // Fills the game's content, lets the test change it, loads the plugin as the mod loader does,
        // makes the body catalog available and loads the language; what the plugin logs is kept.
        private void Run(Action<Content> change = null)
        {
            // Console output is redirected for the whole start so the plugin's log lines land in
            // output. The finally restores the real writer even when a step throws, and log is
            // assigned only when none did.
            TextWriter console = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                content = Game.Fill();
                // The change runs after Fill has published the content and before any plugin is
                // created, so the plugin sees only the altered content.
                change?.Invoke(content);
                Game.LoadPlugins(typeof(MymAcolyteSkinPlugin).Assembly);
                BodyCatalog.availability.MakeAvailable();
                content.Language.LoadStrings();
            }
            finally
            {
                Console.SetOut(console);
            }
            log = output.ToString();
        }

        private SkinDef[] ModelSkins => content.Model.GetComponent<ModelSkinController>().skins;
        private SkinDef[] DisplaySkins => content.Display.GetComponent<ModelSkinController>().skins;

        private static void AssertSkin(SkinDef skin, int count)
        {
            Assert.Equal("MymAcolyteDef", skin.name);
            Assert.Equal(InGameRenderers.Take(count), skin.skinDefParams.rendererInfos.Select(info => info.renderer.name));
            Assert.Equal(Materials.Take(count), skin.skinDefParams.rendererInfos.Select(info => info.defaultMaterial.name));
            Assert.Equal(MeshRenderers.Take(count), skin.skinDefParams.meshReplacements.Select(r => r.renderer.name));
            Assert.Equal(Meshes.Take(count).Select(mesh => $"Assets\\SkinMods\\MymAcolyteSkin\\Meshes\\{mesh}.mesh"),
                skin.skinDefParams.meshReplacements.Select(r => r.mesh.name));
            // Exactly one activation is expected, switching off acolyte_eyes, the one renderer
            // left out of InGameRenderers.
            SkinDefParams.GameObjectActivation hidden = Assert.Single(skin.skinDefParams.gameObjectActivations);
            Assert.Equal("acolyte_eyes", hidden.gameObject.name);
            Assert.False(hidden.shouldActivate);
        }

        [Fact]
        public void LoadSwitchesTheFourMaterialsToTheGameShader()
        {
            Run();
            // Index 1 is the plugin's skin, after the model's own default skin at index 0. Its
            // last three renderers share one material, so four remain.
            Material[] materials = ModelSkins[1].skinDefParams.rendererInfos.Select(info => info.defaultMaterial).Distinct().ToArray();
            Assert.Equal(Materials.Distinct(), materials.Select(m => m.name));
            // Reference equality with the shader Game.Fill registered shows the materials took
            // that exact instance.
            Assert.All(materials, m => Assert.Same(Addressables.content["RoR2/Base/Shaders/HGStandard.shader"], m.shader));
        }

        [Fact]
        public void LoadedLanguageKeepsItsOwnStringsAndNamesTheSkin()
        {
            Run();
            Assert.Equal("Acolyte", content.Language.GetLocalizedStringByToken("ACOLYTE_BODY_NAME"));
            // Run loads the language last, so the skin's name token must still resolve to Mym
            // after LoadStrings has filled in the language's own strings.
            Assert.Equal("Mym", content.Language.GetLocalizedStringByToken(ModelSkins[1].nameToken));
        }

        [Fact]
        public void InGameSkinIsAppendedAfterTheModelsOwnSkin()
        {
            Run();
            Assert.Equal(2, ModelSkins.Length);
            Assert.Equal("skinAcolyteDefault", ModelSkins[0].name);
            SkinDef skin = ModelSkins[1];
            AssertSkin(skin, 6);
            Assert.Same(content.Model, skin.rootObject);
            Assert.Equal("Assets/MymAcolyte/MymSprite.png", skin.icon.name);
            Assert.Same(content.Unlockable, skin.unlockableDef);
            Assert.Equal("", log);
        }

        [Fact]
        public void LobbySkinIsAppendedOnTheDisplayPrefabWithFiveRenderers()
        {
            Run();
            SkinDef skin = Assert.Single(DisplaySkins);
            AssertSkin(skin, 5);
            Assert.Same(content.Display, skin.rootObject);
        }

        [Fact]
        public void MissingRendererSkipsTheInGameSkinAndNamesFieldAndElement()
        {
            // Only the model's renderer is renamed. The display was built with its own children,
            // so its lobby skin is still expected intact below.
            Run(c => c.Model.GetComponentsInChildren<Renderer>(true).Single(r => r.name == "Harvester_Body").name = "Other_Body");
            Assert.Single(ModelSkins);
            Assert.Contains("[Warning:MymAcolyteSkin] Failed to add \"MymAcolyteDef\" skin to \"AcolyteBody\"", log);
            // Element 5 is the sixth renderer info, the position of Harvester_Body in
            // InGameRenderers.
            Assert.Contains("[Warning:MymAcolyteSkin] Field causing issue: Renderer Infos, element: 5", log);
            Assert.Contains("[Warning:MymAcolyteSkin] There is no renderer with the name \"Harvester_Body\"", log);
            Assert.Contains("[Error:MymAcolyteSkin] MymAcolyteSkin.ElementException", log);
            AssertSkin(Assert.Single(DisplaySkins), 5);
        }

        [Fact]
        public void FailingFieldWithoutElementIsNamed()
        {
            Run(c => ContentManager.unlockableDefs = null);
            Assert.Single(ModelSkins);
            // Carriage returns are removed so the check holds with either line ending. The
            // trailing newline shows that no element number follows the field name.
            Assert.Contains("[Warning:MymAcolyteSkin] Field causing issue: Unlockable Name\n", log.Replace("\r", ""));
            Assert.Contains("[Error:MymAcolyteSkin] System.ArgumentNullException", log);
        }

        [Fact]
        public void MissingBodyAddsNothing()
        {
            Run(c => ContentManager.bodyPrefabs = Array.Empty<GameObject>());
            // Trim and an exact match mean this warning is the only line printed.
            Assert.Equal("[Warning:MymAcolyteSkin] Failed to add \"MymAcolyteDef\" skin because \"AcolyteBody\" doesn't exist",
                log.Trim());
            Assert.Single(ModelSkins);
            Assert.Empty(DisplaySkins);
        }

        [Theory]
        [InlineData("ModelLocator")]
        [InlineData("ModelSkinController")]
        public void MissingModelComponentEndsBeforeTheLobbySkin(string component)
        {
            // For ModelLocator, the body has no components at all. For ModelSkinController, it has
            // a ModelLocator pointing at a bare mdlAcolyte with no controller.
            Run(c =>
            {
                var body = new GameObject("AcolyteBody");
                if (component == "ModelSkinController")
                {
                    body.AddComponent<ModelLocator>().modelTransform = new GameObject("mdlAcolyte").transform;
                }
                ContentManager.bodyPrefabs = new[] { body };
                ContentManager.survivorDefs[0].bodyPrefab = body;
            });
            Assert.Equal($"[Warning:MymAcolyteSkin] Failed to add \"MymAcolyteDef\" skin to \"AcolyteBody\" because it doesn't have \"{component}\" component",
                log.Trim());
            Assert.Empty(DisplaySkins);
        }

        [Fact]
        public void MissingSurvivorDefSkipsOnlyTheLobbySkin()
        {
            Run(c => ContentManager.survivorDefs = Array.Empty<SurvivorDef>());
            Assert.Equal("[Warning:MymAcolyteSkin] Failed to add \"MymAcolyteDef\" lobby skin to \"AcolyteBody\" because SurvivorDef doesn't exist",
                log.Trim());
            // The in-game skin is still added with all six renderers; only the display is left
            // without a skin.
            AssertSkin(ModelSkins[1], 6);
            Assert.Empty(DisplaySkins);
        }
    }
}
