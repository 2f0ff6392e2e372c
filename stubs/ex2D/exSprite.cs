// Stand-in for the ex2D plug-in's exSprite: keeps its frame (atlas + element index) and colour; nothing is drawn.
using UnityEngine;

public class exSprite : exPlane
{
    [SerializeField]
    private exAtlas _atlas;
    [SerializeField]
    private int _index = -1;
    [SerializeField]
    private Color _color = Color.white;

    public exAtlas atlas
    {
        get { return _atlas; }
    }

    public int index
    {
        get { return _index; }
    }

    public Color color
    {
        get { return _color; }
        set { _color = value; }
    }

    // Host-facing: the name of the atlas element shown, or null when there is none.
    public string frameName
    {
        get { return _atlas == null ? null : _atlas.GetNameByIndex(_index); }
    }

    public void SetSprite(exAtlas atlas, int index)
    {
        _atlas = atlas;
        _index = index;
    }
}
