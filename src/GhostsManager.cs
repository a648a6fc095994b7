/*
 * Caches and stores one ghost per level. Each level loads lazily from its save file, and every set
 * writes the ghost back to disk.
 */
using UnityEngine;
using System.Collections.Generic;

public class GhostsManager{
	
	/// <summary>
	/// Indexed by level. A level outside 0 to NB_LEVEL-1 throws IndexOutOfRangeException.
	/// </summary>
	static Ghost[] ghosts = new Ghost[Properties.NB_LEVEL];
	
	public static List<MeshInfo> getGhost(int level){
		if(ghosts[level] == null){
			try{
			ghosts[level] = (Ghost) FileUtils.ReadObjectFromFile("save/" + level + ".ghost");
			}catch{
				// Any read or cast failure returns null and leaves the slot empty, so the next
				// call tries the file again.
				return null;
			}
		}
		return ghosts[level].MeshInfos;
		
	}
	
	public static void setGhost(int level, List<MeshInfo> track){
		if(ghosts[level] == null){
			ghosts[level] = new Ghost();
		}
		// Stores the caller's list itself. The cache stays updated even when the save below fails
		// silently.
		ghosts[level].MeshInfos = track;
		try{
			FileUtils.SaveObjectToFile("save/" + level + ".ghost", ghosts[level]);
		}catch{}
	}
	
}
