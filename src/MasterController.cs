using System.Collections;
using UnityEngine;


public enum enumMasterPhase {INIT, MENU, GAME, END, ENDED}


/*
 *     - MasterController
 *       Finds all other controlling scripts, and uses a state machine in conjunction with the MenuManager, GameSequence, 
 *       and ScoreManager to control the flow of the game. Instructs all phase managers to start, and handles changing of 
 *       phases.
 */

public class MasterController : MonoBehaviour {
    
    
        public GUIStyle itsDisplayStyle;

    // Control objects
    private MenuManager itsMenuManager;
    private GameSequence itsGameSequence;
    private ScoreManager itsScoreManager;

    private enumMasterPhase itsPhase;
    private int itsResult;
    private Matrix4x4 itsGuiMatrix;
    
    
    /*
     * Determines what scripts are available for their interface and begins the Init phase.
     */
    
    public virtual void Awake () {
    	// All three managers must be on this GameObject; otherwise these fields stay null and
    	// Start fails when it calls them.
    	itsMenuManager = (GetComponent( typeof( MenuManager ) ) as MenuManager);
    	itsGameSequence = (GetComponent( typeof( GameSequence ) ) as GameSequence);
    	itsScoreManager = (GetComponent( typeof( ScoreManager ) ) as ScoreManager);

    	itsPhase = (enumMasterPhase.INIT);
    }
    
    
    /*
     * Runs the menu and game phases in turn and sets the phase appropriately.
     */
    
    public virtual IEnumerator Start () {
        itsGuiMatrix = ScreenManager.GetGuiMatrix (Vector2.zero, 1, 0);
        yield return null;
        
        Shader.WarmupAllShaders();
        yield return new WaitForSeconds (0.5f);

        while (itsPhase < enumMasterPhase.END) {
            yield return new WaitForSeconds (0.1f);
            itsPhase = (enumMasterPhase.MENU);

            // Cleared before each phase starts because the wait below ends on any nonzero value; a
            // leftover result would skip the wait.
            itsResult = (0);
            itsMenuManager.StartCoroutine_Auto( itsMenuManager.StartMenu() );
            while (itsResult == 0) {
                yield return new WaitForSeconds (0.1f);
            }

            yield return new WaitForSeconds (0.1f);

            // A result of 1 starts a game; any other nonzero result moves to END.
            if (itsResult == 1) {
                itsPhase = (enumMasterPhase.GAME);

                itsResult = (0);
                itsMenuManager.StartCoroutine_Auto( itsMenuManager.StartGame() );
                itsGameSequence.StartCoroutine_Auto( itsGameSequence.StartGame() );
                while (itsResult == 0) {
                    yield return new WaitForSeconds (0.1f);
                }

                itsMenuManager.EndGame();
            } else {
                itsPhase = (enumMasterPhase.END);
            }
        }

        itsScoreManager.QuitGame();

        yield return new WaitForSeconds (0.2f);
        itsPhase = (enumMasterPhase.ENDED);
        Application.Quit();
    }
    
    public virtual void OnGUI() {
    	if (itsPhase == enumMasterPhase.ENDED) {
    	    // Application.Quit is ignored in the editor and web player, so the notice asks the
    	    // player to close the window there.
    	    if ( Application.isWebPlayer || Application.isEditor ) {
                useGUILayout = false;
                // May hold a matrix set through ChangeGuiMatrix after Start.
                GUI.matrix = itsGuiMatrix;
                
                GUI.BeginGroup (new Rect (120, 20, 560, 560));
                GUI.Label (new Rect (0, 0, 560f, 560f), "終了しました。" + "\n" + "ウインドウを閉じて下さい。", itsDisplayStyle);
                GUI.EndGroup();
    	    }
    	}
    }
    
    
    /*
     * Called by the menu scripts to identify result for interacting with next phase.
     */
    
    public virtual void MenuResult (int theValue) {
        // Zero means no result yet, so a caller passing 0 leaves Start waiting.
        itsResult = theValue;
    }
    
    public virtual void GameResult (int theValue) {
        itsResult = theValue;
    }
    
    public virtual void ChangeGuiMatrix (Matrix4x4 theGuiMatrix) {
        itsGuiMatrix = theGuiMatrix;
    }
}
