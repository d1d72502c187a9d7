/*
 * Shows one friend or bot entry: Init writes the avatar, name and four stat numbers, and shows
 * only the car object whose array position equals car.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUIFriendObject : MonoBehaviour
{
    #region Public Fields

    [Header("Info Player")] public RawImage avatarImage;
    public Text playerName;

    [Header("Stats")] public GameObject[] cars;
    public Text damageText;
    public Text armorText;
    public Text speedText;
    public Text fuelText;

    [Header("Play Button")] public Button playButton;

    [Header("Other")] public GameObject selector;

    #endregion

    #region Public Methods

    public void Init(Texture avatar, string name, int car, int damage, int armor, int speed, int fuel)
    {
        avatarImage.texture = avatar;
        playerName.text = name;
        damageText.text = damage.ToString();
        armorText.text = armor.ToString();
        speedText.text = speed.ToString();
        fuelText.text = fuel.ToString();
        // A car value outside the array range leaves every car object hidden.
        for (int i = 0; i < cars.Length; i++)
        {
            cars[i].SetActive(i == car);
        }
    }

    #endregion
}
