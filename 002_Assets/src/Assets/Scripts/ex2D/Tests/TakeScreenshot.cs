/*
 * Pressing F9 saves a screenshot as the first screenshotN.png that does not yet exist, counting up
 * from screenshotCount.
 */
using UnityEngine;
using System.IO;

public class TakeScreenshot : MonoBehaviour {
	
	[SerializeField] int screenshotCount;
	string filename;
	
	void Update()
	{
		if (Input.GetKeyDown("f9"))
		{
			do
			{
				screenshotCount++;
				filename = "screenshot" + screenshotCount + ".png";
			} while (File.Exists(filename));
			
			Application.CaptureScreenshot(filename);
		}
	}
}
