/*
 * Shows a value as a row of Image segments. The MaxValue and Fill setters store the value and
 * redraw through Refresh. Writing the public fields directly redraws nothing.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Полоска из сегментов: первые Fill сегментов горят, сегменты после MaxValue скрыты.
/// </summary>
public class Bar : MonoBehaviour
{
    public Image[] segments = new Image[0];
    public Color onColor = Color.white;
    public Color offColor = Color.gray;

    public int maxValue = 10;
    public int fill;

    public int MaxValue { get { return maxValue; } set { maxValue = value; Refresh(); } }
    public int Fill { get { return fill; } set { fill = value; Refresh(); } }

    public void Initialize()
    {
        Fill = 0;
    }

    private void Refresh()
    {
        // Example: with 10 segments, maxValue 5 and fill 3, segments 0–2 are lit, 3–4 are grey and
        // 5–9 are hidden.
        for (int i = 0; i < segments.Length; i++)
        {
            segments[i].gameObject.SetActive(i < maxValue);
            segments[i].color = i < fill ? onColor : offColor;
        }
    }
}
