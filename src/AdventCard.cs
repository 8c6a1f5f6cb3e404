/*
 * Fills one day card of an advent calendar from an AdventData row and scales it by its horizontal
 * offset. Init shows the red or green variant by day parity, fills both variants with the same
 * title, subtitle, icons and first reward, and sets the claimed look. OnPosChanged is called as
 * the card moves.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class AdventCard : MonoBehaviour
{
    private AdventData currentData;

    [Header("Game Icons")]
    [SerializeField] private Sprite[] gameIcons;

    //Red Card
    [Header("Red Card")]
    [SerializeField] private GameObject redCard;
    [SerializeField] private GameObject redActive;
    [SerializeField] private GameObject redCompleted;
    [SerializeField] private Text redDayTitle;
    [SerializeField] private Text redSubtitle;
    [SerializeField] private Transform redRewardsContainer;
    [SerializeField] private Image redGameIconImage;
    [SerializeField] private Image redMainImage;

    //Green Card
    [Header("Green Card")]
    [SerializeField] private GameObject greenCard;
    [SerializeField] private GameObject greenActive;
    [SerializeField] private GameObject greenCompleted;
    [SerializeField] private Text greenDayTitle;
    [SerializeField] private Text greenSubtitle;
    [SerializeField] private Transform greenRewardsContainer;
    [SerializeField] private Image greenGameIconImage;
    [SerializeField] private Image greenMainImage;

    [Header("Rewards")]
    [SerializeField] private Image rewardIcon;
    [SerializeField] private Text rewardAmount;
    [SerializeField] private Image rewardGreenIcon;
    [SerializeField] private Text rewardGreenAmount;
    [SerializeField] private GameObject rewardsPrefab;
    [SerializeField] private Transform rewardsParent;
    [SerializeField] private Transform rewardsParentGreen;

    private bool isRed;
    public bool isCurrentGame;
    public bool isClaimed;

    public int index;

    internal void Init(AdventData _data, int _index, bool _claimed)
    {
        currentData = _data;
        index = _index;
        // Even days show the red card and odd days the green one, so day 4 is red and day 5 is
        // green.
        isRed = _data.day % 2 == 0;
        redCard.SetActive(isRed);
        greenCard.SetActive(!isRed);
        string subText = string.Empty;
        // When Application.productName matches the game name in the case, the subtitle becomes a
        // claim prompt. A game value outside 1 to 4 leaves subText empty and isCurrentGame
        // unchanged.
        switch (currentData.game)
        {
            case 1:
                isCurrentGame = (Application.productName == "Dumb Ways");
                subText = isCurrentGame ? "Collect your Rewards!" : "Play Dumb Ways Original";
                break;
            case 2:
                isCurrentGame = (Application.productName == "Dumb Ways 2");
                subText = isCurrentGame ? "Collect your Rewards!" : "Play Dumb Ways 2";
                break;
            case 3:
                isCurrentGame = (Application.productName == "Dumb Ways 3");
                subText = isCurrentGame ? "Collect your Rewards!" : "Play Dumb Ways 3";
                break;
            case 4:
                isCurrentGame = (Application.productName == "Dumb Ways Draw");
                subText = isCurrentGame ? "Collect your Rewards!" : "Play Dumb Ways Draw";
                break;

        }
        rewardIcon.sprite = Resources.Load<Sprite>(currentData.iconsRewards[0]);
        rewardGreenIcon.sprite = Resources.Load<Sprite>(currentData.iconsRewards[0]);
        // Only the first reward is shown, using the text after its first '.', so "x.25" gives
        // "25". A value with no '.' throws IndexOutOfRangeException.
        var r = currentData.rewards[0].Split('.')[1];
        rewardAmount.text = r;
        // The amount label is hidden when that text does not start with a digit.
        rewardAmount.gameObject.SetActive(Char.IsDigit(r.ToCharArray()[0]));
        rewardGreenAmount.text = r;
        rewardGreenAmount.gameObject.SetActive(Char.IsDigit(r.ToCharArray()[0]));

        //RED
        redDayTitle.text = $"Day {currentData.day}";
        redMainImage.sprite = Resources.Load<Sprite>(currentData.iconMain);
        // game is 1-based, so game 1 uses gameIcons[0].
        redGameIconImage.sprite = gameIcons[currentData.game - 1];
        redSubtitle.text = subText;


        //GREEN
        greenDayTitle.text = $"Day {currentData.day}";
        greenMainImage.sprite = Resources.Load<Sprite>(currentData.iconMain);
        greenGameIconImage.sprite = gameIcons[currentData.game - 1];
        greenSubtitle.text = subText;

        isClaimed = _claimed;
        // Days already past in this month are forced to claimed. On the 5th, Day - 1 is 4, so
        // indices 0 to 3 show as completed whatever _claimed says.
        if (DateTime.Now.Day -1 > index)
        {
            isClaimed = true;
        }
        redActive.SetActive(!isClaimed);
        redCompleted.SetActive(isClaimed);
        greenActive.SetActive(!isClaimed);
        greenCompleted.SetActive(isClaimed);
    }

    public void OnPosChanged(float _relPosX)
    {
        float _scaleF;
        // The offset is divided by 300 and clamped to 1, so the scale runs from 1 at the centre to
        // 0.7 at 300 or more. An offset of 150 or -150 gives 0.5 and a scale of 0.85.
        _scaleF = Mathf.Abs(_relPosX / 300f);
        if (_scaleF > 1)
        {
            _scaleF = 1f;
        }
        float _scale = Mathf.Lerp(1, 0.7f, _scaleF);
        transform.localScale = new Vector3(_scale, _scale, 1f);
    }
}
