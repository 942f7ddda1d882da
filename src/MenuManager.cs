/*
 * Runs the title menu on the object that also holds TitleDisplay, ScoreManager and
 * MasterController, which Awake looks up. StartMenu polls once a frame for Submit or Cancel and
 * reports 1 or 2 to MasterController. StartGame hides the title and calls ScoreManager.EndMenu,
 * and EndGame shows the title again.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class MenuManager : MonoBehaviour {
	
	private TitleDisplay		itsTitleDisplay;
	private ScoreManager		itsScoreManager;
	private MasterController	itsMasterController;
	
	
	public virtual void Awake () {
		
		itsTitleDisplay		= (GetComponent( typeof( TitleDisplay ) ) as TitleDisplay);
		itsScoreManager		= (GetComponent( typeof( ScoreManager ) ) as ScoreManager);
		itsMasterController	= (GetComponent( typeof( MasterController ) ) as MasterController);
	}
	
	
	/// <summary>
	/// Waits for Submit, which starts a game, or Cancel, which quits.
	/// </summary>
	public virtual IEnumerator StartMenu () {
		
		while ( !Input.GetButtonDown( "Submit" ) && !Input.GetButtonDown( "Cancel" ) ) {
			yield return null;
		}
		
		// If both buttons are down in the same frame, Submit wins because it is checked first.
		if ( Input.GetButtonDown( "Submit" ) ) {
			itsMasterController.MenuResult( 1 );
		} else {
			itsTitleDisplay.QuitTitle();
			itsMasterController.MenuResult( 2 );
		}
	}
	
	
	public virtual IEnumerator StartGame () {
		
		itsTitleDisplay.HideTitle();
		itsScoreManager.EndMenu();
		yield break;
	}
	
	
	public virtual void EndGame () {
		
		itsTitleDisplay.ShowTitle();
	}
}
