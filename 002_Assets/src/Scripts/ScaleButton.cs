/*
 * A ButtonCore that shrinks its sprite to 95% while pressed. It restores the size on release or
 * when the pointer leaves, and plays the tap sound then unless _noSound or its own ControlButton
 * field is set.
 */
using UnityEngine;

[RequireComponent(typeof (exSprite))]
[RequireComponent(typeof (BoxCollider))]
[AddComponentMenu("GUI/ScaleButton")]
public class ScaleButton : ButtonCore
{
    private exSprite _sprite;

    [SerializeField]
    private bool _noSound;

    [SerializeField]
    private bool withoutSound;
    /// <summary>
    /// Separate from the inherited controlButton; this one only silences the release sound.
    /// </summary>
    [SerializeField]
    private bool ControlButton;

    protected override void Awake()
    {
        base.Awake();
        _sprite = GetComponent<exSprite>();
    }

    protected override void OnDownAction()
    {
        if (!withoutSound)
        {
            _sprite.scale = Vector2.one*0.95f;
        }
        else
        {
            
            _sprite.scale = Vector2.one*0.95f;
        }
    }

    protected override void OnUpAction()
    {
        if (!_noSound && !ControlButton)
        {
            AudioPlayer.instance.PlaySound(Sound.TAP);
        }
       
            _sprite.scale = Vector2.one;
    }
}
