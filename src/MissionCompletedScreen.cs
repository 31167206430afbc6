/*
 * Plays a staged reveal of a mission result each time the screen is enabled. The title, time,
 * avatar and star box move in first, then the earned stars and the rank rows, then the reward
 * icons for the acquired rank, and last the continue button. Starting positions are captured on
 * the first enable and restored on disable, which also hides the stars, ranks, rewards and button,
 * so each run starts from the same layout. While the screen is active the cursor state is switched
 * and input axes are locked, and disable undoes both.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

using RensazoMinigames;

public class MissionCompletedScreen : MonoBehaviour
{
    [Header("Animation Curves")]
    public  AnimationCurve[]    Curves;

    [Header("Play Animation items")]
    public  GameObject          CompletedText;
    public  GameObject          PlayerAvatarRect;
    public  GameObject          BoxStars;
    public  Image[]             starsInsideBox;
    public  GameObject          CompletedTime;
    public  GameObject[]        RankParts;
    public  GameObject[]        RewardsIcons;
    public  RectTransform       RewardContent;
    public  GameObject          ContinueButton;
    public  GameObject          rewardText;


    /// <summary>
    /// Set after the first capture, so later enables do not record positions again.
    /// </summary>
    private bool                SavedState;

    /// <summary>
    /// Only when this is true do Show and Hide add or remove the mission-completed entry among the
    /// manager's opened objects.
    /// </summary>
    public  bool                IsCompletedScreen;
    public  RawImage            PlayerAvatar;

    private GlobalMissionsManager.GlobalMission mission;

    private Vector3             CompletedTextPos, CompletedTimePos, PayerAvatarPos, BoxStarsPos;

    /// <summary>
    /// Created once and reused by every yield in the reveal coroutine.
    /// </summary>
    private WaitForSeconds      wait05 =   new WaitForSeconds(0.5f),
                                wait02 =   new WaitForSeconds(0.2f),
                                wait01 =   new WaitForSeconds(0.1f);
      

    private void OnEnable()
    {
        if(!SavedState)
        {
            SaveInitialState();
        }

        PlayerAvatar.texture = TGTools.Social.GetUserAvatar();
        // Show assigns mission before SetActive raises OnEnable, so the coroutine already reads
        // the new mission.
        StartCoroutine(OnEnableAnimation());
        Debug.Log("Mission Completed Screen - " + StackTraceUtility.ExtractStackTrace());

        GTA2GameManager.instance.ChangeCusorState(false);
        InputController.LockAllAxis = true;
    }

    private void OnDisable()
    {
        // Resetting on disable puts the layout back at the saved state before the next OnEnable
        // starts the animation.
        resetToInitialState();
        GTA2GameManager.instance.ChangeCusorState(true);
        InputController.LockAllAxis = false;
    }




    /// <summary>
    /// methodos gerais de interação das telas
    /// </summary>
    public void Show(GlobalMissionsManager.GlobalMission mission)
    {
        // Axes are locked here as well as in OnEnable, which covers a call made while the object
        // is already active and OnEnable does not run.
        InputController.LockAllAxis = true;
        this.mission = mission;
        gameObject.SetActive(true);

        if (IsCompletedScreen)
        {
            GTA2GameManager.instance.OpenedObjects.Add((int)GTA2GameManager.OpenableObjects.MissionCompleted);
        }
    }

    public void Hide()
    {
        gameObject.SetActive(false);

        if (IsCompletedScreen)
        {
            GTA2GameManager.instance.OpenedObjects.Remove((int)GTA2GameManager.OpenableObjects.MissionCompleted);
        }
    }



    /// <summary>
    /// animations
    /// </summary>
    private void SaveInitialState()
    {
        CompletedTextPos    = CompletedText.GetComponent<RectTransform>().anchoredPosition;
        CompletedTimePos    = CompletedTime.GetComponent<RectTransform>().anchoredPosition;
        PayerAvatarPos      = PlayerAvatarRect.GetComponent<RectTransform>().anchoredPosition;
        BoxStarsPos         = BoxStars.GetComponent<RectTransform>().anchoredPosition;

        SavedState = true;
    }



    private void resetToInitialState()
    {
        CompletedText.GetComponent<RectTransform>().anchoredPosition    = CompletedTextPos;
        CompletedTime.GetComponent<RectTransform>().anchoredPosition    = CompletedTimePos;
        PlayerAvatarRect.GetComponent<RectTransform>().anchoredPosition = PayerAvatarPos;
        BoxStars.GetComponent<RectTransform>().anchoredPosition         = BoxStarsPos;

        for (int i = 0; i < starsInsideBox.Length; i++)
        {
            starsInsideBox[i].enabled = false;
        }
        for (int i = 0; i < RankParts.Length; i++)
        {
            RankParts[i].SetActive(false);
        }
        for (int i = 0; i < RewardsIcons.Length; i++)
        {
            RewardsIcons[i].SetActive(false);
        }

        ContinueButton.SetActive(false);
        rewardText.SetActive(false);
    }



    IEnumerator OnEnableAnimation()
    {
        // Each element gets a fresh AnimationEffectClass. The steps are staggered by the cached
        // waits: 0.2 s after the title come the time, then 0.1 s before the avatar and 0.1 s more
        // before the star box.
        CompletedText.AddComponent<AnimationEffectClass>().SetConfig(new Vector3(0f, -27, 0f), AnimationEffectClass.AnimationEffectType.SpringAndMove, Curves[0], 2f);

        yield return wait02;

        CompletedTime.AddComponent<AnimationEffectClass>().SetConfig(new Vector3(0f, 249, 0f), AnimationEffectClass.AnimationEffectType.SpringAndMove, Curves[0], 2f);
        CompletedTime.GetComponent<TextMeshProUGUI>().text = MathfUtils.FormatTime(mission.conclusionTime);


        yield return wait01;

        PlayerAvatarRect.AddComponent<AnimationEffectClass>().SetConfig(new Vector3(100, -100, 0), AnimationEffectClass.AnimationEffectType.Move, Curves[0],3f);
   
        yield return wait01;

        BoxStars.AddComponent<AnimationEffectClass>().SetConfig(new Vector3(0f, -390.5f, 0f), AnimationEffectClass.AnimationEffectType.Move, Curves[0], 1.5f);

        yield return wait01;

        // Stars are revealed in order, and the loop breaks at the first index not below
        // aquiredRank. With rank 2 and three stars, stars 0 and 1 show, each after a 0.1 s wait,
        // and the loop waits once more before it breaks at index 2.
        for (int i = 0; i < starsInsideBox.Length; i++)
        {
            yield return wait01;

            if (i < mission.aquiredRank)
            {
                starsInsideBox[i].gameObject.AddComponent<AnimationEffectClass>().SetConfig(new Vector3(0f, -390.5f, 0f), AnimationEffectClass.AnimationEffectType.ScaleSpring, Curves[0], 1.5f);
                starsInsideBox[i].enabled = true;
            }
            else
            {
                break;
            }
        }

        yield return wait02;

        // Row i writes its time into child i + 1, so row 0 uses child 1, row 1 uses child 2 and
        // row 2 uses child 3. Rows past the third get no text but are still shown after a 0.1 s
        // wait.
        for (int i = 0; i < RankParts.Length; i++)
        {
            switch (i)
            {
                case 0:
                    RankParts[i].transform.GetChild(i + 1).GetComponent<TextMeshProUGUI>().text = MathfUtils.FormatTime(mission.rank1Time);
                    break;
                case 1:
                    RankParts[i].transform.GetChild(i + 1).GetComponent<TextMeshProUGUI>().text = MathfUtils.FormatTime(mission.rank2Time);
                    break;
                case 2:
                    RankParts[i].transform.GetChild(i + 1).GetComponent<TextMeshProUGUI>().text = MathfUtils.FormatTime(mission.rank3Time);
                    break;

                    
            }
            yield return wait01;

            RankParts[i].SetActive(true);
        }

        yield return wait01;

        rewardText.SetActive(true);
        int AquiredRewards = 0;

        // The reward count comes from the reward list for the acquired rank. Any rank other than
        // 1, 2 or 3 leaves the count at 0, so no icons are shown.
        switch (mission.aquiredRank)
        {
            case 1:
                AquiredRewards = mission.rank1Rewards.Length;
                break;
            case 2:
                AquiredRewards = mission.rank2Rewards.Length;
                break;
            case 3:
                AquiredRewards = mission.rank3Rewards.Length;
                break;
        }

        // Icons are filled up to the smaller of the icon count and the reward count. With four
        // icons and two rewards, icons 0 and 1 get sprites and the loop breaks at index 2.
        for (int i = 0; i < RewardsIcons.Length; i++)
        {
            if (i < AquiredRewards)
            {
                yield return wait01;

                RewardsIcons[i].AddComponent<AnimationEffectClass>().SetConfig(Vector3.zero, AnimationEffectClass.AnimationEffectType.ScaleSpring, Curves[0], 2f);

                switch (mission.aquiredRank)
                {
                    case 1:
                        RewardsIcons[i].transform.GetChild(0).GetComponent<Image>().sprite = GTA2GameManager.HUD.GetSprite(mission.rank1Rewards[i].sprite);
                        break;
                    case 2:
                        RewardsIcons[i].transform.GetChild(0).GetComponent<Image>().sprite = GTA2GameManager.HUD.GetSprite(mission.rank2Rewards[i].sprite);
                        break;
                    case 3:
                        RewardsIcons[i].transform.GetChild(0).GetComponent<Image>().sprite = GTA2GameManager.HUD.GetSprite(mission.rank3Rewards[i].sprite);
                        break;
                }

                // Reparenting under RewardContent with worldPositionStays set to true keeps each
                // icon at its current screen place while it moves into the reward container.
                RewardsIcons[i].transform.SetParent(RewardContent, true);
                RewardsIcons[i].SetActive(true);
            }
            else
            {
                break;
            }
        }

        yield return wait05;

        // The continue button appears 0.5 s after the last reward and ends the sequence.
        ContinueButton.SetActive(true);
    }
}
