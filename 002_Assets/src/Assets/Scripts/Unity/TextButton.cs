/*
 * Turns off the sprite font's shadow while the button is held and turns it back on when released.
 */
using UnityEngine;

[RequireComponent(typeof(exSpriteFont))]
public class TextButton : ButtonCore {
    protected exSpriteFont _sprite;


    protected override void Awake() {
        base.Awake();

        _sprite = GetComponent<exSpriteFont>();
    }

    protected override void OnDownAction() {
        _sprite.useShadow = false;
    }
    protected override void OnUpAction() {
        _sprite.useShadow = true;
    }
}
