using UnityEngine;

public class AnimationEvents : MonoBehaviour 
{
	private Animator animator;
	
	void Awake () {
		// find animator
		if(animator == null)
			animator = (Animator)GetComponent(typeof(Animator));
	}

	/// <summary>
	/// event function for animation sound triggers
	/// </summary>
	/// <param name='_event'>animation event info</param>
	public void OnPlaySound(AnimationEvent _event) {
		// Both sound events take the clip from the event's object parameter and the volume from
		// its float parameter; anything other than an AudioClip is ignored.
		if(audio != null && _event.objectReferenceParameter != null && _event.objectReferenceParameter is AudioClip) {
			audio.PlayOneShot((AudioClip)_event.objectReferenceParameter, _event.floatParameter);
		}
	}

	/// <summary>
	/// event function for looped animation sound triggers
	/// </summary>
	/// <param name='_event'>animation event info</param>
	public void OnPlaySoundLooped(AnimationEvent _event) {
		if(audio != null && _event.objectReferenceParameter != null && _event.objectReferenceParameter is AudioClip) {
			audio.clip = (AudioClip)_event.objectReferenceParameter;
			// A looped clip keeps playing until an OnStopSound event.
			audio.loop = true;
			audio.volume = _event.floatParameter;
			audio.Play();
		}
	}

	/// <summary>
	/// event function for stopping animation sounds
	/// </summary>
	/// <param name='_event'>animation event info</param>
	public void OnStopSound(AnimationEvent _event) {
		if(audio != null) {
			audio.Stop();
		}
	}	

	/// <summary>
	/// event function for setting animator bool
	/// </summary>
	/// <param name="_event"></param>
	private void SetBool(AnimationEvent _event) {
		// An int parameter of 0 means false and any other value means true.
		animator.SetBool(_event.stringParameter, _event.intParameter != 0);
	}

	/// <summary>
	/// event function for setting animator float
	/// </summary>
	/// <param name="_event"></param>
	private void SetFloat(AnimationEvent _event) {
		animator.SetFloat (_event.stringParameter, _event.floatParameter);
	}
	
	/// <summary>
	/// event function for setting animator int
	/// </summary>
	/// <param name="_event"></param>
	private void SetInt(AnimationEvent _event) {
		animator.SetInteger (_event.stringParameter, _event.intParameter);
	}
	
	/// <summary>
	/// event function for setting animator trigger
	/// </summary>
	/// <param name="_event"></param>
	private void SetTrigger(AnimationEvent _event) {
		animator.SetTrigger (_event.stringParameter);
	}

	/// <summary>
	/// animation event callback for starting particle systems
	/// </summary>
	/// <param name="_event"></param>
	public void OnStartParticleSystem(AnimationEvent _event) {
		if(_event.objectReferenceParameter != null && _event.objectReferenceParameter is ParticleSystem) {
			((ParticleSystem)_event.objectReferenceParameter).Play();
		}
	}

	/// <summary>
	/// animation event callback for rotating
	/// </summary>
	/// <param name="_event"></param>
	public void OnRotate(AnimationEvent _event) {
		// The float parameter is a rotation in degrees around the local up axis, added to the
		// current rotation.
		transform.Rotate (new Vector3 (0f, _event.floatParameter, 0f));
	}

	/// <summary>
	/// animation event callback for action finished
	/// </summary>
	/// <param name="_event"></param>
	public void OnActionFinished(AnimationEvent _event) {
		
	}
}
