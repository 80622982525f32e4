// Stand-in for the game (RoR2 and RoR2.ContentManagement): its content lists, body catalog, language
// table and skin types, with only the members that the plugin, the start and the tests call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using RoR2.ContentManagement;
using UnityEngine;
using UnityEngine.Rendering;

namespace RoR2
{
    public class ResourceAvailability
    {
        private Action onAvailable;
        private bool available;

        public void CallWhenAvailable(Action callback)
        {
            if (available)
            {
                callback();
            }
            else
            {
                onAvailable += callback;
            }
        }

        public void MakeAvailable()
        {
            available = true;
            Action callbacks = onAvailable;
            onAvailable = null;
            callbacks?.Invoke();
        }
    }

    public static class BodyCatalog
    {
        public static ResourceAvailability availability = new ResourceAvailability();

        /// <summary>
        /// This searches ContentManager.bodyPrefabs directly, so it finds a body even before
        /// MakeAvailable. The game looks names up in a catalog filled during its initialization.
        /// </summary>
        public static GameObject FindBodyPrefab(string bodyName) =>
            ContentManager.bodyPrefabs.FirstOrDefault(prefab => prefab.name == bodyName);
    }

    public class Language
    {
        // The language's own strings, as its files would give them.
        private readonly Dictionary<string, string> ownStrings;
        private readonly Dictionary<string, string> strings = new Dictionary<string, string>();

        public Language(Dictionary<string, string> ownStrings) => this.ownStrings = ownStrings;

        // Not inlined, so that a hook on it is always reached.
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LoadStrings()
        {
            foreach (KeyValuePair<string, string> entry in ownStrings)
            {
                strings[entry.Key] = entry.Value;
            }
        }

        public void SetStringByToken(string token, string localizedString) => strings[token] = localizedString;

        public string GetLocalizedStringByToken(string token) => strings.TryGetValue(token, out string text) ? text : token;
    }

    public class UnlockableDef : ScriptableObject
    {
        public string cachedName;
    }

    public class SkinDef : ScriptableObject
    {
        public SkinDefParams skinDefParams;
        public string nameToken;
        public GameObject rootObject;
        public Sprite icon;
        public UnlockableDef unlockableDef;
        public SkinDef[] baseSkins;
    }

    public class SkinDefParams : ScriptableObject
    {
        public GameObjectActivation[] gameObjectActivations;
        public CharacterModel.RendererInfo[] rendererInfos;
        public MeshReplacement[] meshReplacements;
        public CharacterModel.LightInfo[] lightReplacements;
        public MinionSkinReplacement[] minionSkinReplacements;
        public ProjectileGhostReplacement[] projectileGhostReplacements;

        public struct GameObjectActivation
        {
            public GameObject gameObject;
            public bool shouldActivate;
            public bool spawnPrefabOnModelObject;
        }

        public struct MeshReplacement
        {
            public Mesh mesh;
            public Renderer renderer;
        }

        public struct MinionSkinReplacement
        {
        }

        public struct ProjectileGhostReplacement
        {
        }
    }

    public class CharacterModel : MonoBehaviour
    {
        public struct RendererInfo
        {
            public Material defaultMaterial;
            public ShadowCastingMode defaultShadowCastingMode;
            public bool ignoreOverlays;
            public Renderer renderer;
            public bool hideOnDeath;
            public bool ignoresMaterialOverrides;
        }

        public struct LightInfo
        {
        }
    }

    public class ModelSkinController : MonoBehaviour
    {
        public SkinDef[] skins = Array.Empty<SkinDef>();
    }

    public class ModelLocator : MonoBehaviour
    {
        public Transform modelTransform;
    }

    public class SurvivorDef : ScriptableObject
    {
        public GameObject bodyPrefab;
        public GameObject displayPrefab;
    }
}

namespace RoR2.ContentManagement
{
    // The game's loaded content; the game (here, the start) fills it.
    public static class ContentManager
    {
        public static GameObject[] bodyPrefabs = Array.Empty<GameObject>();
        public static SurvivorDef[] survivorDefs = Array.Empty<SurvivorDef>();
        public static UnlockableDef[] unlockableDefs = Array.Empty<UnlockableDef>();
    }
}
