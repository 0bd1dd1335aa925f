/*
 * Drives a snow particle system from device shaking. Changes in acceleration between fixed steps
 * raise the emission rate, and the rate decays when shaking stops. At startup a separate start
 * rate keeps snow falling for a while and then fades. The object attaches itself to the camera,
 * and only one instance is kept.
 */
using UnityEngine;

public class Snowglobe : MonoBehaviour
{
	private ParticleSystem pSystem;
	
	public float minShakeDiff = 0.6f;
	public float maxShakeDiff = 0.6f;
	public float minShakeTime = 0.5f;
	public float minEmissionRate;
	public float maxEmissionRate;
	
	
	public float startEmissionRateStart = 20;
	public float startEmissionDuration = 5;
	public float startEmissionFade = 10;
	
	private Vector3 accOld;
	private Vector3 acc;
	private float shakeTime;
	private float shakeDiff;
	
	private Vector3 camOffset;
	private float emissionRate;
	private float startEmissionCounter;
	private float startEmissionRate;
	
	static private bool instanceActive = false;
	
	// Use this for initialization
	void Awake ()
	{
		pSystem = (ParticleSystem)gameObject.GetComponent(typeof(ParticleSystem));
		
		pSystem.enableEmission = false;
		
		acc = Input.acceleration;
		
		emissionRate = 0;
		startEmissionCounter = startEmissionDuration + startEmissionFade;
		
		// A second instance destroys its own object, which takes effect after the current frame.
		if(instanceActive)
		{
			Destroy(gameObject);
		}
		
		instanceActive = true;
	}
	
	// Update is called once per frame
	void FixedUpdate ()
	{
		// Attaches once: it keeps the offset from Camera_Sleep and reapplies it as the local
		// position under the camera, so the globe moves with it.
		if(transform.parent == null && CamControl.instance != null)
		{
			GameObject camPos = GameObject.Find("Camera_Sleep");
			
			if(camPos != null)
			{
				camOffset = transform.position - camPos.transform.position;
				transform.parent = CamControl.instance.transform;
				transform.position = Vector3.zero;
				transform.localPosition = camOffset;
			}
		}
		
		if(Input.GetKey(KeyCode.Space))	//simulate shake
			shakeDiff = maxShakeDiff;
		else
		{
			acc = Input.acceleration;
		
		// The largest per-axis change over one fixed step, divided by fixedDeltaTime, gives the
		// rate of change per second.
		float max = Mathf.Max(
			Mathf.Max(
				Mathf.Abs(acc.x - accOld.x),
				Mathf.Abs(acc.y - accOld.y)),
			Mathf.Abs(acc.z - accOld.z));
		
		shakeDiff = max / Time.fixedDeltaTime;
		accOld = acc;
		}
		
		//snowglobe effects
		float oldEmissionRate = emissionRate;
		
		//reduce start emission
		if(startEmissionCounter > 0)
		{
			startEmissionCounter -= Time.fixedDeltaTime;
			
			// Full rate for startEmissionDuration seconds, then a linear fade over
			// startEmissionFade. With the defaults the rate is 20 for 5 s, and at counter 5 it is
			// 10.
			if(startEmissionCounter > startEmissionFade)
			{
				startEmissionRate = startEmissionRateStart;
			}
			else
			{
				startEmissionRate = (startEmissionCounter / startEmissionFade) * startEmissionRateStart;
			}
		}
		else
		{
			startEmissionRate = 0;
		}
		
		//emitt from shaking
		if(shakeDiff >= minShakeDiff)
		{
			// Emission rises in proportion to how far the shake exceeds minShakeDiff; with equal
			// min and max shake (the defaults) any such shake counts as a full one.
			emissionRate = Mathf.Clamp(emissionRate + (maxEmissionRate - minEmissionRate) * (maxShakeDiff > minShakeDiff ? (shakeDiff - minShakeDiff) / (maxShakeDiff - minShakeDiff) : 1) * Time.fixedDeltaTime, minEmissionRate, maxEmissionRate);
			pSystem.emissionRate = emissionRate;
		}
		else
		{
			// Without shaking, the rate drops by a third of the maximum per second, so it falls
			// from the maximum to zero in about 3 s.
			emissionRate -= maxEmissionRate * 0.33f * Time.fixedDeltaTime;
		}
		
		// The start rate acts as a floor for the shaking rate.
		emissionRate = Mathf.Max(startEmissionRate, emissionRate);
		
		if(emissionRate > 0)
		{
			pSystem.emissionRate = emissionRate;
			
			// Logged on each change from no emission to emission, including the first step of the
			// start emission.
			if(oldEmissionRate <= 0)
			{
				FlurryHandler.LogEvent("SnowGlobe");
			}
		}
		
		
		pSystem.enableEmission = emissionRate > 0;
	}
}
