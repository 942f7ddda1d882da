/*
 * Draws a title logo button and version text in a group that slides down into view, stays put, and
 * can slide back up or be hidden. The position and phase live in two fields that OnGUI advances by
 * Time.deltaTime each pass, and the public methods only change the phase.
 */
using UnityEngine;

public enum enumTitlePhase {OPENING, RUN, ENDING, ENDED, HIDE}

[System.Serializable]
public class TitleDisplay : MonoBehaviour {
	
	public GUIStyle		itsTitleStyle;						// タイトルスタイル
	public GUIStyle		itsVersionStyle;					// バージョン表示スタイル
	public TextAsset 	itsVersionText;						// バージョンファイルの参照
	
	private enumTitlePhase itsTitlePhase;					// タイトル状態
	
	private float		itsGroupPosY;						// グループ縦位置
	private float		itsGroupSpeedY;						// グループ縦スピード

	private Matrix4x4	itsGuiMatrix;						// UGUI用マトリクス
		
	
	// Use this for initialization
	public virtual void  Start (){
		
		// Starts 100 pixels above the top so the 100-pixel-high group is fully off screen.
		itsGroupPosY 		= -100;
		itsTitlePhase		= enumTitlePhase.OPENING;
		
		itsGuiMatrix = ScreenManager.GetGuiMatrix( Vector2.zero, 1, 0 );
		
	}
	
	
	public virtual void OnGUI (){

		int theGroupPosY;
		
		// 隠匿中でないなら
		if ( itsTitlePhase != enumTitlePhase.HIDE ){
		
		
			// 現状態で分岐
			switch( itsTitlePhase ){
				
				// 準備中
				case enumTitlePhase.OPENING:
				
					// Covers the 150 pixels from -100 to 50 in one second of deltaTime, then snaps
					// to 50.
					itsGroupPosY		+= 150 * Time.deltaTime;
					
					// 停止位置を越えたら
					if ( itsGroupPosY > 50 ){
						
						// 停止位置に設置、運行停止に切替
						itsGroupPosY		= 50;
						itsTitlePhase	= enumTitlePhase.RUN;
					}
					
					break;
				
				
				// 終了中
				case enumTitlePhase.ENDING:
				
					// Leaves three times slower than it enters, taking three seconds to return to
					// -100.
					itsGroupPosY		-= 50 * Time.deltaTime;
					
					// 停止位置を越えたら
					if ( itsGroupPosY < -100 ){
						
						// 停止位置に設置、停止中に切替
						itsGroupPosY		= -100;
						itsTitlePhase	= enumTitlePhase.ENDED;
					}
				
					break;
			}
			
			// RUN and ENDED fall through the switch with no change, so the group stays at its last
			// position.
			theGroupPosY		= Mathf.RoundToInt( itsGroupPosY );

			useGUILayout = false;

			GUI.matrix = itsGuiMatrix;


			GUI.BeginGroup( new Rect( 620, theGroupPosY, 160, 100 ) );
			
			// タイトルロゴ
			if ( GUI.Button( new Rect( 16, 9, 128, 82 ), string.Empty, itsTitleStyle ) && itsTitlePhase == enumTitlePhase.RUN ) {
				
			}
			
			// Shows the raw text of the assigned TextAsset over the lower part of the logo.
			GUI.Label( new Rect( 10, 50, 140, 41 ), itsVersionText.text, itsVersionStyle );
			
			GUI.EndGroup();
			
		}
		
	}
	
	
	public virtual void HideTitle () {
		
		// 表示隠し
		itsTitlePhase	= enumTitlePhase.HIDE;
	}
	
	
	/// <summary>
	/// Switches straight to RUN without moving the group, so it appears wherever itsGroupPosY was
	/// left.
	/// </summary>
	public virtual void ShowTitle () {
				
		// 運行停止中へ移行
		itsTitlePhase	= enumTitlePhase.RUN;
	}
	
	
	public virtual void QuitTitle (){
		
		// タイトル画面　終了中へ移行
		itsTitlePhase	= enumTitlePhase.ENDING;
	}
	
	public virtual void ChangeGuiMatrix(Matrix4x4 theGuiMatrix) {
		itsGuiMatrix = theGuiMatrix;
	}
	
	
}
