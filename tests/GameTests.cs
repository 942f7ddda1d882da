/*
 * Drives the example game through its own frame loop, stepping time in fixed thirtieths of a
 * second and pressing buttons as a player would. Each test checks what reaches the screen: GUI
 * draws, the text board from Program.Screen and saved high scores. Each xUnit test gets a new
 * instance, so the constructor runs first and gives every test a fresh scene, a fixed random seed
 * and an empty prefs file. Helpers either start a real game through the menu or use Bench to start
 * scoring without music, then place and deal cubes directly.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

[assembly: CollectionBehavior( DisableTestParallelization = true )]

// The game as the example builds it, its frames stepped and its buttons pressed as a player would.
public class GameTests {

	/// <summary>
	/// One frame at 30 frames per second; Run converts seconds to a whole count of these steps.
	/// </summary>
	private const float itsFrame = 1f / 30;
	/// <summary>
	/// Tests read the saved score records back from this file, so its lines must match the keys
	/// WritePrefs writes.
	/// </summary>
	private static readonly string itsPrefsFile = Path.Combine( Path.GetTempPath(), "game-tests-prefs.txt" );

	public GameTests () {
		// PLAYERPREFS_FILE is pointed at the temp file and the file is deleted before the scene is
		// built, so no earlier test's scores carry over.
		Environment.SetEnvironmentVariable( "PLAYERPREFS_FILE", itsPrefsFile );
		File.Delete( itsPrefsFile );
		Start();
	}

	private static void Start () {
		// Clearing first keeps objects from an earlier build out of the new scene, and the seed of
		// 1 makes cube dealing repeat from run to run.
		Engine.Clear();
		Random.InitState( 1 );
		Program.BuildScene();
	}

	private static void Run ( float theSeconds ) {
		// Rounds to whole frames: Run(1.5f) steps 45 times and Run(2.2f) steps 66 times.
		for ( int i = (int)Math.Round( theSeconds * 30 ); i > 0; i-- ) {
			Engine.Step( itsFrame );
		}
	}

	private static void Press ( params string[] theButtons ) {
		// All buttons are pressed before the single step, so the scene sees them in the same
		// frame.
		Array.ForEach( theButtons, Input.PressButton );
		Engine.Step( itsFrame );
	}

	private static GUI.Drawn Drawn ( string theText ) {
		// Takes the latest visible draw with exactly this text, or null when nothing matching was
		// drawn.
		return GUI.drawn.LastOrDefault( theDrawn => theDrawn.text == theText && theDrawn.alpha > 0 );
	}

	private static T World<T> () where T : Component {
		return GameObject.Find( "GameWorldController" ).GetComponent<T>();
	}

	private static GameCubesManager Manager {
		get { return GameObject.Find( "GameCubesManager" ).GetComponent<GameCubesManager>(); }
	}

	// The board cell as the example prints it: a cube's glyph, or a space.
	private static char Cell ( int theColumn, int theRow ) {
		return Program.Screen().Split( '\n' )[11 - theRow][2 + theColumn * 3];
	}

	private static void StartGame () {
		// One second on the title, then Submit, then two seconds for the game to begin.
		Run( 1 );
		Press( "Submit" );
		Run( 2 );
	}

	// What GameSequence.StartGame joins, with no music placing cubes.
	private static void Bench () {
		Run( 1 );
		World<ScoreManager>().StartGame();
		GameCubeRule.InitializeTable();
		Engine.Step( itsFrame );
	}

	// Steps until cube theCount stands at its entry, then deals it again until its arms point the
	// given ways (0 up, 1 left, 2 down, 3 right).
	private static void Enter ( int theCount, params int[] theArms ) {
		Transform aCube;
		// Entry is at height 6.5, and columns repeat every eight cubes: cube 1 and cube 9 both
		// enter at x -3.5, and cube 4 enters at -0.5.
		while ( ( aCube = Program.Cubes( Manager.transform ).FirstOrDefault( theCube => theCube.position.y == 6.5f && theCube.position.x == ( theCount - 1 ) % 8 - 3.5f ) ) == null ) {
			Engine.Step( itsFrame );
		}
		// The first four children are the arms. Setup is redone with seeds 0, 1, 2 and so on until
		// exactly the listed arms are shown. With no arms given, the cube is left as dealt.
		for ( int aSeed = 0; theArms.Length > 0 && !Enumerable.Range( 0, 4 ).All( i => aCube.Cast<Transform>().ElementAt( i ).gameObject.renderer.enabled == theArms.Contains( i ) ); aSeed++ ) {
			Random.InitState( aSeed );
			aCube.GetComponent<GameCubeRule>().Setup( theCount );
		}
	}

	// Cubes 1 to 4 on the floor, joined left and right.
	private static void EnterFourInARow () {
		for ( int aCount = 1; aCount <= 4; aCount++ ) {
			// Arms 1 and 3 point left and right, so neighbouring cubes in columns 0 to 3 join.
			Enter( aCount, 1, 3 );
		}
	}

	private static void Place ( int theCount, params int[] theArms ) {
		// PlaceCube puts the cube in without waiting for a beat; Enter then only has to find it
		// and deal its arms.
		Manager.PlaceCube( theCount );
		Enter( theCount, theArms );
	}

	private static void WritePrefs ( params int[] theScores ) {
		// Record keys are numbered from 01 with two digits, so scores 90, 70 and 50 become records
		// 01 to 03, and any older file contents are replaced.
		File.WriteAllLines( itsPrefsFile, theScores.Select( ( theScore, i ) => $"UserPrefs_ScoreRecord_{i + 1:D2}={theScore}" ) );
	}

	// A game scoring 10 per group of five, tallied and slid into the table.
	private static void Finish ( int theGroups ) {
		// A full restart means the table is built again from the prefs file as it stands.
		Start();
		Bench();
		ScoreManager aScore = World<ScoreManager>();
		for ( int i = 1; i <= theGroups; i++ ) {
			aScore.AddScore( 5, i );
		}
		aScore.TallyUp();
		aScore.EndGame();
		// The 1.5 seconds let the table slide in before a test reads it.
		Run( 1.5f );
	}


	[Fact]
	public void StartSlidesInTheTitleAndFadesInTheTable () {
		// After one frame the table is not drawn yet and the title is still above the screen.
		Engine.Step( itsFrame );
		Assert.Null( Drawn( "High Score" ) );
		Assert.True( Drawn( "Ver 1.0" ).rect.y < 0 );
		Run( 1.5f );
		Assert.Equal( 100, Drawn( "Ver 1.0" ).rect.y );
		Assert.Equal( 1, Drawn( "High Score" ).alpha );
		Assert.Contains( "High Score", Program.Screen() );
	}

	[Fact]
	public void SubmitHidesTheTitleFadesTheTableAndStartsTheGame () {
		Run( 1 );
		Press( "Submit" );
		Run( 1 );
		Assert.Null( Drawn( "Ver 1.0" ) );
		// One second after Submit the title is gone and the table is part way through fading.
		Assert.InRange( Drawn( "High Score" ).alpha, 0.1f, 0.9f );
		Run( 1.5f );
		Assert.NotNull( Drawn( "Score" ) );
		Assert.NotNull( Drawn( "0" ) );
		Assert.NotNull( GameObject.Find( "BgmPlayer" ) );
	}

	[Fact]
	public void CubesEnterOnEverySecondBeatColumnAfterColumn () {
		StartGame();
		Enter( 1 );
		float aFirst = Time.time;
		Enter( 2 );
		// Consecutive cubes enter between 0.8 and 0.9 seconds apart. Cube 9, eight entries later,
		// returns to column 0.
		Assert.InRange( Time.time - aFirst, 0.8f, 0.9f );
		Enter( 9 );
		Assert.InRange( Time.time - aFirst, 6.8f, 6.95f );
	}

	[Fact]
	public void TurnedCubeLandsInItsColumnWithItsArmsTurned () {
		StartGame();
		Enter( 1, 0, 1 );
		Run( 0.45f );
		Press( "TurnL" );
		Run( 0.2f );
		Press( "TurnR" );
		Run( 0.2f );
		Press( "TurnR" );
		Run( 1.5f );
		// Left, right and right add up to one right turn, so arms up and left land drawn as '└'.
		Assert.Equal( '└', Cell( 0, 0 ) );
	}

	[Fact]
	public void CubesFallAndStackInTheirColumn () {
		Bench();
		Manager.PlaceCube( 1 );
		Run( 2.2f );
		// Cube 9 shares column 0 with cube 1, so it stacks on it and the top height becomes 2.
		Manager.PlaceCube( 9 );
		Run( 2.2f );
		Assert.NotEqual( ' ', Cell( 0, 0 ) );
		Assert.NotEqual( ' ', Cell( 0, 1 ) );
		Assert.Equal( 2, GameCubeRule.GetTopHeight() );
	}

	[Fact]
	public void FourJoinedCubesScoreAndVanish () {
		StartGame();
		EnterFourInARow();
		Run( 2.2f );
		Assert.NotNull( Drawn( "1" ) );
		Assert.Equal( "    ", string.Concat( Enumerable.Range( 0, 4 ).Select( theColumn => Cell( theColumn, 0 ) ) ) );
	}

	[Fact]
	public void ScorePanelShowsTheBonusAndTheTallyAppliesItOnce () {
		Bench();
		ScoreManager aScore = World<ScoreManager>();
		aScore.AddScore( 4, 3 );
		aScore.AddScore( 5, 2 );
		Engine.Step( itsFrame );
		// The first six texts drawn are the panel: score 11, then the bonus point 5 and rate 3.
		Assert.Equal( new[] { "Score", "11", "Bonus Point", "Bonus Rate", "5", "3" }, GUI.drawn.Select( theDrawn => theDrawn.text ).Take( 6 ) );
		aScore.TallyUp();
		Run( 1.5f );
		// The tally shows 26. It still shows 26 a second later, so the bonus is not added twice.
		Assert.NotNull( Drawn( "26" ) );
		Run( 1 );
		Assert.NotNull( Drawn( "26" ) );
	}

	[Fact]
	public void TopRowEndsTheGameAndTheScoreTakesItsPlaceInTheTable () {
		StartGame();
		EnterFourInARow();
		// Steps at most two minutes of frames until the title is back, which marks the end of the
		// game.
		for ( int i = 0; i < 30 * 120 && Drawn( "Ver 1.0" ) == null; i++ ) {
			Engine.Step( itsFrame );
		}
		Assert.Null( GameObject.Find( "BgmPlayer" ) );
		Assert.All( Program.Cubes( Manager.transform ), theCube => Assert.Equal( 10, theCube.position.y ) );
		Run( 1 );
		// The final score is the single text drawn at (335, 110). The prefs file started empty, so
		// it is saved as record 01.
		string aScore = GUI.drawn.Single( theDrawn => theDrawn.rect.x == 335 && theDrawn.rect.y == 110 ).text;
		Assert.True( int.Parse( aScore ) > 0 );
		Assert.Contains( "UserPrefs_ScoreRecord_01=" + aScore, File.ReadAllText( itsPrefsFile ) );
		Press( "Submit" );
		Run( 3.5f );
		Assert.NotNull( Drawn( "Score" ) );
		// The second game's first cube is falling and its second is hanging: both go back too.
		Manager.WithdrawCubes();
		Run( 0.1f );
		Assert.All( Program.Cubes( Manager.transform ), theCube => Assert.Equal( 10, theCube.position.y ) );
	}

	[Fact]
	public void HighScoresAreShownAgainOnTheNextStart () {
		Finish( 1 );
		Start();
		Run( 1 );
		// The saved 10 is read back on the new start, followed by nine zeros, all in one
		// newline-joined text.
		Assert.NotNull( Drawn( "10\n0\n0\n0\n0\n0\n0\n0\n0\n0\n" ) );
	}

	[Fact]
	public void CancelOnTheMenuEndsTheProgram () {
		Run( 1 );
		Press( "Cancel" );
		Run( 0.2f );
		// Cancel makes the title start leaving within 0.2 seconds, and the program has quit 0.4
		// seconds later.
		Assert.True( Drawn( "Ver 1.0" ).rect.y < 100 );
		Run( 0.4f );
		Assert.True( Application.hasQuit );
	}

	[Fact]
	public void PublicCallsThatOtherScriptsUse () {
		Run( 1 );
		World<ScoreManager>().HideScore();
		Engine.Step( itsFrame );
		Assert.Null( Drawn( "High Score" ) );
		World<ScoreManager>().ShowScore();
		Matrix4x4 aMatrix = ScreenManager.GetGuiMatrix( new Vector2 { x = 5 }, 2, 0 );
		World<TitleDisplay>().ChangeGuiMatrix( aMatrix );
		Engine.Step( itsFrame );
		Assert.NotNull( Drawn( "High Score" ) );
		Assert.Equal( aMatrix, GUI.matrix );
		// The volume is set before any player exists and is still applied to the player the game
		// creates.
		BgmPlayer.SetSoundVolume( 0.5f );
		StartGame();
		Run( 0.3f );
		BgmPlayer aPlayer = GameObject.Find( "BgmPlayer" ).GetComponent<BgmPlayer>();
		Assert.Equal( 0.5f, aPlayer.audio.volume );
		BgmPlayer.SetSoundVolume( 0.3f );
		Assert.Equal( "Blank", aPlayer.RefBgmTitle() );
		Assert.Equal( 1, aPlayer.GetLoopCount() );
		// About 48/7 seconds later the loop count goes from 1 to 2.
		Run( 48f / 7 );
		Assert.Equal( 2, aPlayer.GetLoopCount() );
	}

	[Fact]
	public void AddScoreCountsEachGroupSizeOnlyWhilePlaying () {
		Bench();
		ScoreManager aScore = World<ScoreManager>();
		for ( int aCount = 1; aCount <= 10; aCount++ ) {
			aScore.AddScore( aCount, aCount );
		}
		aScore.TallyUp();
		aScore.AddScore( 4, 20 );
		Engine.Step( itsFrame );
		// The group sizes are drawn as one text of per-size counts, and the AddScore after the
		// tally changes nothing.
		Assert.NotNull( Drawn( "1111111" ) );
	}

	[Fact]
	public void HighScoreRankGoesUnderATieAndOnlyAPlaceIsSaved () {
		WritePrefs( 90, 70, 50 );
		Finish( 7 );
		// The new 70 ties the saved 70 and ranks under it, at height 178, and it is saved as
		// record 03.
		Assert.NotNull( Drawn( "90\n70\n" ) );
		Assert.Equal( 178, Drawn( "70" ).rect.y );
		Assert.NotNull( Drawn( "50\n0\n0\n0\n0\n0\n0\n" ) );
		Assert.Contains( "UserPrefs_ScoreRecord_03=70", File.ReadAllText( itsPrefsFile ) );

		WritePrefs( 100, 100, 100, 100, 100, 100, 100, 100, 100, 100 );
		string aSaved = File.ReadAllText( itsPrefsFile );
		Finish( 7 );
		// Against ten scores of 100, a 70 gets no place and the table shows the "↓ :" marker
		// instead. A score of 0 is not drawn at all, and the file is left unchanged.
		Assert.NotNull( Drawn( "↓ :" ) );
		Finish( 0 );
		Assert.Null( Drawn( "0" ) );
		Assert.Equal( aSaved, File.ReadAllText( itsPrefsFile ) );
	}

	[Fact]
	public void RemovedCubesComeBackInTheOrderTheyLeft () {
		Bench();
		Manager.PlaceCube( 1 );
		Manager.PlaceCube( 2 );
		GameObject.Find( "GameCube001" ).GetComponent<StandbyQueue>().DeleteCube();
		GameObject.Find( "GameCube000" ).GetComponent<StandbyQueue>().DeleteCube();
		Manager.PlaceCube( 3 );
		Manager.PlaceCube( 4 );
		Manager.PlaceCube( 5 );
		// Cube 001 was removed first, so it returns for count 3 at x -1.5. Cube 000 returns for
		// count 4 at -0.5, and the new cube 002 enters for count 5 at 0.5.
		Assert.Equal( -1.5f, GameObject.Find( "GameCube001" ).transform.position.x );
		Assert.Equal( -0.5f, GameObject.Find( "GameCube000" ).transform.position.x );
		Assert.Equal( 0.5f, GameObject.Find( "GameCube002" ).transform.position.x );
	}

	[Fact]
	public void BgmPlayerCountsBeatsAndOnlyTheFirstStopFadesIt () {
		BgmPlayer aPlayer = ((GameObject)Object.Instantiate( World<GameSequence>().itsBgmPlayer, Vector3.zero, Quaternion.identity )).GetComponent<BgmPlayer>();
		Engine.Step( itsFrame );
		// The beat count is 1 after the first frame and 3 after one more second.
		Assert.Equal( 1, aPlayer.GetBeatCount() );
		Run( 1 );
		Assert.Equal( 3, aPlayer.GetBeatCount() );
		aPlayer.StopBgm( 4 );
		// Only the first stop counts: the player is still alive at 1.6 seconds and destroyed by
		// 1.8 seconds, which a stop of 100 would not allow.
		aPlayer.StopBgm( 100 );
		Run( 1.6f );
		Assert.True( aPlayer );
		Run( 0.2f );
		Assert.False( aPlayer );

		// Before the offset has passed, a later loop reports the previous loop's last beat.
		aPlayer = ((GameObject)Object.Instantiate( World<GameSequence>().itsBgmPlayer, Vector3.zero, Quaternion.identity )).GetComponent<BgmPlayer>();
		aPlayer.itsStartOffset = 0.3f;
		Run( 48f / 7 + 0.1f );
		Assert.Equal( 16, aPlayer.GetBeatCount() );
	}

	[Fact]
	public void BothTurnButtonsOrVoidTurnNothing () {
		Bench();
		Place( 1, 0, 1 );
		Run( 0.5f );
		// Both turn buttons in one frame, or a turn together with Void, leave the cube unturned,
		// so it lands with arms up and left as '┘'.
		Press( "TurnL", "TurnR" );
		Run( 0.2f );
		Press( "TurnL", "Void" );
		Run( 1.5f );
		Assert.Equal( '┘', Cell( 0, 0 ) );
	}

	// A, B and C join and stay; G and H rest on A and K on B, none of them joined by an arm
	// pointing back. D, turned to point left, completes A to D, and what rested on them falls.
	[Fact]
	public void TurnedArmsJoinAGroupOnlyArmToArmAndWhatRestsOnItFallsAgain () {
		Bench();
		Place( 1, 1, 3 );
		// Cube 2's extra up arm is what draws the middle floor cell as '┴'.
		Place( 2, 0, 1, 3 );
		Place( 3, 1, 3 );
		Run( 2.2f );
		Place( 9, 1, 3 );
		Place( 10, 1, 3 );
		Run( 2.2f );
		Place( 17, 1, 3 );
		Run( 2.2f );
		Assert.Equal( "─┴─", new string( new[] { Cell( 0, 0 ), Cell( 1, 0 ), Cell( 2, 0 ) } ) );
		Place( 4, 0, 3 );
		Run( 0.6f );
		// Turning cube 4 left puts one of its arms toward cube 3, completing a row of four.
		Press( "TurnL" );
		Run( 2 );
		Assert.NotNull( Drawn( "1" ) );
		// After the four vanish, the cubes that rested on them drop into the floor row, leaving
		// columns 2 and 3 empty.
		Assert.Equal( "───   ", new string( new[] { Cell( 0, 0 ), Cell( 1, 0 ), Cell( 0, 1 ), Cell( 2, 0 ), Cell( 3, 0 ), Cell( 1, 1 ) } ) );
	}
}
