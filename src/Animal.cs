/*
 * Drives one animal in a box: it walks and turns between box positions, plays animator actions,
 * and keeps weight, health and wellness stats that combine into condition. SetTarget plans a move
 * and Update carries it out frame by frame. Animation events call OnActionFinished, which picks
 * the next target, so the animal keeps cycling by itself. In the active box it heads for the ready
 * position, and busy together with the inventory's visibility track whether it can take items.
 * OnItem applies dropped items and reports the results to ActionCounter.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
[RequireComponent(typeof(Animator))]
public class Animal : MonoBehaviour 
{
	public AnimalType type;
	public float moveSpeed = 1f;
	public float rotationDuration = 0.2f;
	
	public GameObject bandages;
	public Material matClean;
	public Material matDirty;

	public Texture2D picAnimalType;
	public Texture2D portrait;

	public BoxCollider itemBox;
	public ParticleSystem particleOnItemDrag;
	public Renderer renderer;
	public ParticleSystem particlesOnStroke;
	public ParticleSystem particlesOnHappy;

	public ParticleSystem particlesOnHeal;

	public string animalName { get; protected set; }
	public int days { get; protected set; }
	public int variation { get; protected set; }
	/// <summary>
	/// AddHealth sets this to -1 once the animal is healed.
	/// </summary>
	public int affliction { get; protected set; }
	public float weight { get; protected set; }
	public float health { get; protected set; }
	public float wellness { get; protected set; }
	public float condition { get; protected set; }
	public int numSnacks { get; protected set; }
	public int numMedication { get; protected set; }
	public bool busy { get; protected set; }

	private Animator animator;
	private AnimalBox box;

	private Vector3 startPos;
	private float startRot;
	private Vector3 targetPos;
	private float targetRot;
	private AnimalActionType targetAction;

	private float moveRot;
	private Transform trans;
	/// <summary>
	/// Seconds for the current move; -1 while no move is in progress.
	/// </summary>
	private float moveDuration;
	private float moveCounter;

	/// <summary>
	/// Yaw offset from an OnRotate animation event, added to the next move's start rotation and
	/// then cleared.
	/// </summary>
	private float delayedRotation;
	
	private bool initialized;

	public void Awake()
	{
		// The flag makes repeat calls no-ops; OnItemDrag(null) starts with the drop collider and
		// drag particles off.
		if (!initialized)
		{
			animator = GetComponent<Animator>();
			trans = transform;
			busy = false;
			
			moveDuration = -1f;
			targetAction = AnimalActionType.idle;
			
			OnItemDrag(null);
			
			initialized = true;
		}
	}

	void OnEnable()
	{
		// On re-enable the animal snaps back to the ready position and OnActionFinished picks its
		// next target.
		if (box != null)
		{
			startPos = box.readyPosition.transform.localPosition;
			startRot = box.readyPosition.transform.eulerAngles.y;
			
			targetPos = startPos;
			targetRot = startRot;
			
			trans.localPosition = startPos;
			trans.eulerAngles = new Vector3(0, startRot, 0);
			
			busy = false;
			OnActionFinished(false);
		}
	}
	
	public void Start()
	{
	
	}
	
	public void SetBox(AnimalBox _box)
	{
		box = _box;

		transform.parent = box.transform;
		
		startPos = box.readyPosition.transform.localPosition;
		startRot = box.readyPosition.transform.eulerAngles.y;
		
		targetPos = startPos;
		targetRot = startRot;
		
		trans.localPosition = startPos;
		trans.eulerAngles = new Vector3(0, startRot, 0);
	}
	
	public void StartParticleEffect(AnimationEvent _event)
	{
		if (_event.stringParameter.Length > 0)
		{
			Game.InstantiateParticleEffect(_event.stringParameter);
		}
	}
	
	/// <summary>
	/// event is called by animation.
	/// </summary>
	public void OnPlaySound(AnimationEvent _event)
	{
		if (_event.objectReferenceParameter != null && _event.objectReferenceParameter is AudioClip)
		{
			audio.PlayOneShot((AudioClip)_event.objectReferenceParameter, _event.floatParameter);
		}
	}

	public void CalculateCondition()
	{
		// Weight scores 1 at 0.5 and falls linearly to 0 at either end, averaged with health and
		// wellness: weight 0.25, health 0.8 and wellness 0.6 give (0.5 + 0.8 + 0.6) / 3 ≈ 0.63.
		condition = Mathf.Clamp01((1 - Mathf.Abs((weight - 0.5f) * 2) + health + wellness) / 3);

		SetDirty(affliction == (int)MedicineType.rash);
	}

	public bool OnItem(ItemData _item)
	{
		bool right = false;
		// The item applies only if one of its entries is all or this animal's type; otherwise
		// false is returned with no reaction.
		for (int i = 0; i < _item.animals.Length; i++)
		{
			if (_item.animals[i] == AnimalType.all || _item.animals[i] == type)
			{
				right = true;
				break;
			}
		}

		if (!right)
		{
			return false;
		}

		switch (_item.type)
		{
		case ItemType.snack:
			// The wellness effect halves with each snack since the last OnDayFinished, giving
			// factors 1, 0.5, 0.25; the weight bonus is not scaled.
			float factor = Mathf.Pow(0.5f, numSnacks++);
			AddWeight(_item.weightBonus);
			AddWellness(_item.wellnessBonus * factor);

			animator.SetTrigger("feed");
			
			ActionCounter.OnAction(ActionType.giveSnack, type, factor);
			
			SetBusy();

			return true;
		case ItemType.sponge: case ItemType.injection: case ItemType.ointment: case ItemType.pill: case ItemType.bandage:
			// Only one medication per day is accepted, and only if it matches the affliction;
			// otherwise it falls through to the wrong-item reaction.
			if (numMedication == 0 && AnimalData.IsRightMedication(affliction, _item.type))
			{
				numMedication += 1;
				
				if (AddHealth(_item.healthBonus))
				{
					ActionCounter.OnAction(ActionType.heal, type);
				}
				ActionCounter.OnAction(ActionType.giveMedication, type);

				if (particlesOnHeal != null)
				{
					particlesOnHeal.Play();
				}
				
				return true;
			}
			break;
		}

		animator.SetTrigger("wrong_item");
	
		SetBusy();

		return false;
	}

	public void Update()
	{
		// Short moves, under two rotationDurations, turn from start to target yaw over the whole
		// move. Longer ones turn to the heading during the first rotationDuration, hold it, and
		// turn to the target yaw during the last. With 0.2 and a 1 s move, turning happens in
		// 0–0.2 and 0.8–1.
		if (moveDuration > 0)
		{
			moveCounter += Time.deltaTime;

			Quaternion r = new Quaternion();

			// Arrival snaps to the exact target, and reaching the ready position releases busy and
			// shows the inventory.
			if (moveCounter >= moveDuration)
			{
				moveDuration = -1;
			
				trans.position = targetPos;

				r.eulerAngles = new Vector3(0, targetRot, 0);

				animator.SetBool("moving", false);
				if (targetAction == AnimalActionType.ready)
				{
					busy = false;
					Inventory.Show(true);
				}
			}
			else
			{
				if (moveDuration < rotationDuration * 2)
				{
					r.eulerAngles = new Vector3(0, Mathf.Lerp(startRot, targetRot, moveCounter / moveDuration), 0);
				}
				else if (moveCounter < rotationDuration)
				{
					r.eulerAngles = new Vector3(0, Mathf.Lerp(startRot, moveRot, moveCounter / rotationDuration), 0);
				}
				else if (moveCounter > moveDuration - rotationDuration)
				{
					r.eulerAngles = new Vector3(0, Mathf.Lerp(moveRot, targetRot, (moveCounter - moveDuration + rotationDuration) / rotationDuration), 0);
				}
				else
				{
					r.eulerAngles = new Vector3(0, moveRot, 0);
				}

				trans.position = Vector3.Lerp(startPos, targetPos, moveCounter / moveDuration);
			}
			
			trans.rotation = r;
		}
	}
	
	public void SetTarget(BoxPosition _target)
	{
		targetAction = _target.action;

		// Only the animal in the active box may head for the ready position; others treat it as
		// idle.
		if (targetAction == AnimalActionType.ready && box != ParkManager.actAnimalBox)
		{
			targetAction = AnimalActionType.idle;
		}
		
		int actionState = 0;
		switch (targetAction)
		{
		case AnimalActionType.sleep:
			actionState = 4;
			break;
		case AnimalActionType.eat:
			// Eating and drinking use their own states only if the box has food or water;
			// otherwise a random idle state 1 to 3 plays, as the int Random.Range upper bound is
			// exclusive.
			actionState = box.IsFoodAvailable() ? 5 : Random.Range(1, 4); 
			break;
		case AnimalActionType.drink:
			actionState = box.IsWaterAvailable() ? 6 : Random.Range(1, 4);
			break;
		case AnimalActionType.special1:
			actionState = 7;
			break;
		case AnimalActionType.special2:
			actionState = 8;
			break;
		case AnimalActionType.special3:
			actionState = 9;
			break;
		case AnimalActionType.idle:
			actionState = Random.Range(1, 4);
			break;
		case AnimalActionType.ready:
		default:
			actionState = 0;
			break;
		}
		animator.SetInteger("action", actionState);
		
		startPos = transform.position;
		startRot = LimitAngle(transform.eulerAngles.y + delayedRotation);
		delayedRotation = 0f;
		
		targetPos = _target.target.position;
		targetRot = LimitAngle(_target.target.eulerAngles.y);

		Vector3 diff = new Vector2(targetPos.x - startPos.x, targetPos.z - startPos.z);
		// The x and z offsets went into a Vector2, so diff.y holds z. The heading is 90 minus the
		// atan2 angle: moving along +z gives 0, along +x gives 90.
		diff.Normalize();
		
		//rotation value from -180 to 180
		moveRot = LimitAngle(90 + (-Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg));
		
		// The angle unwrapping uses this duration before the 0.1 minimum below is applied.
		moveDuration = Vector3.Distance(startPos, targetPos) / moveSpeed;
		OptimizeMoveAngles(moveDuration);
		
		SetBusy();
		
		// Very short moves get the minimum with the counter already at its end, so the next Update
		// snaps to the target at once.
		if (moveDuration < 0.1f)
		{
			moveDuration = 0.1f;
			moveCounter = moveDuration;
		}
		else
		{
			moveCounter = 0;
		}
		
		animator.SetBool("moving", true);
	}
	
	public void AddWeight(float _value)
	{
		weight = Mathf.Clamp01(weight + _value);
		
		CalculateCondition();
	}
	
	public void AddWellness(float _value)
	{
		wellness = Mathf.Clamp01(wellness + _value);

		CalculateCondition();
	}
	
	public bool AddHealth(float _value)
	{
		// Health is not clamped here; reaching 0.99 snaps it to 1 and clears the affliction. The
		// result is true whenever affliction ends as -1, including when it already was.
		health += _value;
		if (health >= 0.99f)
		{
			health = 1;
			affliction = -1;
		}

		CalculateCondition();

		return affliction == -1;
	}

	public void OnDayFinished()
	{
		// Each night adds a day, applies the park's weight and wellness losses and resets the
		// daily snack and medication counts.
		days += 1;
		
		AddWeight(-ParkManager.instance.animalWeightLossPerNight);
		AddWellness(-ParkManager.instance.animalWellnessLossPerNight);
		
		numSnacks = 0;
		numMedication = 0;

		CalculateCondition();
	}

	public void SetData(AnimalInfo _data)
	{
		variation = _data.variation;
		animalName = _data.name;
		days = _data.days;
		affliction = _data.affliction;
		weight = _data.weight;
		health = _data.health;
		numSnacks = _data.numSnacks;
		numMedication = _data.numMedication;
		wellness = _data.wellness;

		CalculateCondition();
	}

	public void OnTap()
	{
		animator.SetInteger("variation", Random.Range(0, 2));
		animator.SetTrigger("touch");
		
		SetBusy();
	}
	
	public void OnRotate(AnimationEvent _event)
	{
		delayedRotation = _event.floatParameter;
	}
	public void OnActionFinished(AnimationEvent _event)
	{
		OnActionFinished(false);
	}
	public void OnIdleFinished(AnimationEvent _event)
	{
		OnActionFinished(true);
	}

	public void OnHappy(AnimationEvent _event)
	{
		if (particlesOnHappy != null && box == ParkManager.actAnimalBox)
		{
			particlesOnHappy.Play();
		}
	}

	public void OnActionFinished(bool _idle)
	{
		// No new target is chosen while stroking, and an idle-finish event is ignored while busy.
		if (animator.GetBool("stroke"))
		{
			return;
		}
		
		if (busy && _idle)
		{
			return;
		}
		
		// In the active box the animal walks to the ready position, or, if that was its target,
		// becomes available and shows the inventory.
		if (ParkManager.actAnimalBox == box)
		{
			if (targetAction == AnimalActionType.ready)
			{
				Inventory.Show(true);
				busy = false;
			}
			else
			{
				SetTarget(box.readyPosition);
			}
		}
		else
		{
			Vector3 curPos = targetPos;
			BoxPosition target;
			do
			{
				// An index equal to the count picks the ready position; candidates within squared
				// distance 0.1 of the current target are redrawn.
				int index = Random.Range(0, box.boxPositions.Count + 1);

				if (index >= box.boxPositions.Count)
				{
					target = box.readyPosition;
				}
				else
				{
					target = box.boxPositions[index];
				}
			}
			while(Vector3.SqrMagnitude(curPos - target.target.position) < 0.1f);

			SetTarget(target);
		}
	}

	public void OnItemDrag(ItemData _item)
	{
		if (_item == null)
		{
			// Only snack and medication items enable the drop collider and drag particles; null or
			// other items disable them.
			if (particleOnItemDrag != null)
				particleOnItemDrag.enableEmission = false;
			itemBox.enabled = false;
			return;
		}

		switch (_item.type)
		{
		case ItemType.snack: case ItemType.sponge: case ItemType.injection: case ItemType.ointment: case ItemType.pill: case ItemType.bandage:
			if (particleOnItemDrag != null)
			{
				particleOnItemDrag.enableEmission = true;
				particleOnItemDrag.Play();
			}

			itemBox.enabled = true;
			break;
		default:
			if (particleOnItemDrag != null)
				particleOnItemDrag.enableEmission = false;
			itemBox.enabled = false;
			break;
		}
	}

	public void SetBusy()
	{
		if (ParkManager.actAnimalBox == box)
		{
			busy = true;
			Inventory.Show(false);
		}
	}

	public float LimitAngle(float _angle)
	{
		// Wraps into -180..180, e.g. 270 becomes -90.
		while (_angle > 180)
		{
			_angle -= 360;
		}

		while (_angle < -180)
		{
			_angle += 360;
		}

		return _angle;
	}

	public void OptimizeMoveAngles(float _moveDuration)
	{
		// Shifts start or target yaw by 360 so Update's Lerps turn the short way across ±180: a
		// start of -170 toward a heading of 170 becomes 190, a 20 degree turn instead of 340.
		if (_moveDuration < (rotationDuration * 2))
		{
			if (targetRot > 90 && startRot < -90)
			{
				startRot += 360;
			}
			else if (targetRot < -90 && startRot > 90)
			{
				startRot -= 360;
			}
		}
		else
		{
			if (moveRot > 90 && startRot < -90)
			{
				startRot += 360;
			}
			else if (moveRot < -90 && startRot > 90)
			{
				startRot -= 360;
			}

			if (moveRot > 90 && targetRot < -90)
			{
				targetRot += 360;
			}
			else if (moveRot < -90 && targetRot > 90)
			{
				targetRot -= 360;
			}
		}
	}
	
	public void OnEnter()
	{
		// A moving animal is redirected to the ready position; one already there becomes available
		// at once.
		if (moveDuration > 0f)
		{
			SetTarget(box.readyPosition);
			
			SetBusy();
		}
		else if (targetAction == AnimalActionType.ready)
		{
			busy = false;
			Inventory.Show(true);
		}
	}

	public void OnStroke(bool _strokeMode, bool _stroking)
	{
		animator.SetBool("stroke", _stroking);

		// Stroke mode hides the inventory and moves to the stroke camera, particles play only
		// while actually stroking, and leaving stroke mode clears busy and returns to the box
		// camera.
		Inventory.Show(!_strokeMode);

		if (particlesOnStroke != null)
		{
			if (_strokeMode && _stroking)
			{
				particlesOnStroke.Play();
			}
			else
			{
				particlesOnStroke.Stop();
			}
		}

		if (_strokeMode)
		{
			SetBusy();
			CamControl.SetState(CamState.stroke, box.camStrokePosition);
		}
		else
		{
			busy = false;
			CamControl.SetState(CamState.box, box.camPosition);
		}
	}

	private void SetDirty(bool _dirty)
	{
		renderer.material = _dirty ? matDirty : matClean;
	}
}
