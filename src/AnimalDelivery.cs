using UnityEngine;

[System.Serializable]
public class AnimalDelivery : MonoBehaviour 
{
	public CameraTarget camTarget;
	public ParticleSystem particles;

	private Animator animator;

	// Use this for initialization
	void Awake () {
		animator = GetComponent<Animator>();
	}

	void Start () {

	}

	// Update is called once per frame
	void Update () {

	}

	/// <summary>
	/// starts the animation
	/// </summary>
	/// <param name="_instant">blend down? (when loading)</param>
	public void Start(bool _instant) {
		// The instant trigger skips the drive-in when loading.
		animator.SetTrigger (_instant ? "start_instant" : "start");

		// animation calls for non-instant
		if (_instant && particles != null) {
			particles.Play();
		}
	}

	/// <summary>
	/// opens up and drops off animal
	/// </summary>
	public void Open() {
		animator.SetTrigger ("open");
	}

	/// <summary>
	/// arrived at stop
	/// </summary>
	public void OnArrival(AnimationEvent _event) {
		// Animation event fired when the transporter stops.
		ParkManager.OnTransporterArrived();

		if (particles != null) {
			particles.Play();
		}
	}

	/// <summary>
	/// open doors reached
	/// </summary>
	public void OnOpened(AnimationEvent _event) {
		// Animation event fired when the doors are open; particles stop here.
		ParkManager.OnTransporterOpened ();

		if (particles != null) {
			particles.Stop();
		}
	}

	/// <summary>
	/// starts leaving animation
	/// </summary>
	public void Leave() {
		animator.SetTrigger ("leave");
	}

	/// <summary>
	/// left entire screen
	/// </summary>
	public void OnLeft(AnimationEvent _event) {
		// Animation event at the end of the leave clip; the transporter destroys itself.
		Destroy (gameObject);
	}
}
