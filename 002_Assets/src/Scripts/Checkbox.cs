/*
 * A toggle that shrinks its sprite and plays a tap sound on press. On release it restores the
 * size, flips its state and swaps the overlay to the on or off atlas entry; onDown reports the
 * state before the flip and onUp the state after it.
 */
using UnityEngine;

public class Checkbox : MonoBehaviour
{
    [SerializeField]
    private exAtlas _atlas;

    [SerializeField]
    private exSprite _overlay;

    private exSprite _sprite;

    [SerializeField]
    private string _textureOff;

    [SerializeField]
    private string _textureOn;

    [SerializeField]
    private bool _isOn = true;

    public event OnCheckboxPressed onDown;

    public event OnCheckboxPressed onUp;


    public bool isOn
    {
        get { return _isOn; }
        set
        {
            SetTexture(value ? _textureOn : _textureOff);
            _isOn = value;
        }
    }

    private void Awake()
    {
        _sprite = GetComponent<exSprite>();
    }

    private void OnMouseDown()
    {
        AudioPlayer.instance.PlaySound(Sound.TAP);
        _sprite.scale = Vector2.one*0.95f;
        if (onDown != null)
        {
            onDown(_isOn);
        }
    }

    private void OnMouseUp()
    {
        _sprite.scale = Vector2.one;
        isOn = !isOn;
        if (onUp != null)
        {
            onUp(_isOn);
        }
    }

    private void SetTexture(string texture)
    {
        int index = _atlas.GetIndexByName(texture);

        // A name missing from the atlas leaves the overlay unchanged; only the overlay is ever
        // retextured, never the checkbox's own sprite.
        if (index == -1)
        {
            return;
        }

        if (_overlay != null)
        {
            _overlay.SetSprite(_atlas, index);
        }
    }
}
