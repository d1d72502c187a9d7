/*
 * Shows how many blueprints the player holds for one car against the configured total, as
 * "count/max" text and a filled bar. Start and OnEnable read both values and redraw; Update then
 * polls the saved count each frame and redraws only when it changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUIShopItemBluePrint : MonoBehaviour
{

    [SerializeField]
    private int _indexBluePrint;

    [SerializeField]
    private Image _progressBar;
    [SerializeField]
    private Text _counter;

    private int _lastCount;
    /// <summary>
    /// Read only in Start and OnEnable, so Update keeps the old maximum until the object is
    /// re-enabled.
    /// </summary>
    private int _maxCount;
    // Use this for initialization
    public void Start()
    {
        _lastCount = ProgressCokies.shop.cars[_indexBluePrint].bluePrint;
        _maxCount = ConfigLoader.CarUpgrade.Cars[_indexBluePrint].CountBluePrint;
        SetRes(_lastCount, _maxCount);
    }

    public void OnEnable()
    {
        _lastCount = ProgressCokies.shop.cars[_indexBluePrint].bluePrint;
        _maxCount = ConfigLoader.CarUpgrade.Cars[_indexBluePrint].CountBluePrint;
        SetRes(_lastCount, _maxCount);
    }

    public void SetRes(int count, int max)
    {
        // Count 3, max 10 shows "3/10" and fills the bar to 0.3.
        _counter.text = string.Format("{0}/{1}", count, max);
        _progressBar.fillAmount = (float)count / max;
    }

    // Update is called once per frame
    public void Update()
    {
        if (_lastCount != ProgressCokies.shop.cars[_indexBluePrint].bluePrint)
        {
            _lastCount = ProgressCokies.shop.cars[_indexBluePrint].bluePrint;
            SetRes(_lastCount, _maxCount);
        }
    }
}
