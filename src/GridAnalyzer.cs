/*
 * Finds chains using its own table of colours encoded as ints, which is filled through SetColorAt
 * and ClearTileAt; 0 marks an empty cell. hasChains runs a depth search for any 8-connected run of
 * at least three cells that share one colour or are white, and keeps that run's start tile.
 * GetFirstChain then flood-fills from that tile to collect the whole chain. init must run first to
 * size the table.
 */
using UnityEngine;

public class GridAnalyzer  
{
	private int[,] colors;
	private bool[,] checkedSpots;
	private TileGrid grid;
	private int width, height;
	private int minLength;
	
	private int whiteColor; //the int representation of white
	private Tile floodFillSeed;
	private bool verbose = true;
	
	public GridAnalyzer(){}
	
	public void init(TileGrid grid_){
		grid = grid_;
		width = grid.dimensions.x;
		height = grid.dimensions.y;
		colors = new int[width, height];
		minLength = 3;
		whiteColor = ColorToInt(Color.white);
	}
	
	public TileSelection GetFirstChain()
	{
		TileSelection selection = new TileSelection();
		
		if(!hasChains()){
			Log ("no chains found for first chain finder");
			return selection;
		}
		
		// hasChains leaves cells marked, so the marks are reset before the flood fill.
		checkedSpots = new bool[width, height];
		
		selection.chainColor = floodFillSeed.color;
		int target = ColorToInt(floodFillSeed.color);
		FloodFillRecursive(target, floodFillSeed.coord.x, floodFillSeed.coord.y, selection );
		return selection;
	}
	
	private void FloodFillRecursive(int color, int x, int y, TileSelection selection)
	{
		if(checkedSpots[x,y])
			return;
		
		checkedSpots[x,y] = true;
		
		Tile t = grid.GetTileAt(new Coord(x, y));
		if(t != null)
			selection.AddTile(t);
		
		for(int i = -1; i <= 1; i++){
			for(int j = -1; j <= 1; j++){
				int xCoord = x+i;
				int yCoord = y+j;
				if(xCoord >= 0 && yCoord >= 0 && xCoord < width && yCoord < height){
					// White joins any colour and diagonals count; the zero offset returns at once
					// because the cell is already marked.
					if(colors[xCoord, yCoord] == color || colors[xCoord, yCoord] == whiteColor){
						FloodFillRecursive(color, xCoord, yCoord, selection);
					}
				}	
			}
		}
	}
	
	public void ResetLastSuggestedTile(){
	}
	
	public bool hasChains(){
		checkedSpots = new bool[width, height];
		for(int x = 0; x < width; x++){
			for(int y = 0; y < height; y++){
				checkedSpots[x,y] = false;
			}
		}
		for(int x = 0; x < width; x++){
			for(int y = 0; y < height; y++){
				// Cells already visited by a failed search from an earlier start are skipped.
				if(!checkedSpots[x,y] && colors[x,y] > 0)
				{
					if(completesChain(colors[x,y], x, y, 1)){
						floodFillSeed = grid.GetTileAt(new Coord(x,y));
						return true;
					}
				}
				
			}
		}
		return false;
	}
	
	private bool completesChain(int color, int x, int y, int count){
		// White cells are marked only while the path through them is searched, so one white can
		// be used by chains of several colours but is not counted twice in one chain.
		checkedSpots[x,y] = true;
		
		for(int i = -1; i <= 1; i++){
			for(int j = -1; j <= 1; j++){
				int xAdd = i + x;
				int yAdd = j + y;
				
				if (i == 0 && j == 0)
					continue;
				
				if(xAdd >= 0 && yAdd >= 0 && xAdd < width && yAdd < height && !checkedSpots[xAdd, yAdd]){
					int targetColor = colors[xAdd, yAdd];
					
					if (targetColor <= 0)
						continue;
					
					if(targetColor == color || targetColor == whiteColor){
						count++;
						// count starts at 1 for the start cell, so a third matching cell returns
						// true without searching further.
						if(count >= minLength)
							return true;
						
						if (completesChain(color, xAdd, yAdd, count))
						{
							return true;
						}
					}
				}
			}
		}
		
		if(colors[x,y] == whiteColor)
		{
			checkedSpots[x,y] = false;
		}
		return false;
	}
	
	public int getEmptySpaceCount() {
		int count = 0;
		for( int x = 0; x < width; x++ ) {
			for( int y = 0; y < height; y++ ) {
				if( null == grid.GetTileAt( new Coord(x, y) ) )
					count++;
			}
		}
		return count;
	}
	
	public float getPercentEmpty() {
		// This is the fraction of null cells; 9 empty out of 81 gives about 0.111.
		return (float)getEmptySpaceCount() / (float)(width * height);
	}
	
	public void ClearTileAt(Coord coord)
	{
		colors[coord.x, coord.y] = 0;
	}

	public void SetColorAt(Coord coord, Color color)
	{
		colors[coord.x, coord.y] = ColorToInt(color);
	}
	
	private int ColorToInt(Color color){
		// White (1,1,1) gives 255 + 65025 + 16581375 = 16646655, and pure red gives 255.
		return Mathf.FloorToInt(color.r*255 + color.g*255*255 + color.b*255*255*255);
	}
	
	public TileType getSuggestedTileInjection()
	{
		return TileType.DestroyFourWay;
	}
	
	private void Log(string msg)
	{
		if (verbose)
			Debug.Log (msg);
	}
}
