/*
 * Applies one named colour from the active scheme to the object's Camera, SpriteRenderer, Text,
 * RawImage, Button, Scrollbar or Image, whichever are present. It runs on Awake, or again when
 * RefreshColours is called after a scheme change.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColourSchemeController : MonoBehaviour {
	[RequiredField]
	public string ColourId;
	public string PressedColourId = string.Empty;

	void Awake () {
		RefreshColours ();
	}

	public void RefreshColours() {
		Color32 colour = Singleton<ColourScheme>.Instance.GetColor32(ColourId);
		Camera go_camera = GetComponent <Camera> ();
		if (go_camera != null) {
			go_camera.backgroundColor = colour;
		}
		SpriteRenderer go_sr = GetComponent <SpriteRenderer> ();
		if (go_sr != null) {
			go_sr.color = colour;
		}
		Text go_text = GetComponent <Text> ();
		if (go_text != null) {
			go_text.color = colour;
		}
		RawImage go_ri = GetComponent <RawImage> ();
		if (go_ri != null) {
			go_ri.color = colour;
		}
		Button go_b = GetComponent <Button> ();
		if (go_b != null) {
			ColorBlock newColors = go_b.colors;
			newColors.normalColor = colour;
			// The normal colour is set first. The highlighted colour is the same colour with alpha
			// 142 of 255.
			colour.a = 142; // Aligns with default colours
			newColors.highlightedColor = colour;
			// Pressed colour keeps its existing value unless PressedColourId is set.
			if (PressedColourId != string.Empty) {
				newColors.pressedColor = Singleton<ColourScheme>.Instance.GetColor32 (PressedColourId);
			}
			go_b.colors = newColors;
		} else {
			Scrollbar go_sb = GetComponent <Scrollbar> ();
			if (go_sb != null) {
				ColorBlock newColors = go_sb.colors;
				newColors.normalColor = colour;
				colour.a = 142; // Aligns with default colours
				newColors.highlightedColor = colour;
				if (PressedColourId != string.Empty) {
					newColors.pressedColor = Singleton<ColourScheme>.Instance.GetColor32 (PressedColourId);
				}
				go_sb.colors = newColors;
			} else {
				// The Image is coloured only when the object has neither a Button nor a Scrollbar.
				Image go_i = GetComponent <Image> ();
				if (go_i != null) {
					go_i.color = colour;
				}
			}
		}
	}
}
