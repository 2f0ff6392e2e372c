/*
 * Drives one falling food sprite. Each time it is enabled, it picks a random sprite from fallingF0
 * to fallingF6, a fall speed of 100 to 299 units per second and a spin of -50 to 50 degrees per
 * second. Each frame it then spins and drops the object until it is half a screen below the view,
 * where it is passed to Spawner.Destroy.
 */
using System;
using UnityEngine;

public class FallingFood : MonoBehaviour
{
	[SerializeField]
	private exAtlas _atlas;
	private Camera _camera;
	private float _fallingSpeed;
	private float _rotation;
	[SerializeField]
	private exSprite _sprite;
	private Transform _transform;

	private void OnEnable()
	{
		this._camera = Camera.main;
		this._transform = base.transform;
		this._sprite.SetSprite(this._atlas, this._atlas.GetIndexByName("fallingF" + UnityEngine.Random.Range(0, 7)));
		this._fallingSpeed = UnityEngine.Random.Range(100, 300);
		this._rotation = UnityEngine.Random.Range(-50, 51);
	}

	private void Update()
	{
		this._transform.Rotate(0f, 0f, this._rotation * Time.deltaTime);
		Vector3 position = this._transform.position;
		position.y -= this._fallingSpeed * Time.deltaTime;
		this._transform.position = position;
		// Viewport y 0 is the bottom edge, so -0.5 is half a screen height below it.
		if (this._camera.WorldToViewportPoint(this._transform.position).y < -0.5f)
		{
			Spawner.Destroy(base.gameObject);
		}
	}
}
