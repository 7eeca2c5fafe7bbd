/*
 * Defines one bonus reward. Awake loads its frequency, duplicate rule and coin amount from remote
 * config under "bonus_" plus its name, and hides its text label. AwardBonus later plays its
 * animations, grants coins, lives or a saved boost, shows the label and optionally hides the
 * object. The label can pop in over animateDuration, driven frame by frame in Update through the
 * flag and timer set in ShowBonusText.
 */
using UnityEngine;
using System.Collections;

public class BonusItem : MonoBehaviour
{
    public string bonusName;
    public int coinsGiven;
    public float coinVariance;
    public int livesGiven;
    public string boostGiven;
    public AnimationToPlay[] animationsToPlay;
    public float frequency;
    public bool allowDuplicate;
    public float hideDelay;
    public bool alwaysClone;
    public BonusText bonusText;
    public string audioName = string.Empty;

    private bool _bonusTextAnimating;
    private float _bonusTextAnimTime;
    private Vector3 _bonusTextFinalScale;
    private Vector3 _bonusTextLargeScale;

    void Awake()
    {
        // Remote values overwrite whatever the inspector set for frequency, allow_duplicate and
        // coins_to_give.
        Properties bonus = RemoteConfig.config.GetProperties("bonus").GetProperties("bonus_" + bonusName);

        frequency = bonus.GetFloat("frequency");
        allowDuplicate = bonus.GetBool("allow_duplicate");
        coinsGiven = bonus.GetInt("coins_to_give");
        
        if (bonusText != null && bonusText.text != null)
        {
            _bonusTextFinalScale = bonusText.text.transform.localScale;
            // Peak scale of the pop-in, 1.5 times the label's resting scale.
            _bonusTextLargeScale = _bonusTextFinalScale * 1.5f;
            bonusText.text.gameObject.SetActive(false);
            // Remembers the label's authored position so ShowBonusText can put it back each time
            // it appears.
            bonusText.localPosition = bonusText.text.transform.localPosition;
        }
    }

    void Update()
    {
        if (_bonusTextAnimating)
        {
            _bonusTextAnimTime += Time.deltaTime;
            // On the frame the elapsed time reaches the duration the flag turns false, and the
            // else branch snaps the label to its resting scale.
            _bonusTextAnimating = _bonusTextAnimTime < bonusText.animateDuration;
            if (_bonusTextAnimating)
            {
                float anim = _bonusTextAnimTime / bonusText.animateDuration;
                // Example: with a 1 s duration, at 0.375 s anim is 0.5 and the scale is two-thirds
                // of the peak. From 0.75 s the label shrinks linearly back to its resting scale at
                // 1 s.
                if (anim < 0.75f) // Inflate
                {
                    bonusText.text.transform.localScale = _bonusTextLargeScale * (anim / 0.75f);
                }
                else // Deflate
                {
                    bonusText.text.transform.localScale = _bonusTextLargeScale - (_bonusTextLargeScale - _bonusTextFinalScale) * ((anim - 0.75f) / 0.25f);
                }
            }
            else
            {
                bonusText.text.transform.localScale = _bonusTextFinalScale;
            }
        }
    }

    public void PlayAudio()
    {
        if (audioName != string.Empty)
        {
            AudioManager.Play(audioName);
        }
    }

    public void AwardBonus()
    {
        foreach (AnimationToPlay animToPlay in animationsToPlay)
        {
            if (animToPlay.delay > 0)
            {
                StartCoroutine(DelayedPlayAnim(animToPlay));
            }
            else
            {
                animToPlay.spriteSheet.SetAnimation(animToPlay.animationIndex, 0);
            }
        }
        
        if (coinsGiven > 0)
        {
            // Example: 100 coins with variance 0.25 gives a random amount from 75 to 125,
            // truncated toward zero.
            int coins = (int)(coinsGiven * (1.0f + UnityEngine.Random.Range(-coinVariance, coinVariance)));
            if (bonusText != null && bonusText.text != null)
            {
                bonusText.text.Text = coins.ToString();
            }
            PlayerData.instance.addCoinsWithoutMultiplier(coins);
        }
        
        if (livesGiven > 0)
        {
            LivesManager.instance.AddLives(livesGiven);
        }
        
        if (boostGiven != null && boostGiven != string.Empty)
        {
            int index = 0;
            // Appends the boost at the first free "bonusBoost" index, the same gap-free key list
            // BonusBoostsManager reads.
            while (Persistence.HasKey("bonusBoost" + index))
            {
                index++;
            }
            
            Persistence.SetString("bonusBoost" + index, boostGiven);
        }
        
        if (bonusText != null && bonusText.text != null)
        {
            if (bonusText.showDelay > 0 )
            {
                // Invoke finds ShowBonusText and Hide by name, so renaming those methods means
                // changing these strings too.
                Invoke("ShowBonusText", bonusText.showDelay);
            }
            else
            {
                ShowBonusText();
            }
        }
        
        if (hideDelay > 0)
        {
            Invoke("Hide", hideDelay);
        }
    }
    
    private IEnumerator DelayedPlayAnim(AnimationToPlay animToPlay)
    {
        yield return new WaitForSeconds(animToPlay.delay);
        animToPlay.spriteSheet.SetAnimation(animToPlay.animationIndex, 0);
    }

    private void ShowBonusText()
    {
        bonusText.text.gameObject.SetActive(true);
        bonusText.text.transform.localPosition = bonusText.localPosition;
        if (bonusText.animateIn)
        {
            _bonusTextAnimating = true;
            _bonusTextAnimTime = 0;
        }
    }

    public void Hide()
    {
        this.gameObject.SetActive(false);
    }
    
    [System.Serializable]
    public class AnimationToPlay
    {
        public SpriteSheet spriteSheet;
        public int animationIndex;
        public float delay;
    }
    
    [System.Serializable]
    public class BonusText
    {
        public SpriteText text;
        public float showDelay;
        public bool animateIn;
        public float animateDuration;
        /// <summary>
        /// A property, so Unity does not serialize it; Awake fills it at runtime.
        /// </summary>
        public Vector3 localPosition { get; set; }
    }
}
