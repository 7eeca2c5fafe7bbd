using UnityEngine;

/// <summary>
/// Timed chain challenge: the player must reach a streak of 5 chains, each made within the allowed
/// gap, or the grid is rebuilt and the gap widens.
/// </summary>
public class TutorialFrenzyDialogTurnState : TutorialDialogTurnState {
  
  private int _chainsMade = 0;
  private float _oldStreakBonusTime = 0;
  private float _elapsedTime = 0;
  /// <summary>
  /// Allowed seconds between chains; on each failed attempt it grows by 0.125 (2.33, 2.455,
  /// 2.58...).
  /// </summary>
  private float _tutorialStreakBonusTime = 2.33f; //this way it increases and rounds nicely
  public SpriteText _tutorialText;
  
  void Start() {
    _chainsMade = 0;
    _tutorialText.Text = Translations.Xlat("makechains");
  }
  
  
  void Update() {
    _elapsedTime += Time.deltaTime;
    
    // The timer only applies once a chain has been made, so the player can take as long as needed
    // to start.
    if( _chainsMade > 0 && _elapsedTime > _tutorialStreakBonusTime ) {
      reset();
    }
  }
  
  void reset() {
    Spectrum.instance.streakCounter = 0;
    _chainsMade = 0;
    _elapsedTime = 0;
    // The window grows, and the global streakBonusTime set in beginState grows with it.
    _tutorialStreakBonusTime += 0.125f; //this way it increases and rounds nicely
    SpectrumGlobalRules.instance.streakBonusTime = _tutorialStreakBonusTime;
    BuildGrid();
    // Finished ends the current turn so the rebuilt grid is played from a fresh start.
    Spectrum.instance.turnState = TurnState.Finished;
    _tutorialText.Text = Translations.Xlat("almosttry");
  }  

  public override void UpdateTurnState() {
    ++_chainsMade;
    // Each chain restarts the gap timer checked in Update.
    _elapsedTime = 0;
    if( Spectrum.instance.streakCounter >= 5 ) { //for successful attempt just show regular dialog             
      // The global streak bonus time is restored before leaving, since beginState overrode it for
      // the tutorial.
      SpectrumGlobalRules.instance.streakBonusTime = _oldStreakBonusTime;
      base.UpdateTurnState();
    }
    else {
      Spectrum.instance.turnState = TurnState.Finished;
    }
  }
  
  public override TurnState getStartTurnState() {
    return TurnState.Selecting;
  }
  
  public override void beginState() {
    base.beginState();
    _tutorialStreakBonusTime = 2.33f; //this way it increases and rounds nicely
    _chainsMade = 0;
    _elapsedTime = 0;
    Spectrum.instance.streakCounter = 0;
    // The real value is saved first so it can be restored when the challenge is passed.
    _oldStreakBonusTime = SpectrumGlobalRules.instance.streakBonusTime;
    SpectrumGlobalRules.instance.streakBonusTime = _tutorialStreakBonusTime;
  }
}
