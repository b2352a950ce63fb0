using ChartboostSDK;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ChartboostAd : MonoBehaviour
{
		/// <summary>
		/// Start runs once per component, so each instance requests one ad.
		/// </summary>
		private void Start ()
	{
		Chartboost.showInterstitial (CBLocation.Default);
	}

	
	// Update is called once per frame
	private void Update ()
	{
	
	}
}
