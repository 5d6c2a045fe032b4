/// <summary>
/// A cell of a Tilemap in grid units; x runs along world x and y along world z.
/// </summary>
public struct GridPosition {
	public int x;
	public int y;

	public GridPosition (int x, int y) {
		this.x = x;
		this.y = y;
	}
}
