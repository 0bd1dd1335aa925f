/*
 * Runs the park's animal houses and the daily animal events, keeping static state shared by all
 * callers: the box the player is in, the animal on the delivery van and the pending adoption
 * request. StartAnimalEvent picks one of two events. A transporter builds a new AnimalInfo and a
 * van through CreateTransporter; a request marks one adoptable animal by its house and box index.
 * Camera, van and popup callbacks then move each event on: OnTransporterArrived,
 * OnTransporterOpened, OnAccommodationAccepted and OnTransporterLeft for a delivery, and
 * ShowRequest and OnRequestAccepted for an adoption. OnDayFinished clears both kinds of event, and
 * GetSaveData and SetSaveData store the availability flags, every box and both events in one
 * '|'-separated string.
 */
using UnityEngine;

public class ParkManager : ISavedata
{
    public float animalWeightLossPerNight = 0.2f;
    public float animalWellnessLossPerNight = 0.2f;
    public float weightOnFood = 0.1f;
    public float wellnessOnWater = 0.1f;
    public float wellnessOnFood = 0.1f;
    public float wellnessOnLitter = 0.1f;
    /// <summary>
    /// Threshold for Animal.condition in AnimalReadyForAdoption, which also requires health above
    /// 0.99.
    /// </summary>
    public float minAnimalConditionForOK = 0.9f;
    public int maxBucketCharge = 10;
    public int xpPerDay;
    public int moneyPerDay;
    /// <summary>
    /// Each house has one animalType that the loops below match against. The order of houses and
    /// their boxes also fixes the flat box index that GetSaveData writes and GetBox reads back.
    /// </summary>
    public AnimalHouse[] houses;
    public GameObject prefabTransporter;
    public AudioClip soundZoo;
    public AudioClip soundTransporter;

    public static AnimalBox actAnimalBox { get; protected set; }
    public static AnimalHouse actAnimalHouse { get; protected set; }
    /// <summary>
    /// Set by CreateTransporter. It is cleared by OnTransporterLeft, or by OnTransporterArrived
    /// when no animal is pending, and while it is set StartAnimalEvent starts no new event.
    /// </summary>
    public static AnimalDelivery transporter = null;
    /// <summary>
    /// Animal that is on or coming with the van and not yet housed, or null when there is none. Its
    /// instance is the hidden Animal object made in CreateTransporter.
    /// </summary>
    public static AnimalInfo newAnimal { get; protected set; }
    /// <summary>
    /// House and box index of the pending adoption request, both -1 when there is none. ShowRequest
    /// and OnRequestAccepted index houses directly with them, so both must be valid when those run.
    /// </summary>
    public static int requestedHouse { get; protected set; }
    public static int requestedBox { get; protected set; }
    public static int requestedTextID { get; protected set; }
    /// <summary>
    /// Built from requestedTextID and the animal's name. It is not written to the save, and
    /// SetSaveData rebuilds it.
    /// </summary>
    public static string requestedText { get; protected set; }
    public static int requestPic { get; protected set; }
    public static AnimalType lastSelectedAnimalType { get; protected set; }
    public static ParkManager instance;

    private static bool[] animalAvailable;
    /// <summary>
    /// Streak counters for StartAnimalEvent. Each start of one kind raises its own counter and
    /// zeroes the other's, which tilts the next random choice toward the other kind.
    /// </summary>
    private static int numTransportersSinceLastRequest = 0;
    private static int numRequestsSinceLastTransporter = 0;
    /// <summary>
    /// Box that AddAnimal last filled; OnAccommodationAccepted uses it to zoom into that box.
    /// </summary>
    private AnimalBox newAnimalBox;

    
    void Awake ()
    {
        // The static methods below reach the houses and settings through instance, so they depend
        // on Awake having run.
        instance = this;

        // Indexed by (int)AnimalType, one entry per type.
        animalAvailable = new bool[(int)AnimalType.numTypes];
        // -1 means no pending request; StartAnimalEvent treats requestedHouse >= 0 as busy.
        requestedHouse = -1;
        requestedBox = -1;

        // SetSaveData writes into animalAvailable, and that array is created above before the
        // class is registered.
        Savegame.AddClass(this);
    }
    
    void Start ()
    {
        actAnimalBox = null;
        actAnimalHouse = null;
    }
	
    void Update ()
    {
    
    }

    public void OnEnterHouse(AnimalHouse _house)
    {
        
    }
    
    public static void EnterBox(AnimalBox _box)
    {
        // Leaving first ends the old box's state and logs its leaveBox action before the new box
        // starts.
        if (actAnimalBox != null)
            OnLeaveBox();

        // Recorded before the availability check, so it is set even when the box is locked and
        // only the store popup shows.
        lastSelectedAnimalType = _box.animalType;

        if (IsAnimalAvailable(_box.animalType))
        {
            actAnimalBox = _box;
            actAnimalBox.OnEnter();

            ActionCounter.OnAction(ActionType.enterBox, actAnimalBox.animalType);

            BoxInteraction.OnEnterBox(_box);

            //Camera
            CamControl.SetState(CamState.box, _box.camPosition);
        }
        else
            HUD.ShowPopup(PopupType.box_store);
    }

    public static void EnterTutorialBox()
    {
        // Enters the first box of the first squirrel house, and does nothing when no such house
        // exists.
        for (int i = 0; i < instance.houses.Length; i++)
        {
            if (instance.houses[i].animalType == AnimalType.squirrel)
            {
                EnterBox(instance.houses[i].boxes[0]);
                return;
            }
        }
    }

    public static void OnLeaveBox()
    {
        // Returns when no box is active, so OnDayFinished can call this without checking first.
        if (actAnimalBox == null)
            return;

        ActionCounter.OnAction(ActionType.leaveBox, actAnimalBox.animalType);

        actAnimalBox.OnLeave();
        actAnimalBox = null;
        Inventory.Show(false);
        // Passing null clears the box that BoxInteraction works on.
        BoxInteraction.OnEnterBox(null);
    }

    public static bool IsAnimalAvailable(AnimalType _type)
    {
        // The cast indexes by enum value; Awake sizes the array by AnimalType.numTypes.
        return animalAvailable[(int)_type];
    }

    public static void OnDayFinished()
    {
        // Leaves any open box first, then lets each box run its own end of day.
        OnLeaveBox();

        for (int i = 0; i < instance.houses.Length; i++)
        {
            for (int j = 0; j < instance.houses[i].boxes.Length; j++)
            {
                instance.houses[i].boxes[j].OnDayFinished();
            }
        }

        // An animal that was never housed is dropped together with its hidden object, and the van
        // is told to leave. The transporter field itself is only cleared by OnTransporterLeft.
        if (newAnimal != null && newAnimal.instance != null)
            Destroy(newAnimal.instance.gameObject);

        newAnimal = null;
        requestedBox = -1;
        requestedHouse = -1;

        if (transporter != null)
            transporter.Leave();
    }

    public static void StartAnimalEvent()
    {
        // Only one event runs at a time. A pending animal, a request or a van on site pushes this
        // event back through DayManager.ExtendAnimalCounter.
        if (newAnimal != null || requestedHouse >= 0 || transporter != null)
        {
            DayManager.ExtendAnimalCounter();
            Debug.Log("StartAnimalEvent not possible");
            return;
        }

        int numOccupiedBoxes = 0;
        int numUnoccupiedBoxes = 0;

        for (int i = 0; i < instance.houses.Length; i++)
        {
            // Houses of locked types add neither free boxes nor adoptable animals.
            if (!IsAnimalAvailable(instance.houses[i].animalType))
                continue;

            for (int j = 0; j < instance.houses[i].boxes.Length; j++)
            {
                if (IsBoxFree(instance.houses[i].boxes[j]))
                    numUnoccupiedBoxes++;
                else
                {
                    // Occupied boxes count only when their animal is ready for adoption, so
                    // numOccupiedBoxes is the number of adoptable animals.
                    if (AnimalReadyForAdoption(instance.houses[i].boxes[j].animal))
                        numOccupiedBoxes++;
                }
            }
        }

        // With nothing to deliver into and nothing to adopt, the event is postponed as above.
        if (numUnoccupiedBoxes == 0 && numOccupiedBoxes == 0)
        {
            DayManager.ExtendAnimalCounter();
            return;
        }

        DayManager.StartAnimalCounter();

        if (numUnoccupiedBoxes == 0)
        {
            //request
            instance.StartRequest(numOccupiedBoxes);
        }
        else if (numOccupiedBoxes == 0)
        {
            //transporter
            instance.StartTransporter(numUnoccupiedBoxes);
        }
        else
        {
            // Random.Range with ints excludes the upper bound. The streak counters sit on opposite
            // sides of the threshold: transporters since the last request widen the request range,
            // and requests since the last transporter widen the transporter range.
            int rnd = Random.Range(0, (numOccupiedBoxes + numUnoccupiedBoxes + numTransportersSinceLastRequest + numRequestsSinceLastTransporter));
            // Values at or above numOccupiedBoxes + numTransportersSinceLastRequest start a
            // transporter; lower values start a request. Example: 3 free, 2 adoptable, 1
            // transporter since the last request and 0 requests since the last transporter give a
            // range of 0..5, where 0..2 start a request and 3..5 start a transporter.
            if (rnd >= numOccupiedBoxes + numTransportersSinceLastRequest)
                instance.StartTransporter(numUnoccupiedBoxes);
            else
                instance.StartRequest(numOccupiedBoxes);
        }
    }

    public static int GetNumPossibleAnimalEvents()
    {
        // Counts free boxes and adoptable animals like StartAnimalEvent, but without skipping
        // houses of locked types. Adoptable animals in such houses are counted, while their free
        // boxes are still excluded by IsBoxFree.
        int n = 0;
        for (int i = 0; i < instance.houses.Length; i++)
        {
            for (int j = 0; j < instance.houses[i].boxes.Length; j++)
            {
                if (IsBoxFree(instance.houses[i].boxes[j]))
                    n++;
                else
                {
                    if (AnimalReadyForAdoption(instance.houses[i].boxes[j].animal))
                        n++;
                }
            }
        }
        return n;
    }

    public static int GetNumAnimals()
    {
        int n = 0;
        for (int i = 0; i < instance.houses.Length; i++)
        {
            for (int j = 0; j < instance.houses[i].boxes.Length; j++)
            {
                // Null boxes are skipped here, while most loops in this class read each box
                // directly.
                if (instance.houses[i].boxes[j] != null && instance.houses[i].boxes[j].animal != null)
                    n++;
            }
        }
        return n;
    }

    public static void StartSpecialTransporter(AnimalInfo _animalInfo)
    {
        // Ignored while an animal is already pending. Otherwise the streak counters change as in
        // StartTransporter.
        if (newAnimal != null)
            return;

        numTransportersSinceLastRequest++;
        numRequestsSinceLastTransporter = 0;

        newAnimal = _animalInfo;
        // The name field of the passed AnimalInfo is replaced by its localized text, so the
        // caller's object itself changes.
        newAnimal.name = LocaManager.GetString(newAnimal.name);
        newAnimal.ready = false;
        // Instant delivery: CreateTransporter marks the animal ready at once and plays the
        // transporter sound.
        instance.CreateTransporter(newAnimal.prefab, true);
    }

    AnimalType FindFirstAnimalOfAKind()
    {
        // Walks houses from last to first. It returns the type of the first house that is
        // unlocked, has no animals counted overall by ActionCounter, and has a free box, so such a
        // kind is delivered before any random choice; otherwise it returns AnimalType.none.
        for (int i = instance.houses.Length - 1; i >= 0; i--)
        {
            if (!IsAnimalAvailable(instance.houses[i].animalType))
                continue;

            if (ActionCounter.GetNumAnimalsOverall(instance.houses[i].animalType) > 0)
                continue;

            for (int j = 0; j < instance.houses[i].boxes.Length; j++)
            {
                if (IsBoxFree(instance.houses[i].boxes[j]))
                    return instance.houses[i].animalType;
            }
        }

        return AnimalType.none;
    }

    void StartTransporter(int numFreeBoxes)
    {
        numTransportersSinceLastRequest++;
        numRequestsSinceLastTransporter = 0;

        newAnimal = new AnimalInfo();

        newAnimal.animalType = FindFirstAnimalOfAKind();

        // Picks the rnd-th free box across unlocked houses in array order and takes its house's
        // type. Example: numFreeBoxes 3, house A with 1 free box and house B with 2; rnd 2 drops
        // to 1 at A's box and to 0 at B's first, so B's second box picks B. numFreeBoxes must
        // equal this count, which StartAnimalEvent computes with the same filters.
        if (newAnimal.animalType == AnimalType.none)
        {
            int rnd = Random.Range(0, numFreeBoxes);
            bool found = false;
            for (int i = 0; i < instance.houses.Length && !found; i++)
            {
                if (!IsAnimalAvailable(instance.houses[i].animalType))
                    continue;

                for (int j = 0; j < instance.houses[i].boxes.Length; j++)
                {
                    if (IsBoxFree(instance.houses[i].boxes[j]))
                    {
                        if (rnd == 0)
                        {
                            newAnimal.animalType = instance.houses[i].animalType;
                            found = true;
                            break;
                        }
                        else
                            rnd--;
                    }
                }
            }
        }

        // Health comes from the chosen affliction, while weight and wellness start between 0 and
        // 0.5.
        newAnimal.affliction = Random.Range(0, AnimalData.instance.afflictions.Length);

        newAnimal.health = AnimalData.instance.afflictions[newAnimal.affliction].GetRandomHealth();

        newAnimal.weight = Random.Range(0.0f, 0.5f);

        newAnimal.wellness = Random.Range(0.0f, 0.5f);

        newAnimal.deliveryVar = Random.Range(0, AnimalData.instance.transporterPics.Length);

        // Draws names from NAME_1 to NAME_ plus numNames until one differs from every housed
        // animal's name in unlocked houses. The +1 is needed because Random.Range with ints
        // excludes its upper bound.
        bool nameExists = true;
        do
        {
            newAnimal.name = LocaManager.GetString("NAME_" + Random.Range(1, AnimalData.instance.numNames + 1));

            nameExists = false;
            for (int i = 0; i < instance.houses.Length; i++)
            {
                if (!IsAnimalAvailable(instance.houses[i].animalType))
                    continue;

                for (int j = 0; j < instance.houses[i].boxes.Length; j++)
                {
                    if (instance.houses[i].boxes[j].animal == null)
                        continue;

                    if (string.Compare(instance.houses[i].boxes[j].animal.animalName, newAnimal.name) == 0)
                    {
                        nameExists = true;
                        break;
                    }
                }

                if (nameExists)
                    break;
            }
        } while (nameExists);

        newAnimal.ready = false;

        // The variation index picks the prefab that the van brings; it is saved and used again
        // when loading.
        GameObject[] variations = AnimalData.GetVariations(newAnimal.animalType);
        newAnimal.variation = Random.Range(0, variations.Length);

        // Not instant, so the animal becomes ready only when OnTransporterArrived runs.
        CreateTransporter(variations[newAnimal.variation], false);
    }

    void StartRequest(int numAnimals)
    {
        numRequestsSinceLastTransporter++;
        numTransportersSinceLastRequest = 0;

        // Picks the rnd-th adoptable animal across all houses in array order, with the same
        // countdown as in StartTransporter; numAnimals comes from StartAnimalEvent.
        int rnd = Random.Range(0, numAnimals);
        for (int i = 0; i < instance.houses.Length; i++)
        {
            for (int j = 0; j < instance.houses[i].boxes.Length; j++)
            {
                if (AnimalReadyForAdoption(instance.houses[i].boxes[j].animal))
                {
                    if (rnd == 0)
                    {
                        requestedHouse = i;
                        requestedBox = j;
                        requestedTextID = AnimalData.GetAdoptionID(instance.houses[i].boxes[j].animal.type);
                        requestedText = GenerateRequestText(requestedTextID, instance.houses[requestedHouse].boxes[requestedBox].animal.animalName);
                        // The text is built once here. Only requestedTextID and requestPic are
                        // saved, and SetSaveData rebuilds the text from them.
                        requestPic = Random.Range(0, AnimalData.instance.adoptionPics.Length);
                        
                        instance.audio.PlayOneShot(instance.soundZoo);

                        return;
                    }
                    else 
                        rnd--;
                }
            }
        }
    }

    /// <summary>
    /// Works like StartRequest, but counts every housed animal of _type, or of all types for
    /// AnimalType.all, ready or not. With no such animal the countdown matches nothing and no
    /// request is set, though the streak counters are still updated.
    /// </summary>
    public static void ForceRequest(AnimalType _type)
    {
        numRequestsSinceLastTransporter++;
        numTransportersSinceLastRequest = 0;

        int numAnimals = 0;
        for (int i = 0; i < instance.houses.Length; i++)
        {
            if (_type != AnimalType.all && instance.houses[i].animalType != _type)
                continue;

            for (int j = 0; j < instance.houses[i].boxes.Length; j++)
            {
                if (instance.houses[i].boxes[j].animal != null)
                    numAnimals++;
            }
        }

        int rnd = Random.Range(0, numAnimals);
        for (int i = 0; i < instance.houses.Length; i++)
        {
            if (_type != AnimalType.all && instance.houses[i].animalType != _type)
                continue;

            for (int j = 0; j < instance.houses[i].boxes.Length; j++)
            {
                if (instance.houses[i].boxes[j].animal != null)
                {
                    if (rnd == 0)
                    {
                        requestedHouse = i;
                        requestedBox = j;
                        requestedTextID = AnimalData.GetAdoptionID(instance.houses[i].boxes[j].animal.type);
                        requestedText = instance.GenerateRequestText(requestedTextID, instance.houses[requestedHouse].boxes[requestedBox].animal.animalName);
                        requestPic = Random.Range(0, AnimalData.instance.adoptionPics.Length);
                        
                        instance.audio.PlayOneShot(instance.soundZoo);

                        return;
                    }
                    else
                        rnd--;
                }
            }
        }
    }

    public static bool AddAnimal(AnimalInfo _data, bool _silent)
    {
        // Only the first free box of the first matching house is tried. Its AddAnimal result is
        // returned as is, and later boxes are not tried when it fails.
        for (int j = 0; j < instance.houses.Length; j++)
        {
            if (instance.houses[j].animalType != _data.animalType)
                continue;

            for (int k = 0; k < instance.houses[j].boxes.Length; k++)
            {
                if (IsBoxFree(instance.houses[j].boxes[k]))
                {
                    bool success = instance.houses[j].boxes[k].AddAnimal(_data);
                    if (success)
                    {
                        // Remembered for OnAccommodationAccepted, which enters this box when asked
                        // to zoom.
                        instance.newAnimalBox = instance.houses[j].boxes[k];
                        ActionCounter.OnAnimalAccommodation(_data, _silent);
                    }
                    return success;
                }
            }
        }

        Debug.LogError("ParkManager- AddAnimal: no free box found for " + _data.animalType.ToString());
        return false;
    }

    public static bool AnimalReadyForAdoption(Animal _animal)
    {
        // Null means an empty box, which is never ready. Example with the default 0.9: condition
        // 0.95 and health 1.0 is ready, but health 0.99 is not, because the check is strictly
        // above 0.99.
        return _animal != null && _animal.condition >= instance.minAnimalConditionForOK && _animal.health > 0.99f;
    }
    
    public static bool OnAccommodationAccepted(bool _zoomToBox)
    {
        // The van is sent away first, whatever then happens to the animal.
        if (transporter != null)
            transporter.Leave();

        // If newAnimal is null, or no free box takes it, the van still leaves, and false tells the
        // caller that nothing was housed.
        if (newAnimal != null)
        {
            bool housed = AddAnimal(newAnimal, false);

            if (_zoomToBox && housed)
                EnterBox(instance.newAnimalBox);

            newAnimal = null;
            return housed;
        }

        return false;
    }

    public static void ShowRequest()
    {
        // Requires a pending request; with requestedHouse at -1 this index is out of range.
        EnterBox(instance.houses[requestedHouse].boxes[requestedBox]);
        HUD.ShowPopup(PopupType.adoption);
    }

    public static void OnRequestAccepted(bool _accepted)
    {
        if (_accepted)
        {
            // Closes the inventory when the player is inside the box being emptied.
            if (actAnimalBox == instance.houses[requestedHouse].boxes[requestedBox])
                Inventory.Show(false);

            // Counted before RemoveAnimal, while the box still holds the animal.
            ActionCounter.OnAnimalAdoption(instance.houses[requestedHouse].boxes[requestedBox].animal);
            instance.houses[requestedHouse].boxes[requestedBox].RemoveAnimal();
        }
        else
            ActionCounter.OnAction(ActionType.adoptionDenied, instance.houses[requestedHouse].animalType);

        // Cleared in both cases, so StartAnimalEvent can start a new event.
        requestedHouse = -1;
        requestedBox = -1;
    }

    /// <summary>
    /// A box is free only when it is empty, of an unlocked type and cleaned. An empty box that is
    /// not cleaned neither takes deliveries nor counts as free.
    /// </summary>
    static bool IsBoxFree(AnimalBox _box)
    {
        if (_box.animal != null)
            return false;

        if (!IsAnimalAvailable(_box.animalType))
            return false;

        if (!_box.cleaned)
            return false;

        return true;
    }

    public override string GetSaveData()
    {
        // The string holds the availability flags as 1 or 0 joined by '&', then '|', each box
        // house by house, '|', the van animal, '|', and the request. Each box is written as
        // decoID§charge& per equipment, then 1$ or 0$ for cleaned, then the animal's fields each
        // ending in '&' if there is an animal, then '!'. Example: one equipment with charge 3,
        // cleaned and no animal, gives decoID§3&1$!.
        string s = string.Empty;

        //Available animal types
        for (int i = 0; i < animalAvailable.Length; i++)
        {
            s += animalAvailable[i] ? "1" : "0";
            if (i + 1 < animalAvailable.Length)
                s += "&";
        }

        s += "|";

        //AnimalBoxes
        for (int i = 0; i < instance.houses.Length; i++)
        {
            for (int j = 0; j < instance.houses[i].boxes.Length; j++)
            {
                //Wc/Containers
                for (int k = 0; k < instance.houses[i].boxes[j].equipments.Length; k++)
                {
                    // SetSaveData reads the last '&' piece as the cleaned flag, so each equipment
                    // entry must keep its trailing '&'.
                    s += instance.houses[i].boxes[j].equipments[k].decoID + "§" + instance.houses[i].boxes[j].equipments[k].charge.ToString() + "&";
                }

                //Cleaned
                s += instance.houses[i].boxes[j].cleaned ? "1$" : "0$";

                //Animal
                if (instance.houses[i].boxes[j].animal != null)
                {
                    Animal animal = instance.houses[i].boxes[j].animal;
                    s += animal.animalName + "&";
                    s += animal.variation.ToString() + "&";
                    s += animal.days.ToString() + "&";
                    s += animal.weight.ToString() + "&";
                    s += animal.wellness.ToString() + "&";
                    s += animal.health.ToString() + "&";
                    s += animal.affliction.ToString() + "&";
                    s += animal.numSnacks.ToString() + "&";
                    s += animal.numMedication.ToString() + "&";
                }

                s += "!";
            }
        }

        s += "|";

        if (newAnimal != null)
        {
            // The enum is written by name, and SetSaveData parses it back with Enum.Parse.
            s += newAnimal.animalType + "&";
            s += newAnimal.name + "&";
            s += newAnimal.variation.ToString() + "&";
            s += newAnimal.weight.ToString() + "&";
            s += newAnimal.wellness.ToString() + "&";
            s += newAnimal.health.ToString() + "&";
            s += newAnimal.affliction.ToString() + "&";
            // No trailing '&' here, so the van animal has exactly eight fields.
            s += newAnimal.deliveryVar.ToString();                 
        }

        s += "|";

        // Box comes before house, and SetSaveData reads them in that order; -1 values are written
        // as they are and mean no request.
        s += requestedBox.ToString() + "&";
        s += requestedHouse.ToString() + "&";
        s += requestedTextID.ToString() + "&";
        s += requestPic.ToString() + "&";

        Debug.Log("ParkManager (S): " + s);

        //Store
        Store.SetSavedPurchasedAnimals(new System.Collections.Generic.List<AnimalType>());

        return s;
    }

    public override void SetSaveData(char _version, string _in)
    {
        // Free and purchased types are unlocked before the saved flags are read. The saved flags
        // can only add to these and never lock a type.
        for (int i = 0; i < AnimalData.instance.freeAnimalTypes.Length; i++)
        {
            AddAvailableAnimalType(AnimalData.instance.freeAnimalTypes[i]);
        }
        System.Collections.Generic.List<AnimalType> l = Store.GetSavedPurchasedAnimals();
        for (int i = 0; i < l.Count; i++)
        {
            AddAvailableAnimalType(l[i]);
        }

        // A version of character value zero, or empty data, is treated as a fresh park: the
        // special animal at index 1 is localized and housed silently, and each box refreshes its
        // visibility. It returns without reading _in.
        if (_version == 0 || string.IsNullOrEmpty(_in))
        {
            AnimalData.instance.specialAnimals[1].name = LocaManager.GetString(AnimalData.instance.specialAnimals[1].name);
            AddAnimal(AnimalData.instance.specialAnimals[1], true);

            for (int i = 0; i < instance.houses.Length; i++)
            {
                for (int j = 0; j < instance.houses[i].boxes.Length; ++j)
                {
                    if (instance.houses[i].boxes[j] != null)
                        instance.houses[i].boxes[j].UpdateVisibilities();
                }
            }
            return;
        }
        
        Debug.Log("ParkManager (L): " + _in);

        // parts[0] holds the flags, parts[1] the boxes, parts[2] the van animal and parts[3] the
        // request, as GetSaveData writes them.
        string[] parts = _in.Split('|');

        switch (_version)
        {
            // Every version character other than zero goes through this case.
            case '1':
            default:
                //Available animal types
                if (parts.Length > 0 && parts[0].Length > 0)
                {
                    string[] st = parts[0].Split('&');
                    for (int i = 0; i < st.Length; i++)
                    {
                        if (st[i].Length < 1)
                            continue;

                        // Position i is the AnimalType value, as GetSaveData writes it.
                        if (st[i][0] == '1')
                            animalAvailable[i] = true;
                    }
                }
                //AnimalBoxes
                if (parts.Length > 1)
                {
                    // The string ends with '!', so the last piece is empty and skipped below.
                    // Piece i goes into the i-th box in GetBox's house-by-house order.
                    string[] allBoxes = parts[1].Split('!');
                    for (int i = 0; i < allBoxes.Length; i++)
                    {
                        AnimalBox box = GetBox(i);
                        if (box == null || allBoxes[i].Length <= 0)
                            continue;

                        // Reset clears the box before the saved state is applied, and only boxes
                        // with a saved entry are reset.
                        box.Reset();

                        //In
                        string[] sInB = allBoxes[i].Split('$');

                        //Equipment
                        if (sInB.Length > 0)
                        {
                            // An empty equipment piece skips the rest of this box, animal
                            // included.
                            if(string.IsNullOrEmpty(sInB[0]))
                                continue;

                            string[] savedEquipments = sInB[0].Split('&');
                            // The last piece is the cleaned flag, hence Length - 1. Saved entries
                            // beyond the box's equipment count are dropped.
                            for (int j = 0; j < savedEquipments.Length - 1; j++)
                            {
                                if (j >= box.equipments.Length)
                                    break;

                                string[] s = savedEquipments[j].Split('§');

                                box.equipments[j].OnItem(Inventory.GetItemData(s[0]), true);
                                box.equipments[j].SetCharge(System.Convert.ToInt32(s[1]));
                            }

                            //Cleaned
                            box.SetCleaned(savedEquipments[savedEquipments.Length - 1][0] == '1');
                        }

                        //Animals
                        if (sInB.Length > 1)
                        {
                            if (string.IsNullOrEmpty(sInB[1]))
                                continue;

                            string[] animal = sInB[1].Split('&');
                            AnimalInfo info = new AnimalInfo();

                            // The type comes from the box, not from the save string.
                            info.animalType = box.animalType;
                            info.name = animal[0];
                            info.variation = System.Convert.ToInt32(animal[1]);
                            info.days = System.Convert.ToInt32(animal[2]);
                            info.weight = System.Convert.ToSingle(animal[3]);
                            info.wellness = System.Convert.ToSingle(animal[4]);
                            info.health = System.Convert.ToSingle(animal[5]);
                            info.affliction = System.Convert.ToInt32(animal[6]);
                            // A full entry has ten pieces because of the trailing '&'. Shorter
                            // entries leave numSnacks and numMedication unset here.
                            if (animal.Length > 8)
                            {
                                info.numSnacks = System.Convert.ToInt32(animal[7]);
                                info.numMedication = System.Convert.ToInt32(animal[8]);
                            }
                            box.AddAnimal(info);
                        }
                    }
                }

                //Transporter animal
                if (parts.Length > 2)
                {
                    // An empty piece means no animal was on the van.
                    if (parts[2].Length > 1)
                    {
                        string[] anim = parts[2].Split('&');

                        newAnimal = new AnimalInfo();
                        try
                        {
                            newAnimal.animalType = (AnimalType)System.Enum.Parse(typeof(AnimalType), anim[0]);
                            // Enum.Parse also accepts numeric strings and returns undefined values
                            // for them, so the result is checked with IsDefined.
                            if (System.Enum.IsDefined(typeof(AnimalType), newAnimal.animalType))
                            {
                                newAnimal.name = anim[1];
                                newAnimal.variation = System.Convert.ToInt32(anim[2]);
                                newAnimal.weight = System.Convert.ToSingle(anim[3]);
                                newAnimal.wellness = System.Convert.ToSingle(anim[4]);
                                newAnimal.health = System.Convert.ToSingle(anim[5]);
                                newAnimal.affliction = System.Convert.ToInt32(anim[6]);
                                newAnimal.deliveryVar = System.Convert.ToInt32(anim[7]);
                                newAnimal.ready = false;

                                GameObject[] variations = AnimalData.GetVariations(newAnimal.animalType);
                                // Restored with _instant true, so the animal is ready at once and
                                // the transporter sound plays.
                                CreateTransporter(variations[newAnimal.variation], true);
                            }
                            else
                            {
                                Debug.LogError(anim[0] + " is not an underlying value of AnimalType");
                                newAnimal = null;
                            }
                        }
                        catch (System.ArgumentException)
                        {
                            Debug.LogError(anim[0] + " is not a member of AnimalType");
                            newAnimal = null;
                        }
                    }
                }

                //Request
                if (parts.Length > 3)
                {
                    string[] request = parts[3].Split('&');
                    // The order is box, house, text ID and picture, as written.
                    requestedBox = System.Convert.ToInt32(request[0]);
                    requestedHouse = System.Convert.ToInt32(request[1]);
                    requestedTextID = System.Convert.ToInt32(request[2]);
                    requestPic = System.Convert.ToInt32(request[3]);

                    // Only the text is rebuilt; requestedBox -1 means there is no request.
                    if (requestedBox >= 0)
                        requestedText = GenerateRequestText(requestedTextID, instance.houses[requestedHouse].boxes[requestedBox].animal.animalName);
                }
                break;
        }
    }

    /// <summary>
    /// Maps a flat index to a box, house by house, in the order used in saves. Example: with two
    /// houses of two boxes each, index 3 steps past three boxes and returns house 1, box 1; an
    /// index past the end gives null.
    /// </summary>
    AnimalBox GetBox(int _index)
    {
        for (int i = 0; i < instance.houses.Length; i++)
        {
            for (int j = 0; j < instance.houses[i].boxes.Length; j++)
            {
                if (_index == 0)
                    return instance.houses[i].boxes[j];
                _index--;
            }
        }
        return null;
    }

    /// <summary>
    /// Looks only in houses of the box's type. _left returns the box at the next higher index and
    /// the other side the next lower one; the end boxes give null on their outer side.
    /// </summary>
    public static AnimalBox GetNeighbour(AnimalBox _box, bool _left)
    {
        for (int i = 0; i < instance.houses.Length; i++)
        {
            if (instance.houses[i].animalType == _box.animalType)
            {
                for (int j = 0; j < instance.houses[i].boxes.Length; j++)
                {
                    if (instance.houses[i].boxes[j] == _box)
                    {
                        if (_left)
                            return j == instance.houses[i].boxes.Length - 1 ? null : instance.houses[i].boxes[j + 1];
                        else
                            return j == 0 ? null : instance.houses[i].boxes[j - 1];
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Matches by reference within houses of the animal's type, and returns null when the animal
    /// isn't housed.
    /// </summary>
    public static AnimalBox FindBox(Animal _animal)
    {
        for (int i = 0; i < instance.houses.Length; i++)
        {
            if (instance.houses[i].animalType != _animal.type)
                continue;

            for (int j = 0; j < instance.houses[i].boxes.Length; j++)
            {
                if (instance.houses[i].boxes[j].animal == _animal)
                    return instance.houses[i].boxes[j];
            }
        }
        return null;
    }

    public static void OnTransporterArrived()
    {
        // With an animal on board, the animal becomes ready and the sound plays; an empty van is
        // removed at once.
        if (newAnimal != null)
        {
            instance.audio.PlayOneShot(instance.soundTransporter);
            newAnimal.ready = true;
        }
        else
        {
            Destroy(transporter.gameObject);
            transporter = null;
        }
    }

    /// <summary>
    /// Content is shown when a camera move starts and hidden in CamAtTarget when it ends, so houses
    /// stay visible during the move. For a box move only houses of the active box's type are turned
    /// on, so actAnimalBox must be set first, as EnterBox does.
    /// </summary>
    public static void CamStarts(CamState _stateOld, CamState _stateNew)
    {
        if (instance == null)
            return;

        if (_stateNew == CamState.box)
        {
            for (int i = 0; i < instance.houses.Length; i++)
            {
                if (instance.houses[i].animalType == actAnimalBox.animalType)
                    instance.houses[i].contentObject.SetActive(true);
            }
        }
        else
        {
            for (int i = 0; i < instance.houses.Length; i++)
            {
                instance.houses[i].contentObject.SetActive(true);
            }

        }
    }

    public static void CamAtTarget(CamState _state)
    {
        if (instance == null)
            return;

        // At the van all house contents are hidden; at a box only houses of other types are
        // hidden; any other state shows them all.
        if (_state == CamState.transporter)
        {
            transporter.Open();

            for (int i = 0; i < instance.houses.Length; i++)
            {
                instance.houses[i].contentObject.SetActive(false);
            }
        }
        else if (_state == CamState.box)
        {
            for (int i = 0; i < instance.houses.Length; i++)
            {
                if (instance.houses[i].animalType != actAnimalBox.animalType)
                    instance.houses[i].contentObject.SetActive(false);
            }
        }
        else
        {
            for (int i = 0; i < instance.houses.Length; i++)
            {
                instance.houses[i].contentObject.SetActive(true);
            }
        }
    }

    public static void OnTransporterOpened()
    {
        // Outside the ingame state the stats popup is skipped: Tutorial is told the popup was
        // closed, and the animal is housed without zooming.
        if (Game.state == Game.GameState.ingame)
            HUD.ShowPopup(PopupType.animalStats);
        else
        {
            Tutorial.OnAction(ActionType.closeAnimalStats, newAnimal.animalType);
            OnAccommodationAccepted(false);
        }
    }

    public static void OnTransporterLeft()
    {
        // Expects a van to exist; clearing the shared field lets StartAnimalEvent run again.
        Destroy(transporter.gameObject);
        transporter = null;
    }

    void CreateTransporter(GameObject _prefab, bool _instant)
    {
        // The animal's object is created hidden with the new data bound to it. It stays in
        // newAnimal.instance until the animal is housed or OnDayFinished destroys it.
        GameObject go = (GameObject)Instantiate(_prefab);
        newAnimal.instance = go.GetComponent<Animal>();
        newAnimal.instance.SetData(newAnimal);
        newAnimal.instance.gameObject.SetActive(false);

        newAnimal.ready = _instant;

        if (_instant)
            instance.audio.PlayOneShot(instance.soundTransporter);

        // The van is a separate object, and _instant is passed on to its Start.
        go = (GameObject)Instantiate(prefabTransporter);
        if (go != null)
        {
            transporter = go.GetComponent<AnimalDelivery>();
            transporter.Start(_instant);
        }
    }

    string GenerateRequestText(int _id, string _animalName)
    {
        // Replaces every %NAME% in the adoption text with the animal's name.
        return AnimalData.GetAdoptionText(_id).Replace("%NAME%", _animalName);
    }

    public static void AddAvailableAnimalType(AnimalType _type)
    {
        // The index is the enum value; RemoveAvailableAnimalType clears the same entry.
        animalAvailable[(int)_type] = true;
    }

    public static void RemoveAvailableAnimalType(AnimalType _type)
    {
        animalAvailable[(int)_type] = false;
    }

    public static BoxCollider GetTutorialTarget(TutorialTarget _target)
    {
        // Only the skunkbox target is handled, returning the collider on the first box of the
        // first skunk house. Any other target logs an error and returns null.
        for (int i = 0; i < instance.houses.Length; i++)
        {
            if (_target == TutorialTarget.skunkbox && instance.houses[i].animalType == AnimalType.skunk)
                return instance.houses[i].boxes[0].GetComponent<BoxCollider>();
        }

        Debug.LogError("ParkManager: GetTutorialTarget(" + _target.ToString() + " not found!");
        return null;
    }
}
