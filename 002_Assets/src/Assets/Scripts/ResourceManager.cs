/*
 * Keeps itself as the static instance and spawns the food-annihilation effect prefab at a position
 * through Spawner, which reuses a pooled copy when a cache holds that prefab.
 */
using UnityEngine;

public class ResourceManager : MonoBehaviour
{
    public static ResourceManager instance;

    [SerializeField]
    private GameObject _effectFoodAnnihilationPrefab;

    private void Awake()
    {
        instance = this;
    }

    public void SpawnEffectFoodAnnihilation(Vector3 pos)
    {
        Spawner.Spawn(_effectFoodAnnihilationPrefab, pos, Quaternion.identity);
    }
}
