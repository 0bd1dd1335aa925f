/*
 * Manages one piece of an animal box's equipment (food, water, litter, sleep, deco or bucket) and
 * its fill level, called "charge", which is stored in a field and mirrored into an Animator
 * integer of the same name. SetCharge enforces per-type rules: food stacks up to 3, water and
 * litter only go to 1, litter also allows -1, and a bucket takes any value. OnItem applies a
 * dropped item, either raising the charge with animal bonuses and action counts or swapping in a
 * new deco prefab while keeping the charge. While the object is inactive, charge changes are only
 * stored, and OnEnable pushes them into the animator.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class BoxEquipment : MonoBehaviour {

	public BoxEquipmentType type;
	public GameObject decoObject;
	public string decoID;
	public float healthBonus;
	public float wellnessBonus;
	public float weightBonusOverweight;
	public float weightBonusUnderweight;
	public BoxCollider itemBox;
	public ParticleSystem particleOnItemDrag;
	public GameObject objectOnItemDrag;

	/// <summary>
	/// Taken from the deco object when one exists, otherwise from this object; it is cleared
	/// whenever the deco is removed.
	/// </summary>
	private Animator animator;
	/// <summary>
	/// Set when charge is set to 0 while inactive, so that OnEnable can fire the "empty" trigger
	/// once the object is active again.
	/// </summary>
	private bool forceEmpty;

	public AnimalBox box { get; protected set; }
	public int charge { get; protected set; }

	private void Start() {
		if (decoObject != null) {
			animator = decoObject.GetComponent<Animator>();
		} else {
			animator = GetComponent<Animator>();
		}
		// Litter starts at -1 and other types at 0; a bucket's charge is left for SetBox, which
		// knows how many litter piles there are.
		if (type == BoxEquipmentType.litter) {
			SetCharge(-1);
		} else if (type != BoxEquipmentType.bucket) {
			SetCharge(0);
		}
		// A null item takes the no-match branch, so drag feedback starts hidden and the item
		// collider starts disabled.
		OnItemDrag(null);
	}
	
	private void OnEnable() {
		if (animator != null) {
			animator.SetInteger("charge", charge);
			// On the first enable this runs before Start has found the animator, so the check is
			// skipped then.
			if (forceEmpty && charge == 0) {
				animator.SetTrigger("empty");
			}
			forceEmpty = false;
		}
	}

	public void SetBox(AnimalBox _box) {
		box = _box;
		if (type == BoxEquipmentType.bucket) {
			// The bucket shows the capacity left; for example, a maximum of 5 with 3 litter piles
			// gives a charge of 2.
			SetCharge(ParkManager.instance.maxBucketCharge - box.litterPiles.Length);
		}
	}

	public bool OnItem(ItemData _item, bool _savegame) {
		if (_item == null) {
			return false;
		} else if ((_item.type == ItemType.food) && (type == BoxEquipmentType.food)) {
			if (decoObject == null) {
				return false;
			}
			// Food can stack to 3. Weight is added on every successful portion, but wellness and
			// the action count only on the first one, when the charge reaches 1.
			bool succeeded = SetCharge(charge + 1);
			if (succeeded && (box.animal != null)) {
				box.animal.AddWeight(ParkManager.instance.weightOnFood);
				if (charge == 1) {
					box.animal.AddWellness(ParkManager.instance.wellnessOnFood);
					if (!_savegame) {
						ActionCounter.OnAction(ActionType.giveFood, box.animal.type);
					}
				} else if (charge == 3) {
					Tutorial.OnAction(ActionType.give3food, box.animalType);
				}
			}
			return succeeded;
		} else if ((_item.type == ItemType.water) && (type == BoxEquipmentType.water)) {
			if (decoObject == null) {
				return false;
			}
			// Only 0 to 1 succeeds; from 1, SetCharge(2) matches no rule for water and returns
			// false.
			bool succeeded = SetCharge(charge + 1);
			if (succeeded && (box.animal != null)) {
				if (charge == 1) {
					box.animal.AddWellness(ParkManager.instance.wellnessOnWater);
					if (!_savegame) {
						ActionCounter.OnAction(ActionType.giveWater, box.animal.type);
					}
				}
			}
			return succeeded;
		} else if ((_item.type == ItemType.litter) && (type == BoxEquipmentType.litter)) {
			// Fails when the charge is already 1, because SetCharge rejects an unchanged nonzero
			// value.
			bool succeeded = SetCharge(1);
			if (succeeded && (box.animal != null)) {
				if (charge == 1) {
					box.animal.AddWellness(ParkManager.instance.wellnessOnLitter);
					if (!_savegame) {
						ActionCounter.OnAction(ActionType.giveLitter, box.animal.type);
					}
				}
			}
			return succeeded;
		} else if (_item.prefab != null && IsSuitableDeco(_item)) {
			// The charge is kept across the swap: Reset destroys the old deco and zeroes the
			// charge, then the new deco's animator receives the saved value.
			int _charge = charge;
			Reset();
			decoObject = (GameObject) Instantiate(_item.prefab);
			if (decoObject != null) {
				decoObject.transform.parent = transform;
				decoObject.transform.localPosition = Vector3.zero;
				decoObject.transform.localRotation = Quaternion.identity;
				decoID = _item.id;
				animator = decoObject.GetComponent<Animator>();
				SetCharge(_charge);
				BoxPosition pos = decoObject.GetComponent<BoxPosition>();
				// When loading a savegame, placement particles and action counts are suppressed,
				// so restoring a saved box does not count as new player actions.
				if (pos != null && !_savegame) {
					pos.OnPlaced();
				}
			} else {
				Debug.LogError("Instantiate " + _item.prefab + "failed");
			}
			if (!_savegame) {
				ActionCounter.OnAction(ActionType.giveDeco, box.animalType);
			}
			return true;
		}
		return false;
	}

	public bool SetCharge(int _value) {
		// While inactive, any value is stored without the type checks and the call always
		// succeeds; OnEnable applies it to the animator later.
		if (!this.gameObject.active) {
			charge = _value;
			forceEmpty = (charge == 0);
			return true;
		}

		if (type == BoxEquipmentType.bucket) {
			charge = _value;
			if (animator != null) {
				animator.SetInteger("charge", _value);
			}
			return true;
		} else if (_value == 0) {
			charge = 0;
			if (animator != null) {
				animator.SetInteger("charge", 0);
			}
			return true;
		} else if (_value != charge) {
			// Food may move to any value up to 3, so 1 to 2 to 3 succeeds and 3 to 4 fails.
			if (_value == 1 || (type == BoxEquipmentType.food && _value <= 3)) {
				charge = _value;
				if (animator != null) {
					animator.SetInteger("charge", charge);
				}
				return true;
			}
		}
		if ((_value == -1) && (type == BoxEquipmentType.litter)) {
			charge = -1;
			if (animator != null) {
				animator.SetInteger("charge", -1);
			}
			return true;
		}
		return false;
	}

	public int GetCharge() {
		// While active, the animator's integer is treated as the current value, and 0 is returned
		// when there is no animator.
		if (!gameObject.activeInHierarchy) {
			return charge;
		} else if (animator != null) {
			return animator.GetInteger("charge");
		}
		return 0;
	}

	public void OnItemDrag(ItemData _item) {
		// Each drag event sets drag feedback to match the item: matching consumables play the
		// particle (only once a deco is present), a matching deco shows the placement object, and
		// anything else hides both. The item collider is enabled only in the two matching cases.
		if (type == BoxEquipmentType.bucket) {
			return;
		} else if (IsSuitableCharge(_item)) {
			if (particleOnItemDrag != null && decoObject != null) {
				particleOnItemDrag.enableEmission = true;
				particleOnItemDrag.Play();
			}
			if (objectOnItemDrag != null) {
				objectOnItemDrag.SetActive(false);
			}
			if (itemBox != null) {
				itemBox.enabled = true;
			}
		} else if (IsSuitableDeco(_item)) {
			if (objectOnItemDrag != null) {
				objectOnItemDrag.SetActive(true);
			}
			if (particleOnItemDrag != null) {
				particleOnItemDrag.enableEmission = false;
			}
			if (itemBox != null) {
				itemBox.enabled = true;
			}
		} else {
			if (particleOnItemDrag != null) {
				particleOnItemDrag.enableEmission = false;
			}
			if (objectOnItemDrag != null) {
				objectOnItemDrag.SetActive(false);
			}
			if (itemBox != null) {
				itemBox.enabled = false;
			}
		}
	}

	private bool IsSuitableDeco(ItemData _item) {
		return _item != null &&
			((_item.type == ItemType.deco_food && type == BoxEquipmentType.food) ||
			 (_item.type == ItemType.deco_water && type == BoxEquipmentType.water) ||
			 (_item.type == ItemType.deco_sleep && type == BoxEquipmentType.sleep) ||
			 (_item.type == ItemType.deco_std && type == BoxEquipmentType.deco));
	}
	private bool IsSuitableCharge(ItemData _item) {
		return _item != null &&
			((_item.type == ItemType.food && type == BoxEquipmentType.food) || 
			 (_item.type == ItemType.water && type == BoxEquipmentType.water) ||
			 (_item.type == ItemType.litter && type == BoxEquipmentType.litter));
	}

	public void Reset() {
		if (type == BoxEquipmentType.bucket) {
			SetCharge(ParkManager.instance.maxBucketCharge - box.litterPiles.Length);
		} else if (type == BoxEquipmentType.litter) {
			SetCharge(-1);
		} else {
			// Other types lose their deco entirely. The charge is written directly because the
			// animator goes away with the destroyed deco.
			if (decoObject != null) {
				Destroy(decoObject);
			}
			charge = 0;
			animator = null;
			decoID = string.Empty;
			decoObject = null;
		}
	}

	public void EnableAnimator(bool _enable) {
		if (animator != null) {
			animator.enabled = _enable;
		}
	}
}
