/*
 * Steps a color through the colors array forward and back in legs of duration seconds, using real
 * time. Each color goes to this object's sprite, text or material and to the listed child sprites
 * and texts. Pulse starts a cycle, and Start records the starting color, then pulses if
 * pulseOnStart is set. After the first leg, destroyAtEnd destroys the object, through the pool
 * when isPoolable, and clampAtEnd restores the starting color. Otherwise it keeps going back and
 * forth until started is set false.
 */
using UnityEngine;

public class Pulses : MonoBehaviour
{
	public float duration = 1;
    public bool pulseOnStart;
    public Color[] colors;
	public bool clampAtEnd;
	public bool ignoreSelf;
	public bool destroyAtEnd;
	public bool isPoolable;
	public SpriteRoot[] childrenSprites;
	public SpriteText[] childrenText;
    
    private bool _started;
    private float _startedAt;
	private SpriteRoot _sprite;
	private SpriteText _spriteText;
	private Color _startingColor;
	
	private void Awake()
	{
		_sprite = GetComponent<SpriteRoot>();
		_spriteText = GetComponent<SpriteText>();
	}
	
	private void Start()
	{
		if (_sprite) {
			_startingColor = _sprite.Color;
		} else if (_spriteText) {
			_startingColor = _spriteText.Color;
		} else if (renderer && renderer.material) {
			_startingColor = renderer.material.color;
		}

	    if (pulseOnStart)
		{
	        Pulse();
		}
	}
	
	public void Pulse()
	{
	    _started = true;
	    // realtimeSinceStartup keeps the pulse running while Time.timeScale is zero.
	    _startedAt = Time.realtimeSinceStartup;
		// colors[0] is read here, so the array must have at least one entry when pulsing.
		SetColor(colors[0]);
	}
	
	public void PulseReverse()
	{
		// The array is reversed in place, so later Pulse calls also run reversed until
		// PulseReverse is called again.
		System.Array.Reverse(colors);
		Pulse();
	}
	
	private Color GetColor(float p)
	{
		if (colors.Length > 1)
		{
			float floatIndex  = p * (colors.Length - 1);
			int index1 = Mathf.FloorToInt(floatIndex);
			int index2 = index1 + 1;
			if (index2 >= colors.Length)
			{
				return colors[index1];
			}
			else
			{
				return Color.Lerp(colors[index1], colors[index2], floatIndex - index1);
			}
		}
		else
		{
			return (colors.Length != 0) ? colors[0] : Color.white;
		}
	}

	public void SetColor(Color clr)
	{
		// ignoreSelf skips only this object's own component; the children are still colored.
		if (!ignoreSelf) 
		{
			if (_sprite) 
			{
				_sprite.SetColor(clr);
			} 
			else if (_spriteText) 
			{
				_spriteText.SetColor(clr);
			} 
			else if (renderer && renderer.material) 
			{
				renderer.material.color = clr;
			}
		}
		foreach (SpriteRoot sprite in childrenSprites) 
		{
			sprite.SetColor(clr);
		}
		foreach (SpriteText spriteText in childrenText) 
		{
			spriteText.SetColor(clr);
		}
	}
	
    public bool started
    {
        get { return _started; }
        set { _started = value; }
    }
	
	private void Update() 
	{
	    if (_started)
		{
			float elapsed = Time.realtimeSinceStartup - _startedAt;
	        float progress = elapsed / this.duration;
	        // destroyAtEnd is checked first, so it takes priority over clampAtEnd.
	        if (progress >= 1) 
			{
				if (destroyAtEnd) 
				{
					_started = false;
					DoDestroy();
					return;
				}
				if (clampAtEnd) 
				{
					_started = false;
					SetColor(_startingColor);
					return;
				}
			}
			// With duration 1 and elapsed 1.25, iteration is 1 (odd), the fraction is 0.25 and it
			// is mirrored to 0.75, so the color runs backwards.
			int iteration = Mathf.FloorToInt(progress);
			bool forward = (iteration % 2) == 0;
			progress -= iteration;
			if (!forward) {
				progress = 1 - progress;
			}
			SetColor(GetColor(progress));
		}
	}
	
	private void DoDestroy()
	{
		if (isPoolable)
		{
			ObjectPoolController.Destroy(gameObject);
		}
		else
		{
			Destroy(gameObject);
		}
	}
}
