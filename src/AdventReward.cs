/*
 * Shows one reward entry: it keeps the reward string, loads the icon sprite from Resources by
 * path, and shows the red or green background.
 */
using UnityEngine;
using UnityEngine.UI;

public class AdventReward : MonoBehaviour
{
    [Header("Image")]
    [SerializeField] private Image rewardIconImage;
    [SerializeField] private GameObject red;
    [SerializeField] private GameObject green;

    internal string rewardString = string.Empty;

    public void Init(string _icon, string _reward, bool _isRed)
    {
        rewardString = _reward;
        rewardIconImage.sprite = Resources.Load<Sprite>(_icon);
        red.SetActive(_isRed);
        green.SetActive(!_isRed);
    }
}
