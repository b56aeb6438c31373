/*
 * Animates counting reward numbers and fading labels for attack, defense, heal and z values. Awake
 * hands four setters to QFN.VD, and every public method relies on the references they cache. Each
 * counter method seeds a field on the reward queue, picks a parent transform and starts
 * AnimateRewardText, which places a prefab, starts a sound, runs CountValue twice in a row and
 * stops the sound. AttackReward hands a callback to a share of the progress images and deactivates
 * all of them once every callback has come back. DefenseReward, AddedHp and PaidRP show a "-"
 * label that AnimateTextView fades out.
 */
namespace A
{
  using System.Collections;
  using System.Collections.Generic;
  using JetBrains.Annotations;
  using UnityEngine;

  public sealed class CCD : MonoBehaviour
  {
    public WKD zTextPrefab;
    public WKD attackTextPrefab;
    public WKD healTextPrefab;
    public WKD defenseTextPrefab;

    public List<BKD> progressImages;

    private int removerCounter;

    private QZD cachedSoundManager;

    private UQD cachedRewardViewManager;

    private PSD cachedRewardQueue;

    private FZD cachedGameDataBase;

    [UsedImplicitly]
    private void Awake()
    {
      QFN.VD<CCD>(this, new FDN[] { FDN.VD<UQD>(this.SetRewardViewManager), FDN.VD<PSD>(this.SetRewardQueue), FDN.VD<QZD>(this.SetSoundManager), FDN.VD<FZD>(this.SetGameDataBase) });
    }

    public Coroutine AttackText(int totalDamage, MNN targetText, Transform customPosition, float delay, float previousScale, bool reverse = false, int previousDamage = 0, int delayOffset = -1, bool multiple = false)
    {
      if (delayOffset == -1)
      {
        delayOffset = totalDamage;
      }

      this.cachedRewardQueue.MD = delayOffset - previousDamage;

      // Example: totalDamage 100, previousDamage 20, delayOffset 150 gives MD 130 and deltaDamage
      // 50, and the callback moves MD from 130 to 50 as x runs from 100 down to 20. With the
      // default offset, MD runs from 80 to 0.
      var deltaDamage = delayOffset - totalDamage;
      // Iterations grow slowly with damage: 100 gives 100^0.35 ≈ 5.0, rounded to 5.
      // AnimateRewardText caps any value at 25.
      var maxIterations = Mathf.RoundToInt(Mathf.Pow(totalDamage, 0.35f));

      // DefenseReward sets TD to false on this same prefab object, so it is set back to true
      // before each attack animation.
      this.attackTextPrefab.TD = true;

      var parrentPosition = multiple ? this.cachedGameDataBase.MD.ND.ED : this.cachedRewardViewManager.YD;

      return
        this.StartCoroutine(
          this.AnimateRewardText(
            this.attackTextPrefab, totalDamage, previousDamage, maxIterations, delay, targetText,
            customPosition, parrentPosition, reverse, SoundType.VN,
            x =>
            {
              this.cachedRewardQueue.MD = x - previousDamage + deltaDamage;
            },
            previousScale));
    }

    public Coroutine DefenseText(int damage, MNN targetText, Transform customPosition, float delay, float previousScale, bool reverse = false, bool goLeft = false)
    {
      this.cachedRewardQueue.OD = damage;

      var damageMaxIterations = damage / 2;

      var parrentPosition =
        goLeft
          ? this.cachedGameDataBase.MD.ND.WD
          : this.cachedRewardViewManager.MD;

      return
        this.StartCoroutine(
          this.AnimateRewardText(
            this.defenseTextPrefab, damage, 0, damageMaxIterations, delay, targetText,
            customPosition, parrentPosition, reverse, SoundType.VN,
            x => this.SetDefenseProgress(x),
            previousScale));
    }

    public Coroutine HealText(int healath, MNN targetText, Transform customPosition, float delay, bool reverse = false)
    {
      this.cachedRewardQueue.ZD = healath;
      var damageMaxIterations = healath / 10;

      return
        this.StartCoroutine(
          this.AnimateRewardText(
            this.healTextPrefab, healath, 0, damageMaxIterations, delay, targetText,
            customPosition, this.cachedRewardViewManager.VD, reverse, SoundType.NN,
            x => this.SetHealProgress(x)));
    }

    public Coroutine ZAnimation(int zAnimation, MNN targetText, Transform customPosition, float delay, bool reverse = false)
    {
      this.cachedRewardQueue.UD = zAnimation;

      var zIterations = zAnimation;

      return
        this.StartCoroutine(
          this.AnimateRewardText(
            this.zTextPrefab, zAnimation, 0, zIterations, delay, targetText,
            customPosition, this.cachedRewardViewManager.RD, reverse, SoundType.VN,
            x => this.SetZProgress(x)));
    }

    /// <summary>
    /// Runs for about twice delay, because the two CountValue passes run one after the other.
    /// startTextValue goes straight to LD.
    /// </summary>
    private IEnumerator AnimateRewardText(WKD mRewardText, int targetDamage, int previousDamage, int damageMaxIterations, float delay, MNN targetText, Transform customPosition, Transform parrentPosition, bool reverse, SoundType sound, System.Action<int> iteration, float startTextValue = 1f)
    {
      mRewardText.FD = delay;
      mRewardText.transform.position = customPosition.position;
      mRewardText.WD = parrentPosition;

      damageMaxIterations = System.Math.Min(damageMaxIterations, 25);

      mRewardText.LD(delay, damageMaxIterations, startTextValue, true);

      this.cachedSoundManager.JD(sound);

      // The first pass only writes the number into targetText and honours reverse. A null
      // targetText still lets the pass run for its full time.
      yield return this.StartCoroutine(this.CountValue(previousDamage, targetDamage, delay,
        x =>
        {
          if (targetText != null)
          {
            targetText.YN = x.ToString();
          }
        },
        reverse));

      // The second pass always counts from targetDamage down to previousDamage and feeds each
      // value to the caller's callback.
      yield return this.StartCoroutine(this.CountValue(previousDamage, targetDamage, delay, iteration, false));

      this.cachedSoundManager.PD(sound);
    }

    /// <summary>
    /// Calls iteration once per frame until delay seconds of unscaled time pass, so it keeps
    /// running at a time scale of zero. Without reverse it counts from to toward from, and with
    /// reverse from toward to. Lerp clamps t, so the last call gets the end value exactly. The int
    /// cast truncates, so 3.7 gives 3. A delay of zero or less makes no call.
    /// </summary>
    private IEnumerator CountValue(int from, int to, float delay, System.Action<int> iteration, bool reverse = false)
    {
      var currentTime = 0f;

      while (currentTime < delay)
      {
        currentTime += Time.unscaledDeltaTime;

        int damageProggress =
          (int)Mathf.Lerp(reverse ? from : to, reverse ? to : from, currentTime / delay);

        iteration(damageProggress);

        yield return null;
      }
    }

    public void AttackReward(float percentage)
    {
      // Example: 10 images at 0.35 gives floor(3.5) = 3. Percentages above 1 are clamped to the
      // list size, and 0 or below returns early.
      var size = Mathf.Min(this.progressImages.Count, Mathf.FloorToInt(this.progressImages.Count * percentage));

      if (size <= 0)
      {
        return;
      }

      this.removerCounter = size;

      // This sound is stopped in ClearProgressImages when the counter reaches zero.
      this.cachedSoundManager.JD(SoundType.AD);

      for (var i = 0; i < size; i++)
      {
        this.progressImages[i].XD(this.OnProgressImageRemoved);
      }
    }

    private void ClearProgressImages()
    {
      this.removerCounter = 0;

      this.cachedSoundManager.PD(SoundType.AD);
      for (var i = 0; i < this.progressImages.Count; i++)
      {
        this.progressImages[i].gameObject.SetActive(false);
      }
    }

    private void OnProgressImageRemoved()
    {
      this.removerCounter--;

      if (this.removerCounter <= 0)
      {
        this.ClearProgressImages();
      }
    }

    public void DefenseReward(int damage, Transform customPosition)
    {
      if (damage == 0)
      {
        return;
      }

      // The label is filled and animated even when customPosition is null; only the flying prefab
      // needs a position.
      this.cachedRewardViewManager.BD.YN = "-" + OHD.GN(damage);

      this.StartCoroutine(this.AnimateTextView(2f, this.cachedRewardViewManager.BD));

      if (customPosition == null)
      {
        return;
      }

      this.attackTextPrefab.TD = false;

      this.attackTextPrefab.FD = 1f;
      this.attackTextPrefab.transform.position = this.cachedRewardViewManager.YD.position;
      this.attackTextPrefab.WD = customPosition;

      // Iterations are the rounded square root of damage, so 50 gives 7, and they are not capped
      // at 25 here.
      this.attackTextPrefab.LD(0.5f, Mathf.RoundToInt(Mathf.Pow(damage, 0.5f)), 1f, true);
    }

    public void AddedHp(int heal)
    {
      if (heal == 0)
      {
        return;
      }

      this.cachedRewardViewManager.AD.YN = "-" + heal;

      this.StartCoroutine(this.AnimateTextView(1f, this.cachedRewardViewManager.AD));
    }

    public void PaidRP(int rp)
    {
      if (rp == 0)
      {
        return;
      }

      this.cachedRewardViewManager.OD.YN = "-" + rp;

      this.StartCoroutine(this.AnimateTextView(2f, this.cachedRewardViewManager.OD));
    }

    private IEnumerator AnimateTextView(float delay, MNN textView)
    {
      var rt = textView.GetComponent<RectTransform>();
      var originalParrent = rt.parent;

      rt.SetParent(this.transform);

      yield return null;
      yield return null;
      yield return null;

      textView.gameObject.SetActive(true);

      var offst = rt.anchoredPosition.y;

      yield return
        CDN.VD(this, delay,
          (float p) =>
          {
            // Colour is forced to white. As p goes from 0 to 1, alpha drops from 1 to 0 and the
            // label slides down by half the screen height, which is 540 units on a 1080-high
            // screen, before the lines below restore its y, parent and inactive state.
            textView.color = new Color(1f, 1f, 1f, Mathf.Lerp(1f, 0f, p));

            var yOffset = Mathf.Lerp(offst, offst - Screen.height / 2f, p);

            rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, yOffset);
          });

      rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, offst);

      rt.SetParent(originalParrent);

      textView.gameObject.SetActive(false);
    }

    private void SetRewardViewManager(UQD rewardViewManager)
    {
      this.cachedRewardViewManager = rewardViewManager;
    }

    private void SetRewardQueue(PSD rewardQueue)
    {
      this.cachedRewardQueue = rewardQueue;
    }

    private void SetSoundManager(QZD soundManager)
    {
      this.cachedSoundManager = soundManager;
    }

    private void SetGameDataBase(FZD gameDataBase)
    {
      this.cachedGameDataBase = gameDataBase;
    }

    private void SetDefenseProgress(int value)
    {
      this.cachedRewardQueue.OD = value;
    }

    private void SetHealProgress(int value)
    {
      this.cachedRewardQueue.ZD = value;
    }

    private void SetZProgress(int value)
    {
      this.cachedRewardQueue.UD = value;
    }
  }
}
