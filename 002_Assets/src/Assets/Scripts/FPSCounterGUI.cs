/*
 * Shows an averaged frame rate. Each frame adds timeScale/deltaTime to a sum, and every
 * updateInterval seconds the label gets the sum divided by the frame count with two decimals. The
 * sum and count are then reset.
 */
using UnityEngine;

public class FPSCounterGUI : MonoBehaviour
{
	private float accum;
	private int frames;
	[SerializeField]
	private exSpriteFont label;
	private float timeleft;
	public float updateInterval = 0.5f;

	private void Start()
	{
		this.timeleft = this.updateInterval;
	}

	private void Update()
	{
		this.timeleft -= Time.deltaTime;
		this.accum += Time.timeScale / Time.deltaTime;
		this.frames++;
		if (this.timeleft <= 0.0)
		{
			float fps = this.accum / this.frames;
			this.label.text = string.Format("{0:F2}", fps);
			this.timeleft = this.updateInterval;
			this.accum = 0f;
			this.frames = 0;
		}
	}
}
