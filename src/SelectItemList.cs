/*
 * Runs the pre-level item picker. It builds a card for every item with a stored count above 0 and
 * lets the player move up to three of them into the UserData slots Slot1 to Slot3, mirroring each
 * choice on the HUD slot images. Each item gets two clones of prototypeItem: one under this object
 * (available) and one under inventory (chosen). They sit at the same index in list and
 * listInventory, so one index moves a card between sides. OnEnable validates saved slots before
 * building cards because CreateItem reads them to place each card.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class SelectItemList : MonoBehaviour {
	public GameObject dialog;
	public SelectItem prototypeItem;
	public Sprite shield;
	public Sprite reflectx2;
    public Sprite doubleCannon;
    public Sprite multi;
    public Sprite sniper;
    public Sprite heaven;
    public Sprite trap;
    public Sprite laser;
    
	public Transform inventory;
	public GameCountDown countDown;
	public Text levelName;
	
	/// <summary>
	/// Available cards, chosen cards, and the chosen cards currently filling a slot. The first two
	/// lists grow together in CreateItem, so their indexes match.
	/// </summary>
	List<SelectItem> list = new List<SelectItem>();
	List<SelectItem> listInventory = new List<SelectItem>();
	List<SelectItem> inventorySelect = new List<SelectItem>();

	void Awake() {
		// Sets the shared pause flag as soon as the dialog object wakes.
		Tank3D.isPause = true;
	}

	void OnEnable () {
		// The title is the localized mission name (key lowercased, underscores removed), then the
		// localized word for level and the level number.
		levelName.text = LanguageManager.instance.GetStringByKey(UserData.instance.PlayingMission.Replace("_", string.Empty).ToLower()) + ": " + LanguageManager.instance.GetStringByKey("level") + " " + UserData.instance.PlayingLevel.ToString();

		// Slots are cleaned first, so CreateItem sees only slots that point at items still in
		// stock.
		CheckLegalSlot(1, UserData.instance.Slot1);
		CheckLegalSlot(2, UserData.instance.Slot2);
		CheckLegalSlot(3, UserData.instance.Slot3);

        // The prototype is switched on only while cloning, so each copy starts active; it is
        // hidden again at the end.
        prototypeItem.gameObject.SetActive(true);
		if(UserData.instance.EnergyShieldSecond > 0) {
			CreateItem(ItemId.SHIELD, shield, UserData.instance.EnergyShieldSecond);
		}

        if (UserData.instance.ReflectX2Amount > 0)
        {
			CreateItem(ItemId.REFLECTX2, reflectx2, UserData.instance.ReflectX2Amount);
		}

        if (UserData.instance.DoubleCannon > 0)
        {
            CreateItem(ItemId.DOUBLE, doubleCannon, UserData.instance.DoubleCannon);
        }

        if (UserData.instance.MultipleCannon > 0)
        {
            CreateItem(ItemId.MULTI, multi, UserData.instance.MultipleCannon);
        }

        if (UserData.instance.FollowCannon > 0)
        {
            CreateItem(ItemId.SNIPER, sniper, UserData.instance.FollowCannon);
        }

        if (UserData.instance.HeavenCannon > 0)
        {
            CreateItem(ItemId.HEAVEN, heaven, UserData.instance.HeavenCannon);
        }

        if (UserData.instance.TrapCannon > 0)
        {
            CreateItem(ItemId.TRAP, trap, UserData.instance.TrapCannon);
        }

        if (UserData.instance.LaserCannon > 0)
        {
            CreateItem(ItemId.LASER, laser, UserData.instance.LaserCannon);
        }
        
		prototypeItem.gameObject.SetActive(false);
	}

	private void CreateItem(ItemId id, Sprite sprite, int amount) {
		// Setting transform.parent keeps world scale, so localScale is reset to one.
		GameObject obj = Instantiate(prototypeItem.gameObject);
		obj.transform.parent = transform;
		obj.transform.localScale = Vector3.one;
		SelectItem item = obj.GetComponent<SelectItem>();
		item.selectItemList = this;
		// index is the card's position in list at creation, which is also its inventory twin's
		// position in listInventory.
		item.index = list.Count;
		item.IsInInventory = false;
		item.id = id;
		item.icon.sprite = sprite;
		item.amount.text = amount.ToString();
		
		list.Add(item);
		
		GameObject inventoryObj = Instantiate(prototypeItem.gameObject);
		inventoryObj.transform.parent = inventory;
		inventoryObj.transform.localScale = Vector3.one;
		SelectItem inventoryItem = inventoryObj.GetComponent<SelectItem>();
		inventoryItem.selectItemList = this;
		inventoryItem.IsInInventory = true;
		inventoryItem.index = listInventory.Count;
		inventoryItem.id = id;
		inventoryItem.icon.sprite = sprite;
		inventoryItem.amount.text = amount.ToString();
		
		listInventory.Add(inventoryItem);

		// A card already named by a saved slot starts on the chosen side and fills the HUD image
		// of the first slot holding its id.
		if(UserData.instance.Slot1 == id.ToString() || UserData.instance.Slot2 == id.ToString() || UserData.instance.Slot3 == id.ToString()) {
			inventoryObj.SetActive (true);
			obj.SetActive (false);
			
			inventorySelect.Add (inventoryItem);
			
			if(UserData.instance.Slot1 == id.ToString()) {
				HUDController.instance.slot1.sprite = sprite;
				HUDController.instance.slot1.gameObject.SetActive(true);
			} else if(UserData.instance.Slot2 == id.ToString()) {
				HUDController.instance.slot2.sprite = sprite;
				HUDController.instance.slot2.gameObject.SetActive(true);
			} else if(UserData.instance.Slot3 == id.ToString()) {
				HUDController.instance.slot3.sprite = sprite;
				HUDController.instance.slot3.gameObject.SetActive(true);
			}
			
		} else {
			inventoryObj.SetActive (false);
			obj.SetActive (true);
		}
	}

	public void AddToInventory(int index) {
		// The first two guards stop a fourth pick and a second pick of a card already on the
		// chosen side.
		if(inventorySelect.Count >= 3) {
			return ;
		}

		if(listInventory[index].gameObject.activeSelf) {
			return ;
		}

		// With no slot string empty there is no free slot, so the card stays where it is.
		if(UserData.instance.Slot1 != string.Empty && UserData.instance.Slot2 != string.Empty && UserData.instance.Slot3 != string.Empty) {
			return ;
		}

		list[index].gameObject.SetActive (false);
		listInventory[index].gameObject.SetActive (true);

		// The first empty slot wins. With Slot1 "SHIELD" and Slot2 empty, the card is stored in
		// Slot2 and shown on HUD slot 2.
		if(UserData.instance.Slot1 == string.Empty) {
			UserData.instance.Slot1 = listInventory[index].id.ToString();
			HUDController.instance.slot1.sprite = listInventory[index].icon.sprite;
			HUDController.instance.slot1.gameObject.SetActive(true);
			
			inventorySelect.Add (listInventory[index]);
		} else if(UserData.instance.Slot2 == string.Empty) {
			UserData.instance.Slot2 = listInventory[index].id.ToString();
			HUDController.instance.slot2.sprite = listInventory[index].icon.sprite;
			HUDController.instance.slot2.gameObject.SetActive(true);
			
			inventorySelect.Add (listInventory[index]);
		} else if(UserData.instance.Slot3 == string.Empty) {
			UserData.instance.Slot3 = listInventory[index].id.ToString();
			HUDController.instance.slot3.sprite = listInventory[index].icon.sprite;
			HUDController.instance.slot3.gameObject.SetActive(true);
			
			inventorySelect.Add (listInventory[index]);
		}
	}

	public void RemoveFromInventory(int index) {
		// Clears only the first slot holding this id and hides its HUD image, then moves the card
		// back to the available side.
		string id = listInventory[index].id.ToString();

		if(UserData.instance.Slot1 == id) {
			UserData.instance.Slot1 = string.Empty;
			HUDController.instance.slot1.gameObject.SetActive(false);
		} else if(UserData.instance.Slot2 == id) {
			UserData.instance.Slot2 = string.Empty;
			HUDController.instance.slot2.gameObject.SetActive(false);
		} else if(UserData.instance.Slot3 == id) {
			UserData.instance.Slot3 = string.Empty;
			HUDController.instance.slot3.gameObject.SetActive(false);
		}
		
		inventorySelect.Remove (listInventory[index]);
		
		listInventory[index].gameObject.SetActive (false);
		list[index].gameObject.SetActive (true);
	}

	private void CheckLegalSlot(int slotIndex, string slot) {
		bool removeSlot = false;
		// Null counts as empty and is rewritten as string.Empty, which is the value AddToInventory
		// compares against.
		if(string.IsNullOrEmpty(slot)) {
			removeSlot = true;
		}

		// A slot naming an item whose count is 0 is freed. For example, Slot2 "LASER" with
		// LaserCannon 0 becomes empty.
		if(slot == ItemId.SHIELD.ToString() && UserData.instance.EnergyShieldSecond == 0) {
			removeSlot = true;
		} else if(slot == ItemId.REFLECTX2.ToString() && UserData.instance.ReflectX2Amount == 0) {
			removeSlot = true;
		} else if(slot == ItemId.DOUBLE.ToString() && UserData.instance.DoubleCannon == 0) {
            removeSlot = true;
        } else if (slot == ItemId.MULTI.ToString() && UserData.instance.MultipleCannon == 0) {
            removeSlot = true;
        } else if (slot == ItemId.SNIPER.ToString() && UserData.instance.FollowCannon == 0) {
            removeSlot = true;
        } else if (slot == ItemId.HEAVEN.ToString() && UserData.instance.HeavenCannon == 0) {
            removeSlot = true;
        } else if (slot == ItemId.TRAP.ToString() && UserData.instance.TrapCannon == 0) {
            removeSlot = true;
        } else if (slot == ItemId.LASER.ToString() && UserData.instance.LaserCannon == 0) {
            removeSlot = true;
        }

		if(removeSlot) {
			if(slotIndex == 1) {
				UserData.instance.Slot1 = string.Empty;
			} else if(slotIndex == 2) {
				UserData.instance.Slot2 = string.Empty;
			} else if(slotIndex == 3) {
				UserData.instance.Slot3 = string.Empty;
			}
		}
	}
	
	public void OnOK() {
		// The picks are already saved by the add and remove calls, so confirming only shows the
		// countdown and hides the dialog.
		countDown.gameObject.SetActive (true);
		dialog.SetActive (false);
	}

	public void OnMenu() {
		SceneManager.instance.LoadScene(SceneName.menu);
	}
}
