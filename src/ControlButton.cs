/*
 * Holds a pressed flag that UI pointer events set and clear, and BirdController polls it every
 * frame.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ControlButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	public bool isPressed;

	public void Awake()
	{
		// The button starts hidden, and while inactive it gets no pointer events, so isPressed
		// stays false.
		gameObject.SetActive (false);
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		isPressed = true;
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		isPressed = false;
	}
}
