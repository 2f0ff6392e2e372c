/*
 * Moves a collected food sprite toward a point near the top centre of the screen, spinning it and
 * shrinking it to scale 0.4. It then raises onConsumed or onAnnihilated and destroys the object.
 * Start launches Move by name. PauseMove stops the movement and later resumes it with MoveTo,
 * which throws the item onward in the direction it was moved while paused.
 */
using System.Collections;
using UnityEngine;

public class Food : MonoBehaviour
{
    [SerializeField]
    private exAtlas[] _atlases;
    [SerializeField]
    private exSprite _sprite;
    private FoodType _type;
    private Vector2 _lastPos = Vector2.zero;
    private float _moveSpeed = 150f;

    public event OnEvent onConsumed;
    public event OnEvent onAnnihilated;
    private float moveSpeed { get => _moveSpeed; set => _moveSpeed = value; }
    public FoodType foodType { get => _type; set => _type = value; }

    private void Start()
    {
        StartCoroutine("Move");
    }

    /// <summary>
    /// Duration is distance divided by moveSpeed, so a 300-unit trip at 150 units/s takes 2 s.
    /// Position and scale follow the same 0-to-1 fraction.
    /// </summary>
    private IEnumerator Move()
    {
        int rotation = Random.Range(-50, 50);
        Transform myTransform = transform;
        Vector3 fromPos = transform.position;
        Vector3 toPos = Camera.main.ViewportToWorldPoint(new Vector2(0.5f, 0.65f));
        float fromScale = _sprite.scale.x;
        float toScale = 0.4f;
        float duration = Vector2.Distance(fromPos, toPos) / moveSpeed;
        float currentTime = 0f;
        float i = 0f;
        while (i <= 1f)
        {
            Vector3 pos = Vector2.Lerp(fromPos, toPos, i);
            pos.z = myTransform.position.z;
            myTransform.position = pos;
            myTransform.Rotate(0f, 0f, (rotation * Time.deltaTime));

            _sprite.scale = Vector2.one * Mathf.Lerp(fromScale, toScale, i);

            currentTime += Time.deltaTime;
            i = currentTime / duration;
            yield return null;
        }

        toPos.z = 0f;
        ResourceManager.instance.SpawnEffectFoodAnnihilation(toPos);
        
        if (onConsumed != null)
        {
            onConsumed(this);
        }
        Object.Destroy(gameObject);
    }

    /// <summary>
    /// Ends early with onAnnihilated if the item leaves the viewport by more than 10% on either
    /// side. It ends with an effect and onConsumed if it comes within Screen.width / 8 of the (0.5,
    /// 0.7) viewport point. Running out of time also counts as annihilated.
    /// </summary>
    private IEnumerator MoveTo(Vector2 toPos)
    {
        int rotation = Random.Range(-50, 50);
        Transform myTransform = transform;
        Vector3 fromPos = transform.position;
        Vector2 targetPos = Camera.main.ViewportToWorldPoint(new Vector2(0.5f, 0.7f));
        float fromScale = _sprite.scale.x;
        float toScale = 0.4f;
        float duration = Vector2.Distance(fromPos, toPos) / moveSpeed;
        float currentTime = 0f;
        float i = 0f;
        while (i <= 1f)
        {
            Vector3 pos = Vector2.Lerp(fromPos, toPos, i);
            pos.z = myTransform.position.z;
            myTransform.position = pos;

            myTransform.Rotate(0f, 0f, (rotation * Time.deltaTime));

            _sprite.scale = Vector2.one * Mathf.Lerp(fromScale, toScale, i);

            Vector3 viewportPos = Camera.main.WorldToViewportPoint(pos);

            if (viewportPos.x < -0.1f || viewportPos.x > 1.1f)
            {
                if (onAnnihilated != null)
                {
                    onAnnihilated(this);
                }
                 Object.Destroy(gameObject);
                yield break;
            }
            else if (Vector2.Distance(pos, targetPos) < Screen.width / 8)
            {
                pos.z = 0f;
                ResourceManager.instance.SpawnEffectFoodAnnihilation(pos);
                if (onConsumed != null)
                {
                    onConsumed(this);
                }
                Object.Destroy(gameObject);
                yield break;
            }

            currentTime += Time.deltaTime;
            i = currentTime / duration;
            yield return null;
        }
        if (onAnnihilated != null)
        {
            onAnnihilated(this);
        }
         Object.Destroy(gameObject);
    }

    /// <summary>
    /// The first atlas with a matching name wins; if no atlas matches, the sprite stays as it is.
    /// </summary>
    public void SetTexture(string texture)
    {
        for (int i = 0; i < _atlases.Length; i++)
        {
            int indx = _atlases[i].GetIndexByName(texture);
            if (indx != -1)
            {
                if (_sprite != null)
                {
                    _sprite.SetSprite(_atlases[i], indx);
                }
                return;
            }
        }
        return;
    }

    /// <summary>
    /// Coroutines started by name can be stopped by the same name, which is why Start and the
    /// resume path use string names. On resume, the target is 1000 units beyond the current
    /// position, in the direction from the paused position. If the item did not move, the offset is
    /// zero and it targets where it already is.
    /// </summary>
    public void PauseMove(bool pause)
    {
        if (pause)
        {
            _lastPos = transform.position;
            StopCoroutine("Move");
            StopCoroutine("MoveTo");
        }
        else
        {
            Vector2 targetPos = transform.position;
            Vector2 offset = (targetPos - _lastPos).normalized * 1000f;
            StartCoroutine("MoveTo", targetPos + offset);
        }
    }

    public void Annihilate()
    {
        if (onAnnihilated != null)
        {
            onAnnihilated(this);
        }
         Object.Destroy(gameObject);
    }
}
