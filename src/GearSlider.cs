/*
 * A vertical touch slider that maps the pointer's height within area to a gear value from 0 to
 * maxValue. It sends the value to mobileInput on press and on drag, and calls StopChange on
 * release. SetValue places the handle from a value without notifying anyone.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GearSlider : MonoBehaviour, IDragHandler, IPointerDownHandler, IPointerUpHandler {
	
	public mobileInput MobileInput;

	public Image area;
	public Image heandle;

	public float maxValue;
	public float minValue;

	public float value;

	Vector2 pos;

	[HideInInspector]
	public bool dontDrag;

	void Start() {
	}

	#region IPointerDownHandler implementation

	public virtual void OnPointerDown(PointerEventData ped) {
		OnDrag(ped);
	}

	#endregion

	#region IPointerUpHandler implementation

	public virtual void OnPointerUp(PointerEventData ped) {
		MobileInput.StopChange();
	}

	#endregion

	#region IDragHandler implementation

	public virtual void OnDrag(PointerEventData ped) {
		if (dontDrag)
			return;
		
		if (RectTransformUtility.ScreenPointToLocalPointInRectangle(area.rectTransform, ped.position, ped.pressEventCamera, out pos)) {
			pos.x = 0;
			// The height is normalized by the area's height and clamped to ±0.45, so -0.45 maps to
			// 0, 0 maps to maxValue / 2, and 0.45 maps to maxValue.
			pos.y = pos.y / area.rectTransform.sizeDelta.y;
			if (pos.y > 0.45f)
				pos.y = 0.45f;
			if (pos.y < -0.45f)
				pos.y = -0.45f;
				
				
			value = ((pos.y + 0.45f) / 0.9f) * maxValue;

			MobileInput.GearValueChange(value);

			heandle.rectTransform.anchoredPosition = new Vector2(heandle.rectTransform.anchoredPosition.x, (((pos.y * 2) - 1) * (area.rectTransform.sizeDelta.y / 2)) + area.rectTransform.sizeDelta.y / 2);
		}		
	}

	public void SetValue(float newValue) {
		value = newValue;

		// This inverts the drag mapping; for example, a value of maxValue / 2 gives pos.y 0.
		pos.y = value * 0.9f /maxValue - 0.45f;

		heandle.rectTransform.anchoredPosition = new Vector2(heandle.rectTransform.anchoredPosition.x, (((pos.y * 2) - 1) * (area.rectTransform.sizeDelta.y / 2)) + area.rectTransform.sizeDelta.y / 2);
	}


	#endregion
}
