/*
 * Runs the item shop panel: show moves it into view and refreshes gold and item counts, and hide
 * moves it far off screen and returns the game to the menu state. Three tabs pick which item is
 * for sale, and ShowItemImages fills the four pack slots with that item's art and prices.
 * buyBtnClick looks up the price for the current tab and pack, and when gold suffices it spends
 * the gold, adds items, saves the new count to PlayerPrefs and shows a result message. Otherwise
 * it closes the shop and messages MenuManager.
 */
using UnityEngine;
using SA.Common.Pattern;

public class Panel_itemShop : MonoBehaviour {
    public GameObject resultPanel;
    public GameObject frame;
    public UILabel resultTxt;
    public UILabel goldTxt;
    public UILabel item_1_Txt;
    public UILabel item_2_Txt;
    public UILabel item_3_Txt;
    public MenuManager manager;

    /// <summary>
    /// Off-screen position used by hide; the panel stays active and is only moved.
    /// </summary>
    private Vector3 hidePos = new Vector3(-3000, 0, 0);

    public UISprite tap1;
    public UISprite tap2;
    public UISprite tap3;

    public UISprite[] img;
    public UISprite[] imgName;
    public UILabel[] coseTxt;

    /// <summary>
    /// Currently selected tab, 1 to 3; show resets it to 1.
    /// </summary>
    private int buyItemIdx = 1;
    /// <summary>
    /// Four packs per item; pack n (1 to 4) grants 1, 3, 5 or 10 items. Tab 1 reads costArr_1, tab
    /// 2 reads costArr_3 and tab 3 reads costArr_2, the same way in ShowItemImages and buyBtnClick,
    /// so shown and charged prices agree.
    /// </summary>
    private int[] costArr_1 = { 7, 20, 33, 65 };
    private int[] costArr_2 = { 8, 22, 36, 75 };
    private int[] costArr_3 = { 15, 42, 70, 130 };

    /// <summary>
    /// Hiding on start also sets Vars.pause to false and Vars.state to MENU.
    /// </summary>
    void Start()
    {
        hide();
    }

    /// <summary>
    /// hide runs 0.2 seconds after the click sound starts.
    /// </summary>
    void hideClick ()
    {
        Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_btn"), 0.5f);
        Invoke("hide", 0.2f);
    }

    /// <summary>
    /// Always opens on tab 1, whatever tab was chosen last time.
    /// </summary>
    public void show()
    {
        transform.localPosition = Vector3.zero;


        goldTxt.text = Vars.gold.ToString();
        item_1_Txt.text = Vars.item_1.ToString();
        item_2_Txt.text = Vars.item_2.ToString();
        item_3_Txt.text = Vars.item_3.ToString();

        buyItemIdx = 1;
        tap1.spriteName = "but_shop_tab_2";
        tap2.spriteName = "but_shop_tab_1";
        tap3.spriteName = "but_shop_tab_1";

        ShowItemImages(buyItemIdx);

        frame.animation.Play("ItemShopAnim");
    }

    public void hide()
    {
        Vars.pause = false;
        Vars.state = Vars.STATE.MENU;
        resultPanel.SetActive(false);
        transform.localPosition = hidePos;
    }

    /// <summary>
    /// The tab number is the single character at index 4 of the button's name; int.Parse throws if
    /// it is not a digit. Choosing the tab already selected changes nothing and plays no sound.
    /// </summary>
    void changeTap(GameObject btn)
    { 
        int num = int.Parse(btn.name.Substring(4, 1));
        if (buyItemIdx != num)
        {
            tap1.spriteName = "but_shop_tab_1";
            tap2.spriteName = "but_shop_tab_1";
            tap3.spriteName = "but_shop_tab_1"; buyItemIdx = num;
            switch (buyItemIdx)
            {
                case 1:
                    tap1.spriteName = "but_shop_tab_2";
                    break;
                case 2:
                    tap2.spriteName = "but_shop_tab_2";
                    break;
                case 3:
                    tap3.spriteName = "but_shop_tab_2";
                    break;
            }
            ShowItemImages(buyItemIdx);

            Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_item"), 0.5f);
        }
    }


    /// <summary>
    /// The same index i reads img, imgName, coseTxt and a four-entry cost array, so the other
    /// arrays need at least img.Length entries and img may have at most four. A num outside 1 to 3
    /// leaves the slots as they were.
    /// </summary>
    public void ShowItemImages(int num)
    {
        for (int i = 0; i < img.Length; i++)
        {
            if (num == 1)
            {
                img[i].spriteName = "item_1_big";
                imgName[i].spriteName = "text_shop_1";
                imgName[i].MakePixelPerfect();
                coseTxt[i].text = costArr_1[i].ToString();
            }
            else if (num == 2)
            {
                img[i].spriteName = "item_3_big";
                imgName[i].spriteName = "text_shop_3";
                imgName[i].MakePixelPerfect();
                coseTxt[i].text = costArr_3[i].ToString();
            }
            else if (num == 3)
            {
                img[i].spriteName = "item_2_big";
                imgName[i].spriteName = "text_shop_2";
                imgName[i].MakePixelPerfect();
                coseTxt[i].text = costArr_2[i].ToString();
            }
        }
    }

    /// <summary>
    /// Example: on tab 1 a button whose index-4 character is 3 costs costArr_1[2] = 33 and adds 5
    /// to Vars.item_1. A pack number outside 1 to 4 throws on the cost array before any gold is
    /// spent.
    /// </summary>
    public void buyBtnClick(GameObject obj)
    {
        int num = int.Parse(obj.name.Substring(4, 1));
        int cost = 0;

        if (buyItemIdx == 1)
        {
            cost = costArr_1[num - 1];
        }
        else if (buyItemIdx == 2)
        {
            cost = costArr_3[num - 1];
        }
        else if (buyItemIdx == 3)
        {
            cost = costArr_2[num - 1];
        }

        // Gold exactly equal to the cost is enough.
        if (Vars.gold >= cost)
        {
            resultPanel.SetActive(true);
            // The result message closes itself after 1.5 seconds, counted from the latest purchase.
            CancelInvoke("hideResult");
            Invoke("hideResult", 1.5f);
            Singleton<LoadVars>.Instance.useGold(cost);
            goldTxt.text = Vars.gold.ToString();

            if (buyItemIdx == 1)
            {
                resultTxt.text = "파이어스톰 ";
                // The country code picks Korean or English text for the item name and the
                // completion line.
                if (Singleton<NativeManager>.Instance.country.Contains("KR"))
                {
                    resultTxt.text = "파이어스톰 ";
                }
                else
                {
                    resultTxt.text = "Firestorm ";
                }
                switch (num)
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
                // Saved immediately, so the new count persists even if the panel is closed.
                PlayerPrefs.SetInt("item_1", Vars.item_1);
                item_1_Txt.text = Vars.item_1.ToString();

                // Analytics events are sent only on Android.
                if (Application.platform == RuntimePlatform.Android)
                {
                    AndroidGoogleAnalytics.instance.SendEvent("BuyItem", "파이어스톰", num.ToString(), 0);
                }
            }
            else if (buyItemIdx == 2)
            {
                resultTxt.text = "매직스타 ";
                if (Singleton<NativeManager>.Instance.country.Contains("KR"))
                {
                    resultTxt.text = "매직스타 ";
                }
                else
                {
                    resultTxt.text = "Magic star ";
                }
                switch (num)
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
                item_2_Txt.text = Vars.item_2.ToString();

                if (Application.platform == RuntimePlatform.Android)
                {
                    AndroidGoogleAnalytics.instance.SendEvent("BuyItem", "매직스타", num.ToString(), 0);
                }
            }
            else if (buyItemIdx == 3)
            {
                resultTxt.text = "레인보우 ";
                if (Singleton<NativeManager>.Instance.country.Contains("KR"))
                {
                    resultTxt.text = "레인보우 ";
                }
                else
                {
                    resultTxt.text = "Rainbow ";
                }
                switch (num)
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
                item_3_Txt.text = Vars.item_3.ToString();

                if (Application.platform == RuntimePlatform.Android)
                {
                    AndroidGoogleAnalytics.instance.SendEvent("BuyItem", "레인보우", num.ToString(), 0);
                }
            }

            // Purchase sound plays for every successful purchase, whatever the tab.
            Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_itembuy"), 0.5f);
        }
        else
        {
            // Too little gold closes the shop first, then asks MenuManager to handle it via
            // notEoughGoldItem.
            Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_btn"), 0.5f);
            hide();
            manager.SendMessage("notEoughGoldItem");
            Debug.Log("not enough");
        }
    }

    /// <summary>
    /// Target of the delayed Invoke in buyBtnClick.
    /// </summary>
    void hideResult ()
    {
        resultPanel.SetActive(false);
    }

}
