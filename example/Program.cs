// The host's part that Unity plays here: builds the scene in code as a scene loads, runs frames at
// 1/30 s until Application.Quit, turns keys into buttons and prints the board and the GUI text.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using UnityEngine;

public static class Program {

	// A cube's arms, up 1, left 2, down 4, right 8; no arm at all draws a block.
	private const string itsGlyphs = "■╵╴┘╷│┐┤╶└─┴┌├┬┼";

	public static void Main () {
		Stopwatch aClock = Stopwatch.StartNew();
		string aShown = null;
		BuildScene();
		Console.Write( "\x1b[2J" );
		for ( int aFrame = 1; !Application.hasQuit; aFrame++ ) {
			// Console.KeyAvailable throws when input is redirected, so piped input presses
			// nothing; every key waiting is read before the step, and that step's GetButtonDown
			// sees them all.
			while ( !Console.IsInputRedirected && Console.KeyAvailable ) {
				string aButton = Console.ReadKey( true ).Key switch {
					ConsoleKey.LeftArrow or ConsoleKey.Z => "TurnL",
					ConsoleKey.RightArrow or ConsoleKey.X => "TurnR",
					ConsoleKey.Spacebar => "Void",
					ConsoleKey.Enter => "Submit",
					ConsoleKey.Escape => "Cancel",
					_ => null
				};
				if ( aButton != null ) {
					Input.PressButton( aButton );
				}
			}
			Engine.Step( 1f / 30 );
			string aScreen = Screen();
			if ( aScreen != aShown ) {
				Console.Write( "\x1b[H" + aScreen );
				aShown = aScreen;
			}
			// Frame n is due n × 1000 / 30 ms after the start, so delays don't add up: if 90 ms
			// have passed at frame 3, it sleeps 10 ms, and a late frame sleeps 0.
			Thread.Sleep( Math.Max( 0, aFrame * 1000 / 30 - (int)aClock.ElapsedMilliseconds ) );
		}
	}

	// The objects are made inactive, given their fields, then set active.
	public static void BuildScene () {
		// GameCube, CubeLink and DeleteEffect are never set active here, so their components don't
		// wake; they are only handed to other components' fields.
		GameObject aCube = Inactive( "GameCube" );
		GameObject aLink = Inactive( "CubeLink" );
		aLink.AddComponent<Renderer>();
		aCube.AddComponent<BoxCollider>();
		aCube.AddComponent<GameCubeConnector>();
		aCube.AddComponent<GameCubeAction>().itsDeleteEffect = Inactive( "DeleteEffect" );
		aCube.AddComponent<GameCubeRule>().itsCubeLink = aLink;
		aCube.AddComponent<StandbyQueue>();

		GameObject aManager = Inactive( "GameCubesManager" );
		aManager.AddComponent<GameCubesManager>().itsGameCube = aCube;
		// The floor blocks sit at x = -3.5 to 3.5, which is columns 0 to 7, at y = -5.5, which is
		// row -1, under the board; they have no GameCubeRule, so Cubes skips them.
		for ( int i = 0; i < 8; i++ ) {
			GameObject aFloor = Inactive( "Floor" );
			aFloor.AddComponent<BoxCollider>();
			aFloor.AddComponent<GameCubeConnector>();
			aFloor.transform.parent = aManager.transform;
			aFloor.transform.position = new Vector3( i - 3.5f, -5.5f, 0 );
			aFloor.SetActive( true );
		}

		// 140 beats a minute, 16 beats a loop; the clip is a blank placeholder.
		GameObject aMusic = Inactive( "BgmPlayer" );
		aMusic.AddComponent<AudioSource>();
		BgmPlayer aBgmPlayer = aMusic.AddComponent<BgmPlayer>();
		aBgmPlayer.itsAudioClip = new AudioClip();
		// 16 beats × 60 / 140 s = 48 / 7 ≈ 6.86 s.
		aBgmPlayer.itsLoopTime = 48f / 7;
		aBgmPlayer.itsBeatTotal = 16;
		aBgmPlayer.itsBgmTitle = "Blank";

		GameObject aWorld = Inactive( "GameWorldController" );
		aWorld.AddComponent<ScoreManager>();
		aWorld.AddComponent<TitleDisplay>().itsVersionText = new TextAsset( File.ReadAllText( Path.Combine( AppContext.BaseDirectory, "Version.txt" ) ) );
		aWorld.AddComponent<GameSequence>().itsBgmPlayer = aMusic;
		aWorld.AddComponent<MenuManager>();
		aWorld.AddComponent<MasterController>();
		// Each public GUIStyle field of these three components gets a new GUIStyle, so GUI.Label,
		// which reads a style's text colour, is handed no null from these fields.
		foreach ( Type aType in new[] { typeof( ScoreManager ), typeof( TitleDisplay ), typeof( MasterController ) } ) {
			foreach ( FieldInfo aField in aType.GetFields() ) {
				if ( aField.FieldType == typeof( GUIStyle ) ) {
					aField.SetValue( aWorld.GetComponent( aType ), new GUIStyle() );
				}
			}
		}

		// The manager goes active first because GameSequence.Awake finds it with GameObject.Find,
		// which skips inactive objects.
		aManager.SetActive( true );
		aWorld.SetActive( true );
	}

	/// <summary>
	/// Making the object inactive at once keeps AddComponent from waking components before their
	/// fields are set.
	/// </summary>
	private static GameObject Inactive ( string theName ) {
		GameObject aObject = new GameObject( theName );
		aObject.SetActive( false );
		return aObject;
	}

	// The board, rows 11 to 0 over the floor, and beside it the GUI's 800 x 600 as 50 x 30
	// characters, 34 pixels to a line of text.
	public static string Screen () {
		List<char[]> aLines = new List<char[]>();
		for ( int i = 0; i < 30; i++ ) {
			aLines.Add( ( i < 12 ? "|                        |" : i == 12 ? "+------------------------+" : "" ).PadRight( 78 ).ToCharArray() );
		}
		foreach ( Transform aCube in Cubes( GameObject.Find( "GameCubesManager" ).transform ) ) {
			// x = -3.5 gives column 0 and x = 3.5 gives column 7; y = -4.5 gives row 0, which is
			// printed just above the bottom edge.
			int aColumn = Mathf.FloorToInt( aCube.position.x + 4 );
			int aRow = Mathf.FloorToInt( aCube.position.y + 5 );
			int aArms = 0;
			foreach ( Transform aArm in aCube ) {
				Vector3 aOffset = aArm.position - aCube.position;
				if ( aArm.gameObject.renderer && aArm.gameObject.renderer.enabled ) {
					// The larger axis of an enabled arm's offset picks its bit, and a tie counts
					// as sideways; arms up and right give 1 | 8 = 9, which is └.
					aArms |= Math.Abs( aOffset.y ) > Math.Abs( aOffset.x ) ? ( aOffset.y > 0 ? 1 : 4 ) : ( aOffset.x < 0 ? 2 : 8 );
				}
			}
			if ( 0 <= aColumn && aColumn < 8 && 0 <= aRow && aRow < 12 ) {
				char[] aLine = aLines[11 - aRow];
				// Cell c fills characters 3c + 1 to 3c + 3, so the arms of neighbouring cubes join
				// into one run of dashes.
				aLine[1 + aColumn * 3] = ( aArms & 2 ) != 0 ? '─' : ' ';
				aLine[2 + aColumn * 3] = itsGlyphs[aArms];
				aLine[3 + aColumn * 3] = ( aArms & 8 ) != 0 ? '─' : ' ';
			}
		}
		foreach ( GUI.Drawn aDrawn in GUI.drawn ) {
			string[] aTexts = aDrawn.alpha > 0 ? aDrawn.text.Split( '\n' ) : new string[0];
			for ( int i = 0; i < aTexts.Length; i++ ) {
				// Rows are 600 / 30 = 20 px and columns 800 / 50 = 16 px: the second text line of
				// a label at (400, 300) goes to row (300 + 34) / 20 = 16, starting at column 28 +
				// 25 = 53.
				int aRow = (int)( ( aDrawn.rect.y + i * 34 ) / 20 );
				for ( int j = 0; j < aTexts[i].Length && 0 <= aRow && aRow < 30; j++ ) {
					int aColumn = 28 + (int)( aDrawn.rect.x / 16 ) + j;
					if ( 28 <= aColumn && aColumn < 78 ) {
						aLines[aRow][aColumn] = aTexts[i][j];
					}
				}
			}
		}
		return string.Join( "\n", aLines.ConvertAll( theLine => new string( theLine ) ) );
	}

	/// <summary>
	/// Walks depth first, a parent before its children, and also searches below each cube it finds.
	/// </summary>
	public static IEnumerable<Transform> Cubes ( Transform theParent ) {
		foreach ( Transform aChild in theParent ) {
			if ( aChild.GetComponent<GameCubeRule>() ) {
				yield return aChild;
			}
			foreach ( Transform aCube in Cubes( aChild ) ) {
				yield return aCube;
			}
		}
	}
}
