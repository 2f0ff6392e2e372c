/*
 * Displays one level task: an atlas sprite for the item to collect and a remaining count in a
 * sprite font. SetSpriteAndCount draws both from _taskItemName and _count, so those must be set
 * first. The Count setter clamps values at 0 and refreshes the text, and CheckTask marks the task
 * finished once the count reaches 0. Setting Surv to true removes the sprite and the x object and
 * leaves an empty centered label.
 */
using System;
using UnityEngine;

[System.Serializable]
public class Task : MonoBehaviour
{
    #region SerializeField

    [SerializeField]
    private exAtlas _atlas;

    [SerializeField]
    private int _count;

    private int _countFinish;

    [SerializeField]
    private exSpriteFont _font;

    [SerializeField]
    private exSprite _sprite;

    [SerializeField]
    private string _taskItemName;

    [SerializeField]
    public bool isFinished;

    [SerializeField]
    private GameObject x;

    #endregion

    #region Fields

    private bool surv;

    #endregion

    #region Properties

    /// <summary>
    /// Only setting true acts on the scene; setting false just stores the flag and does not bring
    /// back destroyed objects.
    /// </summary>
    public bool Surv
    {
        get { return surv; }
        set
        {
            surv = value;
            if ( value )
            {
                if ( _sprite)
                {
                    Destroy(_sprite.gameObject);
                }
                if (x)
                {
                    Destroy(x.gameObject);
                }

                _font.anchor = exPlane.Anchor.MidCenter;
                this._font.text = string.Empty;
            }
        }
    }

    public int CountFinish
    {
        get { return _countFinish; }
        set { _countFinish = value; }
    }

    public bool IsFinished
    {
        get { return isFinished; }
        set { isFinished = value; }
    }

    public string TaskItemName
    {
        get { return this._taskItemName; }
        set { this._taskItemName = value; }
    }

    /// <summary>
    /// Negative values are stored and shown as 0; setting -3, for example, gives _count 0 and text
    /// "0".
    /// </summary>
    public int Count
    {
        get { return this._count; }
        set
        {
            if (value > 0)
            {
                this._count = value;
                this._font.text = value.ToString();
            }
            else
            {
                this._count = 0;
                this._font.text = 0.ToString();
            }
        }
    }

    #endregion

    #region Methods

    public void SetSpriteAndCount()
    {
        // Looks up the item's atlas index by name before assigning the sprite.
        int id = _atlas.GetIndexByName(this._taskItemName);

        this._sprite.SetSprite(this._atlas, id);
        this._font.text = this._count.ToString();
    }

    /// <summary>
    /// Sets isFinished once _count is 0 or less; it does not clear the flag if the count rises
    /// again.
    /// </summary>
    public void CheckTask()
    {
        if (this._count <= 0 && !isFinished)
        {
            isFinished = true;
        }
    }

    #endregion
}
