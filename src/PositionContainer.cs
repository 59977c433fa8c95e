using UnityEngine;
using System.Collections;

/// <summary>
/// Local positions of the garden's 30 cells, laid out as a diamond of 6 rows by 5 columns; the
/// index counts along a row, then row by row, from the top corner.
/// </summary>
public class PositionContainer {

	public const int ROWS = 6;
	public const int COLUMNS = 5;
	private const float CELL_WIDTH = 160f;
	private const float CELL_HEIGHT = 80f;

	private static PositionContainer mInstance = null;

	public static PositionContainer Instance {
		get {
			if (mInstance == null) {
				mInstance = new PositionContainer();
			}
			return mInstance;
		}
	}

	public ArrayList FloorPostions { get ; set ; }

	public void init () {
		FloorPostions = new ArrayList ();
		for (int row = 0; row < ROWS; row++) {
			for (int col = 0; col < COLUMNS; col++) {
				float x = (col - row + (ROWS - COLUMNS) / 2f) * CELL_WIDTH / 2f;
				float y = ((ROWS + COLUMNS - 2) / 2f - col - row) * CELL_HEIGHT / 2f;
				FloorPostions.Add (new FloorPostion (row * COLUMNS + col, new Vector3 (x, y, 0f)));
			}
		}
	}

	public FloorPostion getPosition (int idx) {
		return FloorPostions [idx] as FloorPostion;
	}

	public class FloorPostion {
		public FloorPostion (int index, Vector3 postion) {
			Index = index;
			Postion = postion;
		}

		public int Index { get ; private set ; }
		public Vector3 Postion { get ; private set ; }
	}
}
