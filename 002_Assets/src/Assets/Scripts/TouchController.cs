/*
 * Lets the first touch drag Food objects. A raycast on touch begin, or on move when nothing is
 * held, picks a Food and pauses its movement. The object then follows the touch in world space,
 * keeping its own z. Release or cancel resumes its movement and drops it.
 */
using UnityEngine;

public class TouchController : MonoBehaviour
{
	[SerializeField] private Camera _camera;
	
	private Food _target;
	
	private void Raycast(Touch touch)
	{
		RaycastHit hit;
		if(Physics.Raycast(_camera.ScreenPointToRay(touch.position), out hit)){
			_target = hit.collider.GetComponent<Food>();
			if(_target != null)
				_target.PauseMove(true);
		}
	}
	
	void Update ()
	{
		if(Input.touchCount == 0) return;
		
		Touch touch = Input.GetTouch(0);
		
		switch(touch.phase){
			case TouchPhase.Began: Raycast(touch); break;
			case TouchPhase.Moved:
			case TouchPhase.Stationary:
				if(touch.phase == TouchPhase.Moved && _target == null){ Raycast(touch); }
				if(_target != null){
					Vector3 position = _camera.ScreenToWorldPoint(touch.position);
					position.z = _target.transform.position.z;
					_target.transform.position = position;
				}
				break;
			case TouchPhase.Ended:
			case TouchPhase.Canceled:
				if(_target != null){
					_target.PauseMove(false);
					_target = null;
				}
				break;
			
			default: break;
		}
		
	}
}
