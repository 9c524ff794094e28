/*
 * Two persistent singletons load assets from Resources during Awake. IconSprites keeps an ordered
 * list of sprites. Dings keeps drum audio clips and plays each one silently once, so they are
 * loaded before real use. Both call DontDestroyOnLoad, so they survive scene changes.
 */
using UnityEngine;
using System.Collections.Generic;

public class IconSprites : Singleton<IconSprites>
{
	/// <summary>
	/// The order matters because SaveIconController reads Icons[icon_id - 1]. Icon id 1 shows the
	/// first entry, and reordering the list changes which sprite each saved id shows.
	/// </summary>
	public List<Sprite> Icons;
	
	void Awake(){
		DontDestroyOnLoad(this);//Mark that this object will persist between scene loads
	
		// A new list is built in Awake, so any entries assigned in the inspector are replaced.
		Icons = new List<Sprite>();
		
		// Resources.Load returns null when the asset is missing, and the null is still added. This
		// keeps every later index in its place.
		Icons.Add(Resources.Load<Sprite>("Icon.1_01"));
		Icons.Add(Resources.Load<Sprite>("Icon.1_02"));
		Icons.Add(Resources.Load<Sprite>("Icon.1_03"));
		Icons.Add(Resources.Load<Sprite>("Icon.1_57"));
		Icons.Add(Resources.Load<Sprite>("Icon.8_64"));
		Icons.Add(Resources.Load<Sprite>("Icon.1_05"));
		Icons.Add(Resources.Load<Sprite>("Icon.1_88"));
		Icons.Add(Resources.Load<Sprite>("Icon.4_37"));
		Icons.Add(Resources.Load<Sprite>("Icon.5_16"));
		Icons.Add(Resources.Load<Sprite>("Icon.1_70"));
		Icons.Add(Resources.Load<Sprite>("Icon.6_13"));
		Icons.Add(Resources.Load<Sprite>("Icon.8_32"));
		Icons.Add(Resources.Load<Sprite>("Icon.1_04"));
		Icons.Add(Resources.Load<Sprite>("Icon.1_07"));
		Icons.Add(Resources.Load<Sprite>("Icon.1_32"));
		Icons.Add(Resources.Load<Sprite>("Icon.1_38"));
		Icons.Add(Resources.Load<Sprite>("Icon.2_26"));
		Icons.Add(Resources.Load<Sprite>("Icon.2_39"));
		Icons.Add(Resources.Load<Sprite>("Icon.2_99"));
		Icons.Add(Resources.Load<Sprite>("Icon.2_15"));
		Icons.Add(Resources.Load<Sprite>("Icon.2_45"));
		Icons.Add(Resources.Load<Sprite>("Icon.4_55"));
		Icons.Add(Resources.Load<Sprite>("Icon.8_80"));
		Icons.Add(Resources.Load<Sprite>("Icon.8_78"));
		Icons.Add(Resources.Load<Sprite>("Icon.8_69"));
		Icons.Add(Resources.Load<Sprite>("Icon.8_62"));
		Icons.Add(Resources.Load<Sprite>("Icon.7_63"));
		Icons.Add(Resources.Load<Sprite>("Icon.6_47"));
		Icons.Add(Resources.Load<Sprite>("Icon.6_28"));
		Icons.Add(Resources.Load<Sprite>("Icon.5_91"));
		Icons.Add(Resources.Load<Sprite>("Icon.5_01"));
		Icons.Add(Resources.Load<Sprite>("Icon.4_94"));
		Icons.Add(Resources.Load<Sprite>("Icon.4_74"));
		Icons.Add(Resources.Load<Sprite>("Icon.4_72"));
		Icons.Add(Resources.Load<Sprite>("Icon.4_54"));
		Icons.Add(Resources.Load<Sprite>("Icon.8_89"));
	}
}

public class Dings : Singleton<Dings>
{
	/// <summary>
	/// Indexes 0 to 6 hold the single drum clips. Drumfill2 is loaded at both index 7 and index 9.
	/// </summary>
	public List<AudioClip> clips;
	private AudioSource _audio;
	
	void Awake(){
		DontDestroyOnLoad(this);//Mark that this object will persist between scene loads
		
		clips = new List<AudioClip>();
		
		clips.Add(Resources.Load<AudioClip>("drums/d8"));
		clips.Add(Resources.Load<AudioClip>("drums/d2"));
		clips.Add(Resources.Load<AudioClip>("drums/d3"));
		clips.Add(Resources.Load<AudioClip>("drums/d4"));
		clips.Add(Resources.Load<AudioClip>("drums/d5"));
		clips.Add(Resources.Load<AudioClip>("drums/d6"));
		clips.Add(Resources.Load<AudioClip>("drums/d7"));
		
		clips.Add(Resources.Load<AudioClip>("drums/Drumfill2"));
		clips.Add(Resources.Load<AudioClip>("drums/Drumfill1"));
		clips.Add(Resources.Load<AudioClip>("drums/Drumfill2"));
		
		//Preload Drums:
		_audio = gameObject.AddComponent<AudioSource>();
		// The source's volume of 0 and the zero volume scale in PlayOneShot keep the preload
		// silent. The loop only makes each clip play once at startup.
		_audio.volume = 0;
		_audio.dopplerLevel = 0;
		for(int i = 0; i < clips.Count; i++){
			_audio.PlayOneShot(clips[i], 0);
		}
	}
}
