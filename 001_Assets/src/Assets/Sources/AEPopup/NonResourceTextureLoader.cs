/*
 * Registers each instance in a static list under its id so other code can find its sprites by id
 * and sprite name. Both lookups are linear and return the first match or null. An instance is
 * registered in Awake and removed when destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

public class NonResourceTextureLoader : MonoBehaviour
{
	public string id = "id";
	public List<Sprite> sprites = new List<Sprite> ();

	private static List<Loader> loaders = new List<Loader> ();

	private Loader loader;

	private void Awake ()
	{
		loader = new Loader (id, this);
		loaders.Add (loader);
	}

	private void OnDestroy ()
	{
		loaders.Remove (loader);
	}

	public Sprite GetSpriteByName (string qname)
	{
		foreach (var s in sprites)
			if (s.name == qname)
				return s;

		return null;
	}

	public static NonResourceTextureLoader GetLoaderByID (string id)
	{
		foreach (var l in loaders)
			if (l.id.Equals (id))
				return l.loader;
		
		return null;
	}

	private class Loader
	{
		public string id;
		public NonResourceTextureLoader loader;

		public Loader (string id, NonResourceTextureLoader loader)
		{
			this.id = id;
			this.loader = loader;
		}
	}
}
