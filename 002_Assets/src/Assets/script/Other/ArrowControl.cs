/*
 * Connects two on-screen arrow buttons to Cheburek.Instance movement, setting a direction of ±0.3
 * while one is held and exposing the held state in the static buttonPushed.
 */
using UnityEngine;

public class ArrowControl : MonoBehaviour {

	[SerializeField]Cheburek			_cheburek;
	[SerializeField]ScaleButton			_leftArrow;
	[SerializeField]ScaleButton			_rightArrow;
	
	public static bool buttonPushed = false;

	void Start()
	{
		_leftArrow.controlButton = true;
		_rightArrow.controlButton = true;
		
		_leftArrow.onDown	+= _leftArrow_onDown;
		_leftArrow.on		+= _leftArrow_on;
		_leftArrow.onUp		+= _leftArrow_onUp;
		
		_rightArrow.onDown	+= _rightArrow_onDown;
		_rightArrow.on		+= _rightArrow_on;
		// Both arrows share the left release handler, which stops and resets movement for either
		// direction.
		_rightArrow.onUp	+= _leftArrow_onUp;
	}

	void _rightArrow_on ()
	{
		Cheburek.Instance.StartMove();
	}

	void _leftArrow_on ()
	{
		Cheburek.Instance.StartMove();
	}

	void _rightArrow_onDown ()
	{
		// Deactivating the opposite arrow keeps both directions from being pressed at once until
		// release.
		_leftArrow.isActive = false;
		Cheburek.Instance.Move = 0.3f;
		Cheburek.Instance.StartMove();
		
		buttonPushed = true;
	}

	void _leftArrow_onDown ()
	{
		_rightArrow.isActive = false;
		Cheburek.Instance.Move = -0.3f;
		Cheburek.Instance.StartMove();
		
		buttonPushed = true;
	}

	void _leftArrow_onUp ()
	{
		Cheburek.Instance.StopMove();
		Cheburek.Instance.Move = 0;
		_leftArrow.isActive = true;
		_rightArrow.isActive = true;
		
		buttonPushed = false;
	}

	void OnDestroy()
	{
		// Unhooks the handlers so the buttons stop calling into this destroyed object.
		_leftArrow.onDown	-= _leftArrow_onDown;
		_leftArrow.on		-= _leftArrow_on;
		_leftArrow.onUp		-= _leftArrow_onUp;
		
		_rightArrow.onDown	-= _rightArrow_onDown;
		_rightArrow.on		-= _rightArrow_on;
		_rightArrow.onUp	-= _leftArrow_onUp;
	}
}
