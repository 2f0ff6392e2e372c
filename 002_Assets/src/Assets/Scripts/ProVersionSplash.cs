/*
 * Shows a splash whose scale grows by 0.1 every 0.01 seconds until it reaches 1.5. The close
 * button's onUp destroys the splash object, and the store button's onUp opens a store page in the
 * browser.
 */
using System;
using System.Collections;
using UnityEngine;

public class ProVersionSplash : MonoBehaviour
{
	public ScaleButton closeBtn;

	public ScaleButton appstoreBtn;

	private void Start()
	{
		base.StartCoroutine(this.Show());
		this.closeBtn.onUp += new OnButton(this.CloseBtnOnUp);
		this.appstoreBtn.onUp += new OnButton(this.AppstoreBtnOnUp);
	}

	private void CloseBtnOnUp()
	{
		UnityEngine.Object.Destroy(base.gameObject);
	}

	private void AppstoreBtnOnUp()
	{
		Application.OpenURL("https://itunes.apple.com/ca/app/hungry-mouth-hd/idAPP_STORE_ID?mt=8");
	}

	private IEnumerator Show()
	{
		Vector3 targetScale = new Vector3(1.5f, 1.5f, 1.5f);
		// Vector3 equality compares within a small tolerance, so starting from scale 1, five steps
		// of 0.1 stop at 1.5 despite float drift.
		while (base.gameObject.transform.localScale != targetScale)
		{
			base.gameObject.transform.localScale = base.gameObject.transform.localScale + new Vector3(0.1f, 0.1f, 0.1f);
			yield return new WaitForSeconds(0.01f);
		}
		yield break;
	}
}
