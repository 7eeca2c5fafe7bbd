/*
 * Gives a tile an idle personality. A coroutine rerolls the idle behavior every 7 to 12 seconds,
 * and Update plays that behavior's decal sequence once and sets a target rotation. Each frame it
 * then eases the transform toward that rotation. While a tile of the same color is the shared
 * selectedTile, the tile turns to face it instead. Setting currentBehavior restarts the reroll
 * timer and clears _animationSet, so the next Update sets up the new behavior.
 */
using UnityEngine;
using System.Collections;

public class BehaviorTile : Tile
{
	/// <summary>
	/// Static, so one value is shared by every BehaviorTile. LookingAtSelectedTile compares its
	/// color with this tile's color.
	/// </summary>
	static public Tile selectedTile;
	
	public float movementSpeed = 8f;
	private Quaternion _startRotation;
	private Quaternion targetRotation = Quaternion.identity;
	
	/// <summary>
	/// Makes each behavior's sequence, sound and speed run once. It is cleared by the
	/// currentBehavior setter and on every frame spent following the selection.
	/// </summary>
	private bool _animationSet = false;
	
	private IdleBehavior _currentBehavior;
	private float behaviorStartTime;
	
	public override void Awake()
	{
		base.Awake();
		_startRotation = Quaternion.identity;
	}
	
	public override void Start()
	{
		base.Start();
		StartCoroutine("BehaviorUpdater");
	}
	
	private IEnumerator BehaviorUpdater()
	{
		while(true)
		{
			// The int overload of Random.Range excludes its maximum, so the wait is a whole number
			// from 7 to 12 seconds.
			var nextMoodChange = Random.Range(7,13);
			yield return new WaitForSeconds(nextMoodChange);
			UpdateBehavior();
		}
	}
	
	public override void UpdateBehavior()
	{
		base.UpdateBehavior ();
		
		// Without a decalAnimator the behavior is never rerolled here.
		if(!decalAnimator)
			return;
		
		var values = System.Enum.GetValues(typeof(IdleBehavior)) as IdleBehavior[];
		
		// Picks one of the first three enum values. Then, in about 90% of cases, it is replaced by
		// defaultBehavior. Both assignments go through the currentBehavior setter.
		currentBehavior = values[Random.Range(0,3)];
		if(Random.value > 0.1f)
			currentBehavior = defaultBehavior;
	}
	
	bool LookingAtSelectedTile()
	{
		// Tiles that are themselves highlighted or targeted don't turn toward the selection.
		if(highlighted || targeted)
			return false;
		
		if(!selectedTile)
			return false;
		
		// object.Equals boxes both Colors and compares them by value.
		if(object.Equals(selectedTile.color, color))
			return true;

		return false;
	}
	
	private float _nextLookPoint;
	
	void Update()
	{
		if(LookingAtSelectedTile())
		{
			LookAtSelection();
			movementSpeed = 8f;
			_animationSet = false;
			// Nod is rerolled while following the selection, so the tile does not keep it.
			if(currentBehavior == IdleBehavior.Nod)
				UpdateBehavior();
		} else {
			// Reset to the current time on every idle frame, so LookUpDown effectively reads
			// Time.time.
			behaviorStartTime = Time.time;
			
			switch(currentBehavior)
			{
			case IdleBehavior.Fall:
				// Fall and Nod call their look method every frame, outside the guard. Blink,
				// Chuckle, Grin and GrinForward set their look only once, inside it.
				if(decalAnimator && !_animationSet) {
					decalAnimator.setSequence("Ooos");
					_animationSet = true;
					movementSpeed = 16f;
				}
				LookUp();
				break;
			case IdleBehavior.Nod:
				if(decalAnimator && !_animationSet) {
					decalAnimator.setSequence("Grins");
					_animationSet = true;
					movementSpeed = 16f;
				}
				LookUpDown();
				break;
			case IdleBehavior.Blink:
				if(decalAnimator && !_animationSet) {
					decalAnimator.setSequence("Blinks");
					_animationSet = true;
					movementSpeed = 8f;
					LookForward();
				}
				break;
			case IdleBehavior.Chuckle:
				if(decalAnimator && !_animationSet) {
					if(Random.value > 0.7f)
						AudioManager.PlayDelayed("fruit_excited", 0.2f);
					decalAnimator.setSequence("Chuckles");
					_animationSet = true;
					movementSpeed = 5f;
					LookRandom();
				}
				break;
			case IdleBehavior.Grin:
				if(decalAnimator && !_animationSet) {
					if(Random.value > 0.7f)
						AudioManager.Play("fruit_cheer");
					decalAnimator.setSequence("Grins");
					_animationSet = true;
					movementSpeed = 8f;
					LookRandom();
				}
				break;
			case IdleBehavior.GrinForward:
				if(decalAnimator && !_animationSet) {
					if(Random.value > 0.7f)
						AudioManager.Play("fruit_cheer");
					decalAnimator.setSequence("Grins");
					_animationSet = true;
					movementSpeed = 8f;
					LookForward();
				}
				break;
			case IdleBehavior.Ooo:
				if(decalAnimator && !_animationSet) {
					decalAnimator.setSequence("Ooos");
					_animationSet = true;
					movementSpeed = 1f;
				}
				// Ooo drifts slowly at speed 1 and picks a new random gaze every 1.5 seconds.
				if(Time.time > _nextLookPoint) {
					LookRandom();
					_nextLookPoint = Time.time + 1.5f;
				}
				break;
			}
		}
		
		// Stops easing once the rotation nearly matches the target. Each frame moves a fraction
		// smoothDeltaTime × movementSpeed of the rest of the way, e.g. about 0.016 × 8 ≈ 0.13.
		if(Quaternion.Dot(_cachedTransform.rotation, targetRotation) <= 0.9999f) {
			_cachedTransform.rotation = Quaternion.Lerp(_cachedTransform.rotation, targetRotation, Time.smoothDeltaTime * movementSpeed);
		}

		
	}
	
	public override IdleBehavior currentBehavior {
		get { return _currentBehavior; }
		set {
			// Restarting the coroutine gives a newly set behavior a full 7 to 12 seconds before
			// the next reroll.
			StopCoroutine("BehaviorUpdater");
			StartCoroutine("BehaviorUpdater");
			_currentBehavior = value;
			_animationSet = false;
		}
	}
	
	private void LookRandom()
	{
		// Normalizing puts the look point one unit from the tile. Because z is -2, the point
		// always lies on the -z side.
		Vector3 direction = new Vector3(Random.Range(-1f, 1f), Random.Range(-1.3f, 1.3f), -2);
		LookAtPoint(_cachedTransform.position + direction.normalized);
	}
	
	private void LookUp()
	{
		LookAtPoint(_cachedTransform.position + new Vector3(0, 1.5f, -1));
	}
	
	private void LookUpDown()
	{
		// With Time.time 3.1, 3.1 % 0.5 = 0.1 gives the up point; 3.4 gives 0.4 and the down
		// point. The gaze flips every quarter second.
		if( (behaviorStartTime % 0.5) < 0.25)
			LookAtPoint(_cachedTransform.position + new Vector3(0, 0.5f, -1));
		else
			LookAtPoint(_cachedTransform.position + new Vector3(0, -0.5f, -1));
	}
	
	private void LookDown()
	{
		LookAtPoint(_cachedTransform.position + new Vector3(0, -1.5f, -1));
	}
	
	private void LookForward()
	{
		targetRotation = _startRotation;
	}
	
	private void LookAtSelection()
	{
		Vector3 point = selectedTile._cachedTransform.position;
		// The large z shift keeps the look direction mostly along z, so the tile only tilts
		// slightly toward the selected tile.
		point.z -= 210f;
		LookAtPoint(point);
	}
	
	private void LookAtPoint(Vector3 targetPoint)
	{
		// The direction runs from the target to the tile, so the transform's forward axis points
		// away from the target point.
		Vector3 direction = _cachedTransform.position - targetPoint;
		targetRotation = Quaternion.LookRotation(direction);
	}
	
	public override void OnDestroy()
	{
		// Stops the reroll coroutine before base teardown.
		StopCoroutine("BehaviorUpdater");
		base.OnDestroy ();
	}
	
	public override bool HasBehaviors ()
	{
		return true;
	}
}
