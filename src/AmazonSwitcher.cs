/*
 * Keeps the object active only on builds that match isAmazon: the Amazon market if it is set, or
 * any other market or no AdsManager if it is clear.
 */
using UnityEngine;

public class AmazonSwitcher : MonoBehaviour
{
	public bool isAmazon;
	
	void Start () 
	{
		if(AdsManager.Instance)
		{
			if(AdsManager.Instance.market == Market.Amazon)
			{
				gameObject.SetActive(isAmazon);
			}
			else
			{
				gameObject.SetActive(!isAmazon);
			}
		}
		else
		{
			gameObject.SetActive(!isAmazon);
		}
	}
	
	void Update () 
	{
	
	}
}
