using UnityEngine;

public class ScreenManager {
	
	/// <summary>
	/// GUI matrix for the game's 800 x 600 layout: moved by the offset, turned about Z by the angle
	/// and scaled by the scale.
	/// </summary>
	public static Matrix4x4 GetGuiMatrix ( Vector2 theOffset, float theScale, float theAngle ) {
		
		return Matrix4x4.TRS( new Vector3( theOffset.x, theOffset.y, 0 ), Quaternion.Euler( 0, 0, theAngle ), new Vector3( theScale, theScale, 1 ) );
	}
}
