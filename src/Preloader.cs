/*
 * When the scene starts, it registers a font asset and a material for each language code. It then
 * reads the translation table and starts loading the scene named Loading additively. The
 * Latin-script codes share the standard font and material, while the other codes each get their
 * own.
 */
using UnityEngine;

public class Preloader : MonoBehaviour
{
    public TextAsset _strings;
    public TextAsset fontStandard;
    public TextAsset fontEnglish; 
    public TextAsset fontKorean;
    public TextAsset fontChinese;
    public TextAsset fontJapanese;
    public TextAsset fontRussian;
    public TextAsset fontKlingon;
    public TextAsset fontThai;

	public Material matStandard;
	public Material matEnglish;
	public Material matKorean;
	public Material matChinese;
	public Material matJapanese;
	public Material matRussian;
	public Material matKlingon;
	public Material matThai;

    void Start()
    {
		LocalText.SetOtherFont("en", fontStandard, matStandard);
		LocalText.SetOtherFont("es", fontStandard, matStandard);
		LocalText.SetOtherFont("it", fontStandard, matStandard);
		LocalText.SetOtherFont("de", fontStandard, matStandard);
		LocalText.SetOtherFont("fr", fontStandard, matStandard);
		LocalText.SetOtherFont("in", fontStandard, matStandard);
        LocalText.SetOtherFont("cn", fontChinese, matChinese);
        LocalText.SetOtherFont("jp", fontJapanese, matJapanese);
        LocalText.SetOtherFont("ru", fontRussian, matRussian);
        LocalText.SetOtherFont("kl", fontKlingon, matKlingon);
        LocalText.SetOtherFont("kp", fontKorean, matKorean);
        LocalText.SetOtherFont("pt", fontStandard, matStandard);
        LocalText.SetOtherFont("th", fontThai, matThai);

        // Fonts are registered first, and the Loading scene starts loading only after the strings
        // have been read.
        Translations.read(ref _strings);
        // The load is asynchronous and additive, so the current scene stays and Start returns
        // before the new scene is ready.
        Application.LoadLevelAdditiveAsync("Loading");
    }
}
