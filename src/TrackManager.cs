/*
 * Keeps a chain of active track blocks, from the oldest (tail) to the newest (head), laid end to
 * end along z. Race start places one block at the origin and two more ahead. Each physics step
 * while playing adds a head block and drops the tail once the player is more than 20 units past
 * the tail's end, and race end releases all blocks. Blocks come from TrackGenerator through
 * EventManager, and a theme change only affects blocks requested afterwards.
 */
using System.Collections.Generic;
using UnityEngine;
	
public sealed class TrackManager : MonoBehaviour {
	
	#region EDITOR_VARIABLES
	#endregion
	
	#region PUBLIC_VARIABLES
	#endregion
	
	#region PRIVATE_VARIABLES
	
	private Vector3 defaultPos = new Vector3(-1000f, -1000f, -1000f);
	private BlockBranch blockBranch;
	
	/// <summary>
	/// Theme requested for each new block; blocks already placed keep their own theme.
	/// </summary>
	private ThemeId currentTheme;
	
	#endregion
	
	#region MONOBEHAVIOUR
	
	private void OnEnable() {
		addListeners();
	}
	
	private void OnDisable() {
		removeListeners();
	}
	
	#endregion

	#region INIT_TRACK_MANAGER
	
	private void addListeners() {
		EventManager.StartRace += new EventManager.StartRaceEventHandler(startRaceHandler);
		EventManager.EndRace += new EventManager.EndRaceEventHandler(endRaceHandler);
		EventManager.ChangeTheme += new EventManager.ChangeThemeEventHandler(changeThemeHandler);
	}

	private void removeListeners() {
		EventManager.StartRace -= new EventManager.StartRaceEventHandler(startRaceHandler);
		EventManager.EndRace -= new EventManager.EndRaceEventHandler(endRaceHandler);
		EventManager.ChangeTheme -= new EventManager.ChangeThemeEventHandler(changeThemeHandler);
	}
	
	private void startRaceHandler(object sender, StartRaceEventArgs e) {
		currentTheme = e.ThemeIni;
		initBlocks();
	}
	
	private void endRaceHandler(object sender, System.EventArgs e) {
		releaseAll();
	}
	
	private void initBlocks() {		
		// Head blocks are added only if a first block exists, because placeHeadBlock measures from
		// the current head.
		if (placeFirstBlock()) {
			placeHeadBlock();
			placeHeadBlock();
		}
	}

	#endregion
	
	#region UPDATE
	
	private void FixedUpdate() {
		if (GameplayData.Playing && !GameplayData.Pause) {
			checkUpdateBlocks();
		}
	}
	
	private void checkUpdateBlocks() {
		// E.g. a tail at z 0 of length 100 and a player at z 121 give 21 > 20, so one block is
		// added and one dropped in that step.
		if (canPlaceBlock()) {
			placeHeadBlock();
			releaseTailBlock();
		}
	}

	#endregion
			
	#region PLACE_AND_RELEASE
	
	private bool placeFirstBlock() {

		// Each race starts a fresh chain.
		blockBranch = new BlockBranch();
		
		Block block = onAskForFreeBlock (currentTheme);
		if (block != null) {
			// Marked used before positioning, so the next request will not return the same block.
			onPlaceBlock(block);
			block.Obj.transform.position = new Vector3(0f, 0f, 0f);
			block.Obj.transform.rotation = Quaternion.identity;
			TrackRandomMaterial randomMaterial = block.Obj.GetComponent<TrackRandomMaterial>();
			if(randomMaterial!=null)
			{
				randomMaterial.SetMaterial();
			}
			block.Obj.SetActive(true);
			
			BlockNode newNode = new BlockNode(block);
			blockBranch.tail = blockBranch.head = newNode;
			return true;
		}
		
		return false;
	}
	
	private void placeHeadBlock() {
		Block block = onAskForFreeBlock (currentTheme);
		if (block != null) {
			onPlaceBlock(block);
			Block currentHead = blockBranch.head.block;
			
			// Starts where the head ends, e.g. a head at z 100 of length 100 puts the new block at
			// z 200; x and y are reset to 0.
			block.Obj.transform.position = new Vector3(0f, 0f, currentHead.Obj.transform.position.z+currentHead.Length);
			block.Obj.transform.rotation = Quaternion.identity;
			TrackRandomMaterial randomMaterial = block.Obj.GetComponent<TrackRandomMaterial>();
			if(randomMaterial!=null)
			{
				randomMaterial.SetMaterial();
			}
			block.Obj.SetActive(true);
			
			// Links the new node after the old head and makes it the head.
			BlockNode newNode = new BlockNode(block);
			newNode.prev = blockBranch.head;
			blockBranch.head.next = newNode;
			blockBranch.head = newNode;
		}
	}
	
	/// <summary>
	/// Releases the oldest block: marks it free, parks it off-screen, deactivates it and unlinks
	/// its node. It returns false only when the chain is empty, which ends the releaseAll loop.
	/// </summary>
	private bool releaseTailBlock() {
		if (blockBranch.tail != null) {
			Block block = blockBranch.tail.block;
			
			onReleaseBlock(block);

			block.Obj.transform.position = defaultPos;
			block.Obj.SetActive(false);
			
			BlockNode oldNode = blockBranch.tail;
			blockBranch.tail = blockBranch.tail.next;
			
			if (blockBranch.tail != null) {
				blockBranch.tail.prev = null;
			}
			
			oldNode.next = null;
			// Clears the old node's references.
			oldNode.block = null;
			
			return true;
		}
		
		return false;
	}
	
	private void releaseAll() {
		while (releaseTailBlock()) {};
	}

	#endregion
	
	#region CHECK_BLOCK_AVAILABILITIES
	
	private bool canPlaceBlock() {
		return (GameplayData.Player.transform.position.z-(blockBranch.tail.block.Obj.transform.position.z+blockBranch.tail.block.Length) > 20);
	}

	#endregion
	
	#region EVENT_MANAGER_WRAPPER
	
	private Block onAskForFreeBlock(ThemeId theme) {
		AskForFreeBlockEventArgs e = EventManager.OnAskForFreeBlock (theme);
		
		return e != null ? e.Obj : null;
	}

	private void onPlaceBlock(Block block) {
		EventManager.OnPlaceBlock (block);
	}
	
	private void onReleaseBlock(Block block) {
		EventManager.OnReleaseBlock (block);
	}

	#endregion

	#region THEME_CHANGE
	
	private void changeThemeHandler(object sender, System.EventArgs e) {
		changeTheme();
	}
	
	private void changeTheme() {
		// Counts every ThemeId value, including None.
		int themesAmount = System.Enum.GetValues(typeof(ThemeId)).Length;
		
		
		// With more than two values there is some theme other than None and the current one.
		if (themesAmount > 2) {
		
			ThemeId theme = ThemeId.None;
			int attempt = 0;
			int maxAttempts = 1000;
			do {
				// Draws indices 1 to count-1 and casts them to ThemeId, e.g. 4 values give 1, 2 or
				// 3. Draws are retried until one differs from the current theme, up to 1000 tries;
				// if none does, the theme stays unchanged.
				theme = (ThemeId)UnityEngine.Random.Range(1, themesAmount);
				attempt++;
				
				if (theme != ThemeId.None && theme != currentTheme) {
					break;
				}
			} while (attempt < maxAttempts);
			
			if (attempt < maxAttempts) {
				currentTheme = theme;			
			}
		}
	}

	#endregion
	
	#region DELEGATES_AND_EVENTS
	#endregion
		
	/// <summary>
	/// Node of the doubly linked chain that runs from tail to head.
	/// </summary>
	public class BlockNode {
		public Block block;
		public BlockNode next;
		public BlockNode prev;
		
		public BlockNode(Block block) {
			this.block = block;
		}
	}
	
	public class BlockBranch {
		public List<BlockNode> nodes;
		public BlockNode head;
		public BlockNode tail;
	}
}
