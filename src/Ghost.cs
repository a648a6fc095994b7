/*
 * Holds one recorded run as a list of MeshInfo samples and serializes that list under the key
 * "MeshInfos".
 */
using UnityEngine;
using System.Collections.Generic;
using System.Runtime.Serialization;

[System.Serializable]
public class Ghost : System.Runtime.Serialization.ISerializable{
	
	public List<MeshInfo> MeshInfos;
	
	public Ghost() {
		
	}
 
	/// <summary>
	/// Deserializing constructor: it reads the same key GetObjectData writes.
	/// </summary>
	public Ghost(SerializationInfo info, StreamingContext ctxt){
		MeshInfos = (List<MeshInfo>) info.GetValue("MeshInfos", typeof(List<MeshInfo>));
	}
 
	public void GetObjectData(SerializationInfo info, StreamingContext ctxt){
		 info.AddValue("MeshInfos", MeshInfos);
	}
	
}
