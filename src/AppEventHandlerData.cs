/*
 * ScriptableObject of app settings: bundle, name, leaderboard and account values in Free, Full and
 * Android variants, plus store products, reminder notifications and achievement thresholds. Its
 * properties return the Android variants and the base product list. Instance loads the shared
 * asset lazily, or creates one when it is missing.
 */
using UnityEngine;

[ExecuteInEditMode]
[CreateAssetMenu (fileName = "AppEventHandlerData", menuName = "Template/AppEventHandlerData", order = 1)]
public class AppEventHandlerData : ScriptableObject {
	
	/// <summary>
	/// AppEventHandler.Start unlocks every player whose prize is Free at each launch.
	/// </summary>
	public enum PrizeType { 
		Free, 
		Coins, 
		Euros,
	}
	
	public enum Account { 
		None, 
		AlleTro,
		Wellanor,
		Dradarel,
		JalviTra 
	}
	
	[SerializeField]
	public Account accountiOS = Account.Wellanor;
	
	[SerializeField]
	public Account accountAndroid = Account.Wellanor;
	
	[SerializeField]
	public string bundleVersionFree = "1.0.0"; 

	[SerializeField]
	public string bundleVersionFull = "1.0.0"; 
	
	[SerializeField]
	public string bundleVersionAndroid = "1.0.0"; 
	
	[SerializeField]
	public string bundleIdFree = "com.Car.Speed.Racing.CSR"; 

	[SerializeField]
	public string bundleIdFull = "com.Car.Speed.Racing.CSR"; 
	
	[SerializeField]
	public string bundleIdAndroid = "com.Car.Speed.Racing.CSR"; 
	
	[SerializeField]
	public string gameNameFree = "Car Speed Racing"; 
	
	[SerializeField]
	public string gameNameFull = "Car Speed Racing"; 

	[SerializeField]
	public string gameNameAndroid = "Car Speed Racing"; 
	
	[SerializeField]
	public string companyNameiOS = "Northwind Studio S.L"; 
	
	[SerializeField]
	public string companyNameAndroid = "Wellanor Games"; 
	
	[SerializeField]
	public string codeGame = "D030";
	
	[SerializeField]
	public string leaderboardIdFree="gc.topspeedrunnerfree.wellanorgames.com"; 
	
	[SerializeField]
	public string leaderboardIdFull="gc.topspeedrunnerfree.wellanorgames.com"; 
	
	[SerializeField]
	public string leaderboardIdAndroid="gc.topspeedrunnerfree.wellanorgames.com"; 
	
	[SerializeField]
	public int bundleVersionCodeAndroid;
	
	//2, 5, 7, 15, 24, 30 and 60 days, in seconds
	[SerializeField]
	int[] notificationsTime = new int[] {172800, 432000, 604800, 1296000, 2074000, 2592000, 5184000};
	/// <summary>
	/// Paired by index with notificationsTime: the notification at the i-th delay uses the i-th
	/// text.
	/// </summary>
	[SerializeField]
	string[] notificationsText = new string[] {
		"This is crazy! What is going on?", 
		"What?! Someone just beat your high score!", 
		"WOOOW! There is some heavy competition, Can you handle it?!",
		"OMG! How did you do that?! Show me your skills!", 
		"How is this possible?! Check out!",
		"Hey! Its time to play!",
		"OMG?! Someone just beat your high score!"};
	
	/// <summary>
	/// A purchase matching entry i raises EventManager.OnUnlockPlayer(i), so the array index is the
	/// player index that unlock receives.
	/// </summary>
	[SerializeField]
	public PlayerData[] playerProducts;
	
	[SerializeField]
	public PlayerData[] playerProductsFullVersion;
	
	[SerializeField]
	public ProductData unlockAllProduct;
	
	[SerializeField]
	public ProductData noAdsProduct;
	
	[SerializeField]
	public Texture2D[] dummyIconsCrossPromotion;
	
	/// <summary>
	/// AppEventHandler compares productId with the id that a successful purchase reports.
	/// </summary>
	[System.Serializable]

	public class ProductData
	{
		public string productId;
		public string analytic;
		public ProductData(){
		}
	}
	
	/// <summary>
	/// The prize field decides whether AppEventHandler unlocks this player for free at launch.
	/// </summary>
	[System.Serializable]
	
	public class PlayerData : ProductData{
		public PrizeType prize;
		
		public bool coinsWithRestore;
		
		public int coins;
		public int[] upgradeSpeedCoins;

		public int[] upgradeTurboCoins;

		public int[] upgradeComboCoins;

		public int[] upgradeHitCoins;
		
			
		public PlayerData(){
		}
	}
	
	/// <summary>
	/// Paired by index with AchievementPoints: AppEventHandler unlocks entry i once the high score
	/// reaches AchievementPoints[i], so AchievementPoints must not have more entries than
	/// Achievements.
	/// </summary>
	[SerializeField]
	public string[] Achievements={"achievement_slow","achievement_regular","achievement_fast","achievement_faster","achievement_the_fastest"};
	[SerializeField]
	public int[] AchievementPoints = {5000, 15000, 30000, 45000, 60000};
	
	#region Private
	
	#endregion
	
	#region Static Private
	
	static AppEventHandlerData instance = null;
	
	#endregion
	
	#region Constructor
	private AppEventHandlerData(){}
	#endregion	
	
	#region Get/Set
	
	/// <summary>
	/// Like the other getters below, this returns the Android field; the iOS, Free and Full fields
	/// are not read through these properties.
	/// </summary>
	public Account account
	{
		get{
			return accountAndroid;
		}
	}
	
	
	
	public string BundleVersion
	{
		get{
			return bundleVersionAndroid;
		}
	}
	
	public string BundleId
	{
		get{
			return bundleIdAndroid;
		}
	}
	public string GameName
	{
		get{
			return gameNameAndroid;
		}
	}
	
	public string CompanyName
	{
		get{
			return companyNameAndroid;
		}
	}
	
	public string LeaderboardId
	{
		get{
			return leaderboardIdAndroid;
		}
	}
	
	public PlayerData[] PlayerProducts
	{
		get{
			return playerProducts;
		}
	}
	
	public int[] NotificationsTime
	{
		get{
			return notificationsTime;
		}
	}
	
	public string[] NotificationsText
	{
		get{
			return notificationsText;
		}
	}
	
	/// <summary>
	/// On first access it loads the AppEventHandlerData asset from Resources. If that asset is
	/// missing, it creates and caches a fresh instance that holds the field defaults declared here.
	/// </summary>
	public static AppEventHandlerData Instance
	{
		get{
			if(instance == null) 
	      	{
	        	instance = Resources.Load("AppEventHandlerData") as AppEventHandlerData;
	        	if(instance == null) 
	        	{
	        	  // If not, create event handler data object
	        	  instance = ScriptableObject.CreateInstance<AppEventHandlerData>();
	        	}
			}
			
			return instance;
		}
	}
	
	
	#endregion
	
}
