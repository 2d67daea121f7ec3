using UnityEngine;
using System.Collections;
using TouchScript.Gestures;
using TouchScript.Events;

/// <summary>
/// Drives the deck: builds every card at start, moves the whole row one card at a time, and keeps
/// the buttons and the "Card n of total" text in step with the current index.
/// </summary>
public class Controller : MonoBehaviour {
	//Variables associated with navigation
	private int currentIndex;
	/// <summary>
	/// Frames left in the current slide. Above zero means a slide is running, and the tap handlers
	/// and MoveCards ignore input until it reaches zero.
	/// </summary>
	private int movementTick;
	private int movementPerTick;
	
	//Variables associated with UI

	private GameObject myPreviousButton;
	private GameObject myNextButton;
	private GameObject myCardCount;
	private GameObject myFlipCardButtonRight;
	private GameObject myFlipCardButtonLeft;
	private GameObject myExitButton;
	private GameObject myPreloader;
	

	//Variables associated with the cards themselves
	
	private int totalCards = 65;
	private GameObject myMain;
	private GameObject myFlipCards;
	private GameObject mybackground;
	/// <summary>
	/// Cards in deck order. The card at list index k sits at x = k * spacing inside FlipCards.
	/// </summary>
	public ArrayList myCards = new ArrayList();
	private int spacing = 20;
	
	//Variables associated with loading progression.
	private bool stillLoading = true;
	IEnumerator Start() {
		myMain = GameObject.Find("main");
		string dataSource = "http://flashcards.example/FlashcardAppData/IMO/";
		
		myPreviousButton = GameObject.Find("PreviousButton");
		myNextButton = GameObject.Find("NextButton");
		myFlipCardButtonRight = GameObject.Find("FlipCardButtonRight");
		myFlipCardButtonLeft = GameObject.Find("FlipCardButtonLeft");
		myExitButton = GameObject.Find("ExitButton");
		myPreloader = GameObject.Find("Preloader");
		
		myFlipCards = GameObject.Find("FlipCards");
		
		
		myPreviousButton.GetComponent<TapGesture>().StateChanged += GoPrevious;
		myNextButton.GetComponent<TapGesture>().StateChanged += GoNext;
		myExitButton.GetComponent<TapGesture>().StateChanged += GoExit;
		myFlipCardButtonRight.GetComponent<TapGesture>().StateChanged += GoFlip;
		myFlipCardButtonLeft.GetComponent<TapGesture>().StateChanged += GoFlip;
		
		mybackground = GameObject.Find("background");
		myCardCount = GameObject.Find("CardCount");
		//Load the button textures and background texture.
		myExitButton.renderer.material.mainTexture = Resources.Load("buttons/exit") as Texture;
		myFlipCardButtonLeft.renderer.material.mainTexture = Resources.Load("buttons/FlipCardLeft") as Texture;
		myFlipCardButtonRight.renderer.material.mainTexture = Resources.Load("buttons/FlipCardRight") as Texture;
		
		mybackground.renderer.material.mainTexture = Resources.Load("background") as Texture;
		myPreviousButton.renderer.material.mainTexture = Resources.Load("buttons/previous") as Texture;
		myNextButton.renderer.material.mainTexture = Resources.Load("buttons/next") as Texture;
		CheckNavigationButtons(); //Shut down the previous button
		
		//Find the FlipCard object to base everything off of.
		GameObject emptyCard = GameObject.Find("FlipCard");
		// Card numbers run from 1 to totalCards, matching the resource names cards/1a to
		// cards/65b. Card i is placed at x = (i - 1) * spacing, so card 65 sits at 1280.
		for (int i = 1; i <= totalCards; i+=1) {
			
			Debug.Log("Loading Card #" + i + i);
			
			Debug.Log("Loading " + i + dataSource);
			//Manually generate cards and position them on the x axis.
			GameObject myCard = (GameObject)Instantiate(emptyCard, new Vector3((i - 1) * spacing,0,0), Quaternion.identity);
			myCards.Add(myCard);
			
			//Add the newly generated cards as children of FlipCards to assist with movement.
			myCard.transform.parent = myFlipCards.transform;
			
			//Run some additional setup on each card.
			FlipCardController script = (FlipCardController)myCard.GetComponent("FlipCardController");
			Debug.Log("Loop:  " + i);
			script.SetTexture(Resources.Load("cards/"+i+"a") as Texture, Resources.Load("cards/"+i+"b") as Texture);
		 	
			// Update the preloader progress text.
			Component myText = GameObject.Find("Preloader_Progress").GetComponent("GUIText");
			
			((GUIText)myText).text = "Loading card # " + i + " of " + totalCards;
			// Wait a frame, so the progress text is shown before the next card loads.
			yield return null;
			
		}
		
		
		// The flag must be cleared before the button check, or every navigation and flip button
		// would stay hidden.
		stillLoading = false;
		CheckNavigationButtons();
		myPreloader.SetActive(stillLoading);
		
	}
	
	// This method only exists to enable and disable the navigation buttons
	// As the user reaches the far boundaries of the set
	private void CheckNavigationButtons() {
		Debug.Log("Setting mypreviousButton to " + (currentIndex > 0));
		// While loading, every control is hidden whatever the index. Afterwards the previous
		// button shows only past the first card and the next button only before the last.
		myPreviousButton.SetActive(currentIndex > 0 && !stillLoading);
		myFlipCardButtonRight.SetActive(!stillLoading);
		myFlipCardButtonLeft.SetActive(!stillLoading);
		Debug.Log("Setting mynextButton to " + (currentIndex > 0));
		myNextButton.SetActive((currentIndex < myCards.Count - 1) && !stillLoading);
		Component myText = myCardCount.GetComponent("GUIText");
		
		// This guards the count text when there are no cards, which would otherwise read "Card 1
		// of 0".
		if (myCards.Count > 0) {
			((GUIText)myText).text = "Card " + (currentIndex + 1) + " of " + myCards.Count;
		}
	}
	
	//Core navigation functions.  Simple asks us to go back 
	private void GoPrevious(object sender, GestureStateChangeEventArgs e) {
		// Taps count only once a gesture is recognized, no slide is running and loading is done.
		if (e.State == Gesture.GestureState.Recognized
			&& movementTick <= 0
			&& !stillLoading) {
			Debug.Log("GoPrevious");
			MoveCards(-1);
		}
	}
	
	private void GoNext(object sender, GestureStateChangeEventArgs e) {
		
		if (e.State == Gesture.GestureState.Recognized
			&& movementTick <= 0
			&& !stillLoading) {
			Debug.Log("GoNext");
			MoveCards(1);
		}
	}
	
	private void GoFlip(object sender, GestureStateChangeEventArgs e) {
		if(e.State == Gesture.GestureState.Recognized
			&& movementTick <= 0
			&& !stillLoading) {
				
			// Only the card at the current index flips.
			FlipCardController myController = (FlipCardController)((GameObject)myCards[currentIndex]).GetComponent("FlipCardController"); //Identify the current GameObject's FlipCardController Component
			myController.SpinCard(1);
		}
	}
	
	//Movement Card function that adjusts the number of cards.
	public void MoveCards(int myDirection = 1) {
		// The target is clamped to 0 to Count - 1. At either end the index doesn't change and no
		// slide starts. A request made while a slide is running is ignored.
		if (!stillLoading && movementTick <= 0) {
			//Get the total of our target index
			int myTargetIndex = (currentIndex + myDirection);
			// Establish Boundaries
			myTargetIndex = Mathf.Max(0, myTargetIndex);
			myTargetIndex = Mathf.Min(myCards.Count - 1, myTargetIndex);
			
			Debug.Log("new index" + myTargetIndex); // Fire off a quick debug output
			
			if (myTargetIndex != currentIndex) { // Gives us a chance to quit early.
				currentIndex = myTargetIndex;
				movementTick = 10; // Set movement time: number of frames to perform movement.
				// Moving forward shifts the row left so the next card lands where the current one
				// was. With spacing 20 over 10 frames, that is -2 per frame. The integer division
				// is exact only while spacing is a multiple of the frame count.
				movementPerTick = (-1 * myDirection) * (spacing / movementTick); //Establish the distance covered per frame
			}
		}
	}
	
	private void GoExit(object sender, GestureStateChangeEventArgs e) {
		if (e.State == Gesture.GestureState.Recognized) {
			ExitMe();
		}
	}
	
	private void ExitMe() {
		//Cheap way to shut things off.
		myMain.SetActive(false);
		Application.Quit();
	}
	
	// Runs on every frame.
	void Update() {
		if (Input.GetKeyUp(KeyCode.Escape)) {
			ExitMe();
		}
		
		if (movementTick > 0) { // Show's we have an existing movement still in progress so keep working on that.
			//Trick: we set the FlipCards to parents and move the Card parent so that we can avoid needing to 
			//deal with or reset two sets of locations.
			myFlipCards.transform.Translate(movementPerTick, 0, 0);
			movementTick--; // Move us closer to our goal.
			// Checked on every frame of the slide, so the buttons and count update as soon as the
			// slide starts.
			CheckNavigationButtons();
		}
	}
}
