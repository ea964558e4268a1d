/*
 * Stores a hex position, and Neighboor moves a row/col pair one step in place through its ref
 * parameters; for example, NE from (2,2) gives (1,3). A value outside the six directions leaves
 * both unchanged.
 */
namespace meldenex.data.location
{
	// axial hex coordinates: row is r, col is q
	public struct Coords
	{
		public int row;
		public int col;

		public Coords(int row, int col)
		{
			this.row = row;
			this.col = col;
		}

		public static void Neighboor(ref int row, ref int col, Direction direction)
		{
			switch (direction)
			{
				case Direction.N:
					row--;
					break;
				case Direction.NE:
					row--;
					col++;
					break;
				case Direction.E:
					col++;
					break;
				case Direction.S:
					row++;
					break;
				case Direction.SW:
					row++;
					col--;
					break;
				case Direction.W:
					col--;
					break;
			}
		}
	}
}
