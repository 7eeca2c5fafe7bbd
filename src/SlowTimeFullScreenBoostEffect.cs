/*
 * Plays a short on-screen burst. It spawns spawnCount copies of slowTimeAsset spawnTime apart and
 * fades and grows each one through a GameObjectFadeAndScaleCommand. Once all copies have spawned
 * and finished, it removes this component.
 */
using System.Collections.Generic;
using UnityEngine;

public class SlowTimeFullScreenBoostEffect : MonoBehaviour
{
	public 	GameObject								slowTimeAsset;
	private int 									_currentSpawnCount	= 0;
	private	float 									_currentSpawnTime	= 0.0f;
	private List<GameObjectFadeAndScaleCommand>		_commands;
	
	private float spawnTime = 0.18f;
	private int	  spawnCount = 2;
	private float fadeTime = 0.53f;
	private float startScale = 0.1f;
	private float endScale = 0.8f;
	
	public SlowTimeFullScreenBoostEffect ()
	{
		_commands = new List<GameObjectFadeAndScaleCommand>();
	}
	
	void Awake()
	{
		// Starting at spawnTime makes the first copy spawn on the first Update.
		_currentSpawnTime = spawnTime;
		_currentSpawnCount = 0;
	}
	
	private void spawnEffect()
	{
		GameObject obj = (GameObject)Instantiate( slowTimeAsset );
		GameObjectFadeAndScaleCommand command = new GameObjectFadeAndScaleCommand( obj, fadeTime, startScale, endScale );
		
		
		Vector3 localPos;
		
		localPos = new Vector3( this.transform.localPosition.x,
		                       	this.transform.localPosition.y, 
		                        this.transform.localPosition.z );
		
		// Ensure they stack
		localPos.z -= ++_currentSpawnCount;
		
		obj.transform.localPosition = localPos;
		
		_commands.Add( command );
	}
	
	private void unload()
	{
		// Destroy(this) removes only this component, not its GameObject.
		Destroy(this);
	}
	
	void Update()
	{
		float currentScale = Time.timeScale;
		float actualDeltaTime = Time.deltaTime;
		// The step becomes dt times (2 - timeScale): at scale 0.45 a 0.009 s step becomes about
		// 0.014 s, and at scale 1 it is unchanged.
		actualDeltaTime = actualDeltaTime + (actualDeltaTime * (1.0f-currentScale));
		
		
		List<GameObjectFadeAndScaleCommand> commandsToRemove = new List<GameObjectFadeAndScaleCommand>();
		foreach(GameObjectFadeAndScaleCommand command in _commands)
		{
			command.update(actualDeltaTime);
			
			if(command.isCompleted())
			{
				commandsToRemove.Add(command);
			}
		}
		
		// Finished commands are removed after the loop, because changing the list inside foreach
		// throws.
		foreach(GameObjectFadeAndScaleCommand command in commandsToRemove)
		{
			_commands.Remove(command);
		}
		
		if( _currentSpawnCount < spawnCount )
		{
			_currentSpawnTime += actualDeltaTime;
			if( _currentSpawnTime >= spawnTime )
			{
				_currentSpawnTime = 0.0f;
				spawnEffect();
			}
		}
		else if (_commands.Count == 0)
		{
			unload();
		}
		
	}
}
