/*
 * Turns touch gestures inside the active animal box into actions: tap the clipboard, animal or
 * deco; swipe to a neighbouring box; stroke the animal; scoop litter with the spade; and clean
 * dirt with the water hose. The tap, drag and swipe handlers only record the action type and
 * request focus from FocusManager. The work starts in OnGetFocus once focus is granted, at medium
 * priority for hose and spade and at normal priority for the others. Later drag updates then carry
 * out the chosen mode. A static instance lets OnEnterBox, InterruptStroke and OnAnimalRemoved
 * reach the single component, and OnGUI draws the spade button and the spade following the finger.
 */
using UnityEngine;

public class BoxInteraction : MonoBehaviour {

	/// <summary>
	/// Private gesture kinds. The game-wide enum of the same name is reached through
	/// global::ActionType.
	/// </summary>
	private enum ActionType {
		tap,
		swipeLeft,
		swipeRight,
		stroke,
		hose,
		spade
	}
	
	/// <summary>
	/// spade means the spade is being dragged empty, and spadeFull means a litter pile has been
	/// picked up and must be dropped on the trash bucket.
	/// </summary>
	private enum BoxDragMode {
		undef,
		hose,
		spade,
		spadeFull
	}

	public float fadeSpeed = 2.0f;
	public float strokeEndDelay = 1.0f;
	public float fadeSpeedCleanTools = 2.0f;
	public float hoseDuration = 2.0f;
	public float hoseDelay = 1.0f;
	public Vector2 hoseAngleX = new Vector2(10.0f, 50.0f);
	public GUIStyle styleBtnSpade;
	public Texture2D texSpadeFull;
	public AudioClip sndHose;
	public AudioClip sndDrag;
	public AudioClip sndDrop;

	private UIpos posSpade = null;
	private ActionType actionType;
	private Vector2 actionPosition;
	/// <summary>
	/// Index of the finger that started the current drag; -1 when no drag is tracked.
	/// </summary>
	private int dragFinger = -1;
	private bool strokeActive = false;
	/// <summary>
	/// Seconds left before a stroke counts as paused; each drag movement over the animal refills it
	/// to strokeEndDelay.
	/// </summary>
	private float strokeCounter = 0.0f;
	private Vector2 dragPos;
	private float counterCleanTools = 0.0f;
	private BoxDragMode dragMode = BoxDragMode.undef;
	private int layerDirt = 0;
	private int layerTrash = 0;
	private int layerLitter = 0;
	/// <summary>
	/// Remembered so the pile can be put back if the full spade is released anywhere other than the
	/// trash bucket.
	/// </summary>
	private LitterPile lastPile = null;
	private BoxDirt lastDirt = null;
	/// <summary>
	/// Time the hose must stay on the same dirt object before cleaning starts.
	/// </summary>
	private float hoseCounter = 0.0f;
	private static BoxInteraction instance = null;

	private void OnEnable() {
		GetComponent<TapRecognizer>().OnGesture += OnTap;
		GetComponent<DragRecognizer>().OnGesture += OnDrag;
		GetComponent<SwipeRecognizer>().OnGesture += OnSwipe;
	}

	private void OnDisable() {
		GetComponent<TapRecognizer>().OnGesture -= OnTap;
		GetComponent<DragRecognizer>().OnGesture -= OnDrag;
		GetComponent<SwipeRecognizer>().OnGesture -= OnSwipe;
	}

	private void Start() {
		instance = this;
		// NameToLayer gives a layer index, and the shift turns it into the bitmask that the
		// raycast filters expect.
		layerDirt = 1 << LayerMask.NameToLayer("dirt");
		layerTrash = 1 << LayerMask.NameToLayer("item_reciever");
		layerLitter = 1 << LayerMask.NameToLayer("litter");

		float x = (GuiScaling.scaledWidth - styleBtnSpade.fixedWidth) * 0.5f;
		// The first rect places the button bottom-centre above the style's bottom margin, and the
		// second places it 50 units below the scaled screen, where it is hidden.
		posSpade = new UIpos(
			new Rect(x, GuiScaling.scaledHeight - styleBtnSpade.fixedHeight - styleBtnSpade.margin.bottom, styleBtnSpade.fixedWidth, styleBtnSpade.fixedHeight),
			new Rect(x, GuiScaling.scaledHeight + 50.0f, styleBtnSpade.fixedWidth, styleBtnSpade.fixedHeight),
			2.0f, false);
		useGUILayout = false;
	}

	public static void OnEnterBox(AnimalBox _box) {
		// A cleaned box with no animal opens the inventory. A null or cleaned box hides the spade.
		// Otherwise the spade is shown when the litter charge is 0 and the hose when it is below
		// 0.
		if (_box != null && _box.cleaned && _box.animal == null) {
			Inventory.Show(true);
		} else if (_box == null || _box.cleaned) {
			instance.posSpade.SetOnOff(false);
		} else {
			instance.posSpade.SetOnOff(_box.GetLitterCharge() == 0);
			_box.waterHose.Show(_box.GetLitterCharge() < 0, false);
		}
	}

	private void Update() {
		if (strokeActive) {
			if (ParkManager.actAnimalBox != null && ParkManager.actAnimalBox.animal != null) {
				// Once the counter runs out, the animal gets the stroke call with the second flag
				// false on every frame until a new movement over the animal refills the counter.
				if (strokeCounter >= 0.0f) {
					strokeCounter -= Time.deltaTime;
				}
				if (strokeCounter < 0.0f) {
					ParkManager.actAnimalBox.animal.OnStroke(true, false);
				}
			} else {
				// The box or animal disappeared mid-stroke, so the stroke is ended and focus is
				// released.
				InterruptStroke();
			}
		}

		posSpade.Update();
	}
	
	public static void InterruptStroke() {
		if (instance.strokeActive) {
			if (ParkManager.actAnimalBox != null && ParkManager.actAnimalBox.animal != null) {
				ParkManager.actAnimalBox.animal.OnStroke(false, false);
			}
			instance.strokeActive = false;
			FocusManager.ReleaseFocus();
			instance.dragFinger = -1;
		}
	}

	private void OnGUI() {
		GuiScaling.SetScaling(true);
		// The button is drawn only while the spade is not being dragged, because the dragged copy
		// replaces it.
		if (posSpade.IsVisible() && dragMode != BoxDragMode.spade && dragMode != BoxDragMode.spadeFull) {
			GUI.depth = 2;
			GUI.DrawTexture(posSpade.rectCurrent, styleBtnSpade.normal.background);
			GUI.depth = 1;
		}

		if (dragMode == BoxDragMode.spade || dragMode == BoxDragMode.spadeFull) {
			// GUI space has y pointing down and is scaled, so the touch y is flipped and divided
			// by the factor.
			Rect rect = new Rect(dragPos.x / GuiScaling.factor - 0.5f * texSpadeFull.width, GuiScaling.scaledHeight - dragPos.y / GuiScaling.factor - 0.5f * texSpadeFull.height, texSpadeFull.width, texSpadeFull.height);
			GUI.DrawTexture(rect, dragMode == BoxDragMode.spade ? styleBtnSpade.normal.background : texSpadeFull);
		}

		GuiScaling.SetScaling(false);
	}

	public void OnGetFocus() {
		// Hose and spade modes are entered at medium priority and release focus at once. From then
		// on the drag mode alone drives the drag updates.
		if (FocusManager.GetFocusPriority() == FocusPriority.medium) {
			if (actionType == ActionType.hose) {
				dragMode = BoxDragMode.hose;
				audio.Play();
				ParkManager.actAnimalBox.waterHose.Show(true, true);
				lastDirt = null;
				hoseCounter = hoseDelay;
			} else if (actionType == ActionType.spade) {
				dragMode = BoxDragMode.spade;
				ParkManager.actAnimalBox.SetLitterAnimatorActive(false);
			}
			FocusManager.ReleaseFocus();
		} else if (FocusManager.GetFocusPriority() == FocusPriority.normal) {
			if (actionType == ActionType.swipeLeft || actionType == ActionType.swipeRight) {
				AnimalBox box = ParkManager.GetNeighbour(ParkManager.actAnimalBox, actionType == ActionType.swipeLeft);
				if (box != null) {
					ParkManager.OnLeaveBox();
					ParkManager.EnterBox(box);
				}
				FocusManager.ReleaseFocus();
			} else if (actionType == ActionType.tap) {
				GameObject _go = ClickRayCast.GetObjectUnderPoint((int)actionPosition.x, (int)actionPosition.y);
				// A clipboard tap works anywhere, but animal and deco taps need the inventory to
				// be at its position.
				if (_go == ParkManager.actAnimalBox.clipboard) { // tap on clipboard
					if (ParkManager.actAnimalBox.animal != null) {
						HUD.ShowPopup(PopupType.animalStats);
					}
				} else if (Inventory.IsAtPosition()) {
					if (ParkManager.actAnimalBox.animal != null && _go == ParkManager.actAnimalBox.animal.gameObject) {
						ParkManager.actAnimalBox.animal.OnTap();
						ActionCounter.OnAction(global::ActionType.tapAnimal, ParkManager.actAnimalBox.animalType);
					} else if (_go != null) {
						BoxEquipment equip = _go.GetComponent<BoxEquipment>();
						// Tapping a deco sends the animal to that deco's BoxPosition; litter
						// equipment is excluded.
						if (equip != null && ParkManager.actAnimalBox.animal != null && equip.decoObject != null && equip.type != BoxEquipmentType.litter) {
							BoxPosition pos = equip.decoObject.GetComponent<BoxPosition>();
							if (pos != null) {
								ParkManager.actAnimalBox.animal.SetTarget(pos);
								ActionCounter.OnAction(global::ActionType.decoInteraction, ParkManager.actAnimalBox.animalType);
							}
						}
					}
				}

				FocusManager.ReleaseFocus();
			} else if (actionType == ActionType.stroke) {
				// A stroke keeps focus until the drag ends or InterruptStroke runs.
				ParkManager.actAnimalBox.animal.OnStroke(true, true);
				strokeActive = true;
				strokeCounter = strokeEndDelay;
				ActionCounter.OnAction(global::ActionType.strokeAnimal, ParkManager.actAnimalBox.animalType);
			}
		}
	}

	public void OnDrag(DragGesture _gesture) {
		if (ParkManager.actAnimalBox == null || HUD.IsPopupActive()) {
			return;
		}
		if (_gesture.Phase == ContinuousGesturePhase.Started) {
			// Priority when a drag starts: the hose if it is visible, then the spade button if it
			// is ready and touched, then the animal for stroking.
			if (ParkManager.actAnimalBox.IsHoseVisible()) {
				dragFinger = _gesture.Fingers[0].Index;
				actionType = ActionType.hose;
				FocusManager.RequestFocus(gameObject, FocusPriority.medium);
			} else {
				if (posSpade.IsReady() && posSpade.IsInScaled((int)_gesture.Position.x, (int)_gesture.Position.y)) {
					dragFinger = _gesture.Fingers[0].Index;
					actionType = ActionType.spade;
					dragPos = _gesture.Position;
					FocusManager.RequestFocus(gameObject, FocusPriority.medium);
				} else {
					GameObject _go = ClickRayCast.GetObjectUnderPoint((int)_gesture.Position.x, (int)_gesture.Position.y);
					if (_go != null && ParkManager.actAnimalBox.animal != null && _go == ParkManager.actAnimalBox.animal.gameObject) {
						dragFinger = _gesture.Fingers[0].Index;
						actionType = ActionType.stroke;
						FocusManager.RequestFocus(gameObject, FocusPriority.normal);
					}
				}
			}
		} else if (_gesture.Phase == ContinuousGesturePhase.Updated) {
			// Only actual movement over the animal keeps the stroke alive; resuming after the
			// counter has run out restarts it.
			if (strokeActive && _gesture.DeltaMove.sqrMagnitude > 0.0f) {
				GameObject _go = ClickRayCast.GetObjectUnderPoint((int)_gesture.Position.x, (int)_gesture.Position.y);
				if (_go != null && _go == ParkManager.actAnimalBox.animal.gameObject) {
					if (strokeCounter < 0.0f) {
						ParkManager.actAnimalBox.animal.OnStroke(true, true);
					}
					strokeCounter = strokeEndDelay;
				}
			} else if (dragMode == BoxDragMode.spade) {
				dragPos = _gesture.Position;
				GameObject _go = ClickRayCast.GetObjectUnderPoint((int)_gesture.Position.x, (int)_gesture.Position.y, layerLitter);
				if (_go != null) {
					LitterPile pile = _go.GetComponent<LitterPile>();
					// One pile is picked up per trip: the mode becomes spadeFull, and later
					// updates only move the spade.
					if (pile != null && pile.renderer.enabled) {
						lastPile = pile;
						pile.FadeOut();
						dragMode = BoxDragMode.spadeFull;
						audio.PlayOneShot(sndDrag);
					}
				}
			} else if (dragMode == BoxDragMode.spadeFull) {
				dragPos = _gesture.Position;
			} else if (dragMode == BoxDragMode.hose) {
				dragPos = _gesture.Position;
				
				Ray ray = CamControl.instance.cam.ScreenPointToRay(new Vector3((int)_gesture.Position.x, (int)_gesture.Position.y, 0.0f));
				// Intersects the touch ray with the ground plane y = 0: with the origin at y = 10
				// and a direction y of -0.5, the ray advances 20 units, and the target's y is 10 -
				// 20 * 0.5 = 0.
				Vector3 target = ray.origin - (ray.origin.y / ray.direction.y) * ray.direction;
				ParkManager.actAnimalBox.waterHose.gameObject.transform.LookAt(target);
				Vector3 euler = ParkManager.actAnimalBox.waterHose.gameObject.transform.eulerAngles;
				// The hose's pitch is kept within hoseAngleX, and its roll is zeroed.
				euler = new Vector3(Mathf.Clamp(euler.x, hoseAngleX.x, hoseAngleX.y), euler.y, 0.0f);
				ParkManager.actAnimalBox.waterHose.gameObject.transform.eulerAngles = euler;

				GameObject _go = ClickRayCast.GetObjectUnderPoint((int)_gesture.Position.x, (int)_gesture.Position.y, layerDirt);
				if (_go != null) {
					BoxDirt dirt = _go.GetComponent<BoxDirt>();
					// Cleaning needs the hose to stay on the same dirt for hoseDelay seconds.
					// After that each update passes deltaTime / hoseDuration, so with the default
					// 2 s one full unit takes about 2 s of steady hosing. Aiming at other dirt
					// restarts the delay, while aiming at no dirt leaves it unchanged.
					if (dirt == lastDirt && dirt != null) {
						if (hoseCounter > 0.0f) {
							hoseCounter -= Time.deltaTime;
						} else {
							bool completed = dirt.OnClean(Time.deltaTime / hoseDuration);
							if (completed) {
								// When the whole box counts as cleaned, the hose mode ends at
								// once, before the finger is lifted.
								if (ParkManager.actAnimalBox.OnCleaned()) {
									ParkManager.actAnimalBox.waterHose.Show(false, false);
									Inventory.Show(true);
									dragMode = BoxDragMode.undef;
									lastPile = null;
									dragFinger = -1;
									audio.Stop();
								}
							}
						}
					} else {
						hoseCounter = hoseDelay;
					}
					lastDirt = dirt;
				}
			}
		} else if (_gesture.Phase == ContinuousGesturePhase.Ended) {
			if (dragMode == BoxDragMode.spadeFull) {
				GameObject _go = ClickRayCast.GetObjectUnderPoint((int)_gesture.Position.x, (int)_gesture.Position.y, layerTrash);
				bool onBucket = false;
				if (_go == ParkManager.actAnimalBox.trashBucket.gameObject) {
					onBucket = true;
					// Only when OnLitterRemoved returns true does the box move on from the spade
					// to the hose and turn the litter animator back on.
					if (ParkManager.actAnimalBox.OnLitterRemoved()) {
						posSpade.SetOnOff(false);
						ParkManager.actAnimalBox.waterHose.Show(true, false);
						ParkManager.actAnimalBox.SetLitterAnimatorActive(true);
					}
					dragMode = BoxDragMode.undef;
					audio.PlayOneShot(sndDrop);
				}
				if (!onBucket) {
					// A drop that misses the trash bucket puts the picked-up pile back.
					lastPile.Restore(true);
					lastPile.Restore(false);
				}
			} else if (dragMode == BoxDragMode.hose) {
				if (ParkManager.actAnimalBox.OnCleaned()) {
					ParkManager.actAnimalBox.waterHose.Show(false, false);
					Inventory.Show(true);
				} else {
					ParkManager.actAnimalBox.waterHose.Show(true, false);
				}
				audio.Stop();
			} else if (strokeActive && dragFinger == _gesture.Fingers[0].Index) {
				ParkManager.actAnimalBox.animal.OnStroke(false, false);
				strokeActive = false;
				FocusManager.ReleaseFocus();
			}
			// Any ending drag clears the mode, the pile and the finger, even if no branch above
			// matched.
			dragMode = BoxDragMode.undef;
			lastPile = null;
			dragFinger = -1;
		}
	}

	public void OnSwipe(SwipeGesture _gesture) {
		// Swiping between boxes is blocked during popups and while the tutorial forbids entering
		// boxes; only left and right swipes count.
		if (ParkManager.actAnimalBox == null || HUD.IsPopupActive() || !Tutorial.IsAllowedAction(global::ActionType.enterBox)) {
			return;
		}
		if (_gesture.Direction == FingerGestures.SwipeDirection.Left) {
			actionType = ActionType.swipeLeft;
		} else if (_gesture.Direction == FingerGestures.SwipeDirection.Right) {
			actionType = ActionType.swipeRight;
		} else {
			return;
		}
		FocusManager.RequestFocus(gameObject, FocusPriority.normal);
	}

	public void OnTap(TapGesture _gesture) {
		if (ParkManager.actAnimalBox == null || HUD.IsPopupActive()) {
			return;
		}
		actionType = ActionType.tap;
		actionPosition = _gesture.Position;
		FocusManager.RequestFocus(gameObject, FocusPriority.normal);
	}

	public static void OnAnimalRemoved() {
		instance.posSpade.SetOnOff(true);
	}
}
