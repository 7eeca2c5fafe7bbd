/*
 * Cycles a renderer's main texture through the frames of sequences held by a
 * DecalAnimatorSequenceSet. A coroutine loops. Each pass, NextTexture either sets up the current
 * sequence's first frame or advances by the sequence's mode, then writes that frame to the
 * material. NextSequence then switches to a queued sequence once the last frame is reached, and
 * the loop waits for a start delay, an end pause or the plain per-frame delay. setSequence either
 * queues a graceful change or restarts the coroutine on the new sequence.
 */
using System;
using UnityEngine;

public enum DecalAnimatorModes
{
    /// <summary>
    /// Loops from the last frame back to frame 0.
    /// </summary>
    Default = 0,
    /// <summary>
    /// Plays through to the last frame once, then stays on frame 0.
    /// </summary>
    Once,
    /// <summary>
    /// Stops on the last frame and stays there.
    /// </summary>
    ClampForever,
    /// <summary>
    /// Runs forward to the end, then backward to frame 0, and repeats.
    /// </summary>
    PingPong,
}

[Serializable]
public class DecalAnimatorSequence
{
    public string name;
    public DecalAnimatorModes mode = DecalAnimatorModes.Default;
    public Texture2D[] textures;
    public float delayTime;
    public bool randomOffset = false;
    public bool delayAtStart = false;
    /// <summary>
    /// These are the bounds of the random wait used when delayAtStart is set. The wait applies
    /// every time frame 0 is shown, not only on the first loop.
    /// </summary>
    public DecalAnimatorRange delayRange;
    public bool pauseAtEnd = false;
    public DecalAnimatorRange pauseRange;
    public bool gracefulSequenceChanges = false;
}

[Serializable]
public class DecalAnimatorRange
{
    public float low = 0f;
    public float high = 0f;
}

[AddComponentMenu("Rallafen/Decal Animator")]
public class DecalAnimator : MonoBehaviour
{
    public DecalAnimatorSequenceSet sequenceSet;
    public bool autoStart = false;
    public int startSequence = 0;

    public bool verbose = false;
    public bool frameDebug = false;

    int _currentSequenceIndex;
    /// <summary>
    /// Holds the sequence queued by a graceful setSequence call. It is null when nothing is queued.
    /// </summary>
    int? _nextSequenceIndex = null;

    int _frame;
    /// <summary>
    /// Caches isAtLastFrame and is refreshed after every frame change.
    /// </summary>
    bool _isAtLastFrame;

    /// <summary>
    /// While this is false, the next NextTexture call picks the starting frame instead of
    /// advancing.
    /// </summary>
    bool _initialized = false;
    bool _running = false;
    bool _playedOnce = false;
    bool _playingForwards = true;

    Material _cachedMaterial;

    public DecalAnimatorSequence currentSequence{ get { return sequences[_currentSequenceIndex]; } }
    public DecalAnimatorSequence[] sequences { get { return sequenceSet.sequences; } }

    public void Awake()
    {
        if(renderer)
        {
            _cachedMaterial = renderer.material;
        }
        else
        {
            Debug.LogError("Decal animator has no renderer!");
        }
    }

    // Use this for initialization
    public void Start()
    {
        // startSequence is read here, so it must be set before Start runs.
        _currentSequenceIndex = startSequence;

        if (this.autoStart)
        {
            this.startAnimation();
        }
    }

    public void setSequence(string name)
    {
        int? index = FindSequenceIndexByName(name);
        if (index != null)
        {
            this.setSequence(index.Value);
        }
        else
        {
            Debug.LogError("(setSequence) Unable to set sequence: name '" + name + "' not found!");
        }
    }

    public void setSequence(int index)
    {
        // Whether the change is graceful depends on the sequence being left, not on the new one.
        // The index is not range-checked.
        if(currentSequence.gracefulSequenceChanges && _running)
        {
            this._nextSequenceIndex = index;
        }
        else
        {
            this._currentSequenceIndex = index;
            // Clearing this makes the restarted loop begin the new sequence at its starting frame.
            // If the loop was not running, stopAnimation only logs and startAnimation starts it.
            this._initialized = false;

            this.stopAnimation();
            this.startAnimation();
        }
    }

    public DecalAnimatorSequence getSequence(string name)
    {
        int? index = FindSequenceIndexByName(name);
        if (index != null)
        {
            return getSequence(index.Value);
        }

        return null;
    }

    public DecalAnimatorSequence getSequence(int index)
    {
        return sequences[index];
    }

    public void startAnimation()
    {
        if (!_running)
        {
            // The coroutine is started by name so that StopCoroutine("Animate") can stop it. The
            // _running flag prevents two loops from running at once.
            StartCoroutine("Animate");
            _running = true;
        }
        else
        {
            Log("(startAnimation) Unable to start, already running!");
        }
    }

    public void stopAnimation()
    {
        if (_running)
        {
            StopCoroutine("Animate");
            _running = false;
        }
        else
        {
            Log("(stopAnimation) Unable to stop animations, they aren't running!");
        }
    }

    void initialize()
    {
        // Misc values
        _initialized = true;
        _playedOnce = false;
        _playingForwards = true;

        // Itinitial frame
        if (currentSequence.randomOffset)
        {
            // The integer overload of Random.Range excludes its upper bound, so any valid frame
            // index can be chosen.
            _frame = UnityEngine.Random.Range(0, currentSequence.textures.Length);
        }
        else
        {
            _frame = 0;
        }

        _isAtLastFrame = isAtLastFrame;
    }

    bool isAtLastFrame {
        get
        {
            // With 4 textures, frame 3 counts as the last. A sequence with one frame, or none, is
            // always at its last frame.
            return _frame >= currentSequence.textures.Length - 1;
        }
    }

    void AdvanceFrame()
    {
        switch (currentSequence.mode)
        {
            case DecalAnimatorModes.Once:
                // After the last frame, the next step returns to frame 0. _playedOnce then pins
                // the sequence there.
                if (_isAtLastFrame || _playedOnce)
                {
                    _playedOnce = true;
                    _frame = 0;
                }
                else
                {
                    _frame++;
                }
                break;
            case DecalAnimatorModes.ClampForever :
                if (!_isAtLastFrame)
                {
                    _frame++;
                }
                break;
            case DecalAnimatorModes.PingPong:
                // Turning at either end takes a step of its own, so end frames show twice. Three
                // frames play 0,1,2,2,1,0,0,1 and so on.
                if (_playingForwards && !_isAtLastFrame)
                {
                    _frame++;
                }
                else if (_playingForwards && _isAtLastFrame)
                {
                    _playingForwards = false;
                }
                else if (!_playingForwards && _frame > 0)
                {
                    _frame--;
                }
                else
                {
                    _playingForwards = true;
                }
                break;
            case DecalAnimatorModes.Default:
            default:
                if(!_isAtLastFrame)
                {
                    _frame++; 
                }
                else
                {
                    _frame = 0;
                }
                break;
        }

        _isAtLastFrame = isAtLastFrame;
    }

    void NextTexture()
    {
        if (!_initialized)
        {
            initialize();
        }
        else
        {
            AdvanceFrame();
        }

        _cachedMaterial.SetTexture("_MainTex", currentSequence.textures[_frame]);
    }

    void NextSequence()
    {
        // Graceful change, end of current sequence -> next
        if (this._isAtLastFrame && currentSequence.gracefulSequenceChanges && this._nextSequenceIndex.HasValue == true)
        {
            this._currentSequenceIndex = this._nextSequenceIndex.Value;
            this._nextSequenceIndex = null;

            this._initialized = false;
        }
    }

    System.Collections.IEnumerator Animate()
    {
        while(true)
        {
            NextTexture();
            NextSequence();

            // Delay at start
            if (this._frame == 0 && this.currentSequence.delayAtStart == true)
            {
                float delayTime = UnityEngine.Random.Range(
                    this.currentSequence.delayRange.low,
                    this.currentSequence.delayRange.high);

                yield return new WaitForSeconds(delayTime);
            }
            else if (this._isAtLastFrame && this.currentSequence.pauseAtEnd == true)
            {
                float pauseTime = UnityEngine.Random.Range(
                    this.currentSequence.pauseRange.low,
                    this.currentSequence.pauseRange.high);

                yield return new WaitForSeconds(pauseTime);
            }
            else
            {
                yield return new WaitForSeconds(currentSequence.delayTime);
            }
        }
    }

    void Log(string text)
    {
        if(this.verbose)
        {
            // Only prints when verbose is set, and prefixes each message with the UTC time.
            Debug.Log("[DecalAnimator:" + DateTime.UtcNow.ToLongTimeString() + "] " + text);
        }
    }

    int? FindSequenceIndexByName(string name)
    {
        // The first sequence with a matching name wins. The method returns null when no sequence
        // matches.
        for (int i = 0; i < this.sequences.Length; ++i)
        {
            if (this.sequences[i].name == name)
            {
                return i;
            }
        }

        return null;
    }
}
