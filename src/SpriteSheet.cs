/*
 * Animates a sprite by moving and scaling the material's texture window over a sheet. Start reads
 * the texture size and frame size to derive a uniform grid, and SetFrame or SetAnimation pick the
 * frame range that Update then steps through on a timer. A frame index inside the frames table
 * uses that entry's own rectangle, offset and scale; indices past the table use their grid cell. A
 * non-looping animation reports its end through the completion callback when one is set.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
public class SpriteSheet : MonoBehaviour
{
	[Serializable]
	public class AnimationDetails
	{
		public int startFrame;

		public int endFrame = 16;

		public int frameChange = 1;

		public int framesPerSecond = 12;

		public bool loop;
	}

	[Serializable]
	public class FrameDetails
	{
		public int texX;

		public int texY;

		public int texWidth;

		public int texHeight;

		public Vector3 offset;
	}

	private Action<UnityEngine.Object, int> onAnimationComplete;

	private UnityEngine.Object onAnimationCompleteContext;

	private int currentAnimation;

	private int currentStartFrame;

	private int currentEndFrame;

	private int currentFrameChange;

	private bool loop;

	private float secondsPerFrame;

	private int currentFrame;

	private float currentFrameTime;

	private float texturePixelWidth;

	private float texturePixelHeight;

	public float framePixelWidth;

	public float framePixelHeight;

	private int framesPerRow = 4;

	private float frameWidth;

	private float frameHeight;

	private Vector3 originalPosition;

	private Vector3 originalScale;

	public AnimationDetails[] animations;

	public FrameDetails[] frames;

	protected bool initialized;

	protected bool paused;

	public bool debug;

	public bool Paused
	{
		get
		{
			return paused;
		}
		set
		{
			paused = value;
		}
	}

	private Material material
	{
		get
		{
			return renderer.material;
		}
	}

	private void Start()
	{
		texturePixelWidth = material.mainTexture.width;
		texturePixelHeight = material.mainTexture.height;
		// Frames run left to right in rows; e.g. a 512-pixel texture with 128-pixel frames gives 4
		// frames per row and frameWidth 0.25.
		framesPerRow = (int)(texturePixelWidth / framePixelWidth);
		frameWidth = framePixelWidth / texturePixelWidth;
		frameHeight = framePixelHeight / texturePixelHeight;
		material.mainTextureScale = new Vector2(frameWidth, frameHeight);
		originalPosition = transform.localPosition;
		originalScale = transform.localScale;
		initialized = true;
	}

	public void SetFrame(int index)
	{
		currentAnimation = -1;
		// A huge frame time keeps Update from advancing, so the single frame stays on screen.
		secondsPerFrame = 10000000f;
		currentStartFrame = index;
		currentEndFrame = index;
		currentFrame = index;
		currentFrameChange = 0;
		loop = true;
		SetFrame();
	}

	public void SetAnimation(int index, int startFrameOffset = 0)
	{
		if (debug)
		{
			Debug.Log(string.Concat("SetAnimation ", index));
		}
		currentAnimation = index;
		secondsPerFrame = 1f / animations[index].framesPerSecond;
		currentStartFrame = animations[index].startFrame;
		currentEndFrame = animations[index].endFrame;
		currentFrameChange = animations[index].frameChange;
		// currentFrame must reach endFrame exactly by steps of frameChange, since Update only
		// loops or stops on an exact match.
		currentFrame = currentStartFrame + startFrameOffset;
		loop = animations[index].loop;
		SetFrame();
	}

	private void Update()
	{
		if (!paused)
		{
			currentFrameTime += Time.deltaTime;
			// Frame time resets to zero instead of subtracting the period, so leftover time is
			// dropped each step.
			if (currentFrameTime > secondsPerFrame)
			{
				currentFrameTime = 0f;
				if (currentFrame == currentEndFrame)
				{
					if (loop)
					{
						currentFrame = currentStartFrame;
					}
					else if (onAnimationComplete != null)
					{
						onAnimationComplete.Invoke(onAnimationCompleteContext, currentAnimation);
						// Returning skips SetFrame and leaves the last frame shown; with no loop
						// and no callback, the end frame is reapplied each time the timer elapses.
						return;
					}
				}
				else
				{
					currentFrame += currentFrameChange;
				}
				SetFrame();
			}
		}
	}

	private void SetFrame()
	{
		// Before Start runs the texture sizes are still zero, so frames chosen then are not
		// applied.
		if (!initialized)
		{
			return;
		}
		if (currentFrame < frames.Length)
		{
			float frameScaleY = frames[currentFrame].texHeight / texturePixelHeight;
			// Texture v runs bottom to top while texY counts from the top, so the offset is
			// flipped: a 64-pixel frame at texY 0 on a 256-pixel sheet starts at v 0.75.
			material.mainTextureOffset = new Vector2(frames[currentFrame].texX / texturePixelWidth, 1f - frameScaleY - frames[currentFrame].texY / texturePixelHeight);
			material.mainTextureScale = new Vector2(frames[currentFrame].texWidth / texturePixelWidth, frameScaleY);
			transform.localPosition = originalPosition + frames[currentFrame].offset;
			// Scale follows the frame's size relative to the grid frame size; the height ratio
			// scales local z while y keeps its original scale.
			transform.localScale = new Vector3(originalScale.x * frames[currentFrame].texWidth / framePixelWidth, originalScale.y, originalScale.z * frames[currentFrame].texHeight / framePixelHeight);
		}
		else
		{
			// E.g. frame 5 with 4 per row and frameWidth and frameHeight 0.25 is column 1, row 1,
			// giving offset (0.25, 0.5).
			material.mainTextureOffset = new Vector2((currentFrame % framesPerRow) * frameWidth, 1f - (currentFrame / framesPerRow + 1f) * frameHeight);
			material.mainTextureScale = new Vector2(frameWidth, frameHeight);
			transform.localPosition = originalPosition;
			transform.localScale = originalScale;
		}
		if (debug)
		{
			Debug.Log(string.Concat("Frame ", currentFrame, " ", Time.time, " (", material.mainTextureOffset.x, ",", material.mainTextureOffset.y, ") (", material.mainTextureScale.x, ",", material.mainTextureScale.y, ")"));
			Debug.Log(string.Concat("Frame Height ", currentFrame / framesPerRow, " ", frameHeight, " ", (currentFrame / framesPerRow + 1f) * frameHeight));
		}
	}

	public void StopLooping()
	{
		loop = false;
	}

	public void SetAnimationCompleteCallback(Action<UnityEngine.Object, int> animationCompleteCallback, UnityEngine.Object context)
	{
		onAnimationComplete = animationCompleteCallback;
		onAnimationCompleteContext = context;
	}
}
