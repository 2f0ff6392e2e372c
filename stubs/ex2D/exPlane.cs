// Stand-in for the ex2D plug-in's exPlane: the base of its sprite components; keeps anchor, size and scale (nothing is drawn).
using UnityEngine;

// Every plane-based component has a renderer (GetComponent<Renderer>() finds it).
[RequireComponent(typeof(MeshRenderer))]
public class exPlane : MonoBehaviour
{
    public enum Anchor
    {
        TopLeft,
        TopCenter,
        TopRight,
        MidLeft,
        MidCenter,
        MidRight,
        BotLeft,
        BotCenter,
        BotRight,
    }

    [SerializeField]
    private Anchor _anchor = Anchor.MidCenter;
    [SerializeField]
    private float _width;
    [SerializeField]
    private float _height;
    [SerializeField]
    private Vector2 _scale = Vector2.one;

    public Anchor anchor
    {
        get { return _anchor; }
        set { _anchor = value; }
    }

    public float width
    {
        get { return _width; }
        set { _width = value; }
    }

    public float height
    {
        get { return _height; }
        set { _height = value; }
    }

    public Vector2 scale
    {
        get { return _scale; }
        set { _scale = value; }
    }
}
