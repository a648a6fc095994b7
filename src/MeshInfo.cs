/*
 * Stores one timed sample of position and rotation. Custom serialization writes each component as
 * its own float: TrackTime, three position floats and four rotation floats, eight keys in all.
 */
using UnityEngine;
using System.Runtime.Serialization;

[System.Serializable]
public class MeshInfo : System.Runtime.Serialization.ISerializable{
	
	public float TrackTime;
	public Vector3 Position;
	public Quaternion Rotation;
	
	public MeshInfo(){}
	
	public MeshInfo(float time, Vector3 position, Quaternion rotation){
		TrackTime = time;
		Position = position;
		Rotation = rotation;
	}
	
	/// <summary>
	/// Rebuilds the vector and quaternion from the keys GetObjectData writes. Renaming a key on one
	/// side makes reading existing files throw. The quaternion is built in x, y, z, w order.
	/// </summary>
	public MeshInfo(SerializationInfo info, StreamingContext ctxt){
		TrackTime 	    = 	(float) info.GetValue("TrackTime", typeof(float));
		Position = new Vector3(	(float) info.GetValue("PositionX", typeof(float)),
										(float) info.GetValue("PositionY", typeof(float)),
										(float) info.GetValue("PositionZ", typeof(float)));
		Rotation = new Quaternion(	(float) info.GetValue("RotationX", typeof(float)),
							  		(float) info.GetValue("RotationY", typeof(float)),
									(float) info.GetValue("RotationZ", typeof(float)),
									(float) info.GetValue("RotationW", typeof(float)));
	}
 
	/// <summary>
	/// Writes plain floats rather than the Unity structs.
	/// </summary>
	public void GetObjectData(SerializationInfo info, StreamingContext ctxt){
		info.AddValue("TrackTime", TrackTime);
		info.AddValue("PositionX", Position.x);
		info.AddValue("PositionY", Position.y);
		info.AddValue("PositionZ", Position.z);
		info.AddValue("RotationX", Rotation.x);
		info.AddValue("RotationY", Rotation.y);
		info.AddValue("RotationZ", Rotation.z);
		info.AddValue("RotationW", Rotation.w);
	}
	
}
