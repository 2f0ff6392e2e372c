// Stand-in for the ex2D plug-in's exSpriteFont: a text label that keeps its text and colours; nothing is drawn.
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
public class exSpriteFont : exPlane
{
    [SerializeField]
    private string _text = "";
    [SerializeField]
    private Color _topColor = Color.white;
    [SerializeField]
    private Color _botColor = Color.white;
    [SerializeField]
    private Color _outlineColor = Color.black;
    [SerializeField]
    private bool _useShadow;

    public string text
    {
        get { return _text; }
        set { _text = value; }
    }

    public Color topColor
    {
        get { return _topColor; }
        set { _topColor = value; }
    }

    public Color botColor
    {
        get { return _botColor; }
        set { _botColor = value; }
    }

    public Color outlineColor
    {
        get { return _outlineColor; }
        set { _outlineColor = value; }
    }

    public bool useShadow
    {
        get { return _useShadow; }
        set { _useShadow = value; }
    }

    public MeshFilter meshFilter
    {
        get { return GetComponent<MeshFilter>(); }
    }

    // No mesh is built here: the text is kept as it is set.
    public void ForceUpdateMesh(Mesh mesh)
    {
    }
}
