// Stand-in for the Unity engine, which can't be had here: the immediate GUI. Nothing is drawn;
// each label and button of the frame is recorded for the host to print and the tests to read.
using System.Collections.Generic;

namespace UnityEngine {

	public class GUIStyleState {
		public Color textColor = new Color( 0, 0, 0, 1 );
	}


	public class GUIStyle {
		public GUIStyleState normal = new GUIStyleState();
		public float lineHeight;
	}


	public static class GUI {

		// Not in Unity: one text drawn this frame, its rect moved by the open groups.
		public class Drawn {
			public Rect rect;
			public string text;
			public float alpha;
		}

		internal static List<Drawn> itsDrawn = new List<Drawn>();
		private static Stack<Vector2> itsGroups = new Stack<Vector2>();
		private static Vector2 itsOffset;

		public static Matrix4x4 matrix;

		public static IReadOnlyList<Drawn> drawn { get { return itsDrawn; } }

		public static void BeginGroup ( Rect theRect ) {
			itsGroups.Push( itsOffset );
			itsOffset.x += theRect.x;
			itsOffset.y += theRect.y;
		}

		public static void EndGroup () {
			itsOffset = itsGroups.Pop();
		}

		public static void Label ( Rect theRect, string theText, GUIStyle theStyle ) {
			theRect.x += itsOffset.x;
			theRect.y += itsOffset.y;
			itsDrawn.Add( new Drawn { rect = theRect, text = theText, alpha = theStyle.normal.textColor.a } );
		}

		// There is no pointer, so no button is ever pressed.
		public static bool Button ( Rect theRect, string theText, GUIStyle theStyle ) {
			Label( theRect, theText, theStyle );
			return false;
		}
	}
}
