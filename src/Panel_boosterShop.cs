/*
 * Runs the booster shop popup. show pauses the game, moves the panel on screen and fills four
 * price tiers for one of three boosters. hide clears the pause, sets the state back to the menu
 * and tells the manager object through a buyItemClose message. A tier button passes itself to
 * buyBtnClick, which reads the tier from the button's name, checks gold against that tier's price,
 * spends the gold, raises the booster count, saves it to PlayerPrefs and reports success or
 * shortage to the manager by message. buyItemIdx carries the chosen booster from set to
 * buyBtnClick, so set must run before any purchase.
 */
using UnityEngine;
using SA.Common.Pattern;


public class Panel_boosterShop : MonoBehaviour
{

    public GameObject manager;

    public GameObject resultPanel;
    public UILabel resultTxt;
    /// <summary>
    /// The panel is hidden by moving it to this off-screen spot, not by deactivating it, so its
    /// scripts keep running while hidden.
    /// </summary>
    Vector3 hidePos = new Vector3(2000, 0, 0);

    public UISprite[] img;
    public UISprite[] imgName;
    public UILabel[] coseTxt;
    public GameObject frame;
    /// <summary>
    /// Holds the booster picked by the last set call, 1, 2 or 3. For any other value, set changes
    /// no labels, and buyBtnClick keeps cost at 0 and adds no booster.
    /// </summary>
    int buyItemIdx;

    // Use this for initialization
    void Start()
    {
        // Hiding at Start also sends buyItemClose to the manager and clears Vars.pause once when
        // the scene loads.
        hide();

    }

    void hideClick()
    {
        Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_btn"), 0.5f);
        // The panel moves away 0.2 s after the click sound starts.
        Invoke("hide", 0.2f);

    }

    /// <summary>
    /// Prices by tier, indexed 0 to 3 for the 1, 3, 5 and 10 packs. Booster 1 reads costArr_1,
    /// booster 2 reads costArr_3 and booster 3 reads costArr_2.
    /// </summary>
    int[] costArr_1 = new int[4] { 7, 20, 33, 65};
    int[] costArr_2 = new int[4] { 8, 22, 36, 75 };
    int[] costArr_3 = new int[4] { 15, 42, 70, 130 };
    public void show(int num)
    {
       
        // The game stays paused while the shop is open, and hide clears the flag.
        Vars.pause = true;

        set(num);
        transform.localPosition = Vector3.zero;
        frame.animation.Play("Panel_In");
    }

    public void hide()
    { 

        resultPanel.SetActive(false);

        manager.SendMessage("buyItemClose");
        
        Vars.pause = false;
        Vars.state = Vars.STATE.MENU;
        transform.localPosition = hidePos;
    }

    public void set(int num)
    {
        buyItemIdx = num;

        // The loop runs over img.Length, so imgName, coseTxt and the four-entry price arrays must
        // be at least that long.
        for (int i = 0; i < img.Length; i++)
        {
            
            if (buyItemIdx == 1)
            {
                img[i].spriteName = "item_1_big";
                imgName[i].spriteName = "text_shop_1";
                // Resizes the name sprite to the native size of the image just assigned.
                imgName[i].MakePixelPerfect();
                coseTxt[i].text = costArr_1[i].ToString();
            }
            else if (buyItemIdx == 2)
            {
                img[i].spriteName = "item_3_big";
                imgName[i].spriteName = "text_shop_3";
                imgName[i].MakePixelPerfect();
                coseTxt[i].text = costArr_3[i].ToString();
            }
            else if (buyItemIdx == 3)
            {
                img[i].spriteName = "item_2_big";
                imgName[i].spriteName = "text_shop_2";
                imgName[i].MakePixelPerfect();
                coseTxt[i].text = costArr_2[i].ToString();
            }

        }



    }

    public void buyBtnClick(GameObject obj)
    {
        // The tier is the fifth character of the clicked object's name, read as a digit. For
        // example, a name such as btn_3 gives idx 3 and price index 2.
        int idx = int.Parse(obj.name.Substring(4, 1));

        int cost = 0;
        if (buyItemIdx == 1)
        {
            cost = costArr_1[idx - 1];
        }
        else if (buyItemIdx == 2)
        {
            cost = costArr_3[idx - 1];
        }
        else if (buyItemIdx == 3)
        {
            cost = costArr_2[idx - 1];
        }

        // Example: booster 2, tier 3 costs costArr_3[2] = 70. With exactly 70 gold the purchase
        // still goes through because the test is >=.
        if (Vars.gold >= cost)
        {
            resultPanel.SetActive(true);
            // The result popup closes itself 1.5 s after the latest purchase, whether or not the
            // shop is still open.
            CancelInvoke("hideResult");
            Invoke("hideResult", 1.5f);

            // Gold is taken through LoadVars.useGold before the booster count is raised.
            Singleton<LoadVars>.Instance.useGold(cost);

            if (buyItemIdx == 1)
            {



                // The result text is built in three parts: the booster name, the quantity and a
                // completion phrase. Each part is picked by whether the country string contains
                // KR.
                if (Singleton<NativeManager>.Instance.country.Contains("KR"))
                {
                    resultTxt.text = "파이어스톰 ";
                }
                else
                {
                    resultTxt.text = "Firestorm ";
                }

                // Tiers 1 to 4 add 1, 3, 5 or 10 boosters, and the label gets the same number.
                switch (idx)
                {
                    case 1:
                        Vars.item_1 += 1;
                        resultTxt.text += "1";
                        break;
                    case 2:
                        Vars.item_1 += 3;
                        resultTxt.text += "3";
                        break;
                    case 3:
                        Vars.item_1 += 5;
                        resultTxt.text += "5";
                        break;
                    case 4:
                        Vars.item_1 += 10;
                        resultTxt.text += "10";
                        break;
                }

                if (Singleton<NativeManager>.Instance.country.Contains("KR"))
                {
                    resultTxt.text += "개를\n구매하였습니다.";
                }
                else
                {
                    resultTxt.text += " buy completed";
                }


                // The new count is written to PlayerPrefs at once, so the purchase outlasts a
                // restart.
                PlayerPrefs.SetInt("item_1", Vars.item_1);

                // 구글 애널리틱스
                if (Application.platform == RuntimePlatform.Android)
                {
                    // The analytics event label is the tier number as a string.
                    AndroidGoogleAnalytics.instance.SendEvent("BuyItem", "파이어스톰", idx + "", 0);
                }
            }
            else if (buyItemIdx == 2)
            {
              

                if (Singleton<NativeManager>.Instance.country.Contains("KR"))
                {
                    resultTxt.text = "매직스타 ";
                }
                else
                {
                    resultTxt.text = "Magic star ";
                }

                switch (idx)
                {
                    case 1:
                        Vars.item_2 += 1;
                        resultTxt.text += "1";
                        break;
                    case 2:
                        Vars.item_2 += 3;
                        resultTxt.text += "3";
                        break;
                    case 3:
                        Vars.item_2 += 5;
                        resultTxt.text += "5";
                        break;
                    case 4:
                        Vars.item_2 += 10;
                        resultTxt.text += "10";
                        break;
                }

                if (Singleton<NativeManager>.Instance.country.Contains("KR"))
                {
                    resultTxt.text += "개를\n구매하였습니다.";
                }
                else
                {
                    resultTxt.text += " buy completed";
                }

                PlayerPrefs.SetInt("item_2", Vars.item_2);

                // 구글 애널리틱스
                if (Application.platform == RuntimePlatform.Android)
                {
                    AndroidGoogleAnalytics.instance.SendEvent("BuyItem", "매직스타", idx + "", 0);
                }

            }
            else if (buyItemIdx == 3)
            {
              

                if (Singleton<NativeManager>.Instance.country.Contains("KR"))
                {
                    resultTxt.text = "레인보우 ";
                }
                else
                {
                    resultTxt.text = "Rainbow ";
                }

                switch (idx)
                {
                    case 1:
                        Vars.item_3 += 1;
                        resultTxt.text += "1";
                        break;
                    case 2:
                        Vars.item_3 += 3;
                        resultTxt.text += "3";
                        break;
                    case 3:
                        Vars.item_3 += 5;
                        resultTxt.text += "5";
                        break;
                    case 4:
                        Vars.item_3 += 10;
                        resultTxt.text += "10";
                        break;
                }

                if (Singleton<NativeManager>.Instance.country.Contains("KR"))
                {
                    resultTxt.text += "개를\n구매하였습니다.";
                }
                else
                {
                    resultTxt.text += " buy completed";
                }


                PlayerPrefs.SetInt("item_3", Vars.item_3);


                // 구글 애널리틱스
                if (Application.platform == RuntimePlatform.Android)
                {
                    AndroidGoogleAnalytics.instance.SendEvent("BuyItem", "레인보우", idx + "", 0);
                }
            }


            Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_itembuy"), 0.5f);
            // Both outcomes reach the manager only by method name. By default, SendMessage expects
            // a receiver for buyItemComplete here and for notEnoughGold below.
            manager.SendMessage("buyItemComplete");
        }
        else
        {
            Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_btn"), 0.5f);
            manager.SendMessage("notEnoughGold");
            Debug.Log("not enough");
        }
    }

    /// <summary>
    /// Hides only the result popup. It runs from the delayed Invoke set in buyBtnClick.
    /// </summary>
    void hideResult()
    {
        resultPanel.SetActive(false);
    }



}
