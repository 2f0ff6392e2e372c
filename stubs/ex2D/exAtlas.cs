// Stand-in for the ex2D plug-in's exAtlas: a placeholder asset that holds its elements' names only (no texture).
using System.Collections.Generic;
using UnityEngine;

public class exAtlas : Object
{
    public List<string> elementNames = new List<string>();

    public exAtlas()
    {
    }

    // Built by the host: new exAtlas("atlas_name", "element0", "element1", ...).
    public exAtlas(string name, params string[] elementNames)
    {
        this.name = name;
        this.elementNames.AddRange(elementNames);
    }

    // -1 when the atlas has no element of that name.
    public int GetIndexByName(string name)
    {
        return elementNames.IndexOf(name);
    }

    // Host-facing: the element's name, or null when the index is out of range.
    public string GetNameByIndex(int index)
    {
        if (index < 0 || index >= elementNames.Count)
        {
            return null;
        }
        return elementNames[index];
    }
}
