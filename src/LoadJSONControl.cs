using UnityEngine;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

/// <summary>
/// Fills the ResourceLibrary from the image catalogue, a JSON array of {name, tags, path} under the
/// streaming assets. The images themselves load when first needed (LoadImageControl).
/// </summary>
public class LoadJSONControl : MonoBehaviour {
	public string catalogueFile = "Images/catalogue.json";
	public ResourceLibrary library;

	class Entry {
		public string name;
		public string[] tags;
		public string path;
	}

	void Awake() {
		string file = Path.Combine (Application.streamingAssetsPath, catalogueFile);
		if (!File.Exists (file)) {
			Debug.LogError ("No image catalogue at " + file);
			return;
		}
		foreach (Entry entry in JsonConvert.DeserializeObject<List<Entry>> (File.ReadAllText (file))) {
			// A null sprite marks the image as not loaded yet.
			library.Add (entry.name, null, entry.tags ?? new string[0], entry.name, entry.path);
		}
	}
}
