/*
 * Shows a fraction as an energy bar by setting the sprite's local X scale to that fraction of
 * barMaxWidth.
 */
using UnityEngine;

public class MainProgressBar : MonoBehaviour
{
    public UISprite spEnergy;
    public float barMaxWidth;
    private float currentValue;

    public float Value
    {
        get
        {
            return currentValue;
        }
        set
        {
            // The stored value stays unclamped; only the width drawn is clamped to 0–1.
            currentValue = value;
            SetPercentage(value);
        }
    }

    private void SetPercentage(float percent)
    {
        int barWidth;
        percent = Mathf.Clamp(percent, 0.0f, 1.0f);
        // For example, barMaxWidth 200 and percent 0.456 give Round(91.2) = 91.
        barWidth = (int)Mathf.Round(barMaxWidth * percent);
        if (barWidth >= 0 && barWidth <= barMaxWidth)
        {
            spEnergy.transform.localScale = new Vector3(barWidth, spEnergy.transform.localScale.y);
        }
    }
}
