/*
 * Holds the block pool for one theme and hands out unused blocks. The scan for a free block starts
 * at a random index, so repeated requests do not always return the same piece.
 */
using System.Collections.Generic;
using UnityEngine;
	
public class Theme {
	
	private List<Block> blocks;
	
	public int Size {
		get {
			return blocks == null ? 0 : blocks.Count;
		}
	}
	
	public Theme() {
		blocks = new List<Block>();
	}
	
	public Block GetBlock(int index) {
		if (index >= 0  && index < Size)
			return blocks[index];
		return null;
	}
	
	public Block GetFreeBlock() {
		// Circular scan, e.g. with 5 blocks and a start of 3 it checks 3, 4, then 0, 1, 2. It
		// returns null when every block is in use or the list is empty.
		int startIndex = UnityEngine.Random.Range(0, blocks.Count);
		int i;
		for (i = startIndex ; i < blocks.Count ; i++) {
			if (blocks[i].Free) {
				return blocks[i];
			}
		}
		
		for (i = 0 ; i < startIndex ; i++) {
			if (blocks[i].Free) {
				return blocks[i];
			}
		}
		
		return null;
	}
	
	public void AddBlock(GameObject obj, ThemeId themeID, float length) {
		blocks.Add (new Block(obj, themeID, length));
	}
	
	/// <summary>
	/// Ignores a block whose Id is already in the list.
	/// </summary>
	private void addBlock(Block block) {
		for (int i = 0 ; i < blocks.Count ; i++) {
			if (blocks[i].Id == block.Id)
				return;
		}
		
		blocks.Add (block);
	}
}
