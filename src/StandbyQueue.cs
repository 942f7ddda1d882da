/*
 * Singly linked node component: each one keeps a next link that others set and read, and
 * DeleteCube hands it back to its GameCubesManager host, so SetHost must run first.
 */
using UnityEngine;

[System.Serializable]
public class StandbyQueue : MonoBehaviour {
	
	private GameCubesManager	itsHost;
	
	private StandbyQueue		itsQueueNext;
	
	
	// 起動時処理
	public virtual void  Awake(){
		
		// 次キューを初期化
		itsQueueNext	= null;
	}
	
	
	public virtual void SetQueueNext ( StandbyQueue theValue ){
		 
		// 次キューを設定
		itsQueueNext	= theValue;
	}
		
		
	public virtual StandbyQueue RefQueueNext (){
		
		// 次キューを参照
		return itsQueueNext;
	}
	
	
	public virtual void DeleteCube (){
		
		// ホストに待機リストに戻す依頼
		itsHost.StandbyCube( this );
	}
	
	
	public virtual void SetHost ( GameCubesManager theHost ){
		
		// ホストへの内部参照を設定
		itsHost	= theHost;
	}
	
	
}
