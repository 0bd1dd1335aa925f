using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// represents a animal box in a animal house (e.g. wolfs have 3 boxes in the wolf house)
/// </summary>
public class AnimalBox : MonoBehaviour
{
	public CameraTarget camPosition; // camera position when entering this box
	public CameraTarget camStrokePosition; // camera position when stroking animal
	public BoxPosition readyPosition; // where this box's animal is parking before or after entering
	public AnimalType animalType; // which animal species is this box for
	public BoxEquipment[] equipments; // all the box equipments (e.g. food bowl, water bowl, litter tray)
	public BoxEquipment trashBucket;
	public BoxDirt[] dirt; // all the boxes dirt items that have to be cleaned
	public LitterPile[] litterPiles; // the litter areas in the litter tray (BoxEquipment) - every tray can have multiple piles (e.g. one in each corner)
	public GameObject clipboard; // clipboard with current animal infos
	public WaterHose waterHose; // the box's water hose
	public CameraTarget camPositionLeave;
	private int itemDropLayer;
	public float equipmentFadeSpeed = 1.5f; // the speed at wich equipments fade in and out
	public List<BoxPosition> boxPositions = new List<BoxPosition> (); // all the box positions (will be in animal house, only for sorting)

	public Animal animal { // current animal
		get;
		protected set;
	}

	public bool cleaned { // is the box already cleaned up from dirt?
		get;
		protected set;
	}

	private BoxEquipment litter; // the litter item of this box (for visibility)

	/// <summary>
	/// setup
	/// </summary>
	void Start () {
		// Without an equipment list the box cannot work, so the component removes itself and none
		// of the setup below runs.
		if (equipments == null) {
			Destroy(this);
			return;
		}

		// An empty box starts out clean, so no dirt or trash bucket shows until an animal has been
		// removed.
		cleaned = true;

		// find some equipments and setup all
		for (int i = 0; i < equipments.Length; i ++) {
			equipments[i].SetBox(this);

			// litter (for visibility)
			if (equipments[i].type == BoxEquipmentType.litter) {
				// If several litter equipments exist, the last one wins; GetLitterCharge and the
				// litter code below assume at least one is present.
				litter = equipments[i];
			}
		}

		// trash bucket visibility
		trashBucket.SetBox(this);
		// The trash bucket is only shown by UpdateVisibilities, once an empty box is dirty.
		trashBucket.gameObject.SetActive(false);

		// deactivate clipboard
		if (clipboard != null) {
			clipboard.SetActive(false);
		}

		// get item drop layer
		itemDropLayer = 1 << LayerMask.NameToLayer("item_reciever");

		// The box needs no per-frame update; it is driven only by callbacks.
		enabled = false;
	}

	/// <summary>
	/// callback for leaving an animal box
	/// </summary>
	public void OnLeave() {
		// activate animal house collider again
		BoxCollider col = GetComponent<BoxCollider>();
		if (col != null) {
			col.enabled = true;
		}

		waterHose.Show(false, false);
		// Clears any drag highlight on equipment and animal, so none stays lit after the box is
		// left.
		OnItemDrop ();

		UpdateVisibilities();
	}

	/// <summary>
	/// callback for entering an animal box
	/// </summary>
	public void OnEnter() {
		// deactivate animal house collider - box is open
		BoxCollider col = GetComponent<BoxCollider> ();
		if (col != null) {
			col.enabled = false;
		}

		// Scrolling is disabled here but not re-enabled in OnLeave, so whoever leaves the box has
		// to restore it.
		CamControl.EnableScrolling(false);

		if (animal != null)
			animal.OnEnter();

		UpdateVisibilities();
	}

	/// <summary>
	/// adds an animal to this box
	/// </summary>
	/// <param name='_data'>animal object</param>
	public bool AddAnimal(AnimalInfo _data) {
		// A live instance is reused and reactivated instead of spawning a new prefab.
		if(_data.instance) {
			AddAnimal(_data.instance);
			_data.instance.gameObject.SetActive(true);
			return true;
		}
		else {
			GameObject inst;
			if(_data.prefab == null) {
				GameObject[] variations = AnimalData.GetVariations (_data.animalType);
				if(variations == null) {
					Debug.LogError ("AddAnimal: no " + _data.animalType.ToString() + " variation found");
					return false;
				}

				// Only the upper bound is checked; the variation index is assumed to be
				// non-negative.
				if(_data.variation >= variations.Length) {
					Debug.LogError ("AddAnimal: variation " + _data.variation.ToString() + " not found in " + _data.animalType.ToString() + "s");
					return false;
				}

				inst = (GameObject)Instantiate(variations[_data.variation]);
			}
			else {
				inst = (GameObject)Instantiate(_data.prefab);
			}

			if(inst == null) {
				Debug.LogError ("AddAnimal: create instance failed");
				return false;
			}

			animal = inst.GetComponent<Animal> ();
			if(animal == null) {
				Debug.LogError ("AddAnimal: component missing in " + inst.ToString());
				// The spawned object is destroyed so a failed add leaves no orphan in the scene.
				Destroy(inst);
				return false;
			}

			// setup animal
			animal.SetData (_data);
			AddAnimal (animal);

			return true;
		}
	}

	/// <summary>
	/// adds an animal to this box
	/// </summary>
	/// <param name='_animal'>animal object</param>
	public void AddAnimal(Animal _animal) {
		// The animal field is set before SetCleaned, because SetCleaned forces cleaned to true
		// whenever an animal is present.
		animal = _animal;
		_animal.SetBox (this);

		SetCleaned(true);

		UpdateVisibilities();

		// activate clipboard
		if (clipboard != null) {
			clipboard.SetActive(true);
		}

		Debug.Log (animalType.ToString() + " added to box " + name);
	}

	/// <summary>
	/// removes the animal from this box
	/// </summary>
	public void RemoveAnimal() {
		if(animal != null) {
			Destroy(animal.gameObject);
			animal = null;

			// The box becomes dirty at once when the animal leaves, which brings out the dirt and
			// the trash bucket in UpdateVisibilities.
			SetCleaned (false);

			for(int i = 0; i < equipments.Length; i ++) {
				if (equipments[i].type != BoxEquipmentType.litter || equipments[i].type != BoxEquipmentType.food || equipments[i].type != BoxEquipmentType.water) {
					equipments[i].SetCharge (0);
				}
			}

			// check for actBox removal
			if (ParkManager.actAnimalBox == this) {
				// Lets the active box interaction react when the animal it shows disappears.
				BoxInteraction.OnAnimalRemoved ();
			}
		}

		// deactivate clipboard
		if (clipboard != null) {
			clipboard.SetActive(false);
		}

		UpdateVisibilities(); 
	}

	/// <summary>
	/// called at the day end - final action
	/// </summary>
	public void OnDayFinished() {
		// The animal is updated first, then the equipment is emptied and its bonuses applied.
		if(animal != null) {
			animal.OnDayFinished();
		}

		// tidy up equipments
		for(int i = 0; i < equipments.Length; i ++) {
			switch(equipments[i].type) {
			case BoxEquipmentType.water:
			case BoxEquipmentType.food:
				// clear food and water 
				equipments[i].SetCharge(0);
				break;
			
			case BoxEquipmentType.litter:
				// Litter left in an empty box is kept, so it must still be swept before the box is
				// cleaned.
				if(animal != null && equipments[i].GetCharge() > 0) {
					// remove litter when animal is there
					equipments[i].SetCharge(0);
				}
				break;
			}

			// remember: some boxes contain boxentities without animals in them

			// overIfSet: equipment bonuses - remove overweight and add underweight when corresponding animal is present
			if(equipments[i].gameObject.activeInHierarchy && animal != null) {
				if(equipments[i].healthBonus > 0f) {
					animal.AddHealth(equipments[i].healthBonus);
				}

				if(equipments[i].wellnessBonus > 0f) {
					animal.AddWellness (equipments[i].wellnessBonus);
				}

				// Weight is 0 to 1 with 0.5 as normal; a bonus only moves the weight toward 0.5
				// and never past it. With weight 0.8 and a bonus of 0.2, 0.6 > 0.5, so the weight
				// drops to 0.6.
				if(equipments[i].weightBonusOverweight > 0f && animal.weight - equipments[i].weightBonusOverweight > 0.5f) {
					animal.AddWeight (-equipments[i].weightBonusOverweight);
				}
				// With weight 0.2 and a bonus of 0.2, 0.4 < 0.5, so the weight rises to 0.4; at
				// 0.35 it would stay put, since 0.55 is not below 0.5.
				if(equipments[i].weightBonusUnderweight > 0f && animal.weight + equipments[i].weightBonusUnderweight < 0.5f) {
					animal.AddWeight (equipments[i].weightBonusUnderweight);
				}
			}
		}
	}

	/// <summary>
	/// adds a box position to this box
	/// </summary>
	/// <param name="_pos">BoxPosition</param>
	public void AddPosition(BoxPosition _pos) {
		boxPositions.Add(_pos);
	}

	/// <summary>
	/// removes a box position from this box
	/// </summary>
	/// <param name="_pos">BoxPosition</param>
	public void RemovePosition(BoxPosition _pos) {
		boxPositions.Remove(_pos);
	}
	
	/// <summary>
	/// resets
	/// </summary>
	public void Reset () {
		// The animal is removed first, because RemoveAnimal zeroes charges that Reset then sets
		// again.
		RemoveAnimal ();

		for (int i = 0; i < equipments.Length; i ++) {
			equipments[i].Reset();
		}
	}

	/// <summary>
	/// callback for a item dragged over equipment
	/// </summary>
	/// <param name="_item">ItemData</param>
	public void OnItemDrag(ItemData _item) {
		for(int i = 0; i < equipments.Length; i ++) {
			equipments[i].OnItemDrag (_item);
		}
		if(animal != null) {
			animal.OnItemDrag (_item);
		}
	}
	
	/// <summary>
	/// callback for a item dropped
	/// </summary>
	public void OnItemDrop() {
		for(int i = 0; i < equipments.Length; i ++) {
			// A null item clears all drag feedback on equipment and animal.
			equipments[i].OnItemDrag (null);
		}
		if(animal != null) {
			animal.OnItemDrag (null);
		}
	}
	
	/// <summary>
	/// callback for a item dropped
	/// </summary>
	/// <param name="_item">ItemData</param>
	/// <param name="_position">global position</param>
	/// <returns>true if something accepted the drop</returns>
	public bool OnItemDrop(ItemData _item, Vector2 _position) {
		// determine object that was hit
		GameObject hit = ClickRayCast.GetObjectUnderPoint ((int)_position.x, (int)_position.y, itemDropLayer);

		// Equipment is checked before animals, so a hit object that has both parents goes to the
		// equipment.
		if(hit != null) {
			// equipment
			BoxEquipment equipment = hit.GetComponentInParent<BoxEquipment>();
			if(equipment != null) {
				bool acc = equipment.OnItem (_item, false);
				// Drag feedback is cleared on every outcome, whether or not the drop was accepted.
				OnItemDrop (); // hack

				return acc;
			}

			// anim
			Animal anim = hit.GetComponentInParent<Animal>();
			if(anim != null) {
				bool acc = anim.OnItem (_item);
				OnItemDrop (); // hack

				return acc;
			}

		}

		OnItemDrop (); // hack
		return false;
	}

	/// <summary>
	/// @deprecated since decos
	/// </summary>
	/// <returns>true if there is food</returns>
	public bool IsFoodAvailable() {
		for(int i = 0; i < equipments.Length; i ++) {
			if(equipments[i].type == BoxEquipmentType.food)
				return (equipments[i].charge > 0);
		}
		return false;
	}
	
	/// <summary>
	/// @deprecated since decos
	/// </summary>
	/// <returns>true if there is water</returns>
	public bool IsWaterAvailable() {
		for(int i = 0; i < equipments.Length; i ++) {
			if(equipments[i].type == BoxEquipmentType.water)
				return (equipments[i].charge > 0);
		}
		return false;
	}

	/// <summary>
	/// updates all visibilities
	/// </summary>
	public void UpdateVisibilities() {
		int lc = GetLitterCharge();

		for(int i = 0; i < dirt.Length; i ++) {
			// Dirt only shows in an empty box that has not been cleaned.
			dirt[i].gameObject.SetActive(animal == null && !cleaned);
		}

		if (animal != null || cleaned)
			trashBucket.gameObject.SetActive(false);
		else
			trashBucket.gameObject.SetActive(lc >= 0);

		for(int i = 0; i < equipments.Length; i ++) {
			if(equipments[i].type == BoxEquipmentType.litter) {
				// Litter trays always stay visible, even in a dirty empty box, so they can be
				// swept.
				equipments[i].gameObject.SetActive(true);
			}
			else {
				equipments[i].gameObject.SetActive(animal != null || cleaned);
			}
		}

		// check for actBox removal
		if(ParkManager.actAnimalBox == this) {
			if(animal == null && cleaned) {
				// Once the box is empty and clean, the inventory is shown again for the active
				// box.
				Inventory.Show(true);
			}
		}
	}

	/// <summary>
	/// Sets the cleaned state
	/// </summary>
	/// <param name="_cleaned">If set to <c>true</c> cleaned.</param>
	public void SetCleaned(bool _cleaned) {
		// An occupied box always counts as clean, whatever value is passed in.
		cleaned = (_cleaned || animal != null);	// can only be cleaned when empty

		UpdateVisibilities();
	}

	/// <summary>
	/// Sets the litter animator activation
	/// </summary>
	/// <param name="_active">If set to <c>true</c>Activate Animator.</param>
	public void SetLitterAnimatorActive(bool _active) {
		litter.EnableAnimator (_active);
	}

	public int GetLitterCharge() {
		// A charge of -1 means swept, 0 means unswept in an empty box, and above 0 means litter is
		// present.
		return litter.charge;
	}

	/// <summary>
	/// callback for when a dirt is cleaned
	/// </summary>
	/// <returns>true when all dirt items were removed</returns>
	public bool OnCleaned() {
		// check finish
		for(int i = 0; i < dirt.Length; i ++) {
			// Dirt items are hidden as they are cleaned, so any still active means cleaning is
			// unfinished.
			if(dirt[i].gameObject.activeInHierarchy)
				return false;
		}

		// restore litter trays (just in case someone missed it)
		for(int i = 0; i < litterPiles.Length; i ++)
			litterPiles[i].Restore(true);
		
		SetCleaned (true);

		// action
		ActionCounter.OnAction(ActionType.cleanBox, animalType);

		// cleaned
		return true;
	}

	/// <summary>
	/// callback for when a litter pile is removed
	/// </summary>
	public bool OnLitterRemoved() {
		// Every pile removed adds one to the trash bucket, even when more piles remain.
		trashBucket.SetCharge (trashBucket.GetCharge () + 1);

		// check finish
		for(int i = 0; i < litterPiles.Length; i ++) {
			// note: when a fadeout is active, let it finish
			if(!litterPiles[i].fadeOut)
				return false;
		}

		// disable litter animator
		litter.SetCharge (-1);
		// The animator is turned off and on around the restore so the piles reset without it
		// interfering.
		litter.enabled = false;

		// restore litter trays
		for(int i = 0; i < litterPiles.Length; i ++)
			litterPiles[i].Restore(false);

		// reactivate litter animator - might be broken in editor
		litter.enabled = true;

		UpdateVisibilities();

		// action
		ActionCounter.OnAction(ActionType.sweepBox, animalType);

		return true;
	}

	/// <summary>
	/// returns true if the hose is out
	/// </summary>
	/// <returns></returns>
	public bool IsHoseVisible() {
		return waterHose.IsVisible ();
	}

	/// <summary>
	/// determines if a decoration type is present
	/// </summary>
	/// <param name="_id">deco id</param>
	/// <returns>true if it's available and active</returns>
	public bool IsDecoPresent(string _id) {
		for (int i = 0; i < equipments.Length; i ++) {
			// Compares against every equipment's deco id, active or not.
			if(_id.CompareTo (equipments[i].decoID) == 0) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// determines the next action to show in the clipboard
	/// </summary>
	/// <returns>ActionType.undef on fail</returns>
	public ActionType GetMissingAction() {
		if (animal == null) {
			// An empty box must be swept before it can be cleaned, so sweeping is reported first.
			if(litter.GetCharge () == 0)
				return ActionType.sweepBox;

			if (!cleaned)
				return ActionType.cleanBox;

		} else {
			// check affliction
			if(animal.affliction >= 0 && animal.numMedication < 1) {
				// Medication comes before food and litter, and the check stops after one dose.
				return ActionType.giveMedication;
			}

			for (int i = 0; i < equipments.Length; i ++) {
				if (equipments[i].GetCharge () < 1) {
					switch (equipments[i].type) {
					case BoxEquipmentType.food:
						return ActionType.giveFood;
					case BoxEquipmentType.water:
						// Missing water also reports giveFood.
						return ActionType.giveFood;
					case BoxEquipmentType.litter:
						return ActionType.giveLitter;
					}
				}
			}
		}

		return ActionType.undef;
	}
}
