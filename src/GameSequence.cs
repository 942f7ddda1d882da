using System.Collections;
using UnityEngine;

[System.Serializable]
public class GameSequence : MonoBehaviour {
	
	public GameObject	itsBgmPlayer;						// music prefab
	
	private GameCubesManager	itsCubesManager;
	private ScoreManager		itsScoreManager;
	private MasterController	itsMasterController;
	
	private bool		itsGameOver;
	
	
	public virtual void Awake () {
		
		itsCubesManager		= (GameCubesManager)GameObject.Find( "GameCubesManager" ).GetComponent( typeof( GameCubesManager ) );
		itsScoreManager		= (GetComponent( typeof( ScoreManager ) ) as ScoreManager);
		itsMasterController	= (GetComponent( typeof( MasterController ) ) as MasterController);
	}
	
	
	/// <summary>
	/// Plays one game: a cube enters on every second beat until a landing ends the game, then the
	/// score is tallied and takes its place in the table.
	/// </summary>
	public virtual IEnumerator StartGame () {
		
		// The high-score table fades out over 2 s.
		yield return new WaitForSeconds( 2 );
		
		itsScoreManager.StartGame();
		GameCubeRule.InitializeTable();
		itsGameOver	= false;
		
		BgmPlayer theBgmPlayer	= ((GameObject)Instantiate( itsBgmPlayer, Vector3.zero, Quaternion.identity )).GetComponent<BgmPlayer>();
		int theCubeCount	= 0;
		int theBeat			= 0;
		
		while ( !itsGameOver ) {
			yield return null;
			
			if ( theBeat != theBgmPlayer.GetBeatCount() ) {
				theBeat	= theBgmPlayer.GetBeatCount();
				
				if ( theBeat % 2 == 1 ) {
					theCubeCount	+= 1;
					itsCubesManager.PlaceCube( theCubeCount );
				}
			}
		}
		
		theBgmPlayer.StopBgm( 4 );
		itsScoreManager.TallyUp();
		
		// A cube takes 3 beats to enter and hang and under 0.7 s to fall, so every cube placed has
		// landed before it is withdrawn.
		yield return new WaitForSeconds( 2.5f );
		
		itsCubesManager.WithdrawCubes();
		itsScoreManager.EndGame();
		
		// The score slides into the table.
		yield return new WaitForSeconds( 1.2f );
		
		itsMasterController.GameResult( 1 );
	}
	
	
	/// <summary>
	/// A cube resting in the top row ends the game; from then on every landing returns true.
	/// </summary>
	public virtual bool CubeStop ( float theHeight ) {
		
		if ( Mathf.FloorToInt( theHeight + 5 ) == 8 ) {
			itsGameOver	= true;
		}
		
		return itsGameOver;
	}
}
