/*
 * Drives the quest panel: the text and prize buttons of the extra quest slots, the boss task and
 * boss kill texts, and a blinking quest button. Callers address a slot by its index, and an index
 * out of range or a missing component is ignored. ButtonAnimation(true) restarts a coroutine that
 * eases the button image between opaque white and faint white. ButtonAnimation(false) stops it and
 * leaves the image faint.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class QuestUI : MonoBehaviour {
    public Image QuestButtonImage;
    private Coroutine animationCoroutine;

    public Text BossText;                                   // Текст, где отображаются название задания в доп. квесте.
    public ExtraQuestUI[] ExtraQuestElements;               // Элементы дополнительных квестов.
    public Text BossKillText;                               // Текст для колиства убийства боссов.
    public Text TaskBossText;                               // Текст, где отображено задание на убийство босса.
	
	private float blinkStep = 0.05f;
	/// <summary>
	/// Awake replaces this wait with one built from blinkStep.
	/// </summary>
	private YieldInstruction yi = new WaitForSeconds( 0.05f );
	private Color clrEnable = Color.white;
	private Color clrDisable = new Color( 1f, 1f, 1f, 0.1f );

	private void Awake()
	{
		// blinkStep is both the blink tick interval and the Lerp factor.
		yi = new WaitForSeconds (blinkStep);
	}

    // Задать текст в дополнительных квестов.
    public void SetExtraText(int num, string text)
    {
        if (num >= 0 && num < ExtraQuestElements.Length && ExtraQuestElements[num].QuestText)
        {
            ExtraQuestElements[num].QuestText.text = text;
            // Empty text also hides the slot's prize button.
            if (ExtraQuestElements[num].QuestButton)
                ExtraQuestElements[num].QuestButton.gameObject.SetActive(text.Length > 0);
        }
    }

    // Задать кнопку.
    public void SetExtraButton(int num, string text, bool isActive)
    {
        if (num >= 0 && num < ExtraQuestElements.Length && ExtraQuestElements[num].QuestButton)
        {
            // The prize is written into the first Text found under the button.
            ExtraQuestElements[num].QuestButton.GetComponentInChildren<Text>().text = text;
            // The button can be pressed only when isActive is true.
            ExtraQuestElements[num].QuestButton.interactable = isActive;
        }
    }

    // Задать текст к боссу.
    public void SetTaskBossText( bool isActive, string name = "" )
    {
        if (TaskBossText != null)
        {
            // An empty name clears the text. For example, "orc" becomes "Defeat ORC".
            TaskBossText.text = (isActive && name.Length > 0 ) ? "Defeat " + name.ToUpper() : string.Empty;
        }
    }

    // Задать текст по убийствам боссов.
    public void SetBossKills(int kills)
    {
        if (BossKillText != null)
        {
            // Negative counts are shown as 0.
            if (kills < 0)
                kills = 0;
            BossKillText.text = kills.ToString();

        }
    }

    // Запуск/остановка мигания на кнопке.
    public void ButtonAnimation( bool isStart )
    {
        if (isStart)
        {
            // Stopping the old coroutine keeps a single blink running.
            if (animationCoroutine != null)
                StopCoroutine(animationCoroutine);
            animationCoroutine = StartCoroutine(Animation());
        }
        else
            StopAnimation();
    }

    public void StopAnimation()
    {
        if (animationCoroutine != null)
        {
            StopCoroutine(animationCoroutine);
            animationCoroutine = null;
        }
        // The button is left faint after any stop.
        QuestButtonImage.color = clrDisable;
    }

    private IEnumerator Animation()
    {
        Color targetColor = clrEnable;
        Color currentColor = QuestButtonImage.color;
        while (true)
        {
            yield return yi;
            // Each 0.05 s tick moves the colour 5% of the way to the target. From alpha 0.1 toward
            // 1 the first tick gives 0.1 + 0.9 × 0.05 = 0.145.
            currentColor = Color.Lerp(currentColor, targetColor, blinkStep);
            QuestButtonImage.color = currentColor;
            // Color equality in Unity allows a small tolerance, so the direction flips only once
            // the colour is almost exactly at a target.
            if (currentColor == clrEnable)
                targetColor = clrDisable;
            else if (currentColor == clrDisable)
                targetColor = clrEnable;
        }
        
    }
}
