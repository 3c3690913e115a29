using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PowerFlash : MonoBehaviour
{
	[Tooltip("External light to flicker; you can leave this null if you attach script to a light")]
	public Light light;
	
	[Tooltip("Maximum random light intensity")]
	public float maxIntensity = 1f;
	
	[Tooltip("Minimum random light intensity")]
	public float minIntensity = 0f;
	
	[Tooltip("Minimum random light intensity")]
	public Color minColor;
	
	[Tooltip("Maximum random light intensity")]
	public Color maxColor;

	[Tooltip("Minimum random power flash duration in seconds")]
	public float minDurationTime = 1f;

	[Tooltip("Maximum random power flash duration in seconds")]
	public float maxDurationTime = 1f;

	private float durationTime;

	[Tooltip("How much to smooth out the randomness; lower values = sparks, higher = lantern")]
	[Range(1, 50)]
	public int smoothing = 5;
	
	// Continuous average calculation via FIFO queue
	// Saves us iterating every time we update, we just change by the delta
	Queue<float> smoothQueue = new Queue<float>();
	float lastSum = 0;
	
	/// <summary>
	/// Reset the randomness and start again. You usually don't need to call
	/// this, deactivating/reactivating is usually fine but if you want a strict
	/// restart you can do.
	/// </summary>
	public void Reset()
	{
		smoothQueue.Clear();
		lastSum = 0;
	}
	
	void Start()
	{
		// Capacity is only a hint; Update keeps at most smoothing entries.
		smoothQueue = new Queue<float>(smoothing);
		// External or internal light?
		if (light == null)
		{
			light = GetComponent<Light>();
		}

		durationTime = Random.Range (minDurationTime, maxDurationTime);
		// Each flash lives for a random time between min and max duration, then destroys its own
		// GameObject.
		Destroy (gameObject, durationTime);
	}
	
	void Update()
	{
		if (light == null)
			return;
		
		// pop off an item if too big
		while (smoothQueue.Count >= smoothing)
		{
			lastSum -= smoothQueue.Dequeue();
		}
		
		// Generate random new item, calculate new average
		float newVal = Random.Range(minIntensity, maxIntensity);
		smoothQueue.Enqueue(newVal);
		lastSum += newVal;
		
		// Calculate new smoothed average
		light.intensity = lastSum / (float)smoothQueue.Count;

		// Only the red span sets the offset, and the same offset goes to all three channels, so
		// green and blue of maxColor are not used.
		float randomness = Random.Range(0, maxColor.r - minColor.r);
		light.color = new Color (minColor.r + randomness, minColor.g + randomness, minColor.b + randomness);
	}
}
