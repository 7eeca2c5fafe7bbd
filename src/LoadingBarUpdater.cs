/*
 * Receives OnProgressUpdate messages, as sent by LoadingUpdater, and shows the value as a bar plus
 * a rounded percentage, for example 0.456 as "46%" followed by translated text.
 */
using UnityEngine;

public class LoadingBarUpdater : MonoBehaviour
{
    public SpriteText progressText;
    public UIProgressBar progressBar;

    private void OnProgressUpdate(float progress)
    {
        progressText.Text = (progress * 100.0f).ToString("n0") + "% " +
            Translations.Xlat("percentcomplete");
        progressBar.Value = progress;
    }
}
