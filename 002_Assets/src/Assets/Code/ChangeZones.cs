/*
 * Chooses the background and foreground sprites from one atlas by the zone number in Stats, adds a
 * Clouds prefab for zone 1 during Awake, and adds a Resources prefab in Start when the zone string
 * is "surv".
 */
using UnityEngine;

public class ChangeZones : MonoBehaviour
{
    void Awake()
    {
        if (Stats.instance.currentZoneNumber == 0)
        {
            SetSpriteTexture(bg, "bg", atlas);
            SetSpriteTexture(bg2, "fg", atlas);

            bg.transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
            bg2.transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
        }
        else if (Stats.instance.currentZoneNumber == 1)
        {
            SetSpriteTexture(bg, "bg2", atlas);
            SetSpriteTexture(bg2, "fg2", atlas);

            bg.transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
            bg2.transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);

            Instantiate(Resources.Load("Clouds"));
        }
        else
        {
            // Any other zone number reuses the zone 0 textures but keeps the scale set in the
            // scene.
            SetSpriteTexture(bg, "bg", atlas);
            SetSpriteTexture(bg2, "fg", atlas);
        }
    }

    void Start()
    {
        if (Stats.instance.currentZone == "surv")
        {
            Instantiate(Resources.Load("Money&Stars2"));
        }
    }

    void SetSpriteTexture(exSprite sprite, string texture, exAtlas atlas)
    {
        // An index of -1 means the name is not in the atlas, and the sprite is left unchanged.
        int index = atlas.GetIndexByName(texture);

		if (index != -1)
		{
			if (sprite != null)
				sprite.SetSprite(atlas, index);
		}
    }

    [SerializeField]
    private exAtlas atlas;
    [SerializeField]
    private exSprite bg;
    [SerializeField]
    private exSprite bg2;
}
