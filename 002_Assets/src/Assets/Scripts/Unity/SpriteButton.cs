/*
 * Gives a ButtonCore press and release a visual response by swapping atlas frames and sprite
 * scale. A press plays the tap sound, shrinks the sprite to 95% and shows the pressed frame, but
 * does nothing while the renderer is hidden. Release restores full size and shows the normal
 * frame, or the pressed frame when isForPanels is set.
 */
using UnityEngine;

[RequireComponent(typeof(exSprite))]
[RequireComponent(typeof(BoxCollider))]
[AddComponentMenu("GUI/SpriteButton")]
public class SpriteButton : ButtonCore
{
    [SerializeField]
    public string  _normalFrame = string.Empty;
    [SerializeField]
    public string  _pressedFrame = string.Empty;
    [SerializeField]
    private exAtlas _atlas = null;
    private exSprite _sprite = null;
    [SerializeField]
    private bool isForPanels;
    public bool IsForPanels {
        get { return isForPanels; }
        set { isForPanels = value; }
    }

    protected override void Awake()
    {
        base.Awake();
        _sprite = GetComponent<exSprite>();

        // Called once at wake-up so the sprite starts at full size in its rest frame.
        OnUpAction();
    }

    protected override void OnDownAction()
    {
        if (!GetComponent<Renderer>().enabled)
            return;
        AudioPlayer.instance.PlaySound(Sound.TAP);
        _sprite.scale = Vector2.one * 0.95f;
        SetFrame(_pressedFrame);
    }
    protected override void OnUpAction()
    {
        _sprite.scale = Vector2.one;
        SetFrame(isForPanels ? _pressedFrame : _normalFrame);
    }

    void SetFrame(string frame)
    {
        // A name missing from the atlas gives -1 and leaves the current sprite unchanged.
        int index = _atlas.GetIndexByName(frame);

        if (_sprite != null && index != -1)
        {
            _sprite.SetSprite(_atlas, index);
        }
    }

    public void SetCurrentSprite()
    {
        SetFrame(isForPanels ? _pressedFrame : _normalFrame);
    }
	
}
