/*
 * Switches this light's shadows between None and Hard to follow GameManager.opt_shadows, checked
 * every half second for as long as the coroutine runs.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class shadowController : MonoBehaviour
{
	public void Start()
	{
		this.StartCoroutine(this.checkShadows());
	}

	public IEnumerator checkShadows()
	{
		while (true)
		{
			yield return new WaitForSeconds(0.5f);
			// Only None and Hard are toggled; any other shadow mode is left as it is.
			if (GameManager.opt_shadows && this.light.shadows == LightShadows.None)
				this.light.shadows = LightShadows.Hard;
			else if (!GameManager.opt_shadows && this.light.shadows == LightShadows.Hard)
				this.light.shadows = LightShadows.None;
		}
	}
}
