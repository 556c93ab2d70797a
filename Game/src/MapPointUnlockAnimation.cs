/*
 * Plays the unlock sequence for one map point as a chain of tween callbacks. play rotates the
 * lock; lockShakingOver fades and scales it out; lockDisappearOver hides it and starts coloring.
 * FixedUpdate then ramps the picture's _Color_Rate, shows the shine object and fades the map name
 * in. isPlaying covers the span from play until that final fade ends, and MapPoint uses it to
 * block opening the map. init must run before play, since it adds the three tweens to the lock.
 */
using UnityEngine;

public class MapPointUnlockAnimation : MonoBehaviour
{
    public UISprite sp_locker;
    public UITexture tx_map;

    /// <summary>
    /// True while FixedUpdate is ramping the map's color rate.
    /// </summary>
    bool coloring = false;
    float colorRate = 0f;
    public float plusValue = 0.02f;

	public AnimationCurve rotation_curve;
    public AnimationCurve alpha_curve;

    TweenRotation tr;
    TweenAlpha ta;
    TweenScale ts;

    GameObject shine;

    public bool isPlaying = false;

    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="sp">角度变换节点锁</param>
    /// <param name="ut">渐变的地图渐变</param>
    /// <param name="curve1">地图由清晰变模糊的动画参数</param>
    /// <param name="curve2">锁的抖动动作参数</param>
    /// <param name="go">闪烁动画的实现GameObject</param>
    public void init(UISprite sp, UITexture ut ,AnimationCurve curve1,AnimationCurve curve2, GameObject go)
    {
        this.sp_locker = sp;
        this.tx_map = ut;
        isPlaying = false;

        // Regardless of the parameter notes, curve1 drives the lock's rotation tween and curve2 is
        // sampled for the map's color rate.
        this.rotation_curve = curve1;
        this.alpha_curve = curve2;

        tr = sp_locker.gameObject.AddComponent<TweenRotation>();
        tr.animationCurve = rotation_curve;

        tr.enabled = false;

        ta = sp_locker.gameObject.AddComponent<TweenAlpha>();
        ta.enabled = false;

        ts = sp_locker.gameObject.AddComponent<TweenScale>();
        ts.enabled = false;
        // From and to both equal the current scale, so the scale tween changes nothing until
        // lockShakingOver sets a target.
        ts.from = ts.transform.localScale;
        ts.to = ts.transform.localScale;

        this.shine = go;
    }
    /// <summary>
    /// 开始动作
    /// </summary>
    public void play()
    {
        // Nothing plays if the lock sprite is disabled or inactive; isPlaying is cleared only after the final
        // name fade ends.
        if (!this.sp_locker.enabled || !this.sp_locker.gameObject.activeInHierarchy)
        {
            return;
        }
        shine.SetActive(false);
        tr.Reset();
        // The lock turns from 0 to 25 degrees around z over 0.8 seconds, shaped by the rotation
        // curve.
        tr.from = new Vector3(0f,0f,0f);
        tr.to = new Vector3(0f,0f,25f);
        tr.duration = 0.8f;

        tr.onFinished = this.lockShakingOver;

        tr.Play(true);

        isPlaying = true;
    }
    /// <summary>
    /// 播放完锁的抖动动作后执行的动作
    /// </summary>
    public void lockShakingOver(UITweener ut)
    {
        Debug.Log("锁抖动结束~~~~~~~~~");

        // Alpha and scale run together for 0.5 seconds; only the end of the alpha tween continues
        // the chain.
        ta.Reset();
        ta.from = 1f;
        ta.to = 0f;
        ta.duration = 0.5f;

        ta.onFinished = this.lockDisappearOver;

        ta.Play(true);

        ts.Reset();
        // Scale starts from the lock's current size and grows to 85 by 85.
        ts.from = ts.transform.localScale;
        ts.to = new Vector3(85,85,1);
        ts.duration = 0.5f;
        ts.Play(true);
    }
    /// <summary>
    /// 锁消失后执行的动作
    /// </summary>
    public void lockDisappearOver(UITweener ut)
    {
        Debug.Log("锁消失结束~~~~~~~~~");
        sp_locker.gameObject.SetActive(false);
        // Alpha is reset to 1 after hiding, so the lock looks normal if it is shown again.
        Color c = sp_locker.GetComponent<UISprite>().color;
        c.a = 1f;
        sp_locker.GetComponent<UISprite>().color = c;
        coloring = true;
        colorRate = 0f;
    }

    void FixedUpdate()
    {
        if (coloring)
        {
            // Each fixed step adds plusValue, so at 0.02 the color change takes 50 steps; colorRate is
            // clamped to 1 at the end.
            if (colorRate < 1f)
            {
                colorRate += plusValue;
                // The curve maps the linear rate to the shader value, and the panel is refreshed
                // so the change shows.
                tx_map.material.SetFloat("_Color_Rate", alpha_curve.Evaluate(colorRate));
                refreshMapTex();
            }
            else
            {
                // When the rate reaches 1, the shine appears and the name fades from 0 to 1 over
                // one second. Only the end of that fade clears isPlaying.
                colorRate = 1f;
                coloring = false;
                shineAttention();
                this.GetComponent<MapPoint>().mapName.gameObject.SetActive(true);
                TweenAlpha ta2 = TweenAlpha.Begin(this.GetComponent<MapPoint>().mapName.gameObject, 1f, 1f);
                ta2.from = 0f;
                ta2.to = 1f;
                ta2.onFinished = delegate(UITweener ut2)
                {
                    this.isPlaying = false;
                };
            }
        }
        

    }
    /// <summary>
    /// 播放精灵闪烁动画
    /// </summary>
    void shineAttention()
    {
        Debug.Log("开始闪烁");
        // The shine is moved under the map point's parent and placed at the map point's position,
        // with z set to -20.
        this.shine.transform.parent = this.gameObject.transform.parent;

        Vector3 pos = (this.shine.transform.parent).InverseTransformPoint(this.gameObject.transform.position);
        pos.z = -20;
        this.shine.transform.localPosition = pos;
        this.shine.SetActive(true);
        Color c = this.shine.GetComponent<UISprite>().color;
        c.a = 0;

    }
    /// <summary>
    /// 刷新地图贴图
    /// </summary>
    void refreshMapTex()
    {

        UIPanel panel = this.tx_map.panel;
        if (panel != null)
        {
            // Removing and re-adding the widget makes the panel redraw the texture with the
            // updated shader value.
            panel.RemoveWidget(tx_map);
            panel.Refresh();
            panel.AddWidget(tx_map);
        }
    }
    public void reset()
    {
        // Hides the shine left visible after the animation.
        this.shine.SetActive(false);
    }

}
