/*
 * Turns fast horizontal mouse drags or touches into swipes and broadcasts them through the static
 * swipeEvent. Both input paths record a start position and time. EvaluateSpeed then divides the
 * distance in pixels by the elapsed seconds. Above 1000 per second, a mostly horizontal direction
 * raises the event.
 */
using UnityEngine;

public class SwipeManager : MonoBehaviour
{
	
	public enum SwipeDirection { Left = -1, Right = 1}
	public delegate void SwipeEvent (SwipeDirection direction);
	public static SwipeEvent swipeEvent;

	private float timeBefore;
	
	//Mobile vars
	private Vector2 initTouchPos;
		
	//Mouse editor vars
	private Vector2 firstPressPos;
	
	//Utils
	bool swipeEnded;
	
	void Update(){
		
		MouseEditorSwipe();
		
		MobileTouchSwipe();
		
	}
	
	private void MouseEditorSwipe(){
		
		if(Input.GetMouseButtonDown(0)) {
			firstPressPos = Input.mousePosition;
			
			// The mouse path records the press time here; a touch records it when it begins.
			timeBefore = Time.time;
		}
		
		if(Input.GetMouseButtonUp(0)) {
			
			Vector2 secondPressPos = Input.mousePosition;
			
			EvaluateSpeed(firstPressPos, secondPressPos);
			
		}
		
	}
		
	private void MobileTouchSwipe(){
		
		int fingerCount = 0;
		foreach (Touch touch in Input.touches) {
			
			if(touch.phase == TouchPhase.Began) {
				// swipeEnded keeps one touch from reporting more than one swipe until a new touch
				// begins.
				swipeEnded = false;
				initTouchPos = touch.position;
				timeBefore = Time.time;
			}
			
			if(touch.phase != TouchPhase.Ended &&
			   touch.phase != TouchPhase.Canceled
			   && !swipeEnded) {
				
				fingerCount++;

				// && binds tighter than ||, so this reads (first active finger and Moved) or
				// Ended. Since the outer check already excludes Ended, it is the first moving
				// finger that ends the swipe.
				if(fingerCount == 1 && touch.phase == TouchPhase.Moved ||
				   touch.phase == TouchPhase.Ended) {
					
					swipeEnded = true;
					Vector2 swipeEndPosition = touch.position;
					
					EvaluateSpeed(initTouchPos, swipeEndPosition);

				}
			}
		}
	}
	
	private void EvaluateSpeed(Vector2 positionBefore, Vector2 positionAfter){
		
		Vector2 direction = (positionAfter - positionBefore).normalized;
		
		float distance = Vector2.Distance(positionBefore, positionAfter);
		
		float currentTime = Time.time;
		float timeSwipe = currentTime - timeBefore;
		
		// E.g. 300 pixels in 0.2 seconds gives 1500, fast enough to count.
		float speed = distance / timeSwipe;
		
		if(speed > 1000){
			
			// The dot product with right is direction.x, so the event needs the horizontal part to
			// outweigh the vertical one.
			if(Vector2.Dot(direction, Vector2.right) > Mathf.Abs(direction.y)){
				if(swipeEvent != null) swipeEvent(SwipeDirection.Left);
			} 
			
			if(Vector2.Dot(direction, -Vector2.right) > Mathf.Abs(direction.y)){
				if(swipeEvent != null) swipeEvent(SwipeDirection.Right);
			}
			
		}
		
	}
	
		
}
