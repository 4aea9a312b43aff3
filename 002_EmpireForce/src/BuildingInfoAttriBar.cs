/*
 * Builds one attribute row: an icon, a text label and a progress bar, plus an optional second bar
 * for an upgrade value. Each CreateInstance variant formats the label text from its arguments,
 * creates the row under a parent through Internal_CreateInstance, and then calls one of the two
 * Init overloads. The bar fills come from GetRate.
 */
using UnityEngine;

public class BuildingInfoAttriBar : MonoBehaviour {
    public Transform iconRoot;
    public UISprite icon;
    public UILabel description;
    public UIFilledSprite progressBar;
    public UIFilledSprite progressBarInc;

    /// <summary>
    /// The scale is applied to iconRoot after MakePixelPerfect sizes the icon to its sprite. The
    /// increase bar is hidden here and shown only by the five-argument overload.
    /// </summary>
    public void Init(string iconName, float scale, string descrpiton, float progressRate) {
        iconRoot.localScale = new Vector3(scale, scale, scale);
        icon.spriteName = iconName;
        icon.MakePixelPerfect();
        description.text = descrpiton;
        progressBar.fillAmount = progressRate;
        progressBarInc.gameObject.SetActive(false);
    }

    public void Init(string iconName, float scale, string descrpiton, float progressRate, float progressRateInc) {
        Init(iconName, scale, descrpiton, progressRate);
        progressBarInc.gameObject.SetActive(true);
        progressBarInc.fillAmount = progressRateInc;
    }

    /// <summary>
    /// The row is reparented with local position zero and unit scale, so it sits at the parent's
    /// origin whatever the prefab's transform was.
    /// </summary>
    static BuildingInfoAttriBar Internal_CreateInstance(BuildingInfoAttriBar prefab, Transform parent) {
        var instance = Instantiate(prefab) as BuildingInfoAttriBar;
        var trans = instance.transform;
        trans.parent = parent;
        trans.localPosition = Vector3.zero;
        trans.localScale = Vector3.one;
        return instance;
    }

    public static BuildingInfoAttriBar CreateInstance(BuildingInfoAttriBar prefab, Transform parent, string iconName, float scale, string descrpiton, float progressRate) {
        var result = Internal_CreateInstance(prefab, parent);
        result.Init(iconName, scale, descrpiton, progressRate);
        return result;
    }

    public static BuildingInfoAttriBar CreateInstance(BuildingInfoAttriBar prefab, Transform parent, string iconName, float scale, string descrpiton, float progressRate, float progressRateInc) {
        var result = Internal_CreateInstance(prefab, parent);
        result.Init(iconName, scale, descrpiton, progressRate, progressRateInc);
        return result;
    }

    public static BuildingInfoAttriBar CreateInstance(BuildingInfoAttriBar prefab, Transform parent, string iconName, float scale, string attrName, int currentValue, float progressRate) {
        var result = Internal_CreateInstance(prefab, parent);
        string dc = attrName + ":" + currentValue.ToString();
        result.Init(iconName, scale, dc, progressRate);
        return result;
    }

    public static BuildingInfoAttriBar CreateInstance(BuildingInfoAttriBar prefab, Transform parent, string iconName, float scale, string attrName, int currentValue, int maxValue) {
        var result = Internal_CreateInstance(prefab, parent);
        string dc = attrName + ":" + currentValue.ToString() + "/" + maxValue.ToString();
        // The text shows "current/max", and the bar fills by current over max. For example, 30 and
        // 120 give "Name:30/120" and 0.25.
        result.Init(iconName, scale, dc, GetRate(currentValue, maxValue));
        return result;
    }

    public static BuildingInfoAttriBar CreateInstance(BuildingInfoAttriBar prefab, Transform parent, string iconName, float scale, string attrName, int currentValue, int maxValue, string surffix) {
        var result = Internal_CreateInstance(prefab, parent);
        string dc = attrName + ":" + currentValue.ToString() + surffix;
        // The suffix replaces the "/max" part of the text, but max still sets the bar fill.
        result.Init(iconName, scale, dc, GetRate(currentValue, maxValue));
        return result;
    }

    public static BuildingInfoAttriBar CreateUpgradeInstance(BuildingInfoAttriBar prefab, Transform parent, string iconName, float scale, string attrName, int currentValue, int nextValue, int maxValue) {
        var result = Internal_CreateInstance(prefab, parent);
        // The text shows the gain only when next exceeds current. For example, 100, 150 and max
        // 200 give "Name:100+50", with bars at 0.5 and 0.75. If next is 100 or less, only
        // "Name:100" is shown.
        int updateValue = nextValue - currentValue;
        string dc = updateValue > 0 ? attrName + ":" + currentValue.ToString() + "+" + updateValue.ToString() : attrName + ":" + currentValue.ToString();
        result.Init(iconName, scale, dc, GetRate(currentValue, maxValue), GetRate(nextValue, maxValue));
        return result;
    }

    public static BuildingInfoAttriBar CreateUpgradeInstance(BuildingInfoAttriBar prefab, Transform parent, string iconName, float scale, string attrName, int currentValue, int nextValue, int maxValue, string surffix) {
        var result = Internal_CreateInstance(prefab, parent);
        int updateValue = nextValue - currentValue;
        string dc = updateValue > 0 ? attrName + ":" + currentValue.ToString() + "+" + updateValue.ToString() + surffix : attrName + ":" + currentValue.ToString() + surffix;
        result.Init(iconName, scale, dc, GetRate(currentValue, maxValue), GetRate(nextValue, maxValue));
        return result;
    }

    /// <summary>
    /// The values are divided as floats, so nothing throws. A maxValue of 0 gives Infinity, or NaN
    /// when currentValue is also 0. A current above max gives a rate above 1.
    /// </summary>
    public static float GetRate(int currentValue, int maxValue) {
        return ((float)currentValue) / ((float)maxValue);
    }
}
