// The game's content that Unity would load from scene and prefab files: the Resources, the
// prefabs and one builder per scene, made in code with placeholder art.
using System.Collections.Generic;
using UnityEngine;

public static partial class Content
{
    // Registers the Resources, prefabs and scene builders, once, before the first scene.
    public static void Register()
    {
        _atlases.Clear();
        RegisterData();
        RegisterMenu();
        RegisterLevel();
        RegisterEx2d();
    }

    static partial void RegisterData();
    static partial void RegisterMenu();
    static partial void RegisterLevel();
    static partial void RegisterEx2d();

    // What `look` prints after an object's name: a label's text, a sprite's frame.
    public static string Describe(GameObject go)
    {
        string s = "";
        exSpriteFont label = go.GetComponent<exSpriteFont>();
        if (label != null) s += " \"" + label.text + "\"";
        exSprite sprite = go.GetComponent<exSprite>();
        if (sprite != null && sprite.frameName != null) s += " [" + sprite.frameName + "]";
        Renderer renderer = go.GetComponent<Renderer>();
        exPlane plane = go.GetComponent<exPlane>();
        if (renderer != null && !renderer.enabled || plane != null && !plane.enabled) s += " (hidden)";
        exSpriteAnimation anim = go.GetComponent<exSpriteAnimation>();
        if (anim != null && anim.IsPlaying()) s += " playing " + anim.currentClipName;
        return s;
    }
}
