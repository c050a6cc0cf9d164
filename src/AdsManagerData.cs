/*
 * ScriptableObject that holds the AdMob premium ad unit ids for iOS and Android plus two further
 * ids, reached through a lazily created shared Instance.
 */
using UnityEngine;

[ExecuteInEditMode]
[CreateAssetMenu (fileName = "AdsManagerData", menuName = "Template/AdsManagerData", order = 1)]
public class AdsManagerData : ScriptableObject {

	#region Private
	
	[SerializeField]
	public string iOS_admobPremiumAdUnit=string.Empty;
	
	[SerializeField]
	public string android_admobPremiumAdUnit=string.Empty;
	
	[SerializeField]
	public string iOS_revmobId=string.Empty;
	
	[SerializeField]
	public string android_revmobId=string.Empty;
	
	#endregion
			
	#region Static Private
	
	static AdsManagerData instance = null;
	
	#endregion
	
	#region Unity Inheritance
	#endregion
	
	#region Private Constructor
	private AdsManagerData(){}
	#endregion
	
	#region Get/Set
	
	/// <summary>
	/// Returns the Android field on every platform.
	/// </summary>
	public string RevmobId
	{
		get{
			return android_revmobId;
		}
	}
	
	/// <summary>
	/// On first use it loads the asset named AdsManagerData from a Resources folder. If there is
	/// none, it creates an in-memory instance whose ids are empty strings, so callers get an object
	/// but possibly empty ad unit ids.
	/// </summary>
	public static AdsManagerData Instance
	{
		get{
			if(instance == null) 
	      	{
	        	instance = Resources.Load("AdsManagerData") as AdsManagerData;
	        	if(instance == null) 
	        	{
	        	  // If not, create event handler data object
	        	  instance = ScriptableObject.CreateInstance<AdsManagerData>();
	        	}
			}
			
			return instance;
		}
	}
	
	#endregion
}
