/*
 * Draws a charge bar as a mask sliding sideways over a background, with the charger image shifted
 * the opposite way. UpdateSize sizes every image from a width value and calls ResetPositions,
 * which places the bar in its empty state. UpdateCharger reads SlideModel's charge, works out
 * target x offsets and starts the move coroutine, which eases both images there. The targets pass
 * from UpdateCharger to the coroutine through the maskPos and chargerPos fields.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class SlideChargerUIController : MonoBehaviour {
    protected static SlideChargerUIController instance;

    public Canvas parentCanvas;
    public GameObject Holder;
    public Image BackgroundImage;
    public Image ChargerImage;

    /// <summary>
    /// Last charge read from SlideModel, used to skip repeated updates.
    /// </summary>
    protected float chargeValue;
    protected Vector3 maskPos;
    protected Vector3 backgroundPos;
    protected Vector3 chargerPos;

    public void Start() {
        instance = this;
    }

    public static SlideChargerUIController GetInstance() {
        return instance;
    }

    public void ResetPositions() {
        chargerPos = ChargerImage.GetComponent<RectTransform>().localPosition;
        maskPos = GetComponent<RectTransform>().localPosition;

        Vector2 sizeDelta = GetComponent<RectTransform>().sizeDelta;
        float userScreenWidth = 0.5f * parentCanvas.GetComponent<CanvasScaler>().referenceResolution.x;

        maskPos.x = - (userScreenWidth + sizeDelta.x);
        chargerPos.x = sizeDelta.x * 0.5f + sizeDelta.x;
        // The final placement puts the mask one full width to the left and the charger one width
        // to the right, the empty state.
        maskPos.x = sizeDelta.x * -1;
        chargerPos.x = sizeDelta.x;

        GetComponent<RectTransform>().localPosition = maskPos;
        ChargerImage.GetComponent<RectTransform>().localPosition = chargerPos;
    }

    public void UpdateSize(float value) {
        float aspectRatio = BackgroundImage.preferredHeight / BackgroundImage.preferredWidth;
        // The bar is 40% of the given value wide and takes its height from the background's aspect
        // ratio; a value of 500 with a 200x100 background gives 200 by 100.
        float width = value * 4f / 10f;

        Vector2 newSizeDelta = GetComponent<RectTransform>().sizeDelta;
        newSizeDelta.x = width;
        newSizeDelta.y = width * aspectRatio;

        GetComponent<RectTransform>().sizeDelta = newSizeDelta;
        BackgroundImage.GetComponent<RectTransform>().sizeDelta = newSizeDelta;
        ChargerImage.GetComponent<RectTransform>().sizeDelta = newSizeDelta;

        if(Holder != null) {
            Holder.GetComponent<RectTransform>().sizeDelta = newSizeDelta;

            Vector2 holderLocalPos = Holder.GetComponent<RectTransform>().localPosition;
            // Shifts the holder left by half the unused reference width; with a 1080 reference
            // width and a 200-wide bar it lands at x = -440.
            holderLocalPos.x = (parentCanvas.GetComponent<CanvasScaler>().referenceResolution.x - width) / 2.0f * -1;
            Holder.GetComponent<RectTransform>().localPosition = holderLocalPos;
        }

        ResetPositions();
    }

    public void UpdateCharger() {
        // Also recomputes when the charge is 0 or full, even if it is unchanged, so those end
        // states are re-applied on each call.
        if(chargeValue != SlideModel.chargeValue || chargeValue == 0 || chargeValue == SlideModel.GetMaxCharge()) {
            chargeValue = SlideModel.chargeValue;

            float displayPercentage = 0;

            if(chargeValue > 0) {
                // Charge as a rounded percentage of SlideModel's maximum, e.g. 30 of 60 gives 50.
                displayPercentage = chargeValue * 100f / SlideModel.GetMaxCharge();

                displayPercentage = Mathf.Round(displayPercentage);
            }

            Vector2 maskSize = GetComponent<RectTransform> ().sizeDelta;

            maskPos = GetComponent<RectTransform> ().localPosition;
            chargerPos = ChargerImage.GetComponent<RectTransform> ().localPosition;

            // At 50% on a 200-wide mask the mask goes to x = -100 and the charger to +100; 0%
            // gives -200 and +200, matching ResetPositions, and 100% gives 0 and 0.
            maskPos.x = Mathf.Round((displayPercentage / 100f * maskSize.x) - maskSize.x);
            chargerPos.x = Mathf.Round((displayPercentage / 100f * maskSize.x) - maskSize.x) * -1;

            StopCoroutine ("MoveToPositionOverTime");
            StartCoroutine ("MoveToPositionOverTime");
        }
    }

    protected IEnumerator MoveToPositionOverTime() {
        float elapsedTime = 0;

        Vector3 startingMaskPos = GetComponent<RectTransform> ().localPosition;
        Vector3 startingChargerPos = ChargerImage.GetComponent<RectTransform> ().localPosition;

        Vector3 finalMaskPos = maskPos;
        Vector3 finalChargerPos = chargerPos;

        float diff = Mathf.Abs(finalChargerPos.x - startingChargerPos.x);
        // Duration grows with distance at 240 units a second, clamped to 0.2–1.6 s and rounded to
        // milliseconds; a 120-unit move takes 0.5 s and a 30-unit move 0.2 s.
        float duration = diff / 240f;

        if(duration < 0.2f) {
            duration = 0.2f;
        }

        if(duration > 1.6f) {
            duration = 1.6f;
        }

        duration = Mathf.Round(duration * 1000f) / 1000f;

        while (elapsedTime <= 1.0f) {
            float effectDuration = Mathf.SmoothStep (0, 1, elapsedTime);
            
            Vector3 newMaskPos = finalMaskPos;
            // Only x is eased; y and z come from the targets, which UpdateCharger read from the
            // current positions.
            newMaskPos.x = Mathf.Lerp(startingMaskPos.x, finalMaskPos.x, effectDuration);

            Vector3 newChargerPos = finalChargerPos;
            newChargerPos.x = Mathf.Lerp(startingChargerPos.x, finalChargerPos.x, effectDuration);

            GetComponent<RectTransform> ().localPosition = newMaskPos;
            ChargerImage.GetComponent<RectTransform> ().localPosition = newChargerPos;

            elapsedTime += Time.deltaTime / duration;
            
            yield return new WaitForEndOfFrame ();
        }

        GetComponent<RectTransform> ().localPosition = finalMaskPos;
        ChargerImage.GetComponent<RectTransform> ().localPosition = finalChargerPos;
    }
}
