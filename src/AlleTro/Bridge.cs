/*
 * Lets game code reach Android services (Google Play sign-in and leaderboards, in-app billing,
 * notifications, sharing, package checks) and Heyzap ads through one static class. Callers first
 * attach handlers to the public static Action fields, then call addEventListener with one of the
 * string constants. That registers one of the *Delegate methods on the plugin, which unpacks the
 * plugin's event or result object and invokes the matching Action. Every Action and event starts
 * as an empty lambda, so invoking one with no subscribers does nothing instead of throwing.
 * Several methods have empty bodies and do nothing here.
 */
using System;
using UnityEngine;
using Heyzap;
using System.IO;
using UnionAssets.FLE;

namespace AlleTro
{
	public class Bridge : MonoBehaviour
	{
	
		#region GameCenter

		/// <summary>
		/// Raised only by OnGameCenterAuthDelegate, which always passes true. Assigning with =
		/// replaces every earlier subscriber, so use +=.
		/// </summary>
		public static Action<bool> OnGameCenterAuth = a => {};
		/// <summary>
		/// Receives the request's success flag and the player's score, or 0 when no score of the
		/// player was found on the board.
		/// </summary>
		public static Action<bool, int> OnScoreLoaded = (a,b) => {};
		public static Action OnApplicationDidBecomeActive = () => {};
		public static Action OnPlayerDisconnected = () => {};
		/// <summary>
		/// Receives the checked package name and the check's success flag, from
		/// checkPackageInstalled.
		/// </summary>
		public static Action<string, bool> OnPackageInstalled = (a,b) => {};
		public static Action<byte[], string> OnTokenReceived = (a,b) => {};
		/// <summary>
		/// Event ids for addEventListener and removeEventListener. ApplicationDidBecomeActive,
		/// DeviceTokenRecieved and RemoteNotificationReceived have no case in either switch, so
		/// passing them registers nothing.
		/// </summary>
		public const string ApplicationDidBecomeActive = "APPLICATION_DID_BECOME_ACTIVE";
		public const string PlayerDisconnected = "PLAYER_DISCONNECTED";
		public const string PackageInstalled = "PACKAGE_INSTALLED";
		public const string GameCenterPlayerAuthenticated = "GAME_CENTER_PLAYER_AUTHENTICATED";
		public const string GameCenterLeaderboardScoreLoaded = "GAME_CENTER_LEADERBOARD_SCORE_LOADED";
		public const string DeviceTokenRecieved = "DEVICE_TOKEN_RECEIVED";
		public const string RemoteNotificationReceived = "REMOTE_NOTIFICATION_RECEIVED";

		#endregion

		#region InAppPurchases

		/// <summary>
		/// Arguments are an empty first string, the purchase SKU, a message constant or empty
		/// string, and the success flag.
		/// </summary>
		public static Action<string,string,string,bool> OnTransactionComplete = (a,b,c,d) => {};
		public static Action<bool> OnStoreKitInitComplete = a => {};
		public static Action<bool> OnRestoreComplete = a => {};
		public static Action<bool> OnBillingConnected = a => {};
		public static Action<bool> OnRetrieveProductFinished = a => {};
		public static Action<bool,string,string> OnProductConsumed = (a,b,c) => {};
		public const string Purchased = "Purchased";
		public const string Deferred = "Deferred";
		public const string Failed = "Failed";
		public const string Restored = "Restored";
		public const string SKErrorUnknown = "SKErrorUnknown";
		public const string SKErrorClientInvalid = "SKErrorClientInvalid";
		public const string SKErrorPaymentInvalid = "SKErrorPaymentInvalid";
		public const string SKErrorStoreProductNotAvailable = "SKErrorStoreProductNotAvailable";
		public const string SKErrorPaymentNotAllowed = "SKErrorPaymentNotAllowed";
		public const string SKErrorPaymentCancelled = "SKErrorPaymentCancelled";

		/// <summary>
		/// Billing event ids. addEventListener maps each one to the plugin's lowercase event name
		/// of the same words.
		/// </summary>
		public const string BillingSetupFinished = "ON_BILLING_SETUP_FINISHED";
		public const string RetrieveProductFinished = "ON_RETRIEVE_PRODUC_FINISHED";
		public const string ProductConsumed = "ON_PRODUCT_CONSUMED";
		public const string ProductPurchased = "ON_PRODUCT_PURCHASED";

		/// <summary>
		/// Message strings picked from a billing response code in OnTransactionCompleteDelegate and
		/// OnProductConsumedDelegate.
		/// </summary>
		public const string BillingResponseResultUserCanceled = "BILLING_RESPONSE_RESULT_USER_CANCELED";
		public const string BillingHelperUserCancelled = "BILLINGHELPERR_USER_CANCELLED";
		public const string BillingResponseResultBillingUnavailable = "BILLING_RESPONSE_RESULT_BILLING_UNAVAILABLE";
		public const string BillingResponseResultItemAlreadyOwned = "BILLING_RESPONSE_RESULT_ITEM_ALREADY_OWNED";
		public const string BillingResponseResultItemUnavailable = "BILLING_RESPONSE_RESULT_ITEM_UNAVAILABLE";
		public const string BillingResponseResultDeveloperError = "BILLING_RESPONSE_RESULT_DEVELOPER_ERROR";
		public const string BillingResponseResultError = "BILLING_RESPONSE_RESULT_ERROR";
		public const string BillingResponseResultItemNotOwned = "BILLING_RESPONSE_RESULT_ITEM_NOT_OWNED";


		public static void SubscribeInAppPurchases(){
				}

		/// <summary>
		/// Maps a Bridge id to a plugin event name and handler; an id with no case registers
		/// nothing. For PackageInstalled each call adds one more C# event subscription, so two
		/// calls make checkPackageInstalled run twice per result until removed twice.
		/// </summary>
		public static void addEventListener(string id){
			switch(id){
			case Bridge.GameCenterPlayerAuthenticated:
				GooglePlayConnection.instance.addEventListener("player_connected", OnGameCenterAuthDelegate);
				break;
				
			case Bridge.GameCenterLeaderboardScoreLoaded:
				GooglePlayManager.instance.addEventListener("score_request_received", OnScoreLoadedDelegate);
				break;
				
			case Bridge.PlayerDisconnected:
				GooglePlayConnection.instance.addEventListener("player_disconnected", OnPlayerDisconnectedDelegate);
				break;

			// The setup and product-retrieval handlers unsubscribe themselves after firing once.
			// Call addEventListener again before each loadStore or RetrieveProducDetails whose
			// outcome you need.
			case Bridge.BillingSetupFinished:
				AndroidInAppPurchaseManager.instance.addEventListener("on_billing_setup_finished", OnBillingConnectedDelegate);
				break;
			case Bridge.RetrieveProductFinished:
				AndroidInAppPurchaseManager.instance.addEventListener("on_retrieve_produc_finished", OnRetriveProductsFinishedDelegate);
				break;
			case Bridge.ProductConsumed:
				AndroidInAppPurchaseManager.instance.addEventListener("on_product_consumed", OnProductConsumedDelegate);
				break;
			case Bridge.ProductPurchased:
				AndroidInAppPurchaseManager.instance.addEventListener("on_product_purchased", OnTransactionCompleteDelegate);
				break;
			case Bridge.PackageInstalled:
				AndroidNativeUtility.instance.OnPackageCheckResult += checkPackageInstalled;
				break;
			}
		
		}

		/// <summary>
		/// Uses the same ids, event names and handler methods as addEventListener, so that the
		/// plugin can match and drop each registration.
		/// </summary>
		public static void removeEventListener (string eventID)
		{
			switch(eventID){
			case Bridge.GameCenterPlayerAuthenticated:
				GooglePlayConnection.instance.removeEventListener("player_connected", OnGameCenterAuthDelegate);
				break;
				
			case Bridge.GameCenterLeaderboardScoreLoaded:
				GooglePlayManager.instance.removeEventListener("score_request_received", OnScoreLoadedDelegate);
				break;
				
			case Bridge.PlayerDisconnected:
				GooglePlayConnection.instance.removeEventListener("player_disconnected", OnPlayerDisconnectedDelegate);
				break;
			
			case Bridge.BillingSetupFinished:
				AndroidInAppPurchaseManager.instance.removeEventListener("on_billing_setup_finished", OnBillingConnectedDelegate);
				break;
			case Bridge.RetrieveProductFinished:
				AndroidInAppPurchaseManager.instance.removeEventListener("on_retrieve_produc_finished", OnRetriveProductsFinishedDelegate);
				break;
			
			case Bridge.ProductConsumed:
				AndroidInAppPurchaseManager.instance.removeEventListener("on_product_consumed", OnProductConsumedDelegate);
				break;
				
			case Bridge.ProductPurchased:
				AndroidInAppPurchaseManager.instance.removeEventListener("on_product_purchased", OnTransactionCompleteDelegate);
				break;
			case Bridge.PackageInstalled:
				AndroidNativeUtility.instance.OnPackageCheckResult -= checkPackageInstalled;
				break;
			}
		}
		
		/// <summary>
		/// The outcome arrives through player_connected, and through OnGameCenterAuth only if
		/// GameCenterPlayerAuthenticated was subscribed first.
		/// </summary>
		public static void initGameCenterManager(){
			GooglePlayConnection.instance.connect();
		}

		/// <summary>
		/// Billing setup is reported through on_billing_setup_finished to
		/// OnBillingConnectedDelegate and then OnBillingConnected.
		/// </summary>
		public static void loadStore(){
			AndroidInAppPurchaseManager.instance.loadStore();
		}

		public static void addProduct(string packId){
			AndroidInAppPurchaseManager.instance.addProduct(packId);
		}

		public static void buyProduct(string productId){
			AndroidInAppPurchaseManager.instance.purchase(productId);
		}

		public static void restorePurchases(){
			
		}

		/// <summary>
		/// Reads the price from the inventory filled by RetrieveProducDetails. Before that, or for
		/// an id the inventory lacks, the fallback text "BUY" is returned.
		/// </summary>
		public static string getProductLocalizedPrice(string productId){
			GoogleProductTemplate template =  AndroidInAppPurchaseManager.instance.inventory.GetProductDetails(productId);
			if(template != null){
				return template.price;
			}
			return "BUY";

		}
		public static void RetrieveProducDetails(){
			AndroidInAppPurchaseManager.instance.retrieveProducDetails();
		}
		public static bool IsProductPurchased(string packId){
			return AndroidInAppPurchaseManager.instance.inventory.IsProductPurchased(packId);
		}
		public static void Consume(string packId){
			AndroidInAppPurchaseManager.instance.consume(packId);

		}
		public static void CheckIsPackageInstalled(string packageId){
				AndroidNativeUtility.instance.CheckIsPackageInstalled(packageId);
		}

		public static void RequestNotificationPermissions(){
		
		}
		
		public static void CancelAllLocalNotifications(){
			AndroidNotificationManager.instance.CancelAllLocalNotifications();

		}

		public static void ApplicationIconBadgeNumber(int badges){
			
		}
		
		/// <summary>
		/// Only message and time reach the plugin; the title comes from AppEventHandler.gameName,
		/// and sound and badges are not passed on.
		/// </summary>
		public static void ScheduleNotification(int time, string message, bool sound, int badges){
			AndroidNotificationManager.instance.ScheduleLocalNotification(AppEventHandler.gameName, message, time);
		}
		
		public static void RegisterForRemoteNotifications(){

		}
		
		/// <summary>
		/// Sets a Heyzap network callback listener, then asks Chartboost to show its more-apps
		/// page, so that the page's later outcome is routed to the two Actions at the end of the
		/// class.
		/// </summary>
		public static void showMoreApps(){

			HeyzapAds.NetworkCallbackListener networkCallBackListener = new HeyzapAds.NetworkCallbackListener((network, callback) => {
				// Either of the two failure callbacks raises OnShowMoreAppFailed. Dismiss raises
				// OnProductViewDismissed, and any other callback raises nothing.
				if ( callback.Equals(HeyzapAds.NetworkCallback.CHARTBOOST_MOREAPPS_CLICK_FAILED) || callback.Equals(HeyzapAds.NetworkCallback.CHARTBOOST_MOREAPPS_FETCH_FAILED)) {
					// No more games was displayed
					OnShowMoreAppFailed();
				}
				else if (callback.Equals(HeyzapAds.NetworkCallback.CHARTBOOST_MOREAPPS_DISMISS)) {
					OnProductViewDismissed();
				}
			});
			
			// Set the listener
			HeyzapAds.SetNetworkCallbackListener(networkCallBackListener);
			
			
			// The listener is set before the show call, so callbacks caused by this show reach it.
			ChartboostSDK.Chartboost.showMoreApps(ChartboostSDK.CBLocation.Default);

		}

		public static void showMessage(string title, string message){
			AndroidMessage.Create (title,message);
		}


		/// <summary>
		/// Requests one all-time global score centred on the player. The answer comes via
		/// score_request_received to OnScoreLoadedDelegate when that event is subscribed.
		/// </summary>
		public static void loadCurrentPlayerScore(string leaderboardId){
			GooglePlayManager.instance.LoadPlayerCenteredScores(leaderboardId, GPBoardTimeSpan.ALL_TIME,  GPCollectionType.GLOBAL,1);
		}
		
		public static void reportScore(long score, string leaderboardId){
			// The plugin takes the leaderboard id first and the score second, the reverse of this
			// method's parameters.
			GooglePlayManager.instance.SubmitScoreById(leaderboardId, score);
		}
		
		public static void showLeaderboard(string leaderboardId){
			GooglePlayManager.instance.ShowLeaderBoardById(leaderboardId);
		}
		
		public static void showLeaderboards(){
			GooglePlayManager.instance.ShowLeaderBoardsUI();
		}

		public static void openUrl (string url)
		{
			Application.OpenURL(url);
		}

		public static void sendMail(string subject, string email){
			AndroidSocialGate.SendMail(string.Empty, string.Empty, subject, email);
		}
		public static void startShareIntent (string caption, string message)
		{
			AndroidSocialGate.StartShareIntent(caption, message);
		}

		public static void viewStoreProduct(string id){
			// The id is passed straight to Application.OpenURL, so it must already be a full URL.
			Application.OpenURL(id);
		}
		#endregion

		public static void EnableImmersiveMode()
		{
			ImmersiveMode.instance.EnableImmersiveMode();
		}

		/// <summary>
		/// Read live from the plugin on each access; nothing is cached here.
		/// </summary>
		public static bool IsStoreLoaded{
			get{
					return AndroidInAppPurchaseManager.instance.IsInventoryLoaded;
			}
		}

		public static bool IsPlayerConnected{
			get{
					// True only for STATE_CONNECTED; any other connection state reads as false.
					return GooglePlayConnection.state== GPConnectionState.STATE_CONNECTED;
			}
		}

		public static bool IsConnected{
			get{
					return AndroidInAppPurchaseManager.instance.IsConnectd;
			}
		}


		public static void UnlockAchievement(string id){
			GooglePlayManager.instance.UnlockAchievement(id);
		}
		
		#region IAPManager event Handler
		/// <summary>
		/// Registered for player_connected, so it reports success only.
		/// </summary>
		public static void OnGameCenterAuthDelegate(){
			OnGameCenterAuth.Invoke(true);
		}

		public static void OnScoreLoadedDelegate(CEvent e){
			GooglePlayResult result = e.data as GooglePlayResult;
			// Reads the board named by AppEventHandler.LeaderboardId, not the id given to
			// loadCurrentPlayerScore, so the two must be the same for the right score to come
			// back.
			GPLeaderBoard target = GooglePlayManager.instance.GetLeaderBoard(AppEventHandler.LeaderboardId);
			
			if(target != null){
				// Looks up the same all-time global slice that loadCurrentPlayerScore requested.
				GPScore score = target.GetCurrentPlayerScore(GPBoardTimeSpan.ALL_TIME,  GPCollectionType.GLOBAL);
				if(score != null){
					// The success flag comes from the request result, and the long score is cast
					// to int.
					OnScoreLoaded.Invoke(result.isSuccess,(int)score.score);
					return;
				}
			}
			// No score of the player's on the board: a loaded score of 0.
			OnScoreLoaded.Invoke(result.isSuccess, 0);

		}

		public static void OnPlayerDisconnectedDelegate(){
			OnPlayerDisconnected.Invoke ();
		}
		
		public static void OnBillingConnectedDelegate(CEvent e){
			
			// The handler removes itself before raising OnBillingConnected, so one
			// addEventListener call yields at most one notification.
			BillingResult result = e.data as BillingResult;
			AndroidInAppPurchaseManager.instance.removeEventListener("on_billing_setup_finished", OnBillingConnectedDelegate);

			OnBillingConnected (result.isSuccess);

		}
		
		public static void OnRetriveProductsFinishedDelegate(CEvent e){
			// Same one-shot pattern as OnBillingConnectedDelegate: unsubscribes first, then
			// reports the success flag.
			BillingResult result = e.data as BillingResult;
			AndroidInAppPurchaseManager.instance.removeEventListener("on_retrieve_produc_finished", OnRetriveProductsFinishedDelegate);
			OnRetrieveProductFinished (result.isSuccess);
			
		}
		
		public static void OnTransactionCompleteDelegate(CEvent e){
			BillingResult result = e.data as BillingResult;
			string message = "";
			// Turns the response code into a message constant: for example, 7 gives
			// BillingResponseResultItemAlreadyOwned and -1005 gives BillingHelperUserCancelled.
			// Any code without a case leaves the message empty.
			switch(result.response){
			case 1:
				message = BillingResponseResultUserCanceled;
				break;
			case -1005:
				message = BillingHelperUserCancelled;
				break;
				
			case 3:
				message = BillingResponseResultBillingUnavailable;
				break;
				
			case 7:
				message = BillingResponseResultItemAlreadyOwned;
				break;
				
			case 4:
				message = BillingResponseResultItemUnavailable;
				break;
				
			case 5:
				message = BillingResponseResultDeveloperError;
				break;
				
			case 6:
				message = BillingResponseResultError;
				break;
				
			case 8:
				message = BillingResponseResultItemNotOwned;
				break;
			}
			
			// The first argument is always string.Empty, and the SKU is read from result.purchase.
			OnTransactionComplete(string.Empty, result.purchase.SKU, message, result.isSuccess);

		}
		
		public static void OnProductConsumedDelegate(CEvent e){
			BillingResult result = e.data as BillingResult;
			
			string message = "";
			// Same code-to-message table as OnTransactionCompleteDelegate; keep the two in step
			// when changing either.
			switch(result.response){
			case 1:
				message = BillingResponseResultUserCanceled;
				break;
			case -1005:
				message = BillingHelperUserCancelled;
				break;
				
			case 3:
				message = BillingResponseResultBillingUnavailable;
				break;
				
			case 7:
				message = BillingResponseResultItemAlreadyOwned;
				break;
				
			case 4:
				message = BillingResponseResultItemUnavailable;
				break;
				
			case 5:
				message = BillingResponseResultDeveloperError;
				break;
				
			case 6:
				message = BillingResponseResultError;
				break;
				
			case 8:
				message = BillingResponseResultItemNotOwned;
				break;
			}
			
			// The argument order differs from OnTransactionComplete: success flag first, then SKU
			// and message.
			OnProductConsumed(result.isSuccess, result.purchase.SKU, message);
		}

		public static void checkPackageInstalled(AN_PackageCheckResult result){
			// A null result is dropped without raising OnPackageInstalled.
			if(result != null){
				OnPackageInstalled(result.packageName,result.IsSucceeded);
			}
		}
		#endregion


		#region Analytics
		
		/// <summary>
		/// The analytics methods have empty bodies, so calls to them have no effect.
		/// </summary>
		public void startSessionGoogleAnalytics() {
		}

		public static void EnableAdvertisingIdCollection(bool mode){
		}
		public void stopSessionGoogleAnalytics() {
		}
		
		public void logEventGoogleAnalytics(string eventCategory, string eventAction) {
		}
		
		public void logEventGoogleAnalytics(string eventCategory, string eventAction, string eventLabel) {
		}	

		public void logEventGoogleAnalytics(string eventCategory, string eventAction, string eventLabel, int eventValue) {
		}
		
		public void logScreenGoogleAnalytics(string title) {
		}
		#endregion

		#region Heyzap Ads
		public const string FlagDisableAutomaticFetching = "FLAG_DISABLE_AUTOMATIC_FETCHING";
		public const string FlagNoOptions = "FLAG_NO_OPTIONS";
		public const string InterstitialAdDisplayListenerHeyzap = "InterstitialAdDisplayListener";
		public const string VideoAdDisplayListenerHeyzap = "VideoAdDisplayListener";
		public const string IncentivizedAdDisplayListenerHeyzap = "IncentivizedAdDisplayListener";
		public static event Action<string, string> InterstitialAdDisplayListenerDelegate 	= (a,b) => {};
		public static event Action<string, string> VideoAdDisplayListenerDelegate 			= (a,b) => {};
		public static event Action<string, string> IncentivizedAdDisplayListenerDelegate 	= (a,b) => {};

		/// <summary>
		/// Translates the string flag into the Heyzap start flag. Any other flag value matches no
		/// case and starts nothing.
		/// </summary>
		public static void startHeyzapAds(string ID, string flag)
		{
			switch(flag)
			{
			case FlagDisableAutomaticFetching:
				HeyzapAds.start(ID, HeyzapAds.FLAG_DISABLE_AUTOMATIC_FETCHING);
				break;

			case FlagNoOptions:
				HeyzapAds.start(ID, HeyzapAds.FLAG_NO_OPTIONS);
				break;
			}
		}

		/// <summary>
		/// Hooks the relay method for the given tag; a tag with no case hooks nothing.
		/// </summary>
		public static void setDisplayListenerHeyzapAds(string tag)
		{
			switch(tag)
			{
			case InterstitialAdDisplayListenerHeyzap:
				HZInterstitialAd.setDisplayListener (InterstitialAdDisplayListener);
				break;	
			
			case VideoAdDisplayListenerHeyzap:
				HZVideoAd.setDisplayListener (VideoAdDisplayListener);
				break;
			
			case IncentivizedAdDisplayListenerHeyzap:
				HZIncentivizedAd.setDisplayListener (IncentivizedAdDisplayListener);
				break;
			}
		}

		public static void showMediationTestSuiteHeyzapAds()
		{
			HeyzapAds.showMediationTestSuite ();
		}

		public static void showHZInterstitialAd(string tag)
		{
			HZInterstitialAd.show (tag);
		}

		public static void showHZIncentivizedAd(string tag)
		{
			HZIncentivizedAd.show (tag);
		}

		public static void showHZVideoAd(string tag)
		{
			HZVideoAd.show (tag);		
		}

		public static void fetchHZInterstitialAd(string adID)
		{
			HZInterstitialAd.fetch (adID);
		}

		public static void fetchHZIncentivizedAd(string tag)
		{
			HZIncentivizedAd.fetch (tag);
		}

		public static void fetchHZVideoAd(string tag)
		{
			HZVideoAd.fetch (tag);		
		}
		public static bool isAvailableHZIncentivizedAd(string tag)
		{
			return HZIncentivizedAd.isAvailable (tag);	
		}

		//Display Listeners Methods
		public static void InterstitialAdDisplayListener(string state, string tag)
		{
			// Passes the plugin's state and tag unchanged to subscribers of the matching static
			// event; the video and incentivized relays below do the same.
			InterstitialAdDisplayListenerDelegate(state, tag);
		}

		public static void VideoAdDisplayListener(string state, string tag)
		{
			VideoAdDisplayListenerDelegate(state, tag);
		}

		public static void IncentivizedAdDisplayListener(string state, string tag)
		{
			IncentivizedAdDisplayListenerDelegate(state, tag);
		}



		#endregion

		#region Playhaven
		public static event Action<int> badgeCountRequestSucceededEventPlayhaven 	= a => {};
		public static event Action<string> badgeCountRequestFailedEventPlayhaven 	= a => {};
		public static event Action<string,string> contentDismissedEventPlayhaven 		= (a,b) => {};
		public static event Action<string,string> contentRequestFailedEventPlayhaven 	= (a,b) => {};
		#endregion

		#region More App Event Handlers
		/// <summary>
		/// Raised from the listener that showMoreApps sets: on dismiss, and on either Chartboost
		/// failure.
		/// </summary>
		public static Action OnProductViewDismissed = () => {};
		public static Action OnShowMoreAppFailed = () => {};
		#endregion
	}
}
