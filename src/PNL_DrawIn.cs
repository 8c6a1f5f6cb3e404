/*
 * Runs one round of a line-length puzzle: while the mouse is held, a straight line grows from the
 * drawing's first vertex, and on release it is bent onto the drawing's vertex path and scored by
 * its length against the path's total. Update turns input into flags, FinishDrawing_Rotate
 * animates the bending and starts EOR, which stores the rating and then runs ShowStars and
 * ShowCoins. targetCoins is shared by the payout and by the Restart and Next buttons, which stop
 * all coroutines here and top the coin total up to it before moving on. skipStars, set by a tap
 * after release, shortens or drops these animations.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DWTD4;

public class PNL_DrawIn : MonoBehaviour
{
  public static PNL_DrawIn Inst { get; private set; }

  public RectTransform objectHolder;
  public LineRenderer playerLine;
  public UILocLabelText levelText;

  [Header("Finish")]
  public Vector2 finishPos;
  /// <summary>
  /// Seconds the holder takes for its smoothstepped slide from its initial anchored position to
  /// finishPos after release.
  /// </summary>
  public float lerpTime = 2f;

  /// <summary>
  /// Both wrap speeds are seconds per full 360° turn, so a bend of rot degrees takes |rot| * speed
  /// / 360 seconds; 90° at 0.5 takes 0.125 s. wrapCurve, read at the fraction of path length
  /// reached, blends from the start speed to the end speed.
  /// </summary>
  public float wrapStartSpeed = 0.5f;
  public float wrapEndSpeed = 0.5f;
  public float wrapDelay;
  public AnimationCurve wrapCurve;

  [Header("EOR")]
  public GameObject mainEorContainer;
  public GameObject nextButton;
  public GameObject starContainer;
  public GameObject failContainer;
  public GameObject[] bonusStarButtons;
  public Animator[] starFillAnims;
  public GameObject[] textPopups;
  public GameObject[] eorPfx;
  public Text currentPrizeLevelText;
  public Text nextPrizeLevelText;
  public Slider prizeSlider;
  public float starShowDelay = 0.333f;
  public float starShowInterval = 0.333f;
  public float failRestartDelay = 1f;

  [Header("Coins")]
  public Text coinsEarnedText;
  public PooledObject flyoutPrefab;
  public RectTransform flyoutOrigin;
  /// <summary>
  /// One flyout is sent per this many coins, up to maxFlyoutCoins flyouts; whatever the flyouts do
  /// not carry is settled through targetCoins.
  /// </summary>
  public int flyoutPerCoins = 10;
  public int maxFlyoutCoins = 60;
  public float flyoutFlyDuration = 0.333f;
  public float flyoutInterval = 0.1f;
  public float flyoutMinStrayX = 2f;
  public float flyoutMaxStrayX = 5f;

  private DrawInDefinition currentDrawing;
  private List<float> deltaAngles = new List<float>(512);
  private List<float> cordLens = new List<float>(512);

  private Vector2 lineStartPos;
  private Vector2 lineEndPos;
  private bool drawing;
  private bool finished;
  private Vector2 drawDir;
  private Vector2 objectHolderInitPos;

  private DrawIn.Rating rating;
  private int ratingIndex;
  private int starsShown;
  private int coinsShown;
  private bool skipStars;
  private bool eorFinished;
  private List<PooledObject> coinInstances = new List<PooledObject>();
  /// <summary>
  /// Coin total the player should reach once the payout is done, or 0 when nothing is owed; raising
  /// Game.TotalCoins to it covers rounding leftovers and flyouts cut short.
  /// </summary>
  private int targetCoins;
  public static int CoinsEarned { get; private set; }

  /// <summary>
  /// Pending delayed restart after a failed round, kept so StartLevel can stop it when the round is
  /// restarted some other way.
  /// </summary>
  private IEnumerator restartIe;

  public static bool DrawInTutorialShown
  {
    get
    {
      // Stored as 0 or 1; any other stored value reads as false.
      return PlayerPrefs.GetInt("DrawInTutorialShown", 0) == 1;
    }
    set
    {
      PlayerPrefs.SetInt("DrawInTutorialShown", value ? 1 : 0);
    }
  }

  private void Awake()
  {
    Inst = this;

    // Unit vector along the screen diagonal, about (0.87, 0.49) on a 1920x1080 screen; the line
    // always grows this way.
    drawDir = new Vector2(Screen.width, Screen.height).normalized;
    // Saved once so each round can put the holder back after FinishDrawing_Rotate slides it to
    // finishPos.
    objectHolderInitPos = objectHolder.anchoredPosition;
  }

  public void StartLevel()
  {
    if (restartIe != null)
    {
      StopCoroutine(restartIe);
      restartIe = null;
    }

    if (!DrawInTutorialShown)
    {
      PanelManager.Instance.popupController.PopupOrQueue(PopupWindowContainer.PopupIDs.FTUEDrawIn);
      DrawInTutorialShown = true;
    }

    if (currentDrawing)
    {
      Destroy(currentDrawing.gameObject);
      Resources.UnloadUnusedAssets();
    }

    currentDrawing = Instantiate(Resources.Load<GameObject>(DrawIn.Inst.CurrentLevelPrefab.path), objectHolder).GetComponent<DrawInDefinition>();
    currentDrawing.Init();
    // As first sibling, the drawing renders beneath the other children of objectHolder.
    currentDrawing.transform.SetAsFirstSibling();

    // Both ends start on the first vertex, so the line begins at zero length and Update moves only
    // the end point.
    lineStartPos = lineEndPos = currentDrawing.verts[0];

    playerLine.enabled = true;
    playerLine.positionCount = 2;
    playerLine.SetPositions(new Vector3[] { lineStartPos, lineEndPos });
    playerLine.startWidth = DrawIn.Inst.lineWidth;
    playerLine.endWidth = DrawIn.Inst.lineWidth;

    objectHolder.anchoredPosition = objectHolderInitPos;

    levelText.SetSubstituteStrings(new[] { (DrawIn.CurrentLevelIndex + 1).ToString() });

    mainEorContainer.SetActive(false);

    for (int i = 0; i < starFillAnims.Length; i++)
    {
      starFillAnims[i].gameObject.SetActive(false);
    }
    for (int i = 0; i < textPopups.Length; i++)
    {
      textPopups[i].SetActive(false);
    }
    for (int i = 0; i < eorPfx.Length; i++)
    {
      eorPfx[i].SetActive(false);
    }

    skipStars = false;
    // A new round owes no coins; Restart and Next top up what the last one owed before this.
    targetCoins = 0;
    // finished is cleared a frame later, so for the rest of this frame Update still sees a
    // finished previous round and a press read now counts as a skip, not the start of a line.
    StartCoroutine(EdUtils.NextFrame(() => finished = false));

    AnalyticsManager.SendGameAnalyticEvent(string.Format("DrawInStarted:{0}", DrawIn.CurrentLevelIndex));
  }

  private void Update()
  {
    if (Input.GetKeyDown(KeyCode.Escape)) BtnBack();

    // While any popup is active nothing below runs: no input is taken and the line neither grows
    // nor animates.
    if (PanelManager.Instance.popupController.isActiveAndEnabled)
    {
      var popupWindowContainers = PanelManager.Instance.popupController.popups;

      foreach (var u in popupWindowContainers)
      {
        if (u.gameObject.activeSelf == true)
        {
          Debug.Log("Returning because panel: " + u.name + " is enabled!");
          return;
        }
      }
    }

    if (Input.GetMouseButtonDown(0))
    {
      // After release a press no longer draws; it sets skipStars to hurry the bending, star and
      // coin animations.
      if (finished)
      {
        skipStars = true;
      }
      else
      {
        drawing = true;

        // Audio
        AudioController.Play("Line_Draw_Start");
        AudioController.Play("Line_Draw_Lp");
      }

    }
    // Only a release following a press in this round ends it, and finished keeps it from ending
    // twice.
    if (Input.GetMouseButtonUp(0) && drawing && !finished)
    {
      drawing = false;
      finished = true;

      StartCoroutine(FinishDrawing_Rotate());

      // Audio
      AudioController.Stop("Line_Draw_Lp");
      AudioController.Play("Line_Draw_End");
    }

    if (drawing)
    {
      // Length added per second is lineGrowthSpeed, independent of frame rate.
      lineEndPos += drawDir * DrawIn.Inst.lineGrowthSpeed * Time.deltaTime;
      playerLine.SetPosition(1, lineEndPos);
    }

    if (!finished)
      currentDrawing.AnimateLines();
  }

  public void BtnBack()
  {
    PanelManager.Instance.SwitchToScreen(PanelID.DrawIn, PanelID.DrawInSelect);
  }

  public DrawIn.Rating GetCurrentRating()
  {
    // Within perfectLeeway of the total is Perfect; otherwise the length is walked through
    // ratingSegments, each a fraction of the total. With segments {0.5, 0.3, 0.2}, total 100 and
    // length 70, the first 50 is passed, leaving 20, which falls inside the next 30, so (Rating)1
    // is returned. A length past every segment is TooLong.
    float len = (lineStartPos - lineEndPos).magnitude;
    if (Mathf.Abs(len - currentDrawing.totalLength) < DrawIn.Inst.perfectLeeway)
    {
      return DrawIn.Rating.Perfect;
    }
    else
    {
      for (int i = 0; i < DrawIn.Inst.ratingSegments.Length; i++)
      {
        if (len < DrawIn.Inst.ratingSegments[i] * currentDrawing.totalLength)
        {
          return (DrawIn.Rating) i;
        }
        else
        {
          len -= DrawIn.Inst.ratingSegments[i] * currentDrawing.totalLength;
        }
      }

      return DrawIn.Rating.TooLong;
    }
  }

  private IEnumerator FinishDrawing_Rotate()
  {
    // After wrapDelay the holder slide is started without being awaited, so it runs alongside the
    // bending below.
    yield return new WaitForSeconds(wrapDelay);

    // Finish object holder move
    StartCoroutine(EdUtils.TimerLoop(lerpTime, t =>
    {
      objectHolder.anchoredPosition = Vector2.Lerp(objectHolderInitPos, finishPos, Mathf.SmoothStep(0f, 1f, t));
    }, false));

    // Finish drown
    float lengthProgress = 0f;
    // Each pass bends at one path vertex: point i-1 is the vertex already placed and point i is
    // the line's end, so currentVec is the whole unbent remainder, pivoted about prevVert until it
    // lies along the level segment.
    for (int i = 1; i < currentDrawing.verts.Length; i++)
    {
      Vector2 prevVert = playerLine.GetPosition(i - 1);
      Vector2 levelVec = currentDrawing.verts[i] - currentDrawing.verts[i - 1];
      Vector2 currentVec = (Vector2)playerLine.GetPosition(i) - prevVert;

      // rot is the signed angle from currentVec to levelVec, found by turning levelVec into
      // currentVec's frame and measuring it from up; speed is sampled at the path fraction this
      // segment reaches.
      float rot = Vector2.SignedAngle(Vector2.up, EdUtils.Rotated(levelVec, -Vector2.SignedAngle(Vector2.up, currentVec)));
      float vertDist = levelVec.magnitude;
      float duration = Mathf.Abs(rot) / (360f / Mathf.Lerp(wrapStartSpeed, wrapEndSpeed, wrapCurve.Evaluate((lengthProgress + vertDist) / currentDrawing.totalLength)));

      if (!skipStars)
        yield return StartCoroutine(EdUtils.TimerLoopCancellable(skipStars ? 0f : duration, () => skipStars, t =>
        {
          playerLine.SetPosition(i, prevVert + EdUtils.Rotated(currentVec, rot * t));
        }));

      // Fixing
      playerLine.SetPosition(i, prevVert + EdUtils.Rotated(currentVec, rot));
      Vector3 curPos = playerLine.GetPosition(i);

      // The added point splits the line: point i becomes the vertex, vertDist from prevVert or at
      // the end if the remainder is shorter, and the new last point keeps the line's end for the
      // next pass.
      playerLine.positionCount++;
      playerLine.SetPosition(i, Vector2.MoveTowards(prevVert, curPos, vertDist));
      playerLine.SetPosition(i + 1, curPos);

      lengthProgress += vertDist;
      // Once the walked path passes the player's line length, no line is left for further
      // segments.
      if (lengthProgress > (lineEndPos - lineStartPos).magnitude)
        break;
    }

    StartCoroutine(EOR());
  }

  private IEnumerator EOR()
  {
    eorFinished = false;
    rating = GetCurrentRating();
    ratingIndex = (int)rating;
    bool failed = rating == DrawIn.Rating.TooShort || rating == DrawIn.Rating.TooLong;
    // Only the gain over the stored star rating pays: with coinsPerStar {0, 10, 20, 30}, stored 1
    // and new 3, the round pays 20, and an equal or lower rating pays 0. CurrentStarRating is read
    // here before SetStarRating overwrites it.
    int coins = failed? 0 : Mathf.Max(0, DrawIn.Inst.coinsPerStar[ratingIndex] - DrawIn.Inst.coinsPerStar[DrawIn.Inst.CurrentStarRating]);
    AnalyticsManager.SendGameAnalyticEvent(string.Format("DrawInFinished:{0}_{1}", DrawIn.CurrentLevelIndex, ratingIndex));

    // Prize progress
    prizeSlider.value = (float)DrawIn.PrizeProgress / RemoteSync.DrawInRewardLevels;
    currentPrizeLevelText.text = (DrawIn.PrizeLevel + 1).ToString();
    nextPrizeLevelText.text = (DrawIn.PrizeLevel + 2).ToString();
    if (DrawIn.Inst.CurrentStarRating == 0 && !failed)
      DrawIn.PrizeProgress++;

    // State updating
    DrawIn.Inst.SetStarRating(ratingIndex);
    currentDrawing.SetRatingState(ratingIndex, false);
    playerLine.enabled = false;

    // Set eor ui up
    starsShown = coinsShown = 0;
    // Starts at 1, so the button at index 0 is left as it is.
    for (int i = 1; i < bonusStarButtons.Length; i++)
    {
      if (bonusStarButtons[i])
        bonusStarButtons[i].SetActive(false);
    }
    mainEorContainer.SetActive(true);
    nextButton.gameObject.SetActive(!failed || DrawIn.Inst.CurrentStarRating != 0);
    starContainer.SetActive(!failed);
    failContainer.SetActive(failed);
    textPopups[ratingIndex].SetActive(true);

    if (failed)
    {
      StartCoroutine(restartIe = EdUtils.Delay(failRestartDelay, BtnRestart));
    }
    else
    {
      AudioController.Play("Player_Goal_Get");
      AudioController.Play("UI_Goal_Get");

      // AUDIO: Stop line sound, splash SFX
      AudioController.Stop("Line_Draw_Lp");
      AudioController.Stop("Music_Splash_Lp");

      // Play PFX
      eorPfx[ratingIndex - 1].SetActive(true);

      // Coins
      coinsEarnedText.transform.parent.gameObject.SetActive(coins > 0);
      coinsEarnedText.text = "+" + coins;
      CoinsEarned = coins;
      // coinsShown is 0 here, so the whole CoinsEarned is added to the current total.
      targetCoins = Game.TotalCoins + (CoinsEarned - coinsShown);
      coinInstances.Clear();

      yield return StartCoroutine(ShowStars());
      yield return StartCoroutine(ShowCoins(CoinsEarned - coinsShown));
    }

    // Reached on both paths; AddLastStar waits for this flag.
    eorFinished = true;
  }

  private IEnumerator ShowStars()
  {
    if (!skipStars)
      yield return new WaitForSeconds(starShowDelay);

    // Starting from starsShown keeps filled stars from replaying; a skip mid-loop drops the
    // remaining waits, so the rest fill in one frame.
    for (int i = starsShown; i < starFillAnims.Length; i++)
    {
      bool fill = i < ratingIndex;
      starFillAnims[i].gameObject.SetActive(fill);

      if (fill)
      {
        starsShown++;
        // Play star get audio and praise after all stars are finished
        AudioController.Play("UI_EOR_Stars_Seq_0" + (i + 1));
        if (i == 2)
        {
          AudioController.Play("UI_EOR_Cheering");
          // Run on Game.Inst, so the cheering still stops after this panel's StopAllCoroutines or
          // deactivation.
          Game.Inst.StartCoroutine(EdUtils.Delay(1f, () =>
          {
            AudioController.Stop("UI_EOR_Cheering");
          }));
        }

        if (!skipStars)
          yield return new WaitForSeconds(starShowInterval);
      }
      else if (i == ratingIndex && bonusStarButtons[i])
      {
        bonusStarButtons[i].SetActive(true);
      }
    }
  }

  private IEnumerator ShowCoins(int coins)
  {
    // Each flyout carries coins / flyouts: 75 coins at 10 per flyout send 7 of 10 each, and the
    // top-up adds the last 5. Under flyoutPerCoins coins no flyout is sent and the loop body, with
    // its division, never runs.
    int flyouts = Mathf.Min(coins / flyoutPerCoins, maxFlyoutCoins);
    for (int i = 0; i < flyouts; i++)
    {
      CoinFlyout(coins / flyouts);
      if (!skipStars) yield return new WaitForSeconds(flyoutInterval);
    }
    // Waited even when skipping, so coins sent out before the skip land before the top-up.
    yield return new WaitForSeconds(flyoutFlyDuration);
    // In case total isn't same due to rounding, set resulting total coins count (also because origin coins count might've changed along the way through Level Shop coins usage)
    if (targetCoins > Game.TotalCoins)
      Game.TotalCoins = targetCoins;
    // Paid in full, so a later restart or next level tops up nothing.
    targetCoins = 0;
  }

  public void CoinFlyout(int value)
  {
    Vector3 origin = flyoutOrigin.position;
    // The coin follows a quadratic Bézier path from the origin, bent by a point strayed along X,
    // to the currency icon, and adds its value only on landing.
    Vector3 strayedOrigin = origin.AddX(Random.Range(flyoutMinStrayX, flyoutMaxStrayX));
    var coin = Pooling.Spawn(flyoutPrefab.gameObject, PNL_Currency.Inst.flyoutContainer, origin);
    coinInstances.Add(coin);
    // Runs on the coin itself, so stopping this panel's coroutines leaves it flying; ClearCoins
    // recycles those.
    coin.StartCoroutine(EdUtils.TimerLoop(skipStars ? 0f : flyoutFlyDuration, t =>
    {
      coin.transform.position = Vector3.Lerp(Vector3.Lerp(origin, strayedOrigin, t), Vector3.Lerp(strayedOrigin, PNL_Currency.Inst.coinIcon.position, t), t);
    }, () =>
    {
      Game.TotalCoins += value;
      AudioController.Play("UI_Coin_CountUp");
      Pooling.Recycle(coin);
    }));
  }

  private void ClearCoins()
  {
    for (int i = 0; i < coinInstances.Count; i++)
    {
      // InUse skips coins that already landed and recycled themselves.
      if (coinInstances[i] && coinInstances[i].InUse)
        Pooling.Recycle(coinInstances[i]);
    }
  }

  public void BtnRestart()
  {
    // Stops the wrap, EOR, the payout and any pending restart; coins still in flight are recycled
    // and their value made up from targetCoins.
    StopAllCoroutines();
    AdManager.CheckForInterstitial();

    ClearCoins();
    if (targetCoins > Game.TotalCoins)
      Game.TotalCoins = targetCoins;
    StartLevel();
  }

  public void BtnNextLevel()
  {
    StopAllCoroutines();
    ClearCoins();
    if (targetCoins > Game.TotalCoins)
      Game.TotalCoins = targetCoins;

    // On the last level there is no next one, so navigation goes back instead.
    if (DrawIn.CurrentLevelIndex < DrawIn.Inst.drawingPaths.Count - 1)
    {
      DrawIn.CurrentLevelIndex++;
      StartLevel();
    }
    else
    {
      PNL_Nav.Inst.BtnBack();
    }
  }

  public void Btn3Stars()
  {
    // The star is added only through the ad's reward callback.
    AdManager.ShowRewardedAd("DrawInBonusStar", AddLastStar);
  }

  private void AddLastStar()
  {
    skipStars = false;
    StartCoroutine(EdUtils.WaitForCondition(() => eorFinished, () =>
    {
      // Applied once eorFinished is set: the star at the old ratingIndex fills, rating and index
      // move up one and are stored, and only the bonus button at the new index stays shown.
      starFillAnims[ratingIndex].gameObject.SetActive(true);

      rating = rating + 1;
      ratingIndex += 1;
      DrawIn.Inst.SetStarRating(ratingIndex);
      currentDrawing.SetRatingState(ratingIndex, false);
      for (int i = 1; i < bonusStarButtons.Length; i++)
      {
        if (bonusStarButtons[i])
          bonusStarButtons[i].SetActive(ratingIndex == i);
      }

      AnalyticsManager.SendGameAnalyticEvent("DrawInBonusStar");
    }));
  }

  private void OnDisable()
  {
    // StartLevel loads a fresh drawing each round, so none is kept while disabled.
    if (currentDrawing)
      Destroy(currentDrawing.gameObject);
  }
}
