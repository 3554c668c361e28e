/*
 * Deactivates its GameObject once, AutoHideAfterSeconds seconds after Start.
 */
using System.Collections;
using UnityEngine;

public class AutoHide : MonoBehaviour 
{
	public float AutoHideAfterSeconds = 0;
	
	void Start()
	{
		StartCoroutine(_Hide());
	}
	
	IEnumerator _Hide()
	{
		yield return new WaitForSeconds(AutoHideAfterSeconds);
		gameObject.SetActive(false);
	}
}
