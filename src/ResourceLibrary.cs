/*
 * Keeps an in-memory catalog of images, prefabs, scenarios, head images and script and scene file
 * names, searched by name with linear scans that return the first match. Sprites come through
 * grabSprite, which returns an image's sprite once it is loaded and otherwise asks
 * LoadImageControl to download it and hands back a 10 by 10 placeholder. CreateGameObject turns a
 * catalog name into a scene object, either a sprite with a collider or a prefab instance.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using System.IO;

public class ResourceLibrary : MonoBehaviour
{

	public LoadImageControl myLoadImageControl;
	public LoadJSONControl myLoadJSONControl;
	[Serializable] public class Image
	{
		public string name = "unknown";
		public string guid = string.Empty;

		public Sprite sprite;
		public string[] tags;
		public string path = string.Empty;
		public bool imageLoaded;
		public bool fromOnline;
	}

	[Serializable] public class Prefab
	{
		public string name = "unknown";
		public string guid = string.Empty;

		public GameObject prefab;
		public string[] tags;

	}

	[Serializable] public class Scenario
	{
		public string name = "unknown";
		public string path = string.Empty;
	}

	[SerializeField] public List<Scenario> scenarios = new List<Scenario>();
	[SerializeField] public List<Image> images = new List<Image>();
	[SerializeField] private List<Prefab> prefabs = new List<Prefab>();
	[SerializeField] public List<string> scripts = new List<string>();
	[SerializeField]  public List<string> scenes = new List<string>();
	[SerializeField] public List<Image> heads = new List<Image>();

	/// <summary>
	/// Covers images and prefabs only; heads and scenarios are not searched.
	/// </summary>
	public bool Has(string id)
	{
		foreach (var image in images)
		{
			if (image.name == id)
				return true;
		}

		foreach (var prefab in prefabs)
		{
			if (prefab.name == id)
				return true;
		}

		return false;
	}

	public Image GetImage(string name)
	{
		foreach (var image in images)
		{
			if (image.name == name)
			{
				return image;
			}
		}
		return null;
	}

	public Sprite GetSprite(string name)
	{
		foreach (var image in images)
		{
			if (image.name == name)
			{
				return grabSprite(image);
			}
		}
		return null;
	}

	public Sprite GetSpriteByPath(string path)
	{
		foreach (var image in images)
		{
			if (image.path == path)
			{
				return grabSprite(image);
			}
		}
		return null;
	}

	public bool HasBackground(string id)
	{
		return Has(id);
	}

	/// <summary>
	/// The break adds an image once even if it carries the tag twice. Each entry may be a
	/// placeholder while its download is pending.
	/// </summary>
	public List<Sprite> GetSpriteList(string targetTag)
	{
		List<Sprite> spriteList = new List<Sprite>();
		foreach (var image in images)
		{
			foreach(var tag in image.tags)
			{
				if(tag == targetTag)
				{
					spriteList.Add(grabSprite(image));
					break;
				}
			}
			
		}
		return spriteList;
	}

	/// <summary>
	/// Both tag arguments are '/'-separated lists. An entry qualifies when its tag matches reach
	/// the number of target tags, with every matching tag counted, repeats included; for example,
	/// the target "Characters/Female" needs two matches. For prefabs each excluded tag only
	/// subtracts one. With that same target, tags Characters, Female and one excluded tag give 1
	/// and fail, while one more Characters tag brings the count back to 2 and passes. Head images
	/// are not searched.
	/// </summary>
	public List<string> GetStringList(string targetTag = "", string notTag = "")
	{
		List<string> checkList = new List<string>();
		string[] targetTags = targetTag.Split(new char[] {'/'});
		string[] notTags = notTag.Split(new char[] {'/'});
		int matchCount = 0;
		foreach (var image in images)
		{
			matchCount = 0;
			foreach(var tag in image.tags)
			{
				foreach(var t in targetTags) {
					if(tag == t)
					{
						matchCount++;
					}
				}
				foreach(var t in notTags) {
					if(tag == t)
					{
						// For images an excluded tag drops the count so low that no later matching
						// tag can raise it again.
						matchCount = int.MinValue;
					}
				}
			}
			if(matchCount >= targetTags.Length) {
				checkList.Add (image.name);
			}
			
		}


		foreach (var prefab in prefabs)
		{
			matchCount = 0;
			foreach(var tag in prefab.tags)
			{
				
				foreach(var t in targetTags) {
					if(tag == t)
					{
						matchCount++;
					}
				}
				foreach(var t in notTags) {
					if(tag == t)
					{
						matchCount--;
					}
				}
			}
			if(matchCount >= targetTags.Length) {
				checkList.Add (prefab.name);
			}
			
		}
		return checkList;
	}

	public List<Image> GetImageList()
	{
		List<Image> checkList = new List<Image>();
		foreach (var image in images)
		{
			checkList.Add(image);
		}
		return checkList;
	}

	/// <summary>
	/// Each matching image gets grabSprite's result stored in its sprite field, which is a
	/// placeholder until the image is loaded. There is no break, so an image with the tag twice is
	/// listed twice.
	/// </summary>
	public List<Image> GetImageList(string targetTag)
	{
		List<Image> checkList = new List<Image>();
		foreach (var image in images)
		{
			foreach(var tag in image.tags)
			{
				if(tag == targetTag)
				{
					image.sprite = grabSprite(image);
					checkList.Add(image);
				}
			}

		}
		return checkList;
	}

	public Sprite GetBackgroundSprite(string id)
	{
		foreach (var image in images)
		{
			if (image.name == id)
				return grabSprite(image);
		}

		return null;
	}

	public bool HasScenario(string name)
	{
		foreach (var scenario in scenarios)
		{
			if (scenario.name == name)
				return true;
		}

		return false;
	}

	public void AddScenario(string name, string path)
	{
		// A second scenario with an existing name is ignored, and the first path is kept.
		if (!HasScenario(name))
		{
			Scenario s = new Scenario();
			s.name = name;
			s.path = path;
			scenarios.Add(s);
		}
	}

	public void Add(string id, Sprite sprite, string[] tags, string guid, string path)
	{

		Image i = new Image();
		i.name = id;
		i.tags = tags;
		i.sprite = sprite;
		i.guid = guid;
		i.path = path;
		i.imageLoaded = sprite != null;
		i.fromOnline = sprite == null;
		// Images tagged Heads go only to heads, so the name lookups on images do not find them.
		if (tags.Contains ("Heads")) {
			heads.Add (i);
		} else {
			images.Add (i);
		}
	}

	public void Add(string id, GameObject prefab, string[] tags, string guid)
	{
		Prefab p = new Prefab();
		p.name = id;
		p.tags = tags;
		p.prefab = prefab;
		p.guid = guid;
		prefabs.Add(p);
	}

	public void AddScript(string filename)
	{
		scripts.Add (filename);
	}

	public void AddScene(string filename)
	{
		scenes.Add (filename);
	}

	/// <summary>
	/// Only the first image with this guid is removed, and only from images. Stopping right after
	/// Remove also keeps the foreach from running on a changed list, which would throw.
	/// </summary>
	public void Remove(string guid) {
		foreach (var image in images)
		{
			if (image.guid == guid)
			{
				images.Remove(image);
				break;
			}
		}
	}

	public void Clear()
	{
		images.Clear();
		prefabs.Clear();
		scenarios.Clear();
		scripts.Clear();
		scenes.Clear();
		heads.Clear();
	}

	public void ClearAllButPrefabs()
	{
		images.Clear();
		scenarios.Clear();
		scripts.Clear();
		scenes.Clear();
		heads.Clear();
	}
	public void ClearAllButPrefabsAndHeads()
	{
		images.Clear();
		scenarios.Clear();
		scripts.Clear();
		scenes.Clear();
	}

	public List<string> GetScripts()
	{
		// The list is rebuilt from the .json files in the StreamingAssets Scriptor folder on every
		// call. The field itself is returned, so a later call changes a list a caller still holds;
		// GetScenes does the same with the Scenes folder.
		scripts.Clear ();
			DirectoryInfo info = new DirectoryInfo (Application.streamingAssetsPath + "/Scriptor");
			FileInfo[] fileInfo = info.GetFiles ("*.json");
			foreach (FileInfo file in fileInfo) {
				scripts.Add (Path.GetFileNameWithoutExtension (file.Name));
			}
		
		return scripts;
	}
	
	public List<string> GetScenes()
	{


		scenes.Clear ();
			DirectoryInfo info = new DirectoryInfo (Application.streamingAssetsPath + "/Scenes");
			FileInfo[] fileInfo = info.GetFiles ("*.json");
			foreach (FileInfo file in fileInfo) {
				scenes.Add (Path.GetFileNameWithoutExtension (file.Name));
			}
		
		return scenes;
	}

	public List<string> GetAllIDs()
	{
		List<string> r = new List<string>();
		foreach (var image in images)
		{
			r.Add(image.name);
		}

		foreach (var prefab in prefabs)
		{
			r.Add(prefab.name);
		}

		return r;
	}

	public GameObject CreateGameObject(string id)
	{
		// Images are searched before prefabs, so a name used by both yields a sprite object.
		// Images tagged Characters also get the NPCPD, CharacterControlScript and
		// CharacterMoveScript components.
		foreach (var image in images)
		{
			if (image.name == id)
			{
				GameObject result = new GameObject();
				result.AddComponent<SpriteRenderer>();
				result.GetComponent<SpriteRenderer>().sprite = grabSprite(image);
				result.AddComponent<BoxCollider2D>();
				result.name = id;
				bool charTag = false;
				foreach(string t in image.tags) {
					if(t=="Characters") {
						charTag = true;
					}
				}
				if(charTag) {
					NPCPD npcpd = result.AddComponent<NPCPD>();
					CharacterControlScript ccs = result.AddComponent<CharacterControlScript>();
					CharacterMoveScript cms = result.AddComponent<CharacterMoveScript>();
				}
				return result;
			}
		}

		foreach (var prefab in prefabs)
		{
			if (prefab.name == id)
			{
					// A prefab entry whose reference is null logs an error and returns null, as
					// does a name found nowhere.
					if(prefab.prefab!=null) {
				var result = UnityEngine.Object.Instantiate(prefab.prefab);
				result.name = id;
				return result;
				} else {
					Debug.LogError("Missing prefab: "+prefab.name+". Try re-indexing resources.");
					return null;
				}
			}
		}

		Debug.LogError("[ResourceLibrary] Requested an unknown resource: " + id);
		return null;
	}

	/// <summary>
	/// Every call on an unloaded image requests another download and builds a fresh placeholder
	/// with a centered pivot.
	/// </summary>
	Sprite grabSprite(Image fromImage) {

		if (fromImage.sprite != null && fromImage.imageLoaded) {
						return fromImage.sprite;
				}
		myLoadImageControl.downloadTexture (fromImage);
		Sprite newSprite = Sprite.Create (new Texture2D (10, 10, TextureFormat.DXT1, false), new Rect(0.0f, 0.0f, 10.0f, 10.0f), new Vector2(0.5f,0.5f));
		newSprite.name = fromImage.path;

		return newSprite;
	}


}
