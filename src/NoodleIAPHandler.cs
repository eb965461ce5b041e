/*
 * Handles in-app billing for two products: a consumable "undopurchase" and a permanent "funlock".
 * Start subscribes handlers to the billing manager's static events and starts billing. Once
 * billing is reported supported, owned purchases and prices are queried. Query results restore the
 * unlock, consume any owned undo pack, and fill price labels and buttons on the UnlockManager um.
 * The undos themselves are granted only when a consume succeeds.
 */
using UnityEngine;
using System.Collections.Generic;
using Prime31;

public class NoodleIAPHandler : MonoBehaviour{
	public UnlockManager um;
	private bool initialized;

	public static NoodleIAPHandler instance;

	// Use this for initialization
	void Start () {
		instance = this;
		// The supported and not-supported handlers are attached before init is called. um.ready
		// and the first inventory query depend on billingSupportedEvent.
		GoogleIABManager.billingSupportedEvent += onBillingSupported;
		GoogleIABManager.billingNotSupportedEvent += onBillingNotSupported;
		GoogleIAB.init("YOUR_GOOGLE_PLAY_LICENSE_KEY");
		GoogleIABManager.queryInventorySucceededEvent += onQuery;
		GoogleIABManager.queryInventoryFailedEvent += failQuery;

		GoogleIABManager.purchaseSucceededEvent += onPurchaseSuccess;
		GoogleIABManager.purchaseFailedEvent += onPurchaseFail;
		GoogleIABManager.consumePurchaseSucceededEvent += onConsumeSuccess;
		GoogleIABManager.consumePurchaseFailedEvent += onConsumeFail;
	}
	
	public void restore(){
		// Restoring reuses the inventory query; results arrive in onQuery or failQuery.
		GoogleIAB.queryInventory(new string[]{"undopurchase", "funlock"});
	}
	
	public void buyUnlock(){
		GoogleIAB.purchaseProduct("funlock");
	}
	
	public void buyUndo(){
		Debug.Log ("buy undo");
		GoogleIAB.purchaseProduct("undopurchase");
	}
	
	private void onBillingSupported(){
		initialized = true;
		um.ready = true;
		GoogleIAB.queryInventory(new string[]{"undopurchase", "funlock"});
	}
	
	private void onBillingNotSupported( string error ){
		Debug.Log("onBillingNotSupported: " + error);
	}
	
	private void onQuery(List<GooglePurchase> p, List<GoogleSkuInfo> skus){
		Debug.Log("Query success");
		foreach(GooglePurchase purchase in p){
			Debug.Log("P: " + purchase);
			// An undo pack still owned is consumed, which makes it buyable again and grants its
			// undos in onConsumeSuccess.
			if(purchase.productId == "undopurchase"){
				GoogleIAB.consumeProduct("undopurchase");
			}else if(purchase.productId == "funlock"){
				// A restored unlock passes false for both flags, while a fresh purchase in
				// onPurchaseSuccess passes true.
				um.unlockContent(false, false);
			}
		}

		foreach(GoogleSkuInfo sku in skus){
			Debug.Log("Skus: " + sku);
			if(sku.productId == "undopurchase"){
				um.UndoCost.text = "• +100 Undos // <#94B77B>" + sku.price;
				um.undoButton.enable();
			}else if(sku.productId == "funlock"){
				Debug.Log ("unlock all features");
				um.FullCost.text = "• Unlock Full Features // <#94B77B>" + sku.price;
				um.fullButton.enable();
			}
		}

		um.restoreButton.enable();
		um.restoreButtonText.text = "• Restore Unlock";
		um.restoreButton.enabled = true;
		// The busy indicator is hidden on each query outcome: success here, failure in failQuery.
		um.idler.hide();
	}


	
	private void failQuery(string a){
		um.idler.hide();
		Debug.Log("Fail: " + a);
	}

	private void purchaseUnlock(){
		GoogleIAB.purchaseProduct("funlock");
	}
	
	private void onPurchaseSuccess(GooglePurchase p){
		Debug.Log("purchase success");
		
		if(p.productId == "undopurchase"){
			Debug.Log("undopurchase success");
			// Bought undo packs are not granted here. The consume step triggers onConsumeSuccess,
			// which adds the undos.
			GoogleIAB.consumeProduct("undopurchase");
		}else if(p.productId == "funlock"){
			um.unlockContent(true, true);
		}
	}
	
	private void onPurchaseFail(string s, int i){
		um.idler.hide();
		Debug.Log("Purchase failed");
		Debug.Log("s: " + s);
		Debug.Log("i: " + i);
	}
	
	private void onConsumeSuccess(GooglePurchase p){
		Debug.Log("onConsumeSuccess");
		if(p.productId == "undopurchase"){
			Debug.Log("onConsumeSuccess undopurchase");
			um.addUndos();
		}
	}
	
	private void onConsumeFail(string s){
		Debug.Log("onConsumeFail: " +s);
	}

	
	// Update is called once per frame
	void Update () {
		
	}
}
