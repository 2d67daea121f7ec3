/*
 * Handles one card's flick gesture and flip animation. A mostly horizontal flick asks the scene's
 * Controller to slide the card row, and a mostly vertical one starts a half-turn. SpinCard only
 * sets up the turn, and Update then carries it out over later frames. SetTexture puts the front
 * image on child side2 and the back image on side1.
 */
using UnityEngine;
using TouchScript.Gestures;
using TouchScript.Events;

public class FlipCardController : MonoBehaviour {
	private int rotationPerTick = 20;
	private int targetRotation = 180;
	private int currentRotation;
	private bool isFront = true;
	private bool isAnimating = false;
	
	void Start () {
		
		GetComponent<FlickGesture>().StateChanged += OnStateChanged;
		
	}
	
	private void OnStateChanged(object sender, GestureStateChangeEventArgs e)
		{
			Debug.Log("Flicked " + e.State);
			
			//Setup some quick checks and since we can't pass direction vectors from TouchScript to dash it.
			if (e.State == Gesture.GestureState.Recognized && !isAnimating)
			{
				FlickGesture gesture = (FlickGesture)sender;
				float screenX;
				float screenY;
				screenX = gesture.ScreenFlickVector.normalized.x;
				screenY = gesture.ScreenFlickVector.normalized.y;
				
				//If X is greater, we need more left/right motion, otherwise flip the card.
				if (Mathf.Abs(screenX) > Mathf.Abs(screenY)) {
					GameObject controller = GameObject.Find("Controller");
					Controller myController =(Controller)controller.GetComponent("Controller");
					// A leftward flick (negative x) moves to the next card, and a rightward flick
					// moves to the previous one.
					if (screenX < 0) {
						myController.MoveCards(1);
					} else {
						myController.MoveCards(-1);
					}
				} else {
						if (screenY > 0) {
							SpinCard(1);
						} else {
							SpinCard(-1);
						}
					}
			}
		}
		
	public void SpinCard(int direction = 1) {
		// Calls made during a turn are ignored, so a turn always finishes its half-rotation.
		if (!isAnimating) {
			isAnimating = true;
			isFront = !isFront;
			currentRotation = 0;
			if (direction > 0) {
				rotationPerTick = 20;
				targetRotation = 180;
			} else {
				rotationPerTick = -20;
				targetRotation = -180;
			}
		}
	}
	
	public void SetTexture(Texture frontTexture, Texture backTexture) {
		Transform childFront = gameObject.transform.FindChild("side2");
		
		Component myscript = childFront.GetComponent("textureLoader");
		
		((textureLoader)myscript).LoadTexture(frontTexture);
		
		Transform childBack = gameObject.transform.FindChild("side1");
		
		Component myscriptBack = childBack.GetComponent("textureLoader");
		
		((textureLoader)myscriptBack).LoadTexture(backTexture);
	}
	
	//Run per-frame.
	void Update() {
		
		if (isAnimating) {
			// With steps of 20, this holds at 0 through 160, so nine frames rotate exactly 180
			// degrees before isAnimating clears.
			if (Mathf.Abs(currentRotation) < Mathf.Abs(targetRotation)) {
				
				gameObject.transform.Rotate(new Vector3(rotationPerTick, 0, 0));
				currentRotation += rotationPerTick;
				
			} else {
				isAnimating = false;
			}
		}
	}
}
