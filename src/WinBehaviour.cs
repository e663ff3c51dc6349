/*
 * Shows the end-of-level board: ShowWinBoard hides the game UI, decides which buttons stay
 * available, moves the chest onto the board, fades in buttons and stars, then pops in the earned
 * stars one after another while Update spins the two light sprites. NextMap, Retry and BackHome
 * load the following map, the same scene or the theme scene through the UI object.
 */
using DG.Tweening;
using DragonBones;
using UnityEngine;

public class WinBehaviour : MonoBehaviour
{
	public GameObject GameUI;

	public GameObject star1;

	public GameObject star2;

	public GameObject star3;

	public GameObject light1;

	public GameObject light2;

	public GameObject retreBtn;

	public GameObject homeBtn;

	public GameObject nextBtn;

	public GameObject touchControl;

	private bool showLight;

	private void Start()
	{
	}

	private void Update()
	{
		// Rotates the lights 0.15 degrees per frame in opposite directions, so their speed follows
		// the frame rate.
		if (showLight)
		{
			light1.transform.Rotate(new Vector3(0f, 0f, 0.15f));
			light2.transform.Rotate(new Vector3(0f, 0f, -0.15f));
		}
	}

	private void ShowWinBoard(int starCount)
	{
		GameUI.SetActive(false);
		IAPHelper.showChapingVideo3();
		GetComponent<AudioSource>().Play();
		int themeStarCount = ProgramGameManager.GetInstance().GetStarCountWithCurTheme();
		// Theme stars are capped at 60 so the unlock index tops out at 30.
		if (themeStarCount > 60)
		{
			themeStarCount = 60;
		}
		// One more map unlocks per 6 theme stars beyond map 20; 45 stars give 45/6+20 = 27, so
		// from map 27 on the next button is hidden.
		int unlockIdx = themeStarCount / 6 + 20;
		int curMapIdx = int.Parse(ProgramGameManager.GetInstance().curMap.Split('_')[1]);
		Debug.Log("Unlock Idx ---> " + unlockIdx + " --- Cur Map Idx ---> " + curMapIdx);
		// The map name checks are substring matches on the whole name.
		if (curMapIdx >= unlockIdx || ProgramGameManager.GetInstance().curMap.Contains("30") || (ProgramGameManager.GetInstance().curMap.Contains("20") && !IAPHelper.Helper.HasPurchased()))
		{
			nextBtn.SetActive(false);
		}
		// The flag is consumed here, hiding both next and retry on this board.
		if (IAPHelper.watchVideoUnlock)
		{
			IAPHelper.watchVideoUnlock = false;
			nextBtn.SetActive(false);
			retreBtn.SetActive(false);
		}
		if (!IAPHelper.Helper.HasPurchasedProduct("1") && ProgramGameManager.GetInstance().curSceneType == 1 && curMapIdx >= 10)
		{
			nextBtn.SetActive(false);
		}
		GameObject chest = GameObject.Find("Chest");
		chest.GetComponent<UnityArmatureComponent>().sortingOrder = 910;
		transform.localScale = new Vector3(1f, 1f);
		Sequence sequence = DOTween.Sequence();
		// The chest rises 2 units, waits 0.3 s, is reparented to the board and scaled while the
		// board fades to 0.7, then moves to local (0,-3).
		sequence.Append(chest.transform.DOLocalMoveY(chest.transform.localPosition.y + 2f, 0.7f));
		sequence.AppendInterval(0.3f);
		sequence.AppendCallback(delegate
		{
			chest.transform.SetParent(transform);
			chest.transform.DOScale(1f, 0.6f);
			GetComponent<SpriteRenderer>().DOFade(0.7f, 0.6f);
		});
		sequence.Append(chest.transform.DOLocalMove(new Vector3(0f, -3f), 0.6f));
		sequence.AppendCallback(delegate
		{
			retreBtn.GetComponent<SpriteRenderer>().DOFade(1f, 0.6f);
			homeBtn.GetComponent<SpriteRenderer>().DOFade(1f, 0.6f);
			nextBtn.GetComponent<SpriteRenderer>().DOFade(1f, 0.6f);
			star1.GetComponent<SpriteRenderer>().DOFade(1f, 0.6f);
			star1.transform.Find("bottom").GetComponent<SpriteRenderer>().DOFade(1f, 0.6f);
			star2.GetComponent<SpriteRenderer>().DOFade(1f, 0.6f);
			star2.transform.Find("bottom").GetComponent<SpriteRenderer>().DOFade(1f, 0.6f);
			star3.GetComponent<SpriteRenderer>().DOFade(1f, 0.6f);
			star3.transform.Find("bottom").GetComponent<SpriteRenderer>().DOFade(1f, 0.6f);
		});
		sequence.OnComplete(delegate
		{
			light1.GetComponent<SpriteRenderer>().DOFade(1f, 0.2f);
			light2.GetComponent<SpriteRenderer>().DOFade(1f, 0.2f);
			showLight = true;
			// Only the first starCount stars animate; star i starts 0.4*i seconds after the board
			// sequence, so 3 stars start at 0, 0.4 and 0.8 s.
			for (int i = 0; i < starCount; i++)
			{
				Transform star = GameObject.Find("star" + (i + 1)).transform.Find("star");
				Sequence starSequence = DOTween.Sequence();
				starSequence.AppendInterval(0.4f * i);
				starSequence.AppendCallback(delegate
				{
					star.parent.GetComponent<AudioSource>().Play();
				});
				starSequence.Append(star.DOScale(1.6f, 0.2f));
				starSequence.Append(star.DOScale(0.7f, 0.2f));
				starSequence.Append(star.DOScale(0.9f, 0.2f));
				// The last star's sequence ends last, so TouchControl is deactivated once every
				// earned star has shown.
				if (i == starCount - 1)
				{
					starSequence.OnComplete(delegate
					{
						touchControl.SetActive(false);
					});
				}
			}
		});
	}

	public void NextMap()
	{
		if (ProgramGameManager.GetInstance().curMap.Equals("m1_1"))
		{
			IAPHelper.youmengTongji("guide_5");
		}
		if (ProgramGameManager.GetInstance().curMap.Equals("m1_2"))
		{
			IAPHelper.youmengTongji("guide_7");
		}
		if (ProgramGameManager.GetInstance().curMap.Equals("m1_3"))
		{
			IAPHelper.youmengTongji("guide_9");
		}
		string curMap = ProgramGameManager.GetInstance().curMap;
		// The next map keeps the prefix and increments the number: m1_3 becomes m1_4.
		string nextMap = curMap.Split('_')[0] + "_" + (int.Parse(curMap.Split('_')[1]) + 1);
		ProgramGameManager.GetInstance().SetNextMap(nextMap);
		GameObject.Find("UI").SendMessage("LoadScene", "GameScene");
	}

	public void Retry()
	{
		// Reloading GameScene replays the current map.
		GameObject.Find("UI").SendMessage("LoadScene", "GameScene");
	}

	public void BackHome()
	{
		GameObject.Find("UI").SendMessage("LoadScene", "ThemeScene");
	}
}
