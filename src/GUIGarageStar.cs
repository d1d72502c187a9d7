/*
 * Shows a car's upgrade stars: the star slots appear only for a bought car, and each star lights
 * for every full five points of summed progress.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUIGarageStar : MonoBehaviour 
{
	[SerializeField]
	Image[] images;
	[SerializeField]
	Color normalColor;
	[SerializeField]
	Color allUpgradeColor;
	// Use this for initialization
	void Start () 
	{
		SetStarProgress(ProgressCokies.progressGame.choosenCar);
	}

	public void SetStarProgress(int indexCar)
	{
		var car = ProgressCokies.shop.cars[indexCar];

		if(car.bought)
		{
			for(int i=0;i<images.Length;i++)
				images[i].transform.parent.gameObject.SetActive(true);



			var cumm = car.armorProgress + car.damageProgress + car.fuelProgress + car.speedProgress;
			var val = cumm;
			var numAllUpgrade = 0;
			var all = false;
			// Star i lights when the sum is at least 5(i+1). For example, a sum of 12 lights stars
			// 0 and 1, and star 2 is left with 2 points and stays off.
			for(int i =0;i<images.Length;i++)
			{
				var v = Mathf.Clamp(val,0,5);
				all = v == 5;

				images[i].gameObject.SetActive(all);
				val -= 5;

			}
		}
		else
		{
			for(int i=0;i<images.Length;i++)
				images[i].transform.parent.gameObject.SetActive(false);
		}
	}
}
