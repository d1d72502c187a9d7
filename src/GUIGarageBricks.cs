/*
 * Shows an upgrade level as a row of child images: bricks below the level are opaque and the rest
 * are transparent. In edit mode it also grows or shrinks the set of children to match the
 * configured count, and reapplies the level every frame.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class GUIGarageBricks : MonoBehaviour {

    [SerializeField]
    int _countUpgrades;
    public int CurrentUpgrade {
        get { return _currentUpgrade; }
        set {
            // The level is clamped to the brick count. With 4 bricks and a value of 3, children 0
            // to 2 get alpha 1 and child 3 gets alpha 0.
            _currentUpgrade = Mathf.Clamp(value, 0, _countUpgrades);

            for (int i = 0; i < _countUpgrades; i++) {
                // Needs at least _countUpgrades children, each carrying an Image, in brick order.
                Image image = transform.GetComponent<RectTransform>().GetChild(i).GetComponent<Image>();
                Color color = image.color;
                color.a = i >= _currentUpgrade ? 0 : 1;
                image.color = color;
            }
        }
    }
    [SerializeField]
    int _currentUpgrade;

    RectTransform mainRect;

	void Start () {

        mainRect = GetComponent<RectTransform>();
	}
	
	void Update () {
        if (Application.isPlaying == false) {
            // Editor only: the count is kept between 1 and 10, extra children are destroyed from
            // the end, missing ones are cloned from child 0, and then the alpha pattern is
            // reapplied.
            _countUpgrades = Mathf.Clamp(_countUpgrades, 1, 10);

            RectTransform rect = GetComponent<RectTransform>();

            while (rect.childCount > _countUpgrades)
            {
                DestroyImmediate(rect.GetChild(rect.childCount - 1).gameObject);
            }

            while (rect.childCount < _countUpgrades)
            {
                // With no child to clone, the loop could never grow the set, so it logs an error
                // and stops.
                if (rect.childCount == 0)
                {
                    Debug.LogError("There No child");
                    return;
                }
                GameObject copy = Instantiate(rect.GetChild(0).gameObject);
                copy.transform.parent = transform;
                copy.transform.localScale = Vector3.one;
                copy.transform.localPosition = Vector3.zero;
            }

            CurrentUpgrade = _currentUpgrade;
        }
	}

    
}
