/*
 * Tints its sprite with the press colour while held and, on release, restores the colour the
 * sprite had when Awake ran.
 */
using UnityEngine;

[RequireComponent(typeof(exSprite))]
[RequireComponent(typeof(BoxCollider))]
public class SpriteColorButton : ButtonCore {
    private exSprite _sprite;

    private Color _normalColor = Color.white;
    [SerializeField]
    private Color _pressColor = Color.yellow;

    
    protected override void Awake() {
        base.Awake();

        _sprite = GetComponent<exSprite>();
        // Captured only once, so any colour other code sets later is replaced by this one on the
        // next release.
        _normalColor = _sprite.color;
    }

    protected override void OnDownAction() {
        _sprite.color = _pressColor;
    }
    protected override void OnUpAction() {
        _sprite.color = _normalColor;
    }
}
