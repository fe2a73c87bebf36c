using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;

/// <summary>Small helpers shared by many scripts: clamping, shuffling, line of sight, fades and delays.</summary>
public static class StaticMethods
{
	// the fixed time step that the forces were tuned at
	const float k_tunedFixedDeltaTime = 0.02f;

	/// <summary>Scales forces applied in FixedUpdate so that they act as they did at the tuned fixed rate.</summary>
	public static float getFixedRateModifier()
	{
		return k_tunedFixedDeltaTime / Time.fixedDeltaTime;
	}

	public static float LimitToRange(float value, float min, float max)
	{
		return Mathf.Clamp(value, min, max);
	}

	/// <summary>Fisher-Yates shuffle in place.</summary>
	public static void Shuffle<T>(List<T> list)
	{
		for (int i = list.Count - 1; i > 0; i--)
		{
			int j = Random.Range(0, i + 1);
			T temp = list[i];
			list[i] = list[j];
			list[j] = temp;
		}
	}

	/// <summary>
	/// True when nothing on the mask lies between the two transforms. Transforms stand at the feet, so
	/// both ends are raised to chest height unless fromExactPosition says the origin is already a
	/// head or muzzle.
	/// </summary>
	public static bool calculateVisibilityFromTransformToAnother(Transform from, Transform to, LayerMask mask, bool fromExactPosition = false)
	{
		Vector3 raise = new Vector3(0f, 1f, 0f);
		Vector3 start = fromExactPosition ? from.position : from.position + raise;
		Vector3 ray = to.position + raise - start;
		RaycastHit hit;
		return !Physics.Raycast(start, ray, out hit, ray.magnitude, mask);
	}

	/// <summary>Whether the point lies inside the collider's volume.</summary>
	public static bool IsInsideConvex(Collider collider, Vector3 point)
	{
		return collider.bounds.Contains(point);
	}

	public static IEnumerator delayBeforeAction(float seconds, UnityAction action)
	{
		yield return new WaitForSeconds(seconds);
		action();
	}

	/// <summary>Runs the action once no autosave is in progress.</summary>
	public static IEnumerator checkAutoSaveProgressBeforeContinuing(UnityAction action)
	{
		while (GameSaveManager.Instance.CheckAutoSaveProgress() == GameSaveManager.EAutoSaveStatus.Saving)
		{
			yield return null;
		}
		action();
	}

	/// <summary>Fades the source's volume to the target over time, then runs post (may be null).</summary>
	public static IEnumerator VolumeFade(AudioSource source, float targetVolume, float time, UnityAction post)
	{
		float startVolume = source.volume;
		for (float t = 0f; t < time; t += Time.deltaTime)
		{
			source.volume = Mathf.Lerp(startVolume, targetVolume, t / time);
			yield return null;
		}
		source.volume = targetVolume;
		if (post != null)
		{
			post();
		}
	}

	/// <summary>Moves an exposed mixer parameter to the value over real time (menus run while paused), then runs post.</summary>
	public static IEnumerator lerpMixerVariableToValue(AudioMixer mixer, string variable, float targetValue, float time, UnityAction post)
	{
		float startValue;
		mixer.GetFloat(variable, out startValue);
		for (float t = 0f; t < time; t += Time.unscaledDeltaTime)
		{
			mixer.SetFloat(variable, Mathf.Lerp(startValue, targetValue, t / time));
			yield return null;
		}
		mixer.SetFloat(variable, targetValue);
		if (post != null)
		{
			post();
		}
	}
}
