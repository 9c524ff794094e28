using UnityEngine;

/// <summary>
/// One live instance of T: the one already in the scene, or else a new one on its own object that
/// outlives scene loads.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour {

	private static T _instance;

	public static T Instance {
		get {
			if (!_instance) {
				_instance = FindObjectOfType<T> ();
				if (!_instance) {
					GameObject holder = new GameObject (typeof(T).Name);
					DontDestroyOnLoad (holder);
					_instance = holder.AddComponent<T> ();
				}
			}
			return _instance;
		}
	}
}
