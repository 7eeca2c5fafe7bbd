using UnityEngine;

public enum USER_TYPE{
	kFB_USER_LOCAL,
	kFB_USER_REMOTE,
	kRANDOM_USER_CPU,
};

public class SinglePlayerTournamentUser  {
	
	public string name;
	public string userId;
	public Texture2D texture;
	public string texturePath;
	public int score;
	public USER_TYPE fbUserType;
	
	/// <summary>
	/// Defaults to a CPU user named "cpu" with score 0; userId is left null.
	/// </summary>
	public SinglePlayerTournamentUser() {
		name = "cpu"; 
		texture = null; 
		fbUserType = USER_TYPE.kRANDOM_USER_CPU; 
		texturePath = null; 
		score = 0;
	}
	
	public void printDebugInfo() {
		Debug.Log("USER: " + name + " SCORE: " + score);
	}
	
}
