/*
 * Shows one achievement row keyed by _id, taking its description, display name and claim state
 * from Stats.instance.achivments. Start wraps the text, applies the earned look through IsGot and
 * restores the reward state from PlayerPrefs. Releasing the reward button runs ButtonOnUp, which
 * marks the record claimed and pays out once. Clicking the row fades its large background in or
 * out with a real-time coroutine, and the static isBlock, canOpen and achActive flags are shared
 * by every row.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using System.Collections.Generic;

public class Achievment_menu : MonoBehaviour
{

		
		public static bool achActive = false;
		public static bool canOpen = true;
		[SerializeField]
		private string achName;

		[SerializeField]private exAtlas atlas;
		[SerializeField]private exSprite star;
		[SerializeField]private exSprite bg;

		[SerializeField]private exSprite bg_big;
		[SerializeField]private exSprite progress;
		[SerializeField]private exSpriteFont lblProgress;
		[SerializeField]private exSpriteFont lblAchievment;
		[SerializeField]private GameObject fortext;
		[SerializeField]private exSprite candyBg;
		[SerializeField]private exSprite candy;
		[SerializeField]private exSpriteFont reverd;
		[SerializeField]private exSpriteFont text;
		[SerializeField]private string _id;

		/// <summary>
		/// Raised with the new open state and the sender when IsOpen changes and at the start of
		/// each fade, so a listener must be attached before either happens.
		/// </summary>
		public event Action<bool,Achievment_menu> onState;
		//get/set
		#region getSet
		#region Progress
		public exSprite Progress
		{
				get{return progress;}
				set{progress = value;}
		}
		#endregion
		#region lblProgress
		public string LblProgress
		{
				get{return lblProgress.text;}
				set
				{
						// An empty string destroys the progress sprite's GameObject rather than
						// hiding it.
						if (value == string.Empty)
						{	
								Destroy(progress.gameObject);
						}
						lblProgress.text = value;	
				}
		}
				#endregion
		#region isOpen
		private bool isOpen;
		public bool IsOpen 
		{
				get{return isOpen;}
				set
				{
				if (isOpen != value)
				{onState(value,this);}
				isOpen = value;
				if (value)
				{
				Color color = bg_big.color;
				color.a = 1f;
				bg_big.color = color;
				} else
				{
				Color color = bg_big.color;
				color.a = 0f;
				bg_big.color = color;
				}
				
				}
		}
				#endregion
				//spriteFont
				#region lblAchievment
		public string LblAchievment
				{
						get{return achName;}
						set {
								_id = value;
								achName = value;
		                var index =
		                    Stats.instance.achivments.Find(c => c.name == _id).index;
		                achName = Stats.instance.achivmentsRus [index];
		
						// The label shows the achivmentsRus entry at the named achievement's
						// index; names over 25 characters break at the last space at or before
						// index 25, so a space at index 20 gives characters 0–19, a newline, then
						// the rest from index 21.
						if (achName.Length > 25) {
								int end = 25;
								while (end >= 0 && achName [end] != ' ') {
					
										end--;
								}
								lblAchievment.text = achName.Substring (0, end) + Environment.NewLine + achName.Substring (end + 1);
						} else {
								lblAchievment.text = achName;
						}
				}
				}
				#endregion
		#region isSold
		/// <summary>
		/// This has three states: true shows the claimed check and disables the button, false shows
		/// an active candy and enables it, and null shows an inactive reward with the button off.
		/// </summary>
		private bool? isSold;
		public bool? IsSold 
		{ 
				get{return isSold;}
				set 
				{
						isSold = value;
						var button = candyBg.GetComponent<SpriteButton>();
		
						if (value == true){
								SetSpriteTexture(candyBg, "candy-score");
								reverd.text = "Reward OK";
								SetSpriteTexture(candy, "check");
								if(button!=null)
								{
									button.isActive = false;
									button.enabled = false;
								}
								
					} else if (value == false)
					{			SetSpriteTexture(candyBg, "Candy-score-active");
							reverd.text = "Get reward";
							SetSpriteTexture(candy, "candy");
							button.enabled = true;
					} else {
							button.enabled = false;
							button.isActive = false;
							reverd.text = "Reward";
							SetSpriteTexture(candyBg, "candy-score");
							SetSpriteTexture(candy, "candy");	
					}
		
				}
		
				
				}
				#endregion	
		#region isGot
		private bool isGot;
		public bool IsGot
		{ get{return isGot;}
				set
				{
				isGot = value;
		
				// Earned rows get light textures and an open star and become claimable (IsSold =
				// false), while unearned rows go dark and unclaimable (null).
				if (value)
				{
						lblProgress.botColor = Color.white;
						lblProgress.topColor = Color.white;
						lblAchievment.botColor = Color.white;
						lblAchievment.topColor = Color.white;
						progress.color = Color.white;
							SetSpriteTexture(bg, "full-closed-light");
						SetSpriteTexture(bg_big, "full-open-light");
						SetSpriteTexture(star, "open-star");
					IsSold = false;
				}
				else
					{
						reverd.text = "Revard";
						lblProgress.botColor = Color.white;
						lblProgress.topColor = Color.white;
						lblAchievment.botColor = Color.white;
						lblAchievment.topColor = Color.white;
						progress.color = Color.white;
						SetSpriteTexture(bg, "full-closed-dark");
						SetSpriteTexture(bg_big, "full-open-dark");
						SetSpriteTexture(star, "closed-star");		
						IsSold = null;
				}
				}
		}
		#endregion
				#endregion	   

		private void Start()
		{
			achActive = true;
			var t = Stats.instance.achivments.Find(c => c.name == _id).text;

				if (t.Length > 20)
				{
						int end = 20;
						while (end >= 0 && t[end] != ' ')
						{
								end--;
						}
						text.GetComponent<exSpriteFont>().text = t.Substring(0, end) + Environment.NewLine + t.Substring(end + 1);
				}
				else
				{
				text.GetComponent<exSpriteFont>().text = t;
				}
				fortext.SetActiveRecursively(false);
				// Re-runs the setter so the sprites match the current flag before the saved reward
				// state is applied.
				IsGot = isGot;
				if (IsGot)
				{
						// The saved value under _id + "isSold" maps 0 to false, 1 to true and 2 to
						// null; Achivment.IsSold writes 1 or 0 under name + "isSold".
						if (PlayerPrefs.GetInt(_id + "isSold", 0) == 0)
				{
				IsSold = false;;
				} else{
						if (PlayerPrefs.GetInt(_id + "isSold", 0) == 1)
						{
								IsSold = true;	
						}else
						{
								if (PlayerPrefs.GetInt(_id + "isSold", 0) == 2)
								{
										IsSold = null;
								}
						}
					
				
				}
		}
				SpriteButton sb = candyBg.GetComponent<SpriteButton>();
				sb.onUp += ButtonOnUp;

				// When the record is sold and the row is earned, the record overrides the saved
				// value and the button is unhooked so it can't pay twice.
				if (Stats.instance.achivments.Find(c => c.name == _id).IsSold && IsGot)
				{
							sb.enabled = false;
							sb.onUp -= ButtonOnUp;	

						SetSpriteTexture(candyBg, "candy-score");
					reverd.text = "Reward OK";
					SetSpriteTexture(candy, "check");
						isSold = true;
				}
		Debug.Log("achiv start");
		}

		private void ButtonOnUp()
		{
		SpriteButton sprBtn = candyBg.GetComponent<SpriteButton>();
				sprBtn.enabled = false;
				sprBtn.onUp -= ButtonOnUp;
		
				SetSpriteTexture(candyBg, "candy-score");
		reverd.text = "Reward OK";
		SetSpriteTexture(candy, "check");
				isSold = true;
		
				// The row switches to the claimed look first; the payout is skipped only when the
				// record is both sold and earned.
				if (Stats.instance.achivments.Find(c => c.name == _id).IsSold)
		{
						if (IsGot)
						{
				return;	
						}
				}

				Stats.instance.achivments.Find(c => c.name == _id).IsSold = true;
				// price.text must hold an integer, because Convert.ToInt32 throws on other text,
				// and by then the record is already marked sold.
				Stats.instance.SetMoney(Convert.ToInt32(price.text));
				Destroy(sprBtn);
		}

		void SetSpriteTexture(exSprite sprite, string texture)
		{
				var index = atlas.GetIndexByName(texture);
				// Unknown texture names (index -1) and null sprites are ignored.
				if (index != -1)
				{
						if (sprite != null)
						{
								sprite.SetSprite(atlas, index);
						}
				}
		}


		public void HideProgress()
		{
		lblProgress.gameObject.active = false;
		progress.gameObject.active = false;
		}
		
		[SerializeField] public exSpriteFont price;
		void OnDisable()
		{
			achActive = false;
		}
		
		private IEnumerator Open(bool open)
		{
				// isBlock makes every row ignore clicks until this fade ends, and the timing uses
				// realtimeSinceStartup, so the 0.2 s fade still runs when Time.timeScale is 0.
				isBlock = true;
				onState(open,this);
		const float duration = 0.2f;
		float t = 0f;
		var elapsedTime = 0f;
		var lastTime = Time.realtimeSinceStartup;
		float from;
		float to;
		if (open)
		{
				from = 0f;
				to = 1f;
		}
		else
		{
				from = 1f;
				to = 0f;
		}
		// Closing hides the detail object before the fade and opening shows it only after the
		// fade, so the text appears only over an opaque background.
		if (!open)
		{
				fortext.SetActiveRecursively(open);
		}
		while (t <= 1f)
		{
		Color color = bg_big.color;
		color.a = Mathf.Lerp(from, to, t);
		bg_big.color = color;
		elapsedTime += Time.realtimeSinceStartup - lastTime;
		t = elapsedTime / duration;
		lastTime = Time.realtimeSinceStartup;
		yield return null;
		}
		Color color2 = bg_big.color;
		color2.a = to;
		bg_big.color = color2;
		if (open)
		{
				fortext.SetActiveRecursively(open);
		}
		isOpen = open;
		isBlock = false;
		}

		void OnEnable()
		{
						achActive = true;
				fortext.SetActiveRecursively(isOpen);
				if (Stats.instance.achivments.Find(c => c.name == _id)==null)
				{return;}
				if (Stats.instance.achivments.Find(c => c.name == _id).IsGet == true)
			{
			IsSold = Stats.instance.achivments.Find(c => c.name == _id).IsSold;
			}
			Debug.Log("achiv name :" + achName);
		}
		public static bool isBlock;
		void OnMouseUp()
		{
				// Clicks are ignored while any row is fading, when opening is disabled for all
				// rows, or while Scroll.isBlocking is set.
				if (isBlock || !canOpen||Scroll.isBlocking)
				{return;}
		IEnumerator enumerator;
		if (!isOpen)
		{
			enumerator = Open(true);
		}
		else
		{
				enumerator = Open(false);
		}
		StartCoroutine(enumerator);
		}
}
