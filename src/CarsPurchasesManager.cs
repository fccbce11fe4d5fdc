/*
 * Turns car indexes into store purchases and unlock flags. Index -1 means all cars, and indexes 1
 * to 3 set Car01 to Car03Purchased, which are bought as the second to fourth car products. On iOS
 * or Android, TryToPurchase only starts a Bridge purchase. Elsewhere it unlocks at once through
 * PurchaseCar, which sets flags, plays the sound, saves and disables the unlock-all button.
 * RefundCar clears the same flags and saves.
 */
using UnityEngine;
using AlleTro;
using UnionAssets.FLE;
using System;


[Serializable]
public class ItemPurchase {
	public float price;
	public int numItems;
	
	public UILabel priceLabel;
	public UILabel numItemsLabel;
}

public class CarsPurchasesManager : MonoBehaviour {

	public AudioClip purchaseSound;

	void Start(){

		// Registers itself in SingletonManager, so other code can reach this manager only after
		// Start has run.
		SingletonManager.Instance.carPurchasesManager = this;
	}

	public string GetPrice(int indexCar){
		
		//The ids in AppEventHandler must match the in-app purchase ids in iTunes Connect
		switch (indexCar) {
		case 1:
			return Bridge.getProductLocalizedPrice (AppEventHandler.SecondCarId);
		case 2:
			return Bridge.getProductLocalizedPrice (AppEventHandler.ThirdCarId);
		case 3:
			return Bridge.getProductLocalizedPrice (AppEventHandler.FourthCarId);
		default:
			// Index 0 or any unlisted index returns "Buy" without asking the store.
			return "Buy";
		}
		
	}

	public bool TryToPurchase(int indexCar){

		if (AppEventHandler.isiOSorAndroid) {
			// Marks a purchase as in progress and returns false, because the store result arrives
			// later. An index outside -1 to 3 buys nothing but still sets this flag.
			SingletonManager.Instance.PlayerBuying = true;

			switch (indexCar) {
			case -1://unlock all
				Bridge.buyProduct (AppEventHandler.UnLockAllId);
				break;
			case 1:
				Bridge.buyProduct (AppEventHandler.SecondCarId);
				break;
			case 2:
				Bridge.buyProduct (AppEventHandler.ThirdCarId);
				break;
			case 3:
				Bridge.buyProduct (AppEventHandler.FourthCarId);
				break;	
			}

		} else {
			PurchaseCar (indexCar);
			return true;
		}

		return false;
	}
	
	public void PurchaseCar(int indexCar){

		Debug.Log ("Purchase car: " + indexCar);

		// An unknown index changes no flag, yet the sound, the save and the button change still
		// run.
		switch (indexCar) {
		case -1:
			SingletonManager.Instance.Car01Purchased = 1;
			SingletonManager.Instance.Car02Purchased = 1;
			SingletonManager.Instance.Car03Purchased = 1;
			break;
		case 1:
			SingletonManager.Instance.Car01Purchased = 1;
			break;
		case 2:
			SingletonManager.Instance.Car02Purchased = 1;
			break;
		case 3:
			SingletonManager.Instance.Car03Purchased = 1;
			break;
		}
		
		PlayPurchaseSound ();

		SingletonManager.Instance.SaveData();
		
		SingletonManager.Instance.mainMenu.DisableUnlockAllButton ();
	}

	public void RefundCar(int indexCar){
		
		Debug.Log ("Refund car: " + indexCar);
		
		switch (indexCar) {
		case -1:
			SingletonManager.Instance.Car01Purchased = 0;
			SingletonManager.Instance.Car02Purchased = 0;
			SingletonManager.Instance.Car03Purchased = 0;
			break;
		case 1:
			SingletonManager.Instance.Car01Purchased = 0;
			break;
		case 2:
			SingletonManager.Instance.Car02Purchased = 0;
			break;
		case 3:
			SingletonManager.Instance.Car03Purchased = 0;
			break;
		}
		
		SingletonManager.Instance.SaveData();
	}

	private void PlayPurchaseSound(){
		SingletonManager.Instance.audioManager.Play (purchaseSound, Vector3.zero, false);
	}


	
}
