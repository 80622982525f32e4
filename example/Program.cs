/*
 * Runs the same start as the tests, with the content unchanged, then prints what the plugin left
 * behind. That covers each distinct default material with its shader name and the localized body
 * name. For the model's and display's skins it lists renderer materials, mesh replacements and
 * hidden objects.
 */
using System;
using System.Linq;
using Example;
using MymAcolyteSkin;
using RoR2;
using UnityEngine;

Content content = Game.Fill();
Game.LoadPlugins(typeof(MymAcolyteSkinPlugin).Assembly);
BodyCatalog.availability.MakeAvailable();
content.Language.LoadStrings();

ModelSkinController[] controllers =
    { content.Model.GetComponent<ModelSkinController>(), content.Display.GetComponent<ModelSkinController>() };
Console.WriteLine("Switched materials:");
// The Unity object's bool conversion drops skins without skinDefParams, such as the model's own
// default skin, before their renderer infos are read.
foreach (Material material in controllers.SelectMany(c => c.skins).Where(s => s.skinDefParams)
    .SelectMany(s => s.skinDefParams.rendererInfos).Select(info => info.defaultMaterial).Distinct())
{
    Console.WriteLine($"  {material.name}: shader {material.shader?.name}");
}
Console.WriteLine($"Language: ACOLYTE_BODY_NAME = \"{content.Language.GetLocalizedStringByToken("ACOLYTE_BODY_NAME")}\"");
foreach (ModelSkinController controller in controllers)
{
    Console.WriteLine($"Skins of {controller.name}:");
    foreach (SkinDef skin in controller.skins)
    {
        Console.WriteLine($"  {skin.name} \"{content.Language.GetLocalizedStringByToken(skin.nameToken)}\"");
        if (!skin.skinDefParams)
        {
            continue;
        }
        foreach (CharacterModel.RendererInfo info in skin.skinDefParams.rendererInfos)
        {
            Console.WriteLine($"    renderer {info.renderer.name}: {info.defaultMaterial?.name}");
        }
        foreach (SkinDefParams.MeshReplacement replacement in skin.skinDefParams.meshReplacements)
        {
            Console.WriteLine($"    mesh {replacement.renderer.name}: {replacement.mesh?.name}");
        }
        // Only activations that switch an object off are printed, as hidden.
        foreach (SkinDefParams.GameObjectActivation activation in skin.skinDefParams.gameObjectActivations.Where(a => !a.shouldActivate))
        {
            Console.WriteLine($"    hidden {activation.gameObject.name}");
        }
    }
}
