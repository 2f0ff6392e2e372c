/*
 * Serializable achievement record that saves its counter and claimed flag to PlayerPrefs and
 * raises GotAchivment the first time the counter reaches currentCountToGet.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Achivment
{
		public event Action<Achivment> GotAchivment
		{
				add { GotAchivmentInvoke += value; }
				remove { GotAchivmentInvoke -= value; }
		}

		[SerializeField]
		public string text = string.Empty;
		[SerializeField]
		public string id = string.Empty;
		[SerializeField]
		public int currentCountToGet;
		[SerializeField]
		public int achievmentPrice;
		[SerializeField]
		private bool withDifferentItems;
		[SerializeField]
		private bool isGet;

		[SerializeField]
		private bool isSold;

		public string name;
		private int currentCounter;
		public int currentLevel;
		[SerializeField]
		private List<string> differentItemsList;
		private Action<Achivment> GotAchivmentInvoke;

		public int index;

		public bool IsGet
		{
				get { return isGet; }
		}

		public bool IsSold
		{
				get { return isSold; }
				set
				{
						isSold = value;
						// Stored as 1 or 0 under name + "isSold", the key that Achievment_menu
						// reads back.
						PlayerPrefs.SetInt(name + "isSold", value == true ? 1 : 0);
						PlayerPrefs.Save();
				}
		}

		public int CurrentCounter
		{
				get { return currentCounter; }
				set
				{
						currentCounter = value;
						PlayerPrefs.SetInt(name, value);
						PlayerPrefs.Save();
						Debug.Log("Unlock" + id + "value :" + value);
						// isGet latches once, so later increments don't raise the event again, and
						// the event fires only when the loaded scene is named "test".
						if (value >= currentCountToGet && !isGet)
						{
								isGet = true;
								if (Application.loadedLevelName == "test")
								{
										GotAchivmentInvoke(this);
										Debug.Log(name + ", " + id);
				}
						}
				}
		}

		public void Test()
		{
				GotAchivmentInvoke = null;
		}

		public void CurrentCounterWithDiffItes(string name)
		{
				// Each listed name counts once and is then removed, so with the list {a, b} the
				// calls a, a, b add 2.
				if (differentItemsList.Contains(name))
				{
						CurrentCounter++;
						differentItemsList.Remove(name);
				}
		}
}
