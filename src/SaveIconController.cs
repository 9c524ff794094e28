using UnityEngine;
using UnityEngine.UI;

[System.AttributeUsage(System.AttributeTargets.Field)]
public class RequiredField : System.Attribute {}

public class SaveIconController : MonoBehaviour
{
	[RequiredField]
	public Image SaveIcon;
	
	private Text SaveIconText;

	void Awake(){
		SaveIconText = GetComponent<Text>(); //Use the Text on the Save Screen
	}

	/// <summary>
	/// Icon ids are 1-based. Zero or below hides icon and text, and id 1 shows Icons[0], the first
	/// loaded sprite.
	/// </summary>
	public void SetIcon(int icon_id){
		if(icon_id <= 0){
			SaveIcon.gameObject.SetActive(false); //hides the icon
			SaveIconText.gameObject.SetActive(false); //hides the text
		}else{
			SaveIcon.gameObject.SetActive(true); //sets the icon active
			SaveIconText.gameObject.SetActive(true); //shows the text
			SaveIcon.sprite = Singleton<IconSprites>.Instance.Icons[icon_id -1]; //gets the correct sprite from the Singleton.
		}
	}
}
