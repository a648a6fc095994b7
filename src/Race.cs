/*
 * Holds race-wide static state shared between the menu and the race scene: mode, level id, car
 * colors and a four-slot table of player progress. refreshPosition overwrites a slot whenever a
 * player reports progress, and getPosition sorts a copy of the table with PlayerPosition's
 * ordering to rank that player. Per-level lap counts and time limits come from fixed tables keyed
 * by level id.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Race : MonoBehaviour
{
	public const int TYPE_RACE = 0, TYPE_TIME = 1;
	public static int TYPE = TYPE_RACE;
	public static int RACE_ID;
	public static List<Material> COLORS;
	public static int COLOR_ID;
	/// <summary>
	/// There is one slot per player id, so ids must be 0 to 3; sortedPositions is a reused buffer,
	/// so ranking leaves the slot order intact.
	/// </summary>
	private static PlayerPosition[] positions = new PlayerPosition[4];
	private static PlayerPosition[] sortedPositions = new PlayerPosition[4];
	
	public static void refreshPosition(int id, int targetCheckPointId, float distance, bool finished, float time, int lap)
	{
		positions[id] = new PlayerPosition(id, targetCheckPointId, distance, finished, time, lap);
	}
	
	public static PlayerPosition getPosition(int id)
	{
		Array.Copy(positions, sortedPositions, positions.Length);
		Array.Sort(sortedPositions);
		// Empty slots (fewer than four players) sort first and take no rank.
		int empty = Array.FindIndex(sortedPositions, p => p != null);
		for(int i = 0; i < sortedPositions.Length; i++)
		{
			if(sortedPositions[i] != null && sortedPositions[i].id == id)
			{
				// E.g. with three players, sorting gives [null, A, B, C] and empty is 1, so B at
				// index 2 gets rank 2.
				sortedPositions[i].position = i+1-empty;
				return sortedPositions[i] ;
			}
		}
		// Returns null when the id has never reported.
		return null;
	}
	
	public static int getLapsNumber() {
		//num de laps hardcodés pour l'instant
		if(RACE_ID == 0) {
			return 5;
		} else if(RACE_ID == 1) {
			return 1;
		} else if(RACE_ID == 2) {
			return 1;
		} else if(RACE_ID == 3) {
			return 3;
		} else if(RACE_ID == 4) {
			return 5;
		}
		// Unknown level ids fall back to one lap.
		return 1;
	}
	
	public static float getLevelMaxTime() {
		return getLevelMaxTime(RACE_ID);
	}

	public static float getLevelMaxTime(int levelId) {
		//temps max par circuit, durée partie
		if(levelId == 0) {
			return 90.0f; //niveau1 :piscine
		} else if(levelId == 1) {
			return 81.0f; //niveau2 :plage
		} else if(levelId == 2) {
			return 30.5f; //niveau3 :appart
		} else if(levelId == 3) {
			return 70.0f; //niveau4 :salon
		} else if(levelId == 4) {
			return 90.0f; // niveau5: cuisine
		}
		// Unknown ids get 300 seconds.
		return 300.0f;
	}
}

public class PlayerPosition : IComparable 
{
	public int id;
	public int targetCheckPointId;
	public float distance;
	public bool finished;
	public float time;
	public int lap;
	public int position;
	
	public PlayerPosition(int id, int targetCheckPointId, float distance, bool finished, float time, int lap)
	{
		this.id = id;
		this.targetCheckPointId = targetCheckPointId;
		this.distance = distance;
		this.finished = finished;
		this.time = time;
		this.lap = lap;
		this.position = 0;
	}
	
	/// <summary>
	/// Finished players rank first, ordered by ascending time. The rest rank by more laps, then a
	/// higher target checkpoint, then a smaller distance, so a negative result means this player
	/// places ahead.
	/// </summary>
	public int CompareTo(object obj) {
		if(!(obj is PlayerPosition)) {
			throw new ArgumentException("Object is not a PlayerPosition");
		}
		PlayerPosition cpObj = (PlayerPosition)obj;
		// Comparing the other's flag against this one's puts finished players before unfinished
		// ones.
		int comparaison = cpObj.finished.CompareTo(finished);
		if(comparaison != 0) {
			return comparaison;
		}
		if(finished)
		{
			comparaison = time.CompareTo(cpObj.time);
			if(comparaison != 0) {
			return comparaison;
			}
		}
		comparaison = cpObj.lap.CompareTo(lap);
		if(comparaison != 0) {
			return comparaison;
		}
		comparaison = cpObj.targetCheckPointId.CompareTo(targetCheckPointId);
		if(comparaison != 0) {
			return comparaison;
		}
		// Between players heading for the same checkpoint on the same lap, the one with distance 5
		// ranks ahead of the one with distance 10.
		return distance.CompareTo(cpObj.distance);
	}
	

	public String ToString()
	{
		return id + " - " + targetCheckPointId + " - " + distance + " - " + finished + " - " + time + " - " + lap;
	}
}
