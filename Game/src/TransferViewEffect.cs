/*
 * Full-screen transition mask on the UI camera: a panel with one texture is built on demand, then
 * either faded to a color or slid in as a black image, and once the screen is covered the caller's
 * action runs before the mask fades out and is destroyed. isPlaying is true for as long as the
 * mask panel exists. transition holds only the pending step and is cleared just before its action
 * runs, so a new transition started while one is pending runs the old action immediately instead
 * of losing it.
 */
using System;
using UnityEngine;

public class TransferViewEffect : Singleton<TransferViewEffect>
{
    /// <summary>
    /// Holds a pending transition's kind, color and the action to run once the screen is covered.
    /// </summary>
    public class Transfer
    {
        public Color color;
        public Type type;
        public Action callback;
	};

    public enum Type
    {
        FadeInOut,
        FlowLeft,
        FlowRight
    };

    UIPanel maskPanel;
    UITexture maskTexture;
    Transfer transition;

    float ZPosition = -1500;

    public bool isPlaying
    {
        get
        {
            return maskPanel != null;
        }
    }

    void CreateMask()
    {
        // The mask is built only when none exists, so a transition started during a previous
        // fade-out reuses that mask, its current alpha and its tweens.
        if(maskPanel == null)
        {
            GameObject maskPanelObj = new GameObject("MaskPanel");
            maskPanelObj.transform.parent = UISystem.Instance.uiCamera.cachedCamera.transform;
            maskPanelObj.transform.localScale = Vector3.one;
            maskPanelObj.transform.localPosition = new Vector3(0, 0, ZPosition);
            maskPanelObj.layer = LayerMask.NameToLayer("GUI");
            maskPanel = maskPanelObj.AddComponent<UIPanel>();

            GameObject maskTextureObj = new GameObject("mask_texture");
            maskTextureObj.transform.parent = maskPanel.transform;
            maskTextureObj.layer = maskPanel.gameObject.layer;
            maskTexture = maskTextureObj.AddComponent<UITexture>();
            maskTexture.shader = Shader.Find("Unlit/Transparent Colored");
            maskTexture.transform.localScale = new Vector3(1700, 640, 1);
            maskTexture.transform.localPosition = Vector3.zero;
            maskTexture.gameObject.AddComponent<TweenAlpha>();
            maskTexture.gameObject.AddComponent<TweenPosition>();
            maskTexture.alpha = 0;
            NGUITools.AddWidgetCollider(maskTexture.gameObject);
        }  
    }

    public void showFadeChangeViewEffect(Color color, Action action)
    {
        // The pending step is cut short: its tween stops calling back and disables, and its action
        // runs now before the new step replaces it.
        if(transition != null)
        {
            TweenPosition oldTp = maskTexture.GetComponent<TweenPosition>();
            oldTp.onFinished = null;
            oldTp.enabled = false;
            if (transition.callback != null) transition.callback();
            transition = null;
        }
        transition = new Transfer();

        transition.type = Type.FadeInOut;
        transition.color = color;
        transition.callback = action;

        CreateMask();

        // Fade in over at most 0.15 s, run the action, then fade out over at most 0.2 s and
        // destroy the mask; a mask already at alpha 0.5 fades in over 0.075 s.
        fadeInOut(true, color, 0.15f, () =>
        {
            transition = null;
            if (action != null) action();
            fadeInOut(false, color, 0.2f, () =>
            {
                UnityEngine.Object.Destroy(maskPanel.gameObject);
                maskPanel = null;
            });
        });
    }

    public void showBlackMovingChangeViewEffect(BlackMovingEffectDirect direct, Action action)
    {
        if (transition != null)
        {
            TweenAlpha oldTa = maskTexture.GetComponent<TweenAlpha>();
            oldTa.onFinished = null;
            oldTa.enabled = false;
            if (transition.callback != null) transition.callback();
            transition = null;
        }

        transition = new Transfer();

        transition.type = Type.FlowLeft;
        transition.callback = action;
        CreateMask();

        // Screen corners are converted into the camera's local space so width is in the same units
        // as the mask's local positions.
        Vector3 upLeft = UISystem.Instance.uiCamera.cachedCamera.ScreenToWorldPoint(new Vector3(0, Screen.height, 0));
        Vector3 downRight = UISystem.Instance.uiCamera.cachedCamera.ScreenToWorldPoint(new Vector3(Screen.width, 0, 0));
        upLeft = UISystem.Instance.uiCamera.cachedCamera.transform.InverseTransformPoint(upLeft);
        downRight = UISystem.Instance.uiCamera.cachedCamera.transform.InverseTransformPoint(downRight);

        float width = downRight.x - upLeft.x;
        maskTexture.mainTexture = ResourceSystem.Load<Texture2D>("Imgs/Defaults/shadowBlack");
        maskTexture.alpha = 1;
        TweenPosition tp = maskTexture.GetComponent<TweenPosition>();
        tp.Reset();
        // LEFT starts the texture just off the right edge and moves it left by its own width; with
        // width 1136 and the 1700-wide texture it goes from x 1418 to -282, which covers -568 to
        // 568. RIGHT mirrors this from the left edge with the texture turned 180 degrees.
        if (direct == BlackMovingEffectDirect.LEFT)
        {
            maskTexture.transform.localEulerAngles = Vector3.zero;

            maskTexture.transform.localPosition = new Vector3(width / 2.0f + maskPanel.transform.localScale.x / 2.0f, 0, 0);
            tp.from = new Vector3(width / 2.0f + maskTexture.transform.localScale.x / 2.0f, 0, 0);
            tp.to = new Vector3(width / 2.0f - maskTexture.transform.localScale.x / 2.0f, 0, 0);
            

        }
        else if (direct == BlackMovingEffectDirect.RIGHT)
        {
            maskTexture.transform.localEulerAngles = new Vector3(0, 180, 0);

            maskTexture.transform.localPosition = new Vector3(-width / 2.0f - maskPanel.transform.localScale.x / 2.0f, 0, 0);
            tp.from = new Vector3(-width / 2.0f - maskTexture.transform.localScale.x / 2.0f, 0, 0);
            tp.to = new Vector3(-width / 2.0f + maskTexture.transform.localScale.x / 2.0f, 0, 0);

        }

        tp.Play(true);
        

        // Once the slide ends, the pending step is cleared, the action runs, and the black mask
        // fades out over at most 0.2 s and is destroyed.
        tp.onFinished = (t) =>
        {
            transition = null;
            if (action != null) action();
            fadeInOut(false, Color.black, 0.2f, () =>
            {
                UnityEngine.Object.Destroy(maskPanel.gameObject);
                maskPanel = null;
            });
        };
    }

    void fadeInOut(bool isFadeIn, Color color, float duration, Action action)
    {
        TweenAlpha ta = maskTexture.GetComponent<TweenAlpha>();
        ta.style = UITweener.Style.Once;
        ta.ignoreTimeScale = true;
        ta.from = maskTexture.alpha;
        ta.to = isFadeIn ? 1 : 0;
        // Duration scales with the alpha distance still to cover: a fade-out from 1 with 0.2 takes
        // 0.2 s, from 0.5 only 0.1 s.
        ta.duration = duration * Mathf.Abs(ta.to - ta.from);

        DebugLog.Log((isFadeIn ? "Fade in" : "Fade out") + "  from " + ta.from + " to " + ta.to + " duration " + ta.duration);

        ta.Reset();

        // Already at the target alpha, action runs at once without a tween; action is called
        // without a null check, so callers must pass one.
        if(ta.from == ta.to)
        {
            ta.enabled = false;
            action();
            return;
        }

        // The color is applied only when a tween actually plays.
        maskTexture.color = color;
        ta.onFinished = (t) =>
        {
            // The handler and tween are cleared before action runs, so a tween reused by a later
            // call does not rerun this action.
            t.onFinished = null;
            t.enabled = false;
            action();
        };
        ta.Play(true);
    }
}
