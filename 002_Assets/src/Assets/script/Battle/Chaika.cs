/*
 * Makes a sprite drift between random points near a fixed spot and, on attack, swoop at
 * Cheburek.Instance. Update starts Move whenever none is running. StartAttack swaps Move for
 * Attack, which either latches onto the hero's body until it is released or flies off after a
 * miss. Attack then resets the shared flags so that drifting resumes.
 */
using UnityEngine;
using System.Collections;

public class Chaika : MonoBehaviour {

	[SerializeField] Vector2 start;
	[SerializeField] Game _game;

	private bool isMove = false;
	private Transform _transform;
	private exSpriteAnimation spriteAnim;
	private bool Active = true;

	void Awake()
	{
		_transform = transform;
		spriteAnim = GetComponent<exSpriteAnimation>();
	}

	void OnEnable()
	{
		spriteAnim.Play("chaika");
		Active = true;
		// This is the anchor for drifting; Screen.height / 4 uses integer division, so a
		// 1080-pixel screen gives y = 270.
		start = new Vector2(0f, Screen.height / 4);
		isMove = false;
		Game._isHand = false;
	}

	void Update()
	{
		// Move sets isMove before its first yield, so it flips in this same frame and only one
		// drift runs at a time; targets lie within 150 units of start.
		if(!isMove)
		{
			Vector2 v = Random.insideUnitCircle;
			StartCoroutine("Move", new object[2]{transform.position, v * 150f + start});
		}

		if(Input.GetKeyUp(KeyCode.Z))
		{
			StartAttack();
		}
	}

	private IEnumerator Move(object[] args)
	{
		Vector2 startPos = (Vector2)(Vector3)args[0];
		Vector2 endPos = (Vector2)args[1];

		float speed = Random.Range(0.2f, 0.5f);

		// The first trip after enabling or after an attack is slow; because t grows by deltaTime *
		// speed, a trip lasts 1 / speed seconds, about 12.5–20 s here versus 2–5 s otherwise.
		if(Active)
		{
			Active = false;
			speed = Random.Range(0.05f, 0.08f);
		}

		isMove = true;

		float t = 0f;
		while(t != 1f)
		{
			_transform.position = Vector2.Lerp(startPos, endPos, t);
			t += Time.deltaTime * speed;
			t = Mathf.Clamp01(t);
			yield return null;
		}
		isMove = false;
	}

	public void StartAttack()
	{
		// Stopping Move does not clear isMove, so while it stays true Update won't restart
		// drifting until Attack resets it.
		StopCoroutine("Move");
		StartCoroutine("Attack");
	}

	private IEnumerator Attack()
	{
		Game._isHand = true;

		spriteAnim.Play("chaika_big");
		Vector3 startPos = transform.position;
		Vector3 endPos = Cheburek.Instance.transform.position;
		endPos.y += 40f;

		Vector3 startScale = new Vector3(0.25f, 0.25f, 1f);
		Vector3 endScale = Vector3.one;

		float t = 0f;
		float speed = Random.Range(1f, 1.2f);

		float currentTime = 0f;

		while(t != 1f)
		{
			_transform.position = Vector2.Lerp(startPos, endPos, t);
			_transform.localScale = Vector3.Lerp(startScale, endScale, t);
			t += Time.deltaTime * speed;
			t = Mathf.Clamp01(t);
			yield return null;
		}
		_transform.localScale = endScale;

		if(Mathf.Abs(transform.position.x - Cheburek.Instance.transform.position.x) < 100f)
		{
		Vector3 cp = Cheburek.Instance.transform.position;
		cp.y += 160f;
		cp.x += 4f;
		cp.z -= 22f;
		transform.position = cp;
		transform.parent = Cheburek.Instance.GetBody().transform;

		spriteAnim.Play("chika_on_hero");
		Game.isHandHolding = true;

		
		StartCoroutine("Hand_Damage");
		
		Cheburek.Instance.enabled = false;
		
		int nTaps = 0;
		
		// With the hat named "ship" equipped at a level above 0, the hold ends after 0.1 s;
		// otherwise the player must click three times, each click nudging the sprite down 10 units
		// for 0.2 s and calling BiteNow.
		if(Stats.instance.hats.Find(c2 => c2.name == "ship").Equipped && Stats.instance.hats.Find(c2 => c2.name == "ship").level > 0)
		{
			yield return new WaitForSeconds(0.1f);
		}
		else
		{
			while(nTaps < 3)
			{
				if(Input.GetMouseButtonDown(0))
				{
					_transform.Translate(0, -10, 0);
					Cheburek.Instance.BiteNow();
					yield return new WaitForSeconds(0.2f);
					_transform.Translate(0, 10, 0);
					
					nTaps++;
				}
				yield return null;
			}
		}
		transform.parent = null;
		// Hand_Damage loops forever, so it has to be stopped here; stopping it by name works
		// because it was started by name.
		StopCoroutine("Hand_Damage");
		
		Cheburek.Instance.enabled = true;
		
		Game.isHandHolding = false;
		
		spriteAnim.Play("chaika_big");
		
		t = 0f;
		currentTime = 0f;
		
		Vector3 pos = Vector3.one;
		float yTo = 900f;
		float xTo = Random.Range(-300f, 300f);
		float xFrom = transform.position.x;
		float yFrom = -85f;
		float duration = 1f;
		
		while(t <= 1f)
		{
			pos = _transform.position;
			pos.y = Mathf.Lerp(yFrom, yTo, t);
			pos.x = Mathf.Lerp(xFrom, xTo, t);
			_transform.position = pos;
			
			currentTime += Time.deltaTime;
			t = currentTime / duration;
			yield return null;
		}
		}
		else
		{
			t = 0f;
		
			currentTime = 0f;
			
			Vector3 pos = Vector3.one;
			float yTo = 900f;
			float xTo = Random.Range(-300f, 300f);
			float xFrom = transform.position.x;
			float yFrom = -85f;
			float duration = 1f;
			
			while(t <= 1f)
			{
				pos = transform.position;
				pos.y = Mathf.Lerp(yFrom, yTo, t);
				pos.x = Mathf.Lerp(xFrom, xTo, t);
				transform.position = pos;
				
				currentTime += Time.deltaTime;
				t = currentTime / duration;
				yield return null;
			}
		}
		
		spriteAnim.Play("chaika");
		Active = true;
		isMove = false;
		Game._isHand = false;
	}

	IEnumerator Hand_Damage()
	{
		yield return new WaitForSeconds(0.9f);
		Vector3 pos = Vector3.one;

		while(true)
		{
			// Every 0.9 s while latched, this passes Game.MAX_SCORE * -0.075 to SetScore (for
			// example -75 when MAX_SCORE is 1000) and re-pins the sprite 36 units above the body's
			// height.
			_game.SetScore(_game.score, -Game.MAX_SCORE * 0.075f);

			pos = transform.localPosition;
			pos.y = 36 + Cheburek.Instance.GetBody().height;
			transform.localPosition = pos;
			yield return new WaitForSeconds(0.9f);
		}
	}

	public void SetGame(Game game)
	{
		_game = game;
	}

}
