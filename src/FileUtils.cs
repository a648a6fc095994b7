/*
 * Saves and loads objects with BinaryFormatter in files under the application's persistent data
 * folder, using paths relative to it. Writing creates any missing folders and replaces an existing
 * file. Reading goes through a binder that resolves each type named in the stream and accepts only
 * a fixed list of ghost and time types. Both methods close the stream in a finally block, so
 * failures still release the file. Errors such as a missing file reach the caller.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

public class FileUtils{
	
	/// <summary>
	/// Called once for each type named in the stream. It first tries the assembly-qualified name,
	/// then the bare type name.
	/// </summary>
	private sealed class SaveDataBinder : SerializationBinder{
		public override System.Type BindToType(string assemblyName, string typeName){
			System.Type type = System.Type.GetType(typeName + ", " + assemblyName);
			if(type == null){
				type = System.Type.GetType(typeName);
			}
			// Only ghost and top time data types may be deserialized; any other type throws
			// SerializationException.
			if(type == typeof(Ghost) || type == typeof(MeshInfo) || type == typeof(MeshInfo[]) || type == typeof(List<MeshInfo>)
				|| type == typeof(TopTime) || type == typeof(PlayerTime) || type == typeof(List<PlayerTime>) || type == typeof(List<float>)){
				return type;
			}
			throw new SerializationException("Unexpected type in save file: " + typeName);
		}
	}
	
	public static void SaveObjectToFile(string file, System.Runtime.Serialization.ISerializable obj){
		// Creates the parent folders of a nested path such as "save/3.ghost" first, so File.Open
		// does not fail on a missing folder.
		Directory.CreateDirectory(Path.GetDirectoryName(Application.persistentDataPath + "/" + file));
		Stream stream = File.Open(Application.persistentDataPath + "/" + file, FileMode.Create);
		try{
			BinaryFormatter bformatter = new BinaryFormatter();
			bformatter.Serialize(stream, obj);
		}finally{
			stream.Close();
		}
	}
	
	public static object ReadObjectFromFile(string file){
		object obj = null;
		// FileMode.Open throws when the file does not exist; the exception reaches the caller.
		Stream stream = File.Open(Application.persistentDataPath + "/" + file, FileMode.Open);
		try{
			BinaryFormatter bformatter = new BinaryFormatter();
			bformatter.Binder = new SaveDataBinder();
			obj = bformatter.Deserialize(stream);
		}finally{
			stream.Close();
		}
		return obj;
	}

}
