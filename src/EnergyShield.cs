/*
 * Spins a shield mesh every frame. When started, it sets full opacity and a 40-unit light, holds
 * them for the given time, then fades both over about 30 steps, deactivates the object and invokes
 * the callback. The fade runs only if the object is already active.
 */
using UnityEngine;
using System.Collections;
using System;

public class EnergyShield : MonoBehaviour {

	public MeshRenderer mesh;
	public Light light;

	// Update is called once per frame
	void Update () {
		this.transform.Rotate (new Vector3 (0, -2, -2));
	}

	public void StartShield(float second , System.Action callback)
	{
		light.range = 40;
		mesh.material.color = new Color (mesh.material.color.r, mesh.material.color.g, mesh.material.color.b, 1f);

		if(this.gameObject.activeSelf)
			StartCoroutine (_Shield (second, callback));
	}

	IEnumerator _Shield(float time, System.Action callback)
	{
		yield return new WaitForSeconds (time);

		// The steps come from the starting values, so alpha 1 drops by 1/30 per step and the light
		// range by 40/30.
		float stepMat = mesh.material.color.a / 30f; // 30 step
		float stepLight = light.range / 30f; // 30 step

		while(true)
		{
			float alpha = mesh.material.color.a;

			alpha -= stepMat;
			if(alpha < 0)
			{
				alpha = 0;
			}
			mesh.material.color = new Color (mesh.material.color.r, mesh.material.color.g, mesh.material.color.b, alpha);

			light.range -= stepLight;

			// The clamp above makes alpha exactly 0, which ends the loop even when float rounding
			// leaves a tiny remainder after 30 subtractions.
			if(alpha == 0)
			{
				break;
			}
			// WaitForSeconds(0.001f) resumes no sooner than the next frame, so the fade takes
			// about 30 frames.
			yield return new WaitForSeconds (0.001f);
		}
		this.gameObject.SetActive (false);

		callback.Invoke ();
	}



}
