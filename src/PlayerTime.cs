using UnityEngine;
using System.Collections.Generic;
using System.Runtime.Serialization;

[System.Serializable]
public class PlayerTime : ISerializable
{
	public string PlayerName;
	public float BestTime; //meilleur temps donc le temps global le plus rapide
	public List<float> CPTimes; //meilleur temps pour chaque checkpoint (le meilleurs temps par CP sur différentes courses)
	public int pos;
	
	public PlayerTime(string PlayerName, float BestTime, List<float> CPTimes, int pos)
	{
		this.PlayerName = PlayerName; 
		this.BestTime= BestTime;
		this.CPTimes = CPTimes;
		this.pos = pos;
	}
	/// <summary>
	/// Reads back only the three keys written by GetObjectData.
	/// </summary>
	public PlayerTime(SerializationInfo info, StreamingContext ctxt)
	{
		PlayerName = (string)info.GetValue ("PlayerName", typeof(string));
		BestTime = (float)info.GetValue ("BestTime", typeof(float));
		CPTimes = (List<float>)info.GetValue ("CPTimes", typeof(List<float>));
	}
	public void GetObjectData(SerializationInfo info, StreamingContext ctxt)
	{
		info.AddValue ("PlayerName", PlayerName);
		info.AddValue ("BestTime", BestTime);
		info.AddValue ("CPTimes", CPTimes);
	}

}
