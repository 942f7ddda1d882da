/*
 * Keeps a round's score, bonus point and bonus rate, ranks a finished score into a ten-entry
 * high-score table stored in PlayerPrefs, and draws everything with immediate-mode GUI. Outside
 * callers move the phase held in itsPhase: StartGame opens the menu view, AddScore accumulates
 * only while in MENU, TallyUp animates the bonus merging into the score, and EndGame ranks and
 * saves before CHECK_RECORD slides the score into its row and settles in STANDBY. OnGUI reads the
 * phase on every pass, advances animations by Time.deltaTime and switches phase when one finishes.
 * The fades change the alpha of the shared GUIStyles, and StartGame restores it.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ScoreManager : MonoBehaviour {
	
	// スコア管理の状態
	private enum enumScorePhase {
		CHECK_HIGHSCORE	= 0,	// ハイスコア調査中
		OPENING			= 1,	// 起動中
		STANDBY			= 2,	// 待機中
		EXITING			= 3,	// 退場中
		BACK_TO_HOME	= 4,	// メニューへ戻り中
		MENU			= 5,	// メニュー中
		TALLY_UP		= 6,	// 集計中
		CHECK_RECORD	= 7,	// 記録確認
		HIDE_HIGHSCORE	= 8,	// ハイスコア隠匿中
		BACK_TO_TITLE	= 9,	// タイトルへ戻り中
		TITLE			= 10	// タイトル
	}
	
	public GUIStyle		itsScoreStyle1;				// 標準スタイル
	public GUIStyle		itsScoreStyle2;				// ハイスコア・スタイル
	public GUIStyle		itsLabelStyle1;				// 標準ラベルスタイル
	public GUIStyle		itsLabelStyle2;				// 見出しラベルスタイル
	
	/// <summary>
	/// Stored as an int and cast to enumScorePhase in OnGUI's switch.
	/// </summary>
	private int			itsPhase;					// 状態
	private int			itsScore;					// スコア
	private int			itsBonusPoint;				// ボーナスポイント
	private int			itsBonusRate;				// ボーナスレート
	/// <summary>
	/// Sorted high to low; slots 0 to 9 hold the table and slot 10 catches the entry pushed off the
	/// bottom when a new score is inserted.
	/// </summary>
	private int[]		itsHighscore;				// ハイスコア
	/// <summary>
	/// Zero-based row of the latest score: 0 to 9 means it entered the table, 10 means it scored
	/// but ranked below all ten, 11 means the score was 0.
	/// </summary>
	private int			itsScoreRank;				// 記録の目安
	
	private int			itsScorePosX;				// スコア横位置
	private int			itsScorePosY;				// スコア縦位置
	/// <summary>
	/// Runs from 0 to 1 during CHECK_RECORD and drives both the slide of the score and the fade of
	/// the status labels.
	/// </summary>
	private float		itsScoreMove;				// スコア移動計算
	
	private int			itsBonusPosY;				// ボーナスポイント縦位置
	/// <summary>
	/// Pixels the bonus line has travelled down from its start row at 263 during TALLY_UP.
	/// </summary>
	private float		itsBonusMove;				// ボーナスポイント縦位置
	
	private string		itsScoreString;				// スコア文字列
	private string		itsBonusPointString;		// ボーナスポイント文字列
	private string		itsBonusRateString;			// ボーナスレート文字列
	private string		itsHighscoreStringH;		// ハイスコア文字列上位
	private string		itsHighscoreStringL;		// ハイスコア文字列下位
	private string		itsIndexString;				// ハイスコア順位列
	private string		itsOutString;				// ハイスコア圏外
	
	private int			itsLineHeight;				// スコア行間
	private float		itsDisplayAlpha;			// 表示に使うアルファ値
	
	private string[]	itsPrefsKey;				// PlayerPrefsへのキー文字列

	private Matrix4x4	itsGuiMatrix;				// UGUI用マトリクス

	
	// 起動時処理
	public virtual void  Awake(){
		
		// 前状態設定
		itsPhase		= (int)enumScorePhase.CHECK_HIGHSCORE;

		// スコアを０にする
		itsScore		= 0;
		
		// ボーナスポイントを０にする
		itsBonusPoint	= 0;
		
		// ボーナスレートを０にする
		itsBonusRate	= 0;
		
		// PlayerPrefsへのキー文字列設定
		itsPrefsKey				= new string[10];
		// Key i stores table slot i; slot 10 has no key, so it is never saved.
		itsPrefsKey[0]			= "UserPrefs_ScoreRecord_01";
		itsPrefsKey[1]			= "UserPrefs_ScoreRecord_02";
		itsPrefsKey[2]			= "UserPrefs_ScoreRecord_03";
		itsPrefsKey[3]			= "UserPrefs_ScoreRecord_04";
		itsPrefsKey[4]			= "UserPrefs_ScoreRecord_05";
		itsPrefsKey[5]			= "UserPrefs_ScoreRecord_06";
		itsPrefsKey[6]			= "UserPrefs_ScoreRecord_07";
		itsPrefsKey[7]			= "UserPrefs_ScoreRecord_08";
		itsPrefsKey[8]			= "UserPrefs_ScoreRecord_09";
		itsPrefsKey[9]			= "UserPrefs_ScoreRecord_10";
		
		// ハイスコア
		itsHighscore			= new int[11];
		// Keys not yet saved read as 0, so a fresh install starts with ten zero entries.
		for ( int i=0; i<10; i++ ){
			itsHighscore[i]		= PlayerPrefs.GetInt( itsPrefsKey[i], 0 );
		}
		itsHighscore[10]		= 0;
		
		// ハイスコア段記録順数字列
		itsIndexString	= " 1:\n 2:\n 3:\n 4:\n 5:\n" + " 6:\n 7:\n 8:\n 9:\n10:\n";
		
		// ハイスコア予約外数字列
		itsOutString	= "↓ :";
		
		// 行間サイズ
		itsLineHeight	= (int)itsScoreStyle2.lineHeight;
		
		// 表示位置
		itsScorePosX	= 325;
		itsScorePosY	= 0;
		
		// 表示アルファ
		itsDisplayAlpha	= -1;


		// ハイスコアテスト実行
		TestHighscore();
	}


	// Use this for initialization
	public virtual IEnumerator Start () {

		// Coordinates in OnGUI are given in the space of this matrix; ChangeGuiMatrix can replace
		// it later.
		itsGuiMatrix = ScreenManager.GetGuiMatrix( Vector2.zero, 1, 0 );

		// 現時点でバグのためpublic変数の初期化が効かないので込めものとして遅延を入れる
		yield return new WaitForSeconds( 0.1f );
		
		// 起動中へ移行
		itsPhase	= (int)enumScorePhase.OPENING;
	}

	
	public virtual void OnGUI () {
		
		// Skipping the layout pass is possible because every control below uses a fixed Rect.
		useGUILayout	= false;

		GUI.matrix = itsGuiMatrix;


		// All Rects below are relative to this group's corner at (10, 10) in matrix space.
		GUI.BeginGroup( new Rect( 10, 10, 580, 480));

				
		// 状態分岐
		switch ((enumScorePhase)itsPhase) {
			
			// 起動中
			case enumScorePhase.OPENING:
				
				// Awake set the alpha to -1, so the clamped value stays 0 for the first 0.2 of
				// increments, then fades in and the phase switches once it passes 1.
				itsDisplayAlpha	+= 5 * Time.deltaTime;
				
				// 区間に収める
				float theAlphaL	= Mathf.Clamp01( itsDisplayAlpha );
				
				// 色
				Color theLabelColor	= itsLabelStyle2.normal.textColor;
				theLabelColor.a		= theAlphaL;
				itsLabelStyle2.normal.textColor	= theLabelColor;
				
				// 区間に収める
				float theAlphaSH	= Mathf.Clamp01( itsDisplayAlpha );
				
				// 色
				Color theHScoreColor	= itsScoreStyle2.normal.textColor;
				theHScoreColor.a		= theAlphaSH;
				itsScoreStyle2.normal.textColor	= theHScoreColor;
				
				// ハイスコア　見出し
				GUI.Label( new Rect( 300, 60, 180, 35 ), "High Score" , itsLabelStyle2 );
				
				// ハイスコア　順位列
				GUI.Label( new Rect( 275, 100, 50, 350 ), itsIndexString, itsScoreStyle2 );
				
				// ハイスコア　上位
				if ( 0 < itsScoreRank ){
					// After Awake the rank is 11, so this string holds all ten saved entries.
					GUI.Label( new Rect( 325, 100, 145, 350 ), itsHighscoreStringH, itsScoreStyle2 );
				}
				
				// 起動終了
				if ( 1 < itsDisplayAlpha ){
					itsPhase	= (int)enumScorePhase.STANDBY;
				}
				
			break;
			
			// 待機中
			case enumScorePhase.STANDBY:
				
				// ハイスコア　見出し
				GUI.Label( new Rect( 300, 60, 180, 35 ), "High Score", itsLabelStyle2 );
				
				// ハイスコア　順位列
				GUI.Label( new Rect( 275, 100, 50, 350 ), itsIndexString, itsScoreStyle2 );
				
				// ハイスコア　圏外
				if ( itsScoreRank == 10 ){
					// Rank 10 places the score at y 440, one row below the tenth entry, and this
					// marker sits beside it.
					GUI.Label( new Rect( 275, itsScorePosY, 50, 35 ), itsOutString, itsScoreStyle1 );
				}
				
				// ハイスコア　上位
				if ( 0 < itsScoreRank ){
					GUI.Label( new Rect( 325, 100, 145, 350 ), itsHighscoreStringH, itsScoreStyle2 );
				}
				
				// ハイスコア　下位
				if ( itsScoreRank <10 ){
					// Drawn one 34-pixel row under the current score so the lower entries leave a
					// gap for it.
					GUI.Label( new Rect( 325, itsScorePosY+34, 145, 350 ), itsHighscoreStringL, itsScoreStyle2 );
				}
				
				// 今回のスコア
				if ( itsScoreRank < 11 ){
					// A zero score (rank 11) is not shown in the table.
					GUI.Label( new Rect( itsScorePosX, itsScorePosY, 145, 35 ), itsScoreString, itsScoreStyle1 );				
				}
				
			break;
			
			// 退場中
			case enumScorePhase.EXITING:
					
				// Fades all three table styles together; from the alpha of 1 set by StartGame, the
				// clamped value reaches 0 after 2 seconds of deltaTime.
				itsDisplayAlpha	-= 0.5f * Time.deltaTime;
				
				// 区間に収める
				float theAlphaL2	= Mathf.Clamp01( itsDisplayAlpha );
				
				// 色
				Color theLabelColor2	= itsLabelStyle2.normal.textColor;
				theLabelColor2.a		= theAlphaL2;
				itsLabelStyle2.normal.textColor	= theLabelColor2;
				
				// 区間に収める
				float theAlphaS1		= Mathf.Clamp01( itsDisplayAlpha );
				
				// 色
				Color theScoreColor1	= itsScoreStyle1.normal.textColor;
				theScoreColor1.a		= theAlphaS1;
				itsScoreStyle1.normal.textColor	= theScoreColor1;
				
				// 区間に収める
				float theAlphaS2		= Mathf.Clamp01( itsDisplayAlpha );
				
				// 色
				Color theScoreColor2	= itsScoreStyle2.normal.textColor;
				theScoreColor2.a		= theAlphaS2;
				itsScoreStyle2.normal.textColor	= theScoreColor2;
				
				// ハイスコア　見出し
				GUI.Label( new Rect( 300, 60, 180, 35 ), "High Score", itsLabelStyle2 );
				
				// ハイスコア　順位列
				GUI.Label( new Rect( 275, 100, 50, 350 ), itsIndexString, itsScoreStyle2 );
				
				// ハイスコア　圏外
				if ( itsScoreRank == 10 ){
					GUI.Label( new Rect( 275, itsScorePosY, 50, 35 ), itsOutString, itsScoreStyle1 );
				}
				
				// ハイスコア　上位
				if ( 0 < itsScoreRank ){
					GUI.Label( new Rect( 325, 100, 145, 350 ), itsHighscoreStringH, itsScoreStyle2 );
				}
				
				// ハイスコア　下位
				if ( itsScoreRank <10 ){
					GUI.Label( new Rect( 325, itsScorePosY+34, 145, 350 ), itsHighscoreStringL, itsScoreStyle2 );
				}
				
				// 今回のスコア
				if ( itsScoreRank < 11 ){
					GUI.Label( new Rect( itsScorePosX, itsScorePosY, 145, 35 ), itsScoreString, itsScoreStyle1 );				
				}
				
			break;
			
			// メニューへ戻り中
			case enumScorePhase.BACK_TO_HOME:
			
				// Lasts one pass, so the menu view appears on the next OnGUI call.
				itsPhase	= (int)enumScorePhase.MENU;
				break;
				
			// メニュー中
			case enumScorePhase.MENU:

				// スコア・ラベル
				GUI.Label( new Rect( 35, 400, 110, 25 ), "Score", itsLabelStyle1 );

				// スコア
				GUI.Label( new Rect( itsScorePosX, itsScorePosY, 145, 35 ), itsScoreString, itsScoreStyle1 );
				
				// ボーナスポイント及びボーナスレートが有れば
				if ( 0 < itsBonusPoint ){
					
					// ボーナスポイント・ラベル
					GUI.Label( new Rect( 35, 240, 110, 25 ), "Bonus Point", itsLabelStyle1 );
					
					// ボーナスレート・ラベル
					GUI.Label( new Rect( 35, 320, 110, 25 ), "Bonus Rate", itsLabelStyle1 );
					
					// ボーナスポイント
					GUI.Label( new Rect( 0, itsBonusPosY, 145, 35 ), itsBonusPointString, itsScoreStyle1 );
					
					// ボーナスレート
					GUI.Label( new Rect( 0, 343, 145, 35 ), itsBonusRateString, itsScoreStyle1 );
				}
				
				break;
				
				
			// 集計中
			case enumScorePhase.TALLY_UP:

				// スコア・ラベル
				GUI.Label( new Rect( 35, 400, 110, 25 ), "Score", itsLabelStyle1 );

				// スコア
				GUI.Label( new Rect( itsScorePosX, itsScorePosY, 145, 35 ), itsScoreString, itsScoreStyle1 );
				
				// ボーナスポイント及びボーナスレートが有れば
				if ( 0 < itsBonusPoint ){
					
					// 縦横スクロール量更新
					itsBonusMove += 186.6f * Time.deltaTime;
					
					// ボーナスポイント
					itsBonusPosY	= Mathf.RoundToInt( itsBonusMove + 263 );
					
					// ボーナスレートがあり、縦位置が３４３未満なら
					if ( 0 < itsBonusRate ){
						// itsBonusMove grows 186.6 per second from the 263 start, so the bonus
						// line reaches 343 after about 0.43 s and 423 after about 0.86 s.
						if ( itsBonusPosY < 343 ){

							// ボーナスレート・ラベル
							GUI.Label( new Rect( 35, 320, 110, 25 ), "Bonus Rate", itsLabelStyle1 );
							
							// ボーナスレート
							GUI.Label( new Rect( 0, 343, 145, 35 ), itsBonusRateString, itsScoreStyle1 );
						}else{
							// ボーナスポイントにボーナスレートを掛けて、ボーナスレートを消す
							itsBonusPoint	= itsBonusPoint * itsBonusRate;
							// At the rate row the rate is folded into the point once: point 5 and
							// rate 3 become point 15 and rate 0, so this branch is not taken
							// again.
							itsBonusRate	= 0;
							itsBonusPointString	= itsBonusPoint.ToString();
							itsBonusRateString	= 0.ToString();						
						}
					}
					
					// ボーナスポイント　縦位置が４２３未満なら
					if ( itsBonusPosY < 423 ){
						
						// ボーナスポイント・ラベル
						GUI.Label( new Rect( 35, itsBonusPosY-23, 110, 25 ), "Bonus Point", itsLabelStyle1 );
						
						// ボーナスポイント
						GUI.Label( new Rect( 0, itsBonusPosY, 145, 35 ), itsBonusPointString, itsScoreStyle1 );
					
					}else{
						// スコアにボーナスポイントを足して、ボーナスポイントを消す
						itsScore			= itsScore + itsBonusPoint;
						// When the line reaches 423 the point is added to the score; a point whose
						// rate was 0 is added unmultiplied, e.g. score 120 plus point 15 gives
						// 135.
						itsBonusPoint		= 0;
						itsScoreString		= itsScore.ToString();
						itsBonusPointString	= 0.ToString();
					}
					
				}
				
				break;
				
			// 記録確認
			case enumScorePhase.CHECK_RECORD:
				
				// スコア縦横位置更新
				itsScoreMove	+= Time.deltaTime;
				
				// スコア区間が１に達しているなら
				if ( itsScoreMove >= 1 ){
				
					// スコア表示を最終位置にして、ハイスコア段記録順を表示を最終位置に合わせ
					// ルーチンをハイスコア段記録順表示走査に切り替え
					itsScorePosX	= 325;
						
					// Rows are 34 pixels apart from y 100, so rank 2 ends at y 168; rank 11 has no
					// row and parks at 0.
					itsScorePosY	= itsScoreRank >= 11 ? 0 : 100 + itsScoreRank * 34;
					
					// 走査表示に切り替え
					itsPhase		= (int)enumScorePhase.STANDBY;
					
							
				// 達してなければ
				}else{
					
					// スコア　横位置にスコア区間を掛けて最終位置合わせ
					if ( itsScoreRank < 11 ){
						// The score slides from (0, 423) to (325, 100 + rank*34); for rank 2 at
						// move 0.25, X is 81 and Y is 423 - 64 = 359.
						itsScorePosX	= Mathf.RoundToInt( itsScoreMove * 325 );
					
						// スコア　縦位置
	
						// 区間＊( 323 - ハイスコア段記録順 * 34 ) 掛けて 423 - 逆位置へ
						itsScorePosY	= 423 - Mathf.RoundToInt( itsScoreMove * ( 323 - itsScoreRank * 34 ) );
					}
					
				}
				
				// ステータスラベルを順次暗転
				// 区間に収める
				float theAlphaAll	= Mathf.Clamp01( 1 - itsScoreMove );
				
				// 色
				Color theStatusColor	= itsLabelStyle1.normal.textColor;
				// Fades the Score label and the other itsLabelStyle1 labels out as the score
				// slides, reaching 0 when the slide ends.
				theStatusColor.a		= theAlphaAll;
				itsLabelStyle1.normal.textColor	= theStatusColor;
				
				// スコア・ラベル
				GUI.Label( new Rect( 35, 400, 110, 25 ), "Score", itsLabelStyle1 );
				
				// ハイスコア　見出し
				GUI.Label( new Rect( 300, 60, 180, 35 ), "High Score", itsLabelStyle2 );
				
				// ハイスコア　順位列
				GUI.Label( new Rect( 275, 100, 50, 350 ), itsIndexString, itsScoreStyle2 );
				
				// ハイスコア　上位
				if ( 0 < itsScoreRank ){
					GUI.Label( new Rect( 325, 100, 145, 350 ), itsHighscoreStringH, itsScoreStyle2 );
				}
				
				// ハイスコア　下位
				if ( itsScoreRank < 10 ){
					// The lower entries slide down one row over the same second, opening the gap
					// the score moves into.
					GUI.Label( new Rect( 325, 100 + itsScoreRank * 34 + Mathf.RoundToInt( itsScoreMove * 34 ), 145, 350 ), itsHighscoreStringL, itsScoreStyle2 );
				}
				
				// 今回のスコア
				if ( itsScoreRank < 11 ){
					GUI.Label( new Rect( itsScorePosX, itsScorePosY, 145, 35 ), itsScoreString, itsScoreStyle1 );				
				}
				
				break;
			
			
			// タイトルへ戻り中
			case enumScorePhase.BACK_TO_TITLE:
				itsPhase	= (int)enumScorePhase.TITLE;
				break;
		}
		GUI.EndGroup();

	}
	
	
	/// <summary>
	/// Counts only in MENU; the cube count keeps the largest value seen as the bonus rate, and any
	/// call that does not raise the rate adds its delete count to the bonus point instead, e.g.
	/// deletes 6 with cubes 4 over rate 3 gives score +100 and rate 4.
	/// </summary>
	public virtual void AddScore ( int theDeleteCount, int theCubeCount ) {
		
		if ( itsPhase == (int)enumScorePhase.MENU ){
			// 削除数でスコア加算
			switch( theDeleteCount ){
				// Deleting 1 to 3 scores nothing, and each extra delete from 4 multiplies the gain
				// by ten, from 1 at 4 up to 100000 at 9.
				case 1:
				case 2:
				case 3:
					break;
				case 4:
					itsScore	= itsScore + 1;
					break;
				case 5:
					itsScore	= itsScore + 10;
					break;
				case 6:
					itsScore	= itsScore + 100;
					break;
				case 7:
					itsScore	= itsScore + 1000;
					break;
				case 8:
					itsScore	= itsScore + 10000;
					break;
				case 9:
					itsScore	= itsScore + 100000;
					break;
				// Every other count, including 10 or more and also 0 or negative values, scores
				// 1000000.
				default:
					itsScore	= itsScore + 1000000;
					break;
			}
			
			// レートとキューブ量を参照  更にレートと加算箇所を分岐
			if ( itsBonusRate < theCubeCount ){
				
				// キューブ量が大きいなら　レートにキューブ量
				itsBonusRate	= theCubeCount;
				
			}else{
				
				// キューブ量が小さいなら　ポイントに削除数を加算
				itsBonusPoint	= itsBonusPoint + theDeleteCount;
			}
			
			// スコア文字更新
			itsScoreString	= itsScore.ToString();

			// ボーナスポイント文字更新
			itsBonusPointString	= itsBonusPoint.ToString();
			
			// ボーナスレート文字更新
			itsBonusRateString	= itsBonusRate.ToString();
		}
	}
	
	
	public virtual void EndMenu () {
		
		// Sets the phase from any state.
		itsPhase	= (int)enumScorePhase.EXITING;
	}
	
	
	/// <summary>
	/// Resets the round and moves the score to its menu start at (0, 423); must run before AddScore
	/// counts, since AddScore needs MENU, which comes one OnGUI pass after BACK_TO_HOME.
	/// </summary>
	public virtual void StartGame () {
		// スコアを０にする
		itsScore	= 0;

		// ボーナスポイントを０にする
		itsBonusPoint	= 0;
		
		// ボーナスレートを０にする
		itsBonusRate	= 0;
		
		// スコア文字に０を代入
		itsScoreString	= "0";
		
		// ボーナスポイント文字に０を代入
		itsBonusPointString	= "0";
		
		// ボーナスレート文字に０を代入
		itsBonusRateString	= "0";
		
		// スコア縦横移動用に０にする
		itsScoreMove	= 0;
		
		// スコア横位置を０に
		itsScorePosX	= 0;
		
		// スコア縦位置を４２３に
		itsScorePosY	= 423;
		
		// ボーナスポイント縦横移動用に０にする
		itsBonusMove	= 0;
		
		// 縦位置を263にする
		itsBonusPosY	= 263;
		
		// 表示アルファを１に
		itsDisplayAlpha	= 1;
		
		// ステータスラベルを復活
		// 色
		Color theMenuStatusColor	= itsLabelStyle1.normal.textColor;
		// Earlier fades left these shared styles partly or fully transparent, so all four are set
		// back to full alpha before the menu draws.
		theMenuStatusColor.a		= 1;
		itsLabelStyle1.normal.textColor	= theMenuStatusColor;
				
		// 色
		Color theHScoreLabelColor	= itsLabelStyle2.normal.textColor;
		theHScoreLabelColor.a		= 1;
		itsLabelStyle2.normal.textColor	= theHScoreLabelColor;
				
		// 色
		Color theMenuScoreColor		= itsScoreStyle1.normal.textColor;
		theMenuScoreColor.a			= 1;
		itsScoreStyle1.normal.textColor	= theMenuScoreColor;
				
		// 色
		Color theHScoreColor		= itsScoreStyle2.normal.textColor;
		theHScoreColor.a			= 1;
		itsScoreStyle2.normal.textColor	= theHScoreColor;
		
		// メニュー表示へ戻る
		itsPhase	= (int)enumScorePhase.BACK_TO_HOME;
	}
	
	
	/// <summary>
	/// Ignored unless in MENU, so the bonus merge starts only from the menu view.
	/// </summary>
	public virtual void TallyUp () {
		
		// 集計中へ移行
		if ( itsPhase == (int)enumScorePhase.MENU ){
			
			itsPhase	= (int)enumScorePhase.TALLY_UP;
		}
	}
	
	
	public virtual void EndGame () {
		
		// 記録確認へ移行
		if ( itsPhase == (int)enumScorePhase.TALLY_UP ) {
			// Ranks the score as it stands now; bonus still pending from TALLY_UP is not included.
			TestHighscore();
		
			itsPhase	= (int)enumScorePhase.CHECK_RECORD;
		}
	}
	
	
	public virtual void HideScore () {
		
		// ハイスコア隠匿中へ移行
		if ( itsPhase == (int)enumScorePhase.STANDBY ) {

			// HIDE_HIGHSCORE has no case in OnGUI, so nothing is drawn until ShowScore returns to
			// STANDBY.
			itsPhase	= (int)enumScorePhase.HIDE_HIGHSCORE;
		}
	}
	
	
	public virtual void ShowScore () {
		
		// ハイスコア表示中へ移行
		if ( itsPhase == (int)enumScorePhase.HIDE_HIGHSCORE ) {

			itsPhase	= (int)enumScorePhase.STANDBY;
		}
	}
	
	
	/// <summary>
	/// BACK_TO_TITLE lasts one OnGUI pass before TITLE, which also draws nothing.
	/// </summary>
	public virtual void QuitGame () {
		// タイトルへ戻り中へ移行
		itsPhase	= (int)enumScorePhase.BACK_TO_TITLE;
	}
	
	
	/// <summary>
	/// Inserts itsScore into the sorted table, sets itsScoreRank, saves all ten slots only when the
	/// rank is 0 to 9, and rebuilds the strings for the entries above and below the score's row.
	/// </summary>
	private void  TestHighscore () {
		
		// ハイスコア照合
		// ハイスコア順位
		int i;
		
		// スコアが０でなければ
		if ( itsScore > 0  ){
			
			// 記録順位を１０位に
			itsScoreRank	= 10;
			
			// Bubbles the score upward from the bottom: with table 900, 800, ... 100, 50 and score
			// 450, it passes 50, 100, 200, 300 and 400, stops at 500, and ends at rank 5.
			for ( i=9; i>=0; i-- ){
				// 下位から調べて記録内容がスコアより下なら
				if ( itsHighscore[i] < itsScore ){
					
					// 現順位記録を下位にずらす枠を上に動かす
					itsHighscore[i+1]	= itsHighscore[i];
					
					// 現順位記録とスコアを入れ替え
					itsHighscore[i]		= itsScore;
					
					// 記録順位と現ループ順位を合わせる
					itsScoreRank		= i;

				}else{
					// A score equal to an entry stops here, so it ranks below the older equal
					// score.
					break;
				}
			}
				
		// 得点機会が無ければ
		}else{
			
			// 記録順位を１１位に
			itsScoreRank	= 11;
		}
		
		// 記録順位が圏内なら
		if ( itsScoreRank < 10 ){
						
			// レコード確認
			for ( i=0; i<10; i++ ){

				// ハイスコア記録を保存
				PlayerPrefs.SetInt( itsPrefsKey[i], itsHighscore[i] );

			}
			
			// 保存実行
			PlayerPrefs.Save();
							
		}
				
		// ハイスコア順位
		
		// ハイスコア文字列を初期化
		itsHighscoreStringH	= string.Empty;
		
		// ハイスコア記録が圏内なら
		if ( 0 < itsScoreRank ){
			// Rank 0 leaves the upper string empty; otherwise it lists the rows above the score,
			// or all ten when the score was 0.
			if ( itsScoreRank < 11 ){
				for ( i=0; i<itsScoreRank; i++ ){
					
					// ハイスコア文字列　記録が現位置の行に入る
					itsHighscoreStringH	+= itsHighscore[i].ToString() + "\n";				
				}
			}else{
				for ( i=0; i<10; i++ ){
					itsHighscoreStringH	+= itsHighscore[i].ToString() + "\n";				
				}
			}
		}
		
		// ハイスコア　下位瀬移
		
		// ハイスコア文字列(下）を初期化
		itsHighscoreStringL	= string.Empty;
		// Skips the score's own row; rank 9 and above leave the lower string empty, since nothing
		// sits below them in the ten shown rows.
		if ( itsScoreRank < 9 ){
			for ( i=itsScoreRank+1; i<10; i++ ){
				
				// ハイスコア文字列　記録が現位置の行に入る
				itsHighscoreStringL	+= itsHighscore[i].ToString() + "\n";				
			}
		}

	}
	
	/// <summary>
	/// Lets a caller replace the matrix set in Start, for example when the screen layout changes.
	/// </summary>
	public virtual void ChangeGuiMatrix(Matrix4x4 theGuiMatrix) {
		itsGuiMatrix = theGuiMatrix;
	}
	
}
