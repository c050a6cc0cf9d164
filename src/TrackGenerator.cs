/*
 * Builds one pool of inactive, off-screen blocks per theme in Awake and serves them through
 * EventManager. A request for a free block returns a pooled one or grows the pool by one. Place
 * and release events flip the block's free flag. The handlers are attached only while the
 * component is enabled.
 */
using System.Collections.Generic;
using UnityEngine;
	
public sealed class TrackGenerator : MonoBehaviour {
	
	#region EDITOR_VARIABLES
	
	public List<ThemeData> themeList;
	
	#endregion	
	
	#region PUBLIC_VARIABLES
	
	#endregion
	
	#region PRIVATE_VARIABLES
	
	private Dictionary<ThemeId, Theme> themesById;
	/// <summary>
	/// Parking spot for pooled objects that are not on the track; TrackManager parks released
	/// blocks at the same point.
	/// </summary>
	private Vector3 defaultPos = new Vector3(-1000f, -1000f, -1000f);
	
	#endregion
	
	#region MONOBEHAVIOUR
	
	private void Awake() {
		// Awake runs before OnEnable, so the pools exist before any handler can be called.
		initializeThemes();
	}
	
	private void OnEnable() {
		addListeners();
	}
	
	private void OnDisable() {
		removeListeners();
	}
	
	#endregion
	
	#region INIT_GENERATOR
	
	private void addListeners() {
		EventManager.AskForFreeBlock += new EventManager.AskForFreeBlockEventHandler(askForFreeBlockHandler);
		EventManager.PlaceBlock += new EventManager.PlaceBlockEventHandler(placeBlockHandler);
		EventManager.ReleaseBlock += new EventManager.ReleaseBlockEventHandler(releaseBlockHandler);
	}
	
	private void removeListeners() {
		// A new delegate over the same method equals the one that was added, so removal works.
		EventManager.AskForFreeBlock -= new EventManager.AskForFreeBlockEventHandler(askForFreeBlockHandler);
		EventManager.PlaceBlock -= new EventManager.PlaceBlockEventHandler(placeBlockHandler);
		EventManager.ReleaseBlock -= new EventManager.ReleaseBlockEventHandler(releaseBlockHandler);
	}
	
	private void initializeThemes() {
		themesById = new Dictionary<ThemeId, Theme>();
		
		// Each themeID in themeList must appear only once, or Dictionary.Add throws. Themes whose
		// prefab list is null or empty get no pool.
		for (int i = 0 ; i < themeList.Count ; i++) {
			ThemeData themeData = themeList[i];
			Theme theme = createTheme(themeData.prefabs, themeData.themeID);
			
			if (theme != null) {
				themesById.Add (themeData.themeID, theme);
			}
		}
	}
	
	private Theme createTheme(List<ThemeData.PrefabData>  prefabs, ThemeId themeID) {
		Theme theme = null;
		
		if (prefabs != null && prefabs.Count > 0) {
			theme = new Theme();
			
			for (int i = 0 ; i < prefabs.Count ; i++) {
				// Entries without a prefab are skipped, so a theme whose prefabs are all null
				// still gets an empty pool.
				if (prefabs[i].prefab != null) {
					fillTheme(theme, prefabs[i].prefab, prefabs[i].amount, themeID, prefabs[i].length);
				}
			}
		}
		
		return theme;
	}
	
	private void fillTheme(Theme theme, GameObject prefab, int amount, ThemeId themeID, float length) {
		for (int i = 0 ; i < amount ; i++) {
			GameObject obj = Instantiate (prefab, defaultPos, Quaternion.identity) as GameObject;
			// Size is read before AddBlock, so the bracket holds the block's own index, e.g. the
			// fourth block gets [3].
			obj.name = themeID + "[" + theme.Size + "]_" + prefab.name;
			obj.SetActive(false);
			theme.AddBlock (obj, themeID, length);
		}
	}
	
	#endregion
	
	#region GET_FREE_BLOCK
	
	private Block getFreeBlock(ThemeId themeID) {
		Theme theme = null;
		
		// An unknown theme returns null.
		if (themesById.TryGetValue (themeID, out theme)) {
			Block block = theme.GetFreeBlock();
			
			if (block == null) {
				block = increaseTheme(themeID, theme);
			}
			
			return block;
		}
		
		
		
		return null;
	}
	
	private Block increaseTheme(ThemeId themeID, Theme theme) {
		// Grows with one randomly chosen prefab entry; if that entry has no prefab, the request
		// returns null even when other entries are valid.
		ThemeData.PrefabData prefabData = getPrefab (themeID);
		if (prefabData != null && prefabData.prefab != null) {
			fillTheme(theme, prefabData.prefab, 1, themeID, prefabData.length);
			// AddBlock appends, so the new block is at index Size-1.
			return theme.GetBlock(theme.Size-1);
		}
		
		return null;
	}
	
	private ThemeData.PrefabData getPrefab(ThemeId themeID) {
		for (int i = 0 ; i < themeList.Count ; i++) {
			ThemeData themeData = themeList[i];
			if (themeData.themeID == themeID) {
				// The upper bound of Random.Range for integers is excluded, so every prefab entry
				// can be drawn.
				return themeData.prefabs[UnityEngine.Random.Range(0, themeData.prefabs.Count)];
			}
		}
		
		return null;
	}
	
	#endregion
	
	#region HANDLERS
	
	private void askForFreeBlockHandler(object sender, AskForFreeBlockEventArgs e) {
		// The answer goes back in the event args, where the caller reads it after raising the
		// event.
		e.Obj = getFreeBlock(e.ThemeID);
	}
	
	private void placeBlockHandler(object sender, PlaceBlockEventArgs e) {
		e.Block.UseBlock();
	}
	
	private void releaseBlockHandler(object sender, ReleaseBlockEventArgs e) {
		e.Block.ReleaseBlock();
	}
	
	#endregion
	
	#region AUXILIAR_METHODS
	#endregion
	
	#region PUBLIC_METHODS
	#endregion
	
	#region DELEGATES_AND_EVENTS
	#endregion
	
	[System.Serializable]
	public class ThemeData
	{	
		public ThemeId themeID;
		public List<PrefabData> prefabs;
		
		public ThemeData() {}
		
		public int TotalAmount{
			get {
				int amount = 0;
				for (int i = 0 ; i < prefabs.Count; i++) {
					amount += prefabs[i].amount;
				}
				
				return amount;
			}
		}
		
		[System.Serializable]
		public class PrefabData
		{	
			public GameObject prefab;	
			public int amount;
			/// <summary>
			/// Distance along z from this block to where the next block starts.
			/// </summary>
			public float length = 100f;
			
			public PrefabData() {}
		}
	}
}
