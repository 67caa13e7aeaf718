/*
 * A label with two arrows shows the survival level's name and variation id and steps between
 * variations. Update refreshes the text whenever the level's variation number or name differs from
 * the cached values. The arrow handlers stay within 0 to variationCount-1, and the change they
 * make through LoadVariation is picked up on the next Update. The arrows sit 16 units outside the
 * label's current half-width.
 */
using UnityEngine;

public class sbCheatVariationNavigation : MonoBehaviour
{
	UILabel label;
	Transform leftArrow;
	Transform rightArrow;

	string _levelName = string.Empty;
	int _variationNumber = -1;
	

	void Start ()
	{
		label = GetComponent<UILabel>();
		leftArrow = transform.FindChild("Left");
		rightArrow = transform.FindChild("Right");

	}
	
	void Update()
	{
		if(sbLevelSurvival.Instance.variationNumber != _variationNumber || sbLevelSurvival.Instance.levelName != _levelName)
		{
			UpdateText();	
		}
	}

	void OnPrevVariation()
	{
		if(_variationNumber > 0) sbLevelSurvival.Instance.LoadVariation(_variationNumber - 1);
	}
	
	void OnNextVariation()
	{
		if(_variationNumber < sbLevelSurvival.Instance.variationCount-1) sbLevelSurvival.Instance.LoadVariation(_variationNumber + 1);
	}

	void UpdateText()
	{
		_variationNumber = sbLevelSurvival.Instance.variationNumber;
		label.text = sbLevel.Instance.levelName + ": " + sbLevelSurvival.Instance.variationId;

		leftArrow.localPosition = new Vector3(-label.localSize.x/2 - 16, leftArrow.localPosition.y);
		rightArrow.localPosition = new Vector3(label.localSize.x/2 + 16, rightArrow.localPosition.y);
	}
}
